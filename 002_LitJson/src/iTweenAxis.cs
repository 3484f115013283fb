/// <summary>
/// Tween axis selector: none is 0, and x, y and z are 1 to 3.
/// </summary>
public enum iTweenAxis
{
	none = 0,
	x = 1,
	y = 2,
	z = 3,
}
