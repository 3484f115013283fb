/*
 * Builds per-language dictionaries of key to display text from a language table and serves strings
 * from them. SetLanguageTableData must supply the table before the first lookup. GetLangTexts
 * builds a language's dictionary on first request and caches it by language name. ClearLangTexts
 * drops the whole cache, so later lookups rebuild it.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 读取多语言，并解析
/// </summary>
public class LanguageLoader
{
	private static Dictionary<string, Dictionary<string, string>> curLangTexts = null;

	private static TableData mLanguageTableData;
    public LanguageLoader()
	{

	}

	public static void ClearLangTexts()
	{
		if(curLangTexts != null)
		{
			curLangTexts.Clear();
			curLangTexts = null;
		}
	}

	public static Dictionary<string, string> GetLangTexts(Languague lang)
	{
		if(curLangTexts == null)
		{
			curLangTexts = new Dictionary<string, Dictionary<string, string>>();
			curLangTexts[lang.ToString()] = LoadTextCsvLang(lang);
		}
		else
		{
			// An empty cached dictionary is rebuilt, so a language loaded before the table had
			// rows gets another try.
			if (!curLangTexts.ContainsKey(lang.ToString()) || curLangTexts[lang.ToString()].Count == 0)
			{
				curLangTexts[lang.ToString()] = LoadTextCsvLang(lang);
			}
		}
		return curLangTexts[lang.ToString()];
	}

	public static string GetTextValue(Languague lang, string key)
	{
		// A missing or empty entry returns the key itself, and "[notShow]" returns empty.
		// Otherwise the two-character sequences backslash-r and backslash-n become real control
		// characters before ColorPresets.FormatColor runs.
		string v = key;
		Dictionary<string, string> texts = LanguageLoader.GetLangTexts(lang);
		if(texts != null && texts.ContainsKey(key) && !string.IsNullOrEmpty(texts[key]))
		{
			if(string.Compare(texts[key], "[notShow]") == 0)
				v = string.Empty;
			else
			{
				v = texts[key].Replace("\\r", "\r");
				v = v.Replace("\\n", "\n");
				v = ColorPresets.FormatColor(v);
			}
		}
		return v;
    }

    public static void SetLanguageTableData(TableData lanTable)
    {
        mLanguageTableData = lanTable;
    }

    static Dictionary<string, string> LoadTextCsvLang(Languague lang)
    {
        // Only logs when no table is set; the load still goes on with a null table.
        if (mLanguageTableData == null)
        {
            D.LogError("l10n_code 加载失败" );
        }
        string lanKey = lang.ToString();
        Dictionary<string, string> langTexts = new Dictionary<string, string>();
        ReplaceLangText(langTexts, mLanguageTableData, lanKey);
        return langTexts;
    }

	private static void ReplaceLangText(Dictionary<string, string> langTexts, TableData datas, string columnName)
	{
        for (int i = 0; i < datas.RowCount/*总行数 0开始*/; i++)
		{
			// Column 0 holds the key and the column named after the language holds the text; a
			// repeated key keeps the last row.
			string key = datas.GetValue(i, 0);
			string val = datas.GetValue(i, columnName);
			
			// The marker becomes empty text, which GetTextValue treats as missing and answers with
			// the key.
			if (val.Equals("arab_specific_null"))
			{
				langTexts[key] = string.Empty;
				UnityEngine.Debug.Log("ReplaceLangText arab_specific_null:" + key);
			}
			else
			{
				langTexts[key] = val;
			}
		}
	}
}
