// Stand-in for the platform's local push service (not rebuilt): keeps the scheduled
// notifications by their "Code" and shows nothing.
using System.Collections.Generic;
using SimpleJSON;

namespace bellera
{
	public class LocalPush
	{
		static private LocalPush m_instance = null;
		public Dictionary<string, string> notifications = new Dictionary<string, string>();

		public static LocalPush getInstance()
		{
			if (m_instance == null)
			{
				m_instance = new LocalPush();
			}
			return m_instance;
		}

		public void addNotification(string sJsonArg)
		{
			notifications[JSON.Parse(sJsonArg)["Code"].Value] = sJsonArg;
		}

		public void removeNotification(string code)
		{
			notifications.Remove(code);
		}
	}
}
