/// <summary>
/// 加载资源路径及文件绝对路径
/// </summary>
public class LoadContent
{
	/// <summary>
	/// path
	/// 原初开发者将文件名定为 path
	/// </summary>
    public string path = string.Empty;
	/// <summary>
	/// subPath
	/// 文件名
	/// </summary>
    public string subPath = string.Empty;
	/// <summary>
	/// extra
    /// 额外参数
	/// </summary>
    public object extra;
}
