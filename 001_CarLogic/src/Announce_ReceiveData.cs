/*
 * Keeps the client's two announcement lists (system and activity) in step with server messages:
 * the full list replaces both, while a single broadcast adds, edits or deletes one entry. The
 * lists live in the static Announce_Data class. After every change, both lists are re-sorted with
 * Compare and reversed, and then one of the Announce_Action singleton's callbacks is called so
 * that a view can redraw. Notice text is passed through Protocol.getCurLangText before it is
 * stored.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 
 *  公告接收
 * 
 */
public class Announce_ReceiveData
{	
		/// <summary>
		/// Count that no shown member reads or writes.
		/// </summary>
		private int m_recevieCount;
		/// <summary>
		/// Created lazily by the Instance getter on first access, then shared by every caller.
		/// </summary>
		private static Announce_ReceiveData instance;
		
		public Announce_ReceiveData ()
		{
				
		}
				
		public static Announce_ReceiveData Instance {
				get {
						if (instance == null) {
								instance = new Announce_ReceiveData ();
						}
						return instance;
				}
		}
	
    /*
     * 公告列表
     */
		public void ResponseAnnounceList (NetModule.NetPacket pack)
		{
			// Both lists are emptied before the packet is checked, so a reply without a usable
			// NoticeList leaves them empty, and the callback below still fires.
			Announce_Data.AnnounceSystemList.Clear();
            Announce_Data.AnnounceHuoDongList.Clear();
            object noticeobj = pack.GetField("NoticeList");
            if (noticeobj != null && (noticeobj is List<NetModule.NetPacket>))
            {
                List<NetModule.NetPacket> noticeList = noticeobj as List<NetModule.NetPacket>;
                for (int i = 0; i < noticeList.Count; i++)
                {
                    // Each notice must carry noticeId, idx, type, title, msg, beginTime and
                    // endTime as boxed ints or strings for the casts to succeed. Only type 1
                    // (system) and type 2 (activity) are kept; notices of any other type are
                    // dropped.
                    if ((int)noticeList[i].GetField("type") == 1)
                    {
                        AnnounceSingleVo announceSingleVo = new AnnounceSingleVo();
                        announceSingleVo.noticeId = (int)noticeList[i].GetField("noticeId");
                        announceSingleVo.index = (int)noticeList[i].GetField("idx");
                        announceSingleVo.type = (int)noticeList[i].GetField("type");
                        announceSingleVo.title = (string)noticeList[i].GetField("title");
                        announceSingleVo.msg = (string)noticeList[i].GetField("msg");
                        announceSingleVo.msg = Protocol.getCurLangText(announceSingleVo.msg);

                        announceSingleVo.beginTime = (int)noticeList[i].GetField("beginTime");
                        announceSingleVo.endTime = (int)noticeList[i].GetField("endTime");

                        Announce_Data.AnnounceSystemList.Add(announceSingleVo);
                    }
                    if ((int)noticeList[i].GetField("type") == 2)
                    {
                        AnnounceSingleVo announceSingleVo = new AnnounceSingleVo();
                        announceSingleVo.noticeId = (int)noticeList[i].GetField("noticeId");
                        announceSingleVo.index = (int)noticeList[i].GetField("idx");
                        announceSingleVo.type = (int)noticeList[i].GetField("type");
                        announceSingleVo.title = (string)noticeList[i].GetField("title");
                        announceSingleVo.msg = (string)noticeList[i].GetField("msg");
                        announceSingleVo.msg = Protocol.getCurLangText(announceSingleVo.msg);

                        announceSingleVo.beginTime = (int)noticeList[i].GetField("beginTime");
                        announceSingleVo.endTime = (int)noticeList[i].GetField("endTime");

                        // Logs activity start and end times in readable form; these logs are the
                        // only use of getTimeStr.
                        D.Log("beginTime=" + getTimeStr(announceSingleVo.beginTime));
                        D.Log("endTime=" + getTimeStr(announceSingleVo.endTime));
                       
                        Announce_Data.AnnounceHuoDongList.Add(announceSingleVo);
                    }
                }
                // Sorting and then reversing gives index 0 first, then indexes above 1 from high
                // to low, then index 1 last, with ties broken by noticeId from high to low.
                // Example: (idx 1,id 5),(idx 3,id 2),(idx 0,id 7),(idx 3,id 9) sorts to
                // (1,5),(3,2),(3,9),(0,7) and reverses to (0,7),(3,9),(3,2),(1,5).
                Announce_Data.AnnounceSystemList.Sort(Compare);
                Announce_Data.AnnounceSystemList.Reverse();
                Announce_Data.AnnounceHuoDongList.Sort(Compare);
                Announce_Data.AnnounceHuoDongList.Reverse();
            }

            // The null check lets the list arrive while no view has registered a handler.
            if (Announce_Action.Instance.onReceiveAnnounceList != null)
            {
                Announce_Action.Instance.onReceiveAnnounceList();
            }
		}

