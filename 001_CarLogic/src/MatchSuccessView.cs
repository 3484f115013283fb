/*
 * Shows the matched room's seats by filling seatsTable from CopsViewModel.SeatesData each time the
 * view is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using NetModule;
using CarRaceGlobal;

/// <summary>
/// 匹配界面
/// </summary>
public class MatchSuccessView : MonoBehaviour
{
    public UIWrapTable wrapTable;
    public UIRepeat seatsTable;

    public UIAnchorCamera anchorCamera;
    void OnEnable()
    {
        anchorCamera.gameObject.SetActive(true);

        // The list reference is captured here; if a later matching response replaces SeatesData,
        // this callback keeps reading the old list until the view is enabled again.
        List<RoomMember> seatesList = Singleton<CopsViewModel>.Instance.SeatesData;

        System.Action<GameObject, int> onItem = delegate (GameObject target, int indexTmp)
        {
            // indexTmp is used directly as a list index, so the table must not request more items
            // than Count.
            var roomMemberVo = seatesList[indexTmp];

            target.GetComponent<CarLogoWallTemplate>().OnInit(roomMemberVo);

        };
        seatsTable.OnReachCallBack = onItem;

        seatsTable.Count = seatesList.Count;
    }
}
