/*
 * A batch-buy dialog for one debris shop item. LoadPrefab loads and instantiates the prefab
 * asynchronously, hooks scene changes so the dialog closes when the scene switches, and calls Show
 * with a step of 10 and an upper bound taken from the item's limit or 999. The player moves the
 * count between 1 and that bound, and the total is recomputed on each change. Confirming passes
 * item id, count and total to the callback before the dialog destroys itself.
 */
using System;
using UnityEngine;

public class MsgBoxBuyBatch : MonoBehaviour
{
    public TextureTemplateViewCtrl TextureIcon;
    public UILabel LabelType;
    public UILabel LabelItemName;
    public UILabel LabelAmount;
    public UILabel LabelCount;
    public Transform RootTween;
    public TextureTemplateViewCtrl ttvc;
    private int _price;
    private int _count;
    private int _countMini;
    private int _countMax;
    private DebrisShopItem _shopItem;
    private int _numChange;
    private Action<int,int,int> _onClickConfirm = (int id, int count, int realPrice) => { };
    /// <summary>
    /// Total cost is recomputed on every read, so the labels always show the count times the
    /// discounted unit price.
    /// </summary>
    private int Amount
    {
        get
        {
            return _price * _count;
        }
    }

    public void Show(DebrisShopItem shopItem,int numChange, int max, Action<int, int,int> OnClickConfirm)
    {
        TextureIcon.SetTextureById(shopItem.templateId, true);
        LabelType.text = shopItem.count > 1 ? "x" + shopItem.count : string.Empty;
        var itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(shopItem.templateId);
        if (itemInfo!=null)
        {
            LabelItemName.text = itemInfo.m_itemName;
        }

        var balance = FLUtils.GetItemCount(shopItem.currencyType);
        // Discount is a percentage rounded up: currency 15 at discount 80 gives 12. A result of 0
        // leaves the count capped only by max.
        _price = Mathf.CeilToInt(shopItem.currency * shopItem.discount / 100.0f);
        // countCanMax is how many the balance affords: a balance of 100 at price 12 gives 8. If
        // the balance is below one unit, it is raised to 1 below, so one item can still be chosen.
        var countCanMax = _price > 0 ? balance / _price : int.MaxValue;

        max = max <= 0 ? 1 : max;
        countCanMax = countCanMax<=0?1:countCanMax;

        const int countMini = 1;
        LabelCount.text = countMini.ToString();
        _count = countMini;
        _countMini = countMini;
        // The upper bound is the smaller of the caller's max and what the balance affords; with
        // max 999 and 8 affordable, it is 8.
        _countMax = max < countCanMax ? max : countCanMax;
        _numChange = numChange;
        ttvc.SetTextureById(shopItem.currencyType, true);
        LabelAmount.text = Amount.ToString();
        // A null callback keeps the no-op default, so OnClickConfirm never invokes null.
        _onClickConfirm = OnClickConfirm ?? _onClickConfirm;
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

    /// <summary>
    /// Steps by _numChange and clamps to the bounds: count 1, step 10 and bound 8 give 8, and
    /// subtracting 10 from 8 gives 1.
    /// </summary>
    void Calculate(bool isAdd)
    {
        if (isAdd)
        {
            var tmp = _count + _numChange; 
            _count = Mathf.Min(_countMax, tmp);
        }
        else
        {
            var tmp = _count - _numChange;
            _count = Mathf.Max(_countMini, tmp);
        }
        LabelCount.text = _count.ToString();
        LabelAmount.text = Amount.ToString();
    }

    void CalculateOne(bool isAdd)
    {
        if (isAdd)
        {
            var tmp = _count + 1;
            _count = Mathf.Min(_countMax, tmp);
        }
        else
        {
            var tmp = _count - 1;
            _count = Mathf.Max(_countMini, tmp);
        }
        LabelCount.text = _count.ToString();
        LabelAmount.text = Amount.ToString();
    }

    public void OnClickConfirm()
    {
        _onClickConfirm(_shopItem.ItemId, _count,Amount);
        OnClickClose();
    }

    public void OnClickClose()
    {
        Destroy(gameObject);
    }

    private static string strPath = "ResUIPrefabs/ShopScene/MsgBoxBuyBatch";
    public static void LoadPrefab(DebrisShopItem shopItem,Transform parent = null,Action<int,int,int> okCallBack=null)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(strPath, (bg, extra) =>
        {
            var go = Instantiate(bg);
            var ng = go.transform.GetComponent<MsgBoxBuyBatch>();
            if (ng)
            {
                // Removing before adding leaves a single subscription; OnDestroy removes it again
                // so a destroyed dialog is not called.
                SceneManager.OnChange -= ng.RemoveShowed;
                SceneManager.OnChange += ng.RemoveShowed;
                if (shopItem.limit>0)
                {
                    ng.Show(shopItem,10,FLUtils.GetLimit(shopItem), okCallBack);
                }else
                {
                    ng.Show(shopItem, 10, 999, okCallBack);
                }
            }
            if (parent != null)
            {
                // Setting transform.parent keeps the world transform, so the local scale is reset
                // to one afterwards.
                go.transform.parent = parent;
            }
            go.transform.localScale = Vector3.one;
        });
    }

    public void RemoveShowed(SceneGame pre, SceneGame next)
    {
        OnClickClose();
    }

    public void OnDestroy()
    {
        SceneManager.OnChange -= RemoveShowed;
    }
}
