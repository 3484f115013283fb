/*
 * Builds a refresh confirmation popup for the membership card shop. Start reads the current
 * currency types and prices from MembershipCardShop and shows the one-button or two-button layout.
 * It binds each button by name to RequestNew with that option's type and price, then fills in the
 * prompt text. RequestNew checks funds, sends the refresh request behind a loading indicator and
 * closes the popup. createWindow instantiates the prefab under a parent.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using NetModule;

public class MemberShopRequestNew: MonoBehaviour
{
	static string strPath = "UIPrefabs/MembershipCard/MemberShopRequestNew";
	public UIButton BuyButton;
	public UIButton BuyButton1;
	public UIButton BuyButton2;

	public GameObject One;
	public GameObject Two;

	public UILabel labelMsg;
	// Use this for initialization
	void Start ()
	{
        List<int> types = MembershipCardShop.Instance.curTypes;
	    // Two or more types use the Two layout with only the first two entries; otherwise the One
	    // layout uses entry 0, so curTypes and curValues need at least one entry.
	    if (types.Count > 1)
	    {
            One.SetActive(false);
            Two.SetActive(true);

	        BuyButton1.GetComponent<UIButton>().onClick.Clear();
            BuyButton2.GetComponent<UIButton>().onClick.Clear();

            // NGUI binds this delegate by method name, so renaming RequestNew silently breaks the
            // button; parameters[0] and [1] map to curType and needMoney in that order.
            EventDelegate ed1 = new EventDelegate(this, "RequestNew");
	        ed1.parameters[0] = new EventDelegate.Parameter(types[0]);
            ed1.parameters[1] = new EventDelegate.Parameter(MembershipCardShop.Instance.curValues[0]);

            EventDelegate ed2 = new EventDelegate(this, "RequestNew");
            ed2.parameters[0] = new EventDelegate.Parameter(types[1]);
            ed2.parameters[1] = new EventDelegate.Parameter(MembershipCardShop.Instance.curValues[1]);

            BuyButton1.GetComponent<UIButton>().onClick.Add(ed1);
            BuyButton1.transform.FindChild("labelName").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("消耗") + GetType(0);

            BuyButton2.GetComponent<UIButton>().onClick.Add(ed2);
            BuyButton2.transform.FindChild("labelName").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("消耗") + GetType(1);

            labelMsg.text = Singleton<UIText>.Instance.GetTextValue("本次刷新为今天第") + MembershipCardShop.Instance.nextTimes + Singleton<UIText>.Instance.GetTextValue("次刷新，要消耗") + MembershipCardShop.Instance.curValues[0] + GetType(0) + Singleton<UIText>.Instance.GetTextValue("或") + MembershipCardShop.Instance.curValues[1] 
                + GetType(1) + Singleton<UIText>.Instance.GetTextValue("，是否刷新？");
	    }
	    else
	    {
            One.SetActive(true);
            Two.SetActive(false);

            BuyButton.GetComponent<UIButton>().onClick.Clear();

            EventDelegate ed1 = new EventDelegate(this, "RequestNew");
            ed1.parameters[0] = new EventDelegate.Parameter(types[0]);
            ed1.parameters[1] = new EventDelegate.Parameter(MembershipCardShop.Instance.curValues[0]);
            BuyButton.GetComponent<UIButton>().onClick.Add(ed1);
            BuyButton.transform.FindChild("labelName").GetComponent<UILabel>().text = "消耗" + GetType(0);

            labelMsg.text = Singleton<UIText>.Instance.GetTextValue("本次刷新为今天第") + MembershipCardShop.Instance.nextTimes + Singleton<UIText>.Instance.GetTextValue("次刷新，要消耗") + MembershipCardShop.Instance.curValues[0]
                + GetType(0) + Singleton<UIText>.Instance.GetTextValue("，是否刷新？");
	    }
	}

    /// <summary>
    /// Maps a currency type code to its localized name: -1, -2 and -12 each have a text key, and
    /// any other code returns null, which adds nothing when concatenated into the labels.
    /// </summary>
    string GetType(int index)
    {
        string currency = null;
        switch (MembershipCardShop.Instance.curTypes[index])
        {
            case -1:
                currency = Singleton<UIText>.Instance.GetTextValue("金币");
                break;
            case -2:
                currency = Singleton<UIText>.Instance.GetTextValue("钻石");
                break;
            case -12:
                currency = Singleton<UIText>.Instance.GetTextValue("点券");
                break;
        }
        return currency;
    }
    public void RequestNew(int curType,int needMoney)
	{
        NetPacket pack = new NetPacket();
        pack.SetField("curType", curType);
        Action HandleBuyAndRefresh = () =>
        {
            Loading.ShowSimple(-1f, true);
            NetManager.Instance.GSend(pack, Protocol.MAIN_Membership, Protocol.MS_RequestFreshItemList);
        };
        //刷新
        if (UtilsEx.HasEnoughMoney((MoneyType)curType, needMoney, true, HandleBuyAndRefresh, null, null, true))
	    {
	        Loading.ShowSimple(-1f, true);
	        NetManager.Instance.GSend(pack, Protocol.MAIN_Membership,Protocol.MS_RequestFreshItemList);
	    }
        close();
	}

    public void close()
    {
        Destroy(gameObject);
    }

	/// <summary>
	/// Loads the prefab asynchronously; the callback reparents the instance only when parent is
	/// non-null, then resets its local scale to one and its position to the origin.
	/// </summary>
	public static void createWindow(Transform  parent,int nIndex = 0)
	{
		Singleton<ResourcesManager>.Instance.CreatBase(strPath, (BaseGenerate bg, object extra) =>
		{
			if (parent)
			{
				bg.BaseObjectInstance.transform.parent = parent;
			}
			bg.BaseObjectInstance.transform.localScale = Vector3.one;
			bg.BaseObjectInstance.transform.localPosition = new Vector3(0,0,0);
		});
	}
}
