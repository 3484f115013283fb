/// <summary>
/// One gift won in a draw, filled entry by entry from the draw packet; isShowEffect defaults to
/// true.
/// </summary>
public class RouletteGift
{
    public int itemId;
    public int giftCount;
    public int giftTime;
    public int nSpecials;
    public bool isShowEffect = true;
}
