/// <summary>
/// 任务目标类型:起始，结束
/// </summary>
public enum CopsMissionType
{
    /// <summary>
    /// Start is 0 and End is 1.
    /// </summary>
    Start = 0,//起始
    End//结束
}
