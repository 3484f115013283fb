using System;
using System.Collections.Generic;

/// <summary>
/// EventDelegate around a plain Action, or an Action&lt;object&gt; that gets parameters[0] as its
/// argument; used for callbacks whose target is not a MonoBehaviour.
/// </summary>
public class EventDelegateEx : EventDelegate
{
	private Action<object> action;

	public EventDelegateEx(Action cb) : base(new Callback(cb))
	{
		methodName = cb.Method.Name;
	}

	public EventDelegateEx(Action<object> cb)
	{
		action = cb;
		methodName = cb.Method.Name;
		parameters = new Parameter[] { new Parameter() };
	}

	public override bool Execute()
	{
		if (action == null)
		{
			return base.Execute();
		}
		action(parameters[0] != null ? parameters[0].value : null);
		return true;
	}

	public static void Add(List<EventDelegate> list, Action cb)
	{
		if (cb != null)
		{
			EventDelegate.Add(list, NGUIEvent.BuildDelegate(cb));
		}
	}

	public static void Add(List<EventDelegate> list, Action<object> cb, object userData)
	{
		if (cb != null)
		{
			EventDelegate.Add(list, NGUIEvent.BuildDelegate(cb, userData));
		}
	}
}
