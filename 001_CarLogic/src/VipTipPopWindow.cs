/*
 * A priority-2 pop-up that may show only while the Main scene is current; Pop hands StrTip and the
 * completion callback to WindowPriorityMessageQueue.SendVIPObtainMessage. When two have equal
 * StrTip strings they count as duplicates, and Insert skips the second.
 */
using UnityEngine;

public class VipTipPopWindow : BasePopWindow
{
	private string strTip = string.Empty;
	public string StrTip
	{
		set
		{
			strTip = value;
		}
		get{ return strTip; }
	}
	
	public override int Priority()
	{
		return 2;
	}
	
	public override void Pop(System.Action callback)
	{		
		WindowPriorityMessageQueue.SendVIPObtainMessage(strTip,callback);
	}
	
	public override void Clear()
	{
	}
	
	public override bool EqualsTo(BasePopWindow wnd)
	{
		if(wnd==null)
			return false;
		VipTipPopWindow vipWnd = wnd as VipTipPopWindow;
		if(vipWnd==null)
			return false;
		return strTip==vipWnd.StrTip;
	}
	
	public override bool CanPop ()
	{
		SceneGame currGame = Singleton<SceneManager>.Instance.CurrentScene;
		if(currGame!=null&&currGame.Id==SceneId.Main)
		{
			return true;
		}
		return false;
	}

}
