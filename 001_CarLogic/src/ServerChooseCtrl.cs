/*
 * Builds the login screen's two server lists, all servers and recently used ones, and records
 * which server the player picks. LoadServer clears each UIGrid, asks ServerListConfig for the data
 * and creates one item per server through an asynchronous prefab load. The load callback fills the
 * item's labels, binds its button to SetSelectedServerVo and repositions the grid.
 * SetSelectedServerVo is reached from an item click or from SetDefaultServer. It marks the item's
 * toggle, stores the chosen LoginServerVo, points NetManager.GateWay at it and tells _sceneCtrl.
 * _sceneCtrl, _gridAllServerContainer and _gObjServerList are read without null checks, so they
 * must be assigned before items load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServerChooseCtrl : UIBase {
    /// <summary>
    /// Receives each chosen server, and its _gObjServerSelected shows the maintenance text when
    /// nothing can be recommended.
    /// </summary>
    public LoginSceneCtrl _sceneCtrl;

    /// <summary>
    /// 推荐服务器容器
    /// </summary>
    public UIGrid _gridRecentServerContainer;

    /// <summary>
    /// 全部服务器容器
    /// </summary>
    public UIGrid _gridAllServerContainer;

    /// <summary>
    /// Only its transform is passed to SetServerListItemWidget, which just checks it for null; it
    /// must still be assigned, because .transform is read inside every load callback.
    /// </summary>
    public GameObject _gObjServerList;

    #region private vars
    /// <summary>
    /// 最大推荐服务器数量
    /// </summary>
    private const int MAX_RECENT_SERVERS = 2;

    /// <summary>
    /// 最大全部服务器数
    /// </summary>
    private const int MAX_ALLL_SERVER = 4;

    /// <summary>
    /// 所有服务器数据
    /// </summary>
    private List<LoginServerVo> allServerDataLst;

    /// <summary>
    /// 连接服务器VO
    /// </summary>
    public LoginServerVo selectedLoginServerData;

    /// <summary>
    /// 连接的服务器
    /// </summary>
    private GameObject _gObjSelectedServerItem;

    /// <summary>
    /// 委托,当主界面服务器状态UI变化时执行的方法
    /// </summary>
    public Action<LoginServerVo> OnSelectServerChooseChanged;
    #endregion

    /// <summary>
    /// 服务器状态对应不同的颜色
    /// </summary>
    private Color32[] ColorList = new Color32[]{
            new Color32(240,105,15,255),
            new Color32(145,220,28,255),
            new Color32(183,231,51,255),
            new Color32(180,167,140,255),
            new Color32(180,167,140,255)
        };

    private int index;

    public override void OnInit() {
    }

    public override void OnRelease() {
    }

    /// <summary>
    /// 界面入口函数
    /// </summary>
    public void LoadServer() {
        // Each builder destroys its grid's UIDragItem children before adding new ones, so repeated
        // calls do not stack items. The recent list is left as it was when there is no recent
        // data.
        InitAllServerList();
        InitRecentServerList();
    }

    /// <summary>
    /// 选择默认服务器
    /// </summary>
    public void SetDefaultServer() {
        // ServerListConfig puts the last server used first in this list when there is one. When
        // the list is empty, the scene's selected-server labels show maintenance text and no
        // server is chosen.
        List<LoginServerVo> recommendServerVos = Singleton<ServerListConfig>.Instance.GetRecommendServerVos();

        if (recommendServerVos != null && recommendServerVos.Count > 0) {
            // Only the VO is passed, so isFromAllServer defaults to true and the matching item is
            // searched for in the all-server grid.
            SetSelectedServerVo(recommendServerVos[0]);
        }
        else {
            _sceneCtrl._gObjServerSelected.transform.FindChild("ServerZoneState_label").GetComponent<UILabel>().text = UIText.Str("LoginView_ServerZoneState_MAINTENANCE");
            _sceneCtrl._gObjServerSelected.transform.FindChild("ServerZone_label").GetComponent<UILabel>().text = UIText.Str("LoginView_ServerMaintenance");
        }
    }

    /// <summary>
    /// 获得当前选中的LoginServerVo( 与LoginSceneCtrl.selectLoginServerData数据相同，只需调用一个即可)
    /// </summary>
    /// <returns></returns>
    public LoginServerVo GetSelectedServerVo() {
        return selectedLoginServerData;
    }

    /// <summary>
    /// 初始化全部服列表
    /// </summary>
    public void InitAllServerList() {
        allServerDataLst = Singleton<ServerListConfig>.Instance.GetAllServerList();

        if (allServerDataLst == null) {
            return;
        }
        if (_gridAllServerContainer == null) {
            D.Log("AllServerContainer = null in ServerChooseMenu");
            return;
        }
        // The true argument also returns inactive children. Only children carrying UIDragItem are
        // treated as server items and destroyed.
        UIDragItem[] dragItems = _gridAllServerContainer.GetComponentsInChildren<UIDragItem>(true);

        foreach (UIDragItem item in dragItems) {
            _gridAllServerContainer.RemoveChild(item.transform);
            UnityEngine.Object.Destroy(item.gameObject);
        }

        for (int i = 0; i < allServerDataLst.Count; i++) {
            AppendServerListItemToContainer(allServerDataLst[i], _gridAllServerContainer.transform);
        }

        // Items are appended through an async load callback, so childCount may still exclude items
        // not yet loaded; each item sets its own restriction and repositions the grid as it
        // arrives. With four or fewer servers the items stay pinned and cannot be dragged away.
        bool isOriginPos = _gridAllServerContainer.transform.childCount <= MAX_ALLL_SERVER;
        SetRestrictOriginPosition(_gridAllServerContainer.transform, isOriginPos);
        _gridAllServerContainer.Reposition();
    }

    /// <summary>
    /// 初始化近期登录服列表
    /// </summary>
    private void InitRecentServerList() {
        // An empty or missing recent list returns before the grid is cleared, so items from an
        // earlier call stay in place.
        List<LoginServerVo> loginedServerDataLst = Singleton<ServerListConfig>.Instance.GetLoginedServerList();
        if (loginedServerDataLst == null || loginedServerDataLst.Count == 0) {
            return;
        }
        if (_gridRecentServerContainer == null) {
            D.Log("RecentServerContainer = null in ServerChooseMenu");
            return;
        }
        //删除RecentServerList所有子节点
        UIDragItem[] dragItems = _gridRecentServerContainer.GetComponentsInChildren<UIDragItem>(true);
        foreach (UIDragItem item in dragItems) {
            _gridRecentServerContainer.RemoveChild(item.transform);
            UnityEngine.Object.Destroy(item.gameObject);
        }

        //填充RecentServerList列表
        for (int i = 0; i < loginedServerDataLst.Count; i++) {
            // Passing false disables dragging on each recent item once it has loaded.
            AppendServerListItemToContainer(loginedServerDataLst[i], _gridRecentServerContainer.transform, false);
            //只有一个服务器的时候不允许点击
            if (_gridRecentServerContainer.transform.childCount == 1) {
                Transform firstServer = _gridRecentServerContainer.transform.GetChild(0);
                firstServer.GetComponent<UIToggle>().enabled = false;
            }
        }

        // MAX_RECENT_SERVERS is 2: with three recent items, 3 <= 2 is false and the items may be
        // dragged.
        bool isOriginPos = _gridRecentServerContainer.transform.childCount <= MAX_RECENT_SERVERS;
        SetRestrictOriginPosition(_gridRecentServerContainer.transform, isOriginPos);
        _gridRecentServerContainer.Reposition();
    }

    /// <summary>
    /// 设置不允许滑出原位的开关
    /// </summary>
    /// <param name="container"></param>
    /// <param name="isOriginPos"></param>
    private void SetRestrictOriginPosition(Transform container, bool isOriginPos) {
        // i captures the child count once, and only direct children are visited; children without
        // UIDragItem are left alone.
        for (int i = container.childCount, j = 0; j < i; j++) {
            GameObject item = container.GetChild(j).gameObject;
            UIDragItem dragItem = item.GetComponent<UIDragItem>();
            if (dragItem != null) { dragItem.restrictOriginPosition = isOriginPos; }
        }
    }

    /// <summary>
    /// 将服务器列表项添加的容器中
    /// </summary>
    /// <param name="vo"></param>
    /// <param name="container">Container.</param>
    private void AppendServerListItemToContainer(LoginServerVo vo, Transform container,bool isDrag = true) {
        // A null VO is logged and skipped, so no item is created for it.
        if (vo == null) {
            D.LogError("LoginServerVo为空");
            return;
        }

        // The callback runs after the prefab loads and receives null if loading failed; in that
        // case nothing further happens.
        CreateServerListItemPrefab(vo, container, (go) => {
            if (go == null) {
                return;
            }
            if (!isDrag) {
                UIDragItem ui = go.GetComponent<UIDragItem>();
                ui.enabled = false;
            }
            
            SetServerListItemWidget(vo, go, _gObjServerList.transform);

            if (_gridAllServerContainer != null && container == _gridAllServerContainer.transform) {
                // Uses the data count rather than childCount, so every item gets the same
                // restriction in whatever order the loads finish. For example, five servers give 5
                // <= 4, which is false, so the items can be dragged.
                go.GetComponent<UIDragItem>().restrictOriginPosition = allServerDataLst.Count <= MAX_ALLL_SERVER;
                _gridAllServerContainer.Reposition();
            } else if (_gridRecentServerContainer != null && container == _gridRecentServerContainer.transform) {
                _gridRecentServerContainer.Reposition();
            }
        });
    }

    /// <summary>
    /// 设置服务器列表项显示组件
    /// </summary>
    /// <param name="vo"></param>
    /// <param name="go"></param>
    /// <param name="checkRoot"></param>
    private void SetServerListItemWidget(LoginServerVo vo, GameObject go, Transform checkRoot) {
        // Any null argument skips the update; checkRoot is only tested for null and is not
        // otherwise used.
        if (vo == null || go == null || checkRoot == null)
            return;

        // Label children are found by these exact names; a prefab lacking any of them throws here.
        UILabel serverStateName = go.transform.FindChild("ServerZoneState_label").GetComponent<UILabel>();
        UILabel serverName = go.transform.FindChild("ServerName_label").GetComponent<UILabel>();
        UILabel serverZoneName = go.transform.FindChild("ServerZone_label").GetComponent<UILabel>();

        // ColorList has five entries, so the integer value of vo.State must be between 0 and 4.
        serverStateName.color = ColorList[(int)vo.State];
        serverStateName.text = vo.GetServerStateText();

        serverName.text = vo.ServerName;

        serverZoneName.text = vo.ZoneName;
    }

    /// <summary>
    /// 创建服务器列表项预设
    /// </summary>
    /// <param name="vo"></param>
    /// <param name="parent"></param>
    public void CreateServerListItemPrefab(LoginServerVo vo, Transform parent, Action<GameObject> loaded) {
        // Loading is asynchronous, so the caller learns of the new item only through loaded.
        // loaded is called with null when obj is null.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/Custom/Login/ServerListItem", (obj,userData) =>
        {
            GameObject part = null;
            if (null != obj) {
                part = UnityEngine.Object.Instantiate(obj) as GameObject;
                part.GetComponent<UIDragItem>().target = parent;
                part.name = vo.ServerName;
                index++;
                part.transform.parent = parent;
                part.transform.localPosition = new Vector3(0, 0, -3);
                part.transform.localScale = Vector3.one;

                // The VO is kept on the item so that GetServerListItemByVO can find it later.
                part.AddComponent<ServerItemListCtrl>();
                part.transform.GetComponent<ServerItemListCtrl>().UserData = vo;

                // The handler is bound by method name, so renaming SetSelectedServerVo or changing
                // its three parameters breaks the button without any compile error.
                EventDelegate ed = new EventDelegate(this, "SetSelectedServerVo");
                ed.parameters[0] = new EventDelegate.Parameter(vo);
                // Names are compared rather than objects: an item counts as coming from the
                // all-server list when its parent shares the all-server grid's name. This flag
                // decides how SetSelectedServerVo sets the item's toggle.
                bool isFromAllServer = parent.name.Equals(_gridAllServerContainer.name) ? true : false;
                ed.parameters[1] = new EventDelegate.Parameter(isFromAllServer);
                ed.parameters[2] = new EventDelegate.Parameter(part);
                UIButton btn = part.transform.GetComponent<UIButton>();
                EventDelegate.Add(btn.onClick, ed);

            }
            if (loaded != null) { loaded(part); }
        });
    }

    /// <summary>
    /// 获取指定容器中对应VO的对象
    /// </summary>
    /// <param name="container">Container.</param>
    /// <param name="vo">Vo.</param>
    private GameObject GetServerListItemByVO(Transform container, LoginServerVo vo) {
        // The first child whose ServerName and ZoneName both match is returned, or null if none
        // does. Every child must carry ServerItemListCtrl, or reading UserData throws.
        for (int i = container.childCount, j = 0; j < i; j++) {
            GameObject item = container.GetChild(j).gameObject;
            LoginServerVo itemVo = item.GetComponent<ServerItemListCtrl>().UserData;
            if (itemVo != null && itemVo.ServerName == vo.ServerName && itemVo.ZoneName == vo.ZoneName) {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 设置选中区服的VO
    /// </summary>
    /// <param name="vo"></param>
    public void SetSelectedServerVo(LoginServerVo vo, bool isFromAllServer = true, GameObject serverItem = null) {
        if (vo == null) {
            return;
        }

        // The item is searched for only when it is not passed in; a click always passes it.
        UIGrid container = isFromAllServer ? _gridAllServerContainer : _gridRecentServerContainer;
        if (container != null && serverItem == null) {
            serverItem = GetServerListItemByVO(container.transform, vo);
        }
        if (serverItem != null) {
            RecoverServerItem(_gObjSelectedServerItem, vo);

            // An item from the all-server grid is switched on. One from the recent grid is taken
            // out of its toggle group (group 0 means no group in NGUI) and switched off.
            if (isFromAllServer) {
                serverItem.GetComponent<UIToggle>().value = true;
            }
            else {
                serverItem.GetComponent<UIToggle>().group = 0;
                serverItem.GetComponent<UIToggle>().value = false;
            }
            _gObjSelectedServerItem = serverItem;
        }
        // Stored even when no item was found, for example when the default server's item has not
        // finished loading yet.
        selectedLoginServerData = vo;

        //重要原因:为了在GateWay中不再增加LoginServerVo
        //如果重新连接需要先清除，原有的连接
        NetManager.GateWay.Disconnect();
        // The gateway keeps only Key and ServerId, not the VO. ServerListConfig later looks the VO
        // up again in its dictionary by GateWay.ServerName.
        NetManager.GateWay.ServerName = selectedLoginServerData.Key;
        NetManager.GateWay.ServerID = selectedLoginServerData.ServerId;

        D.LogWarning("Choose Server:\t" + selectedLoginServerData.ToString());
        // The scene is told last, after the gateway already points at the new server.
        _sceneCtrl.OnSelectServerChooseChange(vo);
    }

    public void RecoverServerItem(GameObject serverItem, LoginServerVo vo) {
        if (serverItem != null) {
        }
    }

}
