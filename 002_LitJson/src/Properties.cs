/*
 * Reads a properties file into a private string dictionary; since the constructor is private,
 * instances come only from Load.
 */
using System.IO;
using System.Collections.Generic;


public class Properties
{

    private Dictionary<string, string> data = null;

    private Properties()
    {
        data = new Dictionary<string, string>();
    }


    /// <summary>
    /// 加载本地Properties文件信息
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static Properties Load(string path)
    {
        Properties props = new Properties();

        foreach (string line in File.ReadAllLines(path) )
        {
            // As PropertiesUtil: '#' lines are comments; the key is the text before the first '='.
            string[] args = line.Split(new char[] { '=' }, 2);
            // Keys and values keep surrounding spaces, a line without '=' is skipped, and Add lets
            // a repeated key keep its last value.
            if (!line.StartsWith("#") && args.Length == 2)
                props.Add(args[0], args[1]);
        }



        return props;
    }


    public void Add(string key, string value)
    {
        data[key] = value;
    }

    public void Remove(string key)
    {
        data.Remove(key);
    }
}
