/*
 * Transform mover contract: play with MoverParams, pause, stop, reset, per-frame update and time
 * seeking.
 */
using UnityEngine;

public interface ITransformMover
{
    bool IsPlaying { get; }
    void Play(MoverParams param);
    void Pause();
    void Stop();
    void Update();
    void Reset();
    void SetTime(float time);
}
