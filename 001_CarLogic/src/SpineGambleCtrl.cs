/*
 * Plays a Spine intro for the chosen currency, then uses timers to reveal the prize items. After
 * that it either hands new cars to the car showcase scene or shows a toast listing resolved
 * prizes. PlayAnimation sets the currency and prizes and restarts the object so OnEnable replays
 * the intro. The car path hides the gamble window and this camera until OnShowCarEndCallback
 * restores them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpineGambleCtrl : UIBehaviour
{
    private SkeletonAnimation _animation;

    private List<GamblePrizeData> _listPrize;

    private Camera _camera;

    private GambleCurrencyType _currencyType = GambleCurrencyType.NOSET;

    /// <summary>
    /// The first enable only caches the skeleton and returns without playing; Start plays the intro
    /// then. Later enables play it at once, provided the Spine state exists.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        if (_animation == null)
        {
            _animation = GetTransformByNodePath("Largecar_SA").GetComponent<SkeletonAnimation>();
            return;
        } 
        if (_animation.state == null)
        {
            return;
        }

        SetAnimation();
    }

    public override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// NOSET, or any value other than DIAMOND or GOLD, sets no track.
    /// </summary>
    private void SetAnimation()
    {
        ///绑定货币开场白
        if (_currencyType == GambleCurrencyType.DIAMOND)
        {
            _animation.state.SetAnimation(0, "diamonds", false);
        }
        else if (_currencyType == GambleCurrencyType.GOLD)
        {
            _animation.state.SetAnimation(0, "gold", false);
        }
    }

    private void Start()
    {
        if (_animation == null)
        {
            _animation = GetTransformByNodePath("Largecar_SA").GetComponent<SkeletonAnimation>();
        }
        _camera = GetTransformByNodePath("Camera").GetComponent<Camera>();
        SetAnimation();
    }

    ///播放开场白
    public void PlayAnimation(GambleCurrencyType currencyType, List<GamblePrizeData> prizes)
    {
        // Turning the object off and on re-runs OnEnable, which replays the intro with the new
        // currency.
        gameObject.SetActive(false);
        _currencyType = currencyType;
        gameObject.SetActive(true);
        _listPrize = prizes;
        // Invoke finds these methods by name, so renaming them silently stops them. Prizes appear
        // at 3 seconds, cars at 4.
        Invoke("FuncShowPrizes", 3);
        Invoke("FuncShowCars", 4);
    }

    private void FuncShowPrizes()
    {
        UIGambleWindow.Current.GobjGamblePrizes.GetComponent<UIGamblePrizes>().ShowPrizeItems();
    }

    private void FuncShowCars()
    {
        int[] carIdArray = GambleDefine.GetCarIds(_listPrize);
        int[] leftTimeArray = GambleDefine.GetLeftTime(_listPrize);

        // When the prizes contain cars they are shown first, and the duplicate toast waits for
        // OnShowCarEndCallback instead.
        if(carIdArray != null && leftTimeArray != null)
        {
            if(carIdArray.Length >0 && leftTimeArray.Length > 0)
            {
                _camera.enabled = false;
                UIGambleWindow.Current.Visable = false;
                // The return skips ShowResolveTip here; OnShowCarEndCallback runs it once the
                // showcase ends.
                SceneShowNewCar.ShowNewCarMessage(new List<int>(carIdArray), new List<int>(leftTimeArray), OnShowCarEndCallback);
                return;
            }
        }
        
        ShowResolveTip();
    }

    public void OnShowCarEndCallback()
    {
        // Detaches from onFinishShowNewCar so a later showcase does not call this again.
        SceneShowNewCar.onFinishShowNewCar -= OnShowCarEndCallback;
        _camera.enabled = true;
        UIGambleWindow.Current.Visable = true;
        UIGambleWindow.Current.GobjGamblePrizes.GetComponent<UIGamblePrizes>().GobjRootButtons.SetActive(true);

        Singleton<TipManager>.Instance.Display(FocusId.DiamondGambleFocus, 4);
        ShowResolveTip();
    }

    private void ShowResolveTip()
    {
        if (_listPrize == null || _listPrize.Count == 0)
        {
            return;
        }
        string strResolve = string.Empty;
        for (int i = 0; i < _listPrize.Count; i++)
        {
            //分解
            int isResolve = _listPrize[i].isResolve;
            if (isResolve > 0)
            {
                int orginId = _listPrize[i].orginId;
                MallItemVo origin = ShopDataManager.GetInstance().GetItemInfoByTemplateId(orginId);
                MallItemVo resolveObj = ShopDataManager.GetInstance().GetItemInfoByTemplateId(_listPrize[i].TemplateID);
                // Each resolved prize adds the origin name, the resolve text, the result name,
                // "x", the count and ";". Two resolved prizes with counts 2 and 1 end in
                // "...x2;...x1;", and the trailing ";" is cut before the toast.
                strResolve += origin.Template_itemName + Singleton<UIText>.Instance.GetTextValue("Roulette_Resolve") + resolveObj.Template_itemName + "x" + _listPrize[i].Count.ToString() + ";";
            }
        }
        if (!string.IsNullOrEmpty(strResolve))
        {
            strResolve = strResolve.Substring(0, strResolve.Length - 1);
            Toast.MakeText(strResolve, 2.0f, ToastMark.correct);
        }
    }
}
