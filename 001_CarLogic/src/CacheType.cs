/// <summary>
/// Two cache keys: SubBg3d at 0 and cacheBgTex at 1.
/// </summary>
public enum CacheType
{
	SubBg3d,
	cacheBgTex,
}
