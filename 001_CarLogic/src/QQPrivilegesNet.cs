/*
 * Sends the two gift requests through NetManager.GateWay and turns their replies into callbacks
 * and UI feedback. GetGifeInfo fetches a newbie state and a list of level states. Outside the SDK
 * environment, or on a nonzero rtCode, it answers with newbie state 0 and five zeros instead.
 * GetGife claims one gift and tells its callback only whether rtCode was 0. It then shows the
 * obtained items or a toast for the failure code.
 */
using NetModule;
using System;
using System.Collections.Generic;

public class QQPrivilegesNet
{
    /// <summary>
    /// 请求Gife基础信息
    /// </summary>
    /// <param name="callback"></param>
    public static void GetGifeInfo(Action<int, List<int>> callback)
    {
        // No request is sent here, so the callback runs synchronously before the method returns.
        if (!EnvUtil.IsSdk()) //非sdk环境不走网络
        {
            if (callback != null)
            {
                callback(0, new List<int>() { 0, 0, 0, 0, 0});
            }

            return;
        }

        NetPacket packet = new NetPacket();
        NetManager.GateWay.Request(packet, 12, 5, 6,
            (pkg) =>
            {
                int rtCode = pkg.GetField<int>("rtCode");
                if (rtCode == 0)
                {
                    int newbieState = pkg.GetField<int>("newbieState");
                    // The server's list is passed on as received, so its length is not forced to
                    // the five entries of the default.
                    List<int> levelState = pkg.GetField<List<int>>("levelState");
                    if (callback != null)
                    {
                        callback(newbieState, levelState);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(0, new List<int>() { 0, 0, 0, 0, 0});
                    }
                }
                return true;
            });
    }

    /// <summary>
    /// 请求Gife
    /// </summary>
    /// <param name="type"> 参数1表示新手礼包，参数2表示等级礼包</param>
    /// <param name="index">等级礼包时，表示具体礼包序号，1-5</param>
    /// <param name="callback"></param>
    public static void GetGife(int type, int index = 0, Action<bool> callback = null)
    {
        NetPacket packet = new NetPacket();
        // index is always sent, so a newbie gift request carries the default 0.
        packet.SetField("type", type);
        packet.SetField("index", index);
        NetManager.GateWay.Request(packet, 12, 3, 4,
            (pkg) =>
            {
                int rtCode = pkg.GetField<int>("rtCode");
                if (callback != null)
                {
                    // The callback runs before any item message or toast below.
                    callback(rtCode == 0);
                }
                switch (rtCode)
                {
                    case 0://成功
                        object itemListObj = pkg.GetField("itemList");
                        // Each itemList entry is a nested packet whose templateId, count and
                        // validDate are unboxed directly to int; validDate becomes nDays.
                        List<NetPacket> itemListPacket = itemListObj as List<NetPacket>;
                        List<ObtainItemData> itemTempList = new List<ObtainItemData>();
                        for (int i = 0; i < itemListPacket.Count; i++)
                        {
                            object templateIdObj = itemListPacket[i].GetField("templateId");
                            object countObj = itemListPacket[i].GetField("count");
                            object validDateObj = itemListPacket[i].GetField("validDate");
                            int iTmpId = (int)templateIdObj;
                            int iCount = (int)countObj;
                            int iValidDate = (int)validDateObj;
                            ObtainItemData itemData = new ObtainItemData();
                            itemData.nTemplateId = iTmpId;
                            itemData.nDays = iValidDate;
                            itemData.nCount = iCount;
                            itemTempList.Add(itemData);
                        }
                        // All items go out as a single obtain message.
                        WindowPriorityMessageQueue.SendItemObtainMessage(itemTempList, string.Empty);
                        break;
                    case 1://代表没达到等级
                        // Codes 1 to 3 each show a two-second toast of localized text; other
                        // nonzero codes show nothing.
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("开通特权达到等级后可领取"), 2f, ToastMark.correct);
                        break;
                    case 2://代表已领取过
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("你已经领取过了哦~"), 2f, ToastMark.correct);
                        break;
                    case 3://代表领取步骤错误
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("你的等级不足呢~要加油哦~"), 2f, ToastMark.correct);
                        break;
                }
                return true;
            });
    }
}
