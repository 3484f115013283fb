/// <summary>
/// Level-keyed row of three experience curve values, each -1 until filled.
/// </summary>
[TableFile(PK = "level")]
public class PetExpCurveCfgVo : DUniqueInfo
{
	public int level = -1;

	public int expCurve1 = -1;

	public int expCurve2 = -1;

	public int expCurve3 = -1;
}
