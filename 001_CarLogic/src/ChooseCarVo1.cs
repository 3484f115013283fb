/*
 * Holds fixed static values: an id, a name, a type label and level 6.
 */
using UnityEngine;

public class ChooseCarVo1
{
	public static int id = 41;
	public static string name = "冥龙IN";
	public static string type = "平均型";
	public static int level = 6;
}
