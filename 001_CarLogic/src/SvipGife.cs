/*
 * Shows a popup for gifting a Svip membership product to a friend. createGiveGiftWindow loads the
 * prefab asynchronously, places it under the parent, and passes in the membership type and the
 * product. Awake finds the labels and tweens, then plays the show tween. onSelectFriend opens the
 * friend picker, and its choice arrives in SelectFriendCallBack, which stores it in friendVo.
 * onGiveGiftSure checks the friend and the words, fills in default thanks words, starts the
 * purchase for the friend, then plays the hide tween and destroys the window; the recipient fields
 * and the parent transform are static and shared by all windows.
 */
using System;
using UnityEngine;
using CarLogic;

public class SvipGife : MonoBehaviour
{
	/// <summary>
	/// These properties are instance accessors over static fields, so every SvipGife reads and
	/// writes the same recipient id, name and words, and a value set by one window is still there
	/// for the next.
	/// </summary>
	public int ToPlayerId {
		get {return toPlayerId;}
		set {toPlayerId = value;}}

	public string ToPlayerName {
		get{ return strToPlayerName;}
		set {strToPlayerName = value;}
	}

	public string ToGiveWords {
		get { return toGiveWords;}
		set {toGiveWords = value;}
	}
	
	private static string strPath = "ResUIPrefabs/HotScene/SvipGife";
	private static int toPlayerId = -1;
	private static string strToPlayerName = string.Empty;
	/// <summary>
	/// Indexed by the integer value of _lookAtType when default thanks words are built, so that
	/// value has to lie between 0 and 2.
	/// </summary>
	string[] GifeName = new string[]{"月费王爵","季费王爵","年费王爵"};
	
	private UILabel labelGiveTo;
	private UILabel labelGiveWords;
	
	private static SvipGife instance = null;
	
	private UIPlayTween showTween;
	private UIPlayTween hideTween;
	
	public UISprite type;
	
	private Svip_TYPE _lookAtType;
	private ProductData _lookProductData;

	/// <summary>
	/// Maximum number of UTF-16 chars allowed in the gift words; checkMsgLength stops the gift when
	/// the input is longer.
	/// </summary>
	const int STR_LENGHTH = 30;
	private int _nCurShopItemIndex;

	string sContent = "RootTween/Content";
	/// <summary>
	/// Assigned only when createGiveGiftWindow gets a non-null parent, so it keeps the last
	/// non-null parent; SetBuyBoxVisible searches under it.
	/// </summary>
	static Transform transParent;
	
	int nFriendId = -1;
	FriendVO friendVo = null;
	static string toGiveWords = null;	//赠言

	System.Action<FriendVO> callback = null;

	public static SvipGife Instance {
		get { return instance;}
	}
	void Awake()
	{
		string labelGiveToPath = sContent + "/GameObjectTopic/LabelTopic";
		labelGiveTo = transform.Find(labelGiveToPath).GetComponent<UILabel>();
		string labelGiveWordsPath = sContent + "/GameObjectConent/LabelContent";
		labelGiveWords = transform.Find(labelGiveWordsPath).GetComponent<UILabel>();
		
		// Only the first SvipGife to wake is stored; later ones leave the existing instance in
		// place.
		if(null == instance) {
			instance = this;
		}

		//Label default Text.
		UIInput inputWords = transform.Find(sContent + "/GameObjectConent").GetComponent<UIInput>();
		inputWords.defaultText = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_RootTween_Content_GameObjectConent_LabelContent");
		
		UIPlayTween[] playTweenGroup = GetComponents<UIPlayTween>();
		// Exactly two UIPlayTween components are expected: tweenGroup 1 is the show tween and
		// group 2 the hide tween, and each falls back to the second component when the first does
		// not match. Any other count logs and returns before the show tween plays.
		if(playTweenGroup.Length == 2){
			showTween = playTweenGroup[0].tweenGroup == 1 ? playTweenGroup[0] : playTweenGroup[1];
			hideTween = playTweenGroup[0].tweenGroup == 2 ? playTweenGroup[0] : playTweenGroup[1];
		}
		else{
			D.LogError("Please check UIPlayTween number!");
			return;
		}
		
		if(showTween)
		{
			showTween.Play(true);
		}
	}
	public void SelectFriendCallBack(FriendVO friendVo)
	{
		if(friendVo == null){
			D.LogError("SelectFriendCallBack: friendVo param is null");
			return;
		}
		
		this.friendVo = friendVo;
		if(null != labelGiveTo)
			labelGiveTo.text = friendVo.name;
	}
	private bool checkMsgLength(string strWords)
	{
		bool bRet = true;
		// Null is accepted; only strings longer than STR_LENGHTH fail, e.g. 31 characters returns
		// false and 30 returns true.
		if(strWords == null)
			return bRet;
		    
		if(strWords.Length > STR_LENGHTH){
			bRet = false;//提示内容过长
		}else{
			bRet = true;
		}
		return bRet;
	}
	private int GetStringLenght(string input)
	{
		int outPut = 0;
		int chartCodeVal = 0;
		bool bCheck = false;

		// A surrogate pair is read as one character, and its second half is skipped.
		long dCodeStart = Convert.ToInt32("4e00", 16);
		long dCodeFinish = Convert.ToInt32("9fff", 16);

		if(input != null){
			for(int i = 0; i < input.Length; i++){
				chartCodeVal = Char.IsSurrogatePair(input, i) ? Char.ConvertToUtf32(input, i++) : input[i];
				if(chartCodeVal >= dCodeStart && chartCodeVal <= dCodeFinish){
					bCheck = true;
				}else{
					bCheck = false;
				}

				if(bCheck){
					outPut += 2;
				}else{
					outPut += 1;
				}
			}
		}

		return outPut;
	}
	void onReceiveSendGiftDone()
	{
		// Unsubscribes itself first, so each subscription fires once before the window is hidden.
		ShoppingMallAction.Instance.onReceiveSendGiftDone -= onReceiveSendGiftDone;
		
		transform.gameObject.SetActive(false);
	}

