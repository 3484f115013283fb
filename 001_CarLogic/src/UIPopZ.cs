/*
 * Stacks popup UI in z and panel depth. It keeps one static queue per UI camera depth, with up to
 * six entries. Push, called from OnEnable and Reflash, parents the popup under the camera and
 * evicts the oldest entry when six are queued. It then moves the popup to the end of the queue.
 * Add and Remove re-run _Repaint, which gives each live entry a z slot and panel depth by its
 * queue position. Pop, called from OnDisable, strips those offsets again. ResetTopWidget then
 * places UITopWidget.Current beside the newest AutoTopWidget entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopZ : MonoBehaviour {

	/// <summary>
	/// Level1 starts at 2, so Level2 through Level5 are 3–6. The int value is passed as the camera
	/// depth.
	/// </summary>
	public enum Depth
	{
		None = 0,
		Level1=2,
		Level2,
		Level3,
		Level4,
		Level5,
		Count
	}
	public bool AllowMultiTouch;
	public bool AutoTopWidget;
	private int oldDepth;
	public Depth depth = Depth.Level1;
	public bool ParentCamera = true;
	/// <summary>
	/// Keys are "UIUIRoot" plus the enum name, for example "UIUIRootLevel1".
	/// </summary>
	static Dictionary<string, LinkedList<Transform>> dicZQue = new Dictionary<string, LinkedList<Transform>>();
	private Vector3 oldPos = Vector3.zero;

	/// <summary>
	/// UI弹出最大个数
	/// </summary>
	public const int UI_QUEUE_MAXCOUNT = 6;
	/// <summary>
	/// UI z轴厚度
	/// </summary>
	public const float UI_Z_THICKNESS = 300f;

	/// <summary>
	/// Queue slot i gets z of -300*(i+1) and panel depth of 300*(i+1).
	/// </summary>
	static float[] zValues = new float[]{-300f, -600f, -900f, -1200f, -1500f, -1800f};
	static int[] depthValues = new int[]{300, 600, 900, 1200, 1500, 1800};

	public static void Release()
	{
		if(dicZQue != null)
		{
			dicZQue.Clear();
		}
	}

	public static void Push(Transform ui, Depth depth = Depth.Level1, bool allowMultiTouch = false, bool autoTop = false, bool parentCam = true)
	{
		if(ui == null)
		{
			return;
		}

		// A UIPanel is added if missing so the popup has a panel that Adjust can set depths on.
		UIPanel panel = ui.GetComponent<UIPanel>();
		if(panel == null)
		{
			ui.gameObject.AddComponent<UIPanel>();
		}

		UICamera uiCam = Utils.GetCamera("UI", "UIRoot", (int)depth, false);
		uiCam.allowMultiTouch = allowMultiTouch;
		string queKey = "UIUIRoot" + depth;
		if(!dicZQue.ContainsKey(queKey)){
			dicZQue.Add(queKey, new LinkedList<Transform>());
		}

		// The scale is saved before reparenting and restored afterwards.
		Vector3 scale = ui.transform.localScale;
		if(parentCam) ui.parent = uiCam.transform;
		
		ui.localScale = scale;

		LinkedList<Transform> uiQue = dicZQue[queKey];
		// At capacity the first (oldest) entry gets OnRelease and is dropped before the new one is
		// added.
		if(uiQue.Count >= UI_QUEUE_MAXCOUNT)
		{
			LinkedListNode<Transform> topNode = uiQue.First;
			GameObject topgo = topNode.Value.gameObject;
			if(topgo != null)
			{
				UIBase uiBase = topgo.GetComponent<UIBase>();
				if(uiBase != null)
				{
					uiBase.OnRelease();
				}
			}
			Remove(uiQue, uiQue.First.Value);
		}
		// An entry that is already queued is removed and re-added, so it moves to the top slot.
		if(uiQue.Contains(ui))
		{
			Remove(uiQue, ui);
		}
		Add(uiQue, ui);
	}

	public static void Pop(Transform ui, bool autoTop)
	{
		if(ui == null)
		{
			return;
		}

		foreach(KeyValuePair<string, LinkedList<Transform>> kvp in dicZQue)
		{
			LinkedListNode<Transform> node = kvp.Value.FindLast(ui);
			if(node != null)
			{
				Remove(kvp.Value, ui);
				break;
			}
		}
	}

	static void Add(LinkedList<Transform> que, Transform ui)
	{
		que.AddLast(ui);
		_Repaint(que);
		
		// The top widget is re-stacked only in scenes from Main onward.
		if(Singleton<SceneManager>.Instance.CurrentScene != null && Singleton<SceneManager>.Instance.CurrentScene.Id >= SceneId.Main)
		{
			ResetTopWidget();
		}
		// PrintQue returns an empty string here.
		D.Log(PrintQue());
	}
	
	static void Remove(LinkedList<Transform> que, Transform ui)
	{
		que.Remove(ui);
		Adjust(ui);
		_Repaint(que);

		if(Singleton<SceneManager>.Instance.CurrentScene != null && Singleton<SceneManager>.Instance.CurrentScene.Id >= SceneId.Main)
		{
			ResetTopWidget();
		}
		D.Log(PrintQue());
	}
	
	/// <summary>
	/// Null or inactive entries are removed as they are met. Their indexes are not consumed, so the
	/// survivors get consecutive slots from 0.
	/// </summary>
	static void _Repaint(LinkedList<Transform> que)
	{
		if(que.Count <= 0)
		{
			return;
		}

		int index = 0;
		LinkedListNode<Transform> node = que.First;
		while(node != null)
		{
			Transform ui = node.Value;
			if(ui == null || !ui.gameObject.activeSelf)
			{
				LinkedListNode<Transform> nextNode = node.Next;
				Remove(que, ui);
				node = nextNode;
				continue;
			}

			Adjust(ui, index);
			index++;

			node = node.Next;
		}
	}
	
	static void Adjust(Transform ui, int index)
	{
		if(ui == null || index < 0 || index >= UI_QUEUE_MAXCOUNT)
		{
			return;
		}

		// The remainder by -300 strips the old slot offset while keeping the local residual. For
		// example, z -610 % -300 = -10, and in slot 0 it becomes -310. Panel depth works the same
		// way: 605 % 300 = 5 becomes 305. A depth of 0 gets the base value. Indexes of 6 or more
		// are ignored.
		float Zmax = zValues[0];
		float Z = zValues[index % UI_QUEUE_MAXCOUNT];
		
		Vector3 p = ui.localPosition;
		p.z = p.z % Zmax + Z;	
		p.x = 0;
		p.y = 0;
		ui.localPosition = p;

		UIPanel[] allPanels = ui.GetComponentsInChildren<UIPanel>(true);
		for(int i = 0, imax = allPanels.Length; i < imax; i++)
		{
			int DEPTH = depthValues[0];
			int depthValue = depthValues[index % UI_QUEUE_MAXCOUNT];
			UIPanel panel = allPanels[i];
			if(panel.depth != 0){
				panel.depth = panel.depth % DEPTH + depthValue;
			}else{
				panel.depth = depthValue;
			}
		}
	}

	/// <summary>
	/// Strips slot offsets only, used when an entry leaves a queue. It also zeroes the local x and
	/// y.
	/// </summary>
	static void Adjust(Transform ui)
	{
			if(ui == null)
			{
				return;
			}

		Vector3 p = ui.localPosition;
		p.z = p.z % zValues[0] ;	
		p.x = 0;
		p.y = 0;
		ui.localPosition = p;			
			UIPanel[] allPanels = ui.GetComponentsInChildren<UIPanel>(true);
			for(int i = 0, imax = allPanels.Length; i < imax; i++)
			{
				UIPanel panel = allPanels[i];
				panel.depth = panel.depth % depthValues[0];
			}
	}

	public static string PrintQue()
	{
		return string.Empty;
	}

	void OnEnable()
	{
		Push(transform, depth, AllowMultiTouch, AutoTopWidget, ParentCamera);
	}

	void OnDisable()
	{
		Pop(transform, AutoTopWidget);
	}

	[ContextMenu("Reflash")]
	public void Reflash()
	{
		Push(transform, depth, AllowMultiTouch, AutoTopWidget, ParentCamera);
	}

	public static void ResetTopWidget()
	{
		string queKey = "UIUIRoot" + Depth.Level1;
		if(!dicZQue.ContainsKey(queKey)){
			return;
		}

		// Walks the Level1 queue backwards from the newest entry, dropping null nodes and counting
		// until an AutoTopWidget entry is found. For example, with 4 entries where the
		// second-to-last qualifies, the count is 2 and the index is 4 - 2 = 2. That is the found
		// entry's own slot, so the top widget shares its z and depth band. With no such entry, the
		// top widget's offsets are stripped.
		int hight_pri_count = 1;
		LinkedList<Transform> uiQue = dicZQue[queKey];
		LinkedListNode<Transform> node = uiQue.Last;
		UIPopZ topWdgfitZPopZ = null;
		while(node != null)
		{
			if(node.Value == null)
			{
				LinkedListNode<Transform> nextNode = node.Previous;
				uiQue.Remove(node);
				node = nextNode;
				continue;
			}

			UIPopZ uiPopZ = node.Value.GetComponent<UIPopZ>();
			if(uiPopZ != null  && uiPopZ.AutoTopWidget)
			{
				topWdgfitZPopZ = uiPopZ;
				break;
			}

			node = node.Previous;
			hight_pri_count++;
		}

		int index = uiQue.Count - hight_pri_count;
		if(topWdgfitZPopZ == null || index < 0)
		{
			if(UITopWidget.Current != null)
			{
				UIPopZ.Adjust(UITopWidget.Current.transform);
			}
		}
		else
		{
			if(UITopWidget.Current != null)
			{
				UIPopZ.Adjust(UITopWidget.Current.transform, index);
			}
		}
	}
}
