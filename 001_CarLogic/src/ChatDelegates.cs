/*
 * Callback signatures for chat events: message removal by Guid or player id, name-list changes and
 * channel sends.
 */
using System;

public delegate void On_DeleteMsgItemDelegate(Guid id);
public delegate void On_DeletePrivateMsgItemDelegate(int playerId);
public delegate void On_NameListChanged_Delegate();
public delegate void SendChannelMsgOK_Delegate();
