/*
 * Builds a purchase popup for one membership-shop item. The static createPurchaseCarAndDressWindow
 * loads the prefab and calls SetBuyInfo. SetBuyInfo fills in the item's picture and name, shows
 * the one- or two-currency layout, and wires each buy button to onBuyButton with the shop id, the
 * currency id and the price, discounted if a discount applies. onBuyButton sends the buy request
 * when the money check allows it, then calls onClose. onClose plays the hide tween if there is
 * one, and onCloseIndeed destroys the object. Awake decides which of two UIPlayTween components
 * shows the popup and which hides it, then starts the show tween.
 */
using System.Collections.Generic;
using UnityEngine;
public class MembershipCardShopBuy : MonoBehaviour
{
    private static string strPath = "UIPrefabs/MembershipCard/MembershipShopBuy";
    /// <summary>
    /// Static, so it keeps the last non-null parent passed to createPurchaseCarAndDressWindow
    /// across popups.
    /// </summary>
    private static Transform tranParent;
    private UIPlayTween showTween;
    private UIPlayTween hideTween;
    /// <summary>
    /// Currency ids and amounts copied from the shop entry in SetBuyInfo; the two lists are matched
    /// by index.
    /// </summary>
    private List<int> currency_id;
    private List<int> currency_number;

    private void Awake()
    {
        UIPlayTween[] tweens = GetComponents<UIPlayTween>();
        // Exactly two tweens are expected, and the one with the lower tweenGroup becomes the show
        // tween: groups 1 and 2 give show = 1, hide = 2. With any other count both stay null, so
        // nothing plays on open and onClose destroys the object at once.
        if (tweens.Length == 2)
        {
            if (tweens[0].tweenGroup < tweens[1].tweenGroup)
            {
                showTween = tweens[0];
                hideTween = tweens[1];
            }
            else
            {
                showTween = tweens[1];
                hideTween = tweens[0];
            }
        }
        else
            D.LogError("Please check the UIPlayTween number");


        if (showTween)
        {
            showTween.Play(true);
        }
    }

