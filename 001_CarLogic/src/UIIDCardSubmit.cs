/*
 * Modal panel that collects and checks an 18-character ID number before login continues. Show
 * loads the prefab asynchronously, stores the close callback and slides the panel in. Confirming
 * runs a local checksum and sends a valid number through AccountSend; a zero result slides the
 * panel out and reports true, while closing it slides it out and reports false.
 */
using UnityEngine;
using System;

public class UIIdCardSubmit : MonoBehaviour {

	private string _idCard;

	public UISprite SpriteState;
	public UIInput InputIdCard;

	public Transform RootTween;

	private Action<bool> _onClose;//关闭回调

	public static void Show(Transform parent, Action<bool> onClose)
	{
		UtilsEx.LoadPrefabAsyn("ResUIPrefabs/Common/IdCardSubmit", parent, (target) => {
			UIIdCardSubmit idCardSubmit = target.GetComponent<UIIdCardSubmit>();
			idCardSubmit._onClose = onClose;
			idCardSubmit.gameObject.SetActive(true);
			UIHelper.FlyVertical(idCardSubmit.RootTween, -1000, 0, null, 1);
		});
	}

	public void OnEnable()
	{
		SpriteState.gameObject.SetActive(false);
		InputIdCard.value = string.Empty;
	}

	public void OnClickConfirm()
	{
		_idCard = string.Empty;
		SpriteState.gameObject.SetActive(true);
		// The marker shows the result of the local check before anything is sent.
		SpriteState.spriteName = CheckIdCard(InputIdCard.value) ? LoginDefine.ICON_NAME_LEGAL : LoginDefine.ICON_NAME_ILLEGAL;

		if(!CheckIdCard(InputIdCard.value))
		{
			Toast.MakeKeyText("请确认身份证ID是否填写正确");
			return;
		}
		
		_idCard = InputIdCard.value;
		if(!string.IsNullOrEmpty(_idCard))
		{
			AccountSend.SendIDCard(_idCard, (code)=>{

                if (code == 0 && _onClose != null)
                {
                    Toast.MakeKeyText("实名认证成功");
                    UIHelper.FlyVertical(RootTween, 0, -1000, () =>
                    {
                        gameObject.SetActive(false);
                        _onClose(true);
                    }, 1);
                }
				else
				{
				    D.LogError("发送身份证号失败:" + code);
				    Toast.MakeKeyText("请确认身份证ID是否填写正确");
				    SpriteState.spriteName = LoginDefine.ICON_NAME_ILLEGAL;
				}
			});
		}
		else
			Toast.MakeKeyText("请确认身份证ID是否填写正确");
	}

	public void OnClickClose()
	{
		UIHelper.FlyVertical(RootTween, 0, -1000, () =>
		{
			if (_onClose != null)
		    	_onClose(false);
			gameObject.SetActive(false);
		}, 1);
	}

	public void OnSubmit()
	{
	}

	private bool CheckIdCard(string idCard)
	{
		//Verify the length.
		int length = string.IsNullOrEmpty(idCard) ? 0 : idCard.Length;
		// Null and empty input count as length 0 and fail here.
		if(length != 18)
			return false;

		char[] idCardArray = idCard.ToCharArray();
		// The first 17 characters must be digits; each is multiplied by its weight, and the sum
		// modulo 11 indexes charAccordings to give the expected last character. For example, a sum
		// of 145 gives 145 % 11 = 2, so the 18th character must be an uppercase 'X'.
		int[] factors = new int[17]{ 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
		char[] charAccordings = new char[11]{ '1', '0', 'X', '9', '8', '7', '6', '5', '4', '3', '2' };

		int sum = 0;
		for(int i = 0; i < 17; i++)
		{
			int number;
			if(!int.TryParse(idCardArray[i].ToString(), out number))
				return false;

			sum += number * factors[i];
		}
		int rest = sum % 11;
		char charMod = charAccordings[rest];

		return charMod == idCardArray[17];
	}
}
