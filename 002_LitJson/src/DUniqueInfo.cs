/// <summary>
/// Record base keyed by a string Id, with IdInt converting it through ToInt32.
/// </summary>
public abstract class DUniqueInfo : DBaseInfo
{
    public string Id;

    public int IdInt { get { return Id.ToInt32(); } }
}
