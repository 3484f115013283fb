/*
 * Popup showing item details for a template id. It destroys itself on a background click, a scene
 * change or the end of its hide tween. Setting TemplateID stores the id and redraws the item view.
 * OnDestroy removes the scene handler, so it is not called after the popup is gone.
 */
using UnityEngine;

public class UISpeakerDesc : UIBehaviour
{    
    [SerializeField]
    protected ItemViewCtrl _item;

    [SerializeField]
    protected UIEventListener _backScreenEvent;

    private int _templateID;
    public int TemplateID
    {
        set
        {
            _templateID = value;
            _item.UpdateAllUI(value, 0, 0, true, true, false);
        }
        get
        {
            return _templateID;
        }
    }
    
    public override void OnInit()
    {
        _backScreenEvent.onClick = onCloseBtnClick;
        SceneManager.OnChangeToScene += OnSceneChange;
    }

    public void OnSceneChange(SceneGame scene)
    {
        SceneManager.OnChangeToScene -= OnSceneChange;
        OnClose();
    }

    public override void OnHideTweenFinish()
    {
        base.OnHideTweenFinish();
        OnClose();
    }

    public void OnClose()
    {
        Destroy(this.gameObject);
    }

    protected void onCloseBtnClick(GameObject obj)
    {
        OnClose();
    }

    protected void OnDestroy()
    {
        SceneManager.OnChangeToScene -= OnSceneChange;
    }
}
