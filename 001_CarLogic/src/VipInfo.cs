/// <summary>
/// One row of the VIP table, keyed by the vip column and read by ParseDesConfig.
/// </summary>
[TableFile(PK = "vip")]
class VipInfo : DUniqueInfo
{
    [TableColumn(Name = "vip")]
    public int vip;
    [TableColumn(Name = "desc")]
    public string desc;
    [TableColumn(Name = "cost")]
    public int cost;
}
