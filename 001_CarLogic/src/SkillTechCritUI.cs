/*
 * Groups a time, a crit value and a callback, with no logic of its own.
 */
using System;

public class SkillTechCritUI
{
    public float time;
    public int crit;
    public Action callback;
}
