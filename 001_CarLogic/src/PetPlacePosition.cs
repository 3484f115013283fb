/*
 * Stores, per place, pet position and rotation arrays for the ground, fly and special show types.
 * Reads turn them into Vector3, and edits are written back into the same arrays. Getters and
 * setters pick the array pair by show type; any other show type reads as zero and ignores writes.
 */
using UnityEngine;

[TableFile(PK = "Place")]
public class PetPlacePosition : DUniqueInfo
{
	public string Place = string.Empty;

	[TableColumn(Name = "PositionGround", Sp = ",")]
	public float[] PositionGround;

	[TableColumn(Name = "RotationGround", Sp = ",")]
	public float[] RotationGround;

	[TableColumn(Name = "PositionFly", Sp = ",")]
	public float[] PositionFly;

	[TableColumn(Name = "RotationFly", Sp = ",")]
	public float[] RotationFly;

	[TableColumn(Name = "PositionSpecial", Sp = ",")]
	public float[] PositionSpecial;

	[TableColumn(Name = "RotationSpecial", Sp = ",")]
	public float[] RotationSpecial;

	protected void SetVector(float[] target, float[] value)
	{
		// Copies only as many entries as both arrays hold, into the existing target array. A
		// 3-entry target given [1, 2] keeps its third value.
		int count = Mathf.Min(target.Length, value.Length);
		for (int i = 0; i < count; i++)
		{
			target[i] = value[i];
		}
	}

	protected Vector3 GetVector(float[] pos)
	{
		Vector3 result = Vector3.zero;
		// Arrays with fewer than three entries give Vector3.zero, and entries past the third are
		// ignored.
		if (3 <= pos.Length)
		{
			result.Set(pos[0], pos[1], pos[2]);
		}
		return result;
	}

	public Vector3 GetPos(PetPerformer.PetShowType showType)
	{
		switch (showType)
		{
		case PetPerformer.PetShowType.Ground:
			return GetVector(PositionGround);
		case PetPerformer.PetShowType.Fly:
			return GetVector(PositionFly);
		case PetPerformer.PetShowType.Specail:
			return GetVector(PositionSpecial);
		default:
			return Vector3.zero;
		}
	}

	public Vector3 GetRot(PetPerformer.PetShowType showType)
	{
		switch (showType)
		{
		case PetPerformer.PetShowType.Ground:
			return GetVector(RotationGround);
		case PetPerformer.PetShowType.Fly:
			return GetVector(RotationFly);
		case PetPerformer.PetShowType.Specail:
			return GetVector(RotationSpecial);
		default:
			return Vector3.zero;
		}
	}

	public void SetPos(PetPerformer.PetShowType showType, Vector3 vec)
	{
		// The Vector3 overloads repack x, y, z into a 3-entry array and reuse the array overloads.
		SetPos(showType, new float[3]
		{
			vec.x,
			vec.y,
			vec.z
		});
	}

	public void SetRot(PetPerformer.PetShowType showType, Vector3 vec)
	{
		SetRot(showType, new float[3]
		{
			vec.x,
			vec.y,
			vec.z
		});
	}

	public void SetPos(PetPerformer.PetShowType showType, float[] vec)
	{
		switch (showType)
		{
		case PetPerformer.PetShowType.Ground:
			SetVector(PositionGround, vec);
			break;
		case PetPerformer.PetShowType.Fly:
			SetVector(PositionFly, vec);
			break;
		case PetPerformer.PetShowType.Specail:
			SetVector(PositionSpecial, vec);
			break;
		}
	}

	public void SetRot(PetPerformer.PetShowType showType, float[] vec)
	{
		switch (showType)
		{
		case PetPerformer.PetShowType.Ground:
			SetVector(RotationGround, vec);
			break;
		case PetPerformer.PetShowType.Fly:
			SetVector(RotationFly, vec);
			break;
		case PetPerformer.PetShowType.Specail:
			SetVector(RotationSpecial, vec);
			break;
		}
	}
}
