/*
 * Shows a VIP level on UI widgets, reads VIP privilege values for the current player, and maps
 * level text to car colors from a local text file. The icon and font come from the level's
 * Vip_VipLabel privilege, fetched asynchronously through VipSuperPowerConfig. The parsed index
 * picks entries from the parallel VipIConName and FontName arrays. The class also holds shared
 * sprite, effect and message-format constants.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Vip_Util
{
    public static Vip_Util Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Vip_Util();
                return instance;
            }
            return instance;
        }
    }

    /// <summary>
    /// Indexed in step with FontName; entry 0 is empty.
    /// </summary>
    public static string[] VipIConName = new string[] { string.Empty,
                                                     "Common_vipico_Background_Normal",
                                                     "Common_vipico_Background_Normal2"};


    /// <summary>
    /// The label shows the plain level at once and may be restyled when the label privilege
    /// arrives, which can take a network round trip.
    /// </summary>
    public static void SetVipICon(GameObject vipObj, UILabel label, int nVipLevel)
    {
		D.Log ("SetVipICon 1");
        //------根据不同的等级替换显示的图标----
        if (null == vipObj)
            return;
        UISprite sprite = vipObj.transform.GetComponent<UISprite>();
        
        label.text = nVipLevel.ToString();
        
		D.Log ("SetVipICon 2");
        Singleton<VipSuperPowerConfig>.Instance.GetValue<string>(nVipLevel, SuperPowerTypes.Vip_VipLabel, (value) =>
        {
			D.Log ("SetVipICon 3");
            if (!string.IsNullOrEmpty(value) && vipObj != null && label != null)
            {
				D.Log ("SetVipICon 4");
                // The label value is parsed as "index:type", so "2:1" gives index 2 and oType 1,
                // while "1" gives index 1.
                string[] tmp = value.Split(':');

                // 默认白色
                int index = -1;
                int oType = -1;
                if (tmp.Length >= 2)
                {
                    index = tmp[0].ToInt32();
                    oType = tmp[1].ToInt32();
                }
                else if (tmp.Length >= 1)
                {
                    index = tmp[0].ToInt32();
                }
                
				D.Log ("SetVipICon 5");
                if (index != -1)
                {
                    // The font is reloaded only when its name differs, so repeat calls with the
                    // same style skip the load.
                    if (label.bitmapFont == null || label.bitmapFont.name != FontName[index])
                    {
                        sprite.spriteName = VipIConName[index];
                        string ttfName = FontName[index];
                        // Font loading is asynchronous, so the text is set again once the font is
                        // applied.
                        Singleton<ResourcesManager>.Instance.CreatBase("UIPrefab/TTF/Fonts/" + ttfName, (bg, o) =>
                        {
                            label.bitmapFont = (bg.BaseLoadObject as GameObject).GetComponent<UIFont>();
                            // Naming the font after its file makes the comparison above match on
                            // later calls.
                            label.bitmapFont.name = ttfName;
                            label.text = nVipLevel.ToString();
                        });
                    }
                    else
                    {
                        label.text = nVipLevel.ToString();
                    }
					D.Log ("SetVipICon 6");
                }
                else
                {
					D.Log ("SetVipICon 7");
                    // An index of -1 falls back to entry 1 of both arrays.
                    if (label.bitmapFont == null || label.bitmapFont.name != FontName[1])
                    {
						D.Log ("SetVipICon 8");
                        sprite.spriteName = VipIConName[1];
                        Singleton<ResourcesManager>.Instance.CreatBase("UIPrefab/TTF/Fonts/" + FontName[1], (bg, o) =>
                        {
							D.Log ("SetVipICon 9");
                            label.bitmapFont = (bg.BaseLoadObject as GameObject).GetComponent<UIFont>();
                            label.bitmapFont.name = FontName[1];
                            label.text = nVipLevel.ToString();
                        });
                    }
                    else
                    {
						D.Log ("SetVipICon 10");
                        label.text = nVipLevel.ToString();
                    }
                }
				D.Log ("SetVipICon 11");
            }
            else
            {
				D.Log ("SetVipICon 12");
                // An empty label value leaves the current font and sprite untouched.
                label.text = nVipLevel.ToString();
            }
        });
    }

    /// <summary>
    /// 获取玩家当前所在vip等级特权的头像框
    /// </summary>
    /// <param name="callBack"></param>
    public void GetVipHeadIcon<T>(Action<T> callBack)
    {
        // Level 0 returns default(T) at once with no request; T must be string because
        // Vip_HeadFrame is a string field.
        int vipLevel = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel;
        if (vipLevel == 0)
        {
            callBack(default(T));
        }
        else
        {
            Singleton<VipSuperPowerConfig>.Instance.GetValue<T>(vipLevel, SuperPowerTypes.Vip_HeadFrame, callBack);
        }
    }

    /// <summary>
    /// Filled on first use from LocalText/CarColor; it stays null if the file text is empty, so
    /// loading is retried on the next call.
    /// </summary>
    private Dictionary<string, string> dicCarClor;
    public string GetVipTipCarColor(string level)
    {
        if (dicCarClor == null)
        {
            TextAsset textAsset = Resources.Load<TextAsset>("LocalText/CarColor");
            if (!string.IsNullOrEmpty(textAsset.text))
            {
                dicCarClor = new Dictionary<string, string>();
                // Each line is read as key=value, and lines without exactly one '=' are skipped. A
                // trailing \r is removed, so "3=abc\r" maps "3" to "abc". A repeated key makes
                // Dictionary.Add throw.
                string[] tmpArr = textAsset.text.Split('\n');
                if (tmpArr.Length > 0)
                {
                    foreach (string item in tmpArr)
                    {
                        string[] tmp = item.Split('=');
                        if (tmp.Length == 2)
                        {
                            if (tmp[1].Contains("\r"))
                            {
                                tmp[1] = tmp[1].Replace("\r", string.Empty);
                            }
                            dicCarClor.Add(tmp[0], tmp[1]);
                        }
                    }
                }
            }
        }

        if (dicCarClor != null && dicCarClor.ContainsKey(level))
        {
            return dicCarClor[level];
        }
        // Unknown levels give an empty string.
        return string.Empty;
    }

    /******  vip通用  ****/
    public const string RoomMapBg = "Common2_VIPchangxingvkuangbg_Background_Normal2";
    public const string mapTopBg = "Common2_VIPbiaotizidi_Background_Normal";
    public const string mapBottomBg = "Common2_VIPchangxingvkuangbg_Background_Normal1";
    public static string effectPath = "ResEffects/UI/";
    ///EffectName[0] 为白色 
    public static string[] EffectName = new string[]{ string.Empty,
                                                  "effect_UI_vip9pk_liuguang"};
    /// <summary>
    /// Index 1 is also the fallback font used when the parsed index is -1.
    /// </summary>
    public static string[] FontName = new string[] { string.Empty,
                                                  "Common_pingmianshuzi_ttf",
                                                  "Common_viptxt2_ttf"};


    /// <summary>
    /// vip10 在聊天冒泡中的提示;
    /// </summary>
    public const string Vip9Tip = "灯光、摄影准备！{0}玩家{1}登场了";

    /// <summary>
    /// vip11提示
    /// </summary>
    public const string Vip10Tip = "超凡绝伦的{0}玩家{1}降临房间";

    /// <summary>
    /// Backing field for the lazily created Instance.
    /// </summary>
    private static Vip_Util instance = null;
}
