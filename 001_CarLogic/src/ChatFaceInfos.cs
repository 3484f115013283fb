/*
 * Reads chat face rows from the table and answers lookups by id, by wrapped display text, and for
 * the set of atlas names.
 */
using System.Collections.Generic;
using System.Linq;

[TableFile(PK = "ID")]
public class ChatFaceInfos : DUniqueInfo
{
	public int ID;

	public string AtlasName;

	private string FaceShowString;

	public string FaceSpriteTemplateName;

	public int FPS;

	/// <summary>
	/// Wraps the private face text in angle brackets, so "smile" becomes "&lt;smile&gt;". IsFaceStr
	/// and GetByStr match against this wrapped form, not the raw text.
	/// </summary>
	public string ShowString
	{
		get
		{
			return "<" + FaceShowString + ">";
		}
	}

	public static ChatFaceInfos GetById(int id)
	{
		return TableReader.GetInfo<ChatFaceInfos>(id);
	}

	public static int GetFaceNumbers()
	{
		return TableReader.GetInfos<ChatFaceInfos>(null).Count;
	}

	public static List<string> GetAllPath()
	{
		List<string> list = new List<string>();
		List<ChatFaceInfos> infos = TableReader.GetInfos<ChatFaceInfos>(null);
		foreach (ChatFaceInfos item in infos)
		{
			list.Add(item.AtlasName);
		}
		// Keeps only the first occurrence of each atlas name in table order: a name is kept only
		// when FindIndex returns its own position.
		return list.Where((string x, int i) => list.FindIndex((string z) => z == x) == i).ToList();
	}

	public static bool IsFaceStr(string str)
	{
		return 0 < TableReader.GetInfos<ChatFaceInfos>((ChatFaceInfos info) => info.ShowString == str).Count;
	}

	public static ChatFaceInfos GetByStr(string str)
	{
		return CommonExtension.First(TableReader.GetInfos<ChatFaceInfos>((ChatFaceInfos info) => info.ShowString == str));
	}
}
