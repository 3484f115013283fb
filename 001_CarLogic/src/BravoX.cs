using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Colour filter values of the race camera.
/// </summary>
public class BravoXData
{
	public Color Tint = Color.white;
	public float Saturation = 1f;
	public float Contrast = 1f;
}

/// <summary>
/// The race camera's colour filter; a police chase tints the view.
/// </summary>
public class BravoX : MonoBehaviour
{
	public static Dictionary<BravoXDataType, BravoXData> Presets = new Dictionary<BravoXDataType, BravoXData>
	{
		{ BravoXDataType.Police, new BravoXData { Tint = new Color(0.85f, 0.85f, 1f), Saturation = 0.8f, Contrast = 1.1f } },
	};

	public BravoXData Data;

	public void Apply(BravoXData data)
	{
		Data = data;
	}
}
