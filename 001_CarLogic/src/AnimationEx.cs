using System;
using UnityEngine;

/// <summary>
/// Plays a time range (in seconds) of the Animation's clip on this object, stops at its end and
/// then calls OnFinishCallBack.
/// </summary>
public class AnimationEx : MonoBehaviour
{
    public event Action OnFinishCallBack;

    private float _end;
    private bool _playing;

    public bool isPlaying { get { return _playing; } }

    AnimationState State
    {
        get
        {
            Animation anim = GetComponent<Animation>();
            return anim[anim.clip.name];
        }
    }

    public void Play(float from, float to)
    {
        AnimationState state = State;
        state.time = from;
        state.speed = 1f;
        GetComponent<Animation>().Play(state.name);
        _end = to;
        _playing = true;
    }

    void Update()
    {
        if (!_playing || State.time < _end)
        {
            return;
        }
        State.time = _end;
        State.speed = 0f;
        _playing = false;
        if (OnFinishCallBack != null)
        {
            OnFinishCallBack();
        }
    }
}
