/// <summary>
/// Driving techniques; the technique config stores them as numbers.
/// </summary>
public enum TechniqueType
{
	None = 0,
	AirGas,
	AirQte,
	DirftGas,
	DirftGasBigGas,
	DoubleGas,
	DragDirft,
	FastSpeed,
	GroundCollect,
	GroundDirftGas,
	GroundGas,
	MutilBigGas,
	MutilRankUp,
	NoCollision,
	PerfectDirft,
	RankUp,
	StartQte,
	SuperAirQte,
}
