/*
 * A priority-2 pop-up that may show only while the Main scene is current. Pop calls
 * SvipUplevelView.SetSvipUplevelView with a lambda that forwards to the queue's callback. Two of
 * these count as duplicates when their StrTip strings are equal, though Pop never uses the text.
 */
using UnityEngine;

public class SVipTipPopWindow : BasePopWindow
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
		SvipUplevelView.SetSvipUplevelView(callback1=>{
			if(callback!=null)
				callback();
		}, null);
	}
	
	public override void Clear()
	{
	}
	
	public override bool EqualsTo(BasePopWindow wnd)
	{
		if(wnd==null)
			return false;
		SVipTipPopWindow vipWnd = wnd as SVipTipPopWindow;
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
