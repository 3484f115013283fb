/*
 * Extends the label so its text can come from a language key and so every text change re-lays out
 * related widgets. Setting LangKey looks up the localized string and routes it through the text
 * setter. SetFormatValue does the same with format arguments. The text setter applies color
 * presets, re-anchors an optional background and asks the parent UITable or UIGrid to reposition.
 * Awake finds that parent layout first and then re-applies the serialized key.
 */
using UnityEngine;
using System;

public class UIMLabel : UILabel
{
	[SerializeField]
	private string _Key = string.Empty;

	private UITable alginTable;
	private UIGrid alginGrid;
	public Action OnLabelRespositionFinish;

	[SerializeField]
	public UIWidget background;

	/// <summary>
	/// A non-empty argument list with no key is only reported through a debug message and returns
	/// early. Otherwise the formatted string from UIText.Str replaces the text.
	/// </summary>
	public void SetFormatValue(params object[] parms)
	{
		if (parms != null && parms.Length > 0 && string.IsNullOrEmpty(LangKey))
		{
			MsgBox.ShowDebug("未为name = " + this.name + "的UIMLabel设置FormatKey");
			return;
		}
		string formatValue = UIText.Str(LangKey, parms);
		this.text = formatValue;
	}

	private bool chgOnce = false;
	Languague langTemp;

	public string LangKey
	{
		get
		{
			return _Key;
		}
		// An empty or null key is ignored, so the current text stays. Any other key is stored and
		// resolved immediately.
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				return;
			}
			_Key = value;
			if (chgOnce)
			{
				this.text = Singleton<UIText>.Instance.GetTextValueLang(langTemp, _Key);
				chgOnce = false;
			}
			else
			{
				this.text = Singleton<UIText>.Instance.GetTextValue(_Key);
			}
		}
	}

	public new string text
	{
		// The reposition callback is reassigned on every set. Only the table is used when both
		// exist; the grid is the fallback.
		set
		{
			base.text = ColorPresets.FormatColor(value);
			if (background != null)
			{
				background.ResetAnchors();
			}
			if (alginTable != null)
			{
				alginTable.onReposition = ()=>{
					if(OnLabelRespositionFinish != null)
					{
						OnLabelRespositionFinish();
					}
				};
				alginTable.repositionNow = true;
			}
			else if (alginGrid != null)
			{
				alginGrid.onReposition = ()=>{
					if(OnLabelRespositionFinish != null)
					{
						OnLabelRespositionFinish();
					}
				};
				alginGrid.repositionNow = true;
			}
		}
	}

	protected void Awake()
	{
		if (alginGrid == null)
		{
			alginGrid = this.transform.parent.GetComponent<UIGrid>();
		}

		if (alginTable == null)
		{
			alginTable = this.transform.parent.GetComponent<UITable>();
		}
		// Re-running the setter with the serialized key resolves the initial text once the layout
		// parents are known.
		LangKey = _Key;
	}
}
