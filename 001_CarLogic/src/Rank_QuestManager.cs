/// <summary>
/// Creates the open-rank condition container in Init only if none exists yet. OpenRankDone notifies
/// the listener manager only once that container is present.
/// </summary>
public class Rank_QuestManager
{
    public void Init()
    {
        if (CondContainerManager.Manager(CondId.OpenRank) == null)
        {
            BaseId[] baseList = new BaseId[] { BaseId.Rank };
            CondContainer.CreateContainer(CondId.OpenRank, baseList, true, true);
        }
    }

    public void OpenRankDone()
    {
        if (CondContainerManager.Manager(CondId.OpenRank) != null)
        {
            Singleton<ListenerManager>.Instance.listener(CondId.OpenRank, true, BaseId.Rank, null);
        }
    }
}
