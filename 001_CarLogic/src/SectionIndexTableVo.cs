/// <summary>
/// Table row keyed by SectionId, holding a section's title, name, icon and background strings plus
/// a MouldId.
/// </summary>
[TableFile(PK = "SectionId")]
public class SectionIndexTableVo : DUniqueInfo
{
    public int SectionId;
    public string MainTitle;
    public string Name;
    public string Icon;
    public string Background;
    public int MouldId;
}
