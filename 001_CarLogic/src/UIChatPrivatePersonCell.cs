/*
 * One entry in the conversation column. It shows the player's name and an unread red dot, and
 * passes selection and closing to callbacks that UIChatPrivateMain assigns. Setting ID refreshes
 * the dot from ChatPrivate_MsgDataPool.
 */
using UnityEngine;
using System;

public class UIChatPrivatePersonCell : MonoBehaviour
{
    public UILabel labelPrivate;
    public UIToggle togglePrivate;
    public UIButton buttonClose;
    public UISprite spritePoint;//红点

    public Action<int> selectPrivate;
    public Action<int> closePrivate;

    private int _id;
    private string _name;

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
            labelPrivate.text = _name;
        }
    }

    public int ID
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
            setRedPoint(ChatPrivate_MsgDataPool.GetInstance().checkHasNewMsg(_id));
        }
    }

    public void setRedPoint(bool isShow)
    {
        spritePoint.gameObject.SetActive(isShow);
    }

    public void onClick()
    {
        // The close button is enabled only while this cell's toggle is on. Selection fires only
        // when the toggle turns on, and it clears the red dot first.
        buttonClose.isEnabled = UIToggle.current.value;

        if (!UIToggle.current.value)
        {
            return;
        }

        if (selectPrivate != null)
        {
            spritePoint.gameObject.SetActive(false);
            selectPrivate(_id);
        }
    }

    public void onClose()
    {
        if (closePrivate != null)
        {
            closePrivate(_id);
        }
    }

}
