/*
 * Shows a resource cost as an icon plus a count label; Count goes through countFormat, so 5 shows
 * as "x5".
 */
using UnityEngine;

/// <summary>
/// 资源消耗显示.
/// </summary>
public class UICost : MonoBehaviour
{
	public UIIcon icon;
	public UILabel lbl;
	public string countFormat = "x{0}";
	private int _Count;

	public int TemplateId
	{
		get { return icon.TempateId; }
		set { icon.TempateId = value; }
	}

	public int Count
	{
		get { return _Count; }
		set
		{
			_Count = value;
			if (lbl != null)
			{
				lbl.text = string.Format(countFormat, _Count);
			}
		}
	}
}
