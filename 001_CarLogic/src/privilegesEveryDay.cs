using UnityEngine;

/// <summary>
/// The daily page of the QQ privileges window; the window hands it a back-reference to itself.
/// </summary>
public class privilegesEveryDay : MonoBehaviour
{
    public QQPrivileges privileges;
}
