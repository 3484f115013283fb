/*
 * Caches one chat message view per message unique id under a hidden root that survives scene
 * loads, and creates views through UIChatMsgFactory the first time an id is asked for. SpawnMsg
 * asks GetMsg for a cached view. On a miss it starts a single creation and holds back any later
 * requests for the same id until that creation calls back. Init must run first, because it builds
 * the pool root and subscribes to deletions from the data pool. Each deletion releases the view
 * and takes it out of ChatMain and ChatPrivateMain.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChatMsgGameObjectPool : Singleton<ChatMsgGameObjectPool>,IInit
{
	private const string _PoolObjectName = "ChatMsgPool";
	private Transform _PoolObject;
	
	private Dictionary<Guid, UIChatMsg> _dicMsgInstance = new Dictionary<Guid, UIChatMsg>();
	/// <summary>
	/// A key is present only while a view for that id is being created; its list holds the requests
	/// that arrived in the meantime.
	/// </summary>
	private Dictionary<Guid, List<Action<UIChatMsg>>> _dicMsgInstanceAction = new Dictionary<Guid, List<Action<UIChatMsg>>>();
	private Dictionary<int, List<Guid>> _dicPrivateMsgTypeToId = new Dictionary<int, List<Guid>>();
	
	
	public void Init()
	{
		_PoolObject = new GameObject(_PoolObjectName).transform;
		GameObject.DontDestroyOnLoad(_PoolObject.gameObject);
		UIPanel panel = _PoolObject.gameObject.AddComponent<UIPanel>();
		panel.enabled = false;
		_PoolObject.gameObject.layer = LayerMask.NameToLayer("UI");
		Chat_MsgDataPool.Instance.m_DeleteEvent+=new On_DeleteMsgItemDelegate(DelMsgEvent);
	}
	
	public void SpawnMsg(ChannelMsgDefine define, Action<UIChatMsg> callback, bool isPreLoad = false)
	{
		GetMsg(define,(UIChatMsg msg)=>{
			if(msg != null)
			{
				// found in pool, set visible
				if(!isPreLoad)
				{
					msg.gameObject.SetActive(true);
					msg.Spawn();
				}
				// callback
				if(callback != null)
				{
					callback(msg);
				}
			}
			else
			{
				// Another request for this id is already creating the view, so this one is queued;
				// a queued request gets the view made visible but Spawn is not called on it.
				if(_dicMsgInstanceAction.ContainsKey(define.m_UniqueId))
				{
					Action<UIChatMsg> action = delegate(UIChatMsg msg1) 
					{
						if(!isPreLoad)
						{
							msg1.gameObject.SetActive(true);
						}
						// callback
						if(callback != null)
						{
							callback(msg1);
						}
					};
					_dicMsgInstanceAction[define.m_UniqueId].Add(action);
				}
				else
				{
					// The empty list marks the id as being created before CreateMsg runs, so
					// requests that come later take the queue branch.
					_dicMsgInstanceAction.Add(define.m_UniqueId,new List<Action<UIChatMsg>>());
					
					CreateMsg(define,(UIChatMsg msg1)=>{
						
						
						// create new instance
						msg = msg1;
						_dicMsgInstance.Add(define.m_UniqueId, msg);
						if(isPreLoad)
						{
							msg.gameObject.SetActive(false);
						}
						// callback
						if(callback != null)
						{
							callback(msg);
						}
						
						// Queued requests run after the first caller; the marker is then removed,
						// since the view is cached from here on.
						for (int i = 0; i < _dicMsgInstanceAction[define.m_UniqueId].Count; i++)
						{
							_dicMsgInstanceAction[define.m_UniqueId][i](msg);
						}
						_dicMsgInstanceAction.Remove(define.m_UniqueId);
						
						
					});
				}
			}
		});

	}
	
	/// <summary>
	/// Hides the view and puts it back under the pool root but keeps its cache entry, so a later
	/// SpawnMsg with the same unique id reuses it; with no pool root the view is released instead.
	/// </summary>
	public void DespawnMsg(UIChatMsg obj)
	{
		// reset state
		obj.Despawn();
		// hide gameobject
		obj.gameObject.SetActive(false);
		// push to pool
		if(_PoolObject != null)
			obj.gameObject.transform.SetParent(_PoolObject,false);
		else
			DestroyMsg(obj);
	}
	
	public void DestroyMsg(UIChatMsg obj)
	{
		Guid id = obj.MsgDefine.m_UniqueId;
		if(_dicMsgInstance.ContainsKey(id))
		{
			if(_dicMsgInstance[id] != null)
				_dicMsgInstance[id].Release();
			
			_dicMsgInstance.Remove(id);
		}
	}
	
	public void ClearMsgs()
	{
		foreach(var item in _dicMsgInstance)
		{
			UIChatMsg msg = item.Value;
			if(msg != null)
			{
				msg.Release();
				msg = null;
			}
		}
		
		_dicMsgInstance.Clear();
		_dicPrivateMsgTypeToId.Clear();
	}
	
	protected void DelMsgEvent(Guid id)
	{
		if(_dicMsgInstance.ContainsKey(id))
		{
			ChatMain.GetInstance().DelMsg(_dicMsgInstance[id]);
			ChatPrivateMain.GetInstance().DelMsg(_dicMsgInstance[id]);
			if(_dicMsgInstance[id] != null)
				_dicMsgInstance[id].Release();
			_dicMsgInstance.Remove(id);
		}
	}	
	
	protected void CreateMsg(ChannelMsgDefine define,Action<UIChatMsg> callback)
	{
		Singleton<UIChatMsgFactory>.Instance.Generate(define,  delegate(UIChatMsg msg) 
		{
			msg.LimitSize = new Vector2(2048, -1);
				
				
			msg.Spawn();
			msg.transform.SetParent(_PoolObject,false);
						
			msg.transform.localPosition = Vector3.zero;
			msg.transform.localRotation = Quaternion.identity;
			msg.transform.localScale = Vector3.one;
				
			callback(msg);
		});
	}
	
	protected void GetMsg(ChannelMsgDefine define,Action<UIChatMsg> callback)
	{
		if(_dicMsgInstance.ContainsKey(define.m_UniqueId))
		{
			// A cached null entry is rebuilt in place, so the caller still gets a view.
			if(_dicMsgInstance[define.m_UniqueId]==null)
			{
				D.LogError("消息被销毁了，Msg：" + define.m_Msg);
				CreateMsg(define,delegate(UIChatMsg msg)
				          {
					_dicMsgInstance[define.m_UniqueId] = msg;
					UIChatMsg m = _dicMsgInstance[define.m_UniqueId];
					callback(m);
				});
			}
			else
			{
				UIChatMsg msg = _dicMsgInstance[define.m_UniqueId];
				callback(msg);
			}
		}
		else
		{
			// Null tells SpawnMsg that nothing is cached, so it must create the view or wait for
			// one.
			callback(null);
		}
	}
}
