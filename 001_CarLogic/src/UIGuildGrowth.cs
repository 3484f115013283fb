/*
 * Shows the guild's integral progress toward the next guild level and a scrolling list of guild
 * skills, and sends learn or upgrade requests for those skills. Making the panel visible calls
 * Reflash, which redraws the progress bar and asks the server for skill levels. OnSkillsOk then
 * fills cfgList with configured skill ids and repsList with server levels, and the wrap table
 * draws each row through OnItemChange. A row's learn or upgrade button carries its
 * GuildSkillRepsVo to OnSkillUpgradeButtonClick, which checks permission, max level, guild level
 * and integral before sending the request. OnUpSkillOk stores the returned integral and level and
 * redraws the rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NGUITools = global::NGUITools;
using CarRaceGlobal;

public class UIGuildGrowth : UIBehaviour {
    private UISlider sldIntegral;

    private UILabel lblCurIntegral;
    private UILabel lblNextIntegral;

    private UIButton btnUpgrade;
    private UISprite sprUpgrade;
    private UIButton btnDonation;
    private UIButton btnClose;
    private UIButton btnHelp;

    private UIWrapTable wrapTable;

    /// <summary>
    /// Skill ids from GuildConfig in the order rows are drawn; a row index maps to an id here, and
    /// that id is then looked up in repsList.
    /// </summary>
    private List<int> cfgList = new List<int>();

    [HideInInspector]
    public UIGuildLevelUp GuildLevelUp;

    [HideInInspector]
    public UIGuildDonation GuildDonation;

    //技能状态文案
    string f_SkillNotLearn;
    /// <summary>
    /// Format strings loaded once in OnInit; f_SkillLevel takes the level text, either "MAX" or the
    /// level number, as its argument.
    /// </summary>
    string f_SkillLevel;

    /// <summary>
    /// f_NextSkillDes takes the show_add gain of the next level; f_MaxSkillLevel is shown instead
    /// when no next level exists in config.
    /// </summary>
    string f_NextSkillDes;
    string f_MaxSkillLevel;


    public UIGuildGrowth()
    {
    }

    /// <summary>
    /// Loads the format texts and finds widgets by path under this transform; the paths must match
    /// the prefab hierarchy, because OnEnable and the handlers use these fields directly.
    /// </summary>
    public override void OnInit()
    {
        f_SkillNotLearn = Singleton<UIText>.Instance.GetTextValue("Guild_Growth_notLearn");
        f_SkillLevel = Singleton<UIText>.Instance.GetTextValue("Guild_Groth_SkillLevelFormat");

        f_NextSkillDes = Singleton<UIText>.Instance.GetTextValue("Guild_Groth_NextSkillDesFormat");
        f_MaxSkillLevel = Singleton<UIText>.Instance.GetTextValue("Guild_Groth_MaxSkillLevel");

        sldIntegral = UIHelper.FindNodeByPath<UISlider>("SpriteTitle/SpriteSilder", this.transform);
        lblCurIntegral = UIHelper.FindNodeByPath<UILabel>("SpriteTitle/SpriteSilder/LabelCurIntegral", this.transform);
        lblNextIntegral = UIHelper.FindNodeByPath<UILabel>("SpriteTitle/SpriteSilder/LabelNextIntegral", this.transform);
        btnUpgrade = UIHelper.FindNodeByPath<UIButton>("SpriteTitle/ButtonUpgrade", this.transform);
        sprUpgrade = UIHelper.FindNodeByPath<UISprite>("SpriteTitle/ButtonUpgrade/Sprite", this.transform);
        btnDonation = UIHelper.FindNodeByPath<UIButton>("SpriteTitle/ButtonDonation", this.transform);
        btnClose = UIHelper.FindNodeByPath<UIButton>("SpriteTitle/ButtonClose", this.transform);
        btnHelp = UIHelper.FindNodeByPath<UIButton>("SpriteTitle/ButtonHelp", this.transform);
        wrapTable = UIHelper.FindNodeByPath<UIWrapTable>("WrapTable", this.transform);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        GuildMemberVO member = Singleton<GlobalData>.Instance.PlayerInfo.guildMemberData;
        bool result = GuildDefine.IsViceCaptain(member);
        // The upgrade sprite depends only on whether the member passes IsViceCaptain; the click
        // handler still checks permission separately.
        sprUpgrade.spriteName = result ? "Common_cianniu_Button_Pressed" : "Common_cianniu_Button_Hover";
    }

    protected override void OnRegister()
    {
        this.AddButtonClick(btnUpgrade, OnUpgradeButtonClick);

        this.AddButtonClick(btnDonation, OnDonationButtonClick);

        this.AddButtonClick(btnClose, OnBtnClose);

        this.AddButtonClick(btnHelp, OnBtnHelp);
    }

    protected override void UnRegister()
    {
    }

    public override void OnRelease()
    {
        // Removes the skills handler in case the panel is released while a Reflash request is
        // still waiting for its reply.
        GuildModel.Instance.OnSkillsOk -= OnSkillsOk;
    }

    public override bool Visable
    {
        get
        {
            return base.Visable;
        }
        set
        {
            base.Visable = value;
            // Only showing the panel triggers a refresh; hiding just passes the value through to
            // the base.
            if (value)
            {
                Reflash();
            }
        }
    }

    /// <summary>
    /// Redraws the integral bar at once, then requests skill levels. The remove-then-add keeps a
    /// single OnSkillsOk subscription even when this is called repeatedly, and the loading
    /// indicator stays up until OnSkillsOk dismisses it.
    /// </summary>
    public void Reflash()
    {
        GuildVO data = Singleton<GlobalData>.Instance.PlayerInfo.guildData;
        UpdateUI();
        GuildModel.Instance.OnSkillsOk -= OnSkillsOk;
        GuildModel.Instance.OnSkillsOk += OnSkillsOk;
        GuildSendData.ReqGetSkills(data.guild_id);

        Loading.ShowSimple(-1, true, null);
    }

    /// <summary>
    /// Server-reported skill levels, replaced wholesale by OnSkillsOk and patched one skill at a
    /// time by OnUpSkillOk.
    /// </summary>
    private List<GuildSkillRepsVo> repsList = new List<GuildSkillRepsVo>();
    private void UpdateUI()
    {
        GuildVO guildData = Singleton<GlobalData>.Instance.PlayerInfo.guildData;
        // The position of the current level in GuildLevel indexes IntegralThreshold; a level not
        // found there leaves the labels and slider untouched.
        int index = Array.FindIndex(GuildDefine.GuildLevel, lvl => lvl == guildData.guild_level);
        if (index < 0) return;

        int curIntegral = guildData.guild_integral;
        // At the last listed level there is no next threshold, so the labels show Max and the
        // slider is emptied.
        if (index >= GuildDefine.GuildLevel.Length - 1)
        {
            lblNextIntegral.text = "Max";
            lblCurIntegral.text = curIntegral.ToString();
            this.sldIntegral.value = 0;
        }
        else
        {
            int nextIntegral = GuildDefine.IntegralThreshold[index];
            lblCurIntegral.text = curIntegral.ToString();
            lblNextIntegral.text = nextIntegral.ToString();
            // Fill is the raw ratio of integral to threshold; for example, 300 of 1000 gives 0.3.
            this.sldIntegral.value = (float)guildData.guild_integral / (float)nextIntegral;
        }
    }

    /// <summary>
    /// Fills one recycled wrap-table row for the skill at cfgList[index], combining its server
    /// level from repsList with config data for that level and the next.
    /// </summary>
    private void OnItemChange(int index, Transform target)
    {
        int id = cfgList[index];
        GuildSkillRepsVo vo = repsList.Find(lhs => id == lhs.id);
        GuildSkillVo currSkill = Singleton<GuildConfig>.Instance.Get(vo.id, vo.lvl);
        GuildSkillVo nextSkill = Singleton<GuildConfig>.Instance.Get(vo.id, vo.lvl + 1);
        // A config entry with no score cost marks the top level; a missing next entry only changes
        // the next-level text.
        bool max = currSkill != null && currSkill.score_needed <= 0;

        UIIcon icon = target.Find<UIIcon>("Texture");
        UILabel name = target.Find<UILabel>("LabelSkillName");
        UILabel describe = target.Find<UILabel>("LabelSkillDes");
        UILabel nextDescribe = target.Find<UILabel>("LabelNextSkillDes");
        UILabel learnDescribe = target.Find<UILabel>("LabelLearnSkillDes");
        UILabel level = target.Find<UILabel>("LabelSkillLevel");
        UILabel cost = target.Find<UILabel>("LabelCostIntegral");
        UILabel full = target.Find<UILabel>("LabelCannotUpgradeMore");

        GameObject btnUpgradeGO = target.Find<GameObject>("ButtonUpgrade");
        UISprite upgrade = btnUpgradeGO.Find<UISprite>("Sprite");
        GameObject btnLearnGO = target.Find<GameObject>("ButtonLearn");
        UISprite learn = btnLearnGO.Find<UISprite>("Sprite");
        GameObject IconSprite = target.Find<GameObject>("Sprite");
        GameObject SpriteLock = target.Find<GameObject>("SpriteLock");
        UILabel labelLock = target.Find<UILabel>("LabelUnlock");
        #region text
        string levelText = f_SkillNotLearn;
        if (vo != null && vo.lvl > 0)
        {
            levelText = string.Format(f_SkillLevel, max ? "MAX" : vo.lvl.ToString());
        }
        string newSkillIntro = f_MaxSkillLevel;
        if (nextSkill != null)
        {
            // Shows the gain between levels; for example, show_add 10 now and 15 next formats 5.
            newSkillIntro = string.Format(f_NextSkillDes, nextSkill.show_add - currSkill.show_add);
        }
        #endregion

        icon.IconName = currSkill.skill_icon;
        name.text = currSkill.skill_name;
        // Learned skills show the current and next descriptions; unlearned ones show the learn
        // text, built from the next level's value, instead.
        bool hasLearnThisSkill = vo.lvl > 0;
        describe.text = string.Format(currSkill.skill_describe, currSkill.show_add);
        describe.gameObject.SetActive(hasLearnThisSkill);    //已经学习
        nextDescribe.text = newSkillIntro;
        nextDescribe.gameObject.SetActive(hasLearnThisSkill);
        if (!hasLearnThisSkill && nextSkill != null)
        {
            learnDescribe.text = Singleton<UIText>.Instance.GetTextValue("Guild_Growth_Has_Active") + string.Format(currSkill.skill_describe, nextSkill.show_add);
        }
        learnDescribe.gameObject.SetActive(!hasLearnThisSkill);
        level.text = levelText;
        cost.text = currSkill.score_needed.ToString();

        GuildMemberVO member = Singleton<GlobalData>.Instance.PlayerInfo.guildMemberData;
        bool result = GuildDefine.IsViceCaptain(member);
        GuildVO guildData = Singleton<GlobalData>.Instance.PlayerInfo.guildData;

        // Locked means the config level is 0 and the guild level is below the requirement; locked
        // rows hide both buttons and show the unlock label.
        bool isLock = currSkill.skill_level == 0 && guildData.guild_level < currSkill.guild_level_needed;

        learn.spriteName = result ? "Common_xuanzeanniu_Button_Normal4" : "Common_xuanzeanniu_Button_Normal3";
        // At most one of learn and upgrade is visible: learn for unlearned rows, upgrade for
        // learned ones, and neither when the skill is at max or locked.
        btnLearnGO.gameObject.SetActive(hasLearnThisSkill == false && !max && !isLock);
        // The normal upgrade sprite needs both vice-captain rights and a high enough guild level.
        upgrade.spriteName = (result && guildData.guild_level >= currSkill.guild_level_needed) ? "Common_xuanzeanniu_Button_Normal" : "Common_xuanzeanniu_Button_Normal3";
        btnUpgradeGO.gameObject.SetActive(hasLearnThisSkill == true && !max && !isLock);
        full.gameObject.SetActive(max);
        cost.gameObject.SetActive(!max);
        IconSprite.SetActive(!max);
        SpriteLock.SetActive(isLock);
        labelLock.gameObject.SetActive(isLock);

        //工会等级解锁
        labelLock.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Need_Condition_Unlock"), currSkill.guild_level_needed);

        // Rows are recycled, so the vo is rebound on every redraw; both buttons share one handler,
        // which reads the vo back from the listener parameter.
        UIEventListener.VoidDelegate callback = OnSkillUpgradeButtonClick;
        var listener = UIEventListener.Get(btnUpgradeGO.gameObject);
        listener.parameter = vo;
        listener.onClick = callback;
        listener = UIEventListener.Get(btnLearnGO.gameObject);
        listener.parameter = vo;
        listener.onClick = callback;
    }

    /// <summary>
    /// Opening the level-up panel needs vice-captain rights; closing it runs Reflash, which redraws
    /// the bar and re-requests the skills.
    /// </summary>
    private void OnUpgradeButtonClick()
    {
        GuildMemberVO guildMemberData = Singleton<GlobalData>.Instance.PlayerInfo.guildMemberData;
        bool result = GuildDefine.IsViceCaptain(guildMemberData);
        if (!result)
        {
            Toast.MakeKeyText("Guild_Growth_UpSkillNotPemission");
            return;
        }

        GuildLevelUp.OnClose = () =>
        {
            Reflash();
        };
        GuildLevelUp.Visable = true;
    }

    private void OnDonationButtonClick()
    {
        // Closing the donation panel only redraws the integral bar, without re-requesting skills.
        GuildDonation.OnClose = () =>
        {
            UpdateUI();
        };
        GuildDonation.Visable = true;
    }

    private void OnBtnClose()
    {
        Singleton<SceneManager>.Instance.PopScene();
    }

    //打开帮助
    private void OnBtnHelp()
    {
        UIGuildScene.Instance.OpenGuildHelp();
    }

    /// <summary>
    /// Checks run in this order, and the first failure shows its toast and stops: permission,
    /// already at max, guild level too low, then not enough integral. Only when all pass does it
    /// request level vo.lvl + 1 for this skill.
    /// </summary>
    private void OnSkillUpgradeButtonClick(GameObject target)
    {
        var listener = UIEventListener.Get(target);
        GuildSkillRepsVo vo = (GuildSkillRepsVo)listener.parameter;

        GuildSkillVo skill = Singleton<GuildConfig>.Instance.Get(vo.id, vo.lvl);
        GuildMemberVO member = Singleton<GlobalData>.Instance.PlayerInfo.guildMemberData;
        bool result = GuildDefine.IsViceCaptain(member);
        if (!result)
        {
            Toast.MakeKeyText("Guild_Growth_UpSkillNotPemission");
            return;
        }

        if (skill.score_needed <= 0)
        {
            Toast.MakeKeyText("Guild_Skill_MaxLevel");
            return;
        }
        GuildVO guildData = Singleton<GlobalData>.Instance.PlayerInfo.guildData;
        if (guildData.guild_level < skill.guild_level_needed)
        {
            string tip = Singleton<UIText>.Instance.GetTextValue("Guild_Skill_NeedLevel");
            Toast.MakeText(tip, 2.0f, ToastMark.correct);
            return;
        }

        if (guildData.guild_integral < skill.score_needed)
        {
            Toast.MakeKeyText("Guild_Levelup_NotEnoughIntegral");
            return;
        }

        // Remove-then-add keeps one OnUpSkillOk subscription if clicks repeat before a reply
        // arrives.
        GuildModel.Instance.OnUpSkillOk -= OnUpSkillOk;
        GuildModel.Instance.OnUpSkillOk += OnUpSkillOk;
        GuildSendData.ReqUpSkills(guildData.guild_id, vo.id, vo.lvl + 1);

        Loading.ShowSimple(-1, true, null);
    }

    /// <summary>
    /// One-shot handler: it unsubscribes itself and dismisses the loading shown by Reflash. Setting
    /// ItemCount makes the wrap table draw its rows through OnItemChange.
    /// </summary>
    private void OnSkillsOk(List<GuildSkillRepsVo> list)
    {
        Loading.DismissSimple();
        GuildModel.Instance.OnSkillsOk -= OnSkillsOk;
        this.repsList = list;
        this.cfgList.Clear();
        List<int> ids = Singleton<GuildConfig>.Instance.GetSkillIds();
        this.cfgList.AddRange(ids);
        wrapTable.OnItemChange = OnItemChange;
        wrapTable.ItemCount = cfgList.Count;
    }

    private void OnUpSkillOk(int result, int id, int lvl, int intergral)
    {
        Loading.DismissSimple();
        // The returned integral is stored and the bar is redrawn before the result code is
        // checked.
        Singleton<GlobalData>.Instance.PlayerInfo.guildData.guild_integral = intergral;
        UpdateUI();

        GuildModel.Instance.OnUpSkillOk -= OnUpSkillOk;
        if (result != 0)
        {
            GuildErrorKey.HandleErrorKey(result);
            return;
        }

        Toast.MakeKeyText("Guild_Success_Skill_Upgrade");
        // On success only the matching entry's level changes, and WrapValue then redraws the
        // visible rows from repsList. An id missing from repsList is logged, and no row updates.
        GuildSkillRepsVo reps = repsList.Find(temp => temp.id == id);
        if (reps == null)
        {
            D.LogError("升级返回的技能id = " + id + " 不存在");
            return;
        }
        reps.lvl = lvl;
        wrapTable.WrapValue();
    }
}
