/*
 * Routes main-screen assistant buttons to the HeroHelperPlugin singleton. Most button methods act
 * only when EnvUtil.IsSdk() is true. They ask the plugin whether that module is closed, then
 * either open it and set bEnterAssistant or show a "not open" toast. IsModuleOpen combines the
 * plugin's close status with GlobalConfig flags, and those flags are written by
 * EnValueAssistantModuleSwitch and EnValueAssistantRadioSwitch. Those setters must therefore run
 * before IsModuleOpen reflects configured values. Return values differ from button to button, so
 * callers should check each one.
 */
using System;
using UnityEngine;

/// <summary>
/// Ten members numbered 0 to 9 in declaration order; IsModuleOpen's range check depends on that
/// count and order.
/// </summary>
public enum HeroPluginModule {
    Tactic,     //攻略
    Spead,      //传播赚钱
    Match,      //比赛
    Shop,       //商城
    Club,       //俱乐部
    Exchange,   //兑换菜单
    Pray,       //组队
    Racing,     //悬赏
    Radio,
    Social       //社交
}

public class HeroPluginBridge : Singleton<HeroPluginBridge>  , IInit {
    /// <summary>
    /// Static and shared by every button method that opens a plugin page; nothing in this class
    /// sets it back to false.
    /// </summary>
    public static bool bEnterAssistant = false;//是否进入过助手，判断是否需要重启游戏
    public void Init() {
        
    }

    #region Method for Button Interaction
    /// <summary>
    /// 主界面SDK按钮：攻略
    /// </summary>
    public void ShowTactic() {
        // Outside the SDK environment the call does nothing and shows no toast.
        if (EnvUtil.IsSdk()) {
            if (!HeroHelperPlugin.Instance.IsCloseStatusTactic()) {
                HeroHelperPlugin.Instance.ShowTactic();
                bEnterAssistant = true;
            }
            else {
                Toast.MakeKeyText("该功能未开放" );
            }
        }
    }

    /// <summary>
    ///  主界面SDK按钮：传播赚钱
    /// </summary>
    public bool ShowSpead() {
        // Returns true only when the page was actually opened; a closed module or a non-SDK
        // environment returns false.
        if (EnvUtil.IsSdk()) {
            if (!HeroHelperPlugin.Instance.IsCloseStatusSpread()) {
                HeroHelperPlugin.Instance.ShowSpead();
                bEnterAssistant = true;
                return true;
            }
            else {
                Toast.MakeKeyText("该功能未开放！");
                return false;
            }
        }
        else
            return false;
    }

    /// <summary>
    /// 主界面SDK按钮：赛事
    /// </summary>
    public void ShowMatch() {
        if (EnvUtil.IsSdk()) {
            if (!HeroHelperPlugin.Instance.IsCloseStatusMatch()) {
                HeroHelperPlugin.Instance.ShowMatch();
                bEnterAssistant = true;
            }
            else {
                Toast.MakeKeyText("该功能未开放！");
            }
        }
    }

    /// <summary>
    /// 主界面SDK按钮：商店
    /// </summary>
    public void ShowShop() {
        if (EnvUtil.IsSdk()) {
            if (!HeroHelperPlugin.Instance.IsCloseStatusShop()) {
                HeroHelperPlugin.Instance.ShowShop();
                bEnterAssistant = true;
            }
            else {
                Toast.MakeKeyText("该功能未开放！");
            }
        }
    }

