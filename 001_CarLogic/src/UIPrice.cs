/*
 * Shows a price as a currency sprite and an amount. It stores both so CanCost can compare them
 * with the player's balance of that currency. IsEnable greys the widgets out and toggles the
 * collider.
 */
using UnityEngine;
using CarRaceGlobal;

public class UIPrice : MonoBehaviour {

	public UISprite PriceType;
	public UILabel PriceValue;
	
	private MoneyType pt = MoneyType.GOLD;
	/// <summary>
	/// Before SetPrice runs, CanCost compares the GOLD balance with -1.
	/// </summary>
	private int pv = -1;
	
	public void SetPrice(MoneyType priceType, int priceValue)
	{
		// Money types other than GOLD and DIAMOND leave the sprite unchanged but are still stored.
		switch (priceType) {
		case MoneyType.GOLD:
			PriceType.spriteName = "fight lobby-gold";
			break;
		case MoneyType.DIAMOND:
			PriceType.spriteName = "fight lobby-diamond";
			break;
		}

		pt = priceType;
		pv = priceValue;

		PriceValue.text = priceValue.ToString();
	}

	/// <summary>
	/// Only the display changes; CanCost keeps using the last stored price.
	/// </summary>
	public void SetUnKnowPrice()
	{
		PriceType.spriteName = "fight lobby-diamond";
		PriceValue.text = "??";
	}
	
	public bool CanCost()
	{
		return Singleton<GlobalData>.Instance.PlayerInfo.GetMoney(pt) >= pv;
	}

	private bool _isEnable = true;
	public bool IsEnable{
		get{
			return _isEnable;
		}
		// Disabling does not deactivate the object; it only greys the widgets and turns off the
		// collider. Enabling also activates the object.
		set{
			_isEnable = value;
			if(_isEnable){
				gameObject.SetActive(true);
			}
			if(gameObject.GetComponent<Collider>() != null){
				gameObject.GetComponent<Collider>().enabled = _isEnable;
			}
			PriceType.color = _isEnable? Color.white : Color.gray;
			PriceValue.color = _isEnable? Color.white : Color.gray;
			if(backgrounds != null){
				for(int i = 0;i < backgrounds.Length;i++){
					backgrounds[i].color = _isEnable? Color.white : Color.gray;
				}
			}
		}
	}
	
	public UIWidget[] backgrounds;
}
