
/// <summary>
/// 文件下载返回状态
/// </summary>
public enum HttpDownloadStatus
{
    /// <summary>
    /// 下载成功
    /// </summary>
    Success,
    /// <summary>
    /// 下载失败
    /// </summary>
    NetFailure,
    /// <summary>
    /// 无法解析本地路径
    /// </summary>
    NotWrite,
    /// <summary>
    /// 本地路径不存在
    /// </summary>
    PathNotFind,
    /// <summary>
    /// 下载到本地的路径名大于260个字符
    /// </summary>
    PathTooLong,
}
