/*
 * Holds a table of strings loaded from tab-separated text, whose first line names the columns, or
 * from an XML element whose first child's attribute names give the columns. Rows are kept as
 * string arrays, headers maps each column name to its index, and headerNames keeps the names in
 * order. Lookups by name first try the name with _ and GameSetting.Instance.Lang appended, then
 * the plain name. Typed reads convert the cell text with Enum.Parse or Convert.ChangeType.
 */
using System.Collections.Generic;
using System.Text;
using System.Security;

public class TableData : System.IDisposable
{
    /// <summary>
    /// 数据
    /// </summary>
    private readonly List<string[]> datas = new List<string[]>();

    /// <summary>
    /// 列标题数据
    /// </summary>
    private readonly List<string> headerNames = new List<string>();

    /// <summary>
    /// 列名与下表的对应关系
    /// </summary>
    private readonly Dictionary<string, int> headers = new Dictionary<string, int>();

    /// <summary>
    /// 数据
    /// </summary>
    public List<string[]> Datas
    {
        get { return this.datas; }
    }

    /// <summary>
    /// 加载
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static TableData LoadFromContent(byte[] data)
    {
        // The byte overload picks an encoding from the leading bytes and decodes the whole buffer
        // with it before parsing the text.
        data = FileTool.CleanBom(data);
        Encoding fileEncoding = DetectedFileEncoding(data);
        return LoadFromContent(fileEncoding.GetString(data));
    }

    /// <summary>
    /// 加载
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public static TableData LoadFromContent(string content)
    {
        TableData table = new TableData();
        table.Parse(content);
        return table;
    }

    public static TableData LoadFromContent(SecurityElement content)
    {
        TableData table = new TableData();
        table.ParseXml(content);
        return table;
    }

    /// <summary>
    /// 解析
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    private void Parse(string content)
    {
        string[] lines = content.Split('\n');
        for (int i = 0; i < lines.Length; ++i)
        {
            string line = lines[i];
            line = line.Replace("\r", string.Empty).Replace("\n", string.Empty);
            if (string.IsNullOrEmpty(line.Trim()))
            {
                continue;
            }
            string[] items = line.Split('\t');
            if (i == 0)
            {
                //如果是表头
                for (int j = 0; j < items.Length; ++j)
                {
                    string item = items[j];
                    // A repeated column name maps to its last index in headers, while headerNames
                    // lists it each time.
                    this.headers[item] = j;
                    this.headerNames.Add(item);
                }
            }
            else
            {
                items = CommonExtension.First(items, this.headers.Count) as string[];
                this.datas.Add(items);
            }
        }
    }

    /// <summary>
    /// 解析
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    private void ParseXml(SecurityElement list)
    {
        int i = 0;
        if (list.Children != null && list.Children.Count > 0)
        {
            // The first child supplies the column names and is also added as a data row, like
            // every other child. Each row stores its attribute values in the order
            // Attributes.Values yields them.
            foreach (SecurityElement row in list.Children)
            {
                int j = 0;
                if (i == 0)
                {
                    SecurityElement firstRow = list.Children[0] as SecurityElement;
                    foreach (System.Collections.DictionaryEntry s_header in firstRow.Attributes)
                    {
                        this.headers[s_header.Key.ToString()] = j;
                        this.headerNames.Add(s_header.Key.ToString());
                        j++;
                    }

                }
                System.Collections.ICollection attributeValues = row.Attributes.Values;
                string[] rowValues = new string[attributeValues.Count];
                attributeValues.CopyTo(rowValues, 0);
                this.datas.Add(rowValues);
                i++;
            }
        }
    }
    /// <summary>
    /// 行数
    /// </summary>
    public int RowCount
    {
        get { return this.datas.Count; }
    }

    /// <summary>
    /// 列数
    /// </summary>
    public int ColumnCount
    {
        get { return this.headers.Count; }
    }

    /// <summary>
    /// 列数
    /// </summary>
    public List<string> HeaderNames
    {
        get { return this.headerNames; }
    }

    /// <summary>
    /// 是否存在指定的列
    /// </summary>
    /// <param name="columnName"></param>
    /// <returns></returns>
    public bool HasColumn(string columnName)
    {
        string langColumnName = columnName + "_" + GameSetting.Instance.Lang;

        if (this.headers.ContainsKey(langColumnName))
        {
            return true;
        }

        return this.headers.ContainsKey(columnName);
    }

