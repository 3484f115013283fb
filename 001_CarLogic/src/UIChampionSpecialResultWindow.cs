/// <summary>
/// Shows the special rewards of the last championship game when opened.
/// </summary>
public class UIChampionSpecialResultWindow : UIWindow
{
    protected UIItemList itemList;

    public override void Init()
    {
        itemList = GetComponentInChildren<UIItemList>();
    }

    public override void SetVisable(bool val)
    {
        base.SetVisable(val);
        if (val)
        {
            itemList.Set(ChampionShipData.Data.gameOverSpecialRewards.ToArray());
        }
    }
}
