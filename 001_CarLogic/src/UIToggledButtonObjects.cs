using UnityEngine;

/// <summary>
/// Tab button whose activate objects show while it is selected and deactivate objects otherwise
/// (FlToggle).
/// </summary>
public class UIToggledButtonObjects : UIToggledObjects
{
}
