/*
 * Checks and cleans user-entered names against a whitelist of characters. Every UTF-16 char is
 * tested on its own against ranges for digits, ASCII punctuation and letters, some Chinese
 * punctuation, CJK blocks, full-width forms and Arabic. IsNotSupported and TrimNotSupport share
 * that per-char test, and IsAllPunctuationOrNum uses just its punctuation-and-digit part.
 * IsContainsEmoji alone joins surrogate pairs into full code points.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.Linq;

/// <summary>
/// 内测问题反馈:希望支持全球所有常见的语言（即除了已知的少数语言外全世界常见的语言都能支持帐号/昵称）
/// 关闭了如下键盘:cn adlm hangul cn cn id in in iw ja ko th und-Latn und-Latn und ja ko und-Latn und th und-Latn
/// 国际化翻译请依据unicode表格按段补充 根据方案规划 第一批为中日韩文，印尼文，英文标点（剔除乱码区域，如emoji，呵呵颜文字） 最后期待支持阿语
/// </summary>
public static class CharacterFilter
{
    #region emoji
    // 表情
    // U+1F601-U+1F64F
    static bool IsEmojiCharacter(int codePoint) {
        // Only this single block counts as emoji. For example, U+1F602 matches, while U+1F600
        // falls outside the range.
        return (codePoint >= 0x1F601  && codePoint <= 0x1F64F);
    }
	
    public static bool IsContainsEmoji(string source) {
        if(string.IsNullOrEmpty(source)) {
            return false;
        }
        int len = source.Length;
        char[] chars = source.ToCharArray();
        for (int i = 0;i < len; i ++) {
            // A surrogate pair is joined into one code point, so U+1F602 (two chars) is seen as
            // 0x1F602 and matches. Lone chars are tested as their own value.
            int codePoint = char.IsSurrogatePair(source, i) ? char.ConvertToUtf32(source, i) : chars[i];
            if (IsEmojiCharacter (codePoint)) {
                return true;
            }
        }
        return false;
    }
    #endregion
    
    #region 英文标点
    static readonly List<int> punctuation = new List<int>()
    {
        0x0020,0x0021,0x0022, 0x0023,0x0024, 0x0025, 0x0026, 0x0027, 0x0028, 0x0029, 0x002A, 0x002B, 0x002C, 0x002D,0x002E, 0x002F,
                    0x003A,0x003B,0x003C,0x003D,0x003E,0x003F,0x0040,0x005B,0x005C,0x005D,0x005E,0x005F,
                    0x0060,0x007B,0x007C,0x007D,0x007E
    };

    public static bool IsAllPunctuationOrNum(string source) {
        if(string.IsNullOrEmpty(source)) {
            return false;
        }
        // The string is trimmed first, so an all-whitespace input becomes empty, skips the loop
        // and returns true.
        source = source.Trim();
        int len = source.Length;
        char[] chars = source.ToCharArray();
        for (int i = 0;i < len; i ++) {
            char codePoint = chars[i];
            if (!IsPunctuationOrNum(codePoint)) {
                return false;
            }
        }
        return true;
    }

    public static bool IsAllNum(string source)
    {
        // Digits only, with at least one needed: "123" matches, while "" and "12a" do not.
        Regex re = new Regex(@"^\d+$");
        return re.IsMatch(source);
    }

    #endregion
        
    
    #region punctuation
    public static bool IsNotSupported(string source) {
        if (string.IsNullOrEmpty(source)) {
            return false;
        }
        int len = source.Length;
        char[] chars = source.ToCharArray();
        // Surrogate halves fall outside every whitelisted range, so any character above U+FFFF
        // makes the whole string unsupported.
        foreach (char codePoint in chars) {
            if (!IsSupportedChar(codePoint)) {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region punctuation cn
    static readonly List<int> punctuationCn = new List<int>()
    {
        0x2014,0x2018,0x201C, 0x2026, 0x2026, 0x0023, 0x0025, 0x0026, 0x002A, 0x002B, 0x002D, 0x3001, 0x3001, 0x3002, 0x300A, 0x300B,
                    0x3010, 0x3011, 0x00B7, 0xFF01,0xFF08, 0xFF09, 0xFF0C, 0xFF1A,0xFF1B, 0xFF1F, 0xFFE5
    };

    private static bool IsPunctuationOrNum(char codePoint) {
		// The two lists are searched linearly for each char, which is fine for short names.
		if(punctuation.Contains((int)codePoint) || punctuationCn.Contains((int)codePoint)) {
			return true;
		}
        if (codePoint >= '0' && codePoint <= '9') {
            return true;
        }
		return false;
	}
    #endregion        
        
    #region source judge
    /// <summary>
    /// Ranges are checked in order and the first hit returns. For example, 'a' (0x61) is accepted
    /// by the lowercase check, '中' (0x4E2D) by the CJK ideograph range, and 'é' (0xE9) matches
    /// nothing and is rejected.
    /// </summary>
    private static bool IsSupportedChar(char codePoint) {
        //punctuation
        if (IsPunctuationOrNum (codePoint)) {
            return true;
        }
        
        //英文字母
        if (codePoint >= 0x41  && codePoint <= 0x5A) {
            return true;
        }
        if (codePoint >= 0x61 && codePoint <= 0x7A) {
            return true;
        }
        
        //CJK ---CJK-Radicals-Supplement
        if (codePoint >= 0x2E80  && codePoint <= 0x2EFF) {
            return true;
        }
        //Kangxi-Radicals
        if (codePoint >= 0x2F00  && codePoint <= 0x2FDF) {
            return true;
        }
        //CJK-Symbols-and-Punctuation
        if (codePoint >= 0x3000  && codePoint <= 0x303F) {
            return true;
        }
        //CJK-Strokes
        if (codePoint >= 0x31C0  && codePoint <= 0x31EF) {
            return true;
        }
        //CJK-Unified-Ideographs
        if (codePoint >= 0x4E00  && codePoint <= 0x9FA5) {
            return true;
        }
        //CJK-Compatibility-Forms
        if (codePoint >= 0xFE30  && codePoint <= 0xFE4F) {
            return true;
        }
        //Halfwidth-and-Fullwidth-Forms
        if (codePoint >= 0XFF00 && codePoint <= 0xFFEF) {
            return true;
        }
        
        //阿拉伯文， 暂时加入
        if (codePoint >= 0x0600 && codePoint <= 0x06FF) {
            return true;
        }
        
        return false;
    }
    
    public static string TrimNotSupport(string source) {
        StringBuilder trimString = null;
        char[] chars = source.ToCharArray();
        foreach (char codePoint in chars) {
            if(IsEmojiCharacter(codePoint) || !IsSupportedChar(codePoint)) {
                continue;
            }
            // The builder is only created once the first kept char appears, and the method returns
            // an empty string when nothing survives.
            trimString = trimString ?? new StringBuilder();
            trimString.Append(codePoint);
        }
        return trimString == null ? string.Empty : trimString.ToString();
    }

    #endregion   
}
