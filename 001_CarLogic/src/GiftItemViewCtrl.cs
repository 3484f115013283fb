/*
 * Shows one gift item: a count or duration label, an icon texture and a description panel that is
 * visible while the item is pressed. InitAllUI stores the template id, count and day, fills the
 * count label, and calls InitDes. InitDes reads the template info, fills the panel labels and
 * starts an asynchronous icon load. When the load finishes, the icon is assigned through
 * TextureBuffer, whose setter first shows a loading texture. It then uses the given texture, or
 * looks up a static cache of icons keyed by template id and loads and caches one on a miss.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftItemViewCtrl : MonoBehaviour
{
    public GameObject _gObjItemDes;
    public UIScrollView _scrollView = null;
    public bool _isPassScrollToParent;

    public UILabel ItemName;
    public UILabel ItemDesc;
    public UILabel ItemCount;
    public Texture loadingTexture;
    /// <summary>
    /// Alias of TextureBuffer, so assigning it runs the full setter logic below.
    /// </summary>
    public Texture TemplateIcon
    {
        get { return TextureBuffer; }
        set { TextureBuffer = value; }
    }
    public UITexture ItemTexture;
    public bool ItemTextureMakePixelPerfect;

    public UISprite ItemComponetBackground;
    public UISprite ItemClassBackground;

    /// <summary>
    /// Set by InitDes. TextureBuffer's cache-miss path needs it and only logs an error while it is
    /// null.
    /// </summary>
    ItemTemplateInfo info;

    private int _TemplateId;
    public int TemplateId
    {
        get
        {
            return _TemplateId;
        }
        set
        {
            if (_TemplateId == value)
            {
                return;
            }
            _TemplateId = value;
        }
    }
    private int _TemplateCount;
    public int TemplateCount
    {
        get { return _TemplateCount; }
        set { _TemplateCount = value; }
    }
    private int _TemplateDay;
    public int TemplateDay
    {
        get { return _TemplateDay; }
        set { _TemplateDay = value; }
    }

    public Texture TextureBuffer
    {
        get
        {
            if (ItemTexture == null)
            {
                return null;
            }
            return ItemTexture.mainTexture;
        }
        set
        {
            if (ItemTexture != null)
            {
                // The shader and the loading placeholder are applied before a texture is chosen,
                // so the placeholder stays visible until an asynchronous load completes.
                ItemTexture.shader = Shader.Find("Unlit/Transparent Colored");
            }

            if (ItemTexture != null)
            {
                ItemTexture.mainTexture = loadingTexture;
            }
            if (value != null)
            {
                _TextureBuffer(value);
            }
            else
            {
                if (ItemTextures.ContainsKey(TemplateId))
                {
                    _TextureBuffer(ItemTextures[TemplateId].BaseLoadObject as Texture);
                }
                else
                {
                    if (info == null)
                    {
                        D.LogError("还未设置Template就想生成Icon喔!");
                        return;
                    }
                    string path = Utils.GetIconPath(info.m_pic);
                    string name = info.m_pic;
                    // The callback casts extra to int to learn which template id was loaded, which
                    // may differ from TemplateId by the time it runs.
                    Singleton<ResourcesManager>.Instance.CreatBase(path, name, (bg, extra) =>
                        {
                            // If this view was destroyed before the load finished, the loaded
                            // object is released rather than cached.
                            if (this == null || gameObject == null)
                            {
                                bg.OnDestory(0f);
                                return;
                            }
                            int current = (int)extra;
                            // Only the first load for an id is kept. A later load for the same id
                            // is destroyed, so the dictionary holds one object per id.
                            if (!ItemTextures.ContainsKey(current))
                            {
                                ItemTextures.Add(current, bg);
                            }
                            else
                            {
                                bg.OnDestory(0f);
                                bg = null;
                            }
                            // The texture is shown only if this view still wants the requested id.
                            // For example, a load for id 5 that arrives after TemplateId became 7
                            // is cached but not displayed.
                            if (current == TemplateId)
                            {
                                _TextureBuffer(ItemTextures[current].BaseLoadObject as Texture);
                            }                        
                        }
	                    , TemplateId, true, true);
                }
            }
        }
    }

    public void SetItemInfo(int templateId, Texture buffer)
    {
        TemplateId = templateId;
        TextureBuffer = buffer;
    }

    void _TextureBuffer(Texture tex)
    {
        if (ItemTexture != null)
        {
            ItemTexture.mainTexture = tex;
        }

        // When enabled, resizes the widget to the texture's native size.
        if (ItemTextureMakePixelPerfect)
        {
            ItemTexture.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Clears the static cache shared by every instance, so destroying one view also releases icons
    /// loaded for other views.
    /// </summary>
    void OnDestroy()
    {
        ClearTextures();
    }

    /// <summary>
    /// Calls OnDestory on each non-null cached entry, then empties the dictionary.
    /// </summary>
    public static void ClearTextures()
    {
        foreach (var i in ItemTextures)
        {
            if (i.Value != null)
            {
                i.Value.OnDestory(0f);
            }
        }
        ItemTextures.Clear();
    }

    /// <summary>
    /// For every itemId, the result is "itemClass_" followed by the integer value of
    /// ItemClass.PropsForMall.
    /// </summary>
    public static string GetItemBgStr(int itemId)
    {
        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().m_Defines[itemId];
        return string.Format("itemClass_{0}", (int)ItemClass.PropsForMall);
    }

    public static void SetItemBg(UISprite spBg, int itemId)
    {
        if (spBg != null)
        {
            spBg.spriteName = GetItemBgStr(itemId);
        }
    }

    /// <summary>
    /// The component background is shown only for templates whose main type is Item and whose sub
    /// type is MallComponent. Any other template hides it.
    /// </summary>
    public static void SetItemComponetBg(UISprite spCBg, int itemId)
    {
        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().m_Defines[itemId];

        if (spCBg != null)
        {
            spCBg.gameObject.SetActive(info.m_mainItemType == (int)TemplateType.Item && info.m_subItemType == (int)ItemSubType.MallComponent);
        }
    }

    public void InitAllUI(int itemId, int itemCount, int itemDay = 0)
    {
        if (_isPassScrollToParent)
        {
            _scrollView = GetComponentInParent<UIScrollView>();
        }

        TemplateId = itemId;//template id
        TemplateCount = itemCount;
        TemplateDay = itemDay;
        ItemTemplateInfo templateInfo = ItemTemplateConfig.GetInstance().m_Defines[itemId];
        // Vip and Item templates show a time string built from itemDay. Every other type shows the
        // plain count.
        if (templateInfo.m_mainItemType == (int)TemplateType.Vip || templateInfo.m_mainItemType == (int)TemplateType.Item)
        {
            ItemCount.text = UtilsEx.GetStrOfTimeHour(itemDay);
        }
        else
        {
            ItemCount.text = string.Empty + itemCount;
        }

        InitDes();

        // The handler is added with +=, so calling InitAllUI twice on one object subscribes
        // OnShowOrHideDes twice.
        UIEventListener listener = GetComponent<UIEventListener>();
        listener.onPress += OnShowOrHideDes;
    }

    void InitDes()
    {
        // Without a matching template, the icon and the description labels are left as they were.
        if (!ItemTemplateConfig.GetInstance().m_Defines.ContainsKey(_TemplateId))
        {
            D.LogError("找不到TemplateId = " + _TemplateId);
            return;
        }
        info = ItemTemplateConfig.GetInstance().m_Defines[_TemplateId];
        string path = Utils.GetIconPath(info.m_pic);
        // The icon arrives later. The labels below are filled at once, without waiting for it.
        Singleton<ResourcesManager>.Instance.CreatBase(path, info.m_pic, (bg, o) =>
            {
                if (this == null)
                {
                    bg.OnDestory(0f);
                    return;
                }
                if (bg != null && bg.BaseLoadObject != null)
                {
                    // Assigning TemplateIcon runs the TextureBuffer setter for the item texture,
                    // and the same texture is then copied to the panel's TextureIcon.
                    TemplateIcon = bg.BaseLoadObject as Texture;
                    _gObjItemDes.transform.Find("TextureIcon").GetComponent<UITexture>().mainTexture = TemplateIcon;
                }
                else
                {
                    D.LogError("Icon 找不到： ID = " + TemplateId);
                }
            });

        UILabel labelItemName = _gObjItemDes.transform.Find("LabelItemName").GetComponent<UILabel>();
        UILabel labelItemCount = _gObjItemDes.transform.Find("LabelItemCount").GetComponent<UILabel>();
        UILabel labelItemDes = _gObjItemDes.transform.Find("LabelItemDes").GetComponent<UILabel>();
        labelItemName.text = info.m_itemName;
        labelItemDes.text = info.m_description;

        if (info.m_mainItemType == (int)TemplateType.Vip || info.m_mainItemType == (int)TemplateType.Item)
        {
            labelItemCount.text = Singleton<UIText>.Instance.GetTextValue("GiftItem_ItemTime") + UtilsEx.GetStrOfTimeHour(TemplateDay);
        }
        else
        {
            labelItemCount.text = Singleton<UIText>.Instance.GetTextValue("GiftItem_ItemCount") + TemplateCount;
        }
    }

    /// <summary>
    /// Shows the description panel while the item is held down and hides it on release.
    /// </summary>
    public void OnShowOrHideDes(GameObject go, bool isPress)
    {
        if (isPress)
        {
            _gObjItemDes.SetActive(true);
        }
        else
        {
            _gObjItemDes.SetActive(false);
        }
    }

    void OnHidDes()
    {
        _gObjItemDes.SetActive(false);
    }

    /// <summary>
    /// Shared by every instance, this maps a template id to its loaded icon object. TextureBuffer
    /// fills it and ClearTextures empties it.
    /// </summary>
    static Dictionary<int, BaseGenerate> ItemTextures = new Dictionary<int, BaseGenerate>();

}
