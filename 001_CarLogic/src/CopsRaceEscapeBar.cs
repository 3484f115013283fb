/*
 * Drives a bar whose foreground grows as the player car closes in on an end point, measured
 * against the distance at the moment Show was called. Update rescales the bar every frame, but
 * only while both targets are set. Hide clears the targets, fills the bar and deactivates the
 * object.
 */
using UnityEngine;

public class CopsRaceEscapeBar : MonoBehaviour
{
    private GameObject _escapeBarFg = null;
    private GameObject _escapeEndPoint = null;
    private GameObject _playerCar = null;

    private float _defaultDistance = 0;
    private float _defaultScaleX = 1.0f;

    private void Awake()
    {
        // Requires a direct child named EscapeFg; without it, Find returns null and .gameObject
        // throws.
        _escapeBarFg = transform.Find("EscapeFg").gameObject;
        _defaultScaleX = _escapeBarFg.transform.localScale.x;
    }
    
    private void Update()
    {
        if (null != _escapeEndPoint && null != _playerCar)
        {
            UpdateBarScale();
        }
    }

    private void UpdateBarScale()
    {
        // The share of the starting distance still left, clamped to 0..1. A start of 200 and a
        // current distance of 50 give 0.25, so the x scale becomes 0.75.
        float diff = Mathf.Clamp01(Vector3.Distance(_escapeEndPoint.transform.position, _playerCar.transform.position)/_defaultDistance);
        _escapeBarFg.transform.localScale = new Vector3(1.0f - diff, 1, 1);
    }


    public void Show(GameObject endPoint, GameObject playerCar)
    {
        _escapeEndPoint = endPoint;
        _playerCar = playerCar;
        // The distance at show time becomes the full-length reference, and the bar starts empty.
        _defaultDistance = Vector3.Distance(_escapeEndPoint.transform.position, _playerCar.transform.position);
        _escapeBarFg.transform.localScale = new Vector3(0, 1, 1);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        _escapeEndPoint = null;
        _playerCar = null;
        
        // Hide can be called before Awake has run, so the child is looked up here as well.
        if (null == _escapeBarFg)
        {
            _escapeBarFg = transform.Find("EscapeFg").gameObject;
        }
        _escapeBarFg.transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }
}
