/*
 * Shows VIP privileges for one VIP level at a time: a power list, a purchasable gift box and an
 * advertised reward shown as an image or 3D model. setDisplay picks the starting level and
 * updateVipLevel wraps it into range. makeVipPowerList requests each level's data from the server
 * once and caches it, then updatePowerShowList builds the display list and updateUI fills the
 * table, gift panel and ad. onGift buys the gift after a money check, and the server reply updates
 * the cached flag and redraws. Replies arrive through Vip_Action events subscribed before each
 * request and removed on success or loading timeout.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIShowVIP : MonoBehaviour
{
    /// <summary>
    /// Sprite names for the currency icon; updateGiftUI picks one by the server's currency code.
    /// </summary>
    public const string GlodIconPath = "Common_zuanshi_Background_Normal";
    public const string CouponIconName = "Common_dianquanicon_Background_Normal";

    public UIGrid gridGift;
    public GameObject containerGift;
    public UIButton buttonGift;
    public UILabel labelGift;
    public UILabel labelGiftVip;
    public UILabel labelPrice;
    public UILabel labelCostPrice;
    public UISprite spriteCurrency;
    public UISprite spriteCurrency1;

    public GameObject containerPower;
    public UILabel labelPowerTitle;
    public UILabel labelPowerSubTitle;
    public UIDynamicTable tablePower;

    public UITexture spriteVipAd;
    public GameObject conVipAdModel;

    /// <summary>
    /// Per-level caches indexed directly by VIP level; both are dropped when the page is hidden, so
    /// showing it again requests the data anew.
    /// </summary>
    private Vip_SuperPowerVo[] _superPowerVo;
    private Vip_PowerShowList[] _powerShowList;

    public UILabel labelShowName;
    public ShotPlace shotPlace_Model;
    public UITexture textureModel;


    /// <summary>
    /// The character currently shown in the ad area; it is replaced in CreateCharacterForShow3D and
    /// released in OnDestroy.
    /// </summary>
    CharacterGenerate personForShow3D = null;


    /// <summary>
    /// The level being viewed; -1 tells updateVipLevel to choose a level from the player's own VIP
    /// level.
    /// </summary>
    private int _currentVip;
    private void OnDestroy()
    {
        if (personForShow3D != null)
        {
            ((CharacterGenerate)personForShow3D).OnDestory();
            personForShow3D = null;
        }
    }

    #region 参入场景处理
    /// <summary>
    /// Showing binds the table callback, resets _currentVip to -1 so the page opens relative to the
    /// player's level, and loads data. Hiding unbinds the callback and drops both caches.
    /// </summary>
    public void setDisplay(bool isDisplay)
    {
        if (isDisplay)
        {
            tablePower.OnItemChange = onPowerItemChange;
            _currentVip = -1;
            updateVipLevel();
            makeVipPowerList();
        }
        else
        {
            tablePower.OnItemChange = null;
            _superPowerVo = null;
            _powerShowList = null;
        }
        gameObject.SetActive(isDisplay);
    }

    /// <summary>
    /// Called by the dynamic table for each row; idx indexes the current level's power list, whose
    /// size was given to the table in updatePowerUI.
    /// </summary>
    private void onPowerItemChange(int idx, Transform tran)
    {
        UICellVipPower cell = tran.GetComponent<UICellVipPower>();
        cell.setPowerShowItem(_powerShowList[_currentVip].powerList[idx]);
    }
    #endregion

    private void makeVipPowerList()
    {
        if (_superPowerVo == null)
        {
            // Sized max_level + 1 so a level can be used directly as the index.
            _superPowerVo = new Vip_SuperPowerVo[VipCommon.max_level + 1];
            _powerShowList = new Vip_PowerShowList[VipCommon.max_level + 1];
            for (int i = 0; i <= VipCommon.max_level; i++)
            {
                _superPowerVo[i] = null;
                _powerShowList[i] = null;
            }
        }
        // On a cache miss it subscribes, sends the request and shows a 15 second loading indicator
        // whose timeout callback unsubscribes; the success handler is the other place that
        // unsubscribes.
        if (_superPowerVo[_currentVip] == null)
        {
            Vip_Action.Instance.onReceiveVipSuperPower += onReceiveVipSuperPowerSuccess;
            Vip_Sender.RequestVipSuperPower(_currentVip);
            Loading.ShowSimple(15.0f, false, onReceiveVipSuperPowerFail);
        }
        else
        {
            updatePowerShowList();
        }
    }

    private void onReceiveVipSuperPowerFail()
    {
        Vip_Action.Instance.onReceiveVipSuperPower -= onReceiveVipSuperPowerSuccess;
    }

    /// <summary>
    /// The reply is stored at vo.Vip_Level rather than _currentVip, then the viewed level is
    /// redrawn; updateUI draws only if the viewed level's slot is filled. While max_level still
    /// equals 8, it is replaced with the server's Vip_MaxVipLevel.
    /// </summary>
    private void onReceiveVipSuperPowerSuccess(Vip_SuperPowerVo vo)
    {
        Vip_Action.Instance.onReceiveVipSuperPower -= onReceiveVipSuperPowerSuccess;
        Loading.DismissSimple();
        _superPowerVo[vo.Vip_Level] = vo;
        updatePowerShowList();
        if (VipCommon.max_level == 8)
        {
            VipCommon.max_level = vo.Vip_MaxVipLevel;
        }
    }

    /// <summary>
    /// makePower runs once per level; later visits reuse the cached list.
    /// </summary>
    private void updatePowerShowList()
    {
        if (_powerShowList[_currentVip] == null)
        {
            _powerShowList[_currentVip] = Vip_PowerShowList.makePower(_superPowerVo[_currentVip]);
        }
        updateUI();
    }

    /// <summary>
    /// Draws only when data for the viewed level is cached; the gift and ad are drawn even if the
    /// power list is missing.
    /// </summary>
    private void updateUI()
    {
        if (_superPowerVo[_currentVip] != null)
        {
            if (_powerShowList[_currentVip] != null)
            {
                updatePowerUI();
            }
            updateGiftUI();
            updateVipAd();
        }
    }

    private void updatePowerUI()
    {
        // Setting Count makes the table fill its rows through onPowerItemChange.
        tablePower.Count = _powerShowList[_currentVip].powerList.Count;
        labelPowerTitle.text = "VIP" + _currentVip + Singleton<UIText>.Instance.GetTextValue("VIP_Tequan");
        // The subtitle shows this level's cost from VipCommon.dicVipCost in the highlight color.
        labelPowerSubTitle.text = String.Format(Singleton<UIText>.Instance.GetTextValue("Recharge_NeedRechargeXXDiamondForThosePower"), VipCommon.makeHighlightText(VipCommon.dicVipCost[_currentVip], "FFD955"));
    }

    /// <summary>
    /// type stays 0 unless the reward box holds a role or wings item the player's sex can use;
    /// needSex 0 means any sex. The first such item fixes type, and a role item's name becomes the
    /// label. If type is role, each matching role item is dressed onto a clone of the player's
    /// clothes array. Example: a box of wings then role fixes type to wings, so nothing is dressed
    /// and no character is built.
    /// </summary>
    private void updateVipAd()
    {
        int type = 0;
        if (_superPowerVo[_currentVip].Vip_GiftItem != 0)
        {
            BoxConfigInfo boxinfo = Singleton<BoxConfig>.Instance.GetBoxInfo(_superPowerVo[_currentVip].Vip_GiftItem);
            if (boxinfo != null)
            {
                int count = boxinfo.itemIds.Count;
                string[] personDress = (string[])Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerClothes.Clone();
                for (int i = 0; i < count; i++)
                {
                    ItemTemplateInfo iteminfo = ItemTemplateConfig.GetInstance().m_Defines[boxinfo.itemIds[i]];
                    if (iteminfo.m_mainItemType == (int)ITEM_MIAN_TYPE.ROLE || iteminfo.m_mainItemType == (int)ITEM_MIAN_TYPE.WINGS)
                    {
                        if (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex == iteminfo.m_needSex || iteminfo.m_needSex == 0)
                        {
                            if (type == 0)
                            {
                                type = iteminfo.m_mainItemType;
                                if (type == (int)ITEM_MIAN_TYPE.ROLE)
                                {
                                    labelShowName.text = iteminfo.m_itemName;
                                }
                            }
                            if (type == (int)ITEM_MIAN_TYPE.ROLE)
                            {
                                ChangeClothesLogic.DressUpClothes(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex, personDress, boxinfo.itemIds[i]);
                            }
                        }
                    }
                }
                if (type == (int)ITEM_MIAN_TYPE.ROLE)
                {
                    dealPersonInfoForShow3D(personDress);
                }
            }
        }
        // The model area is shown when a role or wings item matched; otherwise the flat ad image
        // is shown.
        conVipAdModel.gameObject.SetActive(type != 0);
        spriteVipAd.gameObject.SetActive(type == 0);
    }


    /// <summary>
    /// The outfit array is passed both as the appearance and as the callback's user data; the
    /// loading indicator is dismissed at the end of CreateCharacterForShow3D.
    /// </summary>
    private void dealPersonInfoForShow3D(string[] personAppear)
    {

        Loading.ShowSimple(-1f, true);
        Singleton<ResourcesManager>.Instance.Character(personAppear, CreateCharacterForShow3D, personAppear, false);
    }

    /// <summary>
    /// Destroys the previous model before keeping the new one. The model goes on the MiniMap layer
    /// and is moved under shotPlace_Model when that is set. It is scaled by 360 and turned -30
    /// degrees. A part name containing pkback_back counts as wings and selects the Sit animation
    /// group; otherwise Ironsight is used.
    /// </summary>
    private void CreateCharacterForShow3D(CharacterGenerate cg, object o)
    {
       
        if (personForShow3D != null)
        {
            ((CharacterGenerate)personForShow3D).OnDestory();
        }
        personForShow3D = cg;
        if (shotPlace_Model != null)
        {
            ((CharacterGenerate)cg).BaseObjectInstance.transform.parent = gameObject.transform;
        }
        NGUITools.SetLayer(((CharacterGenerate)cg).BaseObjectInstance, LayerMask.NameToLayer("MiniMap"));
        string[] personDress = o as string[];
        Utils.ShowWingInShotPlace(cg, personDress);
        bool wingExist = false;
        if (o != null)
        {
            for (int i = 0; i < personDress.Length; i++)
            {
                if (!string.IsNullOrEmpty(personDress[i]) && personDress[i].Contains("pkback_back"))
                {
                    wingExist = true;
                    break;
                }
            }
        }
        if (shotPlace_Model != null)
        {
            ((CharacterGenerate)cg).BaseObjectInstance.transform.parent = shotPlace_Model.transform;
        }
        ((CharacterGenerate)cg).BaseObjectInstance.transform.localPosition = Vector3.one;
        ((CharacterGenerate)cg).BaseObjectInstance.transform.localRotation = Quaternion.Euler(new Vector3(0, -30, 0));
        ((CharacterGenerate)cg).BaseObjectInstance.transform.localScale = new Vector3(360f, 360f, 360f);
        AnimationPlayer player = ((CharacterGenerate)cg).BaseObjectInstance.GetComponent<AnimationPlayer>();
        if (player == null)
        {
            player = ((CharacterGenerate)cg).BaseObjectInstance.AddComponent<AnimationPlayer>();
        }
        player.SetCurAnimGroup(wingExist ? AnimationPlayer.AnimationGroup.Sit : AnimationPlayer.AnimationGroup.Ironsight, false);

        Loading.DismissSimple();
    }

    /// <summary>
    /// Hides the six fixed slots GiftItemPrefab1 to 6, then fills them in order with box items that
    /// match the player's sex, stopping after six. j walks the box while i counts filled slots, so
    /// skipped items leave no gaps. Example: in an 8-item box where items 2 and 5 are for the other
    /// sex, slots 1 to 6 get items 1, 3, 4, 6, 7 and 8.
    /// </summary>
    private void updateGiftItem(int boxid)
    {
        Transform gridTran = gridGift.transform;
       
        for (int i = 1; i <= 6; i++)
        {
            Transform giftTran = gridTran.Find("GiftItemPrefab" + i).transform;
            giftTran.gameObject.SetActive(false);
        }

        BoxConfigInfo boxinfo = Singleton<BoxConfig>.Instance.GetBoxInfo(boxid);
        if (boxinfo != null)
        {
            int i = 0;
           for (int j = 0; j < boxinfo.itemIds.Count && i < 6; j++)
            {
                ItemTemplateInfo iteminfo = ItemTemplateConfig.GetInstance().m_Defines[boxinfo.itemIds[j]];
                if (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex == iteminfo.m_needSex || iteminfo.m_needSex == 0)
                {
                    Transform giftTran = gridTran.Find("GiftItemPrefab" + (i + 1)).transform;

                    giftTran.GetComponent<GiftItemViewCtrl>().InitAllUI(boxinfo.itemIds[j], boxinfo.itemValue[j], boxinfo.itemDay[j]);

                    // Each shown slot has its drag handler cleared.
                    UIEventListener.Get(giftTran.gameObject).onDrag = null;
                    giftTran.gameObject.SetActive(true);
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// A level without a buy gift hides the panel. The button is enabled only when the viewed level
    /// is at or below the player's VIP level and the gift is not bought yet. Otherwise it is
    /// disabled and reads the bought text if purchased, or the buy text if the level is still
    /// locked.
    /// </summary>
    private void updateGiftUI()
    {
        if (_superPowerVo[_currentVip].Vip_BuyGiftItem == 0)
        {
            containerGift.gameObject.SetActive(false);
            return;
        }

        updateGiftItem(_superPowerVo[_currentVip].Vip_BuyGiftItem);


        int nCurrentVipLevel = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel;
        if (_currentVip <= nCurrentVipLevel && _superPowerVo[_currentVip].Vip_IsBuyGift == 0)
        {
            buttonGift.isEnabled = true;
            List<UIButtonColor> list = new List<UIButtonColor>(buttonGift.GetComponents<UIButtonColor>());

            for (int i = 0; i < list.Count; i++)
            {
                list[i].isEnabled = true;
                list[i].SetState(UIButtonColor.State.Normal, false);
                buttonGift.gameObject.transform.GetComponentInChildren<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("Recharge_Buy");
            }
        }
        else
        {

            buttonGift.isEnabled = false;
            List<UIButtonColor> list = new List<UIButtonColor>(buttonGift.GetComponents<UIButtonColor>());

            for (int i = 0; i < list.Count; i++)
            {
                list[i].isEnabled = false;
                list[i].SetState(UIButtonColor.State.Disabled, false);
                
                string str = _superPowerVo[_currentVip].Vip_IsBuyGift == 0 ? Singleton<UIText>.Instance.GetTextValue("Recharge_Buy") : Singleton<UIText>.Instance.GetTextValue("PVP_SHOP_BOUGHT");
                buttonGift.gameObject.transform.GetComponentInChildren<UILabel>().text = str;
            }
        }


        labelGiftVip.text = "VIP" + _currentVip;
        labelGift.text = Singleton<UIText>.Instance.GetTextValue("Recharge_GiftContainThoseItem");

        // The original price is wrapped in NGUI [s] tags so it draws struck through beside the
        // promotion price.
        labelPrice.text =
            Singleton<UIText>.Instance.GetTextValue("Recharge_OriginPrice") +
            "[s]" +
            VipCommon.makeHighlightText(_superPowerVo[_currentVip].Vip_GiftPrice, "FBAB23") +
            "[/s]";
        labelCostPrice.text = Singleton<UIText>.Instance.GetTextValue("Recharge_NowPrice") + VipCommon.makeHighlightText(_superPowerVo[_currentVip].Vip_PromotionPrice,
            "FBAB23");

        // Code -2 selects GlodIconPath and -12 selects CouponIconName; any other code leaves the
        // sprites as they were.
        int nType = _superPowerVo[_currentVip].Vip_Currency;
        if (nType == -2)
        {
            spriteCurrency.spriteName = GlodIconPath;
            spriteCurrency1.spriteName = GlodIconPath;
        }
        else if (nType == -12)
        {
            spriteCurrency.spriteName = CouponIconName;
            spriteCurrency1.spriteName = CouponIconName;
        }
        containerGift.gameObject.SetActive(true);
    }

    /// <summary>
    /// Buying is offered only for levels up to the player's own; the diamond amount checked is the
    /// promotion price. The request runs at once when HasEnoughMoney returns true, and the same
    /// action is also handed to HasEnoughMoney.
    /// </summary>
    public void onGift()
    {
        int nCurrentVipLevel = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel;
        if (_currentVip <= nCurrentVipLevel)
        {
            Action action = () =>
            {
                Vip_Action.Instance.onReceiveVipBuyGift += onReceiveVipBuyGiftSuccess;
                Vip_Sender.RequestVipBuyGift(_currentVip);

                Loading.ShowSimple(15.0f, false, onReceiveVipBuyGiftFail);

            };


            int price = _superPowerVo[_currentVip].Vip_PromotionPrice;

            if (UtilsEx.HasEnoughMoney(MoneyType.DIAMOND, price, true, action))
            {
                action();
            }
        }
    }

    private void onReceiveVipBuyGiftFail()
    {
        Vip_Action.Instance.onReceiveVipBuyGift -= onReceiveVipBuyGiftSuccess;
    }

    /// <summary>
    /// The level from the reply indexes the cache, so the bought flag lands on the purchased level;
    /// the redraw and the obtained-items list then use _currentVip. Result 1 is success, and -1 and
    /// -3 show their own messages; any other result shows nothing.
    /// </summary>
    private void onReceiveVipBuyGiftSuccess(int level, int result)
    {
        D.Log("onReceiveVipBuyGiftSuccess:" + result);
        Vip_Action.Instance.onReceiveVipBuyGift -= onReceiveVipBuyGiftSuccess;
        Loading.DismissSimple();
        if (result == 1)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Garage_BuyColorSuccess"), 2F, ToastMark.correct);
            _superPowerVo[level].Vip_IsBuyGift = 1;
            updateGiftUI();
            showGainGiftItem();

        }
        else if (result == -1)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ThroughSweptDiamondIsNotEnough"), 2F, ToastMark.correct);
        }
        else if (result == -3)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("VipNotEnough"), 2F, ToastMark.correct);
        }

    }

    /// <summary>
    /// Each arrow steps one level and relies on updateVipLevel to wrap. With max_level 10, left
    /// from 1 gives 0, which becomes 10, and right from 10 gives 11, and 11 % 10 is 1.
    /// </summary>
    public void onLeftArrow()
    {
        _currentVip--;
        updateVipLevel();
        makeVipPowerList();
    }

    public void onRightArrow()
    {
        _currentVip++;
        updateVipLevel();
        makeVipPowerList();
    }

    /// <summary>
    /// -1 means preview the player's next level, or the player's own level when already at
    /// max_level. Example: a player at VIP 3 opens on 4.
    /// </summary>
    private void updateVipLevel()
    {
        if (_currentVip == -1)
        {
            int currentVip = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel;
            _currentVip = (currentVip == VipCommon.max_level) ? currentVip : (currentVip + 1);
        }
        if (_currentVip <= 0)
        {
            _currentVip += VipCommon.max_level;
        }
        if (_currentVip > VipCommon.max_level)
        {
            _currentVip %= VipCommon.max_level;
        }
    }

    /// <summary>
    /// Builds one entry per box item with its count and template id, without the sex filter used in
    /// updateGiftItem, and sends the list through WindowPriorityMessageQueue only when it is
    /// non-empty.
    /// </summary>
    private void showGainGiftItem()
    {
        if (_superPowerVo[_currentVip].Vip_BuyGiftItem != 0)
        {
            BoxConfigInfo boxinfo = Singleton<BoxConfig>.Instance.GetBoxInfo(_superPowerVo[_currentVip].Vip_BuyGiftItem);
            if (boxinfo != null)
            {
                int count = boxinfo.itemIds.Count;
                List<ObtainItemData> retList = new List<ObtainItemData>();
                for (int i = 0; i < count; i++)
                {
                    ItemTemplateInfo iteminfo = ItemTemplateConfig.GetInstance().m_Defines[boxinfo.itemIds[i]];
                    ObtainItemData itemData = new ObtainItemData();
                    itemData.nCount = boxinfo.itemValue[i];
                    itemData.nTemplateId = iteminfo.m_templateId;
                    retList.Add(itemData);
                }
                if (retList.Count > 0)
                    WindowPriorityMessageQueue.SendItemObtainMessage(retList);

            }
        }
    }
}
