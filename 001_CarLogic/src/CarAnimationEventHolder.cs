/// <summary>
/// Receives the clip events CarAnimationController injects, which Unity calls by name on the
/// Animation's object. Each handler invokes its optional delegate, then sends a CarAnim_ message up
/// through this object and its parents, where PRSCarAnimation reacts to the start messages.
/// </summary>
public class CarAnimationEventHolder : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Start delegates get the clip length from the event; end delegates take no argument.
    /// </summary>
    public System.Action<float> AcPersonIdleStart;
    public System.Action AcPersonIdleEnd;

    public System.Action<float> AcToPersonStart;
    public System.Action AcToPersonEnd;

    public System.Action<float> AcToCarStart;
    public System.Action AcToCarEnd;

    public System.Action<float> AcRaceShowStart;
    public System.Action AcRaceShowEnd;

    public void PersonIdleAnimationStart(float duration)
    {
        if (AcPersonIdleStart != null)
        {
            AcPersonIdleStart(duration);
        }
        // DontRequireReceiver keeps the message silent when no component up the hierarchy handles
        // it.
        SendMessageUpwards("CarAnim_PersonIdleStart", duration, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }

    public void PersonIdleAnimationEnd()
    {
        if (AcPersonIdleEnd != null)
        {
            AcPersonIdleEnd();
        }
        SendMessageUpwards("CarAnim_PersonIdleEnd", UnityEngine.SendMessageOptions.DontRequireReceiver);
    }

    public void ToPersonAnimationStart(float duration)
    {
        if (AcToPersonStart != null)
        {
            AcToPersonStart(duration);
        }
        SendMessageUpwards("CarAnim_ToPersonStart", duration, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The float matches the event's parameter and is not passed on.
    /// </summary>
    public void ToPersonAnimationEnd(float duration)
    {
        if (AcToPersonEnd != null)
        {
            AcToPersonEnd();
        }
        SendMessageUpwards("CarAnim_ToPersonEnd", UnityEngine.SendMessageOptions.DontRequireReceiver);
    }

    public void ToCarAnimationStart(float duration)
    {
        if (AcToCarStart != null)
        {
            AcToCarStart(duration);
        }
        SendMessageUpwards("CarAnim_ToCarStart", duration, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }

    public void ToCarAnimationEnd(float duration)
    {
        if (AcToCarEnd != null)
        {
            AcToCarEnd();
        }
        SendMessageUpwards("CarAnim_ToCarEnd", UnityEngine.SendMessageOptions.DontRequireReceiver);
    }

    public void RaceShowStart(float duration)
    {
        if (AcRaceShowStart != null)
        {
            AcRaceShowStart(duration);
        }
        SendMessageUpwards("CarAnim_RaceShowStart", duration, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }

    public void RaceShowEnd(float duration)
    {
        if (AcRaceShowEnd != null)
        {
            AcRaceShowEnd();
        }
        // Unlike the other end messages this one forwards the float, which the injected event sets
        // to 0.
        SendMessageUpwards("CarAnim_RaceShowEnd", duration, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }
}
