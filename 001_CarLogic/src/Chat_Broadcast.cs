/*
 * Scrolls one broadcast item from right to left at a fixed speed and flags when it has fully left
 * view. startShow resets the timer and start position and measures the child named "item". Update
 * moves the item by elapsed real time, unaffected by Time.timeScale, and calls endShow, which sets
 * the isEnd flag that ChatNoticeView polls.
 */
using UnityEngine;


public class Chat_Broadcast : MonoBehaviour
{

    //info
    public Transform playItem;
    public bool isEnd = false;

    //local
    private float startTime;
    private float itemWidth;
    private bool isShow = true;

    //variable
    private float rateX = 120;
    private float offsetX = 30;
    private float startX = 300;

    public void startShow()
    {
        isEnd = false;
        startTime = Time.realtimeSinceStartup;
        Vector3 oldPosition = playItem.localPosition;

        playItem.localPosition = new Vector3(startX + offsetX, oldPosition.y, oldPosition.z);
        Transform item = playItem.FindChild("item");
        if (item != null)
        {
            itemWidth = NGUIMath.CalculateRelativeWidgetBounds(item).size.x;
            isShow = true;
        }
    }

    void Update()
    {
        if (isShow)
        {
            float dTime = Time.realtimeSinceStartup - startTime;
            float distance = rateX * dTime;
            Vector3 oldPosition = playItem.localPosition;

            playItem.localPosition = new Vector3(startX + offsetX - distance, oldPosition.y, oldPosition.z);
            // Ends once x passes -(startX + itemWidth + offsetX). For example, a 200-wide item
            // travels from 330 to below -530, which is 860 units, or about 7.2 seconds at 120
            // units per second.
            if (playItem.localPosition.x < -startX - itemWidth - offsetX)
            {
                endShow();
            }
        }
    }

    public void endShow()
    {
        isShow = false;
        isEnd = true;
    }
}
