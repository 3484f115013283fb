/*
 * Binds one race condition to its two labels and its finish-star animation. Init must run before
 * Start so that the condition and widgets are set. Each frame Update copies the condition's
 * description and count text when they differ, and toggles the star only when the state differs
 * from the last one seen.
 */
using UnityEngine;
using CarRaceLogic;

public class PVEConditionUI : MonoBehaviour
{
    private RaceConditionBase conditionBase;
    private UIEventCollections EventCollections;
    private UILabel conditionDesc_label;
    private UILabel conditionTimes_label;
    private GameObject conditionFinishStar_Anim;
    /// <summary>
    /// Starts at PROGRESS, so the first Update that sees any other state toggles the star and
    /// records that state.
    /// </summary>
    private PVEConditionState lastState = PVEConditionState.PROGRESS;

    public void Init(RaceConditionBase conBase, UIHandler handler)
    {
        conditionBase = conBase;
        EventCollections = gameObject.GetComponent<UIEventCollections>();
        conditionDesc_label = EventCollections.GetTargetComponent<UILabel>("#ConditionDesc_UILabel");
        conditionTimes_label = EventCollections.GetTargetComponent<UILabel>("#ConditionTimes_UILabel");
        conditionFinishStar_Anim = EventCollections["#StarOn_Anim"];
    }

    private void Start()
    {
        if (conditionBase == null) return;
        if (conditionFinishStar_Anim != null)
        {
            conditionFinishStar_Anim.gameObject.SetActive(conditionBase.State == PVEConditionState.FINISH);
        }
    }

    private void Update()
    {
        if (conditionBase == null) return;
        if (conditionFinishStar_Anim != null && lastState != conditionBase.State)
        {
            conditionFinishStar_Anim.gameObject.SetActive(conditionBase.State == PVEConditionState.FINISH);
            lastState = conditionBase.State;
        }
        // Comparing first means the label is only reassigned on frames where the description has
        // changed.
        if (conditionDesc_label != null && conditionDesc_label.text != conditionBase.Desc())
        {
            conditionDesc_label.text = conditionBase.Desc();
        }
        if (conditionTimes_label != null && conditionTimes_label.text != conditionBase.TimesDesc)
        {
            conditionTimes_label.text = conditionBase.TimesDesc;
        }
    }

}
