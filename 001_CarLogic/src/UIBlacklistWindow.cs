/*
 * Opens the blacklist window by loading its prefab asynchronously, then sets up the window's
 * embedded friend list in blacklist mode. Each remove-from-blacklist press goes through
 * OnOutBlacklist, which sends a server request and waits on FriendAction's removal event. Only a
 * reply that matches the entry's id counts as success. On success the caller's callback runs
 * first, and the list's done callback runs after it. The window destroys itself when closed or on
 * the next scene change, and closing also replaces several FriendAction callbacks.
 */
using UnityEngine;

public class UIBlacklistWindow : MonoBehaviour
{
    public const string PREFAB_PATH = "ResUIPrefabs/FriendWindow/BlacklistWindow";
    public UILabel LabelTitle;
    public UISimpleFriendList InviteList;
    public UIButton BtnClose;


    /// <summary>
    /// onOutBlacklist only runs for entries whose removal came back with result 0 or -1 for the
    /// matching id.
    /// </summary>
    public static void OpenWindow(System.Action<FriendVO> onOutBlacklist)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(PREFAB_PATH, (obj, data) =>
                                                   {
                                                       // If the instantiated object is null or not a
                                                       // GameObject, nothing is shown and no callbacks are
                                                       // wired.
                                                       var _obj = GameObject.Instantiate(obj) as GameObject;
                                                       if (_obj != null)
                                                       {
                                                           var blacklistWindow = _obj.GetComponent<UIBlacklistWindow>();
                                                           blacklistWindow.InviteList.TypeCurrent = FriendListType.BlackList;
                                                           blacklistWindow.InviteList.ButtonStyle = FriendListType.BlackList;
                                                           // Wraps the list's callback so the caller hears of a
                                                           // success before the list receives done(b) for its
                                                           // row.
                                                           blacklistWindow.InviteList.OnOutBlacklist = (type, vo, done) =>
                                                           {
                                                               OnOutBlacklist(type, vo,
                                                                              (b) =>
                                                                              {
                                                                                  if (b)
                                                                                  {
                                                                                      onOutBlacklist(vo);
                                                                                  }
                                                                                  done(b);
                                                                              });

                                                           };
                                                           blacklistWindow.InviteList.ViewHeadEnabled = true;
                                                           blacklistWindow.LabelTitle.text = Singleton<UIText>.Instance.GetTextValue("Text_Block_List");
                                                           blacklistWindow.InviteList.Mode = UIInviteMode.Blacklist;

                                                       }
                                                   });
    }

    /// <summary>
    /// Adds a handler that unsubscribes itself once it sees a reply for this vo.id with result 0 or
    /// -1. Replies for other ids are ignored, so several removals in flight each wait for their own
    /// id. Any other result code only shows a debug toast; the handler stays subscribed and done is
    /// not called.
    /// </summary>
    private static void OnOutBlacklist(FriendListType type, FriendVO vo, System.Action<bool> done)
    {
        FriendSendData.RequestRemoveBlackList(vo.id);
        System.Action<int, int> action = null;
        action = (result, id) =>
        {
            if (result == 0 || result == -1)
            {
                if (vo.id != id)
                {
                    return;
                }
                // Changes the same FriendVO the list passed in, so any cell bound to it reads
                // black == 0 afterwards.
                vo.black = 0;
                FriendAction.Instance.onReceiveRemoveBlackLisk -= action;
                done(true);

            }
            else
            {
                Toast.Debug("服务器返回未知错误码: {0}", result);
            }
        };
        FriendAction.Instance.onReceiveRemoveBlackLisk += action;
    }
    void Awake()
    {
        BtnClose.onClick.Add(new EventDelegate(onClose));
        // Removed again in OnSceneChange and in OnDestroy, so the static event keeps no reference
        // once the window is gone.
        SceneManager.OnChangeToScene += OnSceneChange;
    }

    void OnSceneChange(SceneGame sg)
    {
        SceneManager.OnChangeToScene -= OnSceneChange;
        // Hidden at once, because Object.Destroy only takes effect at the end of the frame.
        gameObject.SetActive(false);
        Object.Destroy(gameObject);
    }

    public void onClose()
    {
        InviteDefine.ClearTimeRecode();
        ClearActions();
        // Searches all children of the enclosing UICamera, inactive ones included, for the friend
        // scene and asks it to rebuild its list so removals show there.
        var friendScene = GetComponentInParent<UICamera>().GetComponentsInChildren<UIFriendScene>(true).First();
        friendScene.onChangeList();
        Destroy(gameObject);
    }

    void ClearActions()
    {

        // Assigns empty lambdas instead of null, which drops handlers set while the window was
        // open but leaves the delegates callable.
        FriendAction.Instance.onReceiveAllBlackLisk = (a, arg2, arg3) => { };
        FriendAction.Instance.onReceiveInviteeList = (invitees) => { };
        FriendAction.Instance.onReceiveInviteSuccess = (status) => { };
    }

    void OnDestroy()
    {
        SceneManager.OnChangeToScene -= OnSceneChange;
    }



}
