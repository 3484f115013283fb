/*
 * Provides the player-name search panel. onSearch cleans the input and sends a lookup. The reply
 * arrives on FriendAction.onReceiveFriendList and goes to onSearchSuccess, which rebuilds the
 * result rows through updateTable or shows the not-found label. The handler is removed on reply or
 * on a 15 second timeout. An add-friend click on a result is passed to the UIFriendList under the
 * same UICamera, so the request path is shared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIFriendSearch : MonoBehaviour
{
    public UIInput inputSearch;
    public UITable tableSearchList;
    public UILabel spriteNotFind;
    public UIScrollBar scrollSearchList;
    public GameObject cellFriendHeadTemplate;
    public UILabel labelSearch;
    public UIButton buttonBack;

    public Transform handleRange;
    public Transform pointTopLeft;
    public Transform pointTopRight;
    public Transform pointBottomLeft;
    public Transform pointBottomRight;
    private List<FriendVO> listSearch = new List<FriendVO>();

    void Awake()
    {
        CarRaceUIStyle.SetKeyboardType(inputSearch);
        labelSearch.text = null;
        inputSearch.defaultText = Singleton<UIText>.Instance.GetTextValue("NotInputSearchName");
    }

    void updateTable()
    {
        int i = 0;
        // Reuses existing child rows, creates new rows for extra results and hides any rows left
        // over. With 3 children and 5 results, 3 are reused and 2 are added; with 5 children and 2
        // results, 3 are hidden.
        for (; i < Mathf.Min(tableSearchList.transform.childCount, listSearch.Count); i++)
        {
            UICellFriendHead friendHead = tableSearchList.transform.GetChild(i).GetComponent<UICellFriendHead>();
            friendHead.SetButtonStyle(FriendListType.Search);
            friendHead.FriendInfo = listSearch[i];
            friendHead.gameObject.SetActive(true);
        }
        for (; i < listSearch.Count; i++)
        {
            GameObject go = NGUITools.AddChild(tableSearchList.gameObject, cellFriendHeadTemplate);
            UICellFriendHead friendHead = go.GetComponent<UICellFriendHead>();
            friendHead.SetButtonStyle(FriendListType.Search);
            // The click handler is set only when a row is created; reused rows keep the one they
            // got then.
            friendHead.ButtonClickEvent = ButtonClickEvent;
            friendHead.FriendInfo = listSearch[i];
            go.SetActive(true);
        }
        for (; i < tableSearchList.transform.childCount; i++)
        {
            tableSearchList.transform.GetChild(i).gameObject.SetActive(false);
        }
        if (scrollSearchList != null)
        {
                // A one-shot callback: after the next reposition it scrolls to the top and then
                // clears itself.
                tableSearchList.onReposition = () =>
                {
                    scrollSearchList.value = 0;
                    tableSearchList.onReposition = null;
                };
        }
            tableSearchList.repositionNow = true;
    }

    public void setDisplay(bool isDisplay)
    {
        if (isDisplay)
        {
            // Showing the panel resets it to the empty-input state, with no results, no not-found
            // label and no back button.
            tableSearchList.gameObject.SetActive(false);
            spriteNotFind.gameObject.SetActive(false);
            buttonBack.gameObject.SetActive(false);
            inputSearch.value = string.Empty;
        }

        gameObject.SetActive(isDisplay);
    }

    public void onSearch()
    {
       var str =  Singleton<GlobalManager>.Instance.DeleteIllegal(inputSearch.value);
       str = str.TrimEx();
        // Input that is empty after illegal characters are removed and whitespace is trimmed sends
        // no request and resets the panel.
        if (str != string.Empty)
        {
            // Removing the handler before adding it keeps repeated searches from stacking
            // subscriptions.
            FriendAction.Instance.onReceiveFriendList -= onSearchSuccess;
            FriendAction.Instance.onReceiveFriendList += onSearchSuccess;
            FriendSendData.RequestOtherRoleBaseInfo(str);
            Loading.ShowSimple(15.0f, false, onSearchFail);
        }
        else
        {
            onBack();
        }
    }

    public void onBack()
    {
        setDisplay(true);
    }

    void onSearchSuccess(List<FriendVO> listVO)
    {
        FriendAction.Instance.onReceiveFriendList -= onSearchSuccess;
        Loading.DismissSimple();
        // The table is hidden first and shown again only when results exist, so an empty reply
        // shows only the not-found label.
        tableSearchList.gameObject.SetActive(false);
        if (listVO.Count > 0)
        {
            spriteNotFind.gameObject.SetActive(false);
            listSearch = listVO;
            updateTable();
            tableSearchList.gameObject.SetActive(true);
        }
        else
        {
            spriteNotFind.gameObject.SetActive(true);
        }
        buttonBack.gameObject.SetActive(true);
    }

    void onSearchFail()
    {
        FriendAction.Instance.onReceiveFriendList -= onSearchSuccess;
    }


    void ButtonClickEvent(UICellFriendHead.ActionType actionType, FriendVO friendVo, UICellFriendHead head)
    {
        switch (actionType)
        {
           
            case UICellFriendHead.ActionType.Yes:
                // Inactive objects are included in the search because the list stays hidden while
                // the Search tab is shown; isSearchType true sends the player's server id with the
                // request.
                UIFriendList uifriendList = GetComponentInParent<UICamera>().GetComponentsInChildren<UIFriendList>(true).First(); ;
                uifriendList.DoAddFriend(friendVo, true);
                break;
        }
    }
}
