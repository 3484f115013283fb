/*
 * Mail kinds 0 to 6, with two announcement types following All.
 */
using UnityEngine;

public enum Mail_Type
{
    Mail_Type_None = 0,
    Mail_Type_Person = 1,
    Mail_Type_Guild = 2,
    Mail_Type_System = 3,
    Mail_Type_All = 4,
    Mail_Type_AnnounceHuodong = 5,
    Mail_Type_AnnounceSystem = 6,
}
