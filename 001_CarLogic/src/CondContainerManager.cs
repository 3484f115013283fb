/*
 * Static registry of live containers keyed by CondId. Manager returns null for a key that is not
 * present, and RemoveCondId ignores such a key.
 */
using System.Collections.Generic;

public class CondContainerManager
{
    public static Dictionary<CondId, CondContainer> manager = new Dictionary<CondId, CondContainer>();

    public static CondContainer Manager(CondId condId)
    {
        if (manager.ContainsKey(condId))
        {
            return manager[condId];
        }
        else
        {
            return null;
        }
    }

    public static void RemoveCondId(CondId id)
    {
        if (manager.ContainsKey(id))
        {
            manager[id] = null;
            manager.Remove(id);
        }
    }
}
