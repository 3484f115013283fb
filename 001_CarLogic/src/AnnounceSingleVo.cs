/*
 * Plain data holder for one announcement: its id, title, message, type and begin and end times.
 */
using UnityEngine;

public class AnnounceSingleVo
{
    public int noticeId;
    public string title = string.Empty;
    public string msg = string.Empty;
    public int type;
    public int beginTime;
    public int endTime;
    public int index = -1;//列表的index
}
