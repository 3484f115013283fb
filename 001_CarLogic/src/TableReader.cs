/*
 * Loads configuration tables into typed row objects and caches them per type. TableTypes maps each
 * row type to a table name, optionally followed by '@' and an index field that goes to
 * GlobalData.GetTable. DUniqueInfo types are stored in a dictionary keyed by primary-key text and
 * read with GetInfo. Other DBaseInfo types are stored in a list in row order and read with
 * GetInfos. A type with a public ParseDataInfo method skips both caches. CreateFromTable builds
 * each row from a per-type column-to-member map and converts every cell. Release and ReleaseAll
 * drop cached rows so the next read loads the table again.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class TableReader
{
    //可以用到的类型<类型, 配置表资源>
    public static readonly Dictionary<Type, string> TableTypes = new Dictionary<Type, string>();

    // 缓存反射信息，提高表读取速度
    private static readonly Dictionary<Type, LinkedList<FieldInfo>> CacheTypeFields = new Dictionary<Type, LinkedList<FieldInfo>>();

    // 一次加载一个类型的全部信息, 类型是 DUniqueInfo 的都只从表中加载一次
    private static readonly Dictionary<Type, Dictionary<string, DUniqueInfo>> UniqueInfos = new Dictionary<Type, Dictionary<string, DUniqueInfo>>();

    // 一次加载一个类型的全部信息, 类型是 DSettingInfo 都只从表中加载一次
    private static readonly Dictionary<Type, List<DBaseInfo>> SettingInfos = new Dictionary<Type, List<DBaseInfo>>();

    /// <summary>
    /// Per-type map from column name to the field or property it fills. It is built on the first
    /// row ever loaded for the type and is not cleared by Release or ReleaseAll.
    /// </summary>
    private static readonly Dictionary<Type, Dictionary<string, DMemberInfo>> cacheTypeFields = new Dictionary<Type, Dictionary<string, DMemberInfo>>();

    /// <summary>
    /// 按需读取配置表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="id"></param>
    /// <returns></returns>
    public static T GetInfo<T>(object id) where T : DUniqueInfo
    {
        // Keys are stored as text, so the int 1001 and the string "1001" find the same row.
        string key = id.ToString();
        Dictionary<string, DUniqueInfo> configInfos = LazyLoadUnique<T>();
        // Null here means only that the type is not registered in TableTypes. A table that fails
        // to load yields an empty dictionary, so the lookup falls through to the missing-record
        // warning.
        if (configInfos == null)
        {
            D.LogError("没有找到配置信息: {0}", typeof(T));
            return null;
        }

        if (configInfos.ContainsKey(key))
        {
            return (T)configInfos[key];
        }
        D.LogWarning("配置表{0}找不到 id 为 {1} 的记录", typeof(T), id);
        return null;
    }
    /// <summary>
    /// 释放内存
    /// </summary>
    public static void ReleaseAll()
    {
        // The keys are copied first because Release removes entries, and changing a Dictionary
        // while enumerating its Keys throws InvalidOperationException.
        var UniqueInfoTypes = UniqueInfos.Keys.ToArray();
        foreach (var type in UniqueInfoTypes)
        {
            Release(type);
        }

        var SettingInfoTypes = SettingInfos.Keys.ToArray();
        foreach (var type in SettingInfoTypes)
        {
            Release(type);
        }
    }

    public static void Release<T>()
    {
        var type = typeof(T);
        Release(type);
    }

    /// <summary>
    /// Unique caches are checked first, and a type found there returns at once. Rows already handed
    /// to callers stay valid. Only the cache lets go of them, and the next GetInfo or GetInfos
    /// reloads the table.
    /// </summary>
    private static void Release(Type type)
    {
        Dictionary<string, DUniqueInfo> infos;
        if (UniqueInfos.TryGetValue(type, out infos))
        {
            infos.Clear();
            UniqueInfos.Remove(type);
            return;
        }

        List<DBaseInfo> settingInfos;
        if (SettingInfos.TryGetValue(type, out settingInfos))
        {
            settingInfos.Clear();
            SettingInfos.Remove(type);
        }
    }
    /// <summary>
    /// 按需加载配置表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static List<T> GetInfos<T>(Func<T, bool> filter = null) where T : DBaseInfo
    {
        List<T> result = new List<T>();
        Type type = typeof (T);
        // A public ParseDataInfo method takes over loading: nothing is cached, and the filter is
        // applied to what it returns.
        var method = type.GetMethod("ParseDataInfo");
        if (method != null)
        {
            List<T> newResult=new List<T>();
            //call method to create
            T obj = Activator.CreateInstance<T>();
            //TableTypes 包含了可以读的文件
            string[] splitValue = TableTypes[typeof(T)].Split('@');
            string tableName = splitValue[0];
            string indexFieldName = splitValue.Length > 1 ? splitValue[1] : string.Empty;
            TableData tableData = global::Singleton<CarRaceGlobal.GlobalData>.Instance.GetTable(tableName, indexFieldName);
            var methodResult = method.Invoke(obj, new object[]{ tableData } );
            // If ParseDataInfo returns anything other than a List<T>, result becomes null and the
            // method returns null instead of an empty list.
            result = methodResult as List<T>;
            if (result != null && filter != null)
            {
                foreach (T t in result)
                {
                    if (filter(t)) newResult.Add(t);
                }
                result = newResult;
            }
        }
        else if (typeof(T).IsSubclassOf(typeof(DUniqueInfo)))
        {
            var uniqueInfos = LazyLoadUnique<T>();
            foreach (var uniqueInfo in uniqueInfos.Values)
            {
                T t = uniqueInfo as T;
                if (filter == null || filter(t))
                {
                    result.Add(t);
                }
            }
        }
        else if (typeof(T).IsSubclassOf(typeof(DBaseInfo)))
        {
            // Rows come back in table order. The cached list is only read, and matches are copied
            // into the new result, so callers cannot change the cache through it.
            List<DBaseInfo> leftInfos = LazyLoadList<T>();
            for (int i = 0; i < leftInfos.Count; i++)
            {
                DBaseInfo baseInfo = leftInfos[i];
                T t = baseInfo as T;
                if (filter == null || filter(t))
                {
                    result.Add(t);
                }
            }
        }
        // A type matching none of the branches gives an empty list.
        return result;
    }

    private static List<DBaseInfo> LazyLoadList<T>() where T : DBaseInfo
    {
        Type type = typeof(T);
        List<DBaseInfo> leftInfos;
        if (SettingInfos.TryGetValue(type, out leftInfos))
        {
            return leftInfos;
        }
        string[] splitValue = TableTypes[type].Split('@');
        string tableName = splitValue[0];
        string indexFieldName = splitValue.Length > 1 ? splitValue[1] : string.Empty;
        // The table is disposed as soon as the rows are built, so converted objects must not keep
        // a reference to it.
        using (TableData tableData = global::Singleton<CarRaceGlobal.GlobalData>.Instance.GetTable(tableName, indexFieldName))
        {
            if (tableData == null)
            {
                D.LogError("解析配置表: {0} 时 tableData 为 null", tableName);
                // Nothing is cached on failure, so the next call tries to load the table again.
                return new List<DBaseInfo>();
            }

            // The empty list is cached before rows are added, and its capacity is preset to the
            // row count.
            leftInfos = SettingInfos[type] = new List<DBaseInfo>();
            leftInfos.Capacity = tableData.RowCount;
            for (int i = 0; i < tableData.RowCount; i++)
            {
                // The joined table and index names are used only in error messages.
                leftInfos.Add(CreateFromTable<T>(tableData, splitValue.Join(" / "), i));
            }
            return leftInfos;
        }
    }

    private static Dictionary<string, DUniqueInfo> LazyLoadUnique<T>() where T : DBaseInfo 
    {
        Type type = typeof(T);
        // Returns null only for unregistered types, which GetInfo reports as missing
        // configuration.
        if (!TableTypes.ContainsKey(type))
        {
            D.LogError("检查ConfigLoader类是否书写正确: LoadConfig<{0}>", type);
            return null;
        }
        Dictionary<string, DUniqueInfo> configInfos;
        if (UniqueInfos.TryGetValue(type, out configInfos))
        {
            return configInfos;
        }
        string[] splitValue = TableTypes[type].Split('@');
        string tableName = splitValue[0];
        string indexFieldName = splitValue.Length > 1 ? splitValue[1] : string.Empty;
        using (TableData tableData = global::Singleton<CarRaceGlobal.GlobalData>.Instance.GetTable(tableName, indexFieldName))
        {
            if (tableData == null)
            {
                D.LogError("解析配置表: {0} 时 tableData 为 null", tableName);
                return new Dictionary<string, DUniqueInfo>();
            }

            // 得到主键
            string pkColumnName = "Id";
            string pkFormat = string.Empty;
            // The PK and PKFormat settings are inherited from base classes. Without the attribute,
            // the key column is "Id" and there is no format.
            object[] objAttrs = type.GetCustomAttributes(typeof(TableFile), true);
            if (objAttrs.Length > 0)
            {
                TableFile tableFileAttr = objAttrs[0] as TableFile;
                if (tableFileAttr != null && !string.IsNullOrEmpty(tableFileAttr.PK))
                {
                    pkColumnName = tableFileAttr.PK;
                }
                if (tableFileAttr != null && !string.IsNullOrEmpty(tableFileAttr.PKFormat))
                {
                    pkFormat = tableFileAttr.PKFormat;
                }
            }
            // 确认主键列是否存在于配置文件
            string[] pkColumnNameSepByLine = pkColumnName.Split(',');
            // PK may list several comma-separated columns. If any one is missing from the table,
            // the whole type loads as an empty dictionary, and it is not cached.
            for (int i = 0; i < pkColumnNameSepByLine.Length; i++)
            {
                string column = pkColumnNameSepByLine[i];
                bool exist = tableData.HasColumn(column);
                if (!exist)
                {
                    D.LogError("继承 DUniqueTable 类的配置类需要有主键列: {0}, 且值必须唯一. 出错配置文件: {1}", column, tableName);
                    return new Dictionary<string, DUniqueInfo>();
                }
            }

            // 新建集合, 并缓存
            configInfos = UniqueInfos[type] = new Dictionary<string, DUniqueInfo>();

            for (int i = 0; i < tableData.RowCount; i++)
            {
                // Collects the raw cell text of each key column, in the order the PK lists them.
                object[] pkValuesInOrders = new object[pkColumnNameSepByLine.Length];
                for (int j = 0; j < pkColumnNameSepByLine.Length; j++)
                {
                    pkValuesInOrders[j] = tableData.GetValue(i, pkColumnNameSepByLine[j]);
                }
                string key;
                if (string.IsNullOrEmpty(pkFormat))
                {
                    // Without a format the values are simply concatenated. A single PK cell "1001"
                    // becomes key "1001", and two cells "3" and "12" become "312".
                    key = pkValuesInOrders.Join(string.Empty);
                }
                else
                {
                    // With PKFormat "{0}_{1}" the cells "3" and "12" give "3_12". Callers of
                    // GetInfo must pass an id whose text matches that form.
                    key = string.Format(pkFormat, pkValuesInOrders);
                }
                // On a repeated key the first row stays. Each later duplicate is reported through
                // MsgBox and the log, then skipped.
                if (configInfos.ContainsKey(key))
                {
                    MsgBox.CacheMsg("[读表异常]", string.Format("主键重复, 表: {0}, 列: {1}, 值: {2}", splitValue.Join(" / "), pkColumnName, key),false,true);
                    D.LogError("主键重复, 表: {0}, 列: {1}, 值: {2}", splitValue.Join(" / "), pkColumnName, key);
                    continue;
                }
                configInfos[key] = (DUniqueInfo)CreateFromTable<T>(tableData, splitValue.Join(" / "), i);
            }
            return configInfos;
        }
    }

    private static DBaseInfo CreateFromTable<T>(TableData tableData, string tableName, int row) where T : DBaseInfo
    {
        Type type = typeof(T);
        string className = type.Name;
        // Needs a parameterless constructor. Field initializers run here, so members whose columns
        // are never assigned keep their initial values.
        DBaseInfo info = Activator.CreateInstance(type) as DBaseInfo;
        ITableConvert dataInfo = info as ITableConvert;

        Dictionary<string, DMemberInfo> cacheField = DoCacheTypeFiles<T>(tableData, type);
        // Converter methods are found by reflection again for every row, and, unlike the member
        // map, they are not cached.
        Dictionary<Type, MethodInfo> covertMethods = DoFindCovertMethods<T>();

        // 遍历属性或者字段
        List<string> columnNames = new List<string>(cacheField.Keys);
        for (int i = 0; i < columnNames.Count; i++)
        {
            string columnName = columnNames[i];
            DMemberInfo memberInfo = cacheField[columnName];
            string columnValue = DoGetColumnValue<T>(tableData, tableName, row, columnName);
            object result = null;
            // A column missing from this row is reported, and the member keeps its constructed
            // value.
            if (columnValue == null)
            {
                // 没有找到对应的列
                string errMsg = string.Format("第{0}行没有找到名为\"{1}\"的列", row, columnName);
                ShowErrMsg(tableName, row, errMsg, columnName, "[NULL]");
                continue;
            }

            string source = columnValue;
            object dataInfoResult = null;

            // 首先调用**辅助类**的自定义转换
            MethodInfo converter;
            // Priority one: a static method marked TableCovert for the member's exact type handles
            // the cell. If it throws, the error is reported and null is then assigned.
            if (covertMethods.TryGetValue(memberInfo.MemberType, out converter))
            {
                try
                {
                    result = converter.Invoke(info, new object[] { source });
                }
                catch (Exception ex)
                {
                    ShowErrMsg(tableName, row, "[异常] " + ex.Message, columnName, columnValue);
                }
            }
            else
            {
                // 然后调用**类本身**的自定义转换
                if (dataInfo != null)
                {
                    // DoPreConvert may rewrite the raw text before conversion. A null return keeps
                    // the original text.
                    source = dataInfo.DoPreConvert(columnName, source) ?? source;
                    dataInfoResult = dataInfo.DoConvert(columnName, source);
                }
                // A DoConvert result counts only when it is non-null and its text differs from the
                // source. For example, returning int 5 for the cell "5" gives "5" == "5", so the
                // default conversion runs instead.
                if (dataInfoResult != null && dataInfoResult.ToString() != source)
                {
                    result = dataInfoResult;
                }
                else
                {
                    // 默认转换
                    string errMsg = string.Empty;
                    result = DoCovertType<T>(memberInfo, source, className, out errMsg);
                    // ShowErrMsg does nothing when the conversion left errMsg empty.
                    ShowErrMsg(tableName, row, errMsg, columnName, columnValue); // 向用户显示转换失败
                }
            }

            try
            {
                // Assignment errors such as a type mismatch are reported rather than thrown, so
                // one bad cell does not stop the rest of the row.
                memberInfo.SetValue(info, result);
            }
            catch (Exception ex)
            {
                ShowErrMsg(tableName, row, "[异常] " + ex.Message, columnName, columnValue);
            }
        }

        return info;
    }

    /// <summary>
    /// 得到列的内容, 如果列名包含 ',' 则合并多个列对应的多个值
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="tableData"></param>
    /// <param name="tableName"></param>
    /// <param name="row"></param>
    /// <param name="columnName"></param>
    /// <returns></returns>
    private static string DoGetColumnValue<T>(TableData tableData, string tableName, int row, string columnName) where T : DBaseInfo
    {
        string columnValue;

        // 预处理, 后面在调用 DataInfo 的转换方法
        if (columnName.Contains(","))
        {
            // 加载多行组合
            string[] mulColumns = columnName.Split(',');
            // A member mapped to "a,b" reads both columns. With a="1" and b="2" the value becomes
            // "1|2", which matches the default '|' separator of DMemberInfo.Sp.
            string[] columnValues = new string[mulColumns.Length];
            for (int i = 0; i < mulColumns.Length; i++)
            {
                string item = mulColumns[i];
                string colValue = tableData.GetValue(row, item);
                if (colValue == null)
                {
                    // A missing part becomes an empty string, so the joined value keeps one slot
                    // per listed column.
                    colValue = string.Empty;
                    // 没有找到对应的列
                    string errMsg = string.Format("第{0}行没有找到名为\"{1}\"的列", row, columnName);
                    ShowErrMsg(tableName, row, errMsg, columnName, "[NULL]");
                }
                columnValues[i] = colValue;
            }
            columnValue = columnValues.Join("|");
        }
        else
        {
            // Returns null when the column is absent, and CreateFromTable treats that as a missing
            // column.
            columnValue = tableData.GetValue(row, columnName);
        }

        return columnValue;
    }

    private static Dictionary<Type, MethodInfo> DoFindCovertMethods<T>() where T : DBaseInfo
    {
        // Only static methods are searched, public and non-public. Instance methods with the
        // attribute are ignored.
        MethodInfo[] methods = typeof(T).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        Dictionary<Type, MethodInfo> result = new Dictionary<Type, MethodInfo>();

        for (int i = 0; i < methods.Length; i++)
        {
            MethodInfo method = methods[i];
            object[] attrs = method.GetCustomAttributes(typeof(TableCovert), false);
            if (attrs.Length > 0)
            {
                TableCovert tableCovert = attrs[0] as TableCovert;
                if (tableCovert != null)
                {
                    // When several methods target the same type, the one enumerated last replaces
                    // the earlier ones.
                    result[tableCovert.Type] = method;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 转换类型
    /// 由于这里是最基础部分, 所以不适合使用异常机制
    /// 
    /// 规则:
    /// A[VIP:1, VIP:2, VIP:3, VIP:4] <=> A.IsVIP = [1, 2 ,3, 4]
    /// A[VIP:1] <=> A.IsVIP = 1
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="source"></param>
    /// <param name="memberInfo"></param>
    /// <param name="errMsg"></param>
    /// <returns></returns>
    private static object DoCovertType<T>(DMemberInfo memberInfo, string source, string className, out string errMsg) where T : DBaseInfo
    {
        errMsg = string.Empty;
        Type type = memberInfo.MemberType;
        string columnName = memberInfo.ColumnName;
        string sp = memberInfo.Sp;

        object result = null;

        // An empty cell becomes "0" for any type Utils.IsNumberType accepts, so blank numeric
        // columns load as zero.
        if (string.IsNullOrEmpty(source) && Utils.IsNumberType(type))
        {
            source = "0";
        }

        // Types are matched exactly, so types not listed here, such as List<float> or double[],
        // fall through to Utils.ChangeType.
        if (type == typeof(ValueRange))
        {
            result = ValueRange.Parse(source);
        }
        else if (type == typeof(List<string>))
        {
            // sp is the member's TableColumn Sp, or '|' when none was given.
            result = Utils.Split<string>(source, sp);
        }
        else if (type == typeof(List<int>))
        {
            result = Utils.Split<int>(source, sp);
        }
        else if (type == typeof(bool[]))
        {
            result = Utils.Split<bool>(source, sp).ToArray();
        }
        else if (type == typeof(int[]))
        {
            result = Utils.Split<int>(source, sp).ToArray();
        }
        else if (type == typeof(float[]))
        {
            result = Utils.Split<float>(source, sp).ToArray();
        }
        else if (type == typeof(string[]))
        {
            result = Utils.Split<string>(source, sp).ToArray();
        }
        else if (type == typeof(Vector2))
        {
            result = Utils.StringToVector2(source);
        }
        else if (type == typeof(Vector3))
        {
            result = Utils.StringToVector3(source);
        }
        else if (type == typeof(Dictionary<string, string>))
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // IndexOf must be greater than 0, so a colon in the first position counts as having no
            // colon. Items alternate between key and value: "hp:10:mp:5" gives {hp:"10", mp:"5"}.
            // An odd trailing item is dropped, and a repeated key keeps its last value.
            if (source.IndexOf(':') > 0)
            {
                List<string> split = Utils.Split<string>(source, ":");
                for (int i = 0; i + 1 < split.Count; i += 2)
                {
                    dictionary[split[i]] = split[i + 1];
                    result = dictionary;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(source))
                {
                    // An empty cell is a valid empty dictionary. Non-empty text without a usable
                    // colon sets errMsg.
                    result = new Dictionary<string, string>();
                }
                else
                {
                    errMsg = string.Format("表 {0} 的 {1} 列数据必须包含冒号':'", className, columnName);
                    result = new Dictionary<string, string>();
                }
            }
        }
        else
        {
            // Any other type goes to Utils.ChangeType, which supplies its own errMsg.
            result = Utils.ChangeType(source, type, out errMsg);
        }

        return result;
    }

    /// <summary>
    /// 缓存当前类型的数据文件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="tableData"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private static Dictionary<string, DMemberInfo> DoCacheTypeFiles<T>(TableData tableData, Type type) where T : DBaseInfo
    {
        string className = type.Name;
        Dictionary<string, DMemberInfo> result;
        // Built only on the first call for a type, using that call's table. Later tables for the
        // same type reuse the same map.
        if (!cacheTypeFields.TryGetValue(type, out result))
        {
            cacheTypeFields[type] = result = new Dictionary<string, DMemberInfo>();
            // 实例字段
            FieldInfo[] fieldInfos = type.GetFields(BindingFlags.Default | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < fieldInfos.Length; i++)
            {
                FieldInfo fieldInfo = fieldInfos[i];
                // 不可修改 不加载
                if (fieldInfo.IsInitOnly)
                {
                    continue;
                }
                DoFindInTable<T>(className, tableData, fieldInfo, ref result);
            }
            // 实例属性
            PropertyInfo[] propertyInfos = type.GetProperties(BindingFlags.Default | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < propertyInfos.Length; i++)
            {
                var propertyInfo = propertyInfos[i];
                // 不可写 不加载
                if (!propertyInfo.CanWrite)
                {
                    continue;
                }
                DoFindInTable<T>(className, tableData, propertyInfo, ref result);
            }
        }
        return result;
    }
    /// <summary>
    /// 匹配配置属性或者字段
    /// </summary>
    /// <param name="className"></param>
    /// <param name="tableData"></param>
    /// <param name="member"></param>
    /// <param name="fieldInfos"></param>
    private static void DoFindInTable<T>(string className, TableData tableData, MemberInfo member, ref Dictionary<string, DMemberInfo> fieldInfos) where T : DBaseInfo
    {
        bool hasDifName = false;
        string columnName = member.Name;
        string sp = string.Empty;
        var tableColumns = member.GetCustomAttributes(typeof(TableColumn), true);
        if (tableColumns.Length > 1)
        {
            D.LogWarning("[请检查]不推荐一个字段配置多个TableColumn~ {0} {1}", className, columnName);
        }

        // With several TableColumn attributes, the last non-empty Name and Sp win.
        for (int j = 0; j < tableColumns.Length; j++)
        {
            TableColumn tableColumn = tableColumns[j] as TableColumn;
            if (tableColumn != null)
            {
                if (!string.IsNullOrEmpty(tableColumn.Name))
                {
                    columnName = tableColumn.Name;
                    hasDifName = true;
                }
                if (!string.IsNullOrEmpty(tableColumn.Sp))
                {
                    sp = tableColumn.Sp;
                }
            }
        }
        // Names starting with '_', such as the cache fields _personRandoms and _specailAnim, never
        // map to a column.
        if (columnName.StartsWith("_"))
            return;

        // 确认该类型在表中是否存在该列
        if (!columnName.Contains(",") && !tableData.HasColumn(columnName))
        {
            // A member without an explicit Name or Sp whose column is absent is dropped silently.
            // Only members that declared a column name or separator log an error. Comma-joined
            // names skip this check.
            if (hasDifName || !string.IsNullOrEmpty(sp))
            {
                D.LogError("配置表 {0} 对应配置文件中, 找不到列 {1}, 检查单词是否拼写有误", className, columnName);
            }
            return;
        }
        // The first member found for a column keeps it, unless a later member names that column
        // explicitly, in which case it replaces the earlier one.
        if (!fieldInfos.ContainsKey(columnName) || hasDifName)
        {
            fieldInfos[columnName] = new DMemberInfo()
            {
                ColumnName = columnName,
                Field = member as FieldInfo,
                Prope = member as PropertyInfo,
                Sp = sp
            };
        }
    }

    /// <summary>
    /// 显示错误信息,仅用于调试
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="row"></param>
    /// <param name="errMsg"></param>
    /// <param name="columnName"></param>
    /// <param name="columnValue"></param>
    private static void ShowErrMsg(string tableName, int row, string errMsg, string columnName, string columnValue)
    {
        // An empty message means the conversion succeeded, so nothing is reported.
        if (!string.IsNullOrEmpty(errMsg))
        {
            // In the editor, each problem is logged with table, row, column, cell text and
            // message.
            if (Application.isEditor)
            {
                string msg = string.Format(
                    "配置表有误, 表: {0}, 行: {1}, \"{2}\"=\"{3}\", {4}",
                    tableName, row, columnName, columnValue, errMsg);
                D.LogError(msg);
            }
            else
            {
                // 生产环境环境对表格宽容
                string no = "[#6]加[-][#12] (Zhao) [-][#6]班[-][#12] (Wu) [-][#6]改[-][#12] (Wu) [-][#6]表[-]";
                string msg = ColorPresets.FormatColor(
                    "您的表配置有误, 请留下来 {0}\n表名: [#7]{1}[-]\n行: {2}, \"[#7]{3}[-]\"=\"[#7]{4}[-]\"\n[#6]( {5} )[-]",
                    no,
                    tableName, row, columnName, columnValue, errMsg);
                msg = ColorPresets.FormatColor("[#12][策划请注意][-]");

                SceneGame gameScene = global::Singleton<SceneManager>.Instance.CurrentScene as SceneGame;
            }
        }
    }

}

// 字段或者属性
class DMemberInfo
{
    public string ColumnName;
    public FieldInfo Field;
    public PropertyInfo Prope;
    private string sp;
    public string Sp
    {
        // An empty separator reads as '|', the same separator that multi-column values are joined
        // with.
        get { return string.IsNullOrEmpty(this.sp) ? "|" : this.sp; }
        set { this.sp = value; }
    }

    public Type MemberType
    {
        get
        {
            // The field is checked before the property. With neither set, an error is logged and
            // null is returned.
            if (Field != null)
                return Field.FieldType;
            if (Prope != null)
                return Prope.PropertyType;

            D.LogError("Not Find FieldInfo or PropertyInfo {0}", ColumnName);
            return null;
        }
    }

    public void SetValue(object obj, object value)
    {
        // The field is preferred over the property, and when neither is set the call does nothing.
        if (Field != null)
            Field.SetValue(obj, value);
        else if (Prope != null)
            Prope.SetValue(obj, value, null);

    }
}
