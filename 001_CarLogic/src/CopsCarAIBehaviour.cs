/*
 * Holds the settings for a cop car AI action: a distance window, a skill id and speed boost
 * values. The boost is converted into a velocity once, at construction. IsInRange tests a distance
 * against the window.
 */
using CarLogic;
using UnityEngine;



public class CopsCarAIBehaviour
{
    private float _minDistance;
    private float _maxDistance;
    private RaceItemId _skillID;

    /// <summary>
    /// 速度提升值
    /// </summary>
    private float _deltaSpeed;
    /// <summary>
    /// 速度倍率  增加的速度比例是目标车辆加速的百分之_speedScale
    /// </summary>
    private float _speedScale;
    /// <summary>
    /// 车辆增加的实际速度
    /// </summary>
    private float _deltaVelocity;

    public CopsCarAIBehaviour(float min, float max, RaceItemId skillId, float deltaSpeed, float speedScale)
    {
        _minDistance = min;
        _maxDistance = max;
        _skillID = skillId;
        _deltaSpeed = deltaSpeed;
        _speedScale = speedScale;

        // For example, a deltaSpeed of 108 gives 108 / 3 = 36, then 36 / 3.6 = 10.
        _deltaVelocity = _deltaSpeed / 3f / 3.6f;
    }

    public float DeltaVelocity
    {
        get { return _deltaVelocity; }
    }

    public float SpeedScale
    {
        get { return _speedScale; }
    }

    public RaceItemId SkillId
    {
        get { return _skillID; }
    }

    /// <summary>
    /// Both ends are inclusive, and if min is greater than max no distance is ever in range.
    /// </summary>
    public bool IsInRange(float distance)
    {
        if (distance >= _minDistance && distance <= _maxDistance)
        {
            return true;
        }
        return false;
    }
}
