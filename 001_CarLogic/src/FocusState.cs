/// <summary>
/// How far a click moves a guide on (Tip.Click overStep); the diamond gamble guide runs 3, 4, 5 one step at a time.
/// </summary>
public enum FocusState
{
    Enter = 1,
    Finish = 1
}
