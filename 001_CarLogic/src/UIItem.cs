/*
 * Displays one item slot. Setting TemplateId looks the id up in the item template table, stores
 * the matching info and fills name, description and background sprites. TemplateCount and
 * TemplateTime write formatted text into their labels and show them. Reward parses a
 * colon-separated string and passes the id and count through those setters before clearing the
 * icon. Assigning the icon first shows the loading texture, then either uses the given texture or,
 * when null, loads the one named by info, so TemplateId must be set first. With shouldShowDes,
 * pressing the item shows the Des panel filled from info, and releasing hides it.
 */
using UnityEngine;
using TextureBuffer = UnityEngine.Texture;
/// <summary>
/// 全文的物品展示（需求：对于宝箱、等级大礼包之类，允许客户端设置物品的Icon
/// 物品类型： 1.商店物品 2.内容物品
/// 1.商店物品 ：需要配置ItemName，ItemDesc（外部也可以配置），ItemTexture，ItemClassBackground; 目前其他可以处于隐藏状态
/// 2.宝箱内有； 需要配置：ItemName，ItemDesc（外部也可以配置），ItemTexture（外部必须配置）,ItemCount
/// </summary>
public class UIItem : MonoBehaviour
{
    public UILabel ItemName; // 物品名称
    public UILabel ItemDesc; // 物品描述，
    public UILabel ItemCount; // 物品数量
    public UILabel ItemTime; // 物品时间
    public Texture loadingTexture;
    public UITexture ItemTexture; // 物品图片（外部可以设置ItemTexture.mainTexture）
    public bool ItemTextureMakePixelPerfect = false; //物品是否使用完美比例

    public UISprite ItemComponetBackground;
    public UISprite ItemClassBackground; // 物品品质区分

    public UIDragScrollView DragScrollView; // 有滚动的话就设置，让Item也实现滚动的效果

    public GameObject Des; // 如果显示描述相的话
    public bool shouldShowDes;  // 为true时播放 Des ,ItemName, ItemCount,ItemDesc字段必填

    /// <summary>
    /// 用于保存该对象对应的info
    /// </summary>
    public ItemTemplateInfo info = null;
    public bool ShowXPrefixCount = true;
    /// <summary>
    /// 用于保存该对象对应的UserData （可以自定义Data)
    /// </summary>
    public object userData = null;

    /// <summary>
    /// 设置物品信息
    /// </summary>
    /// <param name="templateId">物品Id号</param>
    /// <param name="buffer">物品图片</param>
    public void SetItemInfo(int templateId, Texture buffer)
    {
        // The id goes first so info is ready before a null texture triggers a load from the
        // template.
        TemplateId = templateId;
        TextureBuffer = buffer;
    }

    /// <summary>
    /// 物品的Id号 
    /// </summary>
    private int _TemplateId = 0;
    /// <summary>
    /// 物品Id号
    /// </summary>
    public int TemplateId
    {
        get
        {
            return _TemplateId;
        }
        set
        {
            // Repeating the same id returns early, so labels are not refreshed.
            if (_TemplateId == value) return;
            _TemplateId = value;
            // An unknown id is logged, and info and the labels keep their previous values, though
            // _TemplateId already holds the new id.
            if(!ItemTemplateConfig.GetInstance().m_Defines.ContainsKey(_TemplateId))
            {
                D.LogError("找不到TemplateId = " + _TemplateId);
                return;
            }
            info = ItemTemplateConfig.GetInstance().m_Defines[_TemplateId];
            if (ItemComponetBackground != null)
                SetItemComponetBg(ItemComponetBackground, _TemplateId);
            if (ItemClassBackground != null)
                SetItemBg(ItemClassBackground, _TemplateId);
            if (ItemName != null)
                ItemName.text = info.m_itemName;
            if (ItemDesc != null)
                ItemDesc.text = info.m_description;

            if (shouldShowDes)
            {
                // Assigning onPress replaces any earlier handler, so repeated id changes do not
                // stack handlers.
                UIEventListener listener = UIEventListener.Get(gameObject);
                listener.onPress = OnItemClick;
            }
        } 
    }
    private string _Reward = string.Empty;
    private int _TemplateCount = 0;
    private int _TemplateTime = 0;// 剩余时间。
    private int _Time = 0; // 时间点(小时)
    public int TemplateCount
    {
        get
        {
            return _TemplateCount;
        } 
        set
        {
            _TemplateCount = value;
            // A count of 5 shows as "X5", or as "5" with ShowXPrefixCount off.
            string prefix = ShowXPrefixCount ? "X" : string.Empty;
            if (ItemCount != null)
            {
                ItemCount.gameObject.SetActive(true);
                ItemCount.text = prefix + _TemplateCount.ToString();
            }
        }
    }
    public int TemplateTime
    {
        get
        {
            return _TemplateTime;
        }
        set
        {
            _TemplateTime = value;

            string textTime = Utils.GetMonthDayHourFromHour(value);
            // The time label stays hidden until a time is first assigned.
            if (ItemTime != null)
            {
                ItemTime.text = textTime;
                ItemTime.gameObject.SetActive(true);
            }
        }
    }
    public int Time
    {
        get
        {
            return _Time;
        }
        set
        {
            _Time = value;
        }
    }