        /// <summary>
        /// Treats time as seconds since the Unix epoch. The epoch DateTime has Unspecified kind,
        /// and ToLocalTime reads that as UTC. Parts are joined with '-' and are not zero-padded, so
        /// month 3 prints as "3".
        /// </summary>
        private string getTimeStr(int time)
        {
            string str = string.Empty;
            long t = time;
            System.DateTime start = new System.DateTime(1970, 1, 1, 0, 0, 0);
            System.DateTime dt = start.AddSeconds(t).ToLocalTime();

           return dt.Year.ToString() + "-" + dt.Month.ToString() + "-" + dt.Day.ToString() + "-" + dt.Hour.ToString() + "-" 
                + dt.Minute.ToString() + "-"  + dt.Second.ToString();
        }
    /**
     * 广播
     * */

    public void ResponseBrocastSingle(NetModule.NetPacket pack)
    {
        // Builds the entry from the same fields that a list notice carries.
        AnnounceSingleVo announceSingleVo = new AnnounceSingleVo();

        announceSingleVo.noticeId = (int)pack.GetField("noticeId");
        announceSingleVo.index = (int)pack.GetField("idx");
        announceSingleVo.type = (int)pack.GetField("type");
        announceSingleVo.title = (string)pack.GetField("title");
        announceSingleVo.msg = (string)pack.GetField("msg");
        announceSingleVo.msg = Protocol.getCurLangText(announceSingleVo.msg);

        announceSingleVo.beginTime = (int)pack.GetField("beginTime");
        announceSingleVo.endTime = (int)pack.GetField("endTime");

        // No check is made for an existing entry with the same noticeId, so a repeated broadcast
        // is stored twice. An entry whose type is neither 1 nor 2 is still re-sorted and announced
        // but is not stored.
        if (announceSingleVo.type == 1)
        {
            Announce_Data.AnnounceSystemList.Add(announceSingleVo);
        }
        else if (announceSingleVo.type == 2)
        {
            Announce_Data.AnnounceHuoDongList.Add(announceSingleVo);
        }

        Announce_Data.AnnounceSystemList.Sort(Compare);
        Announce_Data.AnnounceSystemList.Reverse();
        Announce_Data.AnnounceHuoDongList.Sort(Compare);
        Announce_Data.AnnounceHuoDongList.Reverse();

        // Unlike the list reply, this calls the delegate without a null check.
        Announce_Action.Instance.onReceiveBrocastSingle();
    }

    /// <summary>
    /// Comparer for List.Sort. In ascending order, index 1 goes first, then indexes above 1 by
    /// value, then index 0 last. Equal indexes are ordered by noticeId. A negative index falls
    /// through to a plain noticeId comparison.
    /// </summary>
    private int Compare(AnnounceSingleVo a, AnnounceSingleVo b)
    {
        if (a.index == 0)
        {
            if (b.index == 0)
            {
                return a.noticeId.CompareTo(b.noticeId);
            }
            return 1;
        }
        else if (a.index == 1)
        {
            if (b.index == 1)
            {
                return a.noticeId.CompareTo(b.noticeId);
            }
            return -1;
        }
        else if (a.index > 1)
        {
            if (b.index == 1)
            {
                return 1;
            }
            else if (b.index == 0)
            {
                return -1;
            }
            else if (b.index > 1)
            {
                if (a.index == b.index)
                {
                    return a.noticeId.CompareTo(b.noticeId); 
                }
                else
                {
                    return a.index.CompareTo(b.index);
                }
            }
            return a.noticeId.CompareTo(b.noticeId);
        }

        return a.noticeId.CompareTo(b.noticeId);
    }

