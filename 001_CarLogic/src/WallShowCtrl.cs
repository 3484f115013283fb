/*
 * Hides the wall when any marker point is in front of the main camera and strictly inside the
 * screen bounds, and shows it when none are.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallShowCtrl : MonoBehaviour
{
    public Transform tranWall;

    public List<Transform> tranPointList = new List<Transform>();

    public void UpdateWallVisible()
    {
        bool isVisible = false;

        for (int i = 0; i < tranPointList.Count; i++)
        {
            Vector3 wtsPos = Camera.main.WorldToScreenPoint(tranPointList[i].position);
            if (wtsPos.z > 0 && wtsPos.x > 0 && wtsPos.x < Screen.width && wtsPos.y > 0 && wtsPos.y < Screen.height)
            {
                isVisible = true;
                break;
            }
        }

        tranWall.gameObject.SetActive(!isVisible);
    }
}
