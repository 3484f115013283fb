/*
 * Holds one car's state and derives its stats, upgrade rules and score from config tables. Setting
 * car_id clears the cached table lookups, resolves the car's class and type, and creates chip
 * records in the TechViewModel singleton. Most other members read carInfo, which looks up the
 * car's config by that id on every access. Performance values start from base config, add
 * device-upgrade bonuses scaled by per-type factors, then apply the buff of any equipped suit part
 * whose buff type matches. Chip levels live in TechViewModel, not here, so chip records must exist
 * for the id before skill or score queries run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AdditionalMethod;

public class CarVO : System.ICloneable
{
    public int part_cout;
    public int[] part_values;// 配件ID
    public int gem_count;
    public int[] gem_types;
    public bool[] gem_opens;
    public int[] gem_ids;
    /// <summary>
    /// Clone and Copy do not carry this field, the part and gem arrays, streng_count or the fail
    /// counters.
    /// </summary>
    public string keepCardIds = string.Empty;

    public int car_color;
    public int car_color_RGB;
    public int buy_time;                        // 买入时间
    public int start_time;         // 车灵开始时间
    /// <summary>
    /// end_time of zero or below means no time limit: CanDrive then returns true and IsTimeLimitCar
    /// returns false.
    /// </summary>
    public int end_time;           // 车灵结束时间

    public int streng_count;//改装次数

    /// <summary>
    /// These flag properties compare one carInfo field against a constant and fetch carInfo again
    /// on every read, so they need a car_id that has a config row.
    /// </summary>
    public bool isShowInSourceBook
    {
        get
        {
            return carInfo.m_showState == 1;
        }
    }

    public bool isExperience
    {
        get
        {
            return carInfo.m_carState == 1;
        }
    }

    public bool isCompound
    {
        get
        {
            // Uses the same field that GetUnlockPieceNeed returns; any nonzero piece requirement
            // counts as compound.
            return carInfo.m_pieceNeed != 0;
        }
    }

    /// <summary>
    /// 车辆是否可保养
    /// </summary>
    public bool isMainTain
    {
        get
        {
            return carInfo.m_isKeep == 1;
        }
    }

    public bool isUpgrade
    {
        get
        {
            return carInfo.m_upgrade == 1;
        }
    }

    //星星等级
    public int starLevel;
    public string realCarName;

    //组件原等级
    public Int accSpeedLevel;
    public Int maxSpeedLevel;
    public Int steerLevel;
    public Int gasCollectionLevel;
    public Int driftLevel;
    public Int bigPowerLevel;

    //是否没买锁定 
    private bool _isCarLock = false;
    public bool IsCarLock
    {
        get { return _isCarLock; }
        set { _isCarLock = value; }
    }
    //是否拥有
    private bool _isHave = true;
    public bool IsHave
    {
        get { return _isHave; }
        set { _isHave = value; }
    }

    //当前装备的显性部件的Id
    public List<int> equipSuitPartIds = EquipSuitPartInitIds;
    public static List<int> EquipSuitPartInitIds
    {
        get
        {
            List<int> ret = new List<int>();
            //初始的5个都为0，表示都没有装备
            ret.Add(0);//进攻套
            ret.Add(0);//前进套
            ret.Add(0);//漂移套
            ret.Add(0);//防守套
            ret.Add(0);//后退套
            return ret;
        }
    }

    /// <summary>
    /// Null means not yet looked up; the car_id setter resets it so the next read loads the row for
    /// the new id.
    /// </summary>
    private bool? _isOpenCoolLook;
    /// <summary>
    /// 当前赛车有没永久的额外属性
    /// </summary>
    public bool IsOpenCoolLook
    {
        get
        {
            // A missing config row caches false, so the error is logged once per id instead of on
            // every read.
            if (!_isOpenCoolLook.HasValue)
            {
                var info = TableReader
                    .GetInfo<CarEffectConfigInfo>(id);
                if (info != null)
                {
                    _isOpenCoolLook = info.suitIsOpen;
                }
                else
                {
                    _isOpenCoolLook = false;
                    D.LogError("======== CarEffectConfigInfo表 没有项 ： carId = " + this.car_id);
                }
            }
            return _isOpenCoolLook.Value;
        }
    }

    /// <summary>
    /// Comparison for List.Sort that puts higher sortValue first and breaks ties by higher id
    /// first. Example: sortValues 5 and 3 give -1, so id1 goes first; equal sortValues with ids 8
    /// and 4 also give -1. It never returns 0.
    /// </summary>
    private int SortSuitId(int id1, int id2)
    {
        int ret = 0;
        CarSuitTemplate tpl1 = Singleton<CarSuitConfig>.Instance.GetItemById(id1);
        CarSuitTemplate tpl2 = Singleton<CarSuitConfig>.Instance.GetItemById(id2);
        if (tpl1.sortValue != tpl2.sortValue)
        {
            ret = tpl1.sortValue > tpl2.sortValue ? -1 : 1;
        }
        else
        {
            ret = id1 > id2 ? -1 : 1;
        }
        return ret;
    }

    /// <summary>
    /// 当前车所有的额外属性ID
    /// </summary>
    public List<int> AllSuitIds
    {
        get
        {
            // Built once per id and cached; a missing row leaves an empty list cached. For a
            // suitIds string "101::102", the empty segment is dropped and two ids are parsed; a
            // non-numeric segment is logged and skipped.
            if (allSuitIds == null)
            {
                allSuitIds = new List<int>();
                var info = TableReader
                    .GetInfo<CarEffectConfigInfo>(id);
                if (info != null)
                {
                    string tmp = info.suitIds;
                    string[] idsStrings = tmp.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < idsStrings.Length; i++)
                    {
                        int id = 0;
                        if (int.TryParse(idsStrings[i], out id))
                        {
                            allSuitIds.Add(id);
                        }
                        else
                        {
                            D.LogError("=========== CarEffectConfigInfo 表有误 ");
                        }
                    }
                    // Sorting here keeps callers seeing the list in SortSuitId order rather than
                    // table order.
                    allSuitIds.Sort(SortSuitId);
                }
                else
                {
                    D.LogError("======== CarEffectConfigInfo表 没有项 ： id = " + this.car_id);
                }
            }
            return allSuitIds;
        }
    }
    /// <summary>
    /// 表格中的suitId
    /// </summary>
    private List<int> allSuitIds;
    /// <summary>
    /// 部件是否开放
    /// </summary>
    public List<bool> SuitPartOpen
    {
        get
        {
            // Built once per id. Only a segment equal to exactly "1" counts as open, so "1:0:1"
            // gives true, false, true; a missing row leaves an empty cached list.
            if (suitPartOpen == null)
            {
                suitPartOpen = new List<bool>();
                var info = TableReader
                    .GetInfo<CarEffectConfigInfo>(id);
                if (info != null)
                {
                    string tmp = info.suitOpenPart;
                    string[] idsStrings = tmp.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < idsStrings.Length; i++)
                    {
                        suitPartOpen.Add(idsStrings[i] == "1");
                    }
                }
                else
                {
                    D.LogError("======== CarEffectConfigInfo表 没有项 ： id = " + this.car_id);
                }
            }
            return suitPartOpen;
        }
    }

    /// <summary>
    /// 记录解锁0-5部件的是否开放
    /// </summary>
    private List<bool> suitPartOpen;

    /// <summary>
    /// 记录 III I II  IV 部件的失败次数
    /// </summary>
    public int failCountEngine;
    public int failCountSteer;
    public int failCountAcc;
    public int failCountGas;
    public int failCountBigPower;
    public int failCountDrift;

    /// <summary>
    /// Rebuilt on every read from the chip records held for this car_id, one level per record in
    /// the list's order. With no records it logs and returns the config's initial levels.
    /// </summary>
    public int[] ChipSkillLevels
    {
        get
        {
            var chipVo = Singleton<TechViewModel>.Instance.GetChipVoList(this.car_id);
            if (chipVo == null)
            {
                D.LogError("找不到对应的芯片数据, 此CarVo是如何创建的??");
                return this.carInfo.m_chip_level;
            }
            return chipVo.Pluck(x => x.Level).ToArray();
        }
    }

    public List<ColorVO> colorList;
    public CarView carView;
    public Texture photo = new Texture();
    /// <summary>
    /// Not cached: each read looks the config up by id, and car_score checks it for null.
    /// </summary>
    public CarItemInfo carInfo
    {
        get
        {
            return CarItemConfig.GetInstance().GetCarConfigInfoByCarId(id);
        }
    }

    /// <summary>
    /// Set only by the car_id setter in this class; both feed every GarageConfig lookup for device
    /// bonuses, factors and component ids.
    /// </summary>
    public CarLevelClass carLevel;
    public CarType carType;

    /// <summary>
    /// Runs only when no record exists for the first open chip. Slots are numbered from 1 and each
    /// record's level is taken from m_chip_level at slot minus one, so chip ids [11,12,13] get
    /// slots 1, 2, 3 and levels from indexes 0 to 2. A level of -1 skips the Exp setup.
    /// </summary>
    public void InitChipVos()
    {
        if (!HasChipVos())
        {
            var slot = 1;
            foreach (var chipId in this.carInfo.m_chip_ids)
            {
                var chipVo = new ChipVo()
                {
                    ChipId = chipId,
                    CarId = this.car_id,
                    Slot = slot,
                    Level = this.carInfo.m_chip_level[slot - 1],
                };
                if (chipVo.Level != -1)
                {
                    // Starts experience at the total needed to reach the current level, so the
                    // record sits at the start of that level.
                    chipVo.Exp = chipVo.LevelInfo.PreLevelTotalExp;
                }
                Singleton<TechViewModel>.Instance.UpdateChipVo(chipVo);
                ++slot;
            }
        }
    }

    /// <summary>
    /// Call after this object's car_id has been changed; with equal ids it logs and copies nothing.
    /// Each source record is cloned under this car's id, and chips whose unlock class on this car
    /// is R0 are forced to level 1. Chips not in this car's open list resolve to R6 and keep their
    /// level.
    /// </summary>
    public void CloneChipVos(CarVO fromCarVo)
    {
        if (this.car_id == fromCarVo.car_id)
        {
            D.LogError("不能从自己拷贝到自己, 先赋值新的car_id再调用此接口!!!");
            return;
        }
        var fromChipVoList = Singleton<TechViewModel>.Instance.GetChipVoList(fromCarVo.car_id);
        foreach (var chipVo in fromChipVoList)
        {
            var chipVoNew = chipVo.Clone();
            chipVoNew.CarId = car_id;
            var chipUnlockLevelClass = GetChipUnlockClass(chipVoNew.ChipId);
            if (chipUnlockLevelClass == CarLevelClass.R0)
            {
                chipVoNew.Level = 1;
            }
            Singleton<TechViewModel>.Instance.UpdateChipVo(chipVoNew);
        }
    }

    private int id;
    public int car_id
    {
        get
        {
            return id;
        }
        // Order matters: the id is stored and all three caches cleared before the range check, so
        // even an invalid id never reuses stale suit data. For ids of zero or below, carLevel and
        // carType keep their previous values and no chip records are created.
        set
        {
            id = value;
            _isOpenCoolLook = null;
            allSuitIds = null;
            suitPartOpen = null;
            if (id <= 0)
            {
                D.LogError("不存在赛车Id = " + id);
                return;
            }
            carLevel = GarageViewModel.Instance.GetCarClassById(id);
            carType = ItemTemplateConfig.GetInstance().GetCarTypeByCarId(id);
            // Runs last because it reads carInfo for the new id and asks HasChipVos about the new
            // id.
            InitChipVos();
        }
    }

    /// <summary>
    /// Leaves the id unset and creates no chip records; Clone uses it and then assigns car_id.
    /// </summary>
    public CarVO()
    {
    }

    public CarVO(int carId)
    {
        car_id = carId;
    }


    public string CarName
    {
        get
        {
            return carInfo.m_name;
        }
    }
    public string CarTypeString
    {
        get
        {
            return ItemTemplateConfig.GetInstance().GetCarTypeStringByCarId(car_id);
        }
    }

    /// <summary>
    /// 拿到当前某个组件额外增加的值
    /// </summary>
    private float GetRepeackValue(DeviceType deviceType, int deviceLevel)
    {
        CarDeviceInfoVo vo = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, deviceType, deviceLevel);
        if (vo != null)
        {
            return vo.Bonus * Singleton<GarageConfig>.Instance.GetDeviceAddFactor(this.carType, deviceType);
        }

        return 0;
    }
    /// <summary>
    /// Returns the base config value only; no device bonus or suit buff applies here.
    /// </summary>
    public float car_mt_power
    {
        get
        {
            if (car_id <= 0)
            {
                return 0;
            }
            return carInfo.m_max_turn_power;
        }
    }
    /// <summary>
    /// Base gas collection plus the GasRate bonus at gasCollectionLevel, then suit buff type 4.
    /// Example: base 10, bonus 2 and one equipped 0.1 buff give 12 * 1.1 = 13.2.
    /// </summary>
    public float car_gc_speed
    {
        get
        {
            if (car_id <= 0)
            {
                return 0;
            }
            float lv = carInfo.m_gas_collection;
            float rv = GetRepeackValue(DeviceType.GasRate, this.gasCollectionLevel);
            float ret = lv + rv;
            ret = CalcValueByEquipSuitList(ret, 4);
            return ret;
        }
    }
    /// <summary>
    /// Base accelerate time plus the JetTime bonus at bigPowerLevel, then suit buff type 5
    /// multiplies the sum.
    /// </summary>
    public float car_a_time
    {
        get
        {
            if (car_id <= 0)
            {
                return 0;
            }
            float lv = carInfo.m_accelerate_time;
            float rv = this.GetRepeackValue(DeviceType.JetTime, this.bigPowerLevel);
            float ret = lv + rv;
            ret = CalcValueByEquipSuitList(ret, 5);
            return ret;
        }
    }
    /// <summary>
    /// Uses the MaxSpeed device at driftLevel and, unlike the two values above, applies no suit
    /// buff.
    /// </summary>
    public float car_drift_speed
    {
        get
        {
            if (car_id <= 0)
            {
                return 0;
            }
            float lv = carInfo.m_min_drift_speed;
            float rv = this.GetRepeackValue(DeviceType.MaxSpeed, this.driftLevel);
            return lv + rv;
        }
    }
    /// <summary>
    /// Copies the base gas curve keys, then adds curve1 from the LineSpeed, AccPower and JetPower
    /// upgrade rows, each scaled by that device's add factor; JetPower is read at steerLevel. A
    /// missing row adds nothing. Suit buff type 2 then scales every key except the last.
    /// </summary>
    public AnimationCurve car_gas_curve
    {
        get
        {
            AnimationCurve curve = new AnimationCurve(carInfo.m_gas_curve.keys);
            //线性组件
            float factor1 = Singleton<GarageConfig>.Instance.GetDeviceAddFactor(this.carType, DeviceType.LineSpeed);
            //喷气组件
            float factor2 = Singleton<GarageConfig>.Instance.GetDeviceAddFactor(this.carType, DeviceType.AccPower);
            //加速组件
            float factor3 = Singleton<GarageConfig>.Instance.GetDeviceAddFactor(this.carType, DeviceType.JetPower);

            CarDeviceInfoVo vo1 = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, DeviceType.LineSpeed, this.maxSpeedLevel);
            if (vo1 != null)
            {
                Keyframe[] temArray = vo1.curve1.ToKeyframes();
                temArray.Scale(new Vector2(factor1, factor1));
                curve.Add(temArray);
            }

            CarDeviceInfoVo vo2 = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, DeviceType.AccPower, this.accSpeedLevel);
            if (vo2 != null)
            {
                Keyframe[] temArray = vo2.curve1.ToKeyframes();
                temArray.Scale(new Vector2(factor2, factor2));
                curve.Add(temArray);
            }

            CarDeviceInfoVo vo3 = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, DeviceType.JetPower, this.steerLevel);
            if (vo3 != null)
            {
                Keyframe[] temArray = vo3.curve1.ToKeyframes();
                temArray.Scale(new Vector2(factor3, factor3));
                curve.Add(temArray);
            }

            curve = CalcCurveNonLastKeyframeByEquipSuitList(curve, 2);
            return curve;
        }
    }

    /// <summary>
    /// Same build as the gas curve but from curve2 of only LineSpeed and AccPower, with no suit
    /// buff.
    /// </summary>
    public AnimationCurve car_small_gas_curve
    {
        get
        {
            AnimationCurve curve = new AnimationCurve(carInfo.m_small_gas_curve.keys);
            //线性组件
            float factor1 = Singleton<GarageConfig>.Instance.GetDeviceAddFactor(this.carType, DeviceType.LineSpeed);
            //喷气组件
            float factor2 = Singleton<GarageConfig>.Instance.GetDeviceAddFactor(this.carType, DeviceType.AccPower);

            CarDeviceInfoVo vo1 = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, DeviceType.LineSpeed, this.maxSpeedLevel);
            if (vo1 != null)
            {
                Keyframe[] temArray = vo1.curve2.ToKeyframes();
                temArray.Scale(new Vector2(factor1, factor1));
                curve.Add(temArray);
            }

            CarDeviceInfoVo vo2 = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, DeviceType.AccPower, this.accSpeedLevel);
            if (vo2 != null)
            {
                Keyframe[] temArray = vo2.curve2.ToKeyframes();
                temArray.Scale(new Vector2(factor2, factor2));
                curve.Add(temArray);
            }

            return curve;
        }
    }

    /// <summary>
    /// Differs from car_small_gas_curve only in its base curve; the device contribution is still
    /// curve2 of the same two devices.
    /// </summary>
    public AnimationCurve car_small_gas_curve2
    {
        get
        {
            AnimationCurve curve = new AnimationCurve(carInfo.m_small_gas_curve2.keys);
            //线性组件
            float factor1 = Singleton<GarageConfig>.Instance.GetDeviceAddFactor(this.carType, DeviceType.LineSpeed);
            //喷气组件
            float factor2 = Singleton<GarageConfig>.Instance.GetDeviceAddFactor(this.carType, DeviceType.AccPower);

            CarDeviceInfoVo vo1 = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, DeviceType.LineSpeed, this.maxSpeedLevel);
            if (vo1 != null)
            {
                Keyframe[] temArray = vo1.curve2.ToKeyframes();
                temArray.Scale(new Vector2(factor1, factor1));
                curve.Add(temArray);
            }

            CarDeviceInfoVo vo2 = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, DeviceType.AccPower, this.accSpeedLevel);
            if (vo2 != null)
            {
                Keyframe[] temArray = vo2.curve2.ToKeyframes();
                temArray.Scale(new Vector2(factor2, factor2));
                curve.Add(temArray);
            }

            return curve;
        }
    }

    /// <summary>
    /// Adds curve3 of LineSpeed and AccPower to the base engine curve. Suit buff type 1 then scales
    /// only the last key and type 3 scales all other keys, so both can apply to one curve.
    /// </summary>
    public AnimationCurve car_engine_curve
    {
        get
        {
            AnimationCurve curve = new AnimationCurve(carInfo.m_engine_curve.keys);
            //线性组件
            float factor1 = Singleton<GarageConfig>.Instance.GetDeviceAddFactor(this.carType, DeviceType.LineSpeed);
            //喷气组件
            float factor3 = Singleton<GarageConfig>.Instance.GetDeviceAddFactor(this.carType, DeviceType.AccPower);

            CarDeviceInfoVo vo1 = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, DeviceType.LineSpeed, this.maxSpeedLevel);
            if (vo1 != null)
            {
                Keyframe[] temArray = vo1.curve3.ToKeyframes();
                temArray.Scale(new Vector2(factor1, factor1));
                curve.Add(temArray);
            }

            CarDeviceInfoVo vo3 = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, DeviceType.AccPower, this.accSpeedLevel);
            if (vo3 != null)
            {
                Keyframe[] temArray = vo3.curve3.ToKeyframes();
                temArray.Scale(new Vector2(factor3, factor3));
                curve.Add(temArray);
            }
            curve = CalcCurveLastKeyframeByEquipSuitList(curve, 1);
            curve = CalcCurveNonLastKeyframeByEquipSuitList(curve, 3);
            return curve;
        }
    }


    /// <summary>
    /// 根据装备的一个额外属性计算曲线的最后一个帧数值
    /// </summary>
    private AnimationCurve CalcCurveLastKeyframeByEquipSuit(AnimationCurve curve
        , ItemTemplateInfo info)
    {
        // Works on a new curve built from the keys, so the curve passed in is left as it was.
        AnimationCurve ret = new AnimationCurve(curve.keys);
        if (info != null)
        {
            Keyframe[] frames = ret.keys;
            if (frames.Length > 0)
            {
                // Keyframe is a struct and keys returns an array, so the edited array must be
                // assigned back. Example: last value 200 with buff 0.05 becomes 210. An empty
                // curve is returned unchanged.
                frames[frames.Length - 1].value *= (1 + info.m_bufValue);
                ret.keys = frames;
            }
        }
        return ret;
    }
    /// <summary>
    /// 根据装备的额外属性计算曲线的最后一帧数值
    /// </summary>
    private AnimationCurve CalcCurveLastKeyframeByEquipSuitList(AnimationCurve curve
        , int bufType)
    {
        // Walks slots in list order and applies only the first equipped part whose buff type
        // matches, then stops.
        for (int i = 0; i < this.equipSuitPartIds.Count; i++)
        {
            if (equipSuitPartIds[i] != 0)
            {
                ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetItemById(equipSuitPartIds[i]);
                if (info != null)
                {
                    if (info.m_bufType == bufType)// 刚好是 曲线的增加类型 
                    {
                        curve = CalcCurveLastKeyframeByEquipSuit(curve , info);
                        break;//一套属性里面只有一种增幅
                    }
                }
            }
        }
        return curve;
    }
    /// <summary>
    ///  除最后一帧之前的帧更改的曲线
    /// </summary>
    private AnimationCurve CalcCurveNonLastKeyframeByEquipSuit(AnimationCurve curve
        , ItemTemplateInfo info)
    {
        // Copies the keys before editing, as the last-key version does.
        AnimationCurve ret = new AnimationCurve(curve.keys);
        if (info != null)
        {
            Keyframe[] frames = ret.keys;
            // Stops one short of the end, so the last key keeps its value and a single-key curve
            // is returned unchanged.
            for (int i = 0; i < frames.Length - 1; i++)
            {
                frames[i].value *= (1 + info.m_bufValue);
            }
            ret.keys = frames;
        }
        return ret;
    }
    /// <summary>
    /// 修改 二、三种情况下的曲线
    /// </summary>
    private AnimationCurve CalcCurveNonLastKeyframeByEquipSuitList(AnimationCurve curve
        , int bufType)
    {
        // Like the last-key version, only the first matching slot is applied.
        for (int i = 0; i < this.equipSuitPartIds.Count; i++)
        {
            //找到对应套装类型
            if (equipSuitPartIds[i] != 0)
            {
                ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetItemById(equipSuitPartIds[i]);
                if (info != null)
                {
                    if (info.m_bufType == bufType)// 刚好是 曲线的增加类型 
                    {
                        curve = CalcCurveNonLastKeyframeByEquipSuit(curve , info);
                        //只有两种一样的类型，找到之后 退出循环
                        break;
                    }
                }
            }
        }
        return curve;
    }

    /// <summary>
    /// 根据当前所装备的显性属性计算出的数值
    /// </summary>
    private float CalcValueByEquipSuit(float currentValue, ItemTemplateInfo info)
    {
        if (info == null)
        {
            return currentValue;
        }
        if (info.m_bufValue != 0)
        {
            currentValue *= (1 + info.m_bufValue);
        }
        return currentValue;
    }

    /// <summary>
    /// 通过显性套装来增加数值
    /// </summary>
    private float CalcValueByEquipSuitList(float currentValue, int bufType)
    {
        // Unlike the curve versions there is no break, so every matching slot applies and the
        // buffs compound: two 0.1 buffs give 1.1 * 1.1 = 1.21 times the value.
        for (int i = 0; i < this.equipSuitPartIds.Count; i++)
        {
            if (equipSuitPartIds[i] != 0)
            {
                ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetItemById(equipSuitPartIds[i]);
                if (info != null)
                {
                    if (info.m_bufType == bufType)// 刚好是 曲线的增加类型
                    {
                        currentValue = CalcValueByEquipSuit(currentValue, info);
                    }
                }
            }
        }
        return currentValue;
    }

    public AnimationCurve car_steer_curve
    {
        get
        {
            return carInfo.m_steer_curve;
        }
    }
    public AnimationCurve GasFactorDfsCurve
    {
        get
        {
            return carInfo.m_gasFactorDfsCurve;
        }
    }
    public AnimationCurve GasFactorDmvCurve
    {
        get
        {
            return carInfo.m_gasFactorDmvCurve;
        }
    }


    /// <summary>
    /// 根据芯片Id找到它对应的序号
    /// </summary>
    public int GetChipSlotIndex(int chipId)
    {
        var ids = carInfo.m_chip_ids;
        return Array.FindIndex(ids, lhs => lhs == chipId);
    }

    /// <summary>
    /// Keeps the ids whose m_chip_open entry is zero or more, pairing the two arrays by position.
    /// Example: open entries [0,2,-1,3] keep the ids at positions 0, 1 and 3. With no config row it
    /// returns an empty array.
    /// </summary>
    public int[] GetChipIds()
    {
        List<int> ids = new List<int>();
        if (carInfo != null)
        {
            for (int i = 0; i < carInfo.m_chip_open.Length; i++)
            {
                if (carInfo.m_chip_open[i] >= 0)
                {
                    ids.Add(carInfo.m_chip_ids[i]);
                }
            }
        }
        return ids.ToArray();
    }

    /// <summary>
    /// 获取此车辆已经解锁的芯片ID信息
    /// </summary>
    public int[] GetUnlockChipIds()
    {
        int[] ids = GetChipIds();
        if (ids == null)
        {
            return null;
        }
        List<int> unlockIds = new List<int>();
        for (int i = 0; i < ChipSkillLevels.Length; i++)
        {
            if (i >= carInfo.m_chip_ids.Length)
            {
                continue;
            }

            int chipId = carInfo.m_chip_ids[i];
            if (chipId <= 0)
            {
                continue;
            }

            if (ChipSkillLevels[i] <= 0)
            {
                continue;
            }

            unlockIds.Add(chipId);
        }
        return unlockIds.ToArray();
    }

    /// <summary>
    /// Position in the open-only list from GetChipIds, or -1 when the chip is not open or not
    /// configured.
    /// </summary>
    public int GetChipIndex(int chipId)
    {
        int[] ids = GetChipIds();
        return Array .FindIndex(ids, id => id == chipId);
    }

    //根据ui所在位置拿芯片id
    public int GetChipIdByIndex(int index)
    {
        int[] ids = GetChipIds();
        if (index >= ids.Length)
        {
            D.LogError("当前车{0}配置芯片数{1},无法获取序号为{2}的芯片", car_id, ids.Length, index);
            if (ids.Length > 1)
            {
                return ids[ids.Length -1];
            }
            else
            {
                return -1;
            }
        }
        return ids[index];
    }
    /// <summary>
    /// Returns -1 for a chip outside the open list; otherwise its open-list position indexes
    /// m_chip_price.
    /// </summary>
    public int GetChipUnlockPrice(int skillId)
    {
        int index = GetChipIndex(skillId);
        int len = GetChipIds().Length;
        if (index < 0 || index >= len)
        {
            return -1;
        }

        return carInfo.m_chip_price[index];
    }

    /// <summary>
    /// Chips outside the open list report R6; otherwise the m_chip_open entry is cast to the class
    /// enum.
    /// </summary>
    public CarLevelClass GetChipUnlockClass(int skillId)
    {
        int index = GetChipIndex(skillId);
        int len = GetChipIds().Length;
        if (index < 0 || index >= len)
        {
            return CarLevelClass.R6;
        }

        return (CarLevelClass)carInfo.m_chip_open[index];
    }

    /// <summary>
    /// slotIndex indexes the full m_chip_ids, not the open-only list.
    /// </summary>
    public SkillLevelInfo GetSkillInfoBySlotIndex(int slotIndex)
    {
        var skillId = carInfo.m_chip_ids[slotIndex];
        return GetSkillInfo(skillId);
    }

    /// <summary>
    /// Returns null when the chip is not in the open list. A level of zero or below is read as 1,
    /// so a locked chip still reports its first-level skill info.
    /// </summary>
    public SkillLevelInfo GetSkillInfo(int chipId)
    {
        ChipInfo chipInfo = Singleton<TechViewModel>.Instance.ChipInfos[chipId];
        int chipIndex = GetChipIndex(chipId);
        if (chipIndex < 0)
        {
            return null;
        }
        int chipLevel = this.ChipSkillLevels[chipIndex];
        if (chipLevel <= 0)
        {
            chipLevel = 1;
        }
        return chipInfo.GetSkillLevelInfo(chipLevel);
    }

    /// <summary>
    /// Checks only the first open chip; with none configured, GetChipIdByIndex logs and the lookup
    /// uses -1.
    /// </summary>
    public bool HasChipVos()
    {
        var chipId = this.GetChipIdByIndex(0);
        return Singleton<TechViewModel>.Instance.GetChipVo(this.car_id, chipId) != null;
    }

    public ChipVo GetChipVo(int chipId)
    {
        return Singleton<TechViewModel>.Instance.GetChipVo(this.car_id, chipId);
    }

    public ChipVo GetChipVoByIndex(int index)
    {
        var chipId = GetChipIdByIndex(index);
        return Singleton<TechViewModel>.Instance.GetChipVo(this.car_id, chipId);
    }

    /// <summary>
    /// Fills the chip's description format with Probability0 divided by 100 when it is nonzero,
    /// else Probability1 as is. Example: Probability0 2500 formats as 25.
    /// </summary>
    public string GetSkillDesc(int skillId)
    {
        SkillLevelInfo info = GetSkillInfo(skillId);
        if (info == null)
        {
            return string.Empty;
        }
        int pro1 = info.Probability0;
        int pro2 = info.Probability1;
        ChipInfo chipInfo = Singleton<TechViewModel>.Instance.ChipInfos[skillId];
        return string.Format(chipInfo.ChipDescript,
            pro1 != 0 ? (pro1 / 100f) : pro2
            );
    }

    /// <summary>
    /// Returns -1 for chips outside the open list, else the level at that open-list position.
    /// </summary>
    public int GetChipSkillLevel(int chipId)
    {
        int index = GetChipIndex(chipId);
        int len = GetChipIds().Length;
        if (index < 0 || index >= len)
        {
            return -1;
        }

        return ChipSkillLevels[index];
    }

    public int GetSkillParam1(int chipId)
    {
        SkillLevelInfo info = GetSkillInfo(chipId);
        if (info == null)
        {
            return 0;
        }
        else
        {
            return info.Probability0;
        }
    }

    public int GetSkillParam2(int chipId)
    {
        SkillLevelInfo info = GetSkillInfo(chipId);
        if (info == null)
        {
            return 0;
        }
        else
        {
            return info.Probability1;
        }
    }

    /// <summary>
    /// Score is base score, plus skill scores of unlocked chips at their levels, plus a star term,
    /// plus six device terms, then floored. Time-limited cars return only the base score. Example:
    /// base 1000, chips 50, star term 20 * 1.5 * 1 = 30 and device terms summing 40.7 give 1120.
    /// </summary>
    public int car_score
    {
        get
        {
            float score = 0;

            if (this.car_id <= 0 || carInfo == null)
            {
                return 0;
            }

            // The cast drops any fraction of the base score before anything is added.
            score = (int)carInfo.m_base_score;

            if (this.IsTimeLimitCar())
            {
                return Mathf.FloorToInt(score);
            }

            int[] chipIds = this.GetUnlockChipIds();
            for (int i = 0; i < chipIds.Length; i++)
            {
                int chipLevel = this.GetChipSkillLevel(chipIds[i]);
                int curChipId = chipIds[i];
                ChipInfo chipInfo = Singleton<TechViewModel>.Instance.ChipInfos[curChipId];
                SkillLevelInfo curSkillInfo = chipInfo.GetSkillLevelInfo(chipLevel);
                score += curSkillInfo.Scorce;
            }

            // Star term: class star grade times the factor grade at starLevel times the car's
            // score rate.
            score += Singleton<GarageConfig>.Instance.GetStarBasicGrade(this.carLevel)
                * Singleton<GarageConfig>.Instance.GetFactorGrade(this.starLevel)
                * carInfo.m_score_rate;

            float deviceBasicGrade = Singleton<GarageConfig>.Instance.GetDeviceBasicGrade(this.carLevel);

            DeviceType[] arrDevice = new DeviceType[]
            {
                DeviceType.LineSpeed,
                DeviceType.JetPower,
                DeviceType.AccPower,
                DeviceType.GasRate,
                DeviceType.JetTime,
                DeviceType.MaxSpeed,
            };
            foreach (var item in arrDevice)
            {
                int deviceLevel = this.GetDeviceLevel(item);
                // Each device term uses the class device grade, the factor at the higher of star
                // and device level, the car type's add grade for that device, and the score rate.
                score += deviceBasicGrade * GetDeviceFactor(item, deviceLevel) * GetDeviceAdd(item) * this.carInfo.m_score_rate;
            }

            return Mathf.FloorToInt(score);
        }
    }

    /// <summary>
    /// Uses the factor grade of the higher of starLevel and the device level. Example: star 2 with
    /// device 4 uses grade 4; device 1 uses grade 2.
    /// </summary>
    private float GetDeviceFactor(DeviceType dt, int dtLevel)
    {
        int starLevel = this.starLevel;
        float factor = Singleton<GarageConfig>.Instance.GetFactorGrade(starLevel);
        if (dtLevel > starLevel)
        {
            factor = Singleton<GarageConfig>.Instance.GetFactorGrade(dtLevel);
        }
        return factor;
    }

    private float GetDeviceAdd(DeviceType dt)
    {
        return Singleton<GarageConfig>.Instance.GetDeviceAddGrade(this.carType, dt);
    }

    /// <summary>
    /// Returns -1 for any device type outside the six handled.
    /// </summary>
    public int GetDeviceLevel(DeviceType dt)
    {
        switch (dt)
        {
            case DeviceType.LineSpeed:
                return maxSpeedLevel;
            case DeviceType.JetPower:
                return steerLevel;
            case DeviceType.AccPower:
                return accSpeedLevel;
            case DeviceType.GasRate:
                return gasCollectionLevel;
            case DeviceType.JetTime:
                return bigPowerLevel;
            case DeviceType.MaxSpeed:
                return driftLevel;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Clamps to 0 through 6 before storing, so 9 is stored as 6 and -2 as 0; unknown device types
    /// change nothing.
    /// </summary>
    public void SetDeviceLevel(DeviceType dt, int level)
    {
        level = Mathf.Clamp(level, 0, 6);
        switch (dt)
        {
            case DeviceType.LineSpeed:
                maxSpeedLevel = level;
                break;
            case DeviceType.JetPower:
                steerLevel = level;
                break;
            case DeviceType.AccPower:
                accSpeedLevel = level;
                break;
            case DeviceType.GasRate:
                gasCollectionLevel = level;
                break;
            case DeviceType.JetTime:
                bigPowerLevel = level;
                break;
            case DeviceType.MaxSpeed:
                driftLevel = level;
                break;
        }
    }

    public int GetDeviceFailCount(DeviceType dt)
    {
        switch (dt)
        {
            case DeviceType.LineSpeed:
                return failCountEngine;
            case DeviceType.JetPower:
                return failCountSteer;
            case DeviceType.AccPower:
                return failCountAcc;
            case DeviceType.GasRate:
                return failCountGas;
            case DeviceType.JetTime:
                return failCountBigPower;
            case DeviceType.MaxSpeed:
                return failCountDrift;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Clears all six counters.
    /// </summary>
    public void ResetAllFailCount()
    {
        failCountEngine = 0; 
        failCountSteer = 0; 
        failCountAcc = 0; 
        failCountGas = 0; 
        failCountBigPower = 0; 
        failCountDrift = 0;
    }

    /// <summary>
    /// Clears only the counter for the given device; unknown types change nothing.
    /// </summary>
    public void ResetFailCount(DeviceType dt)
    {
        switch (dt)
        {
            case DeviceType.LineSpeed:
                failCountEngine = 0;
                break;
            case DeviceType.JetPower:
                failCountSteer = 0;
                break;
            case DeviceType.AccPower:
                failCountAcc = 0;
                break;
            case DeviceType.GasRate:
                failCountGas = 0;
                break;
            case DeviceType.JetTime:
                failCountBigPower = 0;
                break;
            case DeviceType.MaxSpeed:
                failCountDrift = 0;
                break;
        }
    }

    /// <summary>
    /// count is added as given, with no check on its sign.
    /// </summary>
    public void IncreaseFailCount(DeviceType dt, int count = 1)
    {
        switch (dt)
        {
            case DeviceType.LineSpeed:
                failCountEngine += count;
                break;
            case DeviceType.JetPower:
                failCountSteer += count;
                break;
            case DeviceType.AccPower:
                failCountAcc += count;
                break;
            case DeviceType.GasRate:
                failCountGas += count;
                break;
            case DeviceType.JetTime:
                failCountBigPower += count;
                break;
            case DeviceType.MaxSpeed:
                failCountDrift += count;
                break;
        }
    }

    /// <summary>
    /// Rates come from the row for the next level, so only current levels 0 to 5 get a rate and
    /// level 6 returns 0. Real rate is base plus per-failure addition times fails; fake rate the
    /// same but capped at 90; the larger wins, capped at 100. Example: base 30, add 5, fails 4 give
    /// 50; fake 40 plus 10 * 4 = 80, so 80 returns. With 8 fails fake caps at 90 and real is 70,
    /// giving 90.
    /// </summary>
    public float GetDeviceSuccessRate(DeviceType dt, UpgradeType type)
    {
        int currentLevel = this.GetDeviceLevel(dt) + 1;
        if (currentLevel <= 0 || currentLevel >= 7)
        {
            return 0;
        }

        int failCount = this.GetDeviceFailCount(dt);
        CarDeviceInfoVo vo = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, dt, currentLevel);
        float rateResult = vo.successRates[(int)type] + vo.successAdds[(int)type] * failCount;
        float fakeRateResult = vo.fakeRates[(int)type] + vo.fakeAdds[(int)type] * failCount;
        fakeRateResult = Mathf.Min(90, fakeRateResult);
        float ret = (rateResult >= fakeRateResult) ? rateResult : fakeRateResult;
        //策划文档说明: 最终结果控制在100%内
        ret = Mathf.Min(100, ret);
        return ret;
    }

    /// <summary>
    /// Star level tops out at 6, and raising it needs every one of the six device levels at least
    /// one above the current star. Example: star 2 needs all six at 3 or more.
    /// </summary>
    public bool CanStarUpgrade()
    {
        if (this.starLevel >= 6)
        {
            return false;
        }

        int canStarLevel = this.starLevel + 1;
        if (this.maxSpeedLevel < canStarLevel
            || this.steerLevel < canStarLevel
            || this.gasCollectionLevel < canStarLevel
            || this.bigPowerLevel < canStarLevel
            || this.accSpeedLevel < canStarLevel
            || this.driftLevel < canStarLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Class upgrade needs the maximum star level and a class below R6.
    /// </summary>
    public bool CanCarUpgrade()
    {
        return this.starLevel >= 6 && this.carLevel != CarLevelClass.R6;
    }

    /// <summary>
    /// 车灵时间判断
    /// </summary>
    public bool CanDrive()
    {
        if (this.end_time <= 0)
        {
            return true;
        }
        else
        {
            // Compares the current time from Utils with end_time; the car can still be driven at
            // end_time itself.
            long currentTime = (long)Utils.GetCurrentData();
            return currentTime <= this.end_time;
        }
    }

    public bool IsTimeLimitCar()
    {
        return this.end_time > 0;
    }

    public int GetNextCarId()
    {
        return Singleton<GarageConfig>.Instance.GetUpgradeCarId(car_id);
    }

    /// <summary>
    /// Looks up the component ids for this class and device, picks the one for the upgrade type by
    /// its enum value, and counts it in the player's holdings.
    /// </summary>
    public int GetBagDeviceCount(DeviceType dt, UpgradeType type)
    {
        int[] ids = Singleton<GarageConfig>.Instance.GetComponentId(this.carLevel, dt);
        return PersonInfo_Util.GetCarChipNumber(ids[(int)type]);
    }

    public int GetDeviceComponentId(DeviceType dt, UpgradeType type)
    {
        return Singleton<GarageConfig>.Instance.GetComponentId(this.carLevel, dt)[(int)type];
    }

    public int[] GetDeviceComponentIds(DeviceType dt)
    {
        return Singleton<GarageConfig>.Instance.GetComponentId(this.carLevel, dt);
    }

    /// <summary>
    /// 获取当前的一个属性的状态来改变
    /// </summary>
    public DeviceState GetDeviceState(DeviceType dt)
    {
        int starLevel = this.starLevel;
        if (starLevel == 6)
        {
            return DeviceState.HadEmbed;
        }

        int deviceLevel = this.GetDeviceLevel(dt);
        if (deviceLevel == 6)
        {
            return DeviceState.HadEmbed;
        }

        int bagNumLow = this.GetBagDeviceCount(dt, UpgradeType.Upgrade_Low);
        int bagNumHigh = this.GetBagDeviceCount(dt, UpgradeType.Upgrade_High);
        DeviceState resultState = DeviceState.Max;
        if (deviceLevel > starLevel)
        {
            resultState = DeviceState.HadEmbed;
        }
        else if (deviceLevel <= starLevel && (bagNumLow > 0 || bagNumHigh > 0))
        {
            resultState = DeviceState.HaveDevice;
        }
        else if (deviceLevel <= starLevel && bagNumLow <= 0 && bagNumHigh <= 0)
        {
            resultState = DeviceState.NotHaveDevice;
        }
        else
        {
            D.LogError("something wrong");
        }
        return resultState;
    }

    /// <summary>
    /// Uses the row for the next level; levels outside 0 to 5 get MoneyType.None with the fixed
    /// value shown.
    /// </summary>
    public void GetNextRefitPrice(DeviceType dt, ref MoneyType priceType, ref int priceValue)
    {
        int currentLevel = this.GetDeviceLevel(dt) + 1;
        if (currentLevel <= 0 || currentLevel >= 7)
        {
            priceType = MoneyType.None;
            priceValue = 99999999;
            return;
        }
        CarDeviceInfoVo vo = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(this.carLevel, dt, currentLevel);
        priceType = vo.priceType;
        priceValue = vo.priceValue;
    }

    /// <summary>
    /// Pieces needed for the next star come from that star's row: -1 when starLevel is outside 0 to
    /// 5, 0 when no row exists.
    /// </summary>
    public int GetNeedSpallCount()
    {
        if (this.starLevel < 0 || this.starLevel >= 6)
        {
            return -1;
        }

        StarUpgradeInfoVo vo = Singleton<GarageConfig>.Instance.GetStarUpgradeInfo(car_id, this.starLevel + 1);
        return vo == null ? 0 : vo.spallNum;
    }

    /// <summary>
    /// 解锁需要的数量
    /// </summary>
    public int GetUnlockPieceNeed()
    {
        return this.carInfo.m_pieceNeed;
    }

    /// <summary>
    /// 拿到背包中拥有的数量
    /// </summary>
    public int GetBagSpallCount()
    {
        int spallId = GetSpallId();
        if (spallId < 0)
        {
            return 0;
        }
        return PersonInfo_Util.GetPartNumber(spallId);
    }

    /// <summary>
    /// Reads the row for star 1 only, so one piece id serves every star level; -1 without a row.
    /// </summary>
    public int GetSpallId()
    {
        StarUpgradeInfoVo vo = Singleton<GarageConfig>.Instance.GetStarUpgradeInfo(car_id, 1);
        return vo == null ? -1 : vo.spallId;
    }

    /// <summary>
    /// Compares held pieces against the config's unlock requirement; a requirement of 0 is met even
    /// with none held.
    /// </summary>
    public bool HaveEnoughSpallForCompound()
    {
        int spallId = this.GetSpallId();
        int needCount = GetUnlockPieceNeed();
        int bagCount = GetBagSpallCount();
        return bagCount >= needCount;
    }

    /// <summary>
    /// At or past max star, or with a negative star, the price is 0 in gold; a missing row gives
    /// MoneyType.None with the fixed value shown.
    /// </summary>
    public void GetNextStarPrice(ref MoneyType priceType, ref int priceValue)
    {
        if (this.starLevel < 0 || this.starLevel >= 6)
        {
            priceType = MoneyType.GOLD;
            priceValue = 0;
            return;
        }
        StarUpgradeInfoVo vo = Singleton<GarageConfig>.Instance.GetStarUpgradeInfo(car_id, starLevel + 1);
        if (vo == null)
        {
            priceType = MoneyType.None;
            priceValue = 99999999;
        }
        else
        {
            priceType = vo.priceType;
            priceValue = vo.priceValue;
        }
    }

    //获取等级升级配置
    public CarUpgradeInfoVo GetUpgradeInfo()
    {
        return Singleton<GarageConfig>.Instance.GetUpgradeInfo(car_id);
    }

    /// <summary>
    /// 车辆等级
    /// </summary>
    public int CarLevelValue
    {
        get
        {
            // Drops the enum name's first character and parses the rest, so R3 yields 3.
            return carLevel.ToString().Substring(1).ToInt32();
        }
    }

    /// <summary>
    /// Assigning car_id first runs the setter on the new object, resetting caches, resolving class
    /// and type and creating chip records if none exist. Suit ids are copied only when the clone's
    /// IsOpenCoolLook is true; otherwise it keeps five empty slots. A null source colorList leaves
    /// the clone's list null.
    /// </summary>
    public object Clone()
    {
        CarVO vo = new CarVO();
        vo.car_id = this.car_id;
        vo.car_color = this.car_color;
        vo.car_color_RGB = this.car_color_RGB;
        vo.buy_time = this.buy_time;
        vo.start_time = this.start_time;
        vo.end_time = this.end_time;
        vo.maxSpeedLevel = this.maxSpeedLevel;
        vo.accSpeedLevel = this.accSpeedLevel;
        vo.steerLevel = this.steerLevel;
        vo.gasCollectionLevel = this.gasCollectionLevel;
        vo.bigPowerLevel = this.bigPowerLevel;
        vo.driftLevel = this.driftLevel;
        vo.starLevel = this.starLevel;
        vo.IsHave = this.IsHave;
        vo.IsCarLock = this.IsCarLock;
        if (vo.IsOpenCoolLook)
        {
            vo.equipSuitPartIds.Clear();
            vo.equipSuitPartIds.AddRange(this.equipSuitPartIds);
        }

        //深拷贝颜色数据
        if (this.colorList != null)
        {
            vo.colorList = new List<ColorVO>();
            for (int i = 0; i < this.colorList.Count; i++)
            {
                vo.colorList.Add(this.colorList[i].Clone() as ColorVO);
            }
        }
        // Touches the first four chip positions, so the car needs at least four chip levels.
        for (int i = 0; i < 4; i++)
        {
            vo.ChipSkillLevels[i] = this.ChipSkillLevels[i];
        }
        
        return vo;
    }

    public void Copy(CarVO sourceVo)
    {
        // Assigning car_id reruns the setter on this object, clearing its caches before the
        // IsOpenCoolLook check below reads them.
        car_id = sourceVo.car_id;
        car_color = sourceVo.car_color;
        car_color_RGB = sourceVo.car_color_RGB;
        buy_time = sourceVo.buy_time;
        start_time = sourceVo.start_time;
        end_time = sourceVo.end_time;
        maxSpeedLevel = sourceVo.maxSpeedLevel;
        accSpeedLevel = sourceVo.accSpeedLevel;
        steerLevel = sourceVo.steerLevel;
        gasCollectionLevel = sourceVo.gasCollectionLevel;
        bigPowerLevel = sourceVo.bigPowerLevel;
        driftLevel = sourceVo.driftLevel;
        starLevel = sourceVo.starLevel;
        IsHave = sourceVo.IsHave;
        IsCarLock = sourceVo.IsCarLock;
        if (this.IsOpenCoolLook)
        {
            equipSuitPartIds.Clear();
            equipSuitPartIds.AddRange(sourceVo.equipSuitPartIds);
        }

        //深拷贝颜色数据
        if (sourceVo.colorList != null)
        {
            // A null source list leaves this object's existing colorList in place instead of
            // clearing it.
            colorList = new List<ColorVO>();
            for (int i = 0; i < sourceVo.colorList.Count; i++)
            {
                colorList.Add(sourceVo.colorList[i].Clone() as ColorVO);
            }
        }
        for (int i = 0; i < 4; i++)
        {
            ChipSkillLevels[i] = sourceVo.ChipSkillLevels[i];
        }
    }

    public void Print()
    {
        // Every line goes through the error log channel, so the dump appears even where normal
        // logs are filtered.
        D.LogError("CarId:\t" + this.car_id);

        D.LogError("engineLevl:\t" + this.maxSpeedLevel);
        D.LogError("steerLevel:\t" + this.steerLevel);
        D.LogError("accLevel:\t" + this.accSpeedLevel);
        D.LogError("gasCollectionLevel:\t" + this.gasCollectionLevel);
        D.LogError("bigPowerLevel:\t" + this.bigPowerLevel);
        D.LogError("driftLevel:\t" + this.driftLevel);

        D.LogError("startLevel:\t" + this.starLevel);

        D.LogError("end_time:\t" + this.end_time);

        D.LogError("Chip1:\t" + this.ChipSkillLevels[0]);
        D.LogError("Chip2:\t" + this.ChipSkillLevels[1]);
        D.LogError("Chip3:\t" + this.ChipSkillLevels[2]);
        D.LogError("Chip4:\t" + this.ChipSkillLevels[3]);

        D.LogError("failCountEngine:\t" + this.failCountEngine);
        D.LogError("failCountSteer:\t" + this.failCountSteer);
        D.LogError("failCountAcc:\t" + this.failCountAcc);
        D.LogError("failCountGas:\t" + this.failCountGas);
        D.LogError("failCountBigPower:\t" + this.failCountBigPower);
        D.LogError("failCountDrift:\t" + this.failCountDrift);
    }

    /// <summary>
    /// Builds a summary of levels and chips, then compares car_score with the expected value: a
    /// mismatch is logged as an error and a match as a normal log.
    /// </summary>
    public void TestScore(float testScore)
    {
        string message = string.Format("CarId: {0} StarLevel: {1}\n"
            + "EL: {2} SL {3} AL: {4} GL: {5} BL: {6} DL: {7} \n"
            + "CH1: {8} CH2: {9} CH3: {10} CH4: {11} \n"
            + "Score: {12} TestScore: {13} ", 
            car_id, starLevel, maxSpeedLevel, steerLevel, accSpeedLevel, gasCollectionLevel, bigPowerLevel, driftLevel,
            ChipSkillLevels[0], ChipSkillLevels[1], ChipSkillLevels[2], ChipSkillLevels[3],
            car_score, testScore);
        if (this.car_score != testScore)
        {
            D.LogError(message);
        }
        else
        {
            D.Log(message);
        }
    }
}
