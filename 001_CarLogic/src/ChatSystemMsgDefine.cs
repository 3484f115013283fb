/*
 * Holds a system chat message's text, its priority and the ids of extra channels.
 */
using System.Collections.Generic;

public class ChatSystemMsgDefine
{
    public string Msg;

    public int Priority;

    public List<int> ExtraChannelIDs;
}
