/// <summary>
/// How many steps a guide click moves on; the other screens click the same steps with 1.
/// </summary>
public static class TipCompare
{
    public enum MenuFunction { PVP = 1 }
    public enum ShowPVEChapter { Overtly = 1 }
    public enum ShowPVEManual { NotOpen = 1 }
    public enum PetManual { GoIntoPveToStart = 1 }
    public enum ShowPveTishi { Activity = 1, Activity_JinBi = 1, Activity_DuiJu = 1 }
    public enum HidePveTishi { DiamondGamble = 1 }
}
