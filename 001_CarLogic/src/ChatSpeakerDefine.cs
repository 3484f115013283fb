/*
 * Describes a speaker item by item id, raw type code and authority flag, with the type converted
 * through ChatHelpfulUtil.
 */
using System;

public class ChatSpeakerDefine
{
    public int ItemId;

    public int Type;

    public int Authority;

    public ChatSpeakerDefine(int id, int type, int auth)
    {
        this.ItemId = id;
        this.Type = type;
        this.Authority = auth;
    }

    public ChatSpeakerType GetSpeakerType()
    {
        return ChatHelpfulUtil.ConvertSpeakerType(this.Type);
    }

    public bool HaveAutority()
    {
        // Only the exact value 1 counts as having authority; 0, negatives and any other number
        // give false.
        return this.Authority == 1;
    }
}
