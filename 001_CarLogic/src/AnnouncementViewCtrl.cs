/*
 * Announcement panel for a NGUI dynamic table with two tabs: system and activity. Start hooks the
 * table's row callback, registers four handlers on the shared Announce_Action singleton, and only
 * then requests the list, so the reply has a handler waiting. Every handler and tab switch ends in
 * resetTable, which points the view at the Announce_Data list for the current tab and sets the row
 * count. Rows are filled in OnItemChange with shortened title and body text, and a click opens the
 * mail window with the full announcement.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnnouncementViewCtrl : MonoBehaviour
{

    public UIDynamicTable _announceTable;

    List<AnnounceSingleVo> _AnnounceSystemList;
    AnnouncementType _currentAnnouceType = AnnouncementType.Announcement_System;
    /// <summary>
    /// Limits for GetStrByLimitLenght, in its width units: characters that encode to more than one
    /// byte count as 2, others as 1.
    /// </summary>
    int _lengthOfTitle = 30;
    int _lengthOfContent = 50;

    void Start()
    {

        _announceTable.OnItemChange = OnItemChange;

        initDelegateOfModel();

        Announce_Sender.RequestAnnounceList();
    }

    public void OnDestroy()
    {
        // Resetting the shared singleton delegates to empty ones stops the receive data class from
        // calling into a destroyed view; broadcasts arriving later are still stored.
        Announce_Action.Instance.ClearActions();
    }


    // Update is called once per frame
    void Update()
    {
        
    }



    void OnEnable()
    {
      
    }

   

    void initDelegateOfModel()
    {
        // Assignment, not +=, replaces any handler registered earlier on the singleton.
        Announce_Action.Instance.onReceiveAnnounceList = onReceiveAnnounceList;
        Announce_Action.Instance.onReceiveBrocastSingle = onReceiveBroadcast;
        Announce_Action.Instance.onUpdateBrocast = onUpdateBrocast;
        Announce_Action.Instance.onDeleteBrocast = onDeleteBrocast;
    }

    void onReceiveBroadcast()
    {
        // The list reply and the new-broadcast reply close the global loading indicator; edit and
        // delete only redraw.
        Loading.DismissImmediate(LoadingKey.Global);
        resetTable();
    }

    void onReceiveAnnounceList()
    {
        Loading.DismissImmediate(LoadingKey.Global);
        resetTable();
    }

    void onUpdateBrocast(){
        resetTable();
    }

    void onDeleteBrocast()
    {
        resetTable();
    }


    public void OnShowAnnounceSystem(UIToggle toggle)
    {
        // The handler also fires when a toggle turns off, so only the toggle being switched on
        // changes the tab.
        if (toggle.value==true)
        {
            _currentAnnouceType =AnnouncementType.Announcement_System;
            resetTable();
        }
    }

    public void OnShowAnnounceActivity(UIToggle toggle)
    {
        if (toggle.value == true)
        {
            _currentAnnouceType = AnnouncementType.Announcement_Activity;
            resetTable();
        }
    }

    private void resetTable()
    {
        if (_currentAnnouceType == AnnouncementType.Announcement_System)
        {
            // This is a reference to the shared list, not a copy, so later edits by
            // Announce_ReceiveData show up on the next redraw.
            _AnnounceSystemList = Announce_Data.AnnounceSystemList;
        }
        else
        {
            _AnnounceSystemList = Announce_Data.AnnounceHuoDongList;
        }
      
        _announceTable.Count = _AnnounceSystemList.Count;

    }
    

    void OnItemChange(int index, Transform target)
    {
        // Reads the list that resetTable last chose, at the row index the table passes in.
        AnnounceSingleVo  announData = _AnnounceSystemList[index];
        
        target.gameObject.SetActive(true);
        UILabel title = target.FindChild("RightTop/title").GetComponent<UILabel>();
        UILabel content = target.FindChild("RightButtom/content").GetComponent<UILabel>();
        title.text = GetStrByLimitLenght(announData.title,_lengthOfTitle);
        content.text = GetStrByLimitLenght( announData.msg,_lengthOfContent);

   
        UIButton btn = target.GetComponent<UIButton>();
        // The delegate added for an earlier fill of this row is removed first, so a reused row
        // keeps a single click handler.
        btn.onClick.RemoveAll(d => d.target == this && d.methodName == "AnnounceItemClick");
        EventDelegate t = new EventDelegate(this, "AnnounceItemClick");
        // The row's own AnnounceSingleVo is bound as the argument for AnnounceItemClick, so each
        // click opens the announcement drawn in that row.
        t.parameters[0] = new EventDelegate.Parameter(announData);

        btn.onClick.Add(t);
    }

    void AnnounceItemClick(AnnounceSingleVo announData)
    {
        D.Log("item click");
        // Wraps the announcement in a MailShowStruct and opens the mail detail window in its
        // announcement mode.
        MailShowStruct mailShowStruct = new MailShowStruct(announData);
        SceneMailEx.createWindow(MailExInfoViewCtrl.EditType.Edit_Annouce, mailShowStruct);
    }

    void UpdateShowInBoxMail(MailType mainType)
    {

    }

    /// <summary>
    /// Walks the characters one at a time. A character that encodes to more than one byte in the
    /// platform's default encoding adds 2 to the running width, and any other character adds 1. The
    /// walk stops before the character that would pass MaxLength. Example: "abcdefg" with MaxLength
    /// 5 counts to 5 at 'e', 'f' would make 6, so the result is "abcde...". A string that fits is
    /// returned unchanged.
    /// </summary>
    public  string GetStrByLimitLenght(string strRes, int MaxLength)
    {

        int srcByteLen = 0;
        int resultLength = 0;
        for (int i = 0; i < strRes.Length; i++)
        {
            byte[] charBytes = System.Text.Encoding.Default.GetBytes(strRes.Substring(i, 1));

            if (charBytes.Length > 1)
            {
                srcByteLen += 2;//大于1个字符的字节算两字节长度
                if (srcByteLen > MaxLength)
                {
                    break;
                }
                resultLength++;
            }
            else
            {
                srcByteLen += 1;
                if (srcByteLen > MaxLength)
                {
                    break;
                }
                resultLength++;
            }
        }
        // The width is only above MaxLength when the loop broke early, and only then is the text
        // clipped.
        if (srcByteLen <= MaxLength)
            return strRes;
        else
        {
            string strClip = strRes.Substring(0, resultLength);
            strClip += "...";
            return strClip;
        }
    }

    /// <summary>
    /// Gives the same width measure without a limit; "ab" plus one character that encodes to
    /// several bytes gives 4.
    /// </summary>
    public int GetLengthOfText(string Text)
    {
        int srcByteLen = 0;
        for (int i = 0; i < Text.Length; i++)
        {
            byte[] charBytes = System.Text.Encoding.Default.GetBytes(Text.Substring(i, 1));
            if (charBytes.Length > 1)
            {
                srcByteLen += 2;//大于1个字符的字节算两字节长度
            }
            else
            {
                srcByteLen += 1;

            }
        }
        return srcByteLen;
    }
}
