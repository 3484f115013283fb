/// <summary>
/// Account kinds: 0 anonymous, 1 registered, 2 channel user.
/// </summary>
public enum AccountType
{
	ANONYMOUS = 0,
	REGISTERED = 1,
	CHANNELUSER = 2,
}
