/*
 * Shows one quick-chat phrase and reports clicks with its id and text. The text comes from
 * ChatQuickManager for the cell's scene when ID is assigned. Edit mode only toggles the edit
 * sprite.
 */
using UnityEngine;
using System;

public class UICellChatQuick : MonoBehaviour
{
    public UILabel labelQuick;
    public UISprite spriteEdit;

    private bool _isEdit = false;
    private bool _isCouple = false;

    private SceneId _sceneId;
    public SceneId SceneId
    {
        get { return _sceneId; }
        set
        {
            _sceneId = value;
        }
    }

    private int _id;
    public int ID
    {
        get { return _id; }
        // SceneId must be set before ID, because this setter reads the dictionary for the current
        // scene. A missing id makes the dictionary indexer throw.
        set
        {
            _id = value;
            _text = ChatQuickManager.GetInstance().GetInfos(_sceneId)[_id];
            updateUI();
        }
    }

    private string _text;

    private void updateUI()
    {
        labelQuick.text = _text;
    }

    public void setEditMode(bool isEdit)
    {
        _isEdit = isEdit;
        spriteEdit.gameObject.SetActive(_isEdit);
    }

    public Action<int, string> selectQuick;

    /// <summary>
    /// The text passed on is the value cached when ID was set, not a fresh read from the manager.
    /// </summary>
    public void onClick()
    {
        if (selectQuick != null)
        {
            selectQuick(_id, _text);
        }
        
    }

    private void OnDestroy()
    {
        selectQuick = null;
    }
}
