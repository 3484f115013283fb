/*
 * Drives one activity row in the UI. InitUI stores the ActivityAct, sets the title and progress
 * label and the award-state button, then creates one ItemViewCtrl per shown award under the grid.
 * UpdateUI only refreshes the label and button state and creates no new items. The award and rank
 * buttons open a loading indicator before asking ActivitySceneViewModel for data, and they pass it
 * an action that shows a failure toast. DestroyAllChildItem clears the grid's children so InitUI
 * can fill it again.
 */
using UnityEngine;

public class ActivityActViewCtrl : MonoBehaviour {
    public UIGrid grid;
    public GameObject awardItem;

    public GameObject _gObjAwardCanGet;
    public GameObject _gObjAwardHadGet;
    public GameObject _gObjAwardWaitGet;
    public GameObject _gObjAwardNotOpen;

    public UILabel _labelActivityInfo;
    public GameObject _btnRank;

    private ActivityAct activityAct;

    public void DestroyAllChildItem()
    {
        // This local grid is found by the child path "GiftGridPrefab" and hides the serialized
        // grid field of the same name.
        UIGrid grid = transform.Find("GiftGridPrefab").GetComponent<UIGrid>();
        foreach (Transform transChild in grid.GetChildList())
        {
            DestroyImmediate(transChild.gameObject);
        }
    }

  

    public void UpdateUI(ActivityAct act)
    {
        activityAct = act;
        SetStateOfBtnAward(activityAct.awardState);
        // The label is only rewritten when showProg is set; otherwise the earlier text stays. A
        // Recharge activity always gets an empty label here.
        if(activityAct.showProg)
        {
            string str = act.actTitle;
            str = str + " " + activityAct.progNow + "/" + activityAct.progTotal;
            _labelActivityInfo.text = str;

            if(act.actType == (int)TypeOfActAward.Recharge)
            {
                _labelActivityInfo.text = string.Empty;
            }
        }
    }

    public void InitUI(ActivityAct act,System.Action<int,int,int> acOfAwardClick=null)
    {
        activityAct = act;
        SetStateOfBtnAward(act.awardState);
        string str = act.actTitle;
        if(act.showProg)
        {
            // Example: title "Daily" with progNow 2 and progTotal 5 gives "Daily 2/5".
            str = str + " " + act.progNow + "/" + act.progTotal;
        }
        _labelActivityInfo.text = str;

        // For Recharge the label is replaced by the localized limit text followed by
        // progNow/progTotal, and it is blanked when progTotal is 0.
        if (act.actType == (int)TypeOfActAward.Recharge)
        {
            _labelActivityInfo.text = Singleton<UIText>.Instance.GetTextValue("兑换限制次数") + act.progNow + "/" + act.progTotal;
            if (act.progTotal == 0)
            {
                _labelActivityInfo.text = string.Empty;
            }
        }

        // Login activities show every award in the grid, while other types leave out the last one.
        // For Recharge that last award goes to the separate AwardItem below. Example: 5 awards of
        // type Recharge give 4 grid items. With an empty list and a non-Login type the count is
        // -1, so the loop does not run.
        int itemCount = (act.actType == (int)TypeOfActAward.Login) ? act.awardList.Count : (act.awardList.Count - 1);
        if (act.actType == (int)TypeOfActAward.Recharge)
        {
            ShowPlusSign(itemCount);
        }


        for(int i = 0;i<itemCount;++i)
        {
            ActivityAward award = activityAct.awardList[i];
            GameObject item = Instantiate(awardItem);
            item.SetActive(true);
            item.transform.parent = grid.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            ItemViewCtrl ctrl = item.transform.GetComponent<ItemViewCtrl>();
            if (act.actType == (int)TypeOfActAward.Login)
            {
                ctrl.UpdateAllUI(award.id, award.count, award.time,true,true,false);
            }
            else
            {
                ctrl.UpdateAllUI(award.id, award.count, award.time,true,true,true);
            }

            // The click callback is only set when one is given, so otherwise the item keeps
            // whatever handler it already has.
            if(acOfAwardClick != null)
            {
                ctrl.actionOnClick = acOfAwardClick;
            }
        }

        // The final award is written into the fixed "AwardItem" child. The background grows to a
        // height of 246 when there are more than 4 awards and is 146 otherwise.
        if (act.actType == (int)TypeOfActAward.Recharge && activityAct.awardList.Count > 0)
        {
            ActivityAward award = activityAct.awardList[activityAct.awardList.Count-1];
            ItemViewCtrl ctrl = transform.Find("AwardItem").GetComponent<ItemViewCtrl>();
            ctrl.UpdateAllUI(award.id, award.count, award.time,true,true,false);
            UISprite sprite = transform.Find("SpriteBg").GetComponent<UISprite>();

            sprite.height = (activityAct.awardList.Count > 4) ? 246 : 146;

            if(acOfAwardClick != null)
            {
                ctrl.actionOnClick = acOfAwardClick;
            }
        }
        // Reposition lays out the newly parented items in the grid.
        grid.Reposition();
    }

