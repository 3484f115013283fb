/*
 * Helpers for gamble prize lists and the gamble window. A prize counts as a car when
 * ShopDataManager reports main item type 1 for its template. GetLeftTime and GetCarIds both filter
 * through GetCarList, so their arrays have the same length and order and can be read side by side.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GambleDefine {
    // Draw reply codes, as UIDiamondGamble tests them: result 0, and 1 in parms[4] for a free draw.
    public enum Result { SUCCESS = 0 }
    public enum FreeResultType { SUCCESS = 1 }

    public static int[] GetLeftTime(List<GamblePrizeData> prizes) {
        List<GamblePrizeData> carList = GetCarList(prizes);
        int[] leftTime = new int[carList.Count];
        for (int i = 0; i < carList.Count; i++) {
            leftTime[i] = carList[i].Day;
        }
        return leftTime;
    }

    /// <summary>
    /// From one hour up, the result is only the localized hours text with the hour count, and
    /// minutes are dropped. Under an hour it gives zero-padded mm:ss, e.g. 125 gives 02:05 and 3599
    /// gives 59:59, while 3725 gives the hours text with 1.
    /// </summary>
    public static string ScondsFormat(int leftSeconds) {
        string temp = null;
        int hour = leftSeconds / (60 * 60);
        if (hour > 0) {
            temp = String.Format(Singleton<UIText>.Instance.GetTextValue("GamblePrefab_Const_Hours"), hour);
        }
        else {
            int minute = (leftSeconds / 60) % 60;
            int second = leftSeconds % 60;
            temp = (minute < 10 ? ("0" + minute) : (minute + "")) + ":" + (second < 10 ? ("0" + second) : (second + ""));
        }
        D.Log(temp);
        return temp;
    }

    public static int[] GetCarIds(List<GamblePrizeData> prizes) {
        List<GamblePrizeData> carList = GetCarList(prizes);
        int[] leftTime = new int[carList.Count];
        for (int i = 0; i < carList.Count; i++) {
            leftTime[i] = carList[i].TemplateID;
        }
        return leftTime;
    }

    /// <summary>
    /// Each call scans the whole list again; matching prizes keep their original order.
    /// </summary>
    private static List<GamblePrizeData> GetCarList(List<GamblePrizeData> prizes) {
        List<GamblePrizeData> carList = new List<GamblePrizeData>();
        foreach (GamblePrizeData prize in prizes) {
            if (ShopDataManager.GetInstance().GetMainItemTypeByTemplateId(prize.TemplateID) == 1) {
                carList.Add(prize);
            }
        }
        return carList;
    }

    /// <summary>
    /// Stops at the first car; an empty list gives false.
    /// </summary>
    public static bool hasCarPrizes(List<GamblePrizeData> prizes) {
        foreach (GamblePrizeData prize in prizes) {
            if (ShopDataManager.GetInstance().GetMainItemTypeByTemplateId(prize.TemplateID) == 1) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Hides the draw animation and the prize display and shows the root tween object, skipping any
    /// that are null; UIGambleWindow.Current itself is not checked.
    /// </summary>
    public static void ResetGambleUI() {
        GameObject gobj = UIGambleWindow.Current.GobjGambleAnim;
        if (gobj != null) {
            gobj.SetActive(false);
        }
        gobj = UIGambleWindow.Current.GobjGamblePrizes;
        if (gobj != null) {
            gobj.SetActive(false);
        }
        gobj = UIGambleWindow.Current.GobjRootTween;
        if (gobj != null) {
            gobj.SetActive(true);
        }
    }
}
