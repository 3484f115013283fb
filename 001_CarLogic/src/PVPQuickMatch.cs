using UnityEngine;

/// <summary>
/// View of the PVP quick match scene. QuickMatchAagain asks the PVP scene to open the quick match
/// again before its own view.
/// </summary>
public class PVPQuickMatch : MonoBehaviour
{
    public static bool QuickMatchAagain;
}
