/// <summary>
/// Abstract root for the data record types; it declares no members.
/// </summary>
public abstract class DBaseInfo
{

}
