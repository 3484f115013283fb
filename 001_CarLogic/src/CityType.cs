/// <summary>
/// Int-backed city list, from Beijing at 0 to ZhongShan at 4.
/// </summary>
public enum CityType : int
{
    Beijing=0,
    ShangHai,
    GuangZhou,
    ZhuHai,
    ZhongShan,
}
