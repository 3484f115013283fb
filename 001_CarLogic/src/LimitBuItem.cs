/// <summary>
/// Value type carrying a template id, a count and a kingCount.
/// </summary>
public struct LimitBuItem
{
    public int nTemplateId;
    public int nNum;
    public int kingCount;
}
