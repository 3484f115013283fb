/// <summary>
/// Key-value text pair from the PVP room settings table, looked up by key.
/// </summary>
[TableFile(PK = "key")]
public class PVPRoomConfigVo : DUniqueInfo
{
    [TableColumn(Name = "key")]
    public string Key;

    [TableColumn(Name = "value")]
    public string Value;
}
