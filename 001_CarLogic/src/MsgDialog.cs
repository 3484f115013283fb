/*
 * Single shared dialog with a title, a message and one close button. Show loads the prefab from
 * Resources on first use, keeps it in the static go, attaches it to the UI camera and passes the
 * text to Init. ShowMessage fills the labels and shows the panel through UIHelper.PingPongShow.
 * The close button hides the dialog and invokes OnClose.
 */
using UnityEngine;

public class MsgDialog : MonoBehaviour {
    
    public UILabel LabelTitle;
    public UIEventListener ButtonGo;
    public UILabel LabelContent;

    public System.Action OnClose;

    private string title;
    private string message;

    /// <summary>
    /// Static cache of the one dialog instance; every Show reuses it until it is destroyed.
    /// </summary>
    private static GameObject go;

    void Awake()
    {
        ButtonGo.onClick = OnClickClose;
    }

    void OnClickClose(GameObject go)
    {
        gameObject.SetActive(false);
        if (OnClose != null) {
            OnClose();
        }
    }
    
    /// <summary>
    /// Stores the arguments, replacing any earlier OnClose, then displays them at once.
    /// </summary>
    void Init(string title,string message, System.Action onClose) {
        this.title = title;
        this.message = message;
        this.OnClose = onClose;
        ShowMessage();
    }

    public void ShowMessage() {
        gameObject.SetActive(false);
        LabelTitle.text = this.title;
        ButtonGo.gameObject.SetActive(true);
        LabelContent.text = message;
        UIHelper.PingPongShow(transform,NGUIExtension.Find<GameObject>(this, "RootTween").transform, null);
    }

    /// <summary>
    /// Shows the dialog only when EnvUtil.IsInnerMibile returns true; otherwise the call does
    /// nothing.
    /// </summary>
    public static void Debug(string title,string message, System.Action onClose = null)
    {
        if (!EnvUtil.IsInnerMibile()) return;
        Show(title,message,onClose);
    }

    public static void Show(string title, string message, System.Action onClose = null)
    {
        if (!go)
        {
            go = Resources.Load<GameObject>("Public/UI/Prefabs/MsgDialog");
            go = Instantiate(go) as GameObject;
            go.name = "[MsgDialog]";
            go.SetActive(false);
        }
        MsgDialog temp = go.GetComponent<MsgDialog>();
        UIHelper.AddToUiCamera(temp.gameObject);
        temp.Init(title, message, onClose);
    }

    void OnDestroy()
    {
        // Clearing the cache makes the next Show load and instantiate a fresh dialog.
        go = null;
        name += "(OnDestroy)";
    }
}
