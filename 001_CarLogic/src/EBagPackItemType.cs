/// <summary>
/// Bag item main types. The roulette gathers MenPai ids with their times as a new-car show takes them, so it is taken as the car type.
/// </summary>
public enum EBagPackItemType
{
    MenPai = ItemMainType.CAR
}
