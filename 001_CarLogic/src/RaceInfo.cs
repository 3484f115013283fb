/*
 * Shows a race type name and up to three race-condition rows. Awake caches the label and the rows.
 * SetText parses the condition string, fills one row per parsed condition and hides the rows left
 * over.
 */
using UnityEngine;
using CarRaceLogic;

public class RaceInfo : MonoBehaviour
{
    UIEventCollections EventCollections;
    private UILabel labalRaceType;
    private GameObject[] objList = new GameObject[3];

    void Awake()
    {
        EventCollections = GetComponent<UIEventCollections>();
        labalRaceType = EventCollections.GetTargetComponent<UILabel>("LabelRaceType");
        objList[0] = EventCollections["0RaceCondition"];
        objList[1] = EventCollections["1RaceCondition"];
        objList[2] = EventCollections["2RaceCondition"];
    }

    public void SetText(string name, string condition)
    {
        labalRaceType.text = name;
        RaceConditionBase[] conditions = PVEConditionManager.ParseCondition(condition);

        // Expects at most three parsed conditions, one for each cached row.
        for (int i = 0; i < conditions.Length; ++i)
        {
            objList[i].transform.FindChild("LabelCondition").GetComponent<UILabel>().text = conditions[i].Desc();
            objList[i].SetActive(true);
        }

        // Rows past the parsed count are hidden, so two conditions leave the third row switched
        // off.
        for (int i = conditions.Length; i < objList.Length; ++i)
        {
            objList[i].SetActive(false);
        }
    }

}
