/*
 * Builds chat message widgets from message data. The single-message Generate chooses a prefab: the
 * system prefab for system-channel or GM messages, otherwise the own or other-player prefab, by
 * comparing the sender id with the local player. It then loads the prefab asynchronously,
 * instantiates it, attaches the data and hands the UIChatMsg to the callback. The queue overload
 * runs this for each message in order and returns whatever its list holds when the loop ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIChatMsgFactory : Singleton<UIChatMsgFactory>,IInit
{
    #region 接口

    public void Init()
    {
    }

    public void Generate(ChannelMsgDefine uiDefine, System.Action<UIChatMsg> callback)
    {
        string uiPrefabName = null;
        ChatChannelType chatType = ChatHelpfulUtil.GetChatChannelType(uiDefine);
        if (chatType == ChatChannelType.System || uiDefine.m_MsgType == (int)SysChatType.Gm)
        {
            uiPrefabName = UIChatSystemMsg.PrefabLocation;
        }
        else
        {
            bool fromSelf = uiDefine.m_PlayerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
            string location = fromSelf ? UIChatPlayerMsg.SelfPrefabLocation : UIChatPlayerMsg.OrtherPrefabLocation;
            uiPrefabName = location;
        }

        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(uiPrefabName, (uiMsgObj , data) => {
            UIChatMsg chatMsg = GameObject.Instantiate<GameObject>(uiMsgObj).GetComponent<UIChatMsg>();
            chatMsg.MsgDefine = uiDefine;
            callback(chatMsg);
        }, null, false, false );
    }

    public UIChatMsg[] Generate(Queue<ChannelMsgDefine> uiInfos)
    {
        List<UIChatMsg> uiList = new List<UIChatMsg>();
        Queue<ChannelMsgDefine>.Enumerator iter = uiInfos.GetEnumerator();
        while (iter.MoveNext())
        {
            Generate(iter.Current, (uiChat) => { 
                uiList.Add(uiChat);
            });
        }

        return uiList.ToArray();
    }
    #endregion
}
