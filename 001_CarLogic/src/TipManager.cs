/*
 * Keeps one Tip object per tutorial FocusId and tracks which step each tip is on, with progress
 * stored through TipFlags. LoadConfig creates the Tip objects from the FocusId enum names and
 * hands each TipData row to its tip. UpdateTips and SendDone keep each tip's CurStep in line with
 * the saved flags, where 30 marks a finished tip. The static Can... checks decide when a tip may
 * start, and CanTip finds them by reflection from the FocusId name. The remaining statics test
 * unlock rules for sections and game systems.
 */
using com.ootii.Messages;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class TipManager : Singleton<TipManager>, IInit
{
    public const int c_LicenseDTask = 300;

    public const int c_FirtRefitTask = 7;

    public const int c_PVE1_4Task = 399;

    public const int c_DiamondTask = 400;

    public const int c_DressTask = 401;

    public const int c_GargeRefitTask = 402;

    private TipMessageListener listener = new TipMessageListener();

    /// <summary>
    /// Keyed by FocusId. After LoadConfig it holds only ids whose names contain "focus" or
    /// "passive".
    /// </summary>
    private Dictionary<FocusId, Tip> tipList = new Dictionary<FocusId, Tip>();

    private static Type typeTipManager = typeof(TipManager);

    public static bool m_ShowVoiceBubble = true;

    public static int GetEnablePlayerLevel(SystemLimitType type)
    {
        UnlockLimitInfo info = TableReader.GetInfo<UnlockLimitInfo>(type);
        return ((info == null) ? 1 : info.PlayerLevel);
    }

    public Dictionary<FocusId, Tip> TipList
    {
        get
        {
            return tipList;
        }
    }

    public Tip GetTip(FocusId id)
    {
        if (!tipList.ContainsKey(id))
        {
            return null;
        }
        return tipList[id];
    }

    /// <summary>
    /// Runs only in play mode. The listener is created inside a callback attached to the view
    /// delegate, so it is not ready until that callback runs, while the three widget types build
    /// their objects at once.
    /// </summary>
    public void Init()
    {
        if (Application.isPlaying)
        {
            Singleton<GlobalDelegate>.Instance.View.Attach(delegate
            {
                listener = new TipMessageListener();
                listener.Init();
            });
            NewbeeBlackPanel.InitObject();
            NewbeeArrow.InitObject();
            NewbeeFloat.InitObject();
        }
    }

    /// <summary>
    /// Clearing first lets this run again to rebuild every tip from the current table.
    /// </summary>
    public void LoadConfig()
    {
        List<TipData> listData = TableReader.GetInfos<TipData>(null);
        tipList.Clear();

        Type fType = typeof(FocusId);
        string[] fNameList = Enum.GetNames(fType);
        for (int s = 0, n = fNameList.Length; s < n; s++)
        {
            Tip tipCls = null;
            FocusId fId = (FocusId)(Enum.Parse(fType, fNameList[s]));
            // Matching uses the lowercase name, so "PVEFocus" becomes a FocusTip; a name
            // containing neither word gets no Tip.
            string fName = fNameList[s].ToString().ToLower();
            if (fName.Contains("focus"))
            {
                tipCls = new FocusTip();
            }
            else if (fName.Contains("passive"))
            {
                tipCls = new PassiveTip();
            }
            else
            {
                continue;
            }
            tipCls.id = fId;
            tipList.Add(fId, tipCls);
        }

        // Rows are added in table order, so step order within a tip follows the table. A row whose
        // focusId has no Tip makes the indexer throw KeyNotFoundException.
        for (int i = 0, n = listData.Count; i < n; i++)
        {
            TipData data = listData[i];
            FocusId id = data.focusId;
            if (data == null)
            {
                continue;
            }
            tipList[id].AddStep(data);
        }
    }

    /// <summary>
    /// Saves the flag for the given step and moves CurStep to the next one. With StepCount 5, step
    /// 3 gives CurStep 4 and step 5 gives 30, the finished value.
    /// </summary>
    public void SendDone(FocusId id, int step)
    {
        Tip tip = GetTip(id);
        if (tip != null)
        {
            tip.CurStep = step + 1;
            if (step >= tip.StepCount)
            {
                tip.CurStep = 30;
            }
            Singleton<TipFlags>.Instance.SaveStepDone(id, step);
            
            D.Log("Send:\tFocusId:\t" + id + "CurStep" + tip.CurStep);
        }
    }

    /// <summary>
    /// Passing 30 saves the step-30 flag, which is the flag IsAllStepDone reads.
    /// </summary>
    public void SendDone(FocusId id)
    {
        SendDone(id, 30);
    }

    public int FlagStep(FocusId id)
    {
        return Singleton<TipFlags>.instance.GetStep(id);
    }

    /// <summary>
    /// Returns the saved step plus one, capped at 30: a saved 4 gives 5, and a saved 30 still gives
    /// 30.
    /// </summary>
    public int ActualStep(FocusId id)
    {
        int step = Singleton<TipFlags>.Instance.GetStep(id) + 1;
        if (step > 30)
        {
            step = 30;
        }
        return step;
    }

    /// <summary>
    /// -1 means the id has no Tip.
    /// </summary>
    public int CurrentStep(FocusId id)
    {
        Tip tip = GetTip(id);
        if (tip == null)
        {
            return -1;
        }
        return tip.CurStep;
    }

    public void SetCurrentStep(FocusId id, int step)
    {
        Tip tip = GetTip(id);
        if (tip == null)
        {
            return;
        }
        tip.CurStep = step;
    }

    public bool IsStepDone(FocusId id, int step)
    {
        return Singleton<TipFlags>.Instance.GetStepDone(id, step);
    }

    /// <summary>
    /// A tip counts as finished only once step 30 has been saved, as SendDone(id) does.
    /// </summary>
    public bool IsAllStepDone(FocusId id)
    {
        return Singleton<TipFlags>.Instance.GetStepDone(id, 30);
    }

    /// <summary>
    /// Checks only FocusTips among the ids listed in IsUsingTips. Passive tips never block the
    /// result, and an empty list returns true.
    /// </summary>
    public bool IsAllFocusDone()
    {
        foreach (KeyValuePair<FocusId, Tip> kv in tipList)
        {
            FocusId key = kv.Key;
            FocusTip fTip = (tipList[key] as FocusTip);
            if (!IsUsingTips(key))
            {
                continue;
            }
            if (fTip != null && !fTip.IsAllStepDone())
            {
                return false;
            }
        }
        return true;
    }

    public void Display(FocusId id, int step)
    {
        Tip tip = GetTip(id);
        if (tip != null)
        {
            tip.Display(step);
        }
    }

    public void Click(FocusId id, int step, bool next = true, int overStep = 1)
    {
        Tip tip = GetTip(id);
        if (tip != null)
        {
            tip.Click(step, next, overStep);
        }
    }

    /// <summary>
    /// Resyncs every tip from its saved flags, using the same plus-one and cap as ActualStep, so
    /// CurStep reflects saved progress.
    /// </summary>
    public void UpdateTips()
    {
        foreach (KeyValuePair<FocusId, Tip> kv in tipList)
        {
            FocusId key = kv.Key;
            tipList[key].CurStep = (Singleton<TipFlags>.Instance.GetStep(key) + 1);
            if (tipList[key].CurStep > 30)
            {
                tipList[key].CurStep = 30;
            }
            D.Log("FocusTip " + key.ToString() + ".CurStep:\t" + tipList[key].CurStep);
        }
    }

    public void Clear()
    {
        // Keys are copied first so Clear(id) runs over a fixed list.
        List<FocusId> tips = new List<FocusId>(tipList.Keys);
        for (int i = 0, n = tips.Count; i < n; i++)
        {
            Clear(tips[i]);
        }
    }

    /// <summary>
    /// Throws if the id has no Tip, since GetTip then returns null.
    /// </summary>
    public void Clear(FocusId id)
    {
        Tip tip = GetTip(id);
        tip.OnRelease();
    }

    /// <summary>
    /// Calls the public static parameterless method named "Can" plus the id's name; for example,
    /// PVEFocus calls CanPVEFocus. That method must return bool, and a missing one makes
    /// InvokeMember throw MissingMethodException.
    /// </summary>
    public static bool CanTip(FocusId id)
    {
        if (id == FocusId.None)
        {
            return false;
        }
        string mName = "Can" + id.ToString();
        object ret = typeTipManager.InvokeMember(mName, BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, null, null);
        return ((bool)ret);
    }

    public static bool CanPVEFocus()
    {
        if ((int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.OpenedDriverLevel >= 7)
        {
            return true;
        }
        return false;
    }

    public static bool CanGoldGambleFocus()
    {
        bool isAllStepDone = Singleton<TipManager>.instance.IsAllStepDone(FocusId.PVEFocus);
        // Needs the PVE tip finished and progress at section 1 level 3 or beyond: section 1 level
        // 2 fails, while section 2 level 0 passes.
        bool levelEnable = (ThroughDefines.SectionId > 1) || (ThroughDefines.SectionId == 1 && ThroughDefines.LevelId >= 3);
        return isAllStepDone && levelEnable;
    }

    public static bool CanDiamondGambleFocus()
    {
        bool isAllStepDone = Singleton<TipManager>.instance.IsAllStepDone(FocusId.GoldGambleFocus);
        bool levelEnable = (ThroughDefines.SectionId > 1) || (ThroughDefines.SectionId == 1 && ThroughDefines.LevelId >= 4);
        return isAllStepDone && levelEnable;
    }

    public static bool CanPVEChapterFocus()
    {
        return ThroughDefines.HadGift(1);
    }

    public static bool CanDressFocus()
    {
        return false;
    }

    public static bool CanGarageFocus()
    {
        return false;
    }

    public static bool CanTechNologyFocus()
    {
        return false;
    }

    public static bool CanGrabParkFocus()
    {
        return false;
    }

    /// <summary>
    /// True when any owned pet is ready to phase up; having no pets gives false.
    /// </summary>
    public static bool CanPetFocus()
    {
        List<PetNetVo> data = Singleton<CarRaceGlobal.GlobalData>.instance.ThePetData.OwnedPetList;
        if (data.Count <= 0)
        {
            return false;
        }
        for (int i = 0, n = data.Count; i < n; i++)
        {
            if (data[i].IsTimeToPhaseUp)
            {
                return true;
            }
        }
        return false;
    }

    public static bool CanRaceHitWallFocus()
    {
        return true;
    }

    public static bool CanPVPFocus()
    {
        return Singleton<TipManager>.Instance.IsAllStepDone(FocusId.DiamondGambleFocus);
    }

    public static bool CanChampionSeason(int playerLevel)
    {
        bool isEnable = playerLevel >= UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.SeasonRace);
        if (!isEnable)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false at once when new-player progress is off. Otherwise it reports true if any of
    /// the PVE, gold gamble, diamond gamble or PVP tips is active, tested in that order.
    /// </summary>
    public static bool IsRuningFocus()
    {
        if (!GlobalConfig.IsOpenNewBeeProgress)
        {
            return false;
        }
        // pve focus
        int step = Singleton<TipManager>.Instance.CurrentStep(FocusId.PVEFocus);
        // PVE and gold gamble count as running only while unfinished and at step 9 or below.
        if (CanPVEFocus() && !Singleton<TipManager>.Instance.IsAllStepDone(FocusId.PVEFocus) && step <= 9)
        {
            return true;
        }
        // gold gamble focus
        step = Singleton<TipManager>.Instance.CurrentStep(FocusId.GoldGambleFocus);
        if (CanGoldGambleFocus() && !Singleton<TipManager>.Instance.IsAllStepDone(FocusId.GoldGambleFocus) && step <= 9)
        {
            return true;
        }
        // diamond gamble focus
        step = Singleton<TipManager>.Instance.CurrentStep(FocusId.DiamondGambleFocus);
        if (CanDiamondGambleFocus() && Singleton<TipManager>.Instance.IsAllStepDone(FocusId.GoldGambleFocus) && !Singleton<TipManager>.Instance.IsAllStepDone(FocusId.DiamondGambleFocus))
        {
            return true;
        }
        // pvp focus
        step = Singleton<TipManager>.Instance.CurrentStep(FocusId.PVPFocus);
        // && binds tighter than ||, so this is true when PVP may start and the step is at most 3.
        // It is also true when the step is 11 to 14, whatever CanPVPFocus returns.
        if (CanPVPFocus() && step <= 3 ||
            step >= 11 && step <= 14)
        {
            return true;
        }
        return false;
    }

    public bool IsUsingTips(FocusId id)
    {
        return (id == FocusId.PVEFocus || id == FocusId.GoldGambleFocus || id == FocusId.DiamondGambleFocus || id == FocusId.PVEChapterFocus || id == FocusId.PVPFocus);
    }

    public static bool IsOpenSection(int sectionId)
    {
        return IsOpenSection(sectionId, 0);
    }

    /// <summary>
    /// Packs section and level into one number, section times 99999 plus level, and compares it
    /// with the player's progress packed the same way. Section 2 level 0 gives 199998 against
    /// 100004 for section 1 level 5, so that section is not open yet.
    /// </summary>
    public static bool IsOpenSection(int sectionId, int levelId)
    {
        int base1 = 99999;
        int temp = sectionId * base1 + levelId;
        int sectionPass = ThroughDefines.SectionId * base1 + ThroughDefines.LevelId;
        if (temp <= sectionPass)
        {
            return true;
        }
        return false;
    }

    public static bool IsSystemOpen(SystemLimitType type)
    {
        string msg = string.Empty;
        return IsSystemOpen(type, out msg);
    }

    /// <summary>
    /// msg holds the text to show when the result is false and is empty when it is true.
    /// </summary>
    public static bool IsSystemOpen(SystemLimitType type, out string msg)
    {
        if (!UnlockLimitInfo.IsSystemEnable(type))
        {
            int openPlayerLevel = UnlockLimitInfo.GetEnablePlayerLevel(type);
            msg = string.Format(Singleton<UIText>.Instance.GetTextValue("NewFeatureOpenByPlayerLevel"), openPlayerLevel);
            return false;
        }
        else if (type == SystemLimitType.ChampionRelay)
        {
            // Relay needs a guild, but only while the new-feature flag is on.
            if (!GuildDefine.HadGuild() && (GlobalConfig.IsOpenNewFeature))
            {
                msg = Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_ChampionScene_ChampionRaceMain_RootTween_ClipPanel_3EntryRelay_RootLock_Label");
                return false;
            }
        }

        msg = string.Empty;
        return true;
    }
}
