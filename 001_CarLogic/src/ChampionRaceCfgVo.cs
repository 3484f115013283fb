/// <summary>
/// Plain row of a championship race table, keyed by id; having no TableColumn attributes, each
/// field is filled from the column named exactly like it, and fields with no such column are
/// skipped silently.
/// </summary>
[TableFile(PK = "id")]
public class ChampionRaceCfgVo : DUniqueInfo
{
    public int id;

    public string raceName;

    public string raceRemark;

    public string ticket;

    public string tips;

    public string introduce;

    public string firstPoint;

    public string secondPoint;

    public string thirdPoint;

    public string fourthPoint;

    public string fifthPoint;

    public int raceState;

    public int token;
}
