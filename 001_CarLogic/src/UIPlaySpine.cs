/*
 * Drives a SkeletonAnimation on the same GameObject by hand, using the skeleton's timeScale to run
 * or freeze it. Each Update advances the skeleton with either unscaled or scaled frame time. Play,
 * Stop and Pause set the playback state. The chosen animation name reaches the skeleton on the
 * next Update after Play or Stop, not at once.
 */
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
public class UIPlaySpine : MonoBehaviour {

    private SkeletonAnimation ani;

    public bool loop;

    public bool ingoreTimeScale = true;

    /// <summary>
    /// Set by Play and Stop, and cleared by Pause or by Update once _AnimationName has been pushed
    /// to the skeleton.
    /// </summary>
    private bool IsChangeAnimation;	

    public bool playOnAwake = true;

    private string _AnimationName = string.Empty;

    void Awake()
    {
        ani = GetComponent<SkeletonAnimation>();
        Stop();
        // Stop runs first so the skeleton starts frozen. When no name has been set yet, the
        // skeleton's own animation name is adopted.
        if (string.IsNullOrEmpty(_AnimationName))
        {
            if (!string.IsNullOrEmpty(ani.AnimationName))
            {
                AnimationName = ani.AnimationName;
            }
        }
        if (playOnAwake)
        {
            Play();
        }
    }

    public bool Visble
    {
        get
        {
            return GameObjectTools.GetActive(gameObject);
        }
        set
        {
            gameObject.SetActive(value);
        }
    }

    public string AnimationName
    {
        get { return _AnimationName; }
        set
        {
            // Empty names and names containing none in any letter case, such as None, are ignored,
            // and the previous name is kept.
            if (string.IsNullOrEmpty(value) || value.ToLower().Contains("none"))
            {
                return;
            }
            _AnimationName = value;
        }
    }

    public void Play()
    {
        if(null == ani)
            ani = GetComponent<SkeletonAnimation>();
        ani.Reset();
        Visble = true;
        ani.loop = loop;
        ani.timeScale = 1.0f;

        IsChangeAnimation = true;
    }

    public void Stop()
    {
        if (null == ani)
            ani = GetComponent<SkeletonAnimation>();
        ani.Reset();
        ani.loop = loop;
        // Stop differs from Play by freezing timeScale at 0 after the reset, and it leaves
        // visibility unchanged.
        ani.timeScale = 0;
        IsChangeAnimation = true;
    }

    public void Pause()
    {
        if (null == ani)
            ani = GetComponent<SkeletonAnimation>();
        ani.timeScale = 0;
        // Pause keeps the current pose: there is no reset, and any pending name change is
        // cancelled.
        IsChangeAnimation = false;
    }

    public void Snap(string animation)
    {
        // Writes straight to the skeleton without changing _AnimationName, so the next Play or
        // Stop switches back to that name. It relies on Awake having cached ani.
        ani.AnimationName = animation;
        ani.Reset();

        ani.timeScale = 0;
    }

    void Update()
    {
        if (IsChangeAnimation)
        {
            ani.AnimationName = _AnimationName;
            IsChangeAnimation = false;
        }

        float tmpTime = ingoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        // The skeleton's timeScale scales this delta, so after Stop, Pause or Snap nothing
        // advances until Play sets timeScale back to 1.
        ani.Update(tmpTime);
    }
}
