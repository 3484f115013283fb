/*
 * Controls a map-selection window. Static factories pick the window type and prefab, and the
 * Visable property creates the window on first show or toggles an existing one. Each show
 * broadcasts a BuildTable message carrying ChooseMapId. Init subscribes to the MapChoose message
 * the window sends on a valid pick, and the handler forwards the chosen id to OnMapChooseCallback.
 * Release unsubscribes and drops the view.
 */
using UnityEngine;
using System;
using com.ootii.Messages;

public class MapChangeCtrl : ViewController
{
	public static MapChangeCtrl GetPvpMapWindowCtrl()
	{
		return new MapChangeCtrl()
		{
			viewType = typeof(UIMapChangeWindow),
			prefabPath = "ResUIPrefabs/MapChange/MapChangeWindow"
		};
	}

	public static MapChangeCtrl GetMapChallengeWindowCtrl()
	{
		return new MapChangeCtrl()
		{
			viewType = typeof(UIMapChangeChallengeWindow),
			prefabPath = "ResUIPrefabs/MapChange/MapChangeChallengeWindow"
		};
	}

	public static MapChangeCtrl GetMapChallengeShadowWindowCtrl()
	{
		return new MapChangeCtrl()
		{
			viewType = typeof(UIMapChangeShadowWindow),
			prefabPath = "ResUIPrefabs/MapChange/MapChangeShadowWindow"
		};
	}

	public int ChooseMapId = 1;
	public Action<int> OnMapChooseCallback;
	private Type viewType;
	private string prefabPath;

	public bool Visable
	{
		get
		{
			return View != null && View.GetVisable();
		}

		set
		{
			if (View != null)
			{
				View.SetVisable(value);
				if (value)
				{
					SendBuildTable(ChooseMapId);
				}
			}
			if (View == null)
			{
				if (value)
				{
					// Creation is asynchronous, so Init and the first BuildTable message run in
					// the completion callback, once the window exists; later shows of an existing
					// view skip Init.
					ResourcesManager.Instance.CreateWindow<MapChangeCtrl>(prefabPath, viewType, this, (BaseView wnd) =>
					{
						this.Init();
						this.SendBuildTable(ChooseMapId);
					});
				}
			}
		}
	}

	public override void Init()
	{
		MessageDispatcher.AddListener(GameMessageConst.MSG_MapChange_MapChoose.ToString(), OnMapChooseMessage, true);
	}

	public override void Release()
	{
		MessageDispatcher.RemoveListener(GameMessageConst.MSG_MapChange_MapChoose.ToString(), OnMapChooseMessage);
		if (View != null)
		{
			View.Release();
		}
		View = null;
	}

	public void ReflashTable()
	{
		MessageDispatcher.SendMessage(this, GameMessageConst.MSG_MapChange_ReflashTable.ToString(), null, 0.0f);
	}

	protected void SendBuildTable(int mapId)
	{
		MessageDispatcher.SendMessage(this, GameMessageConst.MSG_MapChange_BuildTable.ToString(), mapId, 0.0f);
		SceneManager.Instance.UpdateConfig(SceneId.MapChange.ToString());
	}

	void OnMapChooseMessage(IMessage msg)
	{
		// The window sends its selectedId as the payload, so the data unboxes as an int.
		int mapId = (int)msg.Data;
		if (OnMapChooseCallback != null)
		{
			OnMapChooseCallback(mapId);
		}
	}
}
