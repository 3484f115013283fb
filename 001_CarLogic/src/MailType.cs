/*
 * Mailbox filters: inbox kinds 0 to 4 and the outbox at 5.
 */
using UnityEngine;

public enum MailType
{


    Mail_InBox_None = 0,
    Mail_InBox_Person = 1,
    Mail_InBox_Guild = 2,
    Mail_InBox_System = 3,
    Mail_InBox_All = 4,
    Mail_OutBox_All = 5,
}
