/// <summary>
/// Two plain records made of fields only, with no logic.
/// </summary>
public class SvipGiftInfo
{
	public int id;
	public int Sextype;
	public int count;
	public int time;
}
public class MarquisPower
{
	public int id;
	public int IsOpen;
}
