// Stand-in for the Dynamic Bone asset (not rebuilt): keeps its root, exclusions and reference object; no bone is simulated.
using System.Collections.Generic;
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    public Transform m_Root;
    public List<Transform> m_Exclusions = new List<Transform>();
    public Transform m_ReferenceObject;
}
