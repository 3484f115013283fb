/*
 * Component that relays SDK callback messages, each a single string, to the
 * IWelverenPPCallbackDelegate set through setDelegate. Until a delegate is set, or after
 * releaseDelegate clears it, each message is logged and dropped.
 */
using UnityEngine;

namespace bellera
{
	public class WelverenPPCallback : MonoBehaviour
	{
		private IWelverenPPCallbackDelegate m_delegate;

		public WelverenPPCallback()
		{
		}

		/// <summary>
		/// Replaces any earlier delegate, so one component relays to one delegate at a time.
		/// </summary>
		public void setDelegate(IWelverenPPCallbackDelegate dele)
		{
			m_delegate = dele;
		}

		public void initSDK(string message)
		{
			if (m_delegate == null)
			{
				D.LogError("delegate is null");
				return;
			}
			m_delegate.OnInitSDK(message);
		}

		public void login(string message)
		{
			// login reports a missing delegate with print instead of D.LogError, unlike the other
			// relays.
			print("WelverenPPCallback login");
			if (m_delegate == null)
			{
				print("delegate is null");
				return;
			}
			m_delegate.OnLogin(message);
		}

		public void logout(string message)
		{
			if (m_delegate == null)
			{
				D.LogError("delegate is null");
				return;
			}
			m_delegate.OnLogout(message);
		}

		public void switchAccount(string message)
		{
			if (m_delegate == null)
			{
				D.LogError("switchAccount delegate is null");
				return;
			}
			m_delegate.OnSwitchAccount(message);
		}

		public void startPurchase(string message)
		{
			if (m_delegate == null)
			{
				D.LogError("delegate is null");
				return;
			}
			m_delegate.OnStartPurchase(message);
		}

		public void OnpaySuccessORFail(string message)
		{
			D.Log("WelverenPPCallback====" + message);
			if (m_delegate == null)
			{
				D.LogError("delegate is null");
				return;
			}
			m_delegate.OnpaySuccessORFail(message);
		}

		public void others(string message)
		{
			D.Log("WelverenPPCallback====" + message);
			if (m_delegate == null)
			{
				D.LogError("delegate is null");
				return;
			}
			m_delegate.OnOthers(message);
		}

		/// <summary>
		/// After this, every relay logs and returns without calling anything, so the former
		/// delegate receives no further messages.
		/// </summary>
		public void releaseDelegate()
		{
			m_delegate = null;
		}
	}
}
