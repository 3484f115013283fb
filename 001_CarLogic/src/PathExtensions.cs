using System.Text;

/// <summary>
/// 路径工具: paths and urls always use '/'.
/// </summary>
public static class PathExtensions
{
    public static readonly char[] SpecifiSymbol = { '/', '\\' };

    public static string Normalize(string path)
    {
        return path == null ? null : path.Replace('\\', '/');
    }

    /// <summary>
    /// Joins with one '/' between parts; the first part's start (e.g. "file:///") and the last
    /// part's end are kept as they are, empty parts are skipped.
    /// </summary>
    public static string Combine(params string[] paths)
    {
        var sb = new StringBuilder();
        foreach (var p in paths)
        {
            if (string.IsNullOrEmpty(p))
                continue;
            var part = Normalize(p);
            if (sb.Length > 0)
            {
                if (sb[sb.Length - 1] != '/')
                    sb.Append('/');
                part = part.TrimStart('/');
            }
            sb.Append(part);
        }
        return sb.ToString();
    }

    public static string Ext(this string path, string ext)
    {
        return System.IO.Path.ChangeExtension(path, ext);
    }
}
