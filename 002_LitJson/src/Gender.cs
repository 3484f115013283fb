/// <summary>
/// Gender codes: 0 unknown, 1 male, 2 female.
/// </summary>
public enum Gender
{
	UNKNOW = 0,
	MALE = 1,
	FEMALE = 2,
}
