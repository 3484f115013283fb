/*
 * A dictionary filled from a key list and a value list paired by position, once both lists are set
 * and non-empty. A repeated key keeps the later value.
 */
using System;
using System.Collections.Generic;

public class KeyValue<TKey, TValue> : Dictionary<TKey, TValue>
{
	private List<TKey> keyList;

	private List<TValue> valueList;

	public List<TKey> KeyList
	{
		set
		{
			if (keyList != null && 0 < keyList.Count)
			{
				// Replacing a non-empty list empties the dictionary and both stored lists in
				// place. Both lists must then be set again before pairs reappear.
				Clear();
			}
			keyList = value;
			TryCombine();
		}
	}

	public List<TValue> ValueList
	{
		set
		{
			if (valueList != null && 0 < valueList.Count)
			{
				Clear();
			}
			valueList = value;
			TryCombine();
		}
	}

	private void TryCombine()
	{
		if (keyList == null || valueList == null || keyList.Count == 0 || valueList.Count == 0)
		{
			return;
		}
		if (keyList.Count != valueList.Count)
		{
			D.LogError("key value 数组的数量不匹配! 无法一一对应");
		}
		for (int i = 0; i < keyList.Count; i++)
		{
			TKey index = keyList[i];
			this[index] = valueList[i];
		}
	}

	/// <summary>
	/// Hides the base Clear rather than overriding it, so this version runs only through a KeyValue
	/// reference.
	/// </summary>
	public new void Clear()
	{
		base.Clear();
		if (keyList != null)
		{
			keyList.Clear();
		}
		if (valueList != null)
		{
			valueList.Clear();
		}
	}
}
