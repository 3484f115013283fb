/*
 * Runs a pop-up for gifting a membership card to a friend, along with the handler for the
 * membership module's server replies. createGiveGiftWindow builds the pop-up, and Awake plays its
 * show tween. The friend arrives through the friend-picker callback and the card tier through two
 * button events; onGiveGiftSureIndid then validates the message, falls back to a generated
 * thank-you text, filters it and sends a present request. The recipient id, name and message live
 * in static fields, so every window instance shares them. MembershipCardReceiver decodes the
 * membership replies and pushes them into MembershipCardData, and into MembershipCard and
 * MembershipCardShop when their instances exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class MembershipCardGife : MonoBehaviour {
	#region Instance field
	#region private
	/// <summary>
	/// Resource path handed to ResourcesManager.CreatBase when the window is created.
	/// </summary>
	private static string strPath = "UIPrefabs/MembershipCard/MembershipCardGife";
	/// <summary>
	/// Card display names picked by tier: entry 0 for the normal card and entry 1 for any other
	/// tier, inserted into the default thank-you message.
	/// </summary>
	private string[] GifeName = {"会员", "高级会员"};
	/// <summary>
	/// Set by the two Choose events and defaults to the normal card; it is cast to int both for the
	/// request's memId and for the VIPPrice index that gives the price.
	/// </summary>
	private ID_MEMBERSHIP_CARD _lookAtType = ID_MEMBERSHIP_CARD.MembershipCard;
	/// <summary>
	/// Static, so it is shared by every window and keeps its value after a window is destroyed; -1
	/// stands for no recipient.
	/// </summary>
	private static int toPlayerId = -1;
	private static string strToPlayerName = string.Empty;
	
	private UILabel labelGiveTo;
	private UILabel labelGiveWords;

	/// <summary>
	/// Holds the first window that woke; Awake only assigns it while it is still null.
	/// </summary>
	private static MembershipCardGife instance=null;
	/// <summary>
	/// Path prefix under this object from which every child lookup in Awake starts.
	/// </summary>
	private string sContent = "RootTween/Content";

	private UIPlayTween showTween;
	private UIPlayTween hideTween;

	/// <summary>
	/// Largest message length, in UTF-16 chars, that checkMsgLength accepts.
	/// </summary>
	private const int STR_LENGHTH = 30;

	private int nFriendId = -1;
	private int _nCurShopItemIndex = 0;

	/// <summary>
	/// Only set by createGiveGiftWindow when it gets a non-null parent, and read by
	/// SetBuyBoxVisible to find the purchase box next to this window.
	/// </summary>
	private static Transform transParent;
	/// <summary>
	/// Friend chosen through the picker; while it is null, the send path stops with a toast.
	/// </summary>
	private FriendVO friendVo;
	private static string toGiveWords;


	#endregion
	#endregion

	/// <summary>
	/// get handling player id
	/// </summary>
	/// <value>To player identifier.</value>
	public int ToPlayerId{
		get{
			return toPlayerId;
		}
		set{
			toPlayerId =value;
		}
	}

	public string ToPlayerName{
		get{
			return strToPlayerName;
		}
		set{
			strToPlayerName = value;
		}
	}

	public string ToGiveWords{
		get{return toGiveWords;}
		set{toGiveWords = value;}
	}

	public static MembershipCardGife Instance{

		get{
			return instance;
		}
	}
	#region API
	void Awake()
	{
		// The labels are resolved first so SelectFriendCallBack and the send path can write to
		// them.
		string strLabel = sContent+"/GameObjectTopic/LabelTopic";
		labelGiveTo = transform.Find(strLabel).GetComponent<UILabel>();

		string strContent = sContent+"/GameObjectConent/LabelContent";
		labelGiveWords = transform.Find(strContent).GetComponent<UILabel>();

		if(instance==null){
			instance = this;
		}

		UIInput UInput = transform.Find(sContent+"/GameObjectConent").GetComponent<UIInput>();
		// The placeholder uses the same text key that onGiveGiftSureIndid compares against to
		// detect an untouched message.
		UInput.defaultText = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_RootTween_Content_GameObjectConent_LabelContent");

		var arrPlayTween = GetComponents<UIPlayTween>();
		// The prefab must carry exactly two UIPlayTween components, with tweenGroup 1 marking show
		// and 2 marking hide; if the first has group 2, show is the second and hide the first. Any
		// other count logs an error and returns before the show tween plays, leaving both fields
		// null.
		if (arrPlayTween.Length == 2)
		{
			showTween = (arrPlayTween[0].tweenGroup == 1) ? arrPlayTween[0] : arrPlayTween[1];
			hideTween = (arrPlayTween[0].tweenGroup == 2) ? arrPlayTween[0] : arrPlayTween[1];
		}
		else
		{
			D.LogError("Please check UIPlayTween number!");
			return;
		}

		// play popup effect
		if (showTween)
		{
			showTween.Play(true);
		}
	}
	
	/// <summary>
	/// event
	/// choose member card
	/// </summary>
	public void ChooseMembershipCard() 
	{
		_lookAtType = ID_MEMBERSHIP_CARD.MembershipCard;
	}
	
	/// <summary>
	/// event
	/// choose advanced card
	/// </summary>
	public void ChooseAdvancedMembershipCard() 
	{
		_lookAtType = ID_MEMBERSHIP_CARD.AdvancedMembershipCard;
	}

	/// <summary>
	/// Result handler for the friend window opened by onSelectFriend; it stores the friend for the
	/// send step and shows the name in the topic label. A null friend is logged and ignored, which
	/// keeps any earlier choice.
	/// </summary>
	public void SelectFriendCallBack(FriendVO friendVo)
	{
		if (friendVo == null)
		{
			D.LogError("SelectFriendCallBack: friendVo param is null");
			return;
		}

		this.friendVo = friendVo;

		if (null != labelGiveTo)
		{
			labelGiveTo.text = friendVo.name;
		}
	}

	/// <summary>
	/// Returns false only when the text is longer than STR_LENGHTH; null and empty pass. For
	/// example, 31 chars fail and 30 pass, and a character outside the basic plane counts as two
	/// since Length counts UTF-16 units.
	/// </summary>
	private bool checkMsgLength(string strWords)
	{
		bool bRet = true;
		
		if(null == strWords)
		{
			return bRet;
		}
		
		if(strWords.Length>STR_LENGHTH)
		{
			bRet = false;
		}
		else
		{
			bRet = true;
		}
		
		return bRet;
    }

	/// <summary>
    /// 获取字符串真实长度(中文/英文/标点/其它文字) 
    /// </summary>
    /// <param name="input">输入字符串</param>
    /// <returns>返回真实长度</returns>
    private int GetStringLenght(string input)
    {
        int len = 0;
        int code = 0;
        bool isZh = false;

        int start = System.Convert.ToInt32("4e00", 16);  // 汉字编码起点
        int end = System.Convert.ToInt32("9fff", 16);      // 汉字编码终点

        if (input != null)
        {
            for (int i = 0; i < input.Length; i++)
            {
                code = char.IsSurrogatePair(input, i) ? char.ConvertToUtf32(input, i++) : input[i];//获取字符UNICODE值
                if (code >= start && code <= end)
                    isZh = true;// 如果在汉字UNICODE起点和终点之间，就是汉字
                else
                    isZh = false;

                if (isZh)
                    len += 2;
                else
                    len++; // 其他字符长度为1
            }
        }

        return len;
    }

	/// <summary>
	/// event
	/// receive give gift done
	/// </summary>
	void onReceiveSendGiftDone()
	{
		// Removes itself from the event before hiding, so one subscription handles one reply.
		ShoppingMallAction.Instance.onReceiveSendGiftDone -= onReceiveSendGiftDone;

		this.gameObject.SetActive(false);
	}

	public void SetVisible(bool bVisible)
	{
		this.gameObject.SetActive(bVisible);
	}

	/// <summary>
	/// Stores the delegate in the callback field and opens the friend window with it; the chosen
	/// friend comes back through SelectFriendCallBack.
	/// </summary>
	public void onSelectFriend()
	{
		callback = SelectFriendCallBack;
		SceneFriend.createSimpleFriendWindow(callback, true);
	}

	private System.Action<FriendVO> callback;

	/// <summary>
	/// Closes without the hide tween, because onTweenHideFinish destroys the object directly.
	/// </summary>
	public void onClose()
	{
		onTweenHideFinish();
	}

	void onTweenHideFinish()
	{
		Destroy(gameObject);
		// Destroy takes effect at the end of the frame, so this reset still runs.
		nFriendId = -1;
	}

	
	/// <summary>
	/// Finds the purchase box by its clone name under the parent stored in transParent and shows or
	/// hides it, so it relies on createGiveGiftWindow having received a parent.
	/// </summary>
	public void SetBuyBoxVisible(bool bVisible)
	{
		string friendName = "MsgBoxPuchaseCarAndDressUp(Clone)";

		MsgBoxPuchaseCarAndDressUp buyItemBoxCtrl = transParent.Find(friendName).GetComponent<MsgBoxPuchaseCarAndDressUp>();

		if (buyItemBoxCtrl)
		{
			buyItemBoxCtrl.SetVisable(bVisible);
		}
	}

	
	/// <summary>
	/// event
	/// click button of buy sure,
	/// check visible to friend and if it has money,
	/// if sure, send to server
	/// </summary>
    public void onGiveGiftSure() 
    {	
		onGiveGiftSureIndid();
	}

	public void onGiveGiftSureIndid() 
	{	
		// Checks run in order, and any failure shows a toast and returns without sending: a friend
		// is chosen, the friend id is not -1, and the message length is accepted. The static
		// recipient id and name are filled before the filter step, so they keep these values even
		// if that step aborts.
		string strInput = labelGiveWords.text;

		if (null == friendVo)
		{
			string strText = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_onGiveGiftSure_selectFriend");
			Toast.MakeText(strText, 2f, ToastMark.correct);
			return;
		}

		ToPlayerId = friendVo.id;
		if (toPlayerId == -1)
		{
			string strText = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_onGiveGiftSure_selectFriend");
			Toast.MakeText(strText, 2f, ToastMark.correct);
			return;
		}

		if (!checkMsgLength(strInput))
		{
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("GiftInputTooLong"), 2f, ToastMark.correct);
			return;
		}
		
		// The sender's name, used twice in the default message.
		string str = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerName;
		ToGiveWords = strInput;

		ToPlayerName = friendVo.name;
		
		
		// An empty message, or one still equal to the placeholder, is replaced by a formatted
		// thank-you text built from the sender name, the tier's card name and the sender name
		// again.
		if (string.IsNullOrEmpty(ToGiveWords)
			|| ToGiveWords == Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_RootTween_Content_GameObjectConent_LabelContent"))
		{
			toGiveWords = string.Empty;
			// if not to set words then to defaut content

			string gifeName;
			if (_lookAtType == ID_MEMBERSHIP_CARD.MembershipCard)
			{
				gifeName = GifeName[0];
			}
			else
			{
				gifeName = GifeName[1];
			}

			string strText = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_onGiveGiftSure_thankswords");
			string strWords = string.Format(strText, str, gifeName, str);
			
			ToGiveWords=strWords;
		}

		string strOldWords = ToGiveWords;
		
		// DeleteIllegal returns the filtered text, and any difference means disallowed content:
		// the filtered text goes back into the input and the send is aborted so the player can
		// submit again.
		string strNewWords = Singleton<GlobalManager>.Instance.DeleteIllegal(ToGiveWords);

		if(strNewWords!=strOldWords)
		{
			labelGiveWords.text = strNewWords;
			
			Toast.MakeKeyText(Singleton<UIText>.Instance.GetTextValue("你输入的赠言含有非法字符,请重新输入!"));

			return;
		}

		// Request body: the recipient id, the tier as int and the final message.
		NetModule.NetPacket tempPkg=new NetModule.NetPacket();
		tempPkg.SetField("toPlayerId", ToPlayerId);
		tempPkg.SetField("memId", (int)_lookAtType);
		tempPkg.SetField("words", ToGiveWords);
		
		// The same send is wrapped in an action passed to HasEnoughMoney, priced at the tier's
		// discount_price in cash coupons; when the check returns true, the packet is sent right
		// here.
		System.Action action = () => {
			NetManager.Instance.GSend(tempPkg, Protocol.MAIN_Membership, Protocol.MS_RequestPresentMem);
		};
		
		if (UtilsEx.HasEnoughMoney(MoneyType.CASHCOUPON, MembershipCard.Instance.VIPPrice[(int)_lookAtType].discount_price, true, action))
		{
			NetManager.Instance.GSend(tempPkg, Protocol.MAIN_Membership, Protocol.MS_RequestPresentMem);
		}

		// play hide effect before close
		if (hideTween)
		{
			// The hide runs after the request whatever the money check returned. On completion it
			// hides the window, clears both tweens' onAllFinished handlers and destroys the object
			// at once. If Awake found no hide tween, the window stays open.
			hideTween.onAllFinished = () =>
			{
				SetVisible(false);

				// dispose events
				if (hideTween)
				{
					hideTween.onAllFinished = null;
					hideTween = null;
				}

				if (showTween)
				{
					showTween.onAllFinished = null;
					showTween = null;
				}
				
				UnityEngine.Object.DestroyImmediate(gameObject);
			};
			hideTween.Play(true);
		}
	}
	
	/// <summary>
	/// cs help to generate the give gift window
	/// </summary>
	public static void createGiveGiftWindow(Transform parent, int nIndex = 0)
	{
		// Builds the prefab through ResourcesManager; in its callback the instance is parented
		// when a parent is given, reset to unit scale and placed at z -10.
		if (parent)
		{
			transParent = parent;
		}
		
		Singleton<ResourcesManager>.Instance.CreatBase(strPath,
			(bg,extra) =>
			{
				if (parent)
				{
					bg.BaseObjectInstance.transform.parent = parent;
				}
				bg.BaseObjectInstance.transform.localScale = Vector3.one;
				bg.BaseObjectInstance.transform.localPosition = new Vector3(0, 0, -10);
			},
			null
			);
	}
	#endregion
}

/// <summary>
/// Handles every reply whose main protocol is MAIN_Membership and returns true for all of them; any
/// other main protocol returns false.
/// </summary>
public class MembershipCardReceiver : IModuleReceive
{
	#region IModuleReceive implementation
	public bool Process (NetModule.NetPacket pack)
	{
		int main = pack.protocolMain;
		int sub = pack.protocolSub;
		if (main == Protocol.MAIN_Membership)
		{
			// Current-state reply: stores both card times and the trial flag, then passes the
			// remaining time for the tier that checkMembershipCardType reports to the membership
			// window if one exists. Last, it updates the player's MembershipLevel from that tier.
			if (sub == Protocol.MS_ResponseCurInfo)
			{
				MembershipCardData.Instance.AdvancedMembershipCardTime = 	pack.GetField<int>("seniorTime");
				MembershipCardData.Instance.MembershipCardTime = 			pack.GetField<int>("normalTime");
				MembershipCardData.Instance.trialFlag = pack.GetField<int>("trialFlag");
				switch (MembershipCardData.Instance.checkMembershipCardType())
				{
				case ID_MEMBERSHIP_CARD.AdvancedMembershipCard:
					if (MembershipCard.Instance != null)
					{
						MembershipCard.Instance.UpdateRemainingTime(
							ID_MEMBERSHIP_CARD.AdvancedMembershipCard,
							MembershipCardData.Instance.GetAdvancedTime());
					}
					break;
				case ID_MEMBERSHIP_CARD.MembershipCard:
					if (MembershipCard.Instance != null)
					{
						MembershipCard.Instance.UpdateRemainingTime(
							ID_MEMBERSHIP_CARD.MembershipCard,
							MembershipCardData.Instance.GetNormalTime());
					}
					break;
				case ID_MEMBERSHIP_CARD.None:
					if (MembershipCard.Instance != null)
					{
						MembershipCard.Instance.UpdateRemainingTime(
							ID_MEMBERSHIP_CARD.None,
							0);
					}
					break;
				}
				Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.MembershipLevel = MembershipCardData.ConvertTo(MembershipCardData.Instance.checkMembershipCardType());
			}
			else if (sub == Protocol.MS_ResponseActiveMem)
			{
				// Activation reply: rtCode 0 runs the window's BuyCallBack and then the same state
				// update as the current-state reply; 1 and 2 dismiss the loading overlay and show
				// a message box, and other codes do nothing.
				int result = pack.GetField<int>("rtCode");
				if (result == 0)
				{
					if(MembershipCard.Instance!=null)
					{
						MembershipCard.Instance.BuyCallBack(); 
					}
					MembershipCardData.Instance.AdvancedMembershipCardTime = 	pack.GetField<int>("seniorTime");
					MembershipCardData.Instance.MembershipCardTime = 			pack.GetField<int>("normalTime");
					MembershipCardData.Instance.trialFlag = pack.GetField<int>("trialFlag");
					switch (MembershipCardData.Instance.checkMembershipCardType())
					{
					case ID_MEMBERSHIP_CARD.AdvancedMembershipCard:
						if (MembershipCard.Instance != null)
						{
							MembershipCard.Instance.UpdateRemainingTime(
								ID_MEMBERSHIP_CARD.AdvancedMembershipCard,
								MembershipCardData.Instance.GetAdvancedTime());
						}
						break;
					case ID_MEMBERSHIP_CARD.MembershipCard:
						if (MembershipCard.Instance != null)
						{
							MembershipCard.Instance.UpdateRemainingTime(
								ID_MEMBERSHIP_CARD.MembershipCard,
								MembershipCardData.Instance.GetNormalTime());
						}
						break;
					case ID_MEMBERSHIP_CARD.None:
						if (MembershipCard.Instance != null)
						{
							MembershipCard.Instance.UpdateRemainingTime(
								ID_MEMBERSHIP_CARD.None,
								0);
						}
						break;
					}
					Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.MembershipLevel = MembershipCardData.ConvertTo(MembershipCardData.Instance.checkMembershipCardType());
				}
				else if (result == 1)
				{
					Loading.DismissSimple();
					
					MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("余额不足"),
					            MsgBoxType.OK_ONLY);
				}
				else if(result == 2)
				{
					Loading.DismissSimple();
					MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("你已经拥有更高级的会员资格"), MsgBoxType.OK_ONLY);
				}
			}
			else if (sub == Protocol.MS_ResponsePresentMem)
			{

				// Reply to the present request sent by onGiveGiftSureIndid; each known rtCode
				// shows a toast, and other codes are ignored.
				int result = pack.GetField<int>("rtCode");
				if (result == 0)
				{
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("赠送成功"), 2f, ToastMark.correct);
				}
				else if (result == 1)
				{
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("余额不足"), 2f, ToastMark.correct);	
				}
				else if(result == 2)
				{
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("对方已经拥有更高级的会员资格"), 2f, ToastMark.correct);
				}
			}
			
			// This check stands outside the chain above, but a packet has a single sub id, so at
			// most one branch runs.
			if(sub == Protocol.MS_ResponseShopList)
			{
				// The loading overlay is dismissed before the shop check, so it closes even when
				// the shop window is gone and the packet has no other effect. Odd lists fill
				// BigList and even lists fill SmallList, each id list paired by index with its
				// bought flags.
				Loading.DismissSimple();
				
				int rtCode = pack.GetField<int>("rtCode");//0是确认请求，2场景内同步请求
				List<int> OddItemList = pack.GetField<List<int>>("oddItemList");
				List<int> EvenItemList = pack.GetField<List<int>>("evenItemList");
				List<int> OddHasBuy = pack.GetField<List<int>>("oddHasBuy");
				List<int> EvenHasBuy = pack.GetField<List<int>>("evenHasBuy");
				bool hasdis = pack.GetField<int>("hasDiscount") == 0 ? false : true;
				if(MembershipCardShop.Instance == null)
				{
					return true;
				}
				MembershipCardShop.Instance.hasDiscount = hasdis;
				
				if(MembershipCardShop.Instance!=null)
				{
					MembershipCardShop.Instance.SetBigList(OddItemList, OddHasBuy);
					MembershipCardShop.Instance.SetSmallList(EvenItemList, EvenHasBuy);
				}

				// curTypes and curValues keep the previous reply's values when this packet omits
				// them.
				List<int> typelist = pack.GetField<List<int>>("curTypes");
				if(null != typelist)
				{
					MembershipCardShop.Instance.curTypes = typelist;
				}
				
				List<int> valuelist = pack.GetField<List<int>>("curValues");
				if(null != valuelist)
				{
					MembershipCardShop.Instance.curValues = valuelist;
				}
				
				int nextTime = pack.GetField<int>("nextTimes");
				MembershipCardShop.Instance.nextTimes = nextTime;
			}
			else if(sub == Protocol.MS_ResponseBuy)
			{
				// On success, the first id in idList is marked as bought, which greys out that row
				// in whichever list contains it.
				int rtCode = pack.GetField<int>("rtCode");
				switch(rtCode)
				{
				case 0:
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Garage_BuyColorSuccess"), 2f, ToastMark.correct);
					
					List<int> templateidlist = pack.GetField<List<int>>("idList");
					MembershipCardShop.Instance.SetEnable(templateidlist[0],1);
					break;
				case 1:
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("GarageScene_RefitPrefab_GoldNotEnough"), 2f, ToastMark.correct);
					break;
				case 2://满了
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Text_Backpack_full"), 2f, ToastMark.correct);
					break;
				}
			}
			else if(sub == Protocol.MS_ResponseFreshItemList)
			{
				Loading.DismissSimple();
				
				// rtCode 0 applies the same update as the shop-list reply, and the break skips it
				// when the shop window does not exist.
				int rtCode = pack.GetField<int>("rtCode");
				switch(rtCode)
				{
				case 0:
					List<int> OddItemList = pack.GetField<List<int>>("oddItemList");
					List<int> EvenItemList = pack.GetField<List<int>>("evenItemList");
					List<int> OddHasBuy = pack.GetField<List<int>>("oddHasBuy");
					List<int> EvenHasBuy = pack.GetField<List<int>>("evenHasBuy");
				bool hasdis = pack.GetField<int>("hasDiscount") == 0 ? false : true;
				if(MembershipCardShop.Instance == null)
				{
					break;
				}
				MembershipCardShop.Instance.hasDiscount = hasdis;
					
					if(MembershipCardShop.Instance!=null)
					{
						MembershipCardShop.Instance.SetBigList(OddItemList, OddHasBuy);
						MembershipCardShop.Instance.SetSmallList(EvenItemList, EvenHasBuy);
					}

				List<int> typelist = pack.GetField<List<int>>("curTypes");
				if(null != typelist)
				{
					MembershipCardShop.Instance.curTypes = typelist;
				}

				List<int> valuelist = pack.GetField<List<int>>("curValues");
				if(null != valuelist)
				{
					MembershipCardShop.Instance.curValues = valuelist;
				}
				
				int nextTime = pack.GetField<int>("nextTimes");
					MembershipCardShop.Instance.nextTimes = nextTime;
					break;
				case 1:
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Text_Backpack_full"), 2f, ToastMark.correct);
					break;
				case 2://次数已满
					Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Maximum_number_of_hits"), 2f, ToastMark.correct);
					break;
				}
			}	
			return true;
		}
		return false;
	}
	
	#endregion
	#region IModuleReceive implementation

	/// <summary>
	/// This receiver stores no actions, so there is nothing to clear.
	/// </summary>
	public void ClearAllAction ()
	{
	}
	#endregion
}
