/// <summary>
/// Holds the fields of one chip upgrade result, where Multiply and ExpAdd describe the experience
/// gained.
/// </summary>
public class ChipUpgradeData
{
    public int Level;
    public int ChipId;
    public int Exp;
    public int Result;
    public int ExpAdd;
    public int Multiply;
}
