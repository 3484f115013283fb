/*
 * Shows one chip fragment in a selectable list: its icon, its count with grey-out at zero, and a
 * selection marker. Clicks are forwarded through onClick.
 */
using System;
using UnityEngine;

public class ChipSpallItem : MonoBehaviour
{
	private UISprite selected;

	private UITexture itemIcon;

	private UILabel countLabel;

	public Action<ChipSpallItem> onClick;

	private int spallId;

	private int count;

	public int SpallId
	{
		get
		{
			return spallId;
		}
		// Setting the id starts an asynchronous icon load each time.
		set
		{
			spallId = value;
			LoadIcon();
		}
	}

	public int Count
	{
		get
		{
			return count;
		}
		set
		{
			// A count of 0 or less shows the icon greyed out; any positive count shows it in
			// colour.
			count = value;
			if (count > 0)
			{
				itemIcon.Colorful();
			}
			else
			{
				itemIcon.Colorless();
			}
			countLabel.text = count.ToString();
		}
	}

	/// <summary>
	/// 供外部使用, 要获取Texture
	/// </summary>
	public Texture MainTexture
	{
		get
		{
			return itemIcon == null ? null : itemIcon.mainTexture;
		}
	}

	public bool Select
	{
		set
		{
			selected.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// The child widgets are cached here, so SpallId, Count and Select must not be set before Awake
	/// has run.
	/// </summary>
	private void Awake()
	{
		selected = this.FindPath<UISprite>("Selected");
		itemIcon = this.FindPath<UITexture>("ItemIcon");
		countLabel = this.FindPath<UILabel>("Label");
		UIEventListener.Get(base.gameObject).onClick = OnClickSpallIcon;
	}

	private void OnClickSpallIcon(GameObject go)
	{
		if (onClick != null)
		{
			onClick(Get(go));
		}
	}

	public static ChipSpallItem Get(GameObject go)
	{
		// Reuses the component already on the object, or adds one if none exists.
		return go.GetComponent<ChipSpallItem>() ?? go.AddComponent<ChipSpallItem>();
	}

	private void LoadIcon()
	{
		Singleton<ResourcesManager>.Instance.LoadIcon(0, SpallId, delegate(Texture texture, int i, int template)
		{
			itemIcon.mainTexture = texture;
		});
	}
}
