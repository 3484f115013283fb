/// <summary>
/// The championship events, as the records request names them.
/// </summary>
public enum RaceModel
{
	SHIP_MATCH = 1,
	RELAY_MATCH = 2,
	REWARD_MATCH = 3,
}
