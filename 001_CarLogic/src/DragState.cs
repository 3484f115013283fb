//UIDragObject 拖动状态
public enum DragState
{
    /// <summary>
    /// The values are explicit: 0, 1 and 2.
    /// </summary>
    None=0,
    OnEnd=1,   //结束
    OnTop=2,   //准备
}
