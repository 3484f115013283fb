/// <summary>
/// Animation keys of a driver while racing.
/// </summary>
public class AnimationKeys
{
	/// <summary>
	/// Each value repeats its field name exactly. The fields are static readonly rather than const,
	/// so code in other assemblies reads the current string at run time. Changing a string here
	/// changes the key every user of the field sends, while renaming a field does not.
	/// </summary>
	public static readonly string RacingReady = "RacingReady";
	public static readonly string RacingSit = "RacingSit";
	public static readonly string RacingVictorySit = "RacingVictorySit";
	public static readonly string RacingLoseSit = "RacingLoseSit";
	public static readonly string RacingUseItem = "RacingUseItem";
	/// <summary>
	/// The speed-up key and the four turn keys each come as a triple: the base key, a Hold key and
	/// a Reset key.
	/// </summary>
	public static readonly string RacingSpeedUp = "RacingSpeedUp";
	public static readonly string RacingSpeedUpHold = "RacingSpeedUpHold";
	public static readonly string RacingSpeedUpReset = "RacingSpeedUpReset";
	public static readonly string RacingTurnBack = "RacingTurnBack";
	public static readonly string RacingTurnBackHold = "RacingTurnBackHold";
	public static readonly string RacingTurnBackReset = "RacingTurnBackReset";
	public static readonly string RacingTurnLeft = "RacingTurnLeft";
	public static readonly string RacingTurnLeftHold = "RacingTurnLeftHold";
	public static readonly string RacingTurnLeftReset = "RacingTurnLeftReset";
	public static readonly string RacingTurnRight = "RacingTurnRight";
	public static readonly string RacingTurnRightHold = "RacingTurnRightHold";
	public static readonly string RacingTurnRightReset = "RacingTurnRightReset";
	/// <summary>
	/// From here on the keys are single events with no Hold or Reset partner.
	/// </summary>
	public static readonly string RacingBubble = "RacingBubble";
	public static readonly string RacingCrash = "RacingCrash";
	public static readonly string RacingDevil = "RacingDevil";
	public static readonly string RacingJump = "RacingJump";
	public static readonly string RacingUFO = "RacingUFO";
	public static readonly string RacingFly = "RacingFly";
	public static readonly string RacingFlyLady = "RacingFlyLady";
	public static readonly string RacingOvertake = "RacingOvertake";
	public static readonly string RacingOvertaken = "RacingOvertaken";
	public static readonly string RacingTheFirst = "RacingTheFirst";
	public static readonly string RacingTheLast = "RacingTheLast";
	public static readonly string RacingUseItemSuccess = "RacingUseItemSuccess";
}
