/*
 * Turns a guild error code into player feedback: 48, 49, 59, 60 and 61 open a message box whose OK
 * button resets the guild scene, and other codes show a toast keyed "Guild_ErrorCode_" plus the
 * code.
 */
using UnityEngine;

public static class GuildErrorKey
{
	public static readonly int ERROR_GUILD_NUM_MAX = 43;//错误码最大值



	/// <summary>
	/// Handles the error key.
	/// </summary>
	/// <param name="errorKey">Error key.</param>
	public static void HandleErrorKey(int errorKey)
	{
		D.Log("错误码：" + errorKey);
		if(errorKey == 61 || errorKey == 60 || errorKey == 59 || errorKey == 49 || errorKey == 48)//解散车队,您已经不在该车队，刷新界面：
		{
			MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Guild_ErrorCode_" + errorKey),MsgBoxType.OK_ONLY,(msgBoxEvent)=>{
				UIGuildScene.Instance.ResetSceneGuild();
			});
		}
		else if(errorKey != 0 || errorKey <= ERROR_GUILD_NUM_MAX)
		{
			Toast.MakeKeyText("Guild_ErrorCode_" + errorKey);
		}
		else
		{
			D.LogError("errorKey illegality = " + errorKey);
		}
		
	}

	/// <summary>
	/// Lets callers pass the GuildErrorCode enum, handled by its integer value.
	/// </summary>
	public static void HandleErrorKey(GuildErrorCode errorKey)
	{
		HandleErrorKey((int)errorKey);
	}
}
