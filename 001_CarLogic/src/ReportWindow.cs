/*
 * Static entry point for the report panel. Show stores the target player, zone and head-report
 * flag in static fields. It then reactivates the cached panel object, or loads the prefab
 * asynchronously the first time. ReportViewCtrl reads these fields when it is enabled and clears
 * the cached object when it is destroyed.
 */
using UnityEngine;

public class ReportWindow
{
    #region 数据
    //被举报者昵称
    private static string playerName = string.Empty;
    //被举报者ID
    private static int playerId = -1;
    //被举报者所在区服ID
    private static int zoneId = -1;
    //对话行为的弹出Tip框
    private static bool isReportHead;

    private static string PrefabPath = "ResUIPrefabs/ChatWindow/ReportWindow";
    public static GameObject gObjReportView;

    public static string PlayerName
    {
        get { return playerName; }
    }
    public static int PlayerId
    {
        get { return playerId; }
    }
    public static int ZoneId
    {
        get { return zoneId; }
    }
    public static bool IsReportHead
    {
        get { return isReportHead; }
    }
    #endregion

    #region 加载预制
    /// <summary>
    /// The target is set before the panel is shown. The asynchronous load stores the object only in
    /// its callback, so gObjReportView stays null until the load completes.
    /// </summary>
    public static void Show(string _playerName, int _playerId, int _zoneId, bool _isReportHead = false)
    {
        playerName = _playerName;
        playerId = _playerId;
        zoneId = _zoneId;
        isReportHead = _isReportHead;
        if (gObjReportView != null)
        {
            gObjReportView.SetActive(true);
        }
        else
        {
            UtilsEx.LoadPrefabAsyn(PrefabPath, null, (Transform tran) =>
            {
                gObjReportView = tran.gameObject;
            });
        }
    }

    /// <summary>
    /// Same as Show, with the head-report flag set, which makes the panel preselect its last
    /// reason.
    /// </summary>
    public static void ReportHead(string _playerName, int _playerId, int _zoneId)
    {
        Show(_playerName, _playerId, _zoneId, true);
    }
    #endregion
}
