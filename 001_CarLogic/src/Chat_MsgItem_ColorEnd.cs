/*
 * Marks where a colored span ends; it creates nothing and takes zero width.
 */
using UnityEngine;

public class Chat_MsgItem_ColorEnd : Chat_BaseMsgItem
{
	public override void Generate(Transform parent, Vector3 localPos)
	{
	}
	public override float GetWidth()
	{
		return 0;
	}
}
