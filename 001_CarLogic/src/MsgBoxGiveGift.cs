/*
 * Shows a popup for giving a bought item to a friend. A static factory loads the prefab
 * asynchronously, sets the mode, callback and item names, and hooks scene changes so the popup
 * closes when the scene switches. The player picks a friend through a friend window, then
 * confirms; the confirm logic runs only after the hide tween finishes. It checks the friend and
 * the message, filling in a default thank-you text if needed, and replays the show tween on any
 * failure. On success it either starts the shop purchase as a gift or invokes the caller's
 * callback, then destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MsgBoxGiveGift : MonoBehaviour
{
    private UILabel labelGiveTo;
    private UILabel labelGiveWords;
    /// <summary>
    /// Prefab path that both factory overloads pass to the asynchronous loader.
    /// </summary>
    private static string strPath = "ResUIPrefabs/ShopScene/MsgBoxGiveGift";
    private int nFriendId = -1;
    /// <summary>
    /// Root path prefix that Awake uses to find the topic label, the content label and the input
    /// field.
    /// </summary>
    private string sContent = "RootTween/Content";

    /// <summary>
    /// Awake assigns this only while it is empty, so it keeps the first dialog that woke.
    /// </summary>
    private static MsgBoxGiveGift instance;

    #region Tween animation
    /// <summary>
    /// Awake picks these by tweenGroup, with group 1 used to show and group 2 used to hide.
    /// </summary>
    private UIPlayTween showTween;
    private UIPlayTween hideTween;
    #endregion

    //以下有关赠礼的代码
    private MallItemVo _curMallVo;//现在玩家赋值的MallItemVo
    /// <summary>
    /// Limit in weighted units: a CJK character counts 2 and anything else counts 1, so 30 allows
    /// 15 CJK characters or 30 Latin ones.
    /// </summary>
    private const int STR_LENGHTH = 30;//String length limit
    private int _nCurShopItemIndex;
    /// <summary>
    /// Chooses the confirm path: false goes through ShoppingMallControl, true goes through CallBack
    /// and itemNameList. Each factory overload sets it.
    /// </summary>
    private bool isDebrisShop = false;

    /// <summary>
    /// The recipient fields are static, so the values outlive the destroyed dialog and are shared
    /// by every instance; the properties below only forward to them.
    /// </summary>
    private static int toPlayerId = -1;
    private static int toPlayerServerId = -1;
    private static string strToPlayerName = string.Empty;
    /// <summary>
    /// Parent from the latest factory call whose parent was non-null; SetBuyBoxVisible searches
    /// under it.
    /// </summary>
    private static Transform transParent;

    private FriendVO friendVo;
    /// <summary>
    /// Runs on confirm in debris mode instead of the shop purchase.
    /// </summary>
    private Action CallBack;
    /// <summary>
    /// Item text used to build the default thank-you words in debris mode.
    /// </summary>
    private string itemNameList;
    private Action<FriendVO> callback;

    public int ToPlayerId
    {
        get { return toPlayerId; }
        set { toPlayerId = value; }
    }
    public int ToPlayerServerId
    {
        get { return toPlayerServerId; }
        set { toPlayerServerId = value; }
    }
    public string ToPlayerName
    {
        get { return strToPlayerName; }
        set { strToPlayerName = value; }
    }

    private static string toGiveWords;
    public string ToGiveWords
    {
        get { return toGiveWords; }
        set { toGiveWords = value; }
    }

    public static MsgBoxGiveGift Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        string strPathToLabel = sContent + "/GameObjectTopic/LabelTopic";
        labelGiveTo = transform.Find(strPathToLabel).GetComponent<UILabel>();
        string strWords = sContent + "/GameObjectConent/LabelContent";
        //增加默认赠言的代码
        labelGiveWords = this.transform.Find(strWords).GetComponent<UILabel>();

        if (instance == null)
        {
            instance = this;
        }

        string tipUIInput = sContent + "/GameObjectConent";
        UIInput uiinput = transform.Find(tipUIInput).GetComponent<UIInput>();
        uiinput.defaultText = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_RootTween_Content_GameObjectConent_LabelContent");

        #region Tween animation
        UIPlayTween[] tweens = GetComponents<UIPlayTween>();
        // Exactly two UIPlayTween components are expected. Otherwise it logs an error and returns
        // without playing the show tween. If tweens[0] has group 1, show is tweens[0]; hide is
        // then tweens[1] unless tweens[0] also has group 2.
        if (tweens.Length == 2)
        {
            showTween = (tweens[0].tweenGroup == 1) ? tweens[0] : tweens[1];
            hideTween = (tweens[0].tweenGroup == 2) ? tweens[0] : tweens[1];
        }
        else
        {
            D.LogError("Please check UIPlayTween number!");
            return;
        }
        if (showTween)
        {
            showTween.Play(true);
        }
        #endregion
    }

    /// <summary>
    /// A null friend is logged and ignored, so the earlier selection stays in place.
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

    #region//检查字符长度的方法checkMsgLength
    /**
     * detail：检查字符长度的方法checkMsgLength
     */
    private bool checkMsgLength(string strWords)
    {
        bool isWithinLimit = true;
        if (strWords == null)
        {
            return isWithinLimit;
        }
        // A string of 15 or fewer UTF-16 units always passes, since each unit weighs at most 2 (15
        // × 2 = 30). A null string also passes. For example, 16 CJK characters weigh 32 and are
        // rejected, while 20 Latin letters weigh 20 and pass.
        if (strWords.Length > 15)
        {
            int strLength = GetStringLenght(strWords);
            if (strLength > STR_LENGHTH)
            {
                isWithinLimit = false;
            }
        }
        else
        {
            isWithinLimit = true;
        }
        return isWithinLimit;
    }

    /// <summary>
    /// Sums weights by code point. A surrogate pair is merged into one value and its second unit is
    /// skipped; being above the CJK range, it adds 1.
    /// </summary>
    private int GetStringLenght(string input)
    {
        int total = 0;
        int bVal = 0;
        bool bChinese = false;
        int cjkFirst = System.Convert.ToInt32("4e00", 16);
        int cjkLast = System.Convert.ToInt32("9fff", 16);
        if (input != null)
        {
            for (int i = 0; i < input.Length; i++)
            {
                //获取utf32值。
                bVal = char.IsSurrogatePair(input, i) ? char.ConvertToUtf32(input, i) : input[i];
                if (char.IsSurrogatePair(input, i)) i++;
                //判断是否是汉字。
                if (bVal >= cjkFirst && bVal <= cjkLast)
                {
                    bChinese = true;
                }
                else
                {
                    bChinese = false;
                }
                //加值。
                if (bChinese == true)
                {
                    total += 2;
                }
                else
                {
                    total += 1;
                }
            }
        }
        return total;
    }


    /// <summary>
    /// Removes itself from the event before hiding the dialog, so each subscription fires only
    /// once.
    /// </summary>
    private void onReceiveSendGiftDone()
    {
        ShoppingMallAction.Instance.onReceiveSendGiftDone -= onReceiveSendGiftDone;
        gameObject.transform.gameObject.SetActive(false);
    }

    public void SetVisible(bool bVisible)
    {
        gameObject.transform.gameObject.SetActive(bVisible);
    }

    public void onSelectFriend()
    {
        {
            // Stored in a field and handed to the friend window, which reports the chosen friend
            // back through SelectFriendCallBack.
            callback = SelectFriendCallBack;
            SceneFriend.createSimpleFriendWindow(callback,true);
        }
    }
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void onClose()
    {
        // With a hide tween, destruction waits for the tween to finish; without one, it happens at
        // once. RemoveShowed also routes scene changes through here.
        if (hideTween)
        {
            hideTween.onAllFinished = onTweenHideFinish;
            hideTween.Play(true);
        }
        else
        {
            onTweenHideFinish();
        }
    }

    /// <summary>
    /// In shop mode this also clears ShoppingMallControl's IsGiveGift flag. The confirm path
    /// destroys the dialog itself and does not pass through here.
    /// </summary>
    void onTweenHideFinish()
    {
        Destroy(gameObject);
        if (!isDebrisShop)
        {
            ShoppingMallControl.Instance.IsGiveGift = false;
        }
        nFriendId = -1;
    }

    /// <summary>
    /// 设置购买界面消失
    /// </summary>
    /// <param name="bVisible"></param>
    public void SetBuyBoxVisible(bool bVisible)
    {
        string strName = "MsgBoxPuchaseCarAndDressUp(Clone)";
        // Needs transParent to have been set by a factory call and needs a child with exactly this
        // clone name under it.
        MsgBoxPuchaseCarAndDressUp puchaseBox = transParent.Find(strName).GetComponent<MsgBoxPuchaseCarAndDressUp>();
        if (puchaseBox)
        {
            puchaseBox.SetVisable(bVisible);
        }
    }
    /// <summary>
    /// 确定按钮回调函数
    /// </summary>
    public void onGiveGiftSure()
    {
        // The dialog hides first and validation runs afterwards, which is why each failed check
        // replays the show tween.
        if (hideTween)
        {
            hideTween.onAllFinished = onGiveGiftSureIndid;
            hideTween.Play(true);
        }
        else
        {
            onGiveGiftSureIndid();
        }

    }

    public void onGiveGiftSureIndid()
    {
        // The message is read before any check so that the illegal-word filter can write a cleaned
        // version back into the same label.
        string strWords = labelGiveWords.text;//大胆要求，一次带着赠言送出去
        if (friendVo == null)
        {
            string text = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_onGiveGiftSure_selectFriend");
            Toast.MakeText(text,2f,ToastMark.correct);
            if (showTween) showTween.Play(true);
            return;
        }

        // The recipient id and server id go into the static fields before the later checks, so
        // they stay set even when a check fails.
        ToPlayerId = friendVo.id;
        ToPlayerServerId = friendVo.serverid;
        if (toPlayerId == -1)
        {
            string text = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_onGiveGiftSure_selectFriend");
            Toast.MakeText(text, 2f, ToastMark.correct);
            if (showTween) showTween.Play(true);
            return;
        }//检查是否选取好友

        if (!checkMsgLength(strWords))
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("GiftInputTooLong"), 2f, ToastMark.correct);
            if (showTween) showTween.Play(true);
            return;

        }//检查字符串长度

        // In shop mode this is either the single selected item or the shop's own _listToBuy list
        // object itself. In debris mode it stays empty.
        List<MallItemVo> mallList = new List<MallItemVo>();
        if (!isDebrisShop)
        {
            if (ShoppingMallControl.Instance._MallTableControl.CurMallItemVo != null)
            {
                mallList.Add(ShoppingMallControl.Instance._MallTableControl.CurMallItemVo);
            }
            else
            {
                mallList = ShoppingMallControl.Instance._listToBuy;
                
            }
        }

        string playerName = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerName;
        ToGiveWords = strWords;
        ToPlayerName = friendVo.name;
        // An empty message, or one equal to the input's default text, is replaced with the
        // localized thank-you template. That template is formatted as (player name, item names,
        // player name), and each item name is followed by a comma, e.g. "A,B,".
        if (string.IsNullOrEmpty(ToGiveWords) || ToGiveWords == Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_RootTween_Content_GameObjectConent_LabelContent"))
        {
            toGiveWords = string.Empty;
            string strItemNames = string.Empty;
            if (!isDebrisShop)
            {
                foreach (MallItemVo itemVo in mallList)
                {
                    strItemNames = strItemNames + itemVo.Template_itemName + ",";
                }
                
            }
            else
            {
                strItemNames += itemNameList;
            }

            string temp = Singleton<UIText>.Instance.GetTextValue("MsgBoxGiveGift_onGiveGiftSure_thankswords");
            string text = string.Format(temp, playerName, strItemNames, playerName);
            ToGiveWords = text;
        }
        // If filtering changed the message, the cleaned text is shown, the player is asked to
        // re-enter, and the dialog reopens.
        string cont = Singleton<GlobalManager>.Instance.DeleteIllegal(ToGiveWords);
        if (cont != ToGiveWords)
        {
            labelGiveWords.text = cont;
            Toast.MakeKeyText(Singleton<UIText>.Instance.GetTextValue("你输入的赠言含有非法字符,请重新输入!"));
            if (showTween) showTween.Play(true);
            return;
        }
        if (!isDebrisShop)
        {
            // The IsGiveGift flag is set before OnBtnBuyItem is called, so it is already true when
            // the purchase starts.
            ShoppingMallControl.Instance.IsGiveGift = true;
            ShoppingMallControl.Instance.OnBtnBuyItem();
        }
        else if(CallBack != null){
            CallBack();
        }
        // The dialog is hidden and its tween callbacks are detached before DestroyImmediate, so no
        // tween can call back into the destroyed dialog.
        SetVisible(false);
        {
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
            DestroyImmediate(gameObject);
        }
    }
    /// <summary>
    /// Items of main type 2 match only when needSex equals the friend's sex or is 0; every other
    /// type matches. A friend must already be selected, since friendVo is read directly.
    /// </summary>
    private bool checkSexIsMatch(MallItemVo itemVo)
    {
        //子类型1：挑剔 2：赠送
        bool result = false;
        int itemType = itemVo.Template_mainItemType;
        if (itemType == 2)
        {
            int itemSex = itemVo.Template_needSex;
            if (itemSex == friendVo.sex || itemSex == 0)
            {
                result = true;
            }
        }
        else
        {
            result = true;
        }
        return result;
    }
    #endregion


    /// <summary>
    /// Shop-mode factory. Removing RemoveShowed before adding it keeps exactly one scene-change
    /// subscription on the new dialog.
    /// </summary>
    public static void createGiveGiftWindow(Transform parent)
    {
        if (parent)
        {
            transParent = parent;
        }
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(strPath, (obj, extra) =>
        {
            GameObject giveGiftBox = (GameObject)GameObject.Instantiate(obj);
            MsgBoxGiveGift msgGiveGift = giveGiftBox.transform.GetComponent<MsgBoxGiveGift>();
            msgGiveGift.isDebrisShop = false;
            SceneManager.OnChange -= msgGiveGift.RemoveShowed;
            SceneManager.OnChange += msgGiveGift.RemoveShowed;
            if (parent)
            {
                giveGiftBox.transform.parent = parent;
            }
            giveGiftBox.transform.localScale = Vector3.one;
            // z of -10 places the dialog in front of siblings at z 0 under the same parent.
            giveGiftBox.transform.localPosition = new Vector3(0f, 0f, -10f);
        }, null, false, false);
    }

    /// <summary>
    /// Same as the shop overload, but it passes the mode, item names and confirm callback to the
    /// new dialog.
    /// </summary>
    public static void createGiveGiftWindow(Transform parent,bool isDebrisShop, string itemNameList,Action CallBack)
    {
        if (parent)
        {
            transParent = parent;
        }
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(strPath, (obj, extra) =>
        {
            GameObject giveGiftBox = (GameObject)GameObject.Instantiate(obj);
            MsgBoxGiveGift msgGiveGift = giveGiftBox.transform.GetComponent<MsgBoxGiveGift>();
            msgGiveGift.isDebrisShop = isDebrisShop;
            msgGiveGift.CallBack = CallBack;
            msgGiveGift.itemNameList = itemNameList;
            SceneManager.OnChange -= msgGiveGift.RemoveShowed;
            SceneManager.OnChange += msgGiveGift.RemoveShowed;
            if (parent)
            {
                giveGiftBox.transform.parent = parent;
            }
            giveGiftBox.transform.localScale = Vector3.one;
            giveGiftBox.transform.localPosition = new Vector3(0f, 0f, -10f);
        }, null, false, false);
    }

    /// <summary>
    /// Any scene change closes the dialog through the normal hide path.
    /// </summary>
    public void RemoveShowed(SceneGame pre, SceneGame next)
    {
        onClose();
    }

    public void OnDestroy()
    {
        // Detaches the scene-change handler so a destroyed dialog is not called on later scene
        // switches.
        SceneManager.OnChange -= RemoveShowed;
    }
}
