/*
 * Holds a lazily created shared instance whose two public callbacks start as empty delegates, so
 * they can be invoked before anyone assigns a handler.
 */
namespace CarRace
{
    using System;

    public class DrivingAction
    {
        private static DrivingAction instance;
        public System.Action onReceiveSetDriverLevel = delegate {
        };
        public System.Action<int> onReceiveChooseDefaultCarOk = result => {
        };

        public static DrivingAction Current
        {
            get
            {
                if (instance == null)
                {
                    instance = new DrivingAction();
                }
                return instance;
            }
        }
    }
}