    /// <summary>
    /// 获取指定行/列的值，如果值不存在，返回null
    /// </summary>
    /// <param name="rowIdx"></param>
    /// <param name="colIdx"></param>
    /// <returns></returns>
    public string GetValue(int rowIdx, int colIdx)
    {
        // Only upper bounds are checked. A row or column past the table logs an error and returns
        // null. A column inside the header but past a short row returns an empty string, e.g.
        // column 3 of a row with three cells.
        if (rowIdx >= this.datas.Count)
        {
            D.LogError("没有找到行: {0}, 最大行号为: {1}", rowIdx, this.datas.Count);
            return null;
        }
        else
        {
            string[] rows = this.datas[rowIdx];
            if (colIdx >= this.headers.Count)
            {
                D.LogError("没有找到列: {0}, 最大列号为: {1}", colIdx, this.headers.Count);
                return null;
            }
            else if (colIdx >= rows.Length)
            {
                return string.Empty;
            }
        }

        return this.datas[rowIdx][colIdx];
    }

    /// <summary>
    /// 查询某行
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public Dictionary<string, string> Find(string key, string value)
    {
        Dictionary<string, string> row = new Dictionary<string, string>();
        for (int i = 0; i < this.RowCount; ++i)
        {
            // GetValue<string> turns an empty cell into null, so an empty search value never
            // matches. Returns every column of the first matching row keyed by header name, or
            // null when no row matches.
            string v = this.GetValue<string>(i, key);
            if (value.Equals(v))
            {
                foreach (var kvp in this.headers)
                {
                    row[kvp.Key] = this.GetValue(i, kvp.Value);
                }

                return row;
            }
        }

        return null;
    }

    /// <summary>
    /// 获取指定的行/列的值
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="rowIdx"></param>
    /// <param name="colIdx"></param>
    /// <returns></returns>
    public T GetValue<T>(int rowIdx, int colIdx)
    {
        string str = this.GetValue(rowIdx, colIdx);

        // Null or empty cells give default(T), e.g. 0 for int. Enums are parsed case-sensitively
        // by name or number. Other types use the invariant culture, so 1.5 reads as a double on
        // any locale, and text that does not convert throws.
        if (!string.IsNullOrEmpty(str))
        {
            System.Type t = typeof(T);
            if (t.IsEnum)
            {
                return (T)System.Enum.Parse(t, str);
            }
            return (T)System.Convert.ChangeType(str, t, System.Globalization.CultureInfo.InvariantCulture);
        }
        return default(T);
    }

    /// <summary>
    /// 获取指定的行/列的值
    /// </summary>
    /// <param name="rowIdx"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    public string GetValue(int rowIdx, string columnName)
    {
        int colIdx = this.GetIndexByHeader(columnName);
        if (colIdx >= 0)
        {
            return this.GetValue(rowIdx, colIdx);
        }

        return null;
    }

    /// <summary>
    /// 获取指定的行/列的值
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="rowIdx"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    public T GetValue<T>(int rowIdx, string columnName)
    {
        int colIdx = this.GetIndexByHeader(columnName);
        if (colIdx >= 0)
        {
            return this.GetValue<T>(rowIdx, colIdx);
        }

        return default(T);
    }

    /// <summary>
    /// 根据标题名称找
    /// </summary>
    /// <param name="columnName"></param>
    /// <returns></returns>
    public int GetIndexByHeader(string columnName)
    {
        // A language-specific column wins: for name Title and a Lang value L, Title_L is used if
        // present, else Title. A missing column logs an error and returns -1, which the name-based
        // GetValue overloads turn into null or default(T).
        string langColumnName = columnName + "_" + GameSetting.Instance.Lang;

        if (this.headers.ContainsKey(langColumnName))
        {
            return this.headers[langColumnName];
        }

        if (this.headers.ContainsKey(columnName))
        {
            return this.headers[columnName];
        }

        D.LogError("找不到表头{0}", columnName);

        return -1;
    }

    /// <summary>
    /// 根据序号找列的名称
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <returns></returns>
    public string GetHeaderNameByIndex(int columnIndex)
    {
        // Returns an empty string for an index past the last column.
        if (this.headerNames.Count > columnIndex)
        {
            return this.headerNames[columnIndex];
        }
       
        return string.Empty;
    }

    /// <summary>
    /// 获取当前UTF-8类型文件应该具有的编码读取类型，根据文件头判断编码类型
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    private static Encoding DetectedFileEncoding(byte[] data)
    {
        Encoding encoding = Encoding.UTF8;

        // Only buffers longer than three bytes whose first byte is 0xEF or above are checked. EF
        // BB BF is the UTF-8 mark, FE FF is big-endian UTF-16 and FF FE is little-endian UTF-16;
        // everything else is read as UTF-8.
        if (data.Length > 3 && data[0] >= 0xEF)
        {
            if (data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            {
                encoding = Encoding.UTF8;
            }
            else if (data[0] == 0xFE && data[1] == 0xFF)
            {
                encoding = Encoding.BigEndianUnicode;
            }
            else if (data[0] == 0xFF && data[1] == 0xFE)
            {
                encoding = Encoding.Unicode;
            }
        }
        return encoding;
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void Dispose()
    {
        // headerNames is not cleared, so HeaderNames still lists the old names while RowCount and
        // ColumnCount drop to 0.
        this.datas.Clear();
        this.headers.Clear();
    }
}
