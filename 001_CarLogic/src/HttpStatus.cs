/// <summary>
/// Http请求返回状态
/// </summary>
public enum HttpStatus
{
    /// <summary>
    /// 请求成功
    /// </summary>
    Success,
    /// <summary>
    /// 请求失败
    /// </summary>
    Failure,
    /// <summary>
    /// 请求超时
    /// </summary>
    Timeout,
    /// <summary>
    /// 最后转码方式对应的编码不存在
    /// </summary>
    NotNet,
    /// <summary>
    /// 页面不存在
    /// </summary>
    NotFound,
    /// <summary>
    /// 结果不是json格式
    /// </summary>
    NotJson,
}
