/*
 * Race-only pane that moves the player's car to a chosen path node and turns a RaceCarAutoMove
 * component on or off. It is offered only when a race manager, its self car and an active path
 * manager exist. OnActive caches the node list and the car.
 */
using CarRaceLogic;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 以下内容为特有，仅供比赛的时候使用内象
/// </summary>
public class CommandRaceMis : CommandBase
{
    public CommandRaceMis() : base()
    {
    }

    CarView selfCar;
    int raceNodeLen;
    bool togAutoMove = false;
    List<RacePathNode> nodeList;
    string strNodeIndex = string.Empty;

    public override string CommandName()
    {
        return "比赛杂项";
    }

    public override void OnActive(bool val)
    {
        // The base sets CanDisplay to val, which is then replaced by the result of CanDraw.
        base.OnActive(val);
        // Reopening clears the toggle, but the component and LockedControl only follow it while
        // this pane is drawn.
        togAutoMove = false;
        if (val)
        {
            CanDisplay = CanDraw();
            if (CanDisplay)
            {
                // Read at activation and not again while the panel stays open.
                nodeList = RacePathManager.ActiveInstance.PointList;
                raceNodeLen = nodeList.Count;
                selfCar = CarRaceLogic.RaceManager.CurRaceMgr.GameData.SelfCar;
            }
        }
        else
        {
            CanDisplay = false;
        }
    }

    public override void OnDraw()
    {
        if (!CanDraw())
            return;
 
        GUILayout.BeginHorizontal();
        // With 50 nodes the label reads 0 to 49.
        GUILayout.Label("移动自己赛车到赛道节点0 至 " + (raceNodeLen - 1),GUILayout.ExpandWidth(true));
        strNodeIndex = GUILayout.TextField(strNodeIndex, GUILayout.Width(100));
        if (GUILayout.Button("转到"))
        {
            int nindex = 0;
            // The label offers nodes 0 to n-1 and the input is used as given; values outside
            // that range are ignored.
            if (int.TryParse(strNodeIndex, out nindex) && nindex >= 0 && nindex < nodeList.Count)
            {
                RacePathNode node = nodeList[nindex];
                // Fetched again here, while the toggle branch below uses the car cached in
                // OnActive.
                var selfCar = CarRaceLogic.RaceManager.CurRaceMgr.GameData.SelfCar;
                selfCar.transform.position = node.transform.position;
                selfCar.transform.rotation = node.transform.rotation;
            }
        }
        GUILayout.EndHorizontal();

        togAutoMove = GUILayout.Toggle(togAutoMove, "是否自动按照车道线路移动");
        // Written on every draw, not only when the toggle changes.
        CarRaceLogic.RaceManager.CurRaceMgr.LockedControl = togAutoMove;
        if (togAutoMove)
        {
            RaceCarAutoMove autoMove = selfCar.gameObject.GetComponent<RaceCarAutoMove>();
            if (autoMove == null)
            {
                autoMove = selfCar.gameObject.AddComponent<RaceCarAutoMove>();
            }
            autoMove.enabled = true;
        }
        else
        {
            RaceCarAutoMove autoMove = selfCar.gameObject.GetComponent<RaceCarAutoMove>();
            if (autoMove != null)
            {
                autoMove.enabled = false;
            }
        }
    }

    public bool CanDraw()
    {
        return  CarRaceLogic.RaceManager.CurRaceMgr != null
            && CarRaceLogic.RaceManager.CurRaceMgr.GameData.SelfCar != null && RacePathManager.ActiveInstance != null;
    }
}
