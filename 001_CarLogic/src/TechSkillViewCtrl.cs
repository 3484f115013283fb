/*
 * Shows one chip as a selectable skill slot. Init stores the chip data and a selection callback,
 * then fills the name, level and icon from the static chip info in TechViewModel. UpdateUI
 * rewrites the level, and OnChoice reports the slot to its owner when its toggle turns on. The
 * icon texture loads asynchronously, so MainTexture stays null until the load callback has run.
 */
using System;

using UnityEngine;

public class TechSkillViewCtrl : MonoBehaviour
{
    public UILabel      _labelSkillName;
    public UILabel      _labelSkillLV;
    public UITexture    _textureSkillIcon;
    public ChipType     _chipType;

    private Texture _mainTexture;

    ChipVo chipData;
    System.Action<TechSkillViewCtrl> _callBackOfSkillChange;

    public ChipVo ChipData                        { get { return chipData; } }
    public Texture MainTexture          { get { return _mainTexture; } }

    #region 相  关  事  件
    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

    #region 业  务  函  数

    /// <summary>
    /// The chip's ChipId must exist in TechViewModel.ChipInfos, because the dictionary indexer
    /// throws KeyNotFoundException otherwise.
    /// </summary>
    public void Init(ChipVo _chipData, System.Action<TechSkillViewCtrl> callBackOfSkillChange = null)
    {
        chipData = _chipData;
        _callBackOfSkillChange = callBackOfSkillChange;
        ChipInfo chipInfo = Singleton<TechViewModel>.Instance.ChipInfos[ChipData.ChipId];
        SkillLevelInfo skillInfo = chipInfo.GetSkillLevelInfo(ChipData.Level);
        InitUI();

    }

    public void HideName()
    {
        _labelSkillName.gameObject.SetActive(false);
        _labelSkillLV.gameObject.SetActive(false);
        this.FindPath<GameObject>("SpriteLVIcon").SetActive(false);
        this.FindPath<GameObject>("SpriteEdge").SetActive(false);
    }

    /// <summary>
    /// 初始化芯片显示
    /// </summary>
    void InitUI()
    {
         

        ChipInfo chipInfo = Singleton<TechViewModel>.Instance.ChipInfos[chipData.ChipId];
        _labelSkillName.text = chipInfo.ChipName;
        _labelSkillLV.text = "" + chipData.Level;

        // The loaded texture is also stored on the shared ChipInfo as PowerTex, which
        // TechViewModel.OnRelease sets back to null.
        Singleton<ResourcesManager>.Instance.CreatBase("Icon/skill_" + chipData.ChipId, (bg, extra) =>
        {

            chipInfo.PowerTex = bg.BaseLoadObject as Texture;
            _mainTexture = chipInfo.PowerTex;
            _textureSkillIcon.mainTexture = chipInfo.PowerTex;

        });
        SkillLevelInfo skillInfo = chipInfo.GetSkillLevelInfo(ChipData.Level);

        // At the top level, one of two marker children is switched on: "xinpian02" for race chips
        // and "xinpian01" for prop chips. Other chip types get no marker, and this class never
        // switches a marker off.
        if (skillInfo.HasNextLevel() == false)      // 技能可用等级有 1,2,3,4,5 
        {
            if (_chipType == ChipType.ChipRace)
            {
                transform.Find("xinpian02").gameObject.SetActive(true);
            }
            else if (_chipType == ChipType.ChipProp)
            {
                transform.Find("xinpian01").gameObject.SetActive(true);
            }
        }




    }

    public void UpdateUI(int skillLevel)
    {
        
        _labelSkillLV.text = "" + skillLevel;

        // Writes the new level into the ChipVo passed to Init, so anyone holding the same object
        // sees it too.
        chipData.Level = skillLevel;
        ChipInfo chipInfo = Singleton<TechViewModel>.Instance.ChipInfos[chipData.ChipId];
        SkillLevelInfo skillInfo = chipInfo.GetSkillLevelInfo(ChipData.Level);

        if (skillInfo.HasNextLevel() == false)      // 技能可用等级有 1,2,3,4,5 
        {
            if (_chipType == ChipType.ChipRace)
            {
                transform.Find("xinpian02").gameObject.SetActive(true);
            }
            else if (_chipType == ChipType.ChipProp)
            {
                transform.Find("xinpian01").gameObject.SetActive(true);
            }
        }
    }
    #endregion

    #region  事  件
    public void OnChoice()
    {
       
        // Only the toggle turning on triggers the callback, so a deselection within a toggle group
        // is not reported.
        if (gameObject.GetComponent<UIToggle>().value == true && _callBackOfSkillChange != null)
            _callBackOfSkillChange(this);
    }
    #endregion

    void OnDestroy()
    {
    }
  
}
