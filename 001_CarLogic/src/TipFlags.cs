/*
 * Keeps the weak-guide progress list, one int per FocusId indexed by the enum's numeric value.
 * Update replaces the list from outside and SendToServer pushes it back. An id whose name contains
 * "focus" stores its current step as a plain number. An id containing "passive" stores completed
 * steps as bits, with step n at bit n-1. SaveStepDone writes and sends at once, while GetStepDone
 * and GetStep only read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TipFlags : Singleton<TipFlags>, IInit
{
    /// <summary>
    /// Starts with capacity 32 but no entries, so Init has nothing to zero until Update has
    /// supplied a list.
    /// </summary>
    private List<int> Flags = new List<int>(32);

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < Flags.Count; ++i)
        {
            Flags[i] = 0;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="list"></param>
    public void Update(List<int> list)
    {
        if (list == null)
            return;
        else
            Flags = list;

        string flagList = string.Empty;
        for (int i = 0; i < Flags.Count; ++i)
        {
            flagList += Flags[i] + " ";
        }
        D.Log(flagList);
    }

    /// <summary>  
    /// 将一个位域转换为 int 整型（0 ~ 2 的 32 次方）。位域  
    /// 指的是一个包含 0 或者 1 的 BitArray 值。  
    /// </summary>  
    /// <param name="ba">要转换成整型的位域</param>  
    /// <returns>一个转换后的整型 </returns>  
    public int GetInt(BitArray ba)
    {

        // Any input that is not exactly 32 bits yields 0; a set bit 31 makes the result negative.
        if (ba == null || ba.Count != 32)
            return 0;

        int retVal = 0;
        for (int i = ba.Count - 1; i >= 0; i--)
        {
            if (ba[i])
                retVal |= 1 << i;
        }
        return retVal;
    }

    /// <summary>
    /// 发送到服务器
    /// </summary>
    public void SendToServer()
    {
        AccountSend.SetWeakGuideFlags(Flags);
    }

    /// <summary>
    /// 保存步骤
    /// </summary>
    /// <param name="id"></param>
    /// <param name="step"></param>
    public void SaveStepDone(FocusId id, int step)
    {
        D.Log("FocusTip SendStepDone FocusId:\t" + id + " SaveStep:\t" + step);
        string str = id.ToString().ToLower();
        if (str.Contains("focus"))
        {
            // Focus ids overwrite the stored step outright.
            Flags[(int)id] = step;
        }
        else if (str.Contains("passive"))
        {
            int[] binary = { Flags[(int)id] };
            BitArray ba = new BitArray(binary);

            if (step < 0 || step > 31)
            {
                D.LogWarning("移位溢出啦");
                return;
            }

            // Example: saving step 3 on a stored 1 sets bit 2, so the flag becomes 5.
            step -= 1;
            ba[step] = true;
            int tmp = GetInt(ba);
            Flags[(int)id] = tmp;
        }

        // Reached for focus ids, passive ids and names matching neither; only the out-of-range
        // return above skips the send.
        SendToServer();
    }

    /// <summary>
    /// 获取步骤是否完成
    /// </summary>
    /// <param name="id"></param>
    /// <param name="step"></param>
    /// <returns></returns>
    public bool GetStepDone(FocusId id, int step)
    {
        string str = id.ToString().ToLower();
        if (str.Contains("focus"))
        {
            // 当前进行步骤
            return Flags[(int)id] == step;
        }
        else if (str.Contains("passive"))
        {
            if (step < 0 || step > 31)
                return false;

            step -= 1;
            int tmp = Flags[(int)id];
            int isDoneFlags = tmp & (1 << step);
            return isDoneFlags != 0;
        }

        return false;
    }

    /// <summary>
    /// 获取一个弱指引id对应的步骤
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetStep(FocusId id)
    {
        int idInt = (int)id;
        if (idInt < 0 || idInt >= Flags.Count)
        {
            return -1;
        }

        string str = id.ToString().ToLower();
        if (str.Contains("focus"))
        {
            return Flags[idInt];
        }
        else if (str.Contains("passive"))
        {
            int[] binary = { Flags[idInt] };
            BitArray ba = new BitArray(binary);
            // Returns the index of the lowest clear bit. With steps 1 and 2 saved, bits 0 and 1
            // are set and the result is 2. If all 32 bits are set, the loop falls through to -1.
            for (int i = 0; i < ba.Count; ++i)
            {
                if (ba[i] == false)
                {
                    return i;
                }
            }
        }

        return -1;
    }
}
