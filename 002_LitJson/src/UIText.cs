/*
 * Singleton that fetches localized text from LanguageLoader; Str and StrLang add optional
 * string.Format arguments.
 */
using System.Collections.Generic;

/// <summary>
/// 文本管理器
/// </summary>
public class UIText : Singleton<UIText>, IInit
{
    /// <summary>
    /// 默认语言包
    /// </summary>
    private Dictionary<string, string> langConfig = null;

    #region IInit 成员

    public void Init()
    {
        
    }

    #endregion

    /// <summary>
    /// 获取文本
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string GetTextValue(string key)
    {
        // Always reads the Arabic table, whatever language is set elsewhere; Str goes through
        // here.
        return LanguageLoader.GetTextValue(Languague.Arabic, key);
    }

    /// <summary>
    /// 获取文本
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string GetTextValueLang(Languague lang, string key)
    {
        return LanguageLoader.GetTextValue(lang, key);
    }

    /// <summary>
    /// Without arguments the text is returned as is, so braces in it are not parsed. With
    /// arguments, the text Lv {0} and the argument 5 give Lv 5.
    /// </summary>
    public static string Str (string key, params object[] args)
    {
        if (args.Length > 0)
            return string.Format(Singleton<UIText>.Instance.GetTextValue(key), args);
        else
            return Singleton<UIText>.Instance.GetTextValue(key);
    }

    public static string StrLang(Languague lang, string key, params object[] args)
    {
        if (args.Length > 0)
            return string.Format(Singleton<UIText>.Instance.GetTextValueLang(lang, key), args);
        else
            return Singleton<UIText>.Instance.GetTextValueLang(lang, key);
    }

}
