/*
 * Shows a horn icon for a speaker tag. The numeric horn type id from the tag is looked up in
 * HornInfo, and its hornType picks one of two sprite names for the prefab's Icon child. Width is a
 * constant 33.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class Chat_MsgItem_SpeakerIcon : Chat_BaseMsgItem
{
	public override void Generate(Transform parent, Vector3 localPos)
	{
		// Without a matching tag nothing is created.
		if (!Regex.IsMatch(m_Text, @"<Speaker:([-\d]+)>"))
			return;

		m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Speaker";

		GameObject tmp_prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
		m_go = GameObject.Instantiate(tmp_prefab);

		m_go.transform.SetParent(parent, false);
		string type = Regex.Match(m_Text, @"<Speaker:([-\d]+)>").Groups[1].Value;
		// int.Parse throws when the capture is not a valid int, such as "-".
		int typeId = int.Parse(type);
		HornInfo hornInfo = HornInfo.GetById(typeId);
		Transform iconTransform = m_go.transform.FindChild("Icon");
		UISprite sprite = iconTransform.GetComponent<UISprite>();
		string spriteName = string.Empty;
		// Any hornType other than Word or Spread leaves spriteName empty, and the empty name is
		// still assigned to the sprite.
		if (hornInfo.hornType == (int)eHornTypeEnum.Word)
		{
			spriteName = "ChatWindow_liaotiandaicon_Background_Normal";
		}
		else if (hornInfo.hornType == (int)eHornTypeEnum.Spread)
		{
			spriteName = "ChatWindow_liaotianxiaoicon_Background_Normal";
		}
		sprite.spriteName = spriteName;
	}
	public override float GetWidth()
	{
		return 33f;
	}
}
