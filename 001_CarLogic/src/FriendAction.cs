/*
 * Lazily creates one shared FriendAction whose public callback fields cover friend lists, removal,
 * invites, apply requests, reports and blacklist results. Other code can assign, add to or invoke
 * these fields. Init gives eleven of them empty delegates, and ClearActions runs Init again to
 * reset them.
 */
using System;
using System.Collections.Generic;

public class FriendAction
{
	public delegate void ReceiveInviteAction(int playerId, string playerName, string password, string roomInfo, FriendListType source, int noblelevel, int nobleGrade, int vipLevel, string avatar, int vipRank, int glamourRank, int hotRank, int playerSex);

	private static FriendAction instance;

	public Action<List<FriendVO>> onReceiveFriendList;

	public Action<bool> onReceiveRemoveFriend;

	public Action onReceiveAddFriend;

	public Action<int> onReceiveCheckFriend;

	public ReceiveInviteAction onReceiveInvite;

	public Action<List<FriendApplyInfo>> onReceiveApplyList;

	public Action<FriendApplyResponseType> onReceiveApplyAddFriend;

	public Action<List<int>> onReceiveRefuseApplyAddFriend;

	public Action<FriendApplyInfo> onReceiveQuestApplyAddFriend;

	public Action<List<FriendVO>> onReceiveInviteeList;

	public Action<int> onReceiveInviteSuccess;

	public Action<int> onReceiveBeAddFriendOff;

	public Action<int> onReceiveBeAddFriendStatus;

	public Action<int, int> onReceiveReportPlayer;

	public Action<int, int, List<FriendVO>> onReceiveAllBlackLisk;

	public Action<int, int> onReceiveAddBlackLisk;

	public Action<int, int> onReceiveRemoveBlackLisk;

	public Action<FriendApplyInfo> onReceiveApplyPushFriend;

	public Action<FriendVO> onReceiveApplyPushFriendOk;

	public static FriendAction Instance
	{
		get
		{
			// The first read builds the instance and runs Init, so callers always get it with
			// those eleven callbacks set.
			if (instance == null)
			{
				instance = new FriendAction();
				instance.Init();
			}
			return instance;
		}
	}

	/// <summary>
	/// Assigns empty delegates so those eleven callbacks can be invoked without a null check; the
	/// blacklist, report, push and BeAddFriend callbacks are left as they are.
	/// </summary>
	private void Init()
	{
		onReceiveFriendList = delegate
		{
		};
		onReceiveRemoveFriend = delegate
		{
		};
		onReceiveAddFriend = delegate
		{
		};
		onReceiveCheckFriend = delegate
		{
		};
		onReceiveInvite = delegate
		{
		};
		onReceiveApplyList = delegate
		{
		};
		onReceiveRefuseApplyAddFriend = delegate
		{
		};
		onReceiveApplyAddFriend = delegate
		{
		};
		onReceiveQuestApplyAddFriend = delegate
		{
		};
		onReceiveInviteeList = delegate
		{
		};
		onReceiveInviteSuccess = delegate
		{
		};
	}

	public void ClearActions()
	{
		// Any handlers added to those eleven callbacks are dropped and replaced with empty ones.
		Init();
	}
}
