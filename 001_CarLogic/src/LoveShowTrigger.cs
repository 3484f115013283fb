/*
 * A clickable trigger that reports once whether it was clicked before a timeout ran out. Show arms
 * the timeout coroutine, and either OnClicked or the timeout hides the object and calls the
 * callback with the click flag. Show does not activate the object itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class LoveShowTrigger:MonoBehaviour
{
    private bool _isClicked;
    private Action<bool> _finishedCallback;
    private float _timeout = 2.0f;
    private int _showId;

    void Start()
    {

    }

    private void Callback()
    {

        if(_finishedCallback != null)
        {
            _finishedCallback(_isClicked);
        }
    }

    public void Show(Action<bool> finished,float timeout)
    {
        _finishedCallback = finished;
        _timeout = timeout;
        _isClicked = false;
        _showId++;
        // The coroutine runs on a global MonoBehaviour, so hiding this object does not stop it.
        // The _showId counter makes a timeout from an earlier Show do nothing.
        Singleton<GlobalDelegate>.Instance.View.StartCoroutine(TriggerTimeout());
    }

    public void OnClicked()
    {
        _isClicked = true;
        Hide();
        Callback();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public IEnumerator TriggerTimeout()
    {
        int showId = _showId;
        yield return new WaitForSeconds(_timeout);

        // Fires only if there was no click and no newer Show has started since this coroutine
        // began.
        if(!_isClicked && showId == _showId)
        {
            Hide();
            Callback();
        }
    }

}
