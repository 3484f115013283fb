/*
 * Holds first-recharge offer data. ParseAward turns six parallel server arrays into per-type
 * prices, award lists and a featured car per type, and the shared instance lives on the global
 * data object that GetData returns. ListenFirstRecharge hooks the view's focus event so that
 * regaining focus while State is 1 shows a tip box; confirming that box records the tip step as
 * ended and unhooks the handler.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class RechargeData
{
    public bool HasData;

    private int state;

    public Dictionary<int, AwardInfo> Cars = new Dictionary<int, AwardInfo>();

    public Dictionary<int, List<AwardInfo>> Awards = new Dictionary<int, List<AwardInfo>>();

    public Dictionary<int, RechargeTypeInfo> RechargeTypes = new Dictionary<int, RechargeTypeInfo>();

    /// <summary>
    /// Setting the state also updates the static flag: values of 2 or more count as a completed
    /// first recharge, so a state of 1 does not.
    /// </summary>
    public int State { get { return state; } set { state = value;SceneRecharge.HasFirstRecharge = state >= 2; } }

    /// <summary>
    /// Requires a type-2 entry in RechargeTypes, normally added by ParseAward, because the
    /// dictionary indexer throws without one; returns null when the player's product list has no
    /// matching id.
    /// </summary>
    public ProductData Product2 { get { return GetProductData(RechargeTypes[2].ProductId); } }

    public ProductData Product1 { get { return GetProductData(RechargeTypes[1].ProductId); } }

    public CarItemInfo CarAInfo;

    public CarItemInfo CarBInfo;

    public void Clear()
    {
        Singleton<GlobalDelegate>.Instance.View.OnFocus -= OnFocus;
        Singleton<CarRaceGlobal.GlobalData>.Instance.RechargeData.HasData = false;
    }

    public static RechargeData GetData()
    {
        return Singleton<CarRaceGlobal.GlobalData>.Instance.RechargeData;
    }

    public static ProductData GetProductData(int productId)
    {
        List<ProductData> list = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.productList;
        for (int index = 0; index < list.Count; ++index)
        {
            ProductData data = list[index];
            if (data.productId == productId)
                return data;
        }
        return null;
    }

    public void ParseAward(int[] types, int[] moneys, int[] ids, int[] counts, int[] times, int[] productIds)
    {
        // Rejects empty input and any total-length mismatch: with 3 types, the six arrays must
        // hold 18 entries between them.
        if (types.Length == 0 || types.Length * 6 != (types.Length + moneys.Length + ids.Length + counts.Length + times.Length + productIds.Length))
            return;
        // Award lists are emptied but their keys are kept, so types missing from this response
        // remain as empty lists.
        foreach (var item in Awards)
        {
            item.Value.Clear();
        }
        for (int index = 0; index < types.Length; ++index)
        {
            int type = types[index];
            int money = moneys[index];
            int id = ids[index];
            int count = counts[index];
            int time = times[index];
            int productid = productIds[index];
            // Recorded before the item check, so a type's price and product id survive even when
            // its item is skipped below.
            RechargeTypes[type] = new RechargeTypeInfo { Type = type, Money = money, ProductId = productid };

            if (!Awards.ContainsKey(type))
                Awards[type] = new List<AwardInfo>();
            AwardInfo data = new AwardInfo { TmpId = id, Count = count, Time = time, ProductId = productid };
            var itemInfo = data.Info;
            // An id missing from the item templates is reported with a toast and left out of both
            // Awards and Cars.
            if (itemInfo == null)
            {
                Toast.MakeKeyText("配置错误, 物品{0}不存在!", id);
                continue;
            }
            if (itemInfo.IsCar)
                Cars[type] = data;
            Awards[type].Add(data);

        }
        foreach (var item in Cars)
        {
            var info = item.Value.Info.CarInfo;
            // Type 1 feeds CarAInfo and type 2 feeds CarBInfo; cars under any other type are not
            // copied.
            if (item.Key == 1)
                CarAInfo = info;
            else if (item.Key == 2)
                CarBInfo = info;
        }
        HasData = true;
    }

    public void ListenFirstRecharge()
    {
        Singleton<GlobalDelegate>.Instance.View.OnFocus -= OnFocus;
        // Removing first keeps the handler from being added twice; it is added back only while the
        // tip has not reached its End step.
        if (Singleton<TipFlags>.Instance.GetStep(FocusId.RechargeFocus) != (int)RechargeFocusTipFlags.End)
            Singleton<GlobalDelegate>.Instance.View.OnFocus += OnFocus;
    }

    private void OnFocus(bool val)
    {
        D.LogError("Recharge OnFocus = " + val);
        D.LogError(" GlobalData.Instance.RechargeData.State = " + Singleton<CarRaceGlobal.GlobalData>.Instance.RechargeData.State);
        D.LogError("TipFlags.Instance.GetStep(FocusId.RechargeFocus) = " + Singleton<TipFlags>.Instance.GetStep(FocusId.RechargeFocus));
        if (val && Singleton<CarRaceGlobal.GlobalData>.Instance.RechargeData.State == 1 && Singleton<TipFlags>.Instance.GetStep(FocusId.RechargeFocus) != (int)RechargeFocusTipFlags.End)
            ShowFirstRechargeTips();
    }

    public void ShowFirstRechargeTips()
    {
        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Recharge_Tip_Title"), Singleton<UIText>.Instance.GetTextValue("Recharge_Tip_Content"), Singleton<UIText>.Instance.GetTextValue("DriverLicenseUpgrade_TweenRoot_RootContent_ButtonConfirm_LabelConfirm"), (e) =>
        {
            Singleton<TipFlags>.Instance.SaveStepDone(FocusId.RechargeFocus, (int)RechargeFocusTipFlags.End);
            Singleton<GlobalDelegate>.Instance.View.OnFocus -= OnFocus;
        });
    }
}

public class AwardInfo
{
    public int TmpId, Count, Time, ProductId;

    /// <summary>
    /// Looked up on every read rather than cached; null when the template id is unknown.
    /// </summary>
    public ItemTemplateInfo Info { get { return ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(TmpId); } }
}

public class RechargeTypeInfo
{
    public int Type, Money, ProductId;
}
