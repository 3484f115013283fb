/*
 * Indexes every child that carries a UIEventListener, inactive ones included, by GameObject name.
 * It offers by-name and by-object helpers that add, remove or clear click and press handlers. The
 * index is built once, on Awake or on the first lookup, so listeners added later can only be
 * reached through the GameObject overloads. A name lookup that misses logs an error and returns
 * null, and the helper then does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 节点上注册UIEventListener的节点信息
/// </summary>
[AddComponentMenu("Script/Event Collecions")]
public class UIEventCollections : MonoBehaviour
{
    /// <summary>
    /// UI节点
    /// </summary>
	public Dictionary<string, GameObject> DictUI = new Dictionary<string,GameObject>();
	
	private bool inited;

	public void Awake()
	{
		if (!inited)
		{
			Reflash();
			inited = true;
		}
	}
	
	private void OnDestroy()
	{
		if (DictUI != null)
		{
			DictUI.Clear();
		}

		DictUI = null;
    }

    /// <summary>
    /// 收集节点信息
    /// </summary>
	private void Reflash()
	{
		DictUI.Clear();

		UIEventListener[] listeners = GetComponentsInChildren<UIEventListener>(true);
		
		for (int i = 0; i < listeners.Length; i++)
		{
			// Names are the keys, so among duplicate names only the first listener found is kept.
			if (DictUI.ContainsKey(listeners[i].name))
			{
				continue;
			}

			DictUI.Add(listeners[i].name, listeners[i].gameObject);
		}
	}

    /// <summary>
    /// 获取目标节点
    /// </summary>
	public GameObject this[string key]
	{
		get
		{
			if (!inited)
			{
				Reflash();
				inited = true;
			}
			
			if (key == null || (DictUI != null && !DictUI.ContainsKey(key)))
			{
				D.LogError("key:\t" + key + "\t不存在");
				return null;
			}

			return DictUI[key];
		}
	}
	public T GetTargetComponent<T>(string key) where T : Component
	{
		return this[key].GetComponent<T>();
	}
	
	/// <summary>
	/// 注册Click事件.
	/// </summary>
	/// <param name="name">对应节点的名字.</param>
	/// <param name="onClick">回调.</param>
	/// <param name="bExclusive">true代表清除掉本节点上的所有已存在的代理回调</param>
	public void AddClick(string name, UIEventListener.VoidDelegate onClick, bool bExclusive = false)
	{
		// The name overloads resolve the node through the indexer, which builds the index on first
		// use.
		if (this[name] == null)
		{
			D.LogError("return Click:\t" + name);
			return;
		}
		AddClick(this[name], onClick, bExclusive);
	}
	
	public void AddClick(GameObject target, UIEventListener.VoidDelegate onClick, bool bExclusive = false)
	{
		UIEventListener listener = UIEventListener.Get(target);
		
		// Exclusive mode replaces every existing click handler. Otherwise the remove-then-add pair
		// leaves a single copy of onClick, so repeated calls don't stack.
		if (bExclusive)
		{
				listener.onClick = onClick;
		}
		else
		{
				listener.onClick -= onClick;
				listener.onClick += onClick;
		}
	}

	public void RemoveClick(string name, UIEventListener.VoidDelegate onClick)
	{
		if (this[name] == null)
		{
			D.LogError("return Click:\t" + name);
			return;
		}
		RemoveClick(this[name], onClick);
	}

	public void RemoveClick(GameObject target, UIEventListener.VoidDelegate onClick)
	{
		// Returns early when no listener exists, because UIEventListener.Get would add one.
		if (target.GetComponent<UIEventListener>() == null) 
			return;
		UIEventListener listener = UIEventListener.Get(target);
		listener.onClick -= onClick;
	}

	public void ClearClick(string name)
	{
		if (this[name] == null)
		{
			D.LogError("return Click:\t" + name);
			return;
		}
		UIEventListener listener = UIEventListener.Get(this[name]);
		// Setting onClick to null drops every click handler, including ones added elsewhere.
		listener.onClick = null;
	}

	/// <summary>
	/// 注册Press事件 press 按下 对应idContinuousPress.
	/// </summary>
	/// <param name="name">对应节点的名字.</param>
	/// <param name="onPress">回调.</param>
	/// <param name="bExclusive">true代表清除掉本节点上的所有已存在的代理回调</param>
	public void AddPress(string name, UIEventListener.BoolDelegate onPress, bool bExclusive = false)
	{
		if (this[name] == null)
		{
			D.LogError("return Press:\t" + name);
			return;
		}
		AddPress(this[name], onPress, bExclusive);
	}

	public void AddPress(GameObject target, UIEventListener.BoolDelegate onPress, bool bExclusive = false)
	{
		UIEventListener listener = UIEventListener.Get(target);

		// Same replace-or-deduplicate rule as AddClick, applied to the press delegate that
		// receives the pressed state.
		if (bExclusive)
		{
			listener.onPress = onPress;
		}
		else
		{
			listener.onPress -= onPress;
			listener.onPress += onPress;
		}
	}
	
	public void RemovePress(string name, UIEventListener.BoolDelegate onPress)
	{
		if (this[name] == null)
		{
			D.LogError("return Click:\t" + name);
			return;
		}
		RemovePress(this[name], onPress);
	}

	public void RemovePress(GameObject target, UIEventListener.BoolDelegate onPress)
	{
		if (target.GetComponent<UIEventListener>() == null) 
			return;
		UIEventListener listener = UIEventListener.Get(target);
		listener.onPress -= onPress;
	}

	public void ClearPress(string name)
	{
		if (this[name] == null)
		{
			D.LogError("return Press:\t" + name);
			return;
		}
		UIEventListener listener = UIEventListener.Get(this[name]);
		listener.onPress = null;
	}
}
