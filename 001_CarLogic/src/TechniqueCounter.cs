/*
 * A singleton that keeps a running sum of points per technique ID, the current streak of fast
 * completions and the best streak since Init. Init must run first because it creates the
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class TechniqueCounter : Singleton<TechniqueCounter>, IInit
{
    /// <summary>
    /// Values are sums of addPoint, not counts of completions.
    /// </summary>
    private Dictionary<int, int> _dicCompleteCount;

    private int _maxMutilTriggerTimes;

    private int _mutilTriggerTimes;

    public void Init()
    {
        _dicCompleteCount = new Dictionary<int, int>();
        _mutilTriggerTimes = 0;
        _maxMutilTriggerTimes = 0;
    }

    public void OnTechniqueComplete(int id, int addPoint)
    {
        if (!_dicCompleteCount.ContainsKey(id))
        {
            _dicCompleteCount.Add(id, 0);
        }
        D.Log("触发了技巧，id："+id);
        _dicCompleteCount[id] += addPoint;
    }

    public void OnMultilTrigger()
    {
        ++_mutilTriggerTimes;
        // The best streak survives breaks: streaks of 1, 2, 3, then a break and 1 still leave 3.
        if (_mutilTriggerTimes > _maxMutilTriggerTimes)
        {
            _maxMutilTriggerTimes = _mutilTriggerTimes;
        }
    }

    public void OnBreakMutilTrigger()
    {
        _mutilTriggerTimes = 0;
    }

    public int GetMutilTriggerTimes()
    {
        return _mutilTriggerTimes;
    }
}
