namespace CarLogic
{
    // Channel ids of a private message: "0" to a friend, "2" to a stranger.
    public enum Chat_Channel
    {
        e_Channel_Private = 0,
        e_Channel_Stranger = 2,
    }

    // Private messages go out with message type 1.
    public enum Chat_MsgTpye
    {
        ChatShow_Sound = 1,
    }
}
