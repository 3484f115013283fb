/*
 * Item race variant that lowers the minimum player count to one; Init and OnCarLoadFinish only
 * call the base.
 */
using UnityEngine;
using CarRaceLogic;
using NetModule;

public class BossRaceManager : ItemRaceManager
{
    protected override int MinPlayerCount
    {
	    get { return 1; }
    }

    public override void Init(AbstractView view)
    {
        base.Init(view);
    }

    public override void OnCarLoadFinish(CarView v)
    {
        base.OnCarLoadFinish(v);
    }
}
