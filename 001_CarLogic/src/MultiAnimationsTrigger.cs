/*
 * Plays per-index animations on a set of Animation components as colliders on selected layers
 * enter and leave this object's box trigger. Colliders inside are tracked in a set, so enter
 * animations fire for each new arrival and end animations fire only when the last one leaves. A
 * per-Animation status keeps the same state from replaying.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class MultiAnimationsTrigger : MonoBehaviour
{
    enum AnimStatus
    {
        None,
        Entered,
        Stayed,
        Exited,
    }

    public Animation[] AnimObjects;
    public LayerMask CheckLayerMask;
    public string[] EnterAnimNames;
    public string[] StayAnimNames;
    public string[] EndAnimNames;

    private Dictionary<Animation, AnimStatus> _objStatus;
    private Collider _selfCollider;
    private HashSet<Collider> _otherColliders = new HashSet<Collider>();

    void Awake()
    {
        _selfCollider = gameObject.GetComponent<BoxCollider>();
        if (null != _selfCollider)
        {
            // Making the collider a trigger means Unity sends the OnTrigger callbacks below.
            _selfCollider.isTrigger = true;
        }

        if (null == _objStatus)
            _objStatus = new Dictionary<Animation, AnimStatus>();
        for (int i = 0; i < AnimObjects.Length; i++)
        {
            if (null != AnimObjects[i])
            {
                _objStatus[AnimObjects[i]] = AnimStatus.None;
            }
        }
    }

    private bool CheckLayer(GameObject obj)
    {
        // Returns true only when the object's layer bit is in the mask; for example, layer 8 gives
        // 256, which passes if the mask includes 256.
        int objLayerMask = (1 << obj.layer) & (int)CheckLayerMask;
        return objLayerMask == (1 << obj.layer);
    }

    void TryPlayAnimation(string[] animNames, AnimStatus nextStatus)
    {
        if (null != animNames && null != AnimObjects)
        {
            for (int i = 0; i < AnimObjects.Length; i++)
            {
                // Names pair with AnimObjects by index. A missing or empty name leaves that
                // object's animation and status untouched. An Animation listed twice plays only at
                // its first named index, because its status already matches by the time the later
                // index is reached.
                if (null != AnimObjects[i] && (_objStatus[AnimObjects[i]] != nextStatus))
                {
                    if (i < animNames.Length && (!System.String.IsNullOrEmpty(animNames[i])))
                    {
                        AnimObjects[i].Play(animNames[i]);
                        _objStatus[AnimObjects[i]] = nextStatus;
                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (CheckLayer(other.gameObject) && !_otherColliders.Contains(other))
        {
            _otherColliders.Add(other);
            TryPlayAnimation(EnterAnimNames, AnimStatus.Entered);
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Only colliders not already tracked reach this point, so a collider added through
        // OnTriggerEnter never plays the stay animations.
        if (CheckLayer(other.gameObject) && !_otherColliders.Contains(other))
        {
            _otherColliders.Add(other);
            TryPlayAnimation(StayAnimNames, AnimStatus.Stayed);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (CheckLayer(other.gameObject) && _otherColliders.Contains(other))
        {
            _otherColliders.Remove(other);
            if (_otherColliders.Count == 0)
            {
                TryPlayAnimation(EndAnimNames, AnimStatus.Exited);
            }
        }
    }
}