    /// <param name="toBuyListTemplateId">
    /// toBuyList[0] toBuyList[ID[0]]物品的Templateld
    /// </param>
    /// <param name="ID">
    /// ID[0]toBuyList[0]在membershipShop中的Id
    /// </param>
    public void SetBuyInfo(List<int> toBuyListTemplateId, List<int> ID)//PurchaseCarAndDressWindow窗口中的物体详细信息
    {
        if (null == toBuyListTemplateId)
        {
            D.LogError("SetBuyInfo Param toBuyList is null, Check!");
            return;
        }


        // Only the first entry of each list is used: toBuyListTemplateId[0] picks the item
        // template and ID[0] indexes VIPShop.
        ItemTemplateInfo itemTplInfo = ItemTemplateConfig.GetInstance().m_Defines[toBuyListTemplateId[0]];
        //设置物品信息
        transform.Find("RootTween/Content/Template").GetComponent<TextureTemplateViewCtrl>().SetTextureById(toBuyListTemplateId[0], true);
        transform.Find("RootTween/Content/Template/LabelName").GetComponent<UILabel>().text = itemTplInfo.m_itemName;

        currency_id = MembershipCardShop.Instance.VIPShop[ID[0]].currency_id;
        currency_number = MembershipCardShop.Instance.VIPShop[ID[0]].currency_number;
        GameObject currcyPair1 = transform.Find("RootTween/Content/Template/One").gameObject;
        GameObject currcyPair2 = transform.Find("RootTween/Content/Template/Two").gameObject;

        // More than one currency switches to the two-price layout, which reads indexes 0 and 1
        // only. Otherwise the single-price layout reads index 0, so this path expects at least one
        // currency entry.
        if (currency_id.Count > 1)
        {
            currcyPair1.SetActive(false);
            currcyPair2.SetActive(true);

            currcyPair2.transform.Find("ConMoneyType1/SpriteMoneyType").GetComponent<UISprite>().spriteName = ShoppingMall_Utils.GetMoneyType(MembershipCardShop.Instance.VIPShop[ID[0]].currency_id[0]);
            currcyPair2.transform.Find("ConMoneyType2/SpriteMoneyType").GetComponent<UISprite>().spriteName = ShoppingMall_Utils.GetMoneyType(MembershipCardShop.Instance.VIPShop[ID[0]].currency_id[1]);

            int number1, number2;
            // With a discount the price is the amount times discount_price, truncated toward zero
            // by the int cast; e.g. 99 at 0.5 gives 49.5, shown as 49.
            if (!MembershipCardShop.Instance.hasDiscount)
            {
                number1 = MembershipCardShop.Instance.VIPShop[ID[0]].currency_number[0];
                number2 = MembershipCardShop.Instance.VIPShop[ID[0]].currency_number[1];
            }
            else
            {
                number1 = (int)(MembershipCardShop.Instance.VIPShop[ID[0]].currency_number[0] * MembershipCardShop.Instance.VIPShop[ID[0]].discount_price);
                number2 = (int)(MembershipCardShop.Instance.VIPShop[ID[0]].currency_number[1] * MembershipCardShop.Instance.VIPShop[ID[0]].discount_price);
            }
            currcyPair2.transform.Find("LabelMoneyCount1").GetComponent<UILabel>().text = number1.ToString();
            currcyPair2.transform.Find("LabelMoneyCount2").GetComponent<UILabel>().text = number2.ToString();



            transform.Find("RootTween/Template/One").gameObject.SetActive(false);
            transform.Find("RootTween/Template/Two").gameObject.SetActive(true);

            UIButton submit1 = transform.Find("RootTween/Template/Two/ButtonSubmit1").GetComponent<UIButton>();
            transform.Find("RootTween/Template/Two/ButtonSubmit1/Label").GetComponent<UILabel>().text = setButtonName(MembershipCardShop.Instance.VIPShop[ID[0]].currency_id[0]);
            // Handlers are cleared before adding, so a popup that is set up again does not keep
            // earlier delegates that would send extra requests.
            submit1.onClick.Clear();
            UIButton submit2 = transform.Find("RootTween/Template/Two/ButtonSubmit2").GetComponent<UIButton>();
            transform.Find("RootTween/Template/Two/ButtonSubmit2/Label").GetComponent<UILabel>().text = setButtonName(MembershipCardShop.Instance.VIPShop[ID[0]].currency_id[1]);
            submit2.onClick.Clear();

            // NGUI's EventDelegate finds onBuyButton by name and fills its three parameters in
            // order: shop id, currency id and the price written on the label. The money check
            // therefore sees the same price the player saw.
            EventDelegate dele1 = new EventDelegate(this, "onBuyButton");

            dele1.parameters[0] = new EventDelegate.Parameter(ID[0]);
            dele1.parameters[1] = new EventDelegate.Parameter(MembershipCardShop.Instance.VIPShop[ID[0]].currency_id[0]);
            dele1.parameters[2] = new EventDelegate.Parameter(number1);
            submit1.onClick.Add(dele1);

            EventDelegate dele2 = new EventDelegate(this, "onBuyButton");
            dele2.parameters[0] = new EventDelegate.Parameter(ID[0]);
            dele2.parameters[1] = new EventDelegate.Parameter(MembershipCardShop.Instance.VIPShop[ID[0]].currency_id[1]);
            dele2.parameters[2] = new EventDelegate.Parameter(number2);
            submit2.onClick.Add(dele2);

        }
        else
        {
            currcyPair1.SetActive(true);
            currcyPair2.SetActive(false);


            currcyPair1.transform.Find("ConMoneyType/SpriteMoneyType").GetComponent<UISprite>().spriteName = ShoppingMall_Utils.GetMoneyType(MembershipCardShop.Instance.VIPShop[ID[0]].currency_id[0]);


            int number;
            if (!MembershipCardShop.Instance.hasDiscount)
            {
                number = MembershipCardShop.Instance.VIPShop[ID[0]].currency_number[0];
            }
            else
            {
                number = (int)(MembershipCardShop.Instance.VIPShop[ID[0]].currency_number[0] * MembershipCardShop.Instance.VIPShop[ID[0]].discount_price);
            }

            currcyPair1.transform.Find("LabelMoneyCount").GetComponent<UILabel>().text = number.ToString();

            transform.Find("RootTween/Template/One").gameObject.SetActive(true);
            transform.Find("RootTween/Template/Two").gameObject.SetActive(false);

            UIButton submit = transform.Find("RootTween/Template/One/ButtonSubmit").GetComponent<UIButton>();

            transform.Find("RootTween/Template/One/ButtonSubmit/Label").GetComponent<UILabel>().text = setButtonName(MembershipCardShop.Instance.VIPShop[ID[0]].currency_id[0]);
            submit.onClick.Clear();

            EventDelegate dele = new EventDelegate(this, "onBuyButton");
            dele.parameters[0] = new EventDelegate.Parameter(ID[0]);
            dele.parameters[1] = new EventDelegate.Parameter(MembershipCardShop.Instance.VIPShop[ID[0]].currency_id[0]);
            dele.parameters[2] = new EventDelegate.Parameter(number);
            submit.onClick.Add(dele);

        }


    }

