/*
 * Holds the scene references for the chip tech screen: up to twelve skill slot views, energy and
 * experience labels and bars, level-up and critical-hit effects, and the parent for the car list,
 * plus the selected slot and its energy count.
 */
using UnityEngine;

public class TechViewCtrl : MonoBehaviour
{
    #region 数据绑定
    /// <summary>
    /// Unity serialises this public array, so the size set in the Inspector takes precedence over
    /// the twelve slots created here.
    /// </summary>
    public TechSkillViewCtrl[] _allTechSkillVewCtrl = new TechSkillViewCtrl[12];

    //Icon
    public UITexture _textureSkillIcon;
    //石头（能量和数量）
    public UILabel _labelAllEnergyCount;

    public UILabel _labelDes1;
    public UILabel _labelDes2;
    
    //进度条标签
    public UILabel _labelExpHad;
    public UILabel _labelExpUpgradeNeed;
    
    /// <summary>
    /// One bar shows the experience already held and the other the amount being added.
    /// </summary>
    public UIProgressBar _progressBarHadExp;
    public UIProgressBar _progressBarAddExp;
    
    //能量十连
    public UITexture _textureEnergyTenIcon;
    public UITexture _textureEnergyOnceIcon;
    public UILabel _labelEnergyCountInBag;
    public UILabel _labelEnergyMostCount;
    public UILabel _labelEnergyTenValue;
    public UILabel _labelEnergyOnceValue;

    //提醒信息
    public UILabel _labelWarning;


    public GameObject _gObjCarList;                 //挂载 车辆模版的父节点

    public GameObject rootEngryChargeOnce;
    
    #endregion

    #region 按 钮 事 件

    #endregion

    #region UI 变  量
    GameObject  _gObjCarTemplate;
    UITexture _textureSkill;
    UILabel _labelSkillName;
    UILabel _labelSkillLV;
    UILabel _labelSkillDes;

    UIGrid _gridCarList;
    #endregion

    #region 输出资源
    public GameObject _effectBaoji;
    public GameObject _effectLevelUp;
    public GameObject _baoji;
    public UILabel _labelWarnNoShowCarList;
    #endregion

    #region 中 间 变 量
    TechSkillViewCtrl _currentTechSkillViewCtrl;          // 当前选中的技能
    int _currentSkillEnergyCount;                      // 当前技能的能量计数


    Tip tipTech;

    #endregion

    #region 相  关  事  件


    #endregion
}
