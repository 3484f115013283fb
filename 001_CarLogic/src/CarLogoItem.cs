/*
 * Holds one car logo entry's id, count, timestamp, icon, ownership, sort position, level and
 * quality; the three-argument constructor sets only id, count and time.
 */
using UnityEngine;

public class CarLogoItem
{
	public int id = 0;
	public int count = 0;
	/// <summary>
	/// 时间戳
	/// </summary>
	public int time;
	public string getTime = string.Empty;
	public int iconId;

	public bool hasOwn = true;
	/// <summary>
	/// 0为不排序 ，1为第一位 以此排序
	/// </summary>
	public int sortValue = 0;

	public CarLogoLevel level;
	public CarLogoQuality quality;

	public CarLogoItem()
	{

	}

	public CarLogoItem (int _id, int _count, int _time)
	{
		id = _id;
		count = _count;
		time = _time;
	}
}
