/*
 * Builds driver skills from config strings and applies their effects to a car model.
 * CreateDriverSkill chooses a subclass by numeric type: 1 to 4 are after-race skills that do
 * nothing, 101 and 102 change engine curves, 103 raises the gas factor and 104 extends nitro time.
 * It then fills the common fields and starts loading the skill's icon. Icons are kept in one
 * static dictionary keyed by skill id and shared by all skills. GetSkillIconByID reads that
 * dictionary, and DestroyAllSkillIcon releases and empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AdditionalMethod;

using UnityEngine;



public abstract class DriverSkillBase
{
    /// <summary>
    /// 技能数据
    /// </summary>
    protected int _skillId;
    protected int _skillType;
    protected string _skillName;
    /// <summary>
    /// Holds the race modes in which the skill applies; IsInScope tests membership.
    /// </summary>
    protected List<int> _skillScope;
    /// <summary>
    /// The three values stay raw strings and are parsed only by the subclasses that use them.
    /// </summary>
    protected string _skillValue;
    protected string _skillValue2;
    protected string _skillValue3;
    protected string _skillDesc;
    protected string _skillIcon;
    protected UnityEngine.Object _skillIconObject;

    public int SkillID
    {
        get { return _skillId; }
        set { _skillId = value; }
    }
    public int SkillType
    {
        get { return _skillType; }
        set { _skillType = value; }
    }
    public string SkillName
    {
        get { return _skillName; }
        set { _skillName = value; }
    }
    public List<int> SkillScope
    {
        get { return _skillScope; }
        set { _skillScope = value; }
    }
    public string SkillValue
    {
        get { return _skillValue; }
        set { _skillValue = value; }
    }
    public string SkillValue2
    {
        get { return _skillValue2; }
        set { _skillValue2 = value; }
    }
    public string SkillValue3
    {
        get { return _skillValue3; }
        set { _skillValue3 = value; }
    }
    public string SkillDesc
    {
        get { return _skillDesc; }
        set { _skillDesc = value; }
    }
    public string SkillIcon
    {
        get { return _skillIcon; }
        set { _skillIcon = value; }
    }

    /// <summary>
    /// 继承重写这个方法来达到不同的效果
    /// </summary>
    /// <param name="argObj">外界给予了A class赛车逻辑信息</param>
    public abstract void ApplySkill(object argObj);

    public DriverSkillBase()
    {
        _skillScope = new List<int>();
        _skillIconObject = null;
    }

    /// <summary>
    /// 车主技能道具共享静态buffer
    /// </summary>
    protected static Dictionary<string, BaseGenerate> _skillIconBuffer = null;


    /*
        // balanceNum：经验值加成
        // pastDistance:路程加成（经验奖励中出现）
        // density:概率（经验奖励中出现）
        // boostDensity:氮气概率加成
        // fuelTime:氮气时间加成类型
        // fuel:氮气量加成类型

     */
    public static DriverSkillBase CreateDriverSkill(string skillId, string skillType,string skillName,string skillScope
        , string skillValue, string skillValue2, string skillValue3, string skillDesc, string skillicon)
    {
        DriverSkillBase dsb = null;
        // A non-numeric type throws from int.Parse. A type with no case, such as 5, leaves dsb
        // null, so null is returned and no icon is loaded.
        int skillTypeId = int.Parse(skillType);
        switch (skillTypeId)
        {
            case 1: //经验率
            case 2: //路程增长
            case 3: //获得概率
            case 4: //氮气概率增加
                dsb = new DriverSkillInResult();
                break;

            case 101: //暂时提速
            case 102:
                dsb = new DriverSkillAddSpeed();
                break;
            case 103://加气率
                dsb = new DriverSkillAddGasCollection();
                break;
            case 104: //加气时间
                dsb = new DriverSkillAddGasTime();
                break;


        }
        if (dsb != null)
        {
            dsb.SkillID = int.Parse(skillId);
            dsb.SkillType = skillTypeId;
            dsb.SkillName = skillName;
            // Scope text such as "1;3;5" becomes [1, 3, 5]. An empty segment, including an empty
            // scope string, throws FormatException.
            string[] huozhe1 = skillScope.Split(';');
            for (int j = 0; j < huozhe1.Length; j++)
            {
                dsb.SkillScope.Add(int.Parse(huozhe1[j]));
            }

            dsb.SkillValue = skillValue;
            dsb.SkillValue2 = skillValue2;
            dsb.SkillValue3 = skillValue3;
            dsb.SkillDesc = skillDesc;
            dsb.SkillIcon = skillicon;
            // The icon load must come after SkillID and SkillIcon are set, because the path comes
            // from _skillIcon and the callback keys the buffer by _skillId.
            dsb.LoadSkillIcon();
        }
        return dsb;
    }

    public static void DestroyAllSkillIcon()
    {
        // The buffer stays null until the first LoadSkillIcon call.
        if (_skillIconBuffer == null)
        {
            return;
        }
        foreach (var buffer in _skillIconBuffer)
        {
            // Each loaded resource is destroyed, and then the dictionary is emptied so that later
            // loads can add entries again.
            buffer.Value.OnDestory(0f);
        }
        _skillIconBuffer.Clear();
    }
    public static Texture2D GetSkillIconByID(string skillId)
    {
        Texture2D tex = null;
        // The buffer must already exist from a LoadSkillIcon call. The method returns null for an
        // unknown id or when the stored object is not a Texture2D.
        if (_skillIconBuffer.ContainsKey(skillId))
        {
            tex = _skillIconBuffer[skillId].BaseLoadObject as Texture2D;
        }
        return tex;
    }

    protected void LoadSkillIcon()
    {
        string puuid = Utils.GetIconPath(_skillIcon);
        string file = _skillIcon;
        if (_skillIconBuffer == null)
        {
            _skillIconBuffer = new Dictionary<string, BaseGenerate>();
        }
        Singleton<ResourcesManager>.Instance.CreatBase(puuid, file, (bg, extra) =>
        {
            // Only the first resource stored for an id is kept; a later load for the same id
            // destroys its own resource at once, so the buffer holds one entry per skill id.
            if (!_skillIconBuffer.ContainsKey(_skillId.ToString()))
            {
                _skillIconBuffer.Add(_skillId.ToString(), bg);
            }
            else
            {
                bg.OnDestory(0f);
                bg = null;
            }
        }, null, true, true, false, false, false);
    }

    public virtual bool IsInScope(int raceMode)
    {
        return _skillScope.Contains(raceMode);
    }
}

