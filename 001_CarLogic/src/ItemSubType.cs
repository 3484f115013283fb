public enum ItemSubType
{
    MallComponent = 8,
    PACKED_ITEM = 29,   //礼包
    // Trumpet sub types: nothing shows their values, numbered in order after PACKED_ITEM.
    TALK_COMMON,
    TALK_GREEN,
    TALK_RED,
    TALK_PINK,
    TALK_GOLD,
}
