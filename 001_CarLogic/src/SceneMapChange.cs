/*
 * Opens by calling OnEnter directly with the existing TargetObject instead of SceneGame's loading;
 * subId is ignored.
 */
using UnityEngine;

public class SceneMapChange : SceneGame {
    public override void LoadScene(int subId = 0) {
        OnEnter(TargetObject);
    }
}
