/*
 * A Quest whose IsSwitch is false from either constructor and whose QuestContent only writes a log
 * line.
 */
using UnityEngine;


public class PropertyQuest : Quest
{
    public PropertyQuest(int id)
        :base(id)
    {
        IsSwitch = false;
    }

    public PropertyQuest(QuestData data)
        :base(data)
    {
        IsSwitch = false;
    }

    public override void QuestContent()
    {
		D.Log("!!!Property Quest!!!");
    }
}
