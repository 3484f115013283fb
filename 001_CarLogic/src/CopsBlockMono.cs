/*
 * Holds the per-object data of spawned lines and mission markers; CopsBlockBuilder fills these
 * fields right after creating each object. CopsLineMono also answers lap checks and toggles its
 * Effect child.
 */
using System;
using UnityEngine;

/// <summary>
/// 拦截区Mono
/// </summary>
public class CopsLineMono : AbstractView
{
    public int GroupID = 0;
    public int ID = -1;
    public int TextID = 0;
    public string AudioStr = string.Empty;
    public CopsLineType Type = CopsLineType.None;
	public System.Collections.Generic.List<int> Laps = new System.Collections.Generic.List<int>();

    public bool IsRightLap(int lap)
    {
        // Laps stores one-based lap numbers while lap is zero-based, so lap 0 matches an entry of
        // 1.
        return this.Laps.Contains(lap + 1);
    }

	/// <summary>
	/// Shows or hides the direct child named Effect. The builder keeps that child only on End
	/// lines, so on other lines this does nothing.
	/// </summary>
	public void ActiveEffect(bool isActive)
    {
        Transform effTrans = this.transform.Find("Effect");
        if (effTrans != null)
        {
            effTrans.gameObject.SetActive(isActive);
        }
    }
}

public class CopsMissionMono : AbstractView
{
    public int ID = -1;
    public int TextID = 0;
    public int Lap = 1;
    public string AudioStr = string.Empty;
}
