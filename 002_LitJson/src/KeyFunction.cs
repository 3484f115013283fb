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
}
