/*
 * Holds one config file to load: only the file name of the path, the load mode and a callback for
 * its text lines, plus a local path under Public/Xml/.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class ConfigFile
{
	public ConfigFile(string p, LoadMode loadMode, Action<List<string>> cb)
	{
		FileName = p;
		LoadMode = loadMode;
		TextCallBack = cb;
	}

	public string FileName
	{ get; private set; }

	public Action<List<string>> TextCallBack
	{ get; private set; }

	public LoadMode LoadMode;

	public string LocalPath
	{
		get
		{
			return PathExtensions.Combine("Public/Xml/", FileName);
		}
	}

	public bool IsNetFirst
	{
		get
		{
			// Outside the editor this is always true, whatever the mode.
			return (LoadMode == LoadMode.NetFirst || !Application.isEditor);
		}
	}

	public static ConfigFile Create(string path, LoadMode loadMode, Action<List<string>> cb)
	{
		string name = Path.GetFileName(path);
		return new ConfigFile(name, loadMode, cb);
	}
}
