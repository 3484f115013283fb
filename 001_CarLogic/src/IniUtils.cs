/*
 * Key-value configuration store over a string dictionary, exposed through the non-generic
 * IDictionary interface. It loads from and saves to text files of key=value lines. Read replaces
 * the whole contents with a file's lines, and Write writes them back one line per entry. Both
 * methods log exceptions instead of throwing them. GetConfigDicts hands out the live dictionary,
 * so edits made through it show up in the next Write.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class IniUtils : System.Collections.IDictionary
{
	private Dictionary<string, string> m_ConfigDicts = new Dictionary<string, string>();

	public bool IsFixedSize { get { return false; } }

	public bool IsReadOnly { get { return false; } }

	public ICollection Keys { get { return m_ConfigDicts.Keys; } }

	public ICollection Values { get { return m_ConfigDicts.Values; } }

	public int Count { get { return m_ConfigDicts.Count; } }

	public bool IsSynchronized { get { return false; } }

	public object SyncRoot { get { return m_ConfigDicts; } }

	/// <summary>
	/// Keys and values are cast to string, so a non-string argument throws InvalidCastException.
	/// </summary>
	public object this[object key]
	{
		get { return m_ConfigDicts[(string)key]; }
		set { m_ConfigDicts[(string)key] = (string)value; }
	}

	public void Clear() { m_ConfigDicts.Clear(); }

	public bool Contains(object key) { return ((IDictionary)m_ConfigDicts).Contains(key); }

	public System.Collections.IDictionaryEnumerator GetEnumerator() { return ((IDictionary)m_ConfigDicts).GetEnumerator(); }

	public void Remove(object key) { ((IDictionary)m_ConfigDicts).Remove(key); }

	public void CopyTo(Array array, int index) { ((ICollection)m_ConfigDicts).CopyTo(array, index); }
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return ((IDictionary)m_ConfigDicts).GetEnumerator(); }

	public void Read(string iniPath)
	{
		try
		{
			m_ConfigDicts.Clear();
			var configLines = File.ReadAllLines(iniPath);
			foreach(var c in configLines)
			{
				// Keys and values keep any surrounding spaces. A line with no '=' is logged and
				// skipped, and one with several '=' is logged and stored from its first two
				// pieces.
				var s = c.Split('=');
				if(s.Length != 2)
				{
					D.LogError("context error: " + c);
					if(s.Length < 2)
						continue;
				}
				m_ConfigDicts[s[0]] = s[1];
			}
		}
		catch(Exception e)
		{
			D.LogError(e.StackTrace);
		}
	}

	public void Write(string iniPath)
	{
		try
		{
			int len = m_ConfigDicts.Count;
			// An empty store writes nothing and leaves any existing file untouched.
			if(0 == len)
			{
				D.LogError("Config is empty");
				return;
			}

			var contentLines = new string[len];
			int i = 0;
			foreach(var key in m_ConfigDicts.Keys)
			{
				contentLines[i++] = string.Format("{0}={1}", key, m_ConfigDicts[key]);
			}
			File.WriteAllLines(iniPath, contentLines);
		}
		catch(Exception e)
		{
			D.LogError(e.StackTrace);
		}
	}

	public Dictionary<string, string> GetConfigDicts()
	{
		return m_ConfigDicts;
	}
	public void SetItem(string key, string value)
	{
		m_ConfigDicts[key] = value;
	}

	public void Add(object key, object value)
	{
		((IDictionary)m_ConfigDicts).Add(key, value);
	}
}
