/*
 * Lets the player rebind the main and side key for each driving function through a scrolling table
 * of rows. OnEnable sizes the table from the main key list; Start installs OnItemChangePeep, which
 * fills each row and gives both key cells a click handler carrying that row's KeyFunction. A click
 * stores the function and slot in fields and turns on capture mode. Update then reads the next
 * pressed key and hands it to GameFunctionButtongSetting, which asks GameSetting to save it, with
 * a confirmation step if the key is already in use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameButtonSetting : MonoBehaviour
{
	/// <summary>
	/// Keys in this list are refused with a toast instead of being saved.
	/// </summary>
	private List<KeyCode> UseNotKey = new List<KeyCode>();

	public UIWrapTable KeyWrapTable;

	/// <summary>
	/// The clicked key cell's label, which shows the press-a-key prompt while capture mode is on.
	/// </summary>
	private UILabel ChangingLabel;

	/// <summary>
	/// True from a key cell click until the next key press is read in Update.
	/// </summary>
	private bool ButtonSetting;

	private bool IsSettingMainKey;

	private KeyFunction KeyF;

	private void Start()
	{
		this.KeyWrapTable.OnItemChange = new Action<int, Transform>(this.OnItemChangePeep);
	}

	private void OnEnable()
	{
		this.KeyWrapTable.UpdateWrapTable(GameSetting.Instance.GetMainKeys().Count, 0);
	}

	private void Update()
	{
		if (this.ButtonSetting)
		{
			// Polled every frame while capturing, so the first key pressed after the click ends
			// capture.
			KeyCode keyDownCode = GameButtonSetting.getKeyDownCode();
			if (keyDownCode != KeyCode.None)
			{
				this.ButtonSetting = false;
				// Escape cancels: the table is refreshed and nothing is sent to GameSetting.
				if (keyDownCode == KeyCode.Escape)
				{
					this.KeyWrapTable.WrapValue();
				}
				else
				{
					this.GameFunctionButtongSetting(this.IsSettingMainKey, this.KeyF, keyDownCode);
				}
			}
		}
	}

	public static KeyCode getKeyDownCode()
	{
		if (Input.anyKeyDown)
		{
			// The keys are checked in the order Enum.GetValues returns them, so if several keys go
			// down in the same frame only the first match is returned.
			foreach (object value in Enum.GetValues(typeof(KeyCode)))
			{
				KeyCode keyCode = (KeyCode)value;
				if (Input.GetKeyDown(keyCode))
				{
					return keyCode;
				}
			}
		}
		return KeyCode.None;
	}

	/// <summary>
	/// Row index is used as the KeyFunction value and as the position in both key lists, so those
	/// lists must have at least index+1 entries.
	/// </summary>
	private void OnItemChangePeep(int index, Transform tran)
	{
		KeyCode mainKeyCode = GameSetting.Instance.GetMainKeys()[index];
		KeyCode sideKeyCode = GameSetting.Instance.GetSideKeys()[index];
		Transform functionTransform = tran.Find("Function");
		functionTransform.gameObject.GetComponent<UILabel>().text = this.getKeyFunctionName((KeyFunction)index);
		Transform mainKeyTransform = tran.Find("MainKey");
		mainKeyTransform.gameObject.GetComponent<UILabel>().text = this.GetNameForKey(mainKeyCode);
		Transform sideKeyTransform = tran.Find("SideKey");
		sideKeyTransform.gameObject.GetComponent<UILabel>().text = this.GetNameForKey(sideKeyCode);
		Transform mainBackTransform = tran.Find("MainKey/back");
		Transform sideBackTransform = tran.Find("SideKey/back");
		UIEventListener mainListener = UIEventListener.Get(mainBackTransform.gameObject);
		UIEventListener sideListener = UIEventListener.Get(sideBackTransform.gameObject);
		// The click handlers read this parameter back to learn which function the row edits.
		mainListener.parameter = (KeyFunction)index;
		sideListener.parameter = (KeyFunction)index;
		mainListener.onClick = new UIEventListener.VoidDelegate(this.OnMainKeyElClick);
		sideListener.onClick = new UIEventListener.VoidDelegate(this.OnSideKeyElClick);
	}

	private string GetNameForKey(KeyCode Key)
	{
		switch (Key)
		{
		case KeyCode.UpArrow:
			return "↑";
		case KeyCode.DownArrow:
			return "↓";
		case KeyCode.LeftArrow:
			return "←";
		case KeyCode.RightArrow:
			return "→";
		case KeyCode.None:
			// KeyCode.None means the slot is unbound.
			return Singleton<UIText>.Instance.GetTextValue("未设置");
		}
		return Key.ToString();
	}

	private void OnMainKeyElClick(GameObject target)
	{
		// A click while Return is pressed, held or released this frame is ignored, so Return
		// cannot start capture.
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKey(KeyCode.Return) || Input.GetKeyUp(KeyCode.Return))
		{
			return;
		}
		UIEventListener listener = UIEventListener.Get(target);
		KeyFunction keyFunction = (KeyFunction)listener.parameter;
		this.ChangingLabel = target.transform.parent.gameObject.GetComponent<UILabel>();
		this.ChangingLabel.text = Singleton<UIText>.Instance.GetTextValue("请按下要使用的按键");
		this.ButtonSetting = true;
		this.IsSettingMainKey = true;
		this.KeyF = keyFunction;
	}

	private void OnSideKeyElClick(GameObject target)
	{
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKey(KeyCode.Return) || Input.GetKeyUp(KeyCode.Return))
		{
			return;
		}
		UIEventListener listener = UIEventListener.Get(target);
		KeyFunction keyFunction = (KeyFunction)listener.parameter;
		this.ChangingLabel = target.transform.parent.gameObject.GetComponent<UILabel>();
		this.ChangingLabel.text = Singleton<UIText>.Instance.GetTextValue("请按下要使用的按键");
		this.ButtonSetting = true;
		this.IsSettingMainKey = false;
		this.KeyF = keyFunction;
	}

	private void GameFunctionButtongSetting(bool IsMainKey, KeyFunction Keyf, KeyCode key)
	{
		// Mouse buttons cannot be bound; pressing one just ends capture and refreshes the table.
		if (key == KeyCode.Mouse0 || key == KeyCode.Mouse1 || key == KeyCode.Mouse2)
		{
			this.RefreshContent(IsMainKey, Keyf);
		}
		else if (this.UseNotKey.Contains(key))
		{
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("该按键不能被设置"), 2f, ToastMark.correct);
			this.RefreshContent(IsMainKey, Keyf);
		}
		else
		{
			// The first call passes false; on a repeat result the player is asked, and only after
			// OK is the same key sent again with true.
			GameSetting.Instance.ModifyGameKey(IsMainKey, this.KeyF, key, delegate(ModifyResultType mrt)
			{
				if (mrt == ModifyResultType.repeat)
				{
					MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("该按键已被使用，是否继续设置"), MsgBoxType.OK_CANCEL, delegate(MsgBoxEvent mse)
					{
						if (mse == MsgBoxEvent.OK)
						{
							GameSetting.Instance.ModifyGameKey(IsMainKey, this.KeyF, key, delegate(ModifyResultType mr)
							{
								if (mr == ModifyResultType.failure)
								{
									Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("修改按键失败"), 2f, ToastMark.correct);
								}
								this.RefreshContent(IsMainKey, Keyf);
							}, true);
						}
						else
						{
							this.RefreshContent(IsMainKey, Keyf);
						}
					});
				}
				else if (mrt == ModifyResultType.failure)
				{
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("修改按键失败"), 2f, ToastMark.correct);
				}
				// Also runs after a repeat result, while the message box is still open.
				this.RefreshContent(IsMainKey, Keyf);
			}, false);
		}
	}

	private void RefreshContent(bool IsMainKey, KeyFunction Keyf)
	{
		this.KeyWrapTable.WrapValue();
	}

	public string getKeyFunctionName(KeyFunction keyf)
	{
		switch (keyf)
		{
		case KeyFunction.Launch:
			return Singleton<UIText>.Instance.GetTextValue("小喷");
		case KeyFunction.GoBack:
			return Singleton<UIText>.Instance.GetTextValue("后退");
		case KeyFunction.TurnLeft:
			return Singleton<UIText>.Instance.GetTextValue("向左转");
		case KeyFunction.TurnRight:
			return Singleton<UIText>.Instance.GetTextValue("向右转");
		case KeyFunction.Drift:
			return Singleton<UIText>.Instance.GetTextValue("漂移键");
		case KeyFunction.SelfItem:
			return Singleton<UIText>.Instance.GetTextValue("使用道具");
		case KeyFunction.ItemChange:
			return Singleton<UIText>.Instance.GetTextValue("道具换位");
		case KeyFunction.RESET:
			return Singleton<UIText>.Instance.GetTextValue("赛车复位");
		case KeyFunction.QTE:
			return Singleton<UIText>.Instance.GetTextValue("QTE");
		default:
			return string.Empty;
		}
	}
}
