/// <summary>
/// Defaults below are kept for columns the table does not fill in.
/// </summary>
[TableFile(PK = "m_id")]
public class TreasureActiveCfgVo : DUniqueInfo
{
    public int m_id;//系统ID
    public int timeSec = 9999999;//系统持续时间  单位：秒
    public int item_id = -12;//道具ID
    public int value = 9999;//道具值
}
