/*
    配置类型
 */
//历史数据
public enum ConfigType
{
    /// <summary>
    /// Implicit values 0 to 2.
    /// </summary>
    ConfigJson=0,
    ConfigXml,
    ConfigCsv,    
}
