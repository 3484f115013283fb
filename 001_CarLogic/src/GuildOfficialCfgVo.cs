/// <summary>
/// Guild official rank row. m_level is both the Level field and the primary key, so GetInfo finds a
/// rank by its level number.
/// </summary>
[TableFile(PK = "m_level")]
public class GuildOfficialCfgVo : DUniqueInfo
{
    [TableColumn(Name = "m_level")]
    public int Level;

    [TableColumn(Name = "m_name")]
    public string Name;

    [TableColumn(Name = "m_permisssion")]
    public string Permission;

    [TableColumn(Name = "m_count_manage")]
    public int CountManage;
}
