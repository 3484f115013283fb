/// <summary>
/// Bag item sub types of props; Frag is the fragment, sub type 60, which opens the fragment shop from the bag.
/// </summary>
public enum SubinventoryChildType
{
    Frag = 60
}
