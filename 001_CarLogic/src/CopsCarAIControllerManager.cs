/*
 * Holds the cop cars of a race and commands them as a group. Cars are registered into a level list
 * that every level-filtered command walks. Cars that start chasing also join a distance list,
 * which alone receives skill ticks and hits. Update, throttled to 0.1 s, sorts that list so the
 * cars closest to the target act first, and lets each car try a skill. Cars join the chase either
 * through SaveCarStateInfos, LocatCopCars and RunningCopCars in that order, because Running only
 * starts located cars and copies saved state, or directly through StartChase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class CopsCarAIControllerManager
{
    private float _lastUpdateTime;
    /// <summary>
    /// Throttle for Update, so skills are tried at most ten times a second.
    /// </summary>
    private float _updateInterval = 0.1f;
    /// <summary>
    /// Every registered car; ordered by level only after SortByLevel.
    /// </summary>
    private List<CopsCarAIController> _copCarsSortByLevel = new List<CopsCarAIController>();
    /// <summary>
    /// Cars that have started chasing, re-sorted each tick by gap with the nearest first.
    /// </summary>
    private List<CopsCarAIController> _copCarsSortByDistance = new List<CopsCarAIController>();
    private Action<CopsCarAIController, CarLogic.RaceItemBase> _usedSkillCallback;

    public Action<CopsCarAIController, CarLogic.RaceItemBase> UsedSkillCallback { set { _usedSkillCallback = value; } }
    public List<CopsCarAIController> CopCarsSortByLevel { get { return _copCarsSortByLevel; } }

    /// <summary>
    /// True if any registered car is Running and active.
    /// </summary>
    public bool HasCopCarRunning()
    {
        if (null != _copCarsSortByLevel && _copCarsSortByLevel.Count > 0)
        {
            for (int i = 0; i < _copCarsSortByLevel.Count; ++i)
            {
                if (_copCarsSortByLevel[i].CarStatus == CopCarStatus.Running && _copCarsSortByLevel[i].gameObject.activeSelf)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void Update()
    {
        if (Time.time - _lastUpdateTime >= _updateInterval)
        {
            // Sorting first gives closer cars first pick of a skill, because a skill used by one
            // car stamps the shared last-use time that the others check.
            SortByDistance();
            for (int i = 0; i < _copCarsSortByDistance.Count; ++i)
            {
                _copCarsSortByDistance[i].TryUseCarSkill(_usedSkillCallback);
            }
            _lastUpdateTime = Time.time;
        }
    }

    public void OnHitCar(CarView carView)
    {
        // Only cars in the distance list can be slowed by a hit.
        for (int i = 0; i < _copCarsSortByDistance.Count; ++i)
        {
            if (_copCarsSortByDistance[i].SelfView == carView)
            {
                _copCarsSortByDistance[i].OnHit();
                break;
            }
        }
    }

    /// <summary>
    /// Starts every car at or below wantedLevel that is neither Running nor destroyed; returns true
    /// if at least one car started.
    /// </summary>
    public bool StartChase(int wantedLevel)
    {
        bool success = false;
        for (int i = 0; i < _copCarsSortByLevel.Count; ++i)
        {
            if (_copCarsSortByLevel[i].Config.level <= wantedLevel && _copCarsSortByLevel[i].CarStatus != CopCarStatus.Running && _copCarsSortByLevel[i].CarStatus != CopCarStatus.Destroy)
            {
                _copCarsSortByLevel[i].StartChase();
                AddDistanceCarList(_copCarsSortByLevel[i]);
                success = true;
            }
        }

        return success;
    }

	/// <summary>
	/// Only the status changes here; each car's own Update then pauses its AI because it is no
	/// longer Running.
	/// </summary>
	public void ExitPursuitArea ()
	{
		for (int i = 0; i < _copCarsSortByLevel.Count; ++i)
		{
            if (_copCarsSortByLevel[i].CarStatus != CopCarStatus.Destroy)
            {
                _copCarsSortByLevel[i].CarStatus = CopCarStatus.Stop;
            }
		}
	}

    /// <summary>
    /// False as soon as one car is closer than distance behind the target.
    /// </summary>
    public bool IsCopsFarEnough(float distance)
    {
        bool enough = true;
        for (int i = 0; i < _copCarsSortByLevel.Count; ++i)
        {
            if (!_copCarsSortByLevel[i].IsCopsFarEnough(distance))
            {
                enough = false;
                break;
            }
        }

        return enough;
    }
	
    public void StopChase()
    {
        for (int i = 0; i < _copCarsSortByLevel.Count; ++i)
        {
            _copCarsSortByLevel[i].StopChase();
        }
        // With the distance list empty, skill ticks and hit handling stop until cars start again.
        _copCarsSortByDistance.Clear();
    }

	public void SaveCarStateInfos (int wantedLevel)
	{
        for (int i = 0; i < _copCarsSortByLevel.Count; ++i)
        {
            if (_copCarsSortByLevel[i].Config.level <= wantedLevel && _copCarsSortByLevel[i].CarStatus != CopCarStatus.Destroy)
            {
                _copCarsSortByLevel[i].SaveCarStateInfo();
            }
        }
	}

	public void RunningCopCars (int wantedLevel)
	{
        for (int i = 0; i < _copCarsSortByLevel.Count; ++i)
        {
            if (_copCarsSortByLevel[i].Config.level <= wantedLevel && _copCarsSortByLevel[i].CarStatus != CopCarStatus.Running && _copCarsSortByLevel[i].CarStatus != CopCarStatus.Destroy)
            {
                _copCarsSortByLevel[i].Running();
                AddDistanceCarList(_copCarsSortByLevel[i]);
            }
        }
	}

    /// <summary>
    /// Puts each eligible car on a spawn point, taking points from the end of the array. At least 6
    /// points are computed, so spacing stays the same for small groups; for example, 2 cars get
    /// points 5 and 4.
    /// </summary>
    public void LocatCopCars(int wantedLevel, Transform locatTrans)
    {
        int totalCar = GetCarCountByLevel(wantedLevel);
        var newTotalCar = Mathf.Max(totalCar, 6);
        Vector3[] locatPoints = GetLocatPoints(locatTrans, newTotalCar);
        var length = locatPoints.Length;
        for (int i = 0; i < _copCarsSortByLevel.Count; ++i)
        {
            if (_copCarsSortByLevel[i].Config.level <= wantedLevel && _copCarsSortByLevel[i].CarStatus != CopCarStatus.Destroy)
            {
                _copCarsSortByLevel[i].transform.position = locatPoints[--length];
                _copCarsSortByLevel[i].transform.rotation = locatTrans.rotation;
                _copCarsSortByLevel[i].Locate();
            }
        }
    }

    private int GetCarCountByLevel(int wantedLevel)
    {
        int count = 0;
        for (int i = 0; i < _copCarsSortByLevel.Count; ++i)
        {
            if (_copCarsSortByLevel[i].Config.level <= wantedLevel && _copCarsSortByLevel[i].CarStatus != CopCarStatus.Destroy)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Spreads points across 80% of the marker's x scale, split into totalCar + 1 gaps, alternating
    /// sides with growing offsets along its right axis. With a gap of 1, 6 cars sit at -0.5, +0.5,
    /// -1.5, +1.5, -2.5, +2.5, and 5 cars sit at 0, +1, -1, +2, -2.
    /// </summary>
    private Vector3[] GetLocatPoints(Transform locatTrans, int totalCar)
    {
        if (locatTrans == null)
        {
            return null;
        }

        float distance = locatTrans.localScale.x * 0.8f;

        if (totalCar > 12)
        {
            D.LogWarning("Too much Car: " + totalCar);
        }
        Vector3[] carPoints = new Vector3[totalCar];

        float averDistance = distance / (totalCar + 1);

        Vector3 forward = locatTrans.right.normalized;
        Vector3 point = (totalCar & 1) == 0 ? (locatTrans.position - forward * 0.5f * averDistance) : locatTrans.position;
        for (int i = 0; i < totalCar; i++)
        {
            forward = -forward;
            Vector3 rayPoint = point = point + (i) * averDistance * forward;
            rayPoint.y += 5f;
            RaycastHit hit;
            // Casts down from 5 above, up to 20, against layer 8 only; on a miss the raised point
            // is kept as the spawn point.
            if (!Physics.Raycast(rayPoint, Vector3.down, out hit, 20f, 1 << 8))
            {
                D.LogWarning("No road found at " + i);
                carPoints[i] = rayPoint;
            }
            else
            {
                var loadCarLocation = hit.point + CarLogic.RaceConfig.PlayerLocOffset;
                carPoints[i] = loadCarLocation;
            }
        }

        return carPoints;
    }

    public void AddLevelCarList(CopsCarAIController car)
    {
        // A car that is already registered is not added twice.
        if (!_copCarsSortByLevel.Contains(car))
        {
            _copCarsSortByLevel.Add(car);
        }
    }

    public void AddDistanceCarList(CopsCarAIController car)
    {
        if (!_copCarsSortByDistance.Contains(car))
        {
            _copCarsSortByDistance.Add(car);
        }
    }

    public void ClearCars()
    {
        _copCarsSortByLevel.Clear();
        _copCarsSortByDistance.Clear();
    }

    public void SortByLevel()
    {
        if (_copCarsSortByLevel.Count > 1)
        {
            // Orders by config level, ascending.
            _copCarsSortByLevel.Sort((CopsCarAIController a, CopsCarAIController b) =>
            {
                return a.Config.level - b.Config.level;
            });
        }
    }

    public void SortByDistance()
    {
        if (_copCarsSortByDistance.Count > 1)
        {
            // Orders by FarFromTarget, ascending, so the smallest gap comes first.
            _copCarsSortByDistance.Sort((CopsCarAIController a, CopsCarAIController b) =>
            {
                if (a.FarFromTarget > b.FarFromTarget)
                {
                    return 1;
                }
                else if (a.FarFromTarget < b.FarFromTarget)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            });
        }
    }
}
