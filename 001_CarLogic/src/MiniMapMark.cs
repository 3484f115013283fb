using UnityEngine;

/// <summary>
/// A car's mark on the mini map; it follows its target.
/// </summary>
public class MiniMapMark : MonoBehaviour
{
	public Transform _target;

	public void SetColor(Color color)
	{
		var r = GetComponent<Renderer>();
		if (r != null)
			r.material.color = color;
	}

	public void SetMaterial(Material mat)
	{
		var r = GetComponent<Renderer>();
		if (r != null && mat != null)
			r.material = mat;
	}

	void LateUpdate()
	{
		if (_target != null)
			transform.position = _target.position;
	}
}
