/// <summary>
/// 剧情状态:0开始,1结束
/// </summary>
public enum StoryState
{
    Start = 0,
    End = 1,
}
