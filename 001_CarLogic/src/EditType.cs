public enum EditType
{
    /// <summary>
    /// Edit_NO is 0, so a default EditType is the undetermined state.
    /// </summary>
    Edit_NO,             // 未确定状态
    Edit_ReadReceive,    // 查看、领取
    Edit_ReadSend,       // 回复
    Edit_Write,          // 删除
    Edit_WriteWithReceiver,  //删除和发送
    Edit_WriteToGuild,   // 发送和模仿
    Edit_Annouce  // 发给好友
 }
