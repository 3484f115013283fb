
/// <summary>
/// Row of quick chat messages keyed by the Id column, giving the normal and couple variants.
/// </summary>
[TableFile(PK = "Id")]
public class ChatQuickMsgCfg : DUniqueInfo
{
    [TableColumn(Name = "normal")]
    public string normal;

    [TableColumn(Name = "couple")]
    public string couple;
}
