/// <summary>
/// 回包结果码: the cross-zone view check answers 0 未激活, 1 已激活, -1 激活失败 (Protocol 152)
/// </summary>
public enum ErrorCode
{
    OK = 1,
}
