/*
 * Defines three record types for cop-map config entries: lines, blocks and missions. ToString
 * turns each into a text line and StrToData reads it back, with the fields in the same order both
 * ways. Parsing strips every space and splits on CopsMapDefines.CfgDataSplitChar. It reads
 * position, rotation and scale from a field split by CfgPRSSplitChar, each written as a
 * parenthesized triple. Any malformed field throws inside the try, so StrToData logs the input and
 * returns null rather than a partial record.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class CopsLineData
{
	public CopsLineData()
	{
		
	}
	
	public int TextID;
	public int GroupID;
	/// <summary>
	/// Filled from the comma-separated fourth field of the line.
	/// </summary>
	public List<int> Laps = new List<int>();
	public int ID = -1;
	public string AudioStr = string.Empty;
	public CopsLineType Type = CopsLineType.None;
	public Vector3 Position = Vector3.zero;
	public Vector3 Rotation = Vector3.zero;
	public Vector3 Scale = Vector3.one;
	
	/// <summary>
	/// Expects ID, type, the position-rotation-scale field and laps. These can be followed by an
	/// optional text ID, audio and group ID, which default to 0, empty and 0.
	/// </summary>
	public static CopsLineData StrToData(string str)
	{
		try
		{
			CopsLineData lineData = new CopsLineData();
			// Because spaces are removed here, an AudioStr containing spaces does not come back
			// the same after ToString and parsing.
			str = str.Replace(" ", string.Empty);
			string[] strs = str.Split(CopsMapDefines.CfgDataSplitChar);
			int id = int.Parse(strs[0]);
			CopsLineType type = (CopsLineType)int.Parse(strs[1]);
			string[] prsStr = strs[2].Split(CopsMapDefines.CfgPRSSplitChar);
			// An empty laps field splits into one empty string, which int.Parse rejects, so the
			// whole record returns null.
			string[] lapstrs = strs[3].Split(',');
            string strTextID = strs.Length > 4 ? strs[4] : "0";
            string strAudioStr = strs.Length > 5 ? strs[5] : string.Empty;
            string strGroupId = strs.Length > 6 ? strs[6] : "0";
            lineData.ID = id;
			lineData.Type = type;
			lineData.TextID = int.Parse(strTextID);
			lineData.GroupID = int.Parse(strGroupId);
			lineData.AudioStr = strAudioStr;
			lineData.Laps.Clear();
			int length = lapstrs.Length;
			for(int i = 0; i < length; i++)
			{
				lineData.Laps.Add(int.Parse(lapstrs[i]));
			}
			
			// Backtracking leaves one comma between each pair of groups, so "(1.5,0,-2)" gives
			// 1.5, 0 and -2.
			Regex regex = new Regex(@"\((.+),(.+),(.+)\)");
			Match match = regex.Match(prsStr[0]);
			lineData.Position = new Vector3(float.Parse(match.Groups[1].Value),
			                                 float.Parse(match.Groups[2].Value),
			                                 float.Parse(match.Groups[3].Value));
			
			match = regex.Match(prsStr[1]);
			lineData.Rotation = new Vector3(float.Parse(match.Groups[1].Value),
			                                 float.Parse(match.Groups[2].Value),
			                                 float.Parse(match.Groups[3].Value));
			
			match = regex.Match(prsStr[2]);
			lineData.Scale = new Vector3(float.Parse(match.Groups[1].Value),
			                                 float.Parse(match.Groups[2].Value),
			                                 float.Parse(match.Groups[3].Value));
			
			return lineData;
		}
		catch(Exception e)
		{
			D.LogError("CopsLineData解析错误, 字段:" + str + "\n" + e);
			return null;
		}
	}
	
	/// <summary>
	/// Fields are appended with AddCfgStr in the order StrToData reads them, with the type written
	/// as its integer value.
	/// </summary>
	public override string ToString()//转为字符串, 存档用
	{
		string str = string.Empty;
		str = CopsMapDefines.AddCfgStr(str, this.ID.ToString());
		str = CopsMapDefines.AddCfgStr(str, ((int)Type).ToString());
		str = CopsMapDefines.AddCfgStr(str, CopsMapDefines.GetPRSStr(Position, Rotation, Scale));
		str = CopsMapDefines.AddCfgStr(str, CopsMapDefines.GetArrayStr<int>(Laps));
		str = CopsMapDefines.AddCfgStr(str, TextID.ToString());
		str = CopsMapDefines.AddCfgStr(str, AudioStr);
		str = CopsMapDefines.AddCfgStr(str, GroupID.ToString());
		return str;
	}
}

public class CopsBlockData
{
	public int LineID = -1;
	public List<int> Levels = new List<int>(); //道路等级
	public List<CopsBlockType> Types = new List<CopsBlockType>(); //触发方式
	public Vector3 Position = Vector3.zero;
	public Vector3 Rotation = Vector3.zero;
	public Vector3 Scale = Vector3.one;
	
	/// <summary>
	/// Expects line ID, position-rotation-scale, trigger types and levels, all required; fewer than
	/// four fields throws and yields null.
	/// </summary>
	public static CopsBlockData StrToData(string str)
	{
		try
		{
			CopsBlockData blockData = new CopsBlockData();
			str = str.Replace(" ", string.Empty);
			string[] strs = str.Split(CopsMapDefines.CfgDataSplitChar);
			int id = int.Parse(strs[0]);
			string[] prsStr = strs[1].Split(CopsMapDefines.CfgPRSSplitChar);
			string[] types = strs[2].Split(',');
			// The fourth field fills Levels, and the third becomes Types after the transform
			// fields are read.
			string[] lapstrs = strs[3].Split(',');
            blockData.LineID = id;
			blockData.Levels.Clear();
			int length = lapstrs.Length;
			for(int i = 0; i < length; i++)
			{
				blockData.Levels.Add(int.Parse(lapstrs[i]));
			}
			
			Regex regex = new Regex(@"\((.+),(.+),(.+)\)");
			Match match = regex.Match(prsStr[0]);
			blockData.Position = new Vector3(float.Parse(match.Groups[1].Value),
			                                 float.Parse(match.Groups[2].Value),
			                                 float.Parse(match.Groups[3].Value));
			
			match = regex.Match(prsStr[1]);
			blockData.Rotation = new Vector3(float.Parse(match.Groups[1].Value),
			                                 float.Parse(match.Groups[2].Value),
			                                 float.Parse(match.Groups[3].Value));
			
			match = regex.Match(prsStr[2]);
			blockData.Scale = new Vector3(float.Parse(match.Groups[1].Value),
			                                 float.Parse(match.Groups[2].Value),
			                                 float.Parse(match.Groups[3].Value));
			
			blockData.Types.Clear();
			length = types.Length;
			for(int i = 0; i < length; i++)
			{
				// Each integer is cast straight to CopsBlockType, so a value with no named member
				// is kept as a plain number.
				blockData.Types.Add((CopsBlockType)int.Parse(types[i]));
			}
			return blockData;
		}
		catch(Exception e)
		{
			D.LogError("CopsBlockData解析错误, 字段:" + str + "\n" + e);
			return null;
		}
	}
	
	public override string ToString()
	{
		// Types are turned into integers first, so that GetArrayStr<int> writes them in the form
		// StrToData parses back.
		List<int> tmp = new List<int>();
		foreach(CopsBlockType item in this.Types)
		{
			tmp.Add((int)item);
		}
		string str = string.Empty;
		str = CopsMapDefines.AddCfgStr(str, LineID.ToString());
		str = CopsMapDefines.AddCfgStr(str, CopsMapDefines.GetPRSStr(Position, Rotation, Scale));
		str = CopsMapDefines.AddCfgStr(str, CopsMapDefines.GetArrayStr<int>(tmp));
		str = CopsMapDefines.AddCfgStr(str, CopsMapDefines.GetArrayStr<int>(Levels));
		return str;
	}
}

/// <summary>
/// Mission record with a single Lap, which defaults to 1. ID is neither read by StrToData nor
/// written by ToString, so it keeps its default after parsing.
/// </summary>
public class CopsMissionData
{
	public int ID;
	public int TextID;
	public string AudioStr = string.Empty;
	public int Lap = 1;
	public Vector3 Position = Vector3.zero;
	public Vector3 Rotation = Vector3.zero;
	public Vector3 Scale = Vector3.one;
	
	/// <summary>
	/// Expects lap and the transform field, followed by an optional text ID and audio that default
	/// to 0 and empty.
	/// </summary>
	public static CopsMissionData StrToData(string str)
	{
		try
		{
			CopsMissionData missionData = new CopsMissionData();
			str = str.Replace(" ", string.Empty);
			string[] strs = str.Split(CopsMapDefines.CfgDataSplitChar);
			string strImpLap = strs[0];
			string[] prsStr = strs[1].Split(CopsMapDefines.CfgPRSSplitChar);
			string strTextID = strs.Length > 2 ? strs[2] : "0";
            string strAudioStr = strs.Length > 3 ? strs[3] : string.Empty;
            missionData.TextID = int.Parse(strTextID);
			missionData.Lap = int.Parse(strImpLap);
			missionData.AudioStr = strAudioStr;
			
			Regex regex = new Regex(@"\((.+),(.+),(.+)\)");
			Match match = regex.Match(prsStr[0]);
			missionData.Position = new Vector3(float.Parse(match.Groups[1].Value),
			                                 float.Parse(match.Groups[2].Value),
			                                 float.Parse(match.Groups[3].Value));
			
			match = regex.Match(prsStr[1]);
			missionData.Rotation = new Vector3(float.Parse(match.Groups[1].Value),
			                                 float.Parse(match.Groups[2].Value),
			                                 float.Parse(match.Groups[3].Value));
			
			match = regex.Match(prsStr[2]);
			missionData.Scale = new Vector3(float.Parse(match.Groups[1].Value),
			                                 float.Parse(match.Groups[2].Value),
			                                 float.Parse(match.Groups[3].Value));
			
			return missionData;
		}
		catch(Exception e)
		{
			D.LogError("CopsBlockData解析错误, 字段:" + str + "\n" + e);
			return null;
		}
	}
	
	public override string ToString()
	{
		string str = string.Empty;
		// Lap comes first in the line because StrToData reads the first field as the lap.
		str = CopsMapDefines.AddCfgStr(str, Lap.ToString());
		str = CopsMapDefines.AddCfgStr(str, CopsMapDefines.GetPRSStr(Position, Rotation, Scale));
		str = CopsMapDefines.AddCfgStr(str, TextID.ToString());
		str = CopsMapDefines.AddCfgStr(str, AudioStr);
		return str;
	}
}
