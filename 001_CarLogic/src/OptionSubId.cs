/*
 * Settings panel sub-ids numbered 0 to 8 in declaration order.
 */
using UnityEngine;

public enum OptionSubId
{
    OptionMain,
    OptionOperation,
    OptionAccount,
    OptionRelogin,
    OptionAccountBind,
    OptionFeedBack,
    OptionAbout,
    OptionHelp,
    OptionCDkey,
}
