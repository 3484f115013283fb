/// <summary>
/// Activity entry types (ActivityAct.actType). 1 is the exchange type, whose last award is the exchanged result.
/// </summary>
public enum TypeOfActAward
{
    Login = 0,
    Recharge = 1
}
