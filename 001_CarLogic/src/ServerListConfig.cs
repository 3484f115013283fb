/*
 * Holds the login server table taken from ZoneConfig and answers lookups and list queries for the
 * login screens. UpdateList, run through Init, refills two dictionaries: server name to VO and
 * server ID to name. Every lookup reads these dictionaries and finds nothing until UpdateList has
 * run. The recent list comes from LoginUtily.MyServers when it holds any entry, and otherwise from
 * up to ten PlayerPrefs slots that SaveLoginServerVo writes oldest first. The recommendation
 * prefers the last server used, then servers in RECOMMEND state, then the first server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 服务器列表访问接口
/// </summary>
public class ServerListConfig : Singleton<ServerListConfig>, IInit {
    /// <summary>
    /// Also the number of PlayerPrefs slots that are read and written.
    /// </summary>
    private const int MAX_RECENT_SERVER_NUM = 10;

    private List<LoginServerVo> allServerList;
    private List<LoginServerVo> recommendServerVos;
    private readonly Dictionary<string, LoginServerVo> dictServerVos = new Dictionary<string, LoginServerVo>();
    private readonly Dictionary<int, string> dictServerIds = new Dictionary<int, string>();

    public void Init() {
        UpdateList();
    }

    public void UpdateList() {
        dictServerVos.Clear();
        dictServerIds.Clear();
        foreach (LoginServerVo vo in Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.GetLoginServerList) {
            string tempKey = vo.ServerName;
            // The first VO seen for a ServerName is kept; later entries with the same name are
            // ignored.
            if (!dictServerVos.ContainsKey(tempKey)) {
                dictServerVos.Add(tempKey, vo);
            }

            int serverId = vo.ServerId;
            // The first name seen for a ServerId is kept.
            if (!dictServerIds.ContainsKey(serverId)) {
                dictServerIds.Add(serverId, vo.ServerName);
            }
        }
    }

    /// <summary>
    /// 通过Key获取服务器信息
    /// </summary>
    /// <param name="serverName"></param>
    /// <returns></returns>
    public LoginServerVo GetServerVo(string serverName) {
        // Throws KeyNotFoundException for an unknown name, whereas GetServer returns null instead.
        return dictServerVos[serverName];
    }

    public List<LoginServerVo> GetAllServerList() {
        // Built once and then reused: every caller shares this one instance, and UpdateList does
        // not rebuild it.
        if (dictServerVos != null && allServerList == null) {
            allServerList = new List<LoginServerVo>(dictServerVos.Values);
        }
        return allServerList;
    }

    /// <summary>
    /// 推荐服列表
    /// </summary>
    /// <returns></returns>
    public List<LoginServerVo> GetRecommendServerVos() {
        if (allServerList == null) {
            allServerList = GetAllServerList();
        }
        if (recommendServerVos == null) {
            recommendServerVos = new List<LoginServerVo>();
        }
        recommendServerVos.Clear();

        // When a last server exists, the list is returned at once with that single entry.
        LoginServerVo lastServerVo = GetLastLoginServerVo();
        if (lastServerVo != null) {
            recommendServerVos.Add(lastServerVo);
        }
        // This event fires on every call, whether or not a last server was found.
        DataAmbush.OnEvent(AmbushEvent.GG_GetLoginServerFromServer);

        if (recommendServerVos.Count > 0) {
            return recommendServerVos;
        }

        if (allServerList != null) {
            foreach (LoginServerVo vo in allServerList) {
                // Otherwise every server in RECOMMEND state is taken; failing that, the first
                // server in the list is used.
                if (vo.State == ServerState.RECOMMEND) {
                    recommendServerVos.Add(vo);
                }
            }
            DataAmbush.OnEvent(AmbushEvent.GG_GetLogingServerFromConfig);
        }
        if (recommendServerVos.Count == 0 && allServerList.Count > 0) {
            recommendServerVos.Add(allServerList[0]);
        }

        FilterServerVoList(ref recommendServerVos);
        return recommendServerVos;
    }

    /// <summary>
    /// 最近登录服列表
    /// </summary>
    /// <returns></returns>
    public List<LoginServerVo> GetLoginedServerList() {
        // MyServers takes priority when at least one entry is non-null. Null entries are dropped
        // and the order is kept.
        if (Singleton<LoginUtily>.Instance.MyServers != null && Singleton<LoginUtily>.Instance.MyServers.Length > 0) {
            bool allNull = true;
            for (int i = 0; i < Singleton<LoginUtily>.Instance.MyServers.Length; i++) {
                if (Singleton<LoginUtily>.Instance.MyServers[i] != null) {
                    allNull = false;
                    break;
                }
            }
            //当下发的最近服务器大小不大于0的时候，从本地（目前为从本地）读取最近登陆服列表
            if (!allNull) {

                List<LoginServerVo> recentServerVoList = new List<LoginServerVo>();
                for (int i = 0; i < Singleton<LoginUtily>.Instance.MyServers.Length; i++) {
                    if (Singleton<LoginUtily>.Instance.MyServers[i] != null) {
                        recentServerVoList.Add(Singleton<LoginUtily>.Instance.MyServers[i]);
                    }
                }

                return recentServerVoList;
            }
        }
        List<LoginServerVo> serverVoList = new List<LoginServerVo>();
        for (int i = 0; i < MAX_RECENT_SERVER_NUM; i++) {
            // Each slot holds an escaped "ServerName|ZoneName" string written by
            // SaveLoginServerVo; empty slots are skipped.
            string strPrefs = WWW.UnEscapeURL(PlayerPrefs.GetString("Recently ServerZone " + i));
            if (!string.IsNullOrEmpty(strPrefs)) {
                //将serverName和zoneName拆分 
                string[] strs = strPrefs.Split(new char[] { '|' });
                // The two parts are joined without the separator and looked up in dictServerVos.
                // Strings that match no key are skipped.
                string tempKey = strs[0] + strs[1];
                LoginServerVo vo = null;
                if (dictServerVos.ContainsKey(tempKey)) {
                    vo = dictServerVos[tempKey];
                }
                if (vo != null) {
                    serverVoList.Add(vo);
                }
            }
        }

        //过滤无效LOGIN SERVER VO
        FilterServerVoList(ref serverVoList);

        return serverVoList;
    }

    /// <summary>
    /// 获取LoginServerVO
    /// </summary>
    /// <param name="serverName"></param>
    /// <returns></returns>
    public LoginServerVo GetServer(string serverName) {
        if (!dictServerVos.ContainsKey(serverName)) {
            return null;
        }
        return dictServerVos[serverName];
    }

    /// <summary>
    /// 保存登录服列表
    /// </summary>
    public void SaveLoginServerVo() {
        // Nothing is saved unless GateWay.ServerName is a key of dictServerVos.
        if (!dictServerVos.ContainsKey(NetManager.GateWay.ServerName)) {
            return;//说明是推荐服
        }
        LoginServerVo vo = dictServerVos[NetManager.GateWay.ServerName];

        List<LoginServerVo> recentServerVoList = GetLoginedServerList();

        // The current server is added at the end, and the filter drops any earlier copy of it, so
        // it becomes the newest entry.
        recentServerVoList.Add(vo);

        FilterServerVoList(ref recentServerVoList);

        //移除小于最大限制的服务器
        //最后结果是保留最近登录的MAX_RECENT_SERVER_NUM台服务器
        int listCount = recentServerVoList.Count - MAX_RECENT_SERVER_NUM;
        if (listCount > 0) {
            for (int i = 0; i < listCount && recentServerVoList.Count > 0; i++) {
                recentServerVoList.RemoveAt(0);
            }
        }

        //保存LoginServerVo列表
        for (int i = 0; i < recentServerVoList.Count; i++) {
            LoginServerVo serverVo = recentServerVoList[i];
            if (serverVo != null) {
                string serverZone = serverVo.ServerName.ToString() + "|" + serverVo.ZoneName.ToString();
                PlayerPrefs.SetString("Recently ServerZone " + i, WWW.EscapeURL(serverZone));
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// 获取当前服务器的VO
    /// </summary>
    /// <returns></returns>
    public LoginServerVo GetCurrentServerVo() {
        return GetServer(NetManager.GateWay.ServerName);
    }

    /// <summary>
    /// 获取最后连接的服务器信息
    /// </summary>
    /// <returns></returns>
    public LoginServerVo GetLastLoginServerVo() {
        // LoginUtily.LastServer wins; otherwise the newest recent entry, which is last in the
        // list, is used.
        LoginServerVo vo = Singleton<LoginUtily>.Instance.LastServer;
        if (vo != null) {
            return vo;
        }
        List<LoginServerVo> recentServerVoList = GetLoginedServerList();
        if (recentServerVoList.Count > 0) {
            int index = recentServerVoList.Count - 1;
            return recentServerVoList[index];
        }
        return null;
    }

    #region public interface for Scene Turn
    /// <summary>
    /// 还原逻辑服数据
    /// </summary>
    /// <returns></returns>
    public LoginServerVo RestoreServerVo() {
        // Returns null and changes nothing when the gateway's server name is unknown.
        if (dictServerVos == null || !dictServerVos.ContainsKey(NetManager.GateWay.ServerName)) {
            return null;
        }

        //还原ServerVo对象
        LoginServerVo vo = dictServerVos[NetManager.GateWay.ServerName];

        //还原GateWay
        NetManager.GateWay.ServerType = "LoginServer";
        // The VO fills the gateway's Url and Port through out parameters.
        vo.SetLoginServer(out NetManager.GateWay.Url, out NetManager.GateWay.Port);

        D.LogWarning("Restore ServerVo ServerName:\t" + vo.ServerName + "\tZoneName:\t" + vo.ZoneName + "\tUrl:\t" + NetManager.GateWay.Url + "\tPort:\t" + NetManager.GateWay.Port);
        return vo;
    }
    #endregion

    public void ClearRecommendServerVo() {
        if (recommendServerVos != null) {
            recommendServerVos.Clear();
        }
    }

    /// <summary>
    /// Scans from the end and removes an entry when a later entry has the same ServerName and
    /// ZoneName, so the later copy survives. For example, [A, B, A] becomes [B, A].
    /// </summary>
    private void FilterServerVoList(ref List<LoginServerVo> list) {
        if (list == null || list.Count == 0) {
            return;
        }
        for (int i = list.Count - 1; i >= 0; i--) {
            for (int j = list.Count - 1; j > i; j--) {
                if (((list[i] == null) && (list[j] == null))
                         || ((list[i].ServerName == list[j].ServerName) && (list[i].ZoneName == list[j].ZoneName))) {
                    list.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// 获取同一个区里面的服务器名称
    /// </summary>
    /// <param name="serverId"></param>
    /// <returns></returns>
    public string getServerNameInSameZone(int serverId) {
        // Returns the name that UpdateList mapped to the ID, or null when the ID is unknown.
        if (dictServerIds != null) {
            if (dictServerIds.ContainsKey(serverId)) {
                return dictServerIds[serverId];
            }
            else {
                return null;
            }
        }
        return null;
    }
}