/// <summary>
/// 赛后类道具，取值范围[1-8]
/// </summary>
public class DriverSkillInResult : DriverSkillBase
{
    public DriverSkillInResult() { }

    public override void ApplySkill(object argObj)
    {
        D.Log("do nothing");
    }
}

/// <summary>
/// 101：临时提速道具 102：临时热血提速道具
/// </summary>
public class DriverSkillAddSpeed : DriverSkillBase
{
    public DriverSkillAddSpeed() { }

    public override void ApplySkill(object argObj)
    {
        CarLogic.CarModel car = (CarLogic.CarModel)argObj;
        // The values are placed in the order third, first, second, matching EngineCurves 0, 1 and
        // 2. For example, with value "5", value2 "" and value3 "2", curve 0 gets "2", curve 1 gets
        // "5" and curve 2 is left unchanged. Nothing is applied when the first value is empty.
        string[] tarr = new string[] { _skillValue3, _skillValue, _skillValue2 };
        if (car != null && !string.IsNullOrEmpty(_skillValue))
        {
            for (int i = 0; i < tarr.Length; i++)
            {
                if (!string.IsNullOrEmpty(tarr[i]))
                {
                    ExtensioMethods.Add(car.EngineCurves[i], tarr[i]);
                }
            }
        }
    }
}

/// <summary>
/// 103：临时提升氮气生成率道具
/// </summary>
public class DriverSkillAddGasCollection : DriverSkillBase
{
    public DriverSkillAddGasCollection() { }

    public override void ApplySkill(object argObj)
    {
        CarLogic.CarModel car = (CarLogic.CarModel)argObj;
        if (car != null && !string.IsNullOrEmpty(_skillValue))
        {
            // The parsed value is added to the current factor, so each call raises it again.
            // float.Parse throws on text that is not a number.
            car.GasFactor += float.Parse(_skillValue);
        }
    }
}

/// <summary>
/// 104：临时提升氮气持续时间道具
/// </summary>
public class DriverSkillAddGasTime : DriverSkillBase
{
    public DriverSkillAddGasTime() { }

    public override void ApplySkill(object argObj)
    {
        CarLogic.CarModel car = (CarLogic.CarModel)argObj;
        if (car != null && !string.IsNullOrEmpty(_skillValue))
        {
            // The parsed value is added to the current nitro time, so repeated calls stack.
            car.N2ForceTime += float.Parse(_skillValue);
        }
    }
}
