/// <summary>
/// Feed row keyed by propId, holding num, crit and critMultiple values.
/// </summary>
[TableFile(PK = "propId")]
public class PetFeedCfgVo : DUniqueInfo
{
	public int propId = -1;

	public int num = -1;

	public int crit = -1;

	public int critMultiple = -1;
}
