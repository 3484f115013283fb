/*
 * A component holding two Inspector-hidden lists of Vector3 values, a float defaulting to 0.5 and
 * a constant count of five.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarPartToCameraShowPos : MonoBehaviour
{
    [HideInInspector]
    public List<Vector3> LstViewAnchor = new List<Vector3>();
    [HideInInspector]
    public List<Vector3> LstShowVector = new List<Vector3>();

    public float Time = 0.5f;
    public const int CarPartsCount = 5;
}
