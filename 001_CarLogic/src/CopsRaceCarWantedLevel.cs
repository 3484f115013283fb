/*
 * Turns accumulated wanted experience into a level through CopsRaceWantedLevelConfig, and raises
 * events when the level moves. Experience never drops below zero.
 */
using System;
using UnityEngine;

// 通缉等级
public class CopsRaceCarWantedLevel
{
    // 当前经验
    float _exp = 0f;
    // 当前等级
    int _level = 0;
    // 前等级
    int _preLevel = 0;
    // 升级事件
    Action<int> _onLevelUp = null;
    // 等级变化事件
    Action<int> _onLevelChanged = null;

    public static readonly int MAX_LEVEL = 10;

    public float Exp { get { return _exp; } }
    public int Level { get { return _level; } }
    public int PreLevel { get { return _preLevel; } }
    public Action<int> OnLevelUp { get { return _onLevelUp; } set { _onLevelUp = value; } }
    public Action<int> OnLevelChanged { get { return _onLevelChanged; } set { _onLevelChanged = value; } }

    public CopsRaceCarWantedLevel()
    {
        ClearExp();
    }

    void CheckLevelChange()
    {
        // Fires once for each AddExp call, even when the level jumps. Going from 2 to 4 raises
        // OnLevelUp(4) and OnLevelChanged(4); dropping to 1 raises only OnLevelChanged(1).
        if (_preLevel < _level && null != _onLevelUp)
            _onLevelUp(_level);

        if (_preLevel != _level && null != _onLevelChanged)
            _onLevelChanged(_level);

        _preLevel = _level;
    }

    public void ClearExp()
    {
        _exp = 0f;
        _level = CopsRaceWantedLevelConfig.GetLevel(_exp);
        // A reset raises no event, because _preLevel is made equal to _level. With no level rows
        // loaded, _level is 1.
        _preLevel = _level;
    }

    public void AddExp(float exp)
    {
        // 计算最终经验
        _exp = Mathf.Max(_exp + exp, 0);
        _level = CopsRaceWantedLevelConfig.GetLevel(_exp);

        // 检查等级变化
        CheckLevelChange();
    }
}
