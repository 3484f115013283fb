using UnityEngine;

/// <summary>
/// New car show; IsShowAni is true while it is on screen.
/// </summary>
public class ShowNewCarViewCtrl : MonoBehaviour
{
    public static bool IsShowAni;

    void OnEnable()
    {
        IsShowAni = true;
    }

    void OnDisable()
    {
        IsShowAni = false;
    }
}
