/*
 * Creates two condition containers, one for operation mode and one for account binding, and later
 * reports each as done through the shared ListenerManager listener. Init must run first, because
 * each Done method only signals when its container already exists.
 */
using NetModule;

public class OptionQuestManager
{

    public void Init()
    {
        // The null check keeps Init repeatable: a second call leaves the existing container in
        // place instead of creating another one.
        if (CondContainerManager.Manager(CondId.OptionOperationMode) == null)
        {
            BaseId[] baseIds = new BaseId[1];
            baseIds[0] = BaseId.OperationMode;
            CondContainer.CreateContainer(CondId.OptionOperationMode, baseIds, true, true);
        }

        if (CondContainerManager.Manager(CondId.OptionAccountBind) == null)
        {
            BaseId[] baseIds = new BaseId[1];
            baseIds[0] = BaseId.Option_AccountBind;
            CondContainer.CreateContainer(CondId.OptionAccountBind, baseIds, true, true);
        }
    }

    public void OptionOperationModeDone()
    {
        // When no container is registered for this id, the call does nothing and no signal is
        // sent.
        if (CondContainerManager.Manager(CondId.OptionOperationMode) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.OptionOperationMode, true, BaseId.OperationMode, null);
        }
    }

    public void OptionAccountBindDone()
    {
        if (CondContainerManager.Manager(CondId.OptionAccountBind) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.OptionAccountBind, true, BaseId.Option_AccountBind, null);
        }
    }
}
