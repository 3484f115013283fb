/*
 * Forwards the scene's lifecycle to the MembershipCardShop instance when one exists. Entering
 * loads the shop at the scene's subId, and exiting calls its OnDestroy.
 */
using UnityEngine;
using CarLogic;
using CarRaceGlobal;

public class SceneMemberShipShop : SceneGame {
    public override void OnEnter(GameObject obj) {
        base.OnEnter(obj);
        if (MembershipCardShop.Instance != null) {
            MembershipCardShop.Instance.LoadScene(subId);
        }
    }

    public override void OnExit() {
        base.OnExit();
        if (MembershipCardShop.Instance != null) {
            MembershipCardShop.Instance.OnDestroy();
        }
    }
}
