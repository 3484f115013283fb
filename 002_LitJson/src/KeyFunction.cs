/// <summary>
/// Explicit indexes 0 to 8; changing them changes any stored key binding.
/// </summary>
public enum KeyFunction
{
	Forward = 0,
	BackOff = 1,
	TurnLeft = 2,
	TurnRight = 3,
	Elegant = 4,
	Item = 5,
	Alt = 6,
	Reset = 7,
	QTE = 8,
	// The same keys under the names GameSetting and GameButtonSetting use.
	油门 = Forward, 刹车 = BackOff, 左 = TurnLeft, 右 = TurnRight, 漂移 = Elegant, 武器道具1 = Item, 武器道具2 = Alt, 原地跳 = Reset,
	Launch = Forward, GoBack = BackOff, Drift = Elegant, SelfItem = Item, ItemChange = Alt, RESET = Reset,
}
