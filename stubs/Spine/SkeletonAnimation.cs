// Stand-in for spine-unity (not rebuilt): the skeleton components keep the animation name, loop, time scale and track animations set on them.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
    }

    public class AtlasPage
    {
    }

    public class Event
    {
    }

    public class AnimationState
    {
        public readonly Dictionary<int, string> Tracks = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Tracks[trackIndex] = animationName;
        }
    }
}

public class SkeletonRenderer : MonoBehaviour
{
    public virtual void Reset()
    {
    }
}

public class SkeletonAnimation : SkeletonRenderer
{
    public Spine.AnimationState state = new Spine.AnimationState();
    public bool loop;
    public float timeScale = 1;
    public string AnimationName;

    public virtual void Update(float deltaTime)
    {
    }
}
