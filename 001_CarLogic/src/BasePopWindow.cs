/*
 * Base for queued pop-up windows, where every default is a no-op or false. CompareTo sorts by
 * Priority() ascending, then by Counter, so of two priority-2 windows the one with Counter 0 comes
 * before the one with Counter 3.
 */
using UnityEngine;

public class BasePopWindow:System.IComparable<BasePopWindow>
{	
	public virtual int Priority()
	{
		return 0;
	}
	
	public virtual int Counter
	{
		set;
		get;
	}
	
	public virtual void Pop(System.Action callback)
	{
	}
	
	public virtual void Clear()
	{
	}
	
	public virtual bool EqualsTo(BasePopWindow wnd)
	{
		return false;
	}
	
	public virtual bool CanPop()
	{
		return false;
	}
	
	public void PopNext()
	{
	}
	
	public int CompareTo(BasePopWindow other)
	{
		if(this.Priority()!=other.Priority())
			return this.Priority()-other.Priority();
		return this.Counter-other.Counter;
	}
}
