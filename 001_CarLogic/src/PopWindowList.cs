/*
 * Keeps a sorted queue of pop-up windows and shows them one at a time. Insert skips a window that
 * any queued entry reports equal to, stamps it with a rising counter and re-sorts, so lower
 * priority values and then earlier insertions come first. Pop takes the first entry whose CanPop
 * is true and passes CallBack to its Pop. isPlaying stays true until that callback runs, and Pop
 * does nothing meanwhile.
 */
using UnityEngine;
using System.Collections.Generic;

//window list
public class PopWindowList : Singleton<PopWindowList>, IInit
{
	List<BasePopWindow> list = new List<BasePopWindow>();
	
	public bool isPlaying {get;set;}
	
	BasePopWindow current;
	
	public int GetConter()
    {
        return Counter++;
    }
	
	public void Init()
	{
	}
	
	public void Remove(BasePopWindow wnd)
	{
		if(wnd==null)
			return;
		if(list==null&&list.Count==0)
			return;
		list.Remove(wnd);
		if(list.Count>0) //sort		
			list.Sort();
	}
	
	public int IndexOf(BasePopWindow wnd)
	{
		if(list==null)
			return -1;
		return list.IndexOf(wnd);
	}
	
	bool isRepeat(BasePopWindow wnd)
	{
		if(list==null ||list.Count<=0)
			return false;
		for(int i=list.Count-1;i>=0;i--)
		{
			if(list[i] !=null && list[i].EqualsTo(wnd))
				return true;
		}
		return false;
	}
	
	public void Insert(BasePopWindow wnd)
	{
		if(list==null)
			return;
		if(isRepeat(wnd))
			return;
		//increase
		wnd.Counter = PopWindowList.Instance.GetConter();
		
		list.Add(wnd);
		//sort
		list.Sort();
	}
	
	/// <summary>
	/// Static, so the count is shared by every PopWindowList; Pop sets it back to 0 when the queue
	/// is empty.
	/// </summary>
	static int Counter = 0;

	public void Pop()
	{
		SceneGame currGame = Singleton<SceneManager>.Instance.CurrentScene;
		if(currGame!=null && currGame.Id ==SceneId.CommonRace)
		{
			// 赛跑中不弹窗
			return;
		}
		if(isPlaying)
			return;
		
		if(list.Count<=0)
		{
			current = null;
			isPlaying = false;
			Counter = 0;//reset the counter
			return;
		}
		if(!isPlaying)
		{
			if(current!= null)
			{
				current.Clear();
				current = null;
			}
			
			// If no entry can pop, the loop returns at the last index and the queue is left
			// unchanged; current was already cleared above.
			int index = 0;
			for(int i=0;i<list.Count;i++)
			{
				BasePopWindow wnd = list[i];
				if (wnd.CanPop())
				{
					index = i;
					break;
				}
				else
				{
					if(i==list.Count-1)
						return;
				}
			}			
			
			//window pop
			current = list[index];
			list.RemoveAt(index);
			if(current!=null)
			{				
				current.Pop(CallBack);
				isPlaying = true;
			}
		}
	}
	
	void CallBack()
	{
		isPlaying = false;
	}
	
	public void Replace(int index,BasePopWindow wnd)
	{
		if(list==null || index<0 || index>= list.Count)
			return;
		BasePopWindow old = list[index];
		old.Clear();
		list[index] = wnd;
		if(list.Count>0)
			list.Sort();
	}
	
	public void Clear()
	{
		if(list!=null)
		{
			for(int i=0;i<list.Count;i++)
			{
				if(list[i] !=null)
				{
					list[i].Clear();
					list[i] = null;
				}
			}
			list.Clear();
			
			if(current!=null)
				current.Clear();
			
			current = null;
			isPlaying = false;
		}
	}
}
