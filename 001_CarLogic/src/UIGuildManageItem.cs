/*
 * Fills one member row with name, sex, level and office title. The first OnInitUI call finds the
 * labels by child name and wires the click handler, which it detects by the stored member still
 * being null.
 */
using UnityEngine;

public class UIGuildManageItem : MonoBehaviour
{
	private const string _pathName = "LabelName";
	private const string _pathSex = "LabelSex";
	private const string _pathLevel = "LabelLevel";
	private const string _pathPosition = "LabelPosition";
	private const string _pathBtnMng = "ButtonMng";

	public UIButton _btnMng;
	public UILabel _lblName;
	public UILabel _lblSex;
	public UILabel _lblLvl;
	public UILabel _lblPos;
	private GuildMemberVO _memberInfo;
	public GuildMemberVO _MemberInfo
	{
		get { return _memberInfo; }
		set { _memberInfo = value; }
	}

	private void OnInit()
	{
		// The button is taken from this GameObject itself, not from a child.
		_btnMng = GetComponent<UIButton>();
		_btnMng.onClick.Add(new EventDelegate(this, "OnClickMng"));
		_lblName = transform.FindChild(_pathName).GetComponent<UILabel>();
		_lblSex = transform.FindChild(_pathSex).GetComponent<UILabel>();
		_lblLvl = transform.FindChild(_pathLevel).GetComponent<UILabel>();
		_lblPos = transform.FindChild(_pathPosition).GetComponent<UILabel>();
	}

	public void OnInitUI(GuildMemberVO memberInfo)
	{
		if (_MemberInfo == null)
			OnInit();

		_MemberInfo = memberInfo;
		_lblName.text = memberInfo.player_name;
		// A player_sex of 1 selects the male text; any other value selects the female text.
		_lblSex.text = memberInfo.player_sex == 1 ? Singleton<UIText>.Instance.GetTextValue("CAR_CREATERCTOR_MALE") : Singleton<UIText>.Instance.GetTextValue("CAR_CREATERCTOR_FEMALE");
		_lblLvl.text = memberInfo.player_level.ToString();
		_lblPos.text = GuildDefine.GetOfficialLevel(memberInfo.office_level);
	}

	private void OnClickMng()
	{

	}
}
