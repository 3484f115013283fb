/*
 * Panel for choosing how many copies of a bag box to open at once. Show loads the prefab and calls
 * Init, which sets the available count and a starting count. The step buttons keep currentCount
 * between 1 and the smaller of the available count and the configured batch cap. GoOpenBox sends
 * the request, suspends new-car events and the gots window, and destroys the panel; Close restores
 * them.
 */
using UnityEngine;
using CarRaceGlobal;

public class MultiObtainBoxOpener : UIBase
{
    public UILabel lblTitle;                                     
    public UILabel lblAvalibleCount;
    public UILabel lblCurrentCount;
    public TextureTemplateViewCtrl ttvc;

    public UIButton AddButton;
    public UIButton AddTenButton;
    public UIButton AddMaxButton;

    public UIButton MinusButton;
    public UIButton MinusTenButton;
    public UIButton MinusMinButton;

    static string strObtainPrefab = "ResPublicUI/Prefabs/MultiObtainBoxOpener";

    /// <summary>
    /// Static, so the count outlives the panel and preselects the next opening. ClearCache resets
    /// it to 1.
    /// </summary>
    public static int lastCount = 1;
    /// <summary>
    /// Cap read from the "batchOpenMaxNumber" config.
    /// </summary>
    int maxCanOpenCount = 0;

    int currentCount = 0;
    /// <summary>
    /// Count the backpack reports as openable for this item.
    /// </summary>
    int maxCount = 0;

    PersonInfo_BagItemVo bagItemVo = null;

    public static void Show(PersonInfo_BagItemVo bagVo, Transform tran, System.Action onDestroy = null)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(strObtainPrefab, delegate(GameObject uiObj, object data)
        {
            GameObject go = GameObject.Instantiate(uiObj) as GameObject;
            MultiObtainBoxOpener temp = go.transform.GetComponent<MultiObtainBoxOpener>();
            if (temp)
            {
                temp.Init(bagVo);
            }
            go.transform.localScale = Vector3.one;
            go.transform.SetParent(tran);
            AbstractView view = temp.gameObject.GetComponent<AbstractView>();
            if (view == null)
            {
                view = temp.gameObject.AddComponent<AbstractView>();
            }
            if (onDestroy != null)
            {
                view.OnRelease = onDestroy;
            }
        }
        , null
        , false, false);
    }

    /// <summary>
    /// The remembered count is clamped only to maxCount, not to the config cap. With maxCount 20,
    /// lastCount 30 gives 20; with maxCount 40 and cap 20, lastCount 30 gives 30 until a step
    /// button clamps it. With maxCount 0, lastCount 5 gives 0.
    /// </summary>
    public void Init(PersonInfo_BagItemVo bagVo)
    {
        maxCanOpenCount = GlobalConfig.Get<int>("batchOpenMaxNumber");
        this.bagItemVo = bagVo;
        var item = ItemTemplateConfig.GetInstance().GetItemById(bagVo.BagItem_itemTemplateId);
        lblTitle.text = item.m_itemName;
        maxCount = BackPackModel.Instance.GetMaxOpenBoxCount(bagVo);
        lblAvalibleCount.text = maxCount.ToString();
        if (lastCount != 1)
        {
            currentCount = (lastCount > maxCount ? maxCount : lastCount);
        }
        else
        {
            currentCount = 1;
        }
        lblCurrentCount.text = currentCount.ToString();        
        ttvc.SetTextureById(item.m_templateId);
    }

    public void AddOne()
    {
        // The upper bound is the smaller of the two limits: maxCount 50 with cap 20 gives 20.
        int max = maxCount > maxCanOpenCount ? maxCanOpenCount : maxCount;
        if (currentCount + 1 > max)
        {
            return;
        }
        currentCount++;
        lblCurrentCount.text = currentCount.ToString();
    }

    /// <summary>
    /// A step that would overshoot lands on the bound: currentCount 15 with a bound of 20 becomes
    /// 20.
    /// </summary>
    public void AddTen()
    {
        int max = maxCount > maxCanOpenCount ? maxCanOpenCount : maxCount;
        if (currentCount + 10 > max)
        {
            AddMax();
        }
        else
        {
            currentCount += 10;
            lblCurrentCount.text = currentCount.ToString();
        }
    }

    /// <summary>
    /// Can lower the count when Init set it above the cap.
    /// </summary>
    public void AddMax()
    {
        this.currentCount = maxCount > maxCanOpenCount ? maxCanOpenCount : maxCount;
        lblCurrentCount.text = currentCount.ToString();
    }

    public void MinusOne()
    {
        // A step that would reach 0 is ignored, so this button never takes the count below 1.
        if (currentCount - 1 <= 0)
        {
            return;
        }
        currentCount--;
        lblCurrentCount.text = currentCount.ToString();
    }

    public void MinusTen()
    {
        // A step that would reach 0 or less drops to 1: 10 becomes 1, while 11 becomes 1 by
        // subtraction.
        if (currentCount - 10 <= 0)
        {
            MinusMin();
        }
        else
        {
            currentCount -= 10;
            lblCurrentCount.text = currentCount.ToString();
        }
    }

    public void MinusMin()
    {
        this.currentCount = 1;
        lblCurrentCount.text = currentCount.ToString();
    }

    /// <summary>
    /// lastCount is stored before sending. The callback given to Loading.ShowSimple shows the
    /// network-failure text, restores both flags and resets lastCount.
    /// </summary>
    public void GoOpenBox()
    {
        lastCount = this.currentCount;
        GarageViewModel.Instance.IsReceiveNewCarEvent = false;
        PetData.GetData().CanShowGotsWindow = false;
        Loading.ShowSimple(8, false, () =>
        {

            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2, ToastMark.correct);
            GarageViewModel.Instance.IsReceiveNewCarEvent = true;
            PetData.GetData().CanShowGotsWindow = true;
            ClearCache();
        });

        RequestOpenBox(this.bagItemVo, this.currentCount);
        // The panel is destroyed right after sending, so only the static lastCount and the loading
        // callback remain.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Sends the bag slot (inventory type and place) with the count; the server uses no other item
    /// data from this panel.
    /// </summary>
    public void RequestOpenBox(PersonInfo_BagItemVo bagItemData, int count)
    {
        NetModule.NetPacket packet = new NetModule.NetPacket();

        packet.SetField("inventoryType", bagItemData.BagItem_inventoryType);
        packet.SetField("place", bagItemData.BagItem_place);
        packet.SetField("count", count);

        NetManager.Instance.GSend(packet, 66, 3);
    }

    public static void ClearCache()
    {
        lastCount = 1;
    }

    /// <summary>
    /// Restores the flags GoOpenBox clears and forgets the remembered count.
    /// </summary>
    public void Close()
    {
        GarageViewModel.Instance.IsReceiveNewCarEvent = true;
        PetData.GetData().CanShowGotsWindow = true;
        ClearCache();
        Destroy(this.gameObject);
    }
}
