using UnityEngine;

/// <summary>
/// The newcomer page of the QQ privileges window; the window hands it a back-reference to itself.
/// </summary>
public class privilegesNewBee : MonoBehaviour
{
    public QQPrivileges privileges;
}
