/*
 * Places a minimap camera each frame: it eases a stored rotation toward the target's, keeps only
 * its horizontal heading, tilts that down by _leanFactor, and backs the camera _minimapLevel units
 * along it from a point DistanceForward ahead of the target.
 */
using System;
using UnityEngine;
using Glow11;

#pragma warning disable 0618

public class UIGame_MiniMapCamera : MonoBehaviour
{
    private Quaternion _rotation = Quaternion.identity;
    private float _prevTick = 0f;
    public Transform _target;
    public float _leanFactor = 1f;
    public float _minimapLevel = 90f;
    public float DistanceForward;

    void Start()
    {
        _rotation = Quaternion.identity;
        _prevTick = 0f;
    }

    /// <summary>
	/// Update once per frame
    //  原理：暂存一个之前的rotation值，每帧插值成最新的rotation(mini地图需要乘以一个offset value)
	/// </summary>
    void Update()
    {
        if (_target == null)
        {
            return;
        }

        if (_prevTick <= 0f)
        {
            //not set and default
            _rotation = _target.localRotation;
            _prevTick = Time.time;
        }

        var localPos = _target.position;

        var localRotation = _target.localRotation;

        var futurePos = localPos + localRotation * Vector3.forward * DistanceForward ;


        // At 60 fps t ≈ 0.0167 / 1.5 ≈ 0.011, so each frame closes about 1% of the remaining gap.
        float t = Mathf.Clamp01((Time.time - _prevTick) / 1.5f);
    
        // q and -q are the same rotation; flipping the stored one keeps Slerp on the shorter arc.
        if (Quaternion.Dot(_rotation, localRotation) < 0f) QuaUnaryNegative(ref _rotation);
    
        _rotation = Quaternion.Slerp(_rotation, localRotation, t);
        _prevTick = Time.time;
        
        Vector3 normalized = _rotation * Vector3.forward;
        normalized.y = (0f);
        normalized.Normalize();
        // The tilt below horizontal is atan(1 / _leanFactor), so a factor of 1 gives 45 degrees.
        Vector3 direction = (normalized * _leanFactor - Vector3.up).normalized;

        transform.localRotation = Quaternion.LookRotation(direction, Vector3.up);

        transform.position = futurePos - (direction * _minimapLevel);
    }

    void QuaUnaryNegative(ref Quaternion q)
    {
        q.x *= -1f;
        q.y *= -1f;
        q.z *= -1f;
        q.w *= -1f;
    }
}
