/// <summary>
/// 章节礼包引导的步骤; tip steps start at 1, the values are numbered in the order the gift window uses them.
/// </summary>
public enum FocusGenerateNumber
{
    NewHandGiftCardOpenFocus = 1,
    NewHandGiftCardCloseFocus,
    GetGiftFocus,
    DiamondGambleOpenFocus,
}
