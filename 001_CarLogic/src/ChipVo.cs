/*
 * Stores one chip's id, level, total experience and slot as read from a network packet, and works
 * out its other values from shared game data each time they are read. Info and LevelInfo look the
 * chip up in TechViewModel's ChipInfos. CurrentExp and SpallCounts build on those lookups, and
 * SpallCounts also reads BackPackModel counts. Parse is the entry point for server data and
 * corrects a zero level to 1. Clone gives callers a separate copy to edit.
 */
using System;
using System.Collections.Generic;

public class ChipVo
{
    /// <summary>
    /// 车队碎片
    /// </summary>
    public int CarId;

    /// <summary>
    /// 插槽
    /// </summary>
    private int slot;

    public int ChipId;

    public int Level;

    public int Exp;

    public int LastExp;
    public int LastLevel;

    /// <summary>
    /// The setter stores the value before it checks for zero, so a failed assignment still leaves
    /// slot at 0 when the exception is thrown.
    /// </summary>
    public int Slot
    {
        get { return slot; }
        set
        {
            slot = value;
            if (slot == 0)
            {
                throw new Exception("Slot不能设置为0");
            }
        }
    }

    /// <summary>
    /// The chip config is looked up on every read and never cached, so it always follows the
    /// current ChipId.
    /// </summary>
    public ChipInfo Info
    {
        get { return Singleton<TechViewModel>.Instance.ChipInfos[ChipId]; }
    }


    public SkillLevelInfo LevelInfo
    {
        get { return Info.GetSkillLevelInfo(Level); }
    }


    /// <summary>
    /// A new dictionary is built on every read, with one entry for each key in the chip's
    /// SpallEnergys and the backpack's current count of that item as its value.
    /// </summary>
    public Dictionary<int, int> SpallCounts
    {
        get
        {
            var dic = new Dictionary<int, int>();
            var costs = Info.SpallEnergys;
            foreach (var kv in costs)
            {
                int spallId = kv.Key;
                dic[spallId] = BackPackModel.Instance.GetItemCountById(spallId);
            }
            return dic;
        }
    }

    /// <summary>
    /// Rebuilds the whole SpallCounts dictionary on each call. An id that is not among the chip's
    /// SpallEnergys keys gives 0.
    /// </summary>
    public int GetPackSpallCount(int spallId)
    {
        int count = 0;
        SpallCounts.TryGetValue(spallId, out count);
        return count;
    }


    /// <summary>
    /// Experience gained within the current level: for example, Exp 350 with PreLevelTotalExp 300
    /// gives 50.
    /// </summary>
    public int CurrentExp
    {
        get { return Exp - LevelInfo.PreLevelTotalExp; }
    }

    public static ChipVo Parse(NetModule.NetPacket chipPkg)
    {
        var chip = new ChipVo
        {
            ChipId = chipPkg.GetField<int>("chipId"),
            Level = chipPkg.GetField<int>("chipLevel"),
            Exp = chipPkg.GetField<int>("chipExp"),
            slot = chipPkg.GetField<int>("chipSlot")
        };

        // The initializer above writes the backing field, so a zero chipSlot reaches this check
        // instead of throwing in the Slot setter.
        if (chip.Slot == 0)
        {
            Toast.Debug("服务器返回插槽Slot为0, 数据有误!");
        }

        // A zero level is replaced with 1, so LevelInfo and CurrentExp look up level 1 instead of
        // level 0.
        if (chip.Level == 0)
        {
            Toast.Debug("服务器返回Level为0, 数据有误!");
            chip.Level = 1;
        }

        return chip;
    }

    /// <summary>
    /// LastExp and LastLevel are not copied and stay 0 on the clone.
    /// </summary>
    public ChipVo Clone()
    {
        return new ChipVo
        {
            ChipId = ChipId,
            CarId = CarId,
            Exp = Exp,
            Level = Level,
            slot = slot
        };
    }
}
