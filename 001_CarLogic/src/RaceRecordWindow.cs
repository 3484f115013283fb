/*
 * Binds a race window's resume and exit buttons, found through a UIEventCollections component.
 * Resume hides the window, and exit hands off to the current race manager's UI manager.
 */
using UnityEngine;
using CarRaceLogic;
using DG.Tweening;
using CarLogic;

public class RaceRecordWindow
{

    private UIEventCollections ue;
    private GameObject buttonResume;
    private GameObject buttonExit;

    public RaceRecordWindow() {
    }

    public void SetGameObject(GameObject target) {
        // Adds the component only when the target lacks one.
        ue = target.GetComponent<UIEventCollections>();
        if (ue == null) {
            ue = target.AddComponent<UIEventCollections>();
        }
        buttonResume = ue["ButtonResume"];
        buttonExit = ue["ButtonExitRace"];
        UIEventListener listener = UIEventListener.Get(buttonResume);
        // Assigning onClick replaces any handler the button's listener already had, so calling
        // SetGameObject again doesn't stack handlers.
        listener.onClick = OnButtonResumeClick;
        listener = UIEventListener.Get(buttonExit);
        listener.onClick = OnButtonExitClick;
    }

    /// <summary>
    /// Does nothing until SetGameObject has run, because ue is still null.
    /// </summary>
    public void SetVisable(bool val) {
        if (ue != null) {
            ue.gameObject.SetActive(val);
        }
    }

    private void OnButtonResumeClick(GameObject target) {
        SetVisable(false);
    }

    private void OnButtonExitClick(GameObject target) {
        // With no current race manager the click is ignored.
        if (RaceManager.CurRaceMgr != null) {
            RaceManager.CurRaceMgr.UIManager.OnExitGameClick();
        }
    }
}
