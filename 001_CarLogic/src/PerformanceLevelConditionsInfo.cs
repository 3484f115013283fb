/// <summary>
/// Table row giving, for an OS and performance level, minimum and maximum bounds for cores, CPU
/// frequency, memory and screen width.
/// </summary>
[TableFile]
public class PerformanceLevelConditionsInfo:DBaseInfo
{
	public string OS;
	public int PerformanceLevel;
	public int CpuCoreMin;
	public int CpuCoreMax;
	public int CpuFrequencyMin;
	public int CpuFrequencyMax;
	public int MemorySizeMin;
	public int MemorySizeMax;
	public int ResolutionWidthMin;
	public int ResolutionWidthMax;
}
