/*
 * A quantity dialog for buying a guild shop item in bulk. Show sets the icon and labels, works out
 * the unit price from the item's worth, its own discount and the guild-wide discount, and starts
 * the count at 1, which is also the minimum. It also stores the maximum, the larger step and the
 * confirm callback. The buttons change the count by 1 or by the step, clamped to the bounds, or
 * jump to either bound, refreshing the count and total labels each time. OnClickConfirm passes the
 * item id, the count, the total and a closure that hides the dialog.
 */
using UnityEngine;

public class UIGuildBatchBuy :MonoBehaviour
{
    #region Scene structure
    public TextureTemplateViewCtrl TextureIcon;
    public UILabel LabelType;
    public UILabel LabelItemName;
    public UILabel LabelAmount;
    public UILabel LabelCount;
    public Transform RootTween;
    #endregion

    #region Temporary

    private int _price;
    private int _count;
    private int _countMini;
    private int _countMax;

    private GuildShop.Item _shopItem;
    #endregion

    /// <summary>
    /// Starts as a no-op delegate so the field is never null.
    /// </summary>
    private System.Action<int, int, int, System.Action> _onClickConfirm = (id, count, realPrice, onBuyFinish) => { };
    /// <summary>
    /// Total cost is the unit price times the count: a price of 120 and a count of 3 give 360.
    /// </summary>
    private int Amount
    {
        get
        {
            return _price * _count;
        }
    }

    private int _numChange;

    #region Interface
    public void Show(int discountAll, GuildShop.Item shopItem,  int numChange, int max,  System.Action<int, int, int, System.Action> OnClickConfirm)
    {
        this.gameObject.SetActive(true);

        TextureIcon.SetTextureById(shopItem.TemplateId);
        // The "x" prefix appears only for bundles of more than one.
        LabelType.text = shopItem.Count > 1 ? "x" + shopItem.Count : string.Empty;
        LabelItemName.text = shopItem.Name;

        int count = 1;
        LabelCount.text = count.ToString();
        _price = GuildDefine.GetShopRealPrice(shopItem.Worth,shopItem.Discount,discountAll);
        _count = count;
        _countMini = count;
        _countMax = max;
        _numChange = numChange;
        LabelAmount.text = Amount.ToString();
        _onClickConfirm = OnClickConfirm;
        _shopItem = shopItem;
    }

    public void OnClickMin()
    {
        _count = _countMini;
        LabelAmount.text = Amount.ToString();
        LabelCount.text = _count.ToString();
    }

    public void OnClickSub()
    {
        Calculate(false);
    }

    public void OnClickSubOne()
    {
        CalculateOne(false);
    }

    public void OnClickAddOne()
    {
        CalculateOne(true);
    }

    public void OnClickAdd()
    {
        Calculate(true); 
    }

    public void OnClickMax()
    {
        _count = _countMax;
        LabelAmount.text = Amount.ToString();
        LabelCount.text = _count.ToString();
    }

    void Calculate(bool isAdd)
    {
        if (isAdd)
        {
            // Adding steps up to the max: with a count of 1, a step of 10 and a max of 25, presses
            // give 11, 21, then 25.
            int newCount = _count + _numChange;
            _count = Mathf.Min(_countMax, newCount);
        }
        else
        {
            int newCount = _count - _numChange;
            // Subtracting stops at the minimum of 1 set in Show.
            _count = Mathf.Max(_countMini, newCount);
        }
        LabelCount.text = _count.ToString();
        LabelAmount.text = Amount.ToString();
    }

    void  CalculateOne(bool isAdd)
    {
        if (isAdd)
        {
            int newCount = _count +1 ;
            _count = Mathf.Min(_countMax, newCount);
        }
        else
        {
            int newCount = _count -1;
            _count = Mathf.Max(_countMini, newCount);
        }
        LabelCount.text = _count.ToString();
        LabelAmount.text = Amount.ToString();
    }

    public void OnClickConfirm()
    {
        // The dialog stays open until the receiver invokes the finish action. OnClickClose hides
        // it without buying.
        _onClickConfirm(_shopItem.ItemId, _count, Amount, new System.Action(() =>
        {
            this.gameObject.SetActive(false);
        }));
    }

    public void OnClickClose()
    {
        this.gameObject.SetActive(false);
    }
    #endregion
}
