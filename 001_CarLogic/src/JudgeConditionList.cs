/// <summary>
/// Table-backed row holding an integer argument count and a description string.
/// </summary>
[TableFile]
public class JudgeConditionList : DUniqueInfo
{
    public int argcount;
    public string desc;
}
