using UnityEngine;

/// <summary>
/// A point of the race path; Distance is how far along the lap it lies.
/// </summary>
public class RacePathNode : MonoBehaviour
{
	public int Index;
	public float Distance;
	public RacePathNode Next;
}
