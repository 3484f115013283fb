/*
 * Shows an item icon on a UITexture. Setting TempateId looks up the item's picture name in the
 * item template table and hands it to IconName. IconName shows a loading texture at once, then
 * asks the resource manager to load the icon asynchronously. The load callback applies the texture
 * only if the requested name is still the current one, so a late result for an earlier name is
 * dropped. The loading texture sits in a static field shared by all instances.
 */
using UnityEngine;

/// <summary>
/// ui列表图片的控制类 
/// </summary>
[RequireComponent(typeof(UITexture))]
public class UIIcon : MonoBehaviour
{
    private UITexture tex;

    private int _TemplateId = 0;
    public bool makePerfect = true;
    private string _iconName = string.Empty;
    static private Texture loadingTexture = null;
    private void Awake()
    {
        if (tex == null)
            tex = GetComponent<UITexture>();
    }
    public int TempateId { 
        get 
        {
            return _TemplateId;
        }
        set
        { 
            if(_TemplateId == value)
            {
                return;
            }
            _TemplateId = value;
            ItemTemplateInfo info;
            // An id missing from the table leaves the loading image showing and IconName
            // unchanged.
            if(!ItemTemplateConfig.GetInstance().m_Defines.TryGetValue(_TemplateId, out info))
            {
                DisplayLoading();
                return;
            }
            IconName = info.m_pic;
        }
    }
    public string IconName 
    {
        get
        {
            return _iconName;
        }
        set
        {
            // The static string.Equals compares safely when either name is null.
            if (string.Equals(_iconName, value))
            {
                return;
            }
            _iconName = value;
            // The loading image replaces the old icon before the new load starts. An empty or null
            // name therefore leaves the loading image in place.
            DisplayLoading();
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            string path = Utils.GetIconPath(_iconName);
            string fileName = _iconName;
            Singleton<ResourcesManager>.Instance.CreatBase(path, fileName,
                   delegate(BaseGenerate bg, object extra)
                   {
                       // The component was destroyed while loading, so the loaded object is
                       // released instead of being shown.
                       if (this == null || gameObject == null)
                       {
                           bg.OnDestory(0);
                           return;
                       }
                       string name = (string)extra;
                       // The name passed as extra is the one requested. If IconName changed
                       // meanwhile, this stale result is ignored.
                       if (name == _iconName)
                       {
                           tex.mainTexture = bg.BaseLoadObject as Texture;
                           if(makePerfect)
                               tex.MakePixelPerfect();
                       }
                   }, _iconName, true);
        }
    }

    private void DisplayLoading()
    {
        if (tex == null)
        {
            tex = GetComponent<UITexture>();
        }
        // The shader is reset here, so every icon change also restores this shader on the texture.
        tex.shader = Shader.Find("Unlit/Transparent Colored");
        if (loadingTexture == null)
        {
            // Retried on each call while the resource cannot be found.
            loadingTexture = Resources.Load<Texture>("Textures/itemLoading");
        }
        if (loadingTexture != null)
        {
            tex.mainTexture = loadingTexture;
            if(makePerfect)
                tex.MakePixelPerfect();
        }
    }
}
