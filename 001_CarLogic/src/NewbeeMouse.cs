using UnityEngine;

/// <summary>
/// Tutorial hand pointing at parent, offset by pos.
/// </summary>
public class NewbeeMouse : NewbeeWidget
{
    protected override string PrefabPath { get { return "ResUIPrefabs/Common/NewbeeMouse"; } }

    public Transform parent
    {
        get { return focus; }
        set { focus = value; }
    }
}
