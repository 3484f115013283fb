/// <summary>
/// Shadow state codes with values 0, 2 and 4.
/// </summary>
public enum ShadowStateType
{
    ShadowState_None = 0,
    ShadowState_Same = 2,       //服务器与本地相同；
    ShadowState_NoUpload = 4,   //可上传
}
