/*
 * Keeps a list of timed roll announcements and replays each one into the chat system while it is
 * active. The shared instance hooks updateTime onto the view's update event in its constructor.
 * Clear unhooks it and drops the instance, so the next Instance access builds and hooks a fresh
 * one. Add, update and delete calls keep the list ordered by m_idx from highest to lowest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetModule;

/// <summary>
/// One announcement. m_StartTime is the next moment it is due, and it is pushed forward by m_rate
/// minutes after each showing.
/// </summary>
public class AnnounceData
{
    public int m_NoticeID;
    public int m_rate;
    public string m_msg = string.Empty;
    public int m_idx = -1;
    public DateTime m_StartTime = new DateTime();
    /// <summary>
    /// A default DateTime is DateTime.MinValue, so an entry whose end time is never set counts as
    /// expired on the first update and is removed.
    /// </summary>
    public DateTime m_EndTime = new DateTime();
    public int Priority = 5;
    public List<int> ExtraChannelIDs = new List<int>();
}

public class MaintenanceAnnounce
{
    private static MaintenanceAnnounce m_Instance = null;
    private List<AnnounceData> m_AnnouceData = new List<AnnounceData>();

    public MaintenanceAnnounce()
    {
        Singleton<GlobalDelegate>.Instance.View.OnUpdate += this.updateTime;

    }

    public static MaintenanceAnnounce Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new MaintenanceAnnounce();
            }
            return m_Instance;
        }
    }

    public void Clear()
    {
        Singleton<GlobalDelegate>.Instance.View.OnUpdate -= this.updateTime;
        MaintenanceAnnounce.m_Instance = null;
    }

    public void ClearActions()
    {
    }

    public void SendThisModuleReady()
    {
        NetManager.Instance.GSend(new NetPacket(), (int)CSMainId.GameNotice, (int)CSNoticeSubId.ReadyRecvFlag);
    }

    private void updateTime()
    {
        // Walks backwards so that RemoveAt does not shift an unvisited entry into the current
        // index.
        for (int i = m_AnnouceData.Count - 1; i >= 0; i--)
        {
            AnnounceData myData = m_AnnouceData[i];
            if (DateTime.Compare(DateTime.Now, myData.m_EndTime) >= 0)
                m_AnnouceData.RemoveAt(i);
            else if (DateTime.Compare(DateTime.Now, myData.m_StartTime) >= 0)
            {
                showAnnounce(myData);
                // Schedules the next showing. With m_rate 5 the entry reappears 300 seconds later,
                // and with m_rate 0 it shows on every update until it ends.
                myData.m_StartTime = DateTime.Now.AddSeconds((double)(myData.m_rate * 60));
            }
        }
    }

    public void AddAnnounce(AnnounceData data)
    {
        m_AnnouceData.Add(data);
        // Sort orders by ascending m_idx and Reverse flips that, so index 3 comes before index 1.
        // Entries with equal m_idx keep no guaranteed order.
        m_AnnouceData.Sort(CompareAnnounceData);
        m_AnnouceData.Reverse();
    }


    public void UpdateAnnounce(AnnounceData data)
    {
        foreach (AnnounceData myData in m_AnnouceData)
        {
            if (data.m_NoticeID == myData.m_NoticeID)
            {
                myData.m_msg = data.m_msg;
                myData.m_rate = data.m_rate;
                myData.m_StartTime = data.m_StartTime;
                myData.m_EndTime = data.m_EndTime;
                myData.m_idx = data.m_idx;
                myData.Priority = data.Priority;
                myData.ExtraChannelIDs.Clear();
                myData.ExtraChannelIDs.AddRange(data.ExtraChannelIDs);
            }
        }
        m_AnnouceData.Sort(CompareAnnounceData);
        m_AnnouceData.Reverse();
      
    }

    public void DelAnnounce(int id)
    {
        foreach (AnnounceData myData in m_AnnouceData)
        {
            if (id == myData.m_NoticeID)
            {
                m_AnnouceData.Remove(myData);
                // Leaving the loop right after Remove is needed, because continuing a foreach over
                // a changed List throws. Only the first entry with the id is removed.
                break;
            }
        }
        m_AnnouceData.Sort(CompareAnnounceData);
        m_AnnouceData.Reverse();
    }

    public int CompareAnnounceData(AnnounceData CompareA, AnnounceData CompareB)
	{
		return CompareA.m_idx.CompareTo(CompareB.m_idx);
	}
    //把整数转换为DateTime
    public static DateTime ConvertIntDateTime(int UnixTime)
    {
        DateTime time = DateTime.MinValue;
        time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds((double)UnixTime);
        return time;
    }

    public void showAnnounce(AnnounceData Data)
    {
        ChatSystem.GetInstance().AddRollSystemMsg(Data);
    }

    public static long ConvertDateTimeInt(System.DateTime time)
    {
        System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
        // One tick is 100 nanoseconds, so dividing by 10,000 gives milliseconds: a time one second
        // after the local epoch yields 1000.
        long t = (time.Ticks - startTime.Ticks) / 10000;   //除10000调整为13位      
        return t;
    }

    public void test()
    {
        AnnounceData newdata = new AnnounceData();
        newdata.m_msg = "msg";
        newdata.m_NoticeID = 1;
        newdata.m_rate = 1;
        newdata.m_StartTime = DateTime.Now;
        newdata.m_EndTime = DateTime.Now.AddMinutes(3.0);
        newdata.m_idx = 1;
        AddAnnounce(newdata);
    }
}