	public void SetVisible(bool bVisible)
	{
		transform.gameObject.SetActive(bVisible);
	}
	public void onSelectFriend()
	{
		// The delegate is handed to the friend picker, which later calls SelectFriendCallBack with
		// the chosen friend.
		callback = SelectFriendCallBack;
		SceneFriend.createSimpleFriendWindow(callback, true);
	}
	public void onClose()
	{
		onTweenHideFinish();
	}
	void onTweenHideFinish()
	{
		GameObject.Destroy(gameObject);
		
		// Destroy is deferred to the end of the frame, so this reset still runs on the live
		// object.
		nFriendId = -1;
	}
	public void SetBuyBoxVisible(bool bVisible)
	{
		string name = "MsgBoxPuchaseCarAndDressUp(Clone)";
		// Looks up the purchase box under transParent by the name Unity gives an instantiated
		// clone.
		MsgBoxPuchaseCarAndDressUp msgBox = transParent.Find(name).GetComponent<MsgBoxPuchaseCarAndDressUp>();
		if(msgBox)
		{
			msgBox.SetVisable(bVisible);
		}
	}
	public void onGiveGiftSure()
	{
		onGiveGiftSureIndid();
	}
	public void UpDateType()
	{
		string name=string.Empty;
		// An unmatched type leaves the sprite name empty.
		switch(_lookAtType)
		{
			case Svip_TYPE.MONTH:
				name="Svip_huiyuanxiaokuai_Background_Normal1";
				break;
			case Svip_TYPE.SEASON:
				name="Svip_huiyuanxiaokuai_Background_Normal2";
				break;
			case Svip_TYPE.YEAR:
				name="Svip_huiyuanxiaokuai_Background_Normal3";
				break;
		}
		type.spriteName=name;
	}
	
	public void onGiveGiftSureIndid()
	{
		//赠言
		string StrWords = labelGiveWords.text;
		
		// Checks run in order: a friend must be chosen, its id must not be -1, and the words must
		// fit STR_LENGHTH. Each failure shows a toast and returns before any purchase.
		if(friendVo == null){
			string strMsg = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_onGiveGiftSure_selectFriend");//请选择好友!
			Toast.MakeText(strMsg, 2f, ToastMark.correct);
			return;
		}
		
		ToPlayerId = friendVo.id;
		if(toPlayerId == -1){
			string strMsg = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_onGiveGiftSure_selectFriend");//请选择好友!
			Toast.MakeText(strMsg, 2f, ToastMark.correct);
			return;
		}

		if(!checkMsgLength(StrWords)){
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("GiftInputTooLong"), 2f, ToastMark.correct);
			return;
		}
		
		string PlayerName = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerName;
		
		ToGiveWords=StrWords;
		ToPlayerName=friendVo.name;
		// Empty words, or words still equal to the placeholder set in Awake, are replaced by a
		// thanks template, with the player name as {0} and {2} and the tier name as {1}.
		if(string.IsNullOrEmpty(ToGiveWords) || ToGiveWords == Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_RootTween_Content_GameObjectConent_LabelContent"))
		{
			ToGiveWords = string.Empty;
			
			string toName = GifeName[(int)_lookAtType];
			string strWordsTemplate = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_onGiveGiftSure_thankswords");
			string strWords = string.Format(strWordsTemplate, PlayerName, toName, PlayerName);
			ToGiveWords = strWords;
		}
		
		string strDelIllegalText = Singleton<GlobalManager>.Instance.DeleteIllegal(ToGiveWords);
		// When filtering changed anything, the filtered text is written back to the label and the
		// gift stops, so the player must confirm again.
		if(strDelIllegalText != ToGiveWords){
			labelGiveWords.text = strDelIllegalText;
			Toast.MakeKeyText(Singleton<UIText>.Instance.GetTextValue("你输入的赠言含有非法字符,请重新输入!"));
			return;
		}
		
		RechargeWindowLogic.Instance.PurchaseDiamondProduct(_lookProductData,ToPlayerId, friendVo.serverid, 0, 0);
		
		if(hideTween)
		{
			// Once the hide tween ends, the window is hidden, both tween callbacks are cleared and
			// the object is destroyed at once; with no hide tween the window stays open after the
			// purchase call.
			hideTween.onAllFinished = ()=>
			{
				SetVisible(false);
				
				if(hideTween)
				{
					hideTween.onAllFinished = null;
					hideTween=null;
				}
				if(showTween)
				{
					showTween.onAllFinished = null;
					showTween = null;
				}
				GameObject.DestroyImmediate(gameObject);
				return;
			};
			hideTween.Play(true);
		}
	}
	public static void createGiveGiftWindow(Transform parent,Svip_TYPE svipType, ProductData lookAtProductData)
	{
		if(parent)
		{
			transParent = parent;
		}
		
		UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(strPath, delegate(GameObject obj, object extra) {
			GameObject go=GameObject.Instantiate(obj) as GameObject;
			if(parent)
			{
				go.transform.parent = parent;
			}
			// Instantiate runs Awake before these fields are set, so the show tween starts first
			// and UpDateType then picks the sprite for the given type.
			go.GetComponent<SvipGife>()._lookAtType=svipType;
			go.GetComponent<SvipGife>()._lookProductData=lookAtProductData;
			go.transform.localScale=Vector3.one;
			go.transform.localPosition=new Vector3(0,0,-10);
			go.GetComponent<SvipGife>().UpDateType();
			return;
		});
	}
}
