using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race path of a track: its nodes in driving order, from StartNode round to EndNode.
/// The one in the loaded track is ActiveInstance.
/// </summary>
public class RacePathManager : MonoBehaviour
{
	public static RacePathManager ActiveInstance;

	public int MapId;
	public float CameraFarClip = 1000f;
	public Material SkyboxMaterial;
	public Texture2D[] LightMaps;
	public AnimationClip[] StartAnim;
	public object ShadowMeshTree;
	public List<RacePathNode> PointList = new List<RacePathNode>();

	public float LapLength { get; private set; }

	public RacePathNode StartNode
	{
		get { return PointList.Count > 0 ? PointList[0] : null; }
	}

	public RacePathNode EndNode
	{
		get { return PointList.Count > 0 ? PointList[PointList.Count - 1] : null; }
	}

	void Awake()
	{
		ActiveInstance = this;
		if (PointList.Count == 0)
			PointList.AddRange(GetComponentsInChildren<RacePathNode>());
		Build();
	}

	void OnDestroy()
	{
		if (ActiveInstance == this)
			ActiveInstance = null;
	}

	/// <summary>
	/// Numbers the nodes, links each to the next and measures the lap.
	/// </summary>
	public void Build()
	{
		float d = 0;
		for (int i = 0; i < PointList.Count; i++)
		{
			var node = PointList[i];
			if (i > 0)
				d += Vector3.Distance(PointList[i - 1].transform.position, node.transform.position);
			node.Index = i;
			node.Distance = d;
			node.Next = PointList[(i + 1) % PointList.Count];
		}
		LapLength = PointList.Count > 1 ? d + Vector3.Distance(EndNode.transform.position, StartNode.transform.position) : d;
	}

	/// <summary>
	/// The point of the path a distance along the lap.
	/// </summary>
	public Vector3 PositionAt(float distance)
	{
		if (PointList.Count == 0)
			return transform.position;
		if (LapLength > 0)
			distance = Mathf.Repeat(distance, LapLength);
		for (int i = 0; i < PointList.Count; i++)
		{
			var a = PointList[i];
			var b = a.Next;
			float end = i + 1 < PointList.Count ? b.Distance : LapLength;
			if (distance <= end || i + 1 == PointList.Count)
				return Vector3.Lerp(a.transform.position, b.transform.position, end > a.Distance ? (distance - a.Distance) / (end - a.Distance) : 0);
		}
		return EndNode.transform.position;
	}

	public RacePathNode GetPathNode(string name)
	{
		return PointList.Find(n => n.name == name);
	}
}
