/*
 * Runs a countdown component on a freshly created, named GameObject. The first LateUpdate records
 * the real-time start and reports an initial value. Later frames report once enough whole seconds
 * have passed, either the seconds remaining or the seconds elapsed depending on reverse. When time
 * runs out the component calls the end callback, sends a final report and destroys its own object.
 * Stop destroys the object by name.
 */
using UnityEngine;

public class HourGlass : MonoBehaviour {
    
    /// <summary>
    /// Receives remaining seconds when reverse is set, otherwise elapsed seconds.
    /// </summary>
    public delegate void HourGlassInterval(int seconds);

    private int _timeCount;
    private int _timeLeft;
    private int _lastTime;
    private bool _reverse;
    private int _interval;

    private HourGlassInterval _onEverySecondsCall;
    private System.Action _onDownCountEnd;

    /// <summary>
    /// Each call creates a new object, so Stop by name finds only the first object with that name.
    /// It always counts real time (Time.realtimeSinceStartup), which is what realTime asks for.
    /// </summary>
    public static void Start(string name, int timeCount, HourGlassInterval onEverySeconds, System.Action onDownCountEnd = null, bool reverse = false, int interval = 1, bool realTime = true)
    {
        GameObject go = new GameObject(name);
        HourGlass hourGlass = go.GetComponent<HourGlass>();
        if (hourGlass == null)
            hourGlass = go.AddComponent<HourGlass>();

        hourGlass._timeCount = timeCount;
        hourGlass._timeLeft = timeCount;
        hourGlass._onEverySecondsCall = onEverySeconds;
        hourGlass._onDownCountEnd = onDownCountEnd;
        // Zero marks "not started yet"; the first LateUpdate replaces it with the current
        // whole-second real time.
        hourGlass._lastTime = 0;
        hourGlass._reverse = reverse;
        hourGlass._interval = interval;
    }

    public static void Stop(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go != null)
            Destroy(go);
    }

    public void LateUpdate() {
        if (_lastTime == 0) {
            _lastTime = (int)Time.realtimeSinceStartup;
            if (_onEverySecondsCall != null)
                _onEverySecondsCall(_reverse ? _timeLeft : 0);

        } else {
            // The elapsed time is truncated to whole seconds, so a report fires only after at
            // least one full second.
            int compareWith = (int)(Time.realtimeSinceStartup - _lastTime);
            // Caps the wait at the time remaining; for example, with interval 5 and 3 seconds
            // left, the next report comes after 3 seconds, not 5.
            int _compareTo = _timeLeft < _interval ? _timeLeft : _interval;
            if (compareWith >= _compareTo) {
                // Subtracts all whole seconds that passed, so a long stall is taken at once; for
                // example, 2 seconds left and a 4-second gap gives _timeLeft of -2.
                _lastTime += compareWith;
                _timeLeft -= compareWith;

                if (_onEverySecondsCall != null) {
                    _onEverySecondsCall(_reverse ? _timeLeft : (_timeCount - _timeLeft));
                }
                // The end callback runs before the final report; the reverse value is clamped to
                // 0, while the forward value timeCount - timeLeft can exceed timeCount after such
                // a stall.
                if (_timeLeft < 1) {
                    if (_onDownCountEnd != null)
                        _onDownCountEnd();
                    if (_onEverySecondsCall != null)
                        _onEverySecondsCall(_reverse ? (_timeLeft < 0 ? 0 : _timeLeft) : (_timeCount - _timeLeft));
                    Destroy(this.gameObject);
                }
            }
        }
    }
}
