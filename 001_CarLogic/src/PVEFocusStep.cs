/// <summary>
/// Steps of the PVE guide. GetCar follows the obtain step 3 (Click(3) moves to it); UITopWidget registers it as 4.
/// </summary>
public enum PVEFocusStep
{
    GetCar = 4
}
