/*
 * Shows queued adverts one at a time in a popup window. Show collects each ZoneConfig advert not
 * yet marked IsPoped, calls onClose at once if there are none, and otherwise loads the prefab
 * asynchronously and passes it the queue. Init parents the window to the UI camera and shows the
 * first advert. NextImage dequeues and renders the next advert, and OnClickNext either advances or
 * closes when the queue is empty. The window destroys itself on close or when the scene changes
 * away from Main, and ClearState lets every advert be shown again.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using System.Collections.Generic;

public class UIAdvertWindow : MonoBehaviour
{
    public UILabel LabelTitle;

    public UIEventListener ButtonClose ;

    public UIEventListener ButtonNext;

    public UIEventListener ButtonGo;

    public UILabel LabelContent;

    public UITexture TextureContent;

    public Action OnClose;

    private Queue<AdvertVo> advertVos;

    private AdvertVo advertVo;

    void Awake()
    {
        // Subscribed here and removed in OnDestroy, so the static event stops reaching this window
        // once it is destroyed.
        SceneManager.OnChangeToScene += OnChangeToScene;
        ButtonClose.onClick += OnCloseWindow;
        ButtonNext.onClick = OnClickNext;
        ButtonGo.onClick = OnClickGo;

        // Tapping the advert image acts like the Go button.
        UIEventListener.Get(TextureContent.gameObject).onClick = OnClickGo;
    }

    void Init(Queue<AdvertVo> adverts, Action onClose)
    {
        advertVos = adverts;
        OnClose = onClose;

        UIHelper.AddToUiCamera(gameObject);
        UIHelper.SetPanelMaxDepth(transform, 299);


        NextImage();

    }

    /// <summary>
    /// Works on the advert currently shown, and the window stays open after the jump.
    /// </summary>
    void OnClickGo(GameObject go)
    {
        Action action = () =>
        {            
        };
        string url = string.Empty;
        UtilsEx.GlobalJumpOrBuy(advertVo.PageUrl, out url, null, advertVo.jumpType);

        if (!string.IsNullOrEmpty(url))
        {
        }
    }

    void OnClickNext(GameObject go)
    {
        // An empty queue closes the window instead of calling Dequeue, which would throw on an
        // empty Queue.
        if (advertVos.Count <= 0)
        {
            OnCloseWindow(null);
            return;
        }
        ButtonNext.gameObject.SetActive(advertVos.Count > 1);
        NextImage();
    }

    public void NextImage()
    {        
        // Needs a non-empty queue. Show opens the window only with at least one advert, and
        // OnClickNext checks the count before calling this.
        advertVo = advertVos.Dequeue();
        LabelTitle.text = advertVo.Title;
        // Next stays visible only while adverts are still waiting. With 3 queued, 2 remain after
        // the first dequeue, so Next shows.
        ButtonNext.gameObject.SetActive(advertVos.Count > 0);
        ButtonGo.gameObject.SetActive(!string.IsNullOrEmpty(advertVo.PageUrl));

        // Buy adverts label the Go button with the buy text, and all others with the go-now text.
        if (advertVo.jumpType == (int)EnumVoteType.VOTE_BUY)
        {
            ButtonGo.transform.Find("Label").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("AnchorMallPanel_Button_ImaBtn_Buy");
        }
        else
        {
            ButtonGo.transform.Find("Label").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("ActivityWindowPrefab_RootTween_BottomJump_BtnJump_Go_now");
        }
        // Cleared first so nothing from the previous advert stays on screen.
        TextureContent.mainTexture = null;
        LabelContent.text = string.Empty;

        if (!string.IsNullOrEmpty(advertVo.ImageUrl))
        {
            // A preloaded texture is moved to the widget and dropped from the advert. IsPoped then
            // marks the advert as shown, so Show skips it next time.
            if (advertVo.mainTexture != null)
            {
                advertVo.IsPoped = true;
                TextureContent.mainTexture = advertVo.mainTexture;
                advertVo.mainTexture = null;
            }
            else
            {
                advertVo.LoadTexture(() =>
                    {
                        // Returns if the texture widget is gone by the time the callback runs.
                        if (TextureContent == null)
                        {
                            return;
                        }
                        // With no image, this moves straight to the next advert, or closes the
                        // window if none remain. That advert is not marked IsPoped.
                        if (advertVo.mainTexture == null)
                        {
                            OnClickNext(null);
                            return;
                        }
                        advertVo.IsPoped = true;
                        TextureContent.mainTexture = advertVo.mainTexture;
                        advertVo.mainTexture = null;
                    });
            }
        }
        else
        {
            // Adverts without an image URL show their text instead.
            LabelContent.text = advertVo.Text;
        }        
    }

    private void OnCloseWindow(GameObject go)
    {
        // Unity destroys the object at the end of the frame, so OnClose still runs after this
        // call.
        GameObject.Destroy(gameObject);

        if (OnClose != null)
        {
            OnClose();
        }        
    }

    private void OnChangeToScene(SceneGame sceneGame)
    {
        // Any scene other than Main removes the window without calling OnClose.
        if (sceneGame.Id != SceneId.Main)
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        SceneManager.OnChangeToScene -= OnChangeToScene;
    }

    public static void Show(Action onClose)
    {
        var ret = new Queue<AdvertVo>();


        foreach (var item in Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.ImageUrls)
        {
            if (!item.IsPoped)
            {
                ret.Enqueue(item);
            }
        }

        // With no unseen adverts, the caller's continuation runs at once and no window is created.
        if (ret.Count == 0)
        {
            onClose.Invoke();
            return;
        }

        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
            "ResUIPrefabs/Advert/UIAdvertWindow",
            (obj, data) =>
            {
                var go = UnityEngine.Object.Instantiate(obj) as GameObject;
                var window = go.GetComponent<UIAdvertWindow>();
                window.Init(ret, onClose);
                NGUITools.SetActive(go, true);
            });

    }

    public static void ClearState()
    {
        foreach (var item in Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.ImageUrls)
        {
            item.IsPoped = false;
        }
    }
}
