using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tyre marks a car leaves on the road; a mark joins the one before it.
/// </summary>
public class Skidmarks : MonoBehaviour
{
	public int MaxMarks = 256;
	protected List<Vector3> _points = new List<Vector3>();

	/// <summary>
	/// Adds a mark and returns its index; lastIndex -1 starts a new trail.
	/// </summary>
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
	{
		if (intensity <= 0)
			return -1;
		if (_points.Count >= MaxMarks)
			_points.RemoveAt(0);
		_points.Add(pos + normal * 0.02f);
		return _points.Count - 1;
	}
}

/// <summary>
/// Marks a car leaves while sliding sideways.
/// </summary>
public class VerticalSkidmarks : Skidmarks
{
}