    /// <summary>
    /// Maps a currency id to a localized button caption; -1, -2 and -12 each fetch their own text
    /// key, and any other id returns null.
    /// </summary>
    private string setButtonName(int type)//通过货币设置相应的详细信息的确认按钮上的名字
    {
        string text = null;
        switch (type)
        {
            case -1:
                text = Singleton<UIText>.Instance.GetTextValue("金币购买");
                break;
            case -2:
                text = Singleton<UIText>.Instance.GetTextValue("钻石购买");
                break;
            case -12:
                text = Singleton<UIText>.Instance.GetTextValue("点券购买");
                break;
            default:
                break;
        }


        return text;
    }
    /// <summary>
    /// Requests one item paid with one currency, each wrapped in a single-element list under the
    /// IdList and curTypeList fields. needMoney is used only for the local money check and is not
    /// put into the packet.
    /// </summary>
    public void onBuyButton(int id, int type, int needMoney)//对确认按钮点击事件的相应
    {
        //构建发送购买服务
        NetModule.NetPacket pack = new NetModule.NetPacket();

        List<int> idList = new List<int>();
        idList.Add(id);
        pack.SetField("IdList", idList);

        List<int> curTypeList = new List<int>();
        curTypeList.Add(type);
        pack.SetField("curTypeList", curTypeList);

        System.Action okCall = () =>
            {
                NetManager.Instance.GSend(pack, Protocol.MAIN_Membership, Protocol.MS_RequestBuy);
            };

        // When HasEnoughMoney returns true, the request goes out at once. Otherwise it can only be
        // sent later through okCall, which carries the same packet. The popup closes in either
        // case.
        if (UtilsEx.HasEnoughMoney((MoneyType)type, needMoney, true, okCall))
        {
            NetManager.Instance.GSend(pack, Protocol.MAIN_Membership, Protocol.MS_RequestBuy);
        }

        //销毁货币详细信息
        onClose();
    }


    /// <summary>
    /// 关闭即摧毁
    /// </summary>
    public void onClose()//如果存在隐藏动画，则播放，如果不存在，则直接onCloseIndeed()
    {
        // The hide tween's finish callback performs the destroy, so the object stays alive until
        // the hide animation ends.
        if (hideTween)
        {
            hideTween.onAllFinished = onCloseIndeed;
            hideTween.Play(true);
        }
        else
        {
            onCloseIndeed();
        }
    }
    private void onCloseIndeed()//销毁自身 把相应的现实动画置空
    {
        Destroy(transform.gameObject);

        // Unity's Destroy takes effect at the end of the frame, so the tween callbacks can still
        // be cleared here after it is requested.
        if (showTween)
        {
            showTween.onAllFinished = null;
            showTween = null;
        }

        if (hideTween)
        {
            hideTween.onAllFinished = null;
            hideTween = null;
        }
    }

    /// <summary>
    ///这个方法的使用和CarDressesGenerate中的作用是一样如果parent参数是空则其父对象继承调用脚本的父对象，如果不是空，则自身的父对象就是传进来的对象
    /// </summary>
    public static void createPurchaseCarAndDressWindow(List<int> TemplateId, List<int> ID, Transform parent, bool isFromExpireView = false, int ExpireViewId = 0)
    {
        // A null template list returns before anything is loaded; ID and parent are passed on as
        // they are.
        if (null == TemplateId)
        {
            D.LogError("createPurchaseCarAndDressWindow:toBuyList is nul;");
            return;
        }

        if (null != parent)
        {
            tranParent = parent;
        }


        // The callback sets the buy info first, then reparents. localScale is reset to one after
        // reparenting because assigning transform.parent keeps the world scale and can change the
        // local scale.
        Singleton<ResourcesManager>.Instance.CreatBase(strPath, (bg, extra) =>
        {
            MembershipCardShopBuy tempScript = bg.BaseObjectInstance.transform.GetComponent<MembershipCardShopBuy>();
            if (tempScript)
            {
                tempScript.SetBuyInfo(TemplateId, ID);
            }

            if (parent)
            {
                bg.BaseObjectInstance.transform.parent = parent;
            }
            bg.BaseObjectInstance.transform.localScale = Vector3.one;


        });

    }

}
