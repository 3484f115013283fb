/*
 * Fills the basic info panel for one car: name, type, time-limit label, level and rank icons, six
 * star sprites and a cool-look icon. InitUI and InitUIByShop both store the car and run the same
 * setup steps. The shop variant also refreshes the performance bars on a separate component and
 * shows BasicInfos, while InitUI sets the cool-look icon instead. BasicSetting stores the flags
 * that these steps read, so it must run before InitUI for the left-time flag to apply.
 * UpdateStarUI lights only the star for the current level after a star rise.
 */
using UnityEngine;
using CarLogic;

public class CarInfosViewCtrl : MonoBehaviour
{
    public UILabel _labelCarName;
    public UILabel _labelCarType;
    public UIGrid _gridStars;
    public UISprite _spriteCarLevelIcon;
    public TextureTemplateViewCtrl ttvcCoolLook;
    public GameObject _gObjCarChips;
    public GameObject BasicInfos;
    public GameObject _effectStarUpgrade;
    public GameObject _gObjLimitTime;
    public GameObject _CarDevicePerformances;
    private bool _isShowAddScore = false;
    private bool _isShowChip = false;
    private CarVO CarVo=null;
    public ChipIconSmallCtrl[] ChipIconSmallCtrl = new ChipIconSmallCtrl[4];
    private bool _isShowLeftTime = true;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// All three flags default when omitted: left time is shown, and add-score and chips are not.
    /// </summary>
    public void BasicSetting(bool isShowAddScore = false,
                        bool isShowChip = false,
                        bool isShowLeftTime = true)
    {
        _isShowAddScore = isShowAddScore;
        _isShowChip = isShowChip;
        _isShowLeftTime = isShowLeftTime;
    }

    public void InitUI(CarVO carVo)
    {
        CarVo = carVo;

        InitBasicUI();

        InitBasicScore();
        InitCarLevelIcon();
        
        InitStarUI();
        
        InitChips();
        UpdateCarCoolLookLevelIcon(carVo);
    }

    public void InitUIByShop(CarVO carVo)
    {
        CarVo = carVo;
        InitBasicUI();
        InitBasicScore();
        InitCarLevelIcon();
        // _CarDevicePerformances must carry a CarPerformanceViewCtrl component.
        _CarDevicePerformances.GetComponent<CarPerformanceViewCtrl>().UpdateAllBasicUI(CarVo);
        InitStarUI();

        InitChips();
        BasicInfos.SetActive(true);
    }

    public void UpdateCarCoolLookLevelIcon(CarVO carVo)
    {
        Singleton<CarSuitConfig>.Instance.SetCoolLookLevelIcon(carVo, ttvcCoolLook);
    }

    void InitBasicUI()
    {
        _labelCarName.text = CarVo.CarName;

        if (_labelCarType != null)
            _labelCarType.text = ShopDataManager.GetInstance().GetCarTypeByCarId(CarVo.car_id);
        // The label is hidden for unowned cars or when the caller turned left time off. Otherwise
        // owned cars fall into a time-limited case or a permanent case.
        if (!CarVo.IsHave || !_isShowLeftTime)
        {
            _gObjLimitTime.SetActive(false);
        }
        else if (CarVo.IsTimeLimitCar())
        {
            bool outTime = false;
            // GetLeftTime sets outTime; an expired car hides the label instead of showing a time.
            string leftTime = UtilsEx.GetLeftTime(CarVo.end_time, out outTime);

            if (!outTime)
            {
                _gObjLimitTime.SetActive(true);
                // The suffix appended after the time differs for experience cars and for other
                // time-limited cars.
                if (CarVo.isExperience)
                    leftTime += Singleton<UIText>.Instance.GetTextValue("Garage_Experience");
                else
                    leftTime += Singleton<UIText>.Instance.GetTextValue("Garage_Limit");
                _gObjLimitTime.transform.Find("Label").GetComponent<UILabel>().text = leftTime;
            }
            else
            {
                _gObjLimitTime.SetActive(false);
            }
        }
        else
        {
            // Owned cars with no time limit show the "Garage_Forever" text.
            _gObjLimitTime.transform.Find("Label").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("Garage_Forever");
            _gObjLimitTime.SetActive(true);
        }
    }


    void InitCarLevelIcon()
    {
        CarLevelClass levelClass = CarVo.carLevel;
        // R1 hides the level icon's parent, and every other class, including R0, shows the icon
        // name that the view model gives.
        if (levelClass == CarLevelClass.R1)
        {
            _spriteCarLevelIcon.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            _spriteCarLevelIcon.transform.parent.gameObject.SetActive(true);
            string iconName = GarageViewModel.Instance.GetCarLevelIconName(levelClass);
            _spriteCarLevelIcon.spriteName = iconName;
        }

        string spritename = GarageViewModel.Instance.GetCarRankIconName(CarVo);
        // The rank sprite is optional; it is set only when the path exists under this object.
        Transform spriteCarLevel = transform.Find("BasicInfos/SpriteCarClass");
        if (spriteCarLevel != null)
        {
            UISprite spriteLevelIcon = spriteCarLevel.GetComponent<UISprite>();
            spriteLevelIcon.spriteName = spritename;
        }
    }

    void InitStarUI()
    {
        int starLevel = CarVo.starLevel;

        // Stars 1 to starLevel get the lit sprite and the rest up to 6 get the dim one, e.g.
        // starLevel 2 lights SpriteStar1 and SpriteStar2 and dims 3 to 6. Missing star children
        // are skipped.
        for (int i = 0; i < starLevel; ++i)
        {
            string spriteName = "BasicInfos/GridStars/SpriteStar" + (i + 1);
            Transform spriteTransform = transform.FindChild(spriteName);
            if (spriteTransform != null)
            {
                UISprite spriteStar = spriteTransform.GetComponent<UISprite>();
                spriteStar.spriteName = "GarageScene_xixi_Background_Normal";
            }
        }

        for (int i = starLevel; i < 6; ++i)
        {
            string spriteName = "BasicInfos/GridStars/SpriteStar" + (i + 1);
            Transform spriteTransform = transform.FindChild(spriteName);
            if (spriteTransform != null)
            {
                UISprite spriteStar = spriteTransform.GetComponent<UISprite>();
                spriteStar.spriteName = "GarageScene_xixibuk_Background_Normal";
            }
        }
    }

    void InitChips()
    {
    }

    public void UpdateChips()
    {
    }

    public void InitBasicScore()
    {
    }

    public void UpdateAddScore(DeviceType dt)
    {
    }

    public void UpdateStarUI()
    {
        int starLevel = CarVo.starLevel;
        // Only levels 1 to 6 map to a sprite, e.g. level 3 lights SpriteStar3 and leaves the other
        // stars as they were; other values log an error. The sprite for that level must exist.
        if ((starLevel >= 1 && starLevel <= 6))
        {
            string spriteName = "BasicInfos/GridStars/SpriteStar" + (starLevel);
            UISprite spriteStar = transform.FindChild(spriteName).GetComponent<UISprite>();
            spriteStar.spriteName = "GarageScene_xixi_Background_Normal";
        }
        else
        {
            
            D.LogError("star levelUp something wrong");
        }
    }

    public void IsShowAddScore(bool isShow)
    {
    }

    public void HideEffectOfStarUpgrade()
    {
    }
}
