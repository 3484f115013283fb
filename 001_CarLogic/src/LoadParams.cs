/// <summary>
/// Carries an id, a prefab name and an extra argument.
/// </summary>
public class LoadParams
{
    public int id;
    public string prefab;

    public object extra;
}
