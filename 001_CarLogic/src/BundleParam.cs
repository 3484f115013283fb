/*
 * A component holding a BundleType, plus a static map from bundle type to the relative folder that
 * serves as a bundle path prefix.
 */
using UnityEngine;

public class BundleParam : MonoBehaviour
{
    public BundleType bundleType;

    public static string getBundlePathFromType(BundleType type)
    {
        if (type == BundleType.UI_PANEL)
        {
            return "UI/Panel";
        }
        else if (type == BundleType.UI_MAT)
        {
            return "UI/Mat";
        }
        else if (type == BundleType.UI_ATLAS)
        {
            return "UI/Atlas";
        }
        else if (type == BundleType.UI_TEXTURE)
        {
            return "UI/Texture";
        }
        else if (type == BundleType.ICON)
        {
            return "Icon";
        }
        else if (type == BundleType.SCENE)
        {
            return "Scenes";
        }
        else if (type == BundleType.BONE)
        {
            return "Characters/Bone";
        }
        // Types not listed above map to an empty prefix.
        return string.Empty;
    }
}
