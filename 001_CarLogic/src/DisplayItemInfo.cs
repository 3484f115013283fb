/*
 * Holds plain display data for one item on a Unity object; UpdateInfo replaces only the name,
 * place and template id, and leaves the other fields as they were.
 */
using UnityEngine;

#region Blank declare and implement
public class DisplayItemInfo: MonoBehaviour
{
	public int m_itemId = 0x0;
	public string m_name =string.Empty;

	public int m_place = 0x0;

	public int m_inventoryType = 0x0;

	public int m_templateId = 0x0;

	public int m_count = 0x0;

	public string m_timeLeft = string.Empty;

    public string m_exData = string.Empty;
	
	public MallItemVo m_ItemVo = null;

	public void UpdateInfo(string name , int place , int templateId )
	{
		m_name = name;
		m_place = place;
		m_templateId = templateId;
	}
}
#endregion