    /**
     * 广播修改
     * */
    public void UpdateBrocastSingle(NetModule.NetPacket pack)
    {
        // The packet must also carry idx, beginTime and endTime, which are read here, though only
        // title and message are written back.
        int noticeId = (int)pack.GetField("noticeId");
        int notice = (int)pack.GetField("idx");
        int type = (int)pack.GetField("type");
        string title = (string)pack.GetField("title");
        string msg = (string)pack.GetField("msg");
        msg = Protocol.getCurLangText(msg);
        int beginTime = (int)pack.GetField("beginTime");
        int endTime = (int)pack.GetField("endTime");

        // Only the list named by type is searched, and every entry in it with a matching noticeId
        // gets the new title and message.
        if (type == 1)
        {
            for (int i = 0; i < Announce_Data.AnnounceSystemList.Count; i++)
            {
                AnnounceSingleVo announceSingleVo = Announce_Data.AnnounceSystemList[i];
                if (noticeId == announceSingleVo.noticeId)
                {
                    announceSingleVo.title = title;
                    announceSingleVo.msg = msg;
                }
            }
        }
        else if (type == 2)
        {
            for (int i = 0; i < Announce_Data.AnnounceHuoDongList.Count; i++)
            {
                AnnounceSingleVo announceSingleVo = Announce_Data.AnnounceHuoDongList[i];
                if (noticeId == announceSingleVo.noticeId)
                {
                    announceSingleVo.title = title;
                    announceSingleVo.msg = msg;
                }
            }
        }

        Announce_Data.AnnounceSystemList.Sort(Compare);
        Announce_Data.AnnounceHuoDongList.Sort(Compare);
        Announce_Data.AnnounceSystemList.Reverse();
        Announce_Data.AnnounceHuoDongList.Reverse();

        Announce_Action.Instance.onUpdateBrocast();
    }


    /**
     * 
     * 删除广播
     * */

    public void DeleteBrocastSingle(NetModule.NetPacket pack)
    {
        // When the field is missing or is not a List<int>, the working list stays empty, nothing
        // is removed, and the lists are still re-sorted and the delete callback still fires.
        object noticeobj = pack.GetField("noticeIds");
        List<int> nlist;

        List<int> intList = new List<int>();
        if (noticeobj != null && (noticeobj is List<int>))
        {
            nlist = noticeobj as List<int>;
            for (int j = 0; j < nlist.Count; j++)
            {
                int noticeId = nlist[j];
                intList.Add(noticeId);
            }
        }

        // Walking backwards means RemoveAt(i) never shifts an entry that is still waiting to be
        // visited. A matched id is taken out of intList, so it is not looked for again in the
        // activity list.
        for (int i = Announce_Data.AnnounceSystemList.Count - 1; i >= 0; i--)
        {
            AnnounceSingleVo announceSingleVo = Announce_Data.AnnounceSystemList[i];
            for (int j = intList.Count - 1; j >= 0; j--)
            {
                if (announceSingleVo.noticeId == intList[j]) {
                    Announce_Data.AnnounceSystemList.RemoveAt(i);
                    intList.RemoveAt(j);
                }
            }
        }

        // The activity list is scanned only for ids that the system list did not use up.
        if (intList.Count != 0)
        {
            for (int i = Announce_Data.AnnounceHuoDongList.Count - 1; i >= 0; i--)
            {
                AnnounceSingleVo announceSingleVo = Announce_Data.AnnounceHuoDongList[i];
                for (int j = intList.Count - 1; j >= 0; j--)
                {
                    if (announceSingleVo.noticeId == intList[j])
                    {
                        Announce_Data.AnnounceHuoDongList.RemoveAt(i);
                        intList.RemoveAt(j);
                    }
                }
            }
        }
       
        Announce_Data.AnnounceSystemList.Sort(Compare);
        Announce_Data.AnnounceSystemList.Reverse();
        Announce_Data.AnnounceHuoDongList.Sort(Compare);
        Announce_Data.AnnounceHuoDongList.Reverse();
     
        Announce_Action.Instance.onDeleteBrocast();
    }

    /**
     *  字符串转换成数字数组
     * */
    private int[] StringToIntArray(string info)
    {
        // Splits on '|' and parses each piece, so "3|7|12" gives {3,7,12}. An empty string splits
        // into one empty piece, which int.Parse rejects with a FormatException.
        string[] temp = info.Split('|');
        List<int> piecesIds = new List<int>();
        foreach (string str in temp)
        {
            piecesIds.Add(int.Parse(str));
        }
        return piecesIds.ToArray();
    }

    /**
    *  字符串转换成布尔数组
    * */
    private bool[] StringToBoolArray(string info)
    {
        string[] temp = info.Split('|');
        List<bool> booleans = new List<bool>();
        foreach (string str in temp)
        {
            // Only the exact text "1" counts as true, so "1|0|2" gives {true,false,false}.
            if (str == "1")
            {
                booleans.Add(true);
            }
            else
            {
                booleans.Add(false);
            }
        }
        return booleans.ToArray();
    }

    /// <summary>
    /// Passes through to Announce_Action so that a caller can drop the view callbacks when it tears
    /// down.
    /// </summary>
    public void ClearActions()
    {
        Announce_Action.Instance.ClearActions();
    }
}
