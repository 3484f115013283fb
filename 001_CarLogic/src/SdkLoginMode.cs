public enum SdkLoginMode
{
    /// <summary>
    /// None 0 is the default; login modes start at 1.
    /// </summary>
    None = 0,
    Normal = 1,//普通登录
    PasserToCustomer = 2,   //账号转正
    GuestAccount =  3,     //游客账号
}
