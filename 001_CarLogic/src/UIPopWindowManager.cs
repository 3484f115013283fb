/*
 * Calls Pop on the shared PopWindowList at most once per 1.5 seconds of scaled game time.
 */
using UnityEngine;

public class UIPopWindowManager : MonoBehaviour
{
    private float mNextTime = 0.0f;
    public void Update()
    {
        if (Time.time > mNextTime)
        {
            Singleton<PopWindowList>.Instance.Pop();            
            mNextTime = Time.time + 1.5f;
        }
    }
}
