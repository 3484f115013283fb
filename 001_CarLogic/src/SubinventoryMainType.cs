/// <summary>
/// Bag item main types; Prop is the props type 4.
/// </summary>
public enum SubinventoryMainType
{
    Prop = ItemMainType.PROPS
}
