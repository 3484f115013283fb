/// <summary>
/// Network kinds as int: cellular 0, wifi 1, NoNet 2.
/// </summary>
public enum NetEnum : int
{
	cellular = 0,
	wifi     = 1,
	NoNet    = 2, 
}
