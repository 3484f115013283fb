/// <summary>
/// Modify outcomes are 0 fail, 1 success and 2 repeat; the lowercase names alias the same values.
/// </summary>
public enum ModifyResultType
{
	Fail = 0,
	Success = 1,
	Repeat = 2,
	repeat = Repeat, failure = Fail,
}
