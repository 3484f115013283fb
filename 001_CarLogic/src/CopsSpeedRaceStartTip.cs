/*
 * Removes the start tip it sits on: Start waits _duration seconds, then destroys the whole
 * GameObject.
 */
using System.Collections;
using UnityEngine;

public class CopsSpeedRaceStartTip : MonoBehaviour
{
    /// <summary>
    /// Delay in seconds before removal; it is serialized, so the prefab can override 2.
    /// </summary>
    public float _duration = 2.0f;

    private void Awake()
    {
    }

    private void Start()
    {
        ShowTip(_duration);
    }

    private void ShowTip(float duration)
    {
        StartCoroutine(TipFinished(gameObject, duration));
    }

    private IEnumerator TipFinished(GameObject tipUIObj, float duration)
    {
        yield return new WaitForSeconds(duration);
        if (null != tipUIObj)
        {
            Destroy(tipUIObj);
        }
    }
}
