/*
 * Holds debug GUI hooks, most of them empty. It keeps a swipe-direction value and a constant that
 * combines the Right and Down swipe flags. A coroutine clears that value after a delay and logs
 * it. OnGUI forwards to an empty helper on every GUI pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;



#region Mono对象GUIDebug
[AddComponentMenu("Demo/GUI Debug")]
public class GUIDebug : MonoBehaviour {

    FingerGestures.SwipeDirection fingerTrack;

    /// <summary>
    /// A bitwise OR of two flag values, so it stands for a right-then-down pair of directions
    /// rather than a single swipe.
    /// </summary>
    const FingerGestures.SwipeDirection c_CorrectFingerTrack = FingerGestures.SwipeDirection.Right |
                                                               FingerGestures.SwipeDirection.Down;

    #region OnInit

    void OnEnable() {
    }

    void OnDisable() {
    }
    #endregion



    void OnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity) {

    }

    /// <summary>
    /// WaitForSeconds uses scaled game time, so the one-second delay stretches or stops with
    /// Time.timeScale.
    /// </summary>
    IEnumerator RestoreFingerTrack() {
        yield return new WaitForSeconds(1.0f);
        fingerTrack = FingerGestures.SwipeDirection.None;
        D.Log("恢复手势 命令面板显示/隐藏");
    }

    /// <summary>
    /// 注册命令
    /// </summary>
    void OnRegisterButton() {
    }

    void OnGUI() {
        onDisconnectGUI();
    }




    void onDisconnectGUI() {//no use recently
    }
}
#endregion
