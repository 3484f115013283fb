/// <summary>
/// Bundles a name, a CharacterGenerate and a completion callback.
/// </summary>
public class LoadDecoractionData
{
    public string name;

    public CharacterGenerate cg;

    public System.Action callback;
}
