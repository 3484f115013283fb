/// <summary>
/// Supplies an item count, a ready flag, and per-index filling of an ItemHolder passed by
/// reference.
/// </summary>
public interface DynamicAdapter
{
    void ShowItem (int index, ref ItemHolder holder);

    int TotalCount { get; }

    bool InitFinish { get; }
}
