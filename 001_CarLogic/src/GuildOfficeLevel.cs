// Guild ranks as in GuildDefine; OldMember is GuildDefine.VETERAN.
public enum GuildOfficeLevel
{
    OldMember = 4,
}
