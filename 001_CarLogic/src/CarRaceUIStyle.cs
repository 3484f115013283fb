/// <summary>
/// Common look of the game's UI widgets.
/// </summary>
public static class CarRaceUIStyle
{
    // Text fields open the default on-screen keyboard.
    public static void SetKeyboardType(UIInput input)
    {
        input.keyboardType = UIInput.KeyboardType.Default;
    }
}
