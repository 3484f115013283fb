/*
 * Holds the login and registration UI constants: the register panel root, the legal and illegal
 * marker sprite names, the minimum input length, and localized error messages. Each message
 * property fetches its text through UIText on first read and caches it in a private static field,
 * so later reads skip the lookup. UILogin reads these constants to set its validation markers and
 * toast texts.
 */
using UnityEngine;

public static class LoginDefine
{
	/// <summary>
	/// Static reference shared across panels; UILogin.RegisterClick dereferences it, so it must be
	/// assigned before the register button is used.
	/// </summary>
	public static Transform RootRegister;// 注册面板

	/// <summary>
	/// Cache for the message below; null means not yet loaded, and every message property in this
	/// class uses the same null check.
	/// </summary>
	static string error_account_already_exist;
	public static string ERROR_ACCOUNT_ALREADY_EXIST
	{
		get
		{
			// Loads on first read only; once filled, the cached string is returned even if the
			// text table changes later, and if GetTextValue yields null the lookup repeats on the
			// next read.
			if (error_account_already_exist == null)
				error_account_already_exist = Singleton<UIText>.Instance.GetTextValue("UILogin_Error_Msg_Account_Exist_Already");
			return error_account_already_exist;
        }
	}
	static string error_account_not_exist;
	public static string ERROR_ACCOUNT_NOT_EXIST
    {
        get
        {
            if (error_account_not_exist == null)
                error_account_not_exist = Singleton<UIText>.Instance.GetTextValue("UILogin_Error_Msg_Account_Not_Exist");
            return error_account_not_exist;
        }
	}
	/// <summary>
	///  非法符号
	/// </summary>
	public static readonly string ICON_NAME_ILLEGAL = "Common2_cuowutishi_Button_Normal";
	/// <summary>
	///  合法符号
	/// </summary>
	public static readonly string ICON_NAME_LEGAL = "Common2_zhengquetishi_Button_Normal";
	/// <summary>
	///  限制用户名最小6个字符
	/// </summary>
	public static readonly int NUM_MIN_INPUT = 6;
	static string errmsg_account_empty;
	public static string ERRMSG_ACCOUNT_EMPTY
	{
		get
		{
			if (errmsg_account_empty == null)
				errmsg_account_empty = Singleton<UIText>.Instance.GetTextValue("UILogin_Error_Msg_Account_Empty");
            return errmsg_account_empty;
        }
	}
	/// <summary>
	/// Shown by UILogin when a name is shorter than NUM_MIN_INPUT, for example a 5-character name
	/// against the limit of 6.
	/// </summary>
	static  string errmsg_account_to_short;
	public static string ERRMSG_ACCOUNT_TO_SHORT
	{
		get
		{
			if (errmsg_account_to_short == null)
				errmsg_account_to_short = Singleton<UIText>.Instance.GetTextValue("UILogin_Error_Msg_Account_Too_Short");
            return errmsg_account_to_short;
        }

	}
	static  string errmsg_passwd_empty;
	public static string ERRMSG_PASSWD_EMPTY
    {
        get
        {
            if (errmsg_passwd_empty == null)
                errmsg_passwd_empty = Singleton<UIText>.Instance.GetTextValue("UILogin_Error_Msg_Passwd_Empty");
            return errmsg_passwd_empty;
        }

	}
	static  string errmsg_passwd_to_short;
	/// <summary>
	/// The password uses the same NUM_MIN_INPUT limit as the account name.
	/// </summary>
	public static string ERRMSG_PASSWD_TO_SHORT
    {
        get
        {
            if (errmsg_passwd_to_short == null)
                errmsg_passwd_to_short = Singleton<UIText>.Instance.GetTextValue("UILogin_Error_Msg_Passwd_Too_Short");
            return errmsg_passwd_to_short;
        }

	}
	static  string errmsg_confirm_empty;
	public static string ERRMSG_CONFIRM_EMPTY
    {
        get
        {
            if (errmsg_confirm_empty == null)
                errmsg_confirm_empty = Singleton<UIText>.Instance.GetTextValue("UILogin_Error_Msg_Confirm_Empty");
            return errmsg_confirm_empty;
        }

	}
	static  string errmsg_confirm_to_short;
	public static string ERRMSG_CONFIRM_TO_SHORT
    {
        get
        {
            if (errmsg_confirm_to_short == null)
                errmsg_confirm_to_short = Singleton<UIText>.Instance.GetTextValue("UILogin_Error_Msg_Confirm_Too_Short");
            return errmsg_confirm_to_short;
        }

	}
	static  string errmsg_confirm_unequal_passwd;
	public static string ERRMSG_CONFIRM_UNEQUAL_PASSWD
    {
        get
        {
            if (errmsg_confirm_unequal_passwd == null)
                errmsg_confirm_unequal_passwd = Singleton<UIText>.Instance.GetTextValue("UILogin_Error_Msg_Confirm_Invailed");
            return errmsg_confirm_unequal_passwd;
        }

	}

}
