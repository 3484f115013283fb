using UnityEngine;

/// <summary>
/// The level page of the QQ privileges window; the window hands it a back-reference to itself.
/// </summary>
public class privilegesLevelControl : MonoBehaviour
{
    public QQPrivileges privileges;
}
