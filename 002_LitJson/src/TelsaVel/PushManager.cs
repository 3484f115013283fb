/*
 * Static holder for one shared IWYDPush instance, which a property reads and replaces.
 */
namespace TelsaVel
{
    public class PushManager
    {
        public static IWYDPush m_push = null;
        public static IWYDPush CurrentPushInstance
        {
            get { return m_push; }
            set { m_push = value; }
        }
    }
}
