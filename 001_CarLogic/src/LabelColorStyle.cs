/*
 * Label color style codes, and LabelUtil holding two text resource name constants.
 */
using UnityEngine;

public enum LabelColorStyle
{
    BlackBlack = 0x00,
    WhiteGray = 0x01,
    BlackGray = 0x02,
}
public static class LabelUtil
{
    public const string InfoPath = "MultLangTextSetting";
    public const string AdaptationList = "AdaptationList.txt";
}
