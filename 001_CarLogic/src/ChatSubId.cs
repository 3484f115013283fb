// Sub ids of the chat scene, as ChatHelpfulUtil.GetChatChannel reads them: 3 is the guild channel.
public enum ChatSubId
{
    MENU_Guild_Member = 3,
}
