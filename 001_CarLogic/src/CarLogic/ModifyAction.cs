/*
 * Declares a delegate whose handlers may rewrite the caller's result through ref.
 */
namespace CarLogic
{
	public delegate void ModifyAction<T1, T2>(T1 value, ref T2 result);
}
