/*
 * Holds three read-only string names for the lucky-cat effect widgets.
 */
using UnityEngine;

public class LuckyCatEffectWidgetName {
	public static readonly string openName = "zhaocaimao_chuxian";
	public static readonly string normalName = "zhaocaimao_chixu";
	public static readonly string moneyName = "zhaocaimao_zhaocai";
}
