/*
 * Holds and replays a ghost. AddPoint and AddMark are called in time order while driving. Sample
 * interpolates between those points during replay. ToBytes and Load share a single field order,
 * and any change must be made in both.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A recorded run (ghost): who drove it on which map, the car's positions over time, and the
/// items, QTE and gas moments. ToBytes and Load write and read it.
/// </summary>
public class CarShadowRecor
{
	public struct Point
	{
		public float Time;
		public Vector3 Position;
		public Quaternion Rotation;
		public float Speed;
	}

	public struct Mark
	{
		public float Time;
		public byte Kind;
		public float Value;
	}

	/// <summary>
	/// Mark kinds. CarView stores item marks with the item id as Value, and QTE marks with the tap
	/// level.
	/// </summary>
	public const byte MarkItem = 1;
	public const byte MarkQte = 2;
	public const byte MarkGas = 3;

	public int PlayerId;
	public string PlayerName = string.Empty;
	public ushort MapId;
	public byte TrackId;
	public ushort CarId;
	public uint RaceTime;
	public int PetId = -1;
	public short[] ClotheIds = new short[0];
	public int[] EquipSuitPartIds = new int[0];
	public ulong RaceDate;

	public List<Point> Points = new List<Point>();
	public List<Mark> Marks = new List<Mark>();

	/// <summary>
	/// A speed that replaces the recorded one while replaying; 0 keeps the record's.
	/// </summary>
	public float ForcedSpeed;
	/// <summary>
	/// ForcedSpeed and LapNum are not written by ToBytes.
	/// </summary>
	public int LapNum = 1;

	public void AddPoint(float time, Vector3 pos, Quaternion rot, float speed)
	{
		Points.Add(new Point { Time = time, Position = pos, Rotation = rot, Speed = speed });
	}

	public void AddMark(float time, byte kind, float value)
	{
		Marks.Add(new Mark { Time = time, Kind = kind, Value = value });
	}

	public void ForceSetSpeed(float speed)
	{
		ForcedSpeed = speed;
	}

	public void MarkLapNum(int lap)
	{
		LapNum = lap;
	}

	/// <summary>
	/// The recorded place at a time, between the two points around it; returns the speed there.
	/// </summary>
	public float Sample(float time, out Vector3 pos, out Quaternion rot)
	{
		pos = Vector3.zero;
		rot = Quaternion.identity;
		if (Points.Count == 0)
			return 0;
		// Finds the first point, from index 1 on, whose time is not before the requested time. For
		// points at 0, 1 and 2 s, time 1.5 gives i = 2, a = the point at 1 s and t = 0.5.
		int i = 1;
		while (i < Points.Count && Points[i].Time < time)
			i++;
		// Past the last point, or with only one point, the car holds the last pose and speed 0 is
		// returned.
		if (i >= Points.Count)
		{
			pos = Points[Points.Count - 1].Position;
			rot = Points[Points.Count - 1].Rotation;
			return 0;
		}
		var a = Points[i - 1];
		var b = Points[i];
		// Two points with the same time give t = 1, which means the later point. A time before the
		// first point clamps to the first pose.
		float t = b.Time > a.Time ? Mathf.Clamp01((time - a.Time) / (b.Time - a.Time)) : 1f;
		pos = Vector3.Lerp(a.Position, b.Position, t);
		rot = Quaternion.Slerp(a.Rotation, b.Rotation, t);
		return Mathf.Lerp(a.Speed, b.Speed, t);
	}

	public byte[] ToBytes()
	{
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		w.Write(PlayerId);
		// BinaryWriter stores the name with a length prefix. A null name is written as empty.
		w.Write(PlayerName ?? string.Empty);
		w.Write(MapId);
		w.Write(TrackId);
		w.Write(CarId);
		w.Write(RaceTime);
		w.Write(PetId);
		w.Write(RaceDate);
		w.Write(ClotheIds.Length);
		foreach (var c in ClotheIds)
			w.Write(c);
		w.Write(EquipSuitPartIds.Length);
		foreach (var p in EquipSuitPartIds)
			w.Write(p);
		w.Write(Points.Count);
		foreach (var p in Points)
		{
			w.Write(p.Time);
			w.Write(p.Position.x); w.Write(p.Position.y); w.Write(p.Position.z);
			w.Write(p.Rotation.x); w.Write(p.Rotation.y); w.Write(p.Rotation.z); w.Write(p.Rotation.w);
			w.Write(p.Speed);
		}
		w.Write(Marks.Count);
		foreach (var m in Marks)
		{
			w.Write(m.Time);
			w.Write(m.Kind);
			w.Write(m.Value);
		}
		return ms.ToArray();
	}

	/// <summary>
	/// Reads a record written by ToBytes; truncated data throws EndOfStreamException.
	/// </summary>
	public void Load(byte[] data)
	{
		// Clears the lists first because AddPoint and AddMark append to them.
		OnDestroy();
		var r = new BinaryReader(new MemoryStream(data));
		PlayerId = r.ReadInt32();
		PlayerName = r.ReadString();
		MapId = r.ReadUInt16();
		TrackId = r.ReadByte();
		CarId = r.ReadUInt16();
		RaceTime = r.ReadUInt32();
		PetId = r.ReadInt32();
		RaceDate = r.ReadUInt64();
		// Each array is sized by the count stored before it. A negative count throws
		// OverflowException.
		ClotheIds = new short[r.ReadInt32()];
		for (int i = 0; i < ClotheIds.Length; i++)
			ClotheIds[i] = r.ReadInt16();
		EquipSuitPartIds = new int[r.ReadInt32()];
		for (int i = 0; i < EquipSuitPartIds.Length; i++)
			EquipSuitPartIds[i] = r.ReadInt32();
		int n = r.ReadInt32();
		for (int i = 0; i < n; i++)
		{
			float t = r.ReadSingle();
			var pos = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			var rot = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			AddPoint(t, pos, rot, r.ReadSingle());
		}
		n = r.ReadInt32();
		for (int i = 0; i < n; i++)
			AddMark(r.ReadSingle(), r.ReadByte(), r.ReadSingle());
	}

	public void OnDestroy()
	{
		Points.Clear();
		Marks.Clear();
	}
}
