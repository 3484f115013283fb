/*
 * Advances every particle system under this object, inactive ones included, by real elapsed time
 * each frame, so they keep playing at normal speed whatever Time.timeScale is.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleRealTimeAnimator : MonoBehaviour
{
    double lastTime = 0;

    List<ParticleSystem> particleList = null;

    void Awake()
    {
        particleList = new List<ParticleSystem>();
        ParticleSystem[] rayObjs = this.GetComponentsInChildren<ParticleSystem>(true);
        if (rayObjs != null && rayObjs.Length > 0) particleList.AddRange(rayObjs);
    }

    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // Time.realtimeSinceStartup ignores timeScale; the gap since the previous frame is the
        // step.
        var deltaTime = Time.realtimeSinceStartup - (float)lastTime;

        // Simulate advances child systems too and does not restart, so each call continues from
        // the previous state.
        for (int i = 0; i < particleList.Count; ++i)
            particleList[i].Simulate(deltaTime, true, false);


        lastTime = Time.realtimeSinceStartup;
    }
}
