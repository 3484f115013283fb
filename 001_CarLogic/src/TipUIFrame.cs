/*
 * Serves as the base for queued tip pop-ups. On first use DisplayUI loads the prefab from path and
 * wires the handler. On each call it shows or hides the instance, refreshes it through UpdateUI
 * and runs the callback. SetWeight resolves the shared widgets, and OnRelease drops them and
 * destroys the loaded resource.
 */
using UnityEngine;

/// <summary>
/// 提示框界面
/// </summary>
public abstract class TipUIFrame 
{
	public UIHandler handler;
	/// <summary>
	/// 提示框的按钮
	/// </summary>
    public UIButton TipButton ;
	/// <summary>
	/// 提示框的文字
	/// </summary>
    public UILabel TipContextLabel  ;
	/// <summary>
	/// 提示框资源管理
	/// </summary>
    public BaseGenerate bg;
	/// <summary>
	/// 提示框移动节点
	/// </summary>
    public GameObject moveNode;
    /// <summary>
    /// Each subclass must set this prefab path before the first DisplayUI.
    /// </summary>
    protected string path = string.Empty;
    /// <summary>
    /// The frame's slot in TipUIFrameManager.UIMark; -1 while it holds none.
    /// </summary>
    public int index = -1;
	public const string contextName = "TipContextLabel";
	public const string buttonName = "TipButton";
	public const string moveNodeName = "MoveNode";
	
    public  abstract TipFrameCategory Category {
		get ;
	}
	
    /// <summary>
    /// 消息监听
    /// </summary>
    /// <param name="msg"></param>
    public abstract void OnMessage(UIMessage msg);
    /// <summary>
    /// 更新提示框界面
    /// </summary>
    public abstract void UpdateUI();

    /// <summary>
    /// 显示提示框
    /// </summary>
    /// <param name="display"> 是否显示 </param>
    public virtual void DisplayUI(bool display, System.Action callback)
    {
		if(bg !=null)
        {
            if (bg.BaseObjectInstance != null)
            {
                bg.BaseObjectInstance.SetActive(display);
            }
            //完成回调
			UpdateUI();
			if(callback != null) callback();
        }
        else
        {
            // The display flag is not applied on this first call; the new instance is only placed
            // under the UI root.
            ResourcesManager.Instance.CreatBase(path, (bgObj, o) =>
			{
				// The handler is created before SetWeight, which returns early without one.
				handler = new UIHandler();
                bg = bgObj;
                GameObject instance = bgObj.BaseObjectInstance;
                instance.transform.parent = Utils.GetUICamera("UIRoot").transform;
                instance.transform.localScale = Vector3.one;
                instance.transform.localPosition = Vector3.zero;
                //事件监听
                handler.AddListener(OnMessage);
                SetWeight();
                //完成回调
				UpdateUI();
				if(callback != null) callback();
			});
        }
    }
    /// <summary>
    /// 预制化后赋值
    /// </summary>
	public virtual void SetWeight()
	{
		if(handler == null) return;
        
		// Makes OnRelease run when the added AbstractView raises its release event.
		AbstractView abv = bg.BaseObjectInstance.AddComponent<AbstractView>();
		abv.OnRelease += OnRelease;

		if(TipContextLabel == null)
		{
			TipContextLabel = handler.GetWidgetByName<UILabel>(contextName);
		}
		if(TipButton == null)
		{
			// Lookups run only while the fields are null, so a frame keeps its first resolved
			// widgets until OnRelease clears them.
			TipButton = handler.GetScriptByName<UIButtonSender>(buttonName).Button;
		}
        if (moveNode == null)
        {
            moveNode = handler.GetScriptByName<UIMessageSender>(moveNodeName).gameObject;
        }
	}
    /// <summary>
    /// 释放
    /// </summary>
	public virtual void OnRelease()
	{
        if (TipButton != null)
        {
            TipButton = null;
        }
        if (TipContextLabel != null)
        {
            TipContextLabel = null;
        }
        if (bg != null)
        {
            bg.OnDestory();
        }
        // bg is nulled on release; TipUIFrameManager tests it to tell whether a frame was already
        // released.
        bg = null;
	}
	
}
