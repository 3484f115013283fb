/// <summary>
/// Registers condition containers for personal-profile actions and reports when those actions are
/// done. Init creates a container for each of five CondIds only when CondContainerManager.Manager
/// returns null for it, so calling Init again adds no duplicates. Each completion method sends a
/// true result for its CondId and BaseId to the ListenerManager singleton, but only while its
/// container exists; otherwise the call does nothing. ViewOtherPersonBaseInfoDone instead creates
/// its own container on first use, pairing CondId.PersonOtherBaseInfo with BaseId.PersonBaseInfo,
/// and then reports.
/// </summary>
public class PersonInfo_QuestManager
{
    public void Init()
    {
        if (CondContainerManager.Manager(CondId.PersonFillCityAndSex) == null)
        {
            BaseId[] personFillCityAndSex = new BaseId[] { BaseId.PersonFillCityAndSex };
            CondContainer.CreateContainer(CondId.PersonFillCityAndSex, personFillCityAndSex, true, true);
        }

        if (CondContainerManager.Manager(CondId.PersonIntoCar) == null)
        {
            BaseId[] personIntoCar = new BaseId[] { BaseId.PersonIntoCar };
            CondContainer.CreateContainer(CondId.PersonIntoCar, personIntoCar, true, true);
        }

        if (CondContainerManager.Manager(CondId.PersonIntoDress) == null)
        {
            BaseId[] personIntoDress = new BaseId[] { BaseId.PersonIntoDress };
            CondContainer.CreateContainer(CondId.PersonIntoDress, personIntoDress, true, true);
        }

        if (CondContainerManager.Manager(CondId.PersonChangeNickName) == null)
        {
            BaseId[] personChangeNickName = new BaseId[] { BaseId.PersonChangeNickName };
            CondContainer.CreateContainer(CondId.PersonChangeNickName, personChangeNickName, true, true);
        }

        if (CondContainerManager.Manager(CondId.PersonRenewBagItem) == null)
        {
            BaseId[] personRenewBagItem = new BaseId[] { BaseId.PersonRenewBagItem };
            CondContainer.CreateContainer(CondId.PersonRenewBagItem, personRenewBagItem, true, true);
        }
    }

    public void FillCityAndSexDone()
    {
        if (CondContainerManager.Manager(CondId.PersonFillCityAndSex) != null)
        {
            Singleton<ListenerManager>.Instance.listener(CondId.PersonFillCityAndSex, true, BaseId.PersonFillCityAndSex, null);
        }
    }

    public void GoIntoPersonCarDone()
    {
        if (CondContainerManager.Manager(CondId.PersonIntoCar) != null)
        {
            Singleton<ListenerManager>.Instance.listener(CondId.PersonIntoCar, true, BaseId.PersonIntoCar, null);
        }
    }

    public void GoIntoPersonDressDone()
    {
        if (CondContainerManager.Manager(CondId.PersonIntoDress) != null)
        {
            Singleton<ListenerManager>.Instance.listener(CondId.PersonIntoDress, true, BaseId.PersonIntoDress, null);
        }
    }

    public void ChangeNickNameDone()
    {
        if (CondContainerManager.Manager(CondId.PersonChangeNickName) != null)
        {
            Singleton<ListenerManager>.Instance.listener(CondId.PersonChangeNickName, true, BaseId.PersonChangeNickName, null);
        }
    }

    public void RenewBagItem()
    {
        if (CondContainerManager.Manager(CondId.PersonRenewBagItem) != null)
        {
            Singleton<ListenerManager>.Instance.listener(CondId.PersonRenewBagItem, true, BaseId.PersonRenewBagItem, null);
        }
    }

    public void ViewOtherPersonBaseInfoDone()
    {
        if (CondContainerManager.Manager(CondId.PersonOtherBaseInfo) == null)
        {
            BaseId[] personOtherBaseInfo = new BaseId[] { BaseId.PersonBaseInfo };
            CondContainer.CreateContainer(CondId.PersonOtherBaseInfo, personOtherBaseInfo, true, true);
        }
        if (CondContainerManager.Manager(CondId.PersonOtherBaseInfo) != null)
        {
            Singleton<ListenerManager>.Instance.listener(CondId.PersonOtherBaseInfo, true, BaseId.PersonBaseInfo, null);
        }
    }
}
