/*
 * Static profile values for one friend entry; FriendName is looked up from UIText when the type
 * initializes.
 */
using UnityEngine;

public class GrabParkingNewBee
{
	public static int FriendId = 0;
	public static bool FriendOnline = true;
	public static int FriendSex = 1;
	public static string FriendName = Singleton<UIText>.Instance.GetTextValue("GrabParkingNewBee_FriendName");
	public static int FriendLevel = 99;
}
