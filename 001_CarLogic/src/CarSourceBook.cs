/*
 * Lists cars in the garage source book, filtered by quality, in a recycling wrap table. A filter
 * key picks a list from GarageViewModel into dataSource. The key is "all" or a CarQualityClass
 * name, taken from the clicked toggle's GameObject name. ChangeCarTypeList then hands the list's
 * count to the table, and the table calls OnItemChange for each visible row. That callback fills
 * the row from dataSource[index] and binds its click to the car id. curStrType keeps the last key,
 * so OnEnable can rebuild the same filter when the view model flags the book as stale.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CarLogic;
using Glow11;

public class CarSourceBook : MonoBehaviour
{
    public UIGrid gridCarQuelity;
    public UIWrapTable wrapTable;
    public UIToggle toggleAllCar;
    private bool isInit;
    public System.Action<int> delegateOfShowCarById;
    public System.Action delegateOfResetSpecialGoBack;

    /// <summary>
    /// Holds a reference to a view-model list, not a copy, so row index i maps to element i of
    /// whatever list the current filter selected.
    /// </summary>
    private List<CarVO> dataSource = new List<CarVO>();

    /// <summary>
    /// ChangeCarTypeList treats an empty string like "all", so a refresh before any toggle fires
    /// shows every car.
    /// </summary>
    string curStrType = string.Empty;

    void Awake()
    {
        // Hooked in Awake so the callback is in place before any UpdateWrapTable call asks for
        // rows.
        wrapTable.OnItemChange = OnItemChange;
    }

    void OnEnable()
    {
        if (GarageViewModel.Instance.isNeedUpdateSourceBook)
        {
            // The flag is cleared before rebuilding, so the refresh runs once per change and
            // reuses the filter last chosen.
            GarageViewModel.Instance.isNeedUpdateSourceBook = false;
            ChangeCarTypeList(curStrType);
        }
    }

    // Use this for initialization
    void Start()
    {
        InitCarQualityGrid();
        dataSource = GarageViewModel.Instance.AllCarVOList;
        // Start itself never calls ChangeCarTypeList; the table is filled only by the filter
        // handler or an OnEnable refresh.
        toggleAllCar.value = true;
    }

    void InitCarQualityGrid()
    {
        // Each grid child is named exactly after a CarQualityClass value. Children for qualities
        // with no cars are hidden, and enum values with no matching child are skipped.
        Array array = Enum.GetValues(typeof(CarQualityClass));
        foreach (CarQualityClass item in array)
        {
            Transform tran = gridCarQuelity.transform.Find(item.ToString());
            if (tran != null)
            {
                if (GarageViewModel.Instance.allCarVODicByQuality.ContainsKey(item))
                {
                    tran.gameObject.SetActive(true);
                }
                else
                {
                    tran.gameObject.SetActive(false);
                }
            }
        }

        // Repacks the grid so hidden quality toggles leave no gaps.
        gridCarQuelity.Reposition();
    }

    public void OnClose()
    {
        this.gameObject.SetActive(false);
        if (delegateOfResetSpecialGoBack != null)
        {
            delegateOfResetSpecialGoBack();
        }
    }

    public void OnChangeCarTypeList(GameObject gObj)
    {
        // A toggle reports both turning on and turning off, so the off event is ignored and only
        // the newly selected toggle rebuilds the list.
        if (!gObj.transform.GetComponent<UIToggle>().value)
        {
            return;
        }
        curStrType = gObj.name;
        ChangeCarTypeList(curStrType);
    }

    void ChangeCarTypeList(string strType)
    {
        if (string.IsNullOrEmpty(strType) || strType == "all")
        {
            dataSource = GarageViewModel.Instance.AllCarVOList;
        }
        else
        {
            // The name is parsed case-insensitively; a toggle named neither "all" nor a
            // CarQualityClass member makes Enum.Parse throw.
            CarQualityClass qualitytype = (CarQualityClass)(Enum.Parse(typeof(CarQualityClass), strType, true));
            if (GarageViewModel.Instance.allCarVODicByQuality.ContainsKey(qualitytype))
            {
                dataSource = GarageViewModel.Instance.allCarVODicByQuality[qualitytype];
            }
            else
            {
                // A quality with no entry gets an empty list, so the table shows zero rows instead
                // of keeping the previous filter's cars.
                dataSource = new List<CarVO>();
            }
        }

        // Must follow the dataSource assignment, because the table then requests rows through
        // OnItemChange and those rows read the new list.
        wrapTable.UpdateWrapTable(dataSource.Count, 0);
    }

    void OnItemChange(int index, Transform tran)
    {
        // The index comes from the wrap table and stays below the count last passed to
        // UpdateWrapTable.
        CarVO carVO = dataSource[index];

        //name
        tran.Find("LabelName").GetComponent<UILabel>().text = carVO.CarName;
        //qua
        string rankName = GarageViewModel.Instance.GetCarRankIconName(carVO);
        UISprite spriteQua = tran.Find("SpriteQua").GetComponent<UISprite>();
        spriteQua.spriteName = rankName;
        spriteQua.MakePixelPerfect();
        //level
        CarLevelClass level = carVO.carLevel;
        // Cars at R1 show no level badge; higher levels show the badge sprite supplied by the view
        // model.
        if (level != CarLevelClass.R1)
        {
            tran.Find("CarLevel").gameObject.SetActive(true);
            string levelIcon = GarageViewModel.Instance.GetCarLevelIconName(level);
            tran.Find("CarLevel/SpriteNum").GetComponent<UISprite>().spriteName = levelIcon;
        }
        else
        {
            tran.Find("CarLevel").gameObject.SetActive(false);
        }
        //车顶Tip
        SetTopSprite(carVO, tran);
        //时间
        SetCarState(carVO, tran);
        //texture
        bool isTimeOut = false;
        UtilsEx.GetLeftTime(carVO.end_time, out isTimeOut);
        TextureTemplateViewCtrl textureTemplate = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
        // The car image is grayed when the car is not owned or its end time has passed; only the
        // timeout flag of GetLeftTime is used here.
        textureTemplate.SetGray = isTimeOut || !carVO.IsHave;
        textureTemplate.SetTextureById(carVO.car_id, true);
        //裸体 套装等级图
        TextureTemplateViewCtrl textureTemplateSuit = tran.Find("TextureCarSuit").GetComponent<TextureTemplateViewCtrl>();
        Singleton<CarSuitConfig>.Instance.SetCoolLookLevelIcon(carVO, textureTemplateSuit);

        //btn
        UIButton btn = tran.GetComponent<UIButton>();
        // NGUI finds the handler by this method-name string, so renaming OnCarItemClick breaks the
        // click. The delegate's first parameter carries this row's car id.
        EventDelegate okDelegate = new EventDelegate(this, "OnCarItemClick");
        okDelegate.parameters[0] = new EventDelegate.Parameter(carVO.car_id);
        // The wrap table recycles rows, so the old delegate is cleared first. Otherwise one click
        // would also fire for every car the row showed before.
        btn.onClick.Clear();
        btn.onClick.Add(okDelegate);
    }


    void OnCarItemClick(int carId)
    {
        Loading.ShowSimple(20f, true);
        if (delegateOfShowCarById != null)
        {
            // The panel hides and the callback runs only when the owner set one; the loading
            // indicator shows either way.
            this.gameObject.SetActive(false);
            delegateOfShowCarById(carId);
        }
    }

    /// <summary>
    /// Picks the single status node a row shows: permanent, remaining time, expired, not owned, or
    /// piece progress.
    /// </summary>
    void SetCarState(CarVO carVO, Transform tranItem)
    {
        bool isTimeOut = false;
        string strTime = UtilsEx.GetLeftTime(carVO.end_time, out isTimeOut);

        Transform tranCarTime = tranItem.Find("CarTime");

        // Every status node is switched off first, because a recycled row may still show the
        // previous car's state.
        tranCarTime.Find("Forever").gameObject.SetActive(false);
        tranCarTime.Find("Forever/LabelTimeOrCount").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("永久");
        tranCarTime.Find("LimitCar").gameObject.SetActive(false);
        tranCarTime.Find("TimeOut").gameObject.SetActive(false);

        tranCarTime.Find("NotOwn").gameObject.SetActive(false);

        tranCarTime.Find("CarCompound").gameObject.SetActive(false);

        if (carVO.IsHave) // 跟车库界面不一样
        {
            // Owned cars with no time limit show the permanent node. Time-limited ones show the
            // remaining-time text from GetLeftTime until it runs out, then the expired node.
            if (!carVO.IsTimeLimitCar())
            {
                tranCarTime.Find("Forever").gameObject.SetActive(true);
            }
            else
            {
                if (!isTimeOut)
                {
                    tranCarTime.Find("LimitCar/LabelTimeOrCount").GetComponent<UILabel>().text = strTime;
                    tranCarTime.Find("LimitCar").gameObject.SetActive(true);
                }
                else if (isTimeOut)
                {
                    tranCarTime.Find("TimeOut").gameObject.SetActive(true);
                }
            }

        }
        else if (!carVO.IsHave)
        {
            // Cars unlocked by pieces show pieces held over pieces needed; other unowned cars show
            // the plain not-owned node.
            if (carVO.isCompound)
            {
                //碎片购买
                Transform tranCompound = tranCarTime.Find("CarCompound");
                int spallId = carVO.GetSpallId();
                int needCount = carVO.GetUnlockPieceNeed();
                int haveCount = carVO.GetBagSpallCount();
                // The held count is wrapped in an NGUI color tag. For example, 3 held of 10 needed
                // gives a label reading 3/10 with the 3 colored.
                string text = "[60D92B]" + haveCount + "[-]/" + needCount;
                tranCompound.Find("LabelSpallCount").GetComponent<UILabel>().text = text;

                // A need of zero would divide by zero, so the bar is shown full instead; otherwise
                // 3 of 10 gives 0.3.
                if (needCount == 0)
                {
                    tranCompound.Find("ProcessBar").GetComponent<UIProgressBar>().value = 1;
                }
                else
                {
                    tranCompound.Find("ProcessBar").GetComponent<UIProgressBar>().value = haveCount * 1f / needCount;
                }

                // Meeting or passing the need swaps the inner not-owned marker for the
                // can-compound marker.
                bool isAll = haveCount >= needCount;
                tranCompound.Find("NotOwn").gameObject.SetActive(!isAll);
                tranCompound.Find("CanCompound").gameObject.SetActive(isAll);

                tranCompound.gameObject.SetActive(true);
            }
            else
            {
                tranCarTime.Find("NotOwn").gameObject.SetActive(true);
            }
        }
        else
        {
            UtilsEx.LogError("get car time state wrong");
        }
    }

    void SetTopSprite(CarVO carVO, Transform tranItem)
    {
    }
}
