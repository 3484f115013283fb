/// <summary>
/// Shadow save results: None 0, Success 1, FileCorrupted 2.
/// </summary>
public enum ShadowSaveErrorCode
{
    None = 0,
    Success = 1,
    FileCorrupted = 2,
    //本地影子文件已损坏或丢失！
}
