/*
 * A line-break marker: Generate creates nothing and GetWidth returns 0.
 */
using UnityEngine;

public class Chat_MsgItem_NewLine : Chat_BaseMsgItem
{
	public override void Generate(Transform parent, Vector3 localPos)
	{
	}
	public override float GetWidth()
	{
		return 0;
	}
}