    public void InitUI(ActivityStyle style, GiftUnit giftUnit)
    {
    }

    /// <summary>
    /// Counts from 1 to 3 use "item3", adding "+1" when the count is above 1 and "+2" when it is
    /// above 2. Any other count, including 0 or -1, uses "item4", adding "+3" above 4 and "+4"
    /// above 5. Example: 6 shows item4 with both labels, and 4 shows item4 alone.
    /// </summary>
    public void ShowPlusSign(int count)
    {
        if(count >= 1 && count <= 3)
        {
            transform.Find("item3").gameObject.SetActive(true);

            if (count > 1)
            {
                transform.Find("item3/Label+1").gameObject.SetActive(true);
            }
            if (count > 2)
            {
                transform.Find("item3/Label+2").gameObject.SetActive(true);
            }
        }
        else
        {
            transform.Find("item4").gameObject.SetActive(true);
            if (count > 4)
            {
                transform.Find("item4/Label+3").gameObject.SetActive(true);
            }
            if (count > 5)
            {
                transform.Find("item4/Label+4").gameObject.SetActive(true);
            }
        }
    }

    public void SetStateOfBtnAward(AwardState state)
    {
        // All four state objects are hidden first so that at most one is visible afterwards. An
        // unknown state logs an error and leaves all of them hidden.
        _gObjAwardCanGet.SetActive(false);
        _gObjAwardHadGet.SetActive(false);
        _gObjAwardWaitGet.SetActive(false);
        _gObjAwardNotOpen.SetActive(false);

        switch (state)
        {
            case AwardState.CanGet:
                {
                    _gObjAwardCanGet.SetActive(true);
                    break;
                }
            case AwardState.HadGet:
                {
                    _gObjAwardHadGet.SetActive(true);
                    break;
                }
            case AwardState.WaitGet:
                {
                    _gObjAwardWaitGet.SetActive(true);
                    break;
                }
            case AwardState.NotOpen:
                {
                    _gObjAwardNotOpen.SetActive(true);
                    break;
                }
            default:
                {
                    D.LogError("something wrong");
                    break;
                }
        }
    }

    public void OnRequestAward()
    {
        // This action is handed to Loading.ShowSimple. It shows the get-failed toast and dismisses
        // the global loading key.
        System.Action action = () =>
        {

            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MailExView_GetFail"), 1.0f, ToastMark.correct);
            Loading.DismissImmediate(LoadingKey.Global);
        };
        Loading.ShowSimple(10, true, action);
        GarageViewModel.Instance.NewCarEventLock = true;
        // The request uses the activityAct stored by InitUI or UpdateUI, so one of them must have
        // run first.
        ActivitySceneViewModel.Instance.RequestActivityAward(activityAct.id);
    }

    public void OnShowRank()
    {
        int id = activityAct.id;
        System.Action action = () =>
        {

            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MapChallengeRankListPrefab_GetDataFail"), 2.0f, ToastMark.correct);
        };
        // Unlike the award request, this loading passes false as the second argument, and its
        // action only shows the rank-data failure toast.
        Loading.ShowSimple(5, false, action);

        ActivitySceneViewModel.Instance.RequestRank(id);
    }
}
