/*
 * Registers condition containers for the novice and the advanced licence, and reports either one
 * as done to the listener manager.
 */
namespace CarRace
{
    public class Driving_QuestManager
    {
        /// <summary>
        /// A container is created only when the manager holds none for that condition, so calling
        /// Init again adds no duplicate.
        /// </summary>
        public void Init()
        {
            if (CondContainerManager.Manager(CondId.NoviceDriverLiscence) == null)
            {
                BaseId[] tids = new BaseId[] { BaseId.NoviceDriverLiscence };
                CondContainer.CreateContainer(CondId.NoviceDriverLiscence, tids, true, true);
            }
            if (CondContainerManager.Manager(CondId.AdvanceDriverLiscence) == null)
            {
                BaseId[] tids = new BaseId[] { BaseId.AdvanceDriverLiscence };
                CondContainer.CreateContainer(CondId.AdvanceDriverLiscence, tids, true, true);
            }
        }

        public void SendAdvanceDriverDone()
        {
            // The done signal is sent only while a container for the condition exists; otherwise
            // the call does nothing.
            if (CondContainerManager.Manager(CondId.AdvanceDriverLiscence) != null)
            {
                Singleton<ListenerManager>.Instance.listener(CondId.AdvanceDriverLiscence, true, BaseId.AdvanceDriverLiscence, null);
            }
        }

        public void SendNoviceDriverDone()
        {
            if (CondContainerManager.Manager(CondId.NoviceDriverLiscence) != null)
            {
                Singleton<ListenerManager>.Instance.listener(CondId.NoviceDriverLiscence, true, BaseId.NoviceDriverLiscence, null);
            }
        }
    }
}
