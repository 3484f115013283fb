/// <summary>
/// EncryptionTool.FileCompare的一处不同
/// </summary>
public class CompareData
{
    public int index;
    public byte FileAbyte;
    public byte FileBbyte;
}
