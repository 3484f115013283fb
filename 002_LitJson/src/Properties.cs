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

        }



        return props;
    }


    public void Add(string key, string value)
    {

    }

    public void Remove(string key)
    {

    }
}
