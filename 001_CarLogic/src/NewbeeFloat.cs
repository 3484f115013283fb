/*
 * Fills the widget's label with context and, when soundPath is set, plays it as a focus tip each
 * time the bubble is shown.
 */
using UnityEngine;

/// <summary>
/// Tutorial text bubble beside focus that shows context and plays soundPath.
/// </summary>
public class NewbeeFloat : NewbeeWidget
{
    const string c_Path = "ResUIPrefabs/Common/NewbeeFloat";
    public string context = string.Empty;
    public string soundPath = string.Empty;

    protected override string PrefabPath { get { return c_Path; } }

    public static void InitObject()
    {
        // Preloads the prefab into the shared cache so the first show needs no load.
        Load(c_Path, null);
    }

    protected override void OnShow()
    {
        UILabel label = bg.GetComponentInChildren<UILabel>();
        if (label != null)
        {
            label.text = context;
        }
        if (!string.IsNullOrEmpty(soundPath))
        {
            Singleton<SoundUtily>.Instance.PlayFocusTips(soundPath, null);
        }
    }
}
