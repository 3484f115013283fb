namespace CarRaceLogic
{
	/// <summary>
	/// Licence B lesson 5: drifting under the lesson's conditions and time.
	/// </summary>
	public class DriverLicenseAdvanceDrift : DriverLicenseSpeedRaceManager
	{
	}

	/// <summary>
	/// Licence B lesson 6: a lap against the lesson's time.
	/// </summary>
	public class DriverLicenseBTimeRace : DriverLicenseSpeedRaceManager
	{
	}

	/// <summary>
	/// Licence A lesson 1: a lap against the lesson's time.
	/// </summary>
	public class DriverLicenseATimeRace : DriverLicenseSpeedRaceManager
	{
	}
}
