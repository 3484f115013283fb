/*
 * Holds race-wide tuning numbers and the resource paths of race effects in mutable static fields.
 * Every race reads the same values, and code that changes one changes it for all races.
 */
using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// Race tuning and the paths of the race effects.
	/// </summary>
	public static class RaceConfig
	{
		public static float StartDelayTime = 3f;
		public static float OverFlagDuration = 3f;
		public static float FinishFlagDuration = 2f;
		public static float ItemboxResetTime = 3f;
		public static float SpeedUpTime = 1f;
		public static float SpeedUpInterval = 0.5f;
		public static float SpeedUpDownTime = 0.5f;
		/// <summary>
		/// Multiplies the gas that each drifting frame adds in DriftController, so 0 would stop
		/// drifts from filling the gauge.
		/// </summary>
		public static float DriftCollectGasFactor = 1f;
		public static float CamLeanStartFactor = 5f;
		public static float CamLeanEndFactor = 5f;
		/// <summary>
		/// Rolls of -3 and 3 degrees about the z axis, one each way.
		/// </summary>
		public static Quaternion CamLeftLean = Quaternion.Euler(0, 0, -3);
		public static Quaternion CamRightLean = Quaternion.Euler(0, 0, 3);
		public static int CarReflectScale = 4;
		public static bool LightMapOn = true;
		public static bool SelfSkidmarkOnly = true;
		/// <summary>
		/// Three levels falling from 0.5 to 0.1; TRANSLATE_IN_QTE_STEP is 3, the same as their
		/// count.
		/// </summary>
		public static float[] TRANSLATE_QTE_LEVELS = new float[] { 0.5f, 0.3f, 0.1f };
		public static int TRANSLATE_IN_QTE_STEP = 3;
		public static Vector3 HSEffectOffset = new Vector3(0, 0, 2);
		public static Vector3 PlayerLocOffset = new Vector3(0, 0.5f, 0);

		/// <summary>
		/// Paths carry no file extension and are grouped by folder under RaceEffects into Car,
		/// Scene and Item.
		/// </summary>
		public static string CrashSpark = "RaceEffects/Car/CrashSpark";
		public static string SimpleN2Effect = "RaceEffects/Car/gaosuxian";
		public static string DropDownEffect = "RaceEffects/Car/DropDown";
		public static string SkidmarkPrefab = "RaceEffects/Car/Skidmarks";
		public static string TranslateQteEffect = "RaceEffects/Scene/TranslateQte";
		public static string ItemboxSpark = "RaceEffects/Item/ItemboxSpark";
		public static string ItemCheatBox = "RaceEffects/Item/CheatBox";
		public static string ItemWaterBubble = "RaceEffects/Item/WaterBubble";
		public static string ItemWaterSplash = "RaceEffects/Item/WaterSplash";
		public static string ItemSingleAngel = "RaceEffects/Item/SingleAngel";
		public static string ItemTeamAngel = "RaceEffects/Item/TeamAngel";
		public static string ItemSingleDefence = "RaceEffects/Item/SingleDefence";
		public static string ItemTeamDefence = "RaceEffects/Item/TeamDefence";
		public static string ItemAntiUFO = "RaceEffects/Item/AntiUFO";
		public static string ItemBanana = "RaceEffects/Item/Banana";
		public static string ItemBananaEffect = "RaceEffects/Item/BananaEffect";
		public static string ItemFog = "RaceEffects/Item/Fog";
		public static string ItemInkBottle = "RaceEffects/Item/InkBottle";
		public static string ItemInkEffect = "RaceEffects/Item/InkEffect";
		public static string ItemInkEffectSmallView = "RaceEffects/Item/InkEffectSmallView";
		public static string ItemMine = "RaceEffects/Item/Mine";
		public static string ItemEvil = "RaceEffects/Item/Evil";
		public static string ItemExplosion = "RaceEffects/Item/Explosion";
		public static string ItemRocket = "RaceEffects/Item/Rocket";
		public static string ItemUFO = "RaceEffects/Item/UFO";
		public static string ItemWaterBomb = "RaceEffects/Item/WaterBomb";
		public static string ItemWaterFly = "RaceEffects/Item/WaterFly";
	}
}
