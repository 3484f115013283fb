/// <summary>
/// Bundle content choice: Mini is 0 and Full is 1.
/// </summary>
public enum BundleContain
{
	Mini = 0,
	Full = 1,
}
