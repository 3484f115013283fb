/*
 * Shows equipped car logos in fixed slots and opens a logo selection view when a slot is clicked.
 * UpdateAll stores the id list and redraws each slot. OnItemClick loads the selection prefab on
 * first use, afterwards only re-activates it, and passes the clicked slot index to
 * OnLogoSelectViewOpen. In the Cops scene, OnEnable asks the server for the claimable reward list
 * behind a loading spinner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CarLogic;

public class CarLogoViewCtrl : MonoBehaviour
{
    private const string PrefabPath = "ResUIPrefabs/Cops/CarLogoSelectView";
    
    public UIWrapTable wrapTable;
    public List<GameObject> carLogo = new List<GameObject>();
    public GameObject gObjCarLogoSelectView;
    public Transform anchorCarLogoSelectView;
    public Camera3DAnchor cameraAnchor;
    /// <summary>
    /// Invoked with the slot index after the selection view is shown. OnDisable clears it, so
    /// listeners must subscribe again after the view is re-enabled.
    /// </summary>
    public Action<int> OnLogoSelectViewOpen;

    /// <summary>
    /// When false, slot clicks are ignored.
    /// </summary>
    private bool isSelf = true;
    private List<int> carLogoList = new List<int>();
    private CarLogoSelectViewCtrl carLogoSelectViewCtrl;
    /// <summary>
    /// Set while the prefab loads, so repeated clicks do not start a second load.
    /// </summary>
    private bool isLoadingSelectView = false;

    #region 界面显示

    private void OnEnable()
    {
        if (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id == SceneId.Cops)
        {
            Action toggleCarLogoItemListAction = () =>
            {
                Loading.DismissSimple();
                D.Log("请求车标可领取奖励列表返回");
            };
            Singleton<CopsViewModel>.Instance.callbackResponseCarLogoRewarResult -= toggleCarLogoItemListAction;
            Singleton<CopsViewModel>.Instance.callbackResponseCarLogoRewarResult += toggleCarLogoItemListAction;

            // The request is sent first. The callback above dismisses the spinner when the reply
            // arrives; otherwise, after 8 seconds, the timeout dismisses it and shows the
            // localized network-failure toast.
            CopsSender.RequestCarLogoReward();

            //转菊花
            Loading.ShowSimple(8f, false, () =>
            {
                Loading.DismissSimple();
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
            });
        }
        
    }

    void Awake()
    {
        
    }

    //刷新车标
    public void UpdateAll(List<int> logoList, bool _isSelf = true)
    {
        isSelf = _isSelf;
        carLogoList = logoList;
        UpdateCarLogo();
    }

    void UpdateCarLogo()
    {
        // A null list leaves the slots as they were last drawn.
        if (carLogoList == null)
        {
            return;
        }
        for (int i = 0; i < carLogo.Count; i++)
        {
            // carLogoList needs at least one id per slot in carLogo. Id 0 marks an empty slot and
            // skips the config lookup, so the icon is hidden.
            int logoId = carLogoList[i];            
            Transform tran = carLogo[i].transform;
            CarLogoItemInfo logoInfo = null;
            if (logoId != 0)
            {
                logoInfo = Singleton<CarLogoConfig>.Instance.GetItemById(logoId);
            }
            UISprite logoQualitySprite = tran.Find("Sprite").GetComponent<UISprite>();            
            logoQualitySprite.spriteName = Singleton<CopsViewModel>.Instance.GetSpriteNameOfCarLogoInfo(logoInfo);
            TextureTemplateViewCtrl logoItemIcon = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
            if (logoInfo == null)
            {
                logoItemIcon.gameObject.SetActive(false);
            }
            else
            {
                int iconId = logoInfo.iconId;
               
                logoItemIcon.SetTextureById(iconId, true);
                logoItemIcon.gameObject.SetActive(true);
            }

            UISprite spriteLogoIcon = tran.Find("SpriteIcon").GetComponent<UISprite>();
            // The level icon appears only for non-achievement logos.
            if (logoInfo == null)
            {
                spriteLogoIcon.gameObject.SetActive(false);
            }
            else if (logoInfo.logoLevel == CarLogoLevel.Achievement)
            {
                spriteLogoIcon.gameObject.SetActive(false);
            }
            else
            {
                string spriteLogoIconName = Singleton<CopsViewModel>.Instance.GetSpriteNameOfCarLogoIcon(logoInfo);
                spriteLogoIcon.spriteName = spriteLogoIconName;
                spriteLogoIcon.gameObject.SetActive(true);
            }
        }
    }

    void OnItemChange(int index, Transform tran)
    {
        if (carLogoList == null)
        {
            return;
        }
        // Unlike UpdateCarLogo, id 0 is still looked up here; the icon hides only if the config
        // returns null.
        int logoId = carLogoList[index];
        CarLogoItemInfo logoInfo = null;
        logoInfo = Singleton<CarLogoConfig>.Instance.GetItemById(logoId);
        UISprite logoQualitySprite = tran.Find("Sprite").GetComponent<UISprite>();
        logoQualitySprite.spriteName = Singleton<CopsViewModel>.Instance.GetSpriteNameOfCarLogoInfo(logoInfo);       
        TextureTemplateViewCtrl logoItemIcon = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
        if (logoInfo == null)
        {
            logoItemIcon.gameObject.SetActive(false);
        }
        else
        {
            int iconId = logoInfo.iconId;
            
            logoItemIcon.SetTextureById(iconId, true);
            logoItemIcon.gameObject.SetActive(true);
        }
    }

    public void OnItemClick(Transform tran)
    {
        if (!isSelf)
        {
            return;
        }
        // Slot objects must be named with their integer index, or Int32.Parse throws.
        int index = Int32.Parse(tran.name);
        D.Log("==== index = " + index);
        
        if (gObjCarLogoSelectView == null)
        {
            if (isLoadingSelectView)
            {
                return;
            }
            isLoadingSelectView = true;
            // After loading, the select view is initialised with this controller and cached, so
            // later clicks take the else branch.
            UtilsEx.LoadPrefabAsyn(PrefabPath, null, transform =>
            {
                isLoadingSelectView = false;
                transform.GetComponent<CarLogoSelectViewCtrl>().OnInit(this.gameObject.GetComponent<CarLogoViewCtrl>());
                carLogoSelectViewCtrl = transform.GetComponent<CarLogoSelectViewCtrl>();
                gObjCarLogoSelectView = transform.gameObject;
                if (OnLogoSelectViewOpen != null)
                {
                    OnLogoSelectViewOpen(index);
                }
            });
        }
        else
        {
            gObjCarLogoSelectView.gameObject.SetActive(true);
            if (OnLogoSelectViewOpen != null)
            {
                OnLogoSelectViewOpen(index);
            }
        }
    }

    private void OnDisable()
    {
        if (carLogoSelectViewCtrl != null)
        {
            carLogoSelectViewCtrl.OnRelease();
            OnLogoSelectViewOpen = null;
        }
    }
    #endregion
}
