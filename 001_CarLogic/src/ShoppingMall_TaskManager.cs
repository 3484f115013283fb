/*
 * Registers condition containers for the shop's task conditions and reports when each condition is
 * met. Init creates a container for each of fifteen CondId values, but only where
 * CondContainerManager has none yet, so calling Init again adds no duplicates. Each container
 * holds the single BaseId of the same name. Each Done method first checks that its container
 * exists and then notifies ListenerManager with that CondId and BaseId. Before Init has run, or
 * without the container, the notification is silently skipped, so Init must come first.
 */
using EventSpace;


	public class ShoppingMall_TaskManager
	{

	/// <summary>
	/// Does no setup; the containers are created only by Init.
	/// </summary>
	public ShoppingMall_TaskManager()
		{
		}
			
		//------------------------------------商城任务发送--------------------------//

		public void Init()
		{
			// The null check makes this block, and each one below, idempotent: an existing
			// container is kept as it is.
			if (CondContainerManager.Manager(CondId.ShoppingMallSendGift) == null)
			{
				// The container is built from an array holding only the BaseId that matches its
				// CondId.
				BaseId[] ids = { BaseId.ShoppingMallSendGift };
				CondContainer.CreateContainer(CondId.ShoppingMallSendGift, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallSendOneCar) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallSendOneCar };
				CondContainer.CreateContainer(CondId.ShoppingMallSendOneCar, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallSendOneDress) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallSendOneDress };
				CondContainer.CreateContainer(CondId.ShoppingMallSendOneDress, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallTryDiffSexDress) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallTryDiffSexDress };
				CondContainer.CreateContainer(CondId.ShoppingMallTryDiffSexDress, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallBuyOneSuit) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallBuyOneSuit };
				CondContainer.CreateContainer(CondId.ShoppingMallBuyOneSuit, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallBuyUBody) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallBuyUBody };
				CondContainer.CreateContainer(CondId.ShoppingMallBuyUBody, ids, true, true);
			}


			if (CondContainerManager.Manager(CondId.ShoppingMallBuyLBody) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallBuyLBody };
				CondContainer.CreateContainer(CondId.ShoppingMallBuyLBody, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallBuyHair) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallBuyHair };
				CondContainer.CreateContainer(CondId.ShoppingMallBuyHair, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallBuyFace) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallBuyFace };
				CondContainer.CreateContainer(CondId.ShoppingMallBuyFace, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallBuyEffect) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallBuyEffect };
				CondContainer.CreateContainer(CondId.ShoppingMallBuyEffect, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallBuyProps) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallBuyProps };
				CondContainer.CreateContainer(CondId.ShoppingMallBuyProps, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallBuyTire) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallBuyTire };
				CondContainer.CreateContainer(CondId.ShoppingMallBuyTire, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallBuySpeaker) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallBuySpeaker };
				CondContainer.CreateContainer(CondId.ShoppingMallBuySpeaker, ids, true, true);
			}

			if (CondContainerManager.Manager(CondId.ShoppingMallExpend) == null)
			{
				BaseId[] ids = { BaseId.ShoppingMallExpend };
				CondContainer.CreateContainer(CondId.ShoppingMallExpend, ids, true, true);
			}

			// Registered here alongside the shop conditions even though its CondId has no
			// ShoppingMall prefix.
			if (CondContainerManager.Manager(CondId.PersonHaveDiffDress) == null)
			{
				BaseId[] ids = { BaseId.PersonHaveDiffDress };
				CondContainer.CreateContainer(CondId.PersonHaveDiffDress, ids, true, true);
			}
			
		}

		/// <summary>
		/// The guard prevents notifying a condition whose container was never created. Every Done
		/// method in this class follows the same check-then-notify shape.
		/// </summary>
		public void SendGiftDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallSendGift) != null)
			{
			    // Passes the condition, true, the matching BaseId and null. The other Done methods
			    // pass the same true and null.
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallSendGift, true, BaseId.ShoppingMallSendGift, null);
			}
		}

		/// <summary>
		/// Reports the ShoppingMallSendOneCar condition, which is separate from the general gift
		/// condition above.
		/// </summary>
		public void SendOneCarDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallSendOneCar) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallSendOneCar, true, BaseId.ShoppingMallSendOneCar, null);
			}
		}

		public void SendOneDressDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallSendOneDress) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallSendOneDress, true, BaseId.ShoppingMallSendOneDress, null);
			}
		}

		/// <summary>
		/// Reports the ShoppingMallTryDiffSexDress condition. This class only forwards it and does
		/// not check what was tried.
		/// </summary>
		public void TryDiffSexDressDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallTryDiffSexDress) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallTryDiffSexDress, true, BaseId.ShoppingMallTryDiffSexDress, null);
			}
		}

		/// <summary>
		/// Reports ShoppingMallBuyOneSuit. The body, hair, face and effect purchases below each
		/// report a separate condition.
		/// </summary>
		public void BuyOneSuitDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallBuyOneSuit) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallBuyOneSuit, true, BaseId.ShoppingMallBuyOneSuit, null);
			}
		}

		public void BuyUBodyDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallBuyUBody) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallBuyUBody, true, BaseId.ShoppingMallBuyUBody, null);
			}
		}


		public void BuyLBodyDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallBuyLBody) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallBuyLBody, true, BaseId.ShoppingMallBuyLBody, null);
			}
		}

		public void BuyHairDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallBuyHair) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallBuyHair, true, BaseId.ShoppingMallBuyHair, null);
			}
		}

		public void BuyFaceDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallBuyFace) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallBuyFace, true, BaseId.ShoppingMallBuyFace, null);
			}
		}

		public void BuyEffectDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallBuyEffect) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallBuyEffect, true, BaseId.ShoppingMallBuyEffect,null);
			}
		}

		/// <summary>
		/// Reports ShoppingMallBuyProps, separately from the tire and speaker purchases below.
		/// </summary>
		public void BuyPropsDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallBuyProps) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallBuyProps, true, BaseId.ShoppingMallBuyProps, null);
			}
		}

		public void BuyTireDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallBuyTire) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallBuyTire, true, BaseId.ShoppingMallBuyTire, null);
			}
		}

		public void BuySpeakerDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallBuySpeaker) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallBuySpeaker, true, BaseId.ShoppingMallBuySpeaker, null);
			}
		}

		/// <summary>
		/// Reports ShoppingMallExpend. Like the others, it adds no argument beyond the fixed true
		/// and null.
		/// </summary>
		public void ShoppingExpendDone()
		{
			if (CondContainerManager.Manager(CondId.ShoppingMallExpend) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.ShoppingMallExpend, true, BaseId.ShoppingMallExpend, null);
			}
		}

		/// <summary>
		/// Notifies PersonHaveDiffDress, guarded by the container Init registered last.
		/// </summary>
		public void HaveDiffDressDone()
		{
			if (CondContainerManager.Manager(CondId.PersonHaveDiffDress) != null)
			{
			    Singleton<ListenerManager>.Instance.listener(CondId.PersonHaveDiffDress, true, BaseId.PersonHaveDiffDress, null);
			}
		}

	            
		//------------------------------------商城任务发送--------------------------//
	}
