/*
 * Keeps a player's lover state: id, time, degree, sex, name, owned action ids and clothes.
 * UpdateLoversData refreshes it from a network packet and copies only the fields the packet
 * carries. Owned action ids are sorted into stand-by and relax resource lists through the action
 * config. The clothes string is parsed by the lover's sex. On request, changes to degree and
 * actions are announced through the event dispatcher.
 */
using System.Collections.Generic;
using EventSpace;
using CarRaceGlobal;
using NetModule;

public class LoversData
{
    /// <summary>
    /// Null, or any value of 0 or below, means no lover; HaveLover checks both.
    /// </summary>
    public int? loverId = null;

    public long loverTime = 0;

    public int loverDegree = 0;
    public int loverSex = 0;

    public string loverName = string.Empty;
    public List<string> loverActsStandBy = new List<string>();
    public List<string> loverActsRelex = new List<string>();
    public int[] loverThemes;
    public string[] loverClothes;

    List<int> loverActs = new List<int>();
    public List<int> LoverActs
    {
        get { return this.loverActs; }
    }

    private int loverDefaultAct = 0;

    #region public methods

    /// <summary>
    /// Field order matters here. loverSex is read before loverClothes, so a packet carrying both
    /// parses the clothes by the new sex. loverActs is read before loverDefaultAct, so AnalsisActs
    /// sees the new list. The stand-by and relax lists are rebuilt only when loverDefaultAct is
    /// present.
    /// </summary>
    public void UpdateLoversData(NetPacket pkg, bool isUpdateLoverSpaceInfo = false)
    {
        if (pkg.HasField("fereId", "DEFAULT"))
        {
            loverId = pkg.GetField<int>("fereId");
        }
        if (pkg.HasField("loveTime", "DEFAULT"))
            loverTime = pkg.GetField<int>("loveTime");
        if (pkg.HasField("fere", "DEFAULT"))
            loverName = pkg.GetField<string>("fere");
        if (pkg.HasField("loverDegree", "DEFAULT"))
        {
            loverDegree = pkg.GetField<int>("loverDegree");
            // Events fire only when the caller asks for them, so plain data loads stay silent.
            if (isUpdateLoverSpaceInfo)
                EventDispatcher.Instance.SendEvent(EventConstant.UPDATE_Lovers_Degree);
        }
        if (pkg.HasField("loverSex", "DEFAULT"))
        {
            loverSex = pkg.GetField<int>("loverSex");
        }
        if (pkg.HasField("loverActs", "DEFAULT"))
        {
            loverActs = pkg.GetField<List<int>>("loverActs");
            if (isUpdateLoverSpaceInfo)
                EventDispatcher.Instance.SendEvent(EventConstant.UPDATE_Lovers_Acts);
        }
        if (pkg.HasField("loverDefaultAct", "DEFAULT"))
        {
            loverDefaultAct = pkg.GetField<int>("loverDefaultAct");
            AnalsisActs();
        }
        if (pkg.HasField("loverClothes", "DEFAULT"))
        {
            string loverStr = pkg.GetField<string>("loverClothes");
            SetLoverClothes(loverStr);

        }
    }

    public bool HaveLover()
    {
        return (loverId != null && loverId > 0);
    }

    public string GetDefaultActName()
    {
        LoversActInfo active = LoversActConfig.Instance.GetItemById(loverDefaultAct);
        return active == null ? string.Empty : active.resource;
    }

    private void SetLoverClothes(string appearStr)
    {
        string[] loverClothes = new string[21];
        loverClothes = Utils.AnalyzeApearStringSuit(appearStr, this.loverSex);

        ChangeClothesLogic.IdentityClothes(ref loverClothes);

        this.loverClothes = loverClothes;
    }
    #endregion

    #region private methods

    /// <summary>
    /// Sorts loverActs by config type: type 1 goes to stand-by, type 2 to relax, and any other type
    /// is skipped. A missing config entry or a scene of 3 ends the loop, so the ids after it stay
    /// out of both lists.
    /// </summary>
    private void AnalsisActs()
    {
        loverActsRelex.Clear();
        loverActsStandBy.Clear();
        for(int i = 0;i < loverActs.Count; i++)
        {
            LoversActInfo active = LoversActConfig.Instance.GetItemById(loverActs[i]);
            if(active == null)
            {
                Toast.Debug("coupleAction表缺少id = " + loverActs[i] + "请找配表的同学跟进", 0);
                break;
            }
            if(active.scene == 3)
            {
                Toast.Debug("尼玛" + loverActs[i] + "coupleAction表动作场景 =3", 0);
                break;
            }
            if (active.type == 1)
            {
                loverActsStandBy.Add(active.resource);
                continue;
            }
            if (active.type == 2)
            {
                loverActsRelex.Add(active.resource);
            }
        }
    }


    /// <summary>
    /// Copies scene ids in dictionary order. loverThemes must already hold at least as many slots
    /// as there are config entries.
    /// </summary>
    private void AnalsisThemes()
    {
        int index = 0;
        foreach(var data in LoversThemeConfig.Instance.allItemDic)
        {
            loverThemes[index] = data.Value.sceneId;
            index++;
        }
    }
    #endregion
}
