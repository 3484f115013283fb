/*
 * Requests a payment order number and reports it through RechargeAction. A coroutine on the global
 * view builds a query from player, product and gift target. For one SDK it hands an escaped order
 * URL to QQPrivilegesTools.Buy and stops. Otherwise it fetches the URL, parses the JSON reply and
 * passes orderNum and serialNum to ResponseOrderNumber.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class RechargeHttp : MonoBehaviour {


    public static void RequestOrderNum(string channelId,int productID, ProductData data, int toPlayerid=0, int toZoneId=0, int boxid=0, int giftid=0)
    {
        // The coroutine runs on the view object cast to MonoBehaviour, so it lives only while that
        // object is active.
        Debug.Log("RequestOrderNum " + channelId + " " + productID + " " + data.productId);
        (Singleton<GlobalDelegate>.Instance.View as MonoBehaviour).StartCoroutine(RequestOrderNumCoroutine(channelId,productID, data, toPlayerid, toZoneId, boxid, giftid));
    }

    private static IEnumerator RequestOrderNumCoroutine(string channelId, int productID, ProductData data, int toPlayerid = 0, int toZoneId = 0, int boxid = 0, int giftid = 0)
    {
		// On the default path, player 12 buying product 5 on channel web gives
		// "?playerId=12&productId=5&channel=web&toPlayerId=0&toZoneId=0&boxid=0&giftid=0" plus the
		// login fields.
		string serial = "?playerId=" + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
		if(WebGlSdk.Instance.CheakSdkName("qqgame"))
		{
			serial +="_productId=" + productID;
			serial +="_channel=" + channelId;
			serial += "_toPlayerId=" + toPlayerid;
			serial += "_toZoneId=" + toZoneId;
			serial += "_boxid=" + boxid;
			serial += "_giftid=" + giftid;
			string url = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.OrderUrl + serial;
			QQPrivilegesTools.Buy(WWW.EscapeURL(url));
			// This path awaits no reply, so loading is dismissed at once.
			Loading.DismissImmediate (LoadingKey.Global);
			yield break;
		}
		
		serial += "&productId=" + productID;
		serial += "&channel=" + channelId;
		serial += "&toPlayerId=" + toPlayerid;
		serial += "&toZoneId=" + toZoneId;
		serial += "&boxid=" + boxid;  
		serial += "&giftid=" + giftid;  
		serial += "&openid=" + TencentLoginInfo.Instrance.ID;
		serial += "&openkey=" + TencentLoginInfo.Instrance.Key;
		serial += "&pf=" + WebGlSdkName.intToString(TencentLoginInfo.Instrance.PID);
		serial += "&pfkey=" + TencentLoginInfo.Instrance.pfkey;
        string url_1 = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.OrderUrl + serial;
        Debug.Log("RequestOrderNumCoroutine:" + Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.OrderUrl);
		using (WWW www = new WWW(url_1))     
		{
			// Suspends until the request completes; the WWW is disposed when the using block ends.
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				if(!string.IsNullOrEmpty(www.text))
				{
					D.Log("RequestOrderNum:" + www.text);
					JsonData respond = JsonMapper.ToObject(www.text);
					int rtcode = (int)respond["rtcode"];
					if (0 == rtcode && Singleton<RechargeAction>.Instance.ResponseOrderNumber != null)
					{
                        string _orderNum = (string)respond["orderNum"];
                        string seriaNum = (string)respond["serialNum"];
                        Debug.Log("_orderNum" + _orderNum);
                        Debug.Log("seriaNum" + seriaNum);
						Singleton<RechargeAction>.Instance.ResponseOrderNumber(_orderNum, seriaNum, data);
						
					}
                    else if (0 != rtcode)
                    {
                        Loading.DismissSimple();
                        Toast.MakeText("获取订单失败");
                    }
				}
				else
				{
					Loading.DismissSimple();
					Toast.MakeText("获取订单失败");
				}
			}
			else
			{
				// Network errors, empty bodies and non-zero rtcode all end the same way: loading
				// is dismissed and a failure toast is shown.
				D.LogError("===www.error====={0}" , www.error);
				Loading.DismissSimple();
				Toast.MakeText("获取订单失败");
			}
		}
    }

}
