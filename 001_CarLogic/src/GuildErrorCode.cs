// Error codes of the guild replies; the codes and their texts (Guild_ErrorCode_n) are handled by GuildErrorKey.
public enum GuildErrorCode
{
}
