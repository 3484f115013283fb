/*
 * Component that stores a sprite name in a serialized public field.
 */
using UnityEngine;

public class UIAtlasSetter : MonoBehaviour
{
    public string spriteName = string.Empty;
    public string resetSpriteName { set { } }
    public void ChkAtlas()
    {

    }
}
