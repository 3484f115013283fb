public class EmDefine
{
    // PlayerData.Sex: 1 male, 2 female (as SexType)
    public enum PlayerSex
    {
        MALE = 1,
        FEMALE = 2,
    }

    // slot count of the default clothes arrays in PlayerData
    public enum ClothesConfigIndex
    {
        COLOR_TOTAL_CNT = 21,
    }
}
