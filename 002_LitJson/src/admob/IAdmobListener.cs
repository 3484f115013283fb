/*
 * An internal listener that receives ad events as an ad type, an event name and a parameter
 * string.
 */
namespace admob
{
    internal interface IAdmobListener
    {
        void onAdmobEvent(string adtype, string eventName, string paramString);
    }
}
