/// <summary>
/// Tutorial red point on focus, offset by pos.
/// </summary>
public class NewbieRedPoint : NewbeeWidget
{
    protected override string PrefabPath { get { return "ResUIPrefabs/Common/NewbieRedPoint"; } }
}
