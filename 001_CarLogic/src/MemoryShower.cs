/*
 * Formats device memory figures for the FPSShower message table. Start stores the total system
 * memory as a "/N" suffix and logs once. updateFreeMemory writes free memory, and on iOS also used
 * memory, under fixed keys. Update is empty.
 */
using UnityEngine;
using System;


public class MemoryShower : MonoBehaviour
{
    float lastTime;
    public float Interval = 1;

    string total = "0";

    public void Start()
    {
        // systemMemorySize is in megabytes, and each value written below is followed by this
        // suffix.
        total = "/" + SystemInfo.systemMemorySize;
        D.LogError("MemShower start()");

    }


    public void Update()
    {
    }

    AndroidJavaObject ano;

    void updateFreeMemory()
    {
        long freeMem = SystemInfoUtil.GetFreeMemory();
        long usedMem = SystemInfoUtil.GetUsedMemory();

        if (Application.platform == RuntimePlatform.Android)
        {
            // Divides by 1000 and then scales by 0.001, one million in all; a reading of 2,500,000
            // shows as 2.5.
            float floatspaceFreeMem = 0.001f * (freeMem / 1000f);
            FPSShower.Messages["Free Memory"] = floatspaceFreeMem.ToString() + total;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The shift divides by 1024 with integer truncation before scaling; 2,048,000 becomes
            // 2000 and then shows as 2.
            float floatspaceFreeMem = 0.001f * (freeMem >> 10);
            FPSShower.Messages["Free Memory"] = floatspaceFreeMem.ToString() + total;

            // Used memory is scaled the Android way, not by the shift above; other platforms write
            // no entry.
            floatspaceFreeMem = 0.001f * (usedMem / 1000f);
            FPSShower.Messages["Used Memory"] = floatspaceFreeMem.ToString() + total;
        }
    }

}
