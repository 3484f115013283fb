//公告类型
public enum AnnouncementType
{
	/// <summary>
	/// Values run 0 to 3 in order, with Announcement_All after both single kinds.
	/// </summary>
	Announcement_None,
	Announcement_System,		//系统公告
	Announcement_Activity,		//活动公告
	Announcement_All,			//合并
}
