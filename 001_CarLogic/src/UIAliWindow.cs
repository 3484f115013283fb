/*
 * Popup that lists the privileges held by AliPrivilegeModel in a wrap table, one row per entry
 * with its description and icon, over a background image loaded from the model's picURL. Create
 * instantiates the prefab asynchronously, and closing destroys the window.
 */
using UnityEngine;

public class UIAliWindow : MonoBehaviour
{
    public const string PRAFAB_PATH = "ResUIPrefabs/AliWindow/UIAliWindow";

    public UIWrapTable wrapTableExtre;
    public UITexture texBg;

    void Start()
    {
        wrapTableExtre.OnItemChange += OnItemChangeAli;
        // The row count is read once in Start, so the table shows the list as it was when the
        // window opened.
        wrapTableExtre.ItemCount = Singleton<AliPrivilegeModel>.Instance.listAliPrivilege.Count;
    }

    void OnEnable()
    {
        // Runs on each enable and loads the image from the cache or by download.
        HttpUtil.LoadImageFromCacheOrDownload(Singleton<AliPrivilegeModel>.Instance.picURL, (Texture2D tex) =>
            {
                texBg.mainTexture = tex;
            }, false);
    }

    public void OnDisable()
    {
        wrapTableExtre.OnItemChange -= OnItemChangeAli;
    }


    public static void Create()
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
            PRAFAB_PATH,
            (obj, data) =>
                {
                    GameObject.Instantiate(obj);
                }, null);
    }

    public void OnCloseClick()
    {
        onClose();
    }

    public void onClose()
    {
        Destroy(gameObject);
    }


    /// <summary>
    /// index comes from the wrap table and indexes listAliPrivilege directly, so it must be below
    /// the count set in Start.
    /// </summary>
    public void OnItemChangeAli(int index, Transform tran)
    {
        AliPrivilegeItem vo = Singleton<AliPrivilegeModel>.Instance.listAliPrivilege[index];
        tran.Find("Label").GetComponent<UILabel>().text = vo.descs;
        TextureTemplateViewCtrl texViewCtrlIcon = tran.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>();
        texViewCtrlIcon.SetTextureById(vo.id, true);
    }



}