    /// <summary>
    /// 主界面SDK按钮：俱乐部
    /// </summary>
    public bool ShowClub() {
        // Inside the SDK this returns true whether the club opened or the closed toast was shown;
        // it returns false only outside the SDK.
        if (EnvUtil.IsSdk()) {
            if (!HeroHelperPlugin.Instance.IsCloseStatusClub()) {
                HeroHelperPlugin.Instance.ShowClub();
                bEnterAssistant = true;
            }
            else {
                Toast.MakeKeyText("该功能未开放！");
            }
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// 主界面SDK按钮：社交
    /// </summary>
    public bool ShowSocial() {
        if (EnvUtil.IsSdk()) {
            if (!HeroHelperPlugin.Instance.IsCloseStatusSocial()) {
                HeroHelperPlugin.Instance.ShowSocial();
                bEnterAssistant = true;
                return true;
            }
            else {
                Toast.MakeKeyText("此功能暂未开放！");
                return false;
            }
        }
        else
            return false;
    }

    /// <summary>
    /// 主界面SDK按钮：兑换菜单
    /// </summary>
    public void ShowExchange() {
        // Unlike the other buttons, this runs in any environment, skips the close-status check and
        // does not set bEnterAssistant; it only flags the SDK entry on NetManager first.
        NetManager.Instance.setbEntrySDK(true);
        HeroHelperPlugin.Instance.ShowExchange();
    }

    /// <summary>
    /// 主界面SDK按钮：组队
    /// </summary>
    public void Pray() {
        if (EnvUtil.IsSdk()) {
            if (!HeroHelperPlugin.Instance.IsCloseStatuspray()) {
                HeroHelperPlugin.Instance.Pray();
                bEnterAssistant = true;
            }
            else {
                Toast.MakeKeyText("此功能暂时未开放！");
            }
        }
    }

    /// <summary>
    /// 主界面SDK按钮：悬赏
    /// id:竞技赛种类：超时空飓风：120101，超时空幻影：120102；
    /// 双人赛种类：双神对决：130101，双越激战：130102
    /// 锦标赛种类：烈火双雄：140101，超越曙光：140102，驰骋洪荒：1401103，邀月追风1401104
    /// 拉力赛种类: 拉力超速度：150101, 拉力超野旅 ：150102， 拉力超冒险：150103,福冈3600熊本：150201，阿苏1800久留米：150202，熊本3000福冈：150203

    /// </summary>
    public void Racing(int id = 0) {
        // The id is passed to the plugin unchanged; with the default of 0 the plugin receives 0.
        if (EnvUtil.IsSdk()) {
            if (!HeroHelperPlugin.Instance.IsCloseStatusracing()) {
                HeroHelperPlugin.Instance.Racing(id);
                bEnterAssistant = true;
            }
            else {
                Toast.MakeKeyText("此功能暂时未开放！");
            }
        }
    }

    /// <summary>
    /// 接入为赢助手通过此接口打开http页面
    /// </summary>
    /// <param name="url">请与v_win负责人来确定url,为空无效</param>
    /// <param name="type">0:表示启动webview 
    ///                   1:表示打开默认浏览器</param>
    public void ShowWebView(string url, int type = 0) {
        // The url and type go to the plugin unchecked; unlike the other buttons, a non-SDK call
        // shows a toast instead of staying silent.
        if (EnvUtil.IsSdk()) {
            HeroHelperPlugin.Instance.ShowWebView(url, type);
            bEnterAssistant = true;
        }
        else
            Toast.MakeKeyText("此功能暂时未开放！");
    }
    #endregion

    #region Method for GlobalConfig
    /// <summary>
    /// 模块是否开启，调用时需要注意返回值为false的问题，模块不可用
    /// </summary>
    public bool IsModuleOpen(HeroPluginModule module) {
        // Catches integers cast to the enum outside 0..9, which the switch below would otherwise
        // send to its default branch.
        if ((int)module < 0 || (int)module > 9) {
            D.LogError("[IsModuleOepn] Param is error");
            return false;
        }
        bool isOpen = false;
        switch (module) {
            case HeroPluginModule.Club:
                // Each module is open only when three things hold: the plugin does not report it
                // closed, its own GlobalConfig flag is set, and the master IsOpenAssistSwitch is
                // set. For example, Club with the master switch off is false even if the plugin
                // allows it.
                isOpen = !HeroHelperPlugin.Instance.IsCloseStatusClub() && GlobalConfig.IsOpenAssistantClub && GlobalConfig.IsOpenAssistSwitch;
                break;
            case HeroPluginModule.Exchange:
                isOpen = !HeroHelperPlugin.Instance.IsCloseStatusExchange() && GlobalConfig.IsOpenAssistantExchange && GlobalConfig.IsOpenAssistSwitch;
                break;
            case HeroPluginModule.Match:
                isOpen = !HeroHelperPlugin.Instance.IsCloseStatusMatch() && GlobalConfig.IsOpenAssistantMatch && GlobalConfig.IsOpenAssistSwitch;
                break;
            case HeroPluginModule.Pray:
                isOpen = !HeroHelperPlugin.Instance.IsCloseStatuspray() && GlobalConfig.IsOpenPray && GlobalConfig.IsOpenAssistSwitch;
                break;
            case HeroPluginModule.Racing:
                isOpen = !HeroHelperPlugin.Instance.IsCloseStatusracing() && GlobalConfig.IsOpenRace && GlobalConfig.IsOpenAssistSwitch;
                break;
            case HeroPluginModule.Shop:
                isOpen = !HeroHelperPlugin.Instance.IsCloseStatusShop() && GlobalConfig.IsOpenAssistantShop && GlobalConfig.IsOpenAssistSwitch;
                break;
            case HeroPluginModule.Social:
                isOpen = !HeroHelperPlugin.Instance.IsCloseStatusSocial() && GlobalConfig.IsOpenAssistantSocial && GlobalConfig.IsOpenAssistSwitch;
                break;
            case HeroPluginModule.Spead:
                isOpen = !HeroHelperPlugin.Instance.IsCloseStatusSpread() && GlobalConfig.IsOpenAssistantSpead && GlobalConfig.IsOpenAssistSwitch;
                break;
            case HeroPluginModule.Tactic:
                isOpen = !HeroHelperPlugin.Instance.IsCloseStatusTactic() && GlobalConfig.IsOpenAssitantTactic && GlobalConfig.IsOpenAssistSwitch;
                break;
            // Radio is the one module with no plugin close-status call; only its config flag and
            // the master switch decide it.
            case HeroPluginModule.Radio:
                isOpen = GlobalConfig.IsOpenAssitantRadio && GlobalConfig.IsOpenAssistSwitch;
                break;
            default:
                isOpen = false;
                break;

        }
        // Applied after the switch, so outside the SDK every module reads as closed whatever the
        // config says.
        if (!EnvUtil.IsSdk())
            isOpen = false;
        return isOpen;
    }

    public void EnValueAssistantModuleSwitch(string AssistantModuleValue) {
        // A null or empty string leaves every GlobalConfig flag as it was.
        if (string.IsNullOrEmpty(AssistantModuleValue) == true)
            return;
        // Expects exactly nine '|'-separated values in this fixed order: Club, Exchange, Match,
        // Pray, Race, Shop, Social, Spead, Tactic, which is not the enum's order. A trailing '|'
        // adds an empty tenth element and fails the count.
        string[] values = AssistantModuleValue.Split("|".ToCharArray());
        int AssistantModuleCount = 9;
        // On a count mismatch the method logs, shows a toast and writes no flag, so a partly valid
        // string changes nothing.
        if (AssistantModuleCount != values.Length) {
            D.LogError("Assistant Count is error!");
            Toast.MakeKeyText("助手开关数量和模块数量不匹配");
        }
        else {
            GlobalConfig.IsOpenAssistantClub = Utils.ConvertStringToBool(values[0]);
            GlobalConfig.IsOpenAssistantExchange = Utils.ConvertStringToBool(values[1]);
            GlobalConfig.IsOpenAssistantMatch = Utils.ConvertStringToBool(values[2]);
            GlobalConfig.IsOpenPray = Utils.ConvertStringToBool(values[3]);
            GlobalConfig.IsOpenRace = Utils.ConvertStringToBool(values[4]);
            GlobalConfig.IsOpenAssistantShop = Utils.ConvertStringToBool(values[5]);
            GlobalConfig.IsOpenAssistantSocial = Utils.ConvertStringToBool(values[6]);
            GlobalConfig.IsOpenAssistantSpead = Utils.ConvertStringToBool(values[7]);
            GlobalConfig.IsOpenAssitantTactic = Utils.ConvertStringToBool(values[8]);
        }
    }

    public void EnValueAssistantRadioSwitch(string assistRadio) {
        // Radio comes in through its own value, separate from the nine-value string.
        GlobalConfig.IsOpenAssitantRadio = Utils.ConvertStringToBool(assistRadio);
    }
    #endregion
}
