/*
 * Keeps the chip data for the tech screen. Init loads the static chip definitions from XML and
 * attaches each per-level config entry to its chip. A per-car map from chip id to ChipVo holds the
 * player's chips, which server data fills and updates through UpdateChipVo and UpdateChipVoList.
 * Init must run before ChipInfos or OnRelease is used, since chipInfos starts as null, and a car
 * upgrade moves the car's chip map to the new car id.
 */
using System.Collections.Generic;
using CarRaceGlobal;

public class TechViewModel : Singleton<TechViewModel>, IInit
{
    public const string CHIP_ICON_PATH = "Icon/skill_";
    Dictionary<int, ChipInfo> chipInfos;
    /// <summary>
    /// The outer key is the car id and the inner key is the chip id.
    /// </summary>
    readonly Dictionary<int, Dictionary<int, ChipVo>> carChipVos = new Dictionary<int, Dictionary<int, ChipVo>>();
    

    public Dictionary<int, ChipInfo> ChipInfos                              { get { return this.chipInfos; } }

    /// <summary>
    /// 获取玩家芯片详情数据，如果chid不存在则返回null
    /// </summary>
    /// <param name="carId"></param>
    /// <param name="chipId"></param>
    /// <returns></returns>
    public ChipVo GetChipVo(int carId, int chipId)
    {
        // For an unknown car, an empty map is created and null is returned with no log; an unknown
        // chip on a known car logs an error and returns null.
        if (!carChipVos.ContainsKey(carId))
        {
            this.carChipVos[carId] = new Dictionary<int, ChipVo>();
            return null;
        }

        var chipVos = carChipVos[carId];

        if (!chipVos.ContainsKey(chipId))
        {
            D.LogError("芯片列表不存在chipid为{0}的记录", chipId);
            return null;
        }
        return chipVos[chipId];
    }

    /// <summary>
    /// 获取指定车辆的已解锁芯片数据列表
    /// </summary>
    /// <param name="carId"></param>
    /// <returns></returns>
    public List<ChipVo> GetChipVoList(int carId)
    {
        var resultList = new List<ChipVo>();
        if (!carChipVos.ContainsKey(carId))
        {
            return resultList;
        }

        foreach (var item in CarChipVos[carId])
        {
            resultList.Add(item.Value);
        }

        return resultList;
    }

    /// <summary>
    /// 更新车辆芯片信息
    /// </summary>
    /// <param name="chipVo"></param>
    public void UpdateChipVo(ChipVo chipVo)
    {
        var chipVos = GetChipVos(chipVo.CarId);

        // An existing entry is updated in place, so views holding that ChipVo see the new values,
        // and a Slot of 0 keeps the old slot. A new chip is stored as the passed object itself.
        if (chipVos.ContainsKey(chipVo.ChipId))
        {
            var vo = chipVos[chipVo.ChipId];

            vo.CarId = chipVo.CarId;
            vo.ChipId = chipVo.ChipId;
            if (chipVo.Slot != 0)
            {
                vo.Slot = chipVo.Slot;
            }
            vo.Level = chipVo.Level;
            vo.Exp = chipVo.Exp;
            vo.LastExp = chipVo.LastExp;
            vo.LastLevel = chipVo.LastLevel;
        }
        else
        {
            chipVos[chipVo.ChipId] = chipVo;
        }
    }


    #region override Singleton

    public void Init()
    {
        // The old dictionary is emptied before the field is replaced, so anyone still holding it
        // sees it empty.
        if (chipInfos != null)
            chipInfos.Clear();

        chipInfos = XmlOperation.Instance.LoadXMLChipInfo();
        GetTechSkillLevelList();
    }
    #endregion

    /// <summary>
    /// 根据芯片的等级加载芯片数据
    /// 芯片的属性在ChipInfo 类里
    /// </summary>
    private void GetTechSkillLevelList()
    {
        List<SkillLevelInfo> levelList = XmlOperation.Instance.LoadXMLChipLevelConfig();

        foreach (var skillLevelInfo in levelList)
        {
            // Level entries for chips missing from the loaded definitions are skipped.
            if (chipInfos.ContainsKey(skillLevelInfo.ChipId))
            {
                ChipInfo turnSkillInfo = chipInfos[skillLevelInfo.ChipId];
                turnSkillInfo.AddSkillInfo(skillLevelInfo);
            }
        }
    }

    private Dictionary<int, ChipVo> GetChipVos(int carId)
    {
        if (!carChipVos.ContainsKey(carId))
        {
            carChipVos[carId] = new Dictionary<int, ChipVo>();
        }

        return carChipVos[carId];
    }

    public Dictionary<int, Dictionary<int, ChipVo>> CarChipVos
    {
        get { return carChipVos; }
    }

    /// <summary>
    /// 释放池占用的资源
    /// </summary>
    public void OnRelease()
    {
        // Drops the icon textures that the skill views cached on each ChipInfo.
        foreach (var info in chipInfos.Values)
        {
            info.PowerTex = null;
        }
    }


    /// <summary>
    /// 更新车辆芯片数据
    /// </summary>
    /// <param name="chipVoList"></param>
    public void UpdateChipVoList(List<ChipVo> chipVoList)
    {
        foreach (var info in chipVoList)
        {
            var chipVos = GetChipVos(info.CarId);

            int chipId = info.ChipId;
            // Unlike UpdateChipVo, only Level and Exp of an existing entry change. New chips are
            // stored as fresh copies, which keep the default slot when the server sends 0.
            if (chipVos.ContainsKey(chipId))
            {
                chipVos[chipId].Level = info.Level;
                chipVos[chipId].Exp = info.Exp;
            }
            else
            {
                ChipVo vo = new ChipVo()
                {
                    CarId = info.CarId,
                    Level = info.Level,
                    Exp = info.Exp,
                    ChipId = chipId,
                };
                // 备注: 比如5002的车, 他所有的芯片都不会在这个表中, 因为他的芯片是默认的
                if (info.CarId == 0)
                {
                    Toast.Debug(string.Format("服务器返回芯片数据缺少CarId"));
                }
                if (info.Slot == 0)
                {
                    Toast.Debug(string.Format("服务器返回插槽Slot是0, 这不符合逻辑"));
                }
                else
                {
                    vo.Slot = info.Slot;
                }

                chipVos.Add(chipId, vo);
            }

        }
    }

    /// <summary>
    /// 升级车辆的时候同步服务器芯片的数据
    /// </summary>
    /// <param name="oldCarId"></param>
    /// <param name="newCarId"></param>
    public void UpgradeCarVo(int oldCarId, int newCarId)
    {
        if (carChipVos.ContainsKey(oldCarId))
        {
            // The same inner map is moved, not copied, and the CarId inside each ChipVo is left as
            // it was. An existing map under newCarId is replaced, and nothing happens when
            // oldCarId has no entry.
            carChipVos[newCarId] = carChipVos[oldCarId];
            carChipVos.Remove(oldCarId);
        }
    }
}
