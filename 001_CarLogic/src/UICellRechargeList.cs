/*
 * Renders one product cell in the recharge list and starts a purchase when clicked. Assigning Data
 * redraws the cell at once. Product types 2, 4, 5, 6 and 7 show a card background with only a
 * price; other types show a diamond pack with amount, icon and optional bonus text. onClick blocks
 * purchase during a season match, records analytics, may ask to confirm an active month card, then
 * hands the product to RechargeWindowLogic.
 */
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;


public class UICellRechargeList : MonoBehaviour 
{
	public UISprite spriteBg;
	public UISprite spriteExt;
	public UILabel labelDiamond;
	public UILabel labelExtra;
	public UILabel labelPrice;
	public UISprite spriteDiamond;
	public GameObject containerTip;
	public GameObject containerExtra;
	public GameObject spriteStamps;

	ProductData _data;
	/// <summary>
	/// Write-only; setting it redraws immediately, so the serialized widgets must be assigned
	/// before the first set.
	/// </summary>
	public ProductData Data 
	{
		set
		{
			_data = value;
			UpdateUI();
		} 
	}

	void UpdateUI() 
	{
        // The stamp sprite is hidden for the same five card types that get a dedicated background
        // below.
        if (_data.productType == 2 || _data.productType == 4 || _data.productType == 5 || _data.productType == 6 || _data.productType == 7)
            spriteStamps.gameObject.SetActive(false);
        else
            spriteStamps.gameObject.SetActive(true);

        //周卡
        if (_data.productType == 4)
        {
            spriteBg.spriteName = "HotScene_zhouka_Background_Normal";
            spriteBg.MakePixelPerfect();

            containerTip.SetActive(false);
            containerExtra.SetActive(false);

            labelDiamond.text = string.Empty;
            // buttonValue is divided by 100 as a double, so 600 shows as 6 and 650 as 6.5 after
            // the currency prefix.
            labelPrice.text = _data.currencyType + (_data.buttonValue / 100d);
            spriteDiamond.gameObject.SetActive(false);
        }
        else if (_data.productType == 2)
        {
            spriteBg.spriteName = "HotScene_yueka_Background_Normal";
            spriteBg.MakePixelPerfect();

            containerTip.SetActive(false);
            containerExtra.SetActive(false);

            labelDiamond.text = string.Empty;
            labelPrice.text = _data.currencyType + (_data.buttonValue / 100d);
            spriteDiamond.gameObject.SetActive(false);
        }
        else if (_data.productType == 5)
        {
            spriteBg.spriteName = "HotScene_Svip_Background_Normal1";
            spriteBg.MakePixelPerfect();

            containerTip.SetActive(false);
            containerExtra.SetActive(false);

            labelDiamond.text = string.Empty;
            labelPrice.text = _data.currencyType + (_data.buttonValue / 100d);
            spriteDiamond.gameObject.SetActive(false);
        }
        else if (_data.productType == 6)
        {
            spriteBg.spriteName = "HotScene_Svip_Background_Normal2";
            spriteBg.MakePixelPerfect();

            containerTip.SetActive(false);
            containerExtra.SetActive(false);

            labelDiamond.text = string.Empty;
            labelPrice.text = _data.currencyType + (_data.buttonValue / 100d);
            spriteDiamond.gameObject.SetActive(false);
        }
        else if (_data.productType == 7)
        {
            spriteBg.spriteName = "HotScene_Svip_Background_Normal3";
            spriteBg.MakePixelPerfect();

            containerTip.SetActive(false);
            containerExtra.SetActive(false);

            labelDiamond.text = string.Empty;
            labelPrice.text = _data.currencyType + (_data.buttonValue / 100d);
            spriteDiamond.gameObject.SetActive(false);
        }
        else
        {
            spriteBg.spriteName = "HotScene_qiandao_Background_Normal2";

            containerTip.SetActive(false);

            // The bonus container and its text appear only when NeedShowRechargeTipe is false.
            // When it is true, labelExtra keeps its previous text.
            if (!SceneRecharge.NeedShowRechargeTipe)
            {
                containerExtra.SetActive(true);
            }
            else
            {
                containerExtra.SetActive(false);
            }

            labelPrice.text = _data.currencyType + (_data.buttonValue / 100d);
            labelDiamond.text = _data.topValue.ToString();
            spriteDiamond.gameObject.SetActive(true);
            // The icon is chosen by the last digit of productId, so product 1003 uses the sprite
            // ending in 3.
            spriteDiamond.spriteName = "HotScene_zuanshi_Background_Normal" + _data.productId % 10;
            spriteDiamond.MakePixelPerfect();
            // The background is resized after its sprite name changes, matching the card branches.
            spriteBg.MakePixelPerfect();
            if (!SceneRecharge.NeedShowRechargeTipe)
            {
                labelExtra.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Recharge_ExtraGiveXXDiamond"), _data.topValue);
            }
        }

       
        D.Log("labelPrice.text:" + labelPrice.text);
	}

	public void onClick() 
	{
        MatchRaceData mathData = Singleton<GlobalData>.Instance.MathData;
        // While a season match is pending, the purchase is abandoned. Choosing OK only cancels the
        // match, and the player must click again to buy.
        if (mathData.IsSeasonRaceMatching)
        {
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("UISeasonRace_CancelMatch"), MsgBoxType.OK_CANCEL, (e) =>
          {
              if (e == MsgBoxEvent.OK)
              {
                  mathData.ReqSeasonMatchCancel();
              }
          });
            return;
        }

		// Analytics are sent on every click that passes the match check and before any
		// confirmation, so a declined month-card prompt is still reported.
		Dictionary<string, string> reasonDict = new Dictionary<string, string>();
		reasonDict.Add("price", _data.buttonValue.ToString());
		reasonDict.Add("diamond", Singleton<GlobalData>.Instance.PlayerInfo.Diamond.ToString());
		reasonDict.Add("gold",Singleton<GlobalData>.Instance.PlayerInfo.Gold.ToString());
		reasonDict.Add("gas", Singleton<GlobalData>.Instance.PlayerInfo.Stamina.ToString());
		reasonDict.Add("predo", RechargeDataAmbush.getRechargeReason());
		
			RechargeDataAmbush.SendData(AmbushEvent.ClickPay,RechargeDataAmbush.DataType.LEVEL,reasonDict);
        // A month card with days remaining needs confirmation; otherwise purchase starts at once.
        // Either way loading is shown first and is later dismissed in TradeSuccess or when the
        // order request fails.
        if (_data.isMonth && Singleton<GlobalData>.Instance.PlayerInfo.MonthCardRestDay > 0)
        {
            MsgBox.Show(string.Format(Singleton<UIText>.Instance.GetTextValue("Recharge_MonthCardRestTime"), Singleton<GlobalData>.Instance.PlayerInfo.MonthCardRestDay), MsgBoxType.OK_CANCEL, 
                    e =>
                    {
                        if (e == MsgBoxEvent.OK)
                        {
                            Loading.ShowSimple();
                            RechargeWindowLogic.Instance.PurchaseDiamondProduct(_data);
                        }
                    });
        }
        else
        {
            Loading.ShowSimple();
            RechargeWindowLogic.Instance.PurchaseDiamondProduct(_data);
        }

		
	}
}
