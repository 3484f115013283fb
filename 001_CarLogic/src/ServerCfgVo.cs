/// <summary>
/// Resolves a server's display name from the server list's same-zone name first, falling back to
/// this table's serverName and returning null when neither knows the id.
/// </summary>
[TableFile(PK = "serverId")]
public class ServerCfgVo : DUniqueInfo
{
    [TableColumn(Name = "serverId")]
    public int serverId;

    [TableColumn(Name = "serverName")]
    public string serverName;

    public static string getServerNameById(int id)
    {
        string serverName = Singleton<ServerListConfig>.Instance.getServerNameInSameZone(id);
        if(serverName != null)
        {
            return serverName;
        }

        // GetInfo logs a warning and returns null for an unknown id, which this method passes on.
        ServerCfgVo data = TableReader.GetInfo<ServerCfgVo>(id);
        if(data == null)
        {
            return null;
        }

        return data.serverName;
    }
}
