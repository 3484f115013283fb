using UnityEngine;

/// <summary>
/// Filters label text down to CJK ideographs, a set of Chinese punctuation and ASCII.
/// </summary>
public class UIInputFilter : MonoBehaviour
{
    public UILabel _label;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    ///过滤
    /// </summary>
    public void OnValueChange()
    {
        _label.text = RemoveNotPassString(_label.text);
    }
    /// <summary>
    /// Builds the result by string concatenation, so the cost grows with the square of the length;
    /// zero, the range's upper end and anything at 128 or above outside the sets are dropped.
    /// </summary>
    public static string RemoveNotPassString(string str)
    {
        string result = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            int ascill = str[i];
            // The upper bound is exclusive, so the last code point of this range is
            // removed.
            if (ascill >= 19968 && ascill < 40868)
            {
                D.Log("汉字");


            }
            else if (IsChinesePunctuationMark(ascill))
            {
                D.Log("汉字标点");

            }
            else if (ascill > 0 && ascill < 128)
            { 
                D.Log("英文 数字");
            }
            else
            {
                D.Log("非法字符");
                continue;
            }
            result += str[i].ToString();

        }
        return result;
    }

    /// <summary>
    /// Covers the middle dot, the multiplication sign, a dash and ellipsis range, CJK marks and
    /// brackets, and the fullwidth range up to the question mark.
    /// </summary>
    public static bool IsChinesePunctuationMark(int code)
    {
        if (code == 183 || code == 215)
        {
            return true;
        }
       
        if (code >= 8212 && code <= 8230)
        {
            return true;
        }
        
        if (code >= 12289 && code <= 12305)
        {
            return true;
        }
   
        if (code >= 65281 && code <= 65311)
        {
            return true;
        }
        return false;
    }


}
