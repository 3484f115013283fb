/*
 * Holds app-wide settings and the player's control bindings behind a lazily built singleton. The
 * first Instance access runs the constructor. It reads the Settings text asset as key=value lines
 * into the settings dictionary and typed fields, lays down default bindings, then overlays any
 * bindings saved in PlayerPrefs. Bindings live in two parallel lists, main and side, indexed by
 * the int value of KeyFunction. The Get methods turn an InputCommandType into that index,
 * ModifyGameKey changes a slot and settles clashes, and SaveKeyFunction writes both lists back to
 * PlayerPrefs. Save refreshes the dictionary from the fields and writes it to Settings.txt.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class GameSetting
{
    public Languague Lang;
    public bool isHotPatch;
    public Languague DefaultLang;
    /// <summary>
    /// PlayerPrefs key under which the bindings are stored as "Main/Side" pairs joined by '|'.
    /// </summary>
    public const string KEYSETTINGDATEKEY = "GameButtonSettingData";
    public static string TextGamelang = "GameLang";
    static GameSetting instance;
    public AppVersion Version;
    public bool NotSplashVedio;

    public string Bundle = "全资源";
    // 总服或者分服
    public string DefaultZone = "default";
    public string Multlang = string.Empty;


    public string AliyunAppKey = string.Empty;
    public string AliyunAppId = string.Empty;
    public string AliyunEndPoint = string.Empty;
    public string AliyunBucket = string.Empty;

    /// <summary>
    /// Every pair read by Parse stays here, including keys that no field models, so Save writes
    /// them back unchanged.
    /// </summary>
    private readonly Dictionary<string, string> settings = new Dictionary<string, string>();

    public string CdnUrl = string.Empty;


    /// <summary>
    /// Slot i of each list binds KeyFunction i; both lists are read and written index by index and
    /// must stay the same length.
    /// </summary>
    List<KeyCode> MainKeys = new List<KeyCode>();
    List<KeyCode> SideKeys = new List<KeyCode>();
    private GameSetting()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("Settings");
        if (textAsset != null)
        {
            Parse(textAsset.text);
            this.Lang = this.getCurLang();
        }
        else
        {
            D.LogError("找不到Settings文件!!!~~~");
        }
        // Defaults come first because InitKeyFunction only overwrites entries already present in
        // the lists.
        DefaultsKeyFunction();
        if (PlayerPrefs.HasKey(KEYSETTINGDATEKEY))
        {
            InitKeyFunction();
        }
    }
    /// <summary>
    ///获取按钮映射
    /// </summary>
    /// <param name="Function"></param>
    /// <returns></returns>
    public KeyCode GetMainKeyFunction(InputCommandType Function)
    {
        // A command without a case here gets KeyCode 0, which Unity names KeyCode.None.
        switch (Function)
        {
            case InputCommandType.SteerLeft:
                return MainKeys[(int)KeyFunction.左];
            case InputCommandType.SteerRigh:
                return MainKeys[(int)KeyFunction.右];
            case InputCommandType.Throttle:
                return MainKeys[(int)KeyFunction.油门];
            case InputCommandType.Brake:
                return MainKeys[(int)KeyFunction.刹车];
            case InputCommandType.Drift:
                return MainKeys[(int)KeyFunction.漂移];
            case InputCommandType.Reset:
                return MainKeys[(int)KeyFunction.原地跳];
            case InputCommandType.Item0:
                return MainKeys[(int)KeyFunction.武器道具1];
            case InputCommandType.ItemReverse:
                return MainKeys[(int)KeyFunction.武器道具2];
            case InputCommandType.Qte:
                return MainKeys[(int)KeyFunction.QTE];
            default:
                return (KeyCode)0;
        }
    }

    /// <summary>
    /// 获取第二按钮映射
    /// </summary>
    /// <param name="Function"></param>
    /// <returns></returns>
    public KeyCode GetSideKeyFunction(InputCommandType Function)
    {
        switch (Function)
        {
            case InputCommandType.SteerLeft:
                return SideKeys[(int)KeyFunction.左];
            case InputCommandType.SteerRigh:
                return SideKeys[(int)KeyFunction.右];
            case InputCommandType.Throttle:
                return SideKeys[(int)KeyFunction.油门];
            case InputCommandType.Brake:
                return SideKeys[(int)KeyFunction.刹车];
            case InputCommandType.Drift:
                return SideKeys[(int)KeyFunction.漂移];
            case InputCommandType.Reset:
                return SideKeys[(int)KeyFunction.原地跳];
            case InputCommandType.Item0:
                return SideKeys[(int)KeyFunction.武器道具1];
            case InputCommandType.ItemReverse:
                return SideKeys[(int)KeyFunction.武器道具2];
            case InputCommandType.Qte:
                return SideKeys[(int)KeyFunction.QTE];
            default:
                return (KeyCode)0;
        }
    }


    /// <summary>
    /// 读取现有配置
    /// </summary>
    public void InitKeyFunction()
    {
        var datas = PlayerPrefs.GetString(KEYSETTINGDATEKEY);
        if (datas==null)
        {
            return;
        }
        
        // Entry i, such as "A/LeftArrow", sets MainKeys[i] to A and SideKeys[i] to LeftArrow. A
        // shorter saved string leaves the remaining slots at their defaults, and extra entries are
        // ignored.
        var data = datas.Split('|');
        for (int i = 0; i < MainKeys.Count; i++)
        {
            if (i >= data.Length)
            {
                break;
            }
            var keys = data[i].Split('/');
            // Enum.Parse throws on a name KeyCode lacks, and an entry without '/' has no keys[1].
            // Either way the exception leaves the constructor with earlier slots already replaced.
            MainKeys[i] = (KeyCode)Enum.Parse(typeof(KeyCode), keys[0]);
            SideKeys[i] = (KeyCode)Enum.Parse(typeof(KeyCode), keys[1]);
        }
    }
    /// <summary>
    /// 修改某一个按钮到某一个按钮上
    /// </summary>
    public void ModifyGameKey(bool IsMainKey, KeyFunction Keyf, KeyCode key, Action<ModifyResultType> ResultCellBack,bool Cover=false)
    {
        // The callback runs exactly once per call, synchronously, with Success or Repeat.
        if (IsMainKey)
        {
            // Rebinding a slot to the key it already holds succeeds without saving.
            if (MainKeys[(int)Keyf] == key)
            {
                ResultCellBack.Invoke(ModifyResultType.Success);
                return;
            }
            // A clash means the key is in any main slot, or in a side slot other than this
            // function's own. So one key may serve as both the main and the side key of a single
            // function.
            if (MainKeys.Contains(key) || (SideKeys.Contains(key) && SideKeys[(int)Keyf] != key))
            {
                if (!Cover)
                {
                    ResultCellBack.Invoke(ModifyResultType.Repeat);
                    return;
                }
                else
                {
                    // With Cover, every slot in either list holding the key becomes KeyCode 0
                    // before the assignment, so the key ends up bound only here. Example: with
                    // main 左 = A, assigning A to main 右 with Cover leaves 左 at 0 and 右 at A.
                    if (MainKeys.Contains(key))
                    {
                        for (int i = 0; i < MainKeys.Count; i++)
                        {
                            if (MainKeys[i]==key)
                            {
                                MainKeys[i] =(KeyCode)0;
                            }
                        }
                    }
                    if (SideKeys.Contains(key))
                    {
                        for (int i = 0; i < SideKeys.Count; i++)
                        {
                            if (SideKeys[i] == key)
                            {
                                SideKeys[i] = (KeyCode)0;
                            }
                        }
                    }
                }
            }

            // Saved at once, so PlayerPrefs tracks every successful change.
            MainKeys[(int)Keyf] = key;
            SaveKeyFunction();
            ResultCellBack.Invoke(ModifyResultType.Success);
        }
        else
        {
            if (SideKeys[(int)Keyf] == key)
            {
                ResultCellBack.Invoke(ModifyResultType.Success);
                return;
            }

            // Mirrors the main-slot rule: the key may already be this function's main key, but no
            // other slot may hold it.
            if (SideKeys.Contains(key) || (MainKeys.Contains(key) && MainKeys[(int)Keyf] != key))
            {
                if (!Cover)
                {
                    ResultCellBack.Invoke(ModifyResultType.Repeat);
                    return;
                }
                else
                {
                    if (MainKeys.Contains(key))
                    {
                        for (int i = 0; i < MainKeys.Count; i++)
                        {
                            if (MainKeys[i] == key)
                            {
                                MainKeys[i] = (KeyCode)0;
                            }
                        }
                    }
                    if (SideKeys.Contains(key))
                    {
                        for (int i = 0; i < SideKeys.Count; i++)
                        {
                            if (SideKeys[i] == key)
                            {
                                SideKeys[i] = (KeyCode)0;
                            }
                        }
                    }
                }
            }
            SideKeys[(int)Keyf] = key;
            SaveKeyFunction();
            ResultCellBack.Invoke(ModifyResultType.Success);
        }
    }

    void SaveKeyFunction()
    {
        var str = string.Empty;
        for (int i = 0; i < MainKeys.Count; i++)
        {
            // KeyCode names are written so InitKeyFunction can read them back with Enum.Parse; two
            // slots give "A/B|C/None".
            str += MainKeys[i].ToString()+"/";
            str+=SideKeys[i].ToString();
            if (i<MainKeys.Count-1)
            {
                str += "|";
            }
        }
        
        PlayerPrefs.SetString(KEYSETTINGDATEKEY, str);
    }

    /// <summary>
    /// Returns the live list, so a caller's edits change the bindings without saving them.
    /// </summary>
    public List<KeyCode> GetMainKeys()
    {
        return MainKeys;
    }
    public List<KeyCode> GetSideKeys()
    {
        return SideKeys;
    }

    public static GameSetting Instance  
    {
        // Built on first access. After Clean, the next access builds a new instance that re-reads
        // Settings and the saved bindings.
        get { return instance ?? (instance = new GameSetting()); }
    }

    public static void Clean()
    {
        D.Log("GameSetting.Clean()");
        instance = null;
    }

    /// <summary>
    /// Always returns zh_CN, whatever the settings file says; the constructor stores this in Lang,
    /// and Save writes Lang as "lang".
    /// </summary>
    public Languague getCurLang()
    {
        return Languague.zh_CN;
    }

    /// <summary>
    /// Returns lang only when it appears in the comma-separated Multlang list, otherwise
    /// DefaultLang. An empty Multlang always yields DefaultLang, and a name Languague lacks makes
    /// Enum.Parse throw.
    /// </summary>
    Languague CanLang(Languague lang)
    {
        string multlang = Multlang;
        if (string.IsNullOrEmpty(multlang))
        {
            return DefaultLang;
        }
        string[] get = multlang.Split(',');
        List<Languague> langs = new List<Languague>();
        foreach (var g in get)
        {
            Languague parsedLang = (Languague)Enum.Parse(typeof(Languague), g);
            langs.Add(parsedLang);
        }
        if (langs.Contains(lang))
        {
            return lang;
        }
        return DefaultLang;
    }

    void Parse(string text)
    {
        // Lines split on '\n' only, and Trim strips the '\r' left by Windows line endings. A line
        // needs exactly one '=' to be kept, so "a=b=c" is dropped; a repeated key keeps its last
        // value.
        string[] arr = text.Split('\n');
        foreach (var a in arr)
        {
            string[] k = a.Split('=');
            if (k.Length == 2)
            {
                settings[k[0].Trim()] = k[1].Trim();
            }
        }

        // Without a "version" key the version is parsed from "0.0.1"; with one, MainAppVersion
        // also keeps the raw text.
        this.Version = AppVersion.Parse(settings.ContainsKey("version") ? settings["version"] : "0.0.1");
        if (settings.ContainsKey("version")) this.Version.MainAppVersion = settings["version"].ToString();
        if (settings.ContainsKey("res_version")) this.Version.ResVersion = settings["res_version"].ToString();

        D.Log("Version: {0}", this.Version);
        if (settings.ContainsKey("lang"))
        {
            // An unknown language name makes Enum.Parse throw here.
            DefaultLang = (Languague)Enum.Parse(typeof(Languague), settings["lang"]);
        }

        if (settings.ContainsKey("Multlang"))
        {
            Multlang = settings["Multlang"];
        }
        else
        {
            Multlang = string.Empty;
        }
        if (settings.ContainsKey("bundle"))
        {
            this.Bundle = settings["bundle"];
        }
        if (settings.ContainsKey("NotSplashVedio"))
        {
            // Only "true" in any letter case sets the flag; Save writes bool.ToString's "True",
            // which reads back as true.
            this.NotSplashVedio = !string.IsNullOrEmpty(settings["NotSplashVedio"]) && settings["NotSplashVedio"].Equals("true",StringComparison.OrdinalIgnoreCase);
        }

        if (settings.ContainsKey("hotpatch"))
        {

            string hotpatch = settings["hotpatch"];
            isHotPatch = string.IsNullOrEmpty(hotpatch) ? false : (hotpatch.ToLower() == "true" ? true : false);
        }

        // When the key is absent, TryGetValue assigns null to the out field, replacing its initial
        // "default" or string.Empty.
        settings.TryGetValue("zone", out DefaultZone);
        settings.TryGetValue("AliyunAppKey", out AliyunAppKey);
        settings.TryGetValue("AliyunAppId", out AliyunAppId);
        settings.TryGetValue("AliyunEndPoint", out AliyunEndPoint);
        settings.TryGetValue("AliyunBucket", out AliyunBucket);

        settings.TryGetValue("CdnUrl", out CdnUrl);
    }

    public void Save()
    {
        // The file goes into a Resources folder under Application.dataPath, where Resources.Load
        // finds "Settings" while running in the project.
        var path = string.Format("{0}/Resources/{1}", Application.dataPath, "Settings.txt");
        this.settings["version"] = this.Version.EditorFullVersion;
        // Stores Lang, not DefaultLang, under "lang".
        this.settings["lang"] = this.Lang.ToString();
        if (!string.IsNullOrEmpty(this.Multlang))
        {
            this.settings["Multlang"] = Multlang.ToString();
        }
        if (!string.IsNullOrEmpty(Bundle))
        {
            this.settings["bundle"] = Bundle;
        }
        if (this.NotSplashVedio)
        {
            this.settings["NotSplashVedio"] = this.NotSplashVedio.ToString();
        }
        if (!string.IsNullOrEmpty(DefaultZone))
        {
            this.settings["zone"] = DefaultZone;
        }
        // Aliyun and CDN keys are always written; a null field comes out as "key=" because
        // string.Format prints null as empty.
        this.settings["AliyunAppKey"] = AliyunAppKey;
        this.settings["AliyunAppId"] = AliyunAppId;
        this.settings["AliyunEndPoint"] = AliyunEndPoint;
        this.settings["AliyunBucket"] = AliyunBucket;
        this.settings["CdnUrl"] = CdnUrl;
        this.settings["res_version"] = this.Version.ResVersion;

        var sb = new StringBuilder();
        // Entries are written in dictionary enumeration order, each ending in '\n', the separator
        // Parse splits on.
        foreach (var setting in settings)
        {
            sb.Append(string.Format("{0}={1}\n", setting.Key, setting.Value));
        }
        D.Log("保存Settings.txt文件");
        File.WriteAllText(path, sb.ToString());
    }
}