    public string Reward
    {
        get
        {
            return _Reward;
        }
        set
        {
            // An empty string is rejected and _Reward keeps its old value.
            if (string.IsNullOrEmpty(value))
            {
                MsgBox.ShowDebug("无法解析物品格式 +　" + value);
                return;
            }
            _Reward = value;
            // "1001:3:24" gives id 1001 and count 3. "1001" alone leaves count 0, shown as "X0".
            // Any part that fails to parse stops the method before any setter runs.
            string[] arr = _Reward.Split(':');
            int utilIndex = arr.Length;
            int templateId = 0;
            if (utilIndex >= 1 && (!int.TryParse(arr[0], out templateId)))
            {
                MsgBox.ShowDebug("没法解析出物品Id = " + arr[0]);
                return;
            }
            int templateCount = 0;
            if(utilIndex >= 2 && (!int.TryParse(arr[1], out templateCount)))
            {
                MsgBox.ShowDebug("没法解析出数量 = " + arr[1]);
                return;
            }
            int templateTime = 0;
            if (utilIndex >= 3 && (!int.TryParse(arr[2], out templateTime)))
            {
                MsgBox.ShowDebug("没法解析出时间 = " + arr[2]);
                return;
            }
            TemplateId = templateId;
            TemplateCount = templateCount;
            // Null makes the icon load from the template's picture.
            TemplateIcon = null;
        }
    }

    public TextureBuffer TemplateIcon
    {
        set
        {
            TextureBuffer = value;
        }
        get
        {
            return TextureBuffer;
        }
    }
    /// <summary>
    /// TemplateIcon forwards here, so both names share this logic.
    /// </summary>
    [System.Obsolete("实现转移UIItem.TemplateIcon")]
    public TextureBuffer TextureBuffer
    {
        get
        {
            if (ItemTexture == null) return null;
            return ItemTexture.mainTexture;
        }
        set
        {
            if (ItemTexture != null)
                ItemTexture.shader = Shader.Find("Unlit/Transparent Colored");
            if(ItemTexture != null)
            {
                // The loading texture is shown first, even when a texture is supplied and applied
                // right after.
                ItemTexture.mainTexture = loadingTexture;
            }

            if(value != null)
            {
                _TextureBuffer(value);
                return;
            }

            // 开始加载图片
            if (info == null)
            {
                D.LogError("还未设置Template就想生成Icon喔!");
                return;
            }

            string path = Utils.GetIconPath(info.m_pic);
            string fileName = info.m_pic;
            // The id passed as extra is TemplateId at request time. The result is applied only if
            // that id is still current, and released if the item is already destroyed.
            Singleton<ResourcesManager>.Instance.CreatBase(path, delegate(BaseGenerate bg, object extra)
            {
                if (bg == null || bg.BaseLoadObject == null)
                {
                    D.LogError("icon加载失败，不知为何");
                    return;
                }
                if (this == null || gameObject == null)
                {
                    bg.OnDestory(0);
                    D.LogError("奈何太慢！未加载完icon UI已被销毁. iconId = " + (int)extra);
                    return;
                }
                int iconId = (int)extra;
                if (iconId == TemplateId)
                {
                    _TextureBuffer(bg.BaseLoadObject as Texture);
                }
                
            }, TemplateId);       
        }
    }
    //记录原有的ItemTexture　MakePixelPerfect
    private void _TextureBuffer(TextureBuffer tex)
    {
        if (ItemTexture != null) ItemTexture.mainTexture = tex;
        // Applies only when ItemTexture is assigned.
        if (ItemTextureMakePixelPerfect)
        {
            ItemTexture.MakePixelPerfect();
        }
    }
    #region mono
    private void OnDestroy()
    {
    }
    #endregion
    public static string GetItemBgStr(int itemId)
    {
        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().m_Defines[itemId];
        // The name uses the constant 3, so every item gets the same class sprite.
        return string.Format("itemClass_{0}", 3);
    }
    public static void SetItemBg(UISprite spBg, int itemId)
    {
        if (spBg != null)
        {
            spBg.spriteName = GetItemBgStr(itemId);
        }
    }
    public static void SetItemComponetBg(UISprite spCBg, int itemId)
    {
        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().m_Defines[itemId];
        if (spCBg != null)
        {
            // The component background shows only for main item type 3 with sub type 8.
            spCBg.gameObject.SetActive(info.m_mainItemType == 3 &&
                                       info.m_subItemType == 8);
        }
    }
    /// <summary>
    /// 按下显示详细说明，抬起则隐藏
    /// </summary>
    /// <param name="target"></param>
    /// <param name="val"></param>
    private void OnItemClick(GameObject target, bool val)
    {
        if (!shouldShowDes) return;
        if (Des != null)
        {
            // Des is moved to this item's world position and must hold children named
            // LabelItemName, LabelItemCount, LabelItemDes and TextureIcon.
            Des.transform.position = transform.position;
            Des.transform.localScale = Vector3.one;
            Des.SetActive(val);

            UILabel labelCurName = Des.transform.Find("LabelItemName").GetComponent<UILabel>();
            UILabel labelCount = Des.transform.Find("LabelItemCount").GetComponent<UILabel>();
            UILabel labelDes = Des.transform.Find("LabelItemDes").GetComponent<UILabel>();
            labelCurName.text = info.m_itemName;
            labelCount.text = Singleton<UIText>.Instance.GetTextValue("GiftItem_ItemCount") + TemplateCount;
            labelDes.text = info.m_description;
           
            UITexture texture = Des.transform.Find("TextureIcon").GetComponent<UITexture>();
            if (texture != null)
            {
                texture.mainTexture = ItemTexture.mainTexture;
            }
        }
    }
}
