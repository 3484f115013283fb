/*
 * Singleton helper for guild member lookups: GetAllGuildMember checks the guild name and, if one
 * is given, sends a name-or-id guild query through GuildSendData.
 */
using System;
using System.Collections.Generic;

public class GuildUtil
{
    public enum GetGuildMemberType
    {
        //当只需要SomeProperties时请在参数type中传此值
        SomeProperties = 0,

        //当需要所有属性时请在参数type中传此值
        AllProperties = 1
    }

    private static GuildUtil instance = new GuildUtil();
    public static GuildUtil Instance
    {
        get
        {
            return instance;
        }
    }

    
    public void GetAllGuildMember(Action<List<GuildMemberVO>> callback, GetGuildMemberType type, string guildName)
    {
        // A null or empty name logs a warning and returns before anything is sent.
        if (string.IsNullOrEmpty(guildName))
        {
            D.LogWarning("Get Guild Member But Guild Name is null");
            return;
        }
		GuildSendData.GetGuildInfoByNameOrId(guildName);
    }
}
