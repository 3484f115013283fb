/*
 * Edits key=value Android properties files. The dictionary-based methods read a file with
 * PropsToDictonary, change the dictionary and pass it to DictionaryToProps, which rewrites the
 * whole file. The line-based methods work on the lines GetLibProjects keeps and default to
 * Plugins/Android/project.properties under Application.dataPath. Both paths renumber
 * android.library.reference.N entries from 1 upward in the order met, so gaps close on every
 * write.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public static class PropertiesUtil
{
    /// <summary>
    /// Keeps each line whose trimmed text starts with '#', so comments survive a rewrite, though
    /// they move ahead of all entries.
    /// </summary>
    static string PropsAnotation(string filePath)
    {
        StringBuilder ret = new StringBuilder();
        string fileData = File.ReadAllText(filePath);
        string[] lines = fileData.Split('\n');
        foreach (string line in lines)
        {
            if (line.Trim().StartsWith("#"))
            {
                ret.AppendLine(line);
            }
        }
        return ret.ToString();
    }

    /// <summary>
    /// Every non-blank line not starting with '#' must contain '='. The key is the text before the
    /// first '=' and the value is the text up to the next one. A repeated key makes Add throw. A
    /// trailing '\r' from CRLF files stays in the value until DictionaryToProps trims it.
    /// </summary>
    static Dictionary<string, string> PropsToDictonary(string filePath)
    {
        Dictionary<String, String> dic = new Dictionary<String, String>();

        string fileData = File.ReadAllText(filePath);
        string[] lines = fileData.Split('\n');
        foreach (string line in lines)
        {
            if (!line.StartsWith("#") && (!string.IsNullOrEmpty(line.Trim())))
            {
                string[] args = line.Split('=');
                dic.Add(args[0], args[1]);
            }

        }

        return dic;

    }

    /// <summary>
    /// References are numbered by their position among references, so keys .2 and .5 are written as
    /// .1 and .2. Values are trimmed but keys are not, and the written text is returned.
    /// </summary>
    static string DictionaryToProps(string filePath, Dictionary<string, string> dic)
    {
        string anotation = PropsAnotation(filePath);
        StringBuilder sb = new StringBuilder(anotation);

        int id = 0;

        foreach (var kv in dic)
        {
            if (kv.Key.StartsWith("android.library.reference."))
            {
                id++;
                sb.AppendLine(string.Format("android.library.reference.{0}={1}", id, kv.Value.Trim()));

            }
            else
            {
                sb.AppendLine(string.Format("{0}={1}", kv.Key, kv.Value.Trim()));
            }
        }

        string content = sb.ToString();

        File.WriteAllText(filePath, content);

        return content;
    }

    public static void AddPropsLibarary(string filePath, string libPath)
    {
        Dictionary<String, String> dic = PropsToDictonary(filePath);

        // One more than the count of existing references: with two present, the new key is
        // android.library.reference.3.
        int libNo = 1;
        foreach (var kv in dic)
        {
            if (kv.Key.Trim().StartsWith("android.library.reference."))
            {
                libNo++;
            }
        }

        dic.Add("android.library.reference." + libNo, libPath);

        DictionaryToProps(filePath, dic);
    }

    public static void AddPropsPair(string filePath, string key, string val)
    {
        Dictionary<String, String> dic = PropsToDictonary(filePath);
        if (!dic.ContainsKey(key))
            dic.Add(key, val);
        else
            dic[key] = val;

        DictionaryToProps(filePath, dic);
    }

    /// <summary>
    /// content holds pairs split by sp1, as in a=1|b=2. A piece is used only when splitting on '='
    /// gives an even count of parts: a=1 is kept, b and a=b=c are skipped, and a=b=c=d gives key a
    /// with value b. An existing key is overwritten after a warning.
    /// </summary>
    public static void AddPropsPairs(string filePath,string content, char sp1 = '|')
    {
        if (string.IsNullOrEmpty(filePath))
            return;

        Dictionary<String, String> dic = PropsToDictonary(filePath);
        if (dic == null)
        {
            D.LogWarning("PropertiesUtil.PropsToDictonary返回为null");
            return;
        }
        string[] pairs = content.Split(new char[] { sp1 });
        for (int i = 0, size = pairs.Length; i < size; ++i)
        {
            String pair = pairs[i];
            if (string.IsNullOrEmpty(pair))
                continue;
            string[] parts = pair.Split(new char[] { '=' });

            int len = parts.Length;
            if (len % 2 != 0)
            {
                continue;
            }
            var key = parts[0];
            var val = parts[1];

            if (dic.ContainsKey(key))
            {
                D.LogWarning("file = " + filePath + "\tkey = " + key + "\t重复出现");
                dic[key] = val;
            }
            else
            {
                dic.Add(key, val);
            }
        }
        string ret = DictionaryToProps(filePath, dic);

        D.Log("PropertiesUtil.AddPropsPairs 写入 file = " + filePath + ">>\n" + ret);
    }

    /// <summary>
    /// The predicate keeps lines that are non-empty and do not start with '#'.
    /// </summary>
    static List<string> GetLibProjects(string path = null)
    {
        if (null == path)
        {
            path = PathExtensions.Combine(new string[] { Application.dataPath, "Plugins/Android/project.properties" });
        }

        var lines = File.ReadAllLines(path);

        List<string> result = _.Filter(lines, s => !string.IsNullOrEmpty(s) && !s.StartsWith("#"));

        return result;
    }

    public static void RemoveLibProject(string libProjName, string path = null)
    {
        if (null == path)
        {
            path = PathExtensions.Combine(new string[] { Application.dataPath, "Plugins/Android/project.properties" });
        }

        List<string> prop = GetLibProjects(path);

        StringBuilder sb = new StringBuilder();

        var i = 0;

        var hasChange = false;

        // Non-reference lines pass through, the reference ending in =./name is dropped, and the
        // rest are renumbered: .1=./a, .2=./b, .3=./c minus b gives .1=./a, .2=./c.
        foreach (var line in prop)
        {
            if (!line.StartsWith("android.library.reference."))
            {
                sb.AppendLine(line);
            }
            else if (line.EndsWith("=./" + libProjName))
            {
                D.Log("remove lib:{0} in project.properties", libProjName);

                hasChange = true;
            }
            else
            {
                var projPath = line.Split('=')[1];
                sb.AppendLine(string.Format("android.library.reference.{0}={1}", ++i, projPath));
            }
        }

        // The file is written only when a matching reference was found.
        if (hasChange)
        {
            File.WriteAllText(path, sb.ToString());

            D.Log("project.properties content is \n===========\n" + sb + "\n==========\n");
        }
    }

    public static void AddLibProject(string libProjName, string path = null)
    {
        if (null == path)
        {
            path = PathExtensions.Combine(new string[] { Application.dataPath, "Plugins/Android/project.properties" });
        }

        var libProjects = GetLibProjects(path);

        // The predicate matches lines ending in =./name; the project is appended below only when
        // exist comes back null or empty.
        string exist = _.Find(libProjects, s => s.EndsWith("=./" + libProjName));

        StringBuilder sb = new StringBuilder();

        var i = 0;
        foreach (var line in libProjects)
        {
            if (!line.StartsWith("android.library.reference."))
            {
                sb.AppendLine(line);
            }
            else
            {
                var projPath = line.Split('=')[1];
                sb.AppendLine(string.Format("android.library.reference.{0}={1}", ++i, projPath));  
            }
        }

        //添加当前项目的.
        if (string.IsNullOrEmpty(exist))
        {
            // Takes the next number after the renumbered references. The file is rewritten even
            // when nothing is appended, which still renumbers the existing entries.
            sb.AppendLine(string.Format("android.library.reference.{0}=./{1}", ++i, libProjName));  
        }

        File.WriteAllText(path, sb.ToString());

        D.Log("project.properties content is \n===========\n" + sb + "\n==========\n");
    }

    public static void RemoveLibarary(string filePath, string lib)
    {
        Dictionary<String, String> dic = PropsToDictonary(filePath);
        string libNo = string.Empty;

        // Matches on the value, not the key, and removes only the first entry whose trimmed value
        // equals lib. The file is rewritten and references renumbered even if nothing matched.
        foreach (var kv in dic)
        {
            if (kv.Value.Trim() == lib)
            {
                libNo = kv.Key;
                break;
            }
        }

        dic.Remove(libNo);

        DictionaryToProps(filePath, dic);
    }


    /// <summary>
    /// Parses like PropsToDictonary but sets the target value to android- plus the version, so 23
    /// gives target=android-23. Unlike DictionaryToProps it writes no comment lines back;
    /// references are renumbered the same way.
    /// </summary>
    public static void SetTargetVersion(int version, string filePath = "")
    {
        Dictionary<String, String> dic = new Dictionary<String, String>();

        if (string.IsNullOrEmpty(filePath))
        {
            filePath = PathExtensions.Combine(new string[] { Application.dataPath, "Plugins/Android/project.properties" });
        }

        string fileData = File.ReadAllText(filePath);

        string[] lines = fileData.Split('\n');
        foreach (string line in lines)
        {
            if (!line.StartsWith("#") && (!string.IsNullOrEmpty(line.Trim())))
            {
                string[] args = line.Split('=');
                if (args[0].Equals("target"))
                {
                    args[1] = "android-" + version;
                }

                dic.Add(args[0], args[1]);
            }
        }

        StringBuilder sb = new StringBuilder();

        var i = 0;

        foreach (var kv in dic)
        {
            if (kv.Key.StartsWith("android.library.reference."))
            {
                i++;
                sb.AppendLine(string.Format("{0}={1}", "android.library.reference." + i, kv.Value.Trim()));
            }
            else
            {
                sb.AppendLine(string.Format("{0}={1}", kv.Key, kv.Value.Trim()));
            }
        }

        File.WriteAllText(filePath, sb.ToString());

    }

}
