/// <summary>
/// Static coin and diamond cost constants for the one and ten options.
/// </summary>
public class GambleDefineData
{
    public static int CoinOne = 500;
    public static int CoinTen = 4500;
    public static int DiamondOne = 10;
    public static int DiamondTen = 90;
}
