/*
 * Turns GameNotice packets from the server into calls on the MaintenanceAnnounce instance. A list
 * response and an add notification each build AnnounceData entries and add them. A modify
 * notification builds one entry and merges it by notice id, and a delete notification removes
 * every listed id. Process returns true for any GameNotice packet, even when the sub id matches no
 * case, and false for every other main id.
 */
using NetModule;
using System;
using System.Collections.Generic;

public class MaintenanceAnnounceReceiver : IModuleReceive
	{

    public MaintenanceAnnounceReceiver()
    {
    }

    public bool Process(NetPacket pack)
    {
        int protocolMain = pack.protocolMain;
        int protocolSub = pack.protocolSub;
        switch (protocolMain)
        {
            case (int)CSMainId.GameNotice:
                {
                    switch (protocolSub)//GameNoticeList
                    {
                        case (int)CSNoticeSubId.GetGameNoticeList_R:
                            {
                                List<NetPacket> msgList = pack.GetField<List<NetPacket>>("NoticeList");
                                foreach (NetPacket tmpPack in msgList)
                                {
                                    // startCount and endCount are offsets in seconds from the
                                    // local clock at receipt. For example, startCount 0 with
                                    // endCount 600 makes the notice due at once and expire ten
                                    // minutes later.
                                    AnnounceData newdata = new AnnounceData();
                                    newdata.m_msg = tmpPack.GetField<string>("msg");
                                    // The raw message goes through Protocol.getCurLangText before
                                    // it is stored, so the stored text is what that call returns.
                                    newdata.m_msg  = Protocol.getCurLangText(newdata.m_msg);
                                    newdata.m_NoticeID = tmpPack.GetField<int>("noticeId");
                                    newdata.m_rate = tmpPack.GetField<int>("rate");
                                    newdata.m_StartTime = DateTime.Now.AddSeconds(tmpPack.GetField<int>("startCount"));
                                    newdata.m_EndTime = DateTime.Now.AddSeconds(tmpPack.GetField<int>("endCount"));
                                    newdata.m_idx = tmpPack.GetField<int>("index");
                                    newdata.Priority = (int)tmpPack.GetField("priority");
                                    newdata.ExtraChannelIDs = (List<int>)tmpPack.GetField("extraChannelIds");
                                    // AddAnnounce does not check for an existing id, so a notice
                                    // id received twice is held twice.
                                    MaintenanceAnnounce.Instance.AddAnnounce(newdata);
                                }
                            }
							break;
                        case (int)CSNoticeSubId.NoticeAdd_Notify:
                            {
                                AnnounceData newdata = new AnnounceData();
                                newdata.m_msg = pack.GetField<string>("msg");
                                newdata.m_msg  = Protocol.getCurLangText(newdata.m_msg);
                                newdata.m_NoticeID = pack.GetField<int>("noticeId");
                                newdata.m_rate = pack.GetField<int>("rate");
                                newdata.m_StartTime = DateTime.Now.AddSeconds(pack.GetField<int>("startCount"));
                                newdata.m_EndTime = DateTime.Now.AddSeconds(pack.GetField<int>("endCount"));
                                newdata.m_idx = pack.GetField<int>("index");
                                newdata.Priority = (int)pack.GetField("priority");
                                newdata.ExtraChannelIDs = (List<int>)pack.GetField("extraChannelIds");
                                MaintenanceAnnounce.Instance.AddAnnounce(newdata);
                                return true;
                            }
                        case (int)CSNoticeSubId.NoticeModify_Notify:
                            {
                                AnnounceData modifydata = new AnnounceData();
                                modifydata.m_msg = pack.GetField<string>("msg");
                                modifydata.m_msg  = Protocol.getCurLangText(modifydata.m_msg);
                                modifydata.m_NoticeID = pack.GetField<int>("noticeId");
                                modifydata.m_rate = pack.GetField<int>("rate");
                                modifydata.m_StartTime = DateTime.Now.AddSeconds(pack.GetField<int>("startCount"));
                                modifydata.m_EndTime = DateTime.Now.AddSeconds(pack.GetField<int>("endCount"));
                                modifydata.m_idx = pack.GetField<int>("index");
                                modifydata.Priority = (int)pack.GetField("priority");
                                modifydata.ExtraChannelIDs = (List<int>)pack.GetField("extraChannelIds");
                                // Only the fields of stored entries with the same noticeId are
                                // overwritten. An id not yet held is dropped rather than added.
                                MaintenanceAnnounce.Instance.UpdateAnnounce(modifydata);
                                return true;
                            }
                        case (int)CSNoticeSubId.NoticeDel_Notify:
                            {
                                object oDel = pack.GetField("noticeIds");
                                if (oDel != null)
                                {
                                    // The delete list is read as an untyped field and acted on
                                    // only when it is a List<int>. A missing field or any other
                                    // type deletes nothing.
                                    if (oDel is List<int>)
                                    {
                                        List<int> delList = oDel as List<int>;
                                        foreach(int one in delList)
                                        {
                                            MaintenanceAnnounce.Instance.DelAnnounce(one);
                                        }

                                    }
                                }
                            }
							break;
                    }
				}
				return true;
        }
        return false;
    }

    /// <summary>
    /// Forwards to the announcer's ClearActions. It does not unhook the update event or reset the
    /// instance; Clear does that.
    /// </summary>
    public void ClearAllAction()
    {
        MaintenanceAnnounce.Instance.ClearActions();
    }
}
