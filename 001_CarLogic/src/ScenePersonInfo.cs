/*
 * Shows a player's info scene, whose target is held in the static UIPersonInfoWindow.PlayerID.
 * Loadable refuses while that id is zero or negative, so CheckAndOpenOtherRoleInfo sets it on each
 * path before pushing the scene. For a player on another server, it first asks PersonInfoSender
 * for cross-server permission and continues only on an OK result; otherwise it opens at once.
 */
using CarLogic;
using System;
using UnityEngine;

public class ScenePersonInfo : SceneGame
{
    public override bool Loadable(int subId, out string msg)
    {
        if (UIPersonInfoWindow.PlayerID <= 0)
        {
            msg = "UIPersonInfoWindow.PlayerID Error !!!";
            return false;
        }
        return base.Loadable(subId, out msg);
    }

    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
    }

    public override void UpdateConfig()
    {
        base.UpdateConfig();
    }


    /// <summary>
    /// 先验证是否可以查看对方的信息(跨服), 成功则显示角色信息界面
    /// </summary>
    public static void CheckAndOpenOtherRoleInfo(int playerId, int serverId = -1, Action CallBackOnOpen = null, Action CallBackOnFailed = null)
    {
        // serverId -1, the default, or the player's own server skips the check. Example: own
        // server 3 with serverId 3 opens at once, while serverId 5 goes through the check.
        if (serverId != -1 && serverId != Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId)
        {
            PersonInfoSender.AuthCheckCrossOtherRoleInfo(serverId, (result, showErrorMsg) =>
            {
                // The answer arrives in a callback, so the push happens later. A failure shows the
                // returned message as a toast and calls CallBackOnFailed.
                if (result == (byte)ErrorCode.OK)
                {
                    // PlayerID is set before CallBackOnOpen and the push, because Loadable reads
                    // it.
                    UIPersonInfoWindow.PlayerID = playerId;
                    if (null != CallBackOnOpen)
                        CallBackOnOpen();

                    Singleton<SceneManager>.Instance.PushScene(SceneId.PersonInfo);
                }
                else
                {
                    Toast.MakeText(showErrorMsg, 2.0f, ToastMark.correct);
                    if (null != CallBackOnFailed)
                        CallBackOnFailed();
                }
            });
        }
        else
        {
            UIPersonInfoWindow.PlayerID = playerId;
            if (null != CallBackOnOpen)
                CallBackOnOpen();

            Singleton<SceneManager>.Instance.PushScene(SceneId.PersonInfo);
        }
    }
}
