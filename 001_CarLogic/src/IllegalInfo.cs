/*
 * Turns a loaded table into IllegalInfo objects, one per row, copying only the "word" column; an
 * empty table yields an empty list.
 */
using System.Collections.Generic;

[TableFile]
public class IllegalInfo : DBaseInfo
{
    public string word;
    
    /// 创建并把表中内容依次装入到IllegalInfo中
    public List<IllegalInfo> ParseDataInfo(TableData tableData)
    {
        List<IllegalInfo> list = new List<IllegalInfo>();
        for (int i = 0; i < tableData.RowCount; i++)
        {
            IllegalInfo illegalInfo = new IllegalInfo();
            illegalInfo.word = tableData.GetValue(i, "word");
            list.Add(illegalInfo);
        }
        return list;
    }
}
