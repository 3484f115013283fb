using UnityEngine;
using CarRace;

/// <summary>
/// Empty MonoBehaviour with no state or behaviour.
/// </summary>
public class MecanimCtrl : MonoBehaviour
{

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
