/*
 * Holds fixed static values: an id, a name, a type label and level 6.
 */
using UnityEngine;

public class ChooseCarVo3
{
	public static int id = 61;
	public static string name = "飞堕IN";
	public static string type = "集气型";
	public static int level = 6;
}
