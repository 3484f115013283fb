/// <summary>
/// Championship title row keyed by id, with its achievement text and a priority number.
/// </summary>
[TableFile(PK = "id")]
public class ChampionTitleCfgVo : DUniqueInfo
{
    public int id;

    public string achievement;

    public int priority;
}
