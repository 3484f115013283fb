/*
 * Holds fixed static values: an id, a name, a type label and level 6.
 */
using UnityEngine;

public class ChooseCarVo2
{
	public static int id = 51;
	public static string name = "觅星IN";
	public static string type = "加速度型";
	public static int level = 6;
}
