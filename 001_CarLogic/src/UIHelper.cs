/*
 * Static helpers for a Unity UI layer: finding nodes under a Transform, laying out and animating
 * menus, pop-up scale effects, button and texture states, sprite-name lookups, player badge
 * display and the dialogs that end or restart a session. The main menu path runs from ResetMenus,
 * which toggles named children, through GetPadMenuPositions for centred x positions, then
 * FlyInMenu and FlyInBackY for the DOTween fly-in. FlyInBackY and the PingPong pop-ups raise a
 * transparent Loading overlay and dismiss it when their tween completes. The shared state is
 * moveSpeed, which sets the duration of every Fly method, plus two lazily cached shaders.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;
using System;
using CarLogic;
using DG.Tweening;
using DG.Tweening.Core;
using AdditionalMethod;

public class UIHelper
{
	/// <summary>
	/// Speed in local units per millisecond for every Fly and PrimalFry method. The duration is
	/// distance / moveSpeed * durationScale / 1000, so at 2 a 400-unit move takes 0.2 s. It must
	/// stay positive for durations to be finite.
	/// </summary>
	public static float moveSpeed = 2;
	/// <summary>
	/// Cache for ColoredShader. If Shader.Find yields null, the getter searches again on the next
	/// access.
	/// </summary>
	private static Shader coloredShader;
	private static Shader grayShader;
	public static Shader ColoredShader
	{
		get
		{
			// Looks the shader up on first use and stores it in the backing field through the
			// assignment inside ??.
			return coloredShader ?? (coloredShader = Shader.Find("Unlit/Transparent Colored"));
		}
	}
	public static Shader GrayShader
	{
		get
		{
			return grayShader ?? (grayShader = Shader.Find("Unlit/Transparent Gray"));
		}
	}
	/// <summary>
	/// 获得一个Transform的子节点集
	/// </summary>
	/// <param name="root"></param>
	/// <param name="isRecursion">是否要递归(查找子节点的子节点等等)</param>
	/// <returns></returns>
	public static List<Transform> GetChildrenList(Transform root, bool isRecursion = true)
	{
		// Depth-first pre-order: each child is followed by its whole subtree, and the root itself
		// is left out.
		List<Transform> childList = new List<Transform>();
		int i = root.childCount;
		for (int index = 0;index < root.childCount;index++)
		{
			childList.Add(root.GetChild(index));
			if (isRecursion)
			{
				// The recursive call uses the default isRecursion value, which is true, so deeper
				// levels are always included.
				childList.AddRange(GetChildrenList(root.GetChild(index)));
			}
		}
		return childList;
	}
	
	/// <summary>
	/// 依节点名称查找节点（GameObject）
	/// </summary>
	/// <param name="strName">节点名</param>
	public static T FindNodeByName<T>(string strName, Transform parent) where T:UnityEngine.Object
	{
		if (string.IsNullOrEmpty(strName))
		{
			D.LogError("FindNodeByName node name is null");
			return null;
		}
		
		// GetComponentsInChildren includes the parent itself and inactive descendants, so both can
		// match by name.
		Transform[] allChilds = parent.GetComponentsInChildren<Transform>(true);
		for (int i = 0, size = allChilds.Length; i < size; i++)
		{
			Transform child = allChilds[i];
			// A node with the right name but no T component is skipped and the search goes on, so
			// the first node that both matches and fits T is returned.
			if (strName == child.gameObject.name)
			{
				if (typeof(T) == typeof(GameObject))
				{
					return child.gameObject as T;
				}
				else if (child.GetComponent(typeof(T)))
				{
					return child.GetComponent(typeof(T)) as T;
				}
			}
		}
		// Reached when no node matches both the name and T. The error is logged with parent as
		// context.
		D.LogError("FindNodeByName Error: " + strName, parent);
		return null;
	}
	
	/// <summary>
	/// Invokes the node by path.
	/// </summary>
	/// <param name="path">Path.  Example: "CarMover/CarRoot/Body"</param>
	public static T FindNodeByPath<T>(string path, Transform parent) where T:UnityEngine.Object
	{
		// The non-generic overload has already logged an error when the path is missing, so a null
		// here needs no further logging.
		Transform node = UIHelper.FindNodeByPath(path, parent);
		if (node == null)
		{
			return null;
		}
		if (typeof(T) == typeof(GameObject))
		{
			return node.gameObject as T;
		}
		// A node that exists but lacks T yields null with no error logged.
		return node.GetComponent(typeof(T)) as T;
	}
	
	/// <summary>
	/// 获取padding菜单的位置(传个中心点进去,padding500去,为了商店专门写的)
	/// </summary>
	/// <returns>数组坐标</returns>
	public static float[] GetPadMenuPositions(int menuNum, float parentCenter = 0)
	{
		// Width of one button. The gap between buttons narrows as the count grows, and counts
		// other than 2–4 use a gap of 10.
		const float originButtonWidth = 261;
		float interval = 10;
		switch (menuNum)
		{
			case 2:
				interval = 150;
				break;
			case 3:
				interval = 65;
				break;
			case 4:
				interval = 20;
				break;
			default:
				break;
		}
		
		// Worked example for 3 buttons around 0: half = 391.5, intervalHalf = 65, first = -(391.5
		// + 65 - 130.5) = -326, and each step is 326, giving -326, 0 and 326. For 2 buttons the
		// result is -205.5 and 205.5. A count of 0 gives an empty array.
		float[] ofX = new float[menuNum];
		float half = menuNum / 2f * originButtonWidth;
		float intervalHalf = (menuNum / 2f - 0.5f) * interval;
	
		// first is the centre of the leftmost button, so the row comes out centred on
		// parentCenter.
		float first = parentCenter - (half + intervalHalf - originButtonWidth / 2f);
		for (int i = 0; i < menuNum; i++)
		{
			ofX[i] = first + i * (interval + originButtonWidth);
		}
		return ofX;
	}
	
	/// 重置Menus
	/// <param name="activeBools">string为name，bool为是否显示</param>
	/// <returns>return 激活数量</returns>
	public static int ResetMenus(Transform container, Dictionary<string, bool> activeBools, string defaultTrans, bool playTween = true)
	{
		// Forces the default entry off first, so the default only shows when nothing else is
		// active. This writes into the caller's dictionary.
		if (defaultTrans != null)
		{
			activeBools[defaultTrans] = false;
		}
		
		int total = ResetMenus(container, activeBools, playTween);
		// When no entry switched on, a second pass with only the default set active keeps at least
		// one menu visible. If the default child does not exist, the total stays 0.
		if (total == 0 && defaultTrans != null)
		{
			// 增加一个保险，默认必需是一个
			total = ResetMenus(container, new Dictionary<string, bool>() { { defaultTrans, true } }, playTween);
		}
		
		return total;
	}

	
	/// 重置Menus
	/// <param name="activeBools">string为name，bool为是否显示</param>
	/// <returns>return 激活数量</returns>
	public static int ResetMenus(Transform container, Dictionary<string, bool> activeBools, bool playTween = true)
	{
		List<Transform> toActiveMenus = new List<Transform>();
		foreach (var item in activeBools)
		{
			string name = item.Key;
			bool active = item.Value;
			// FindChild matches direct children by name only. Names with no child are ignored and
			// add nothing to the count.
			Transform btn = container.FindChild(name);
			
			if (btn)
			{
				btn.gameObject.SetActive(active);
				if (active)
				{
					toActiveMenus.Add(btn);
				}
			}
		}
		
		// Positions are counted over active buttons only, so hidden entries leave no gaps. Buttons
		// are placed in dictionary enumeration order.
		float[] pos = GetPadMenuPositions(toActiveMenus.Count);
		int i = 0;
		foreach (Transform trans in toActiveMenus)
		{
			trans.SetLocalPositionX(pos[i]);
			i++;
		}
		
		if (playTween)
		{
			// Buttons fly in from 400 above or below their final y of 0, alternating with each
			// index, as FlyInMenu computes.
			FlyInMenu(container, 400, 0, 0.4f);
		}
		
		return toActiveMenus.Count;
	}
	
	// 依节点寻找路径查找节点（GameObject）
	public static Transform FindNodeByPath(string path, Transform parent)
	{
		if (string.IsNullOrEmpty(path))
		{
			D.LogError("FindNodeByPath PathNode is null");
			return null;
		}
		
		// Transform.Find resolves a slash-separated path relative to parent, such as
		// "CarMover/CarRoot/Body".
		Transform node = parent.Find(path);
		if (!node)
		{
			D.LogError("FindNodeByPath Error: " + path, parent);
		}
		
		return node;
	}
	
	public static void InitGrid(UIGrid grid, int count, Action<int, Transform> onItemInit)
	{
		// The first child is the template for any extra items, so a grid must already hold at
		// least one child.
		List<Transform> list = grid.GetChildList();
		int left = count - list.Count;
		Transform item = list.Count > 0 ? list[0] : null;
		
		if (item == null)
		{
			D.LogError("UIGrid下必须有最少一个Item作为模板");
			return;
		}
		// 补全
		for (; left > 0; left--)
		{
			GameObject obj = UnityEngine.Object.Instantiate(item.gameObject) as GameObject;
			obj.transform.parent = grid.transform;
			// Assigning transform.parent keeps the world scale, so the local scale is reset to
			// match the grid's items.
			obj.transform.localScale = Vector3.one;
		}
		
		list = grid.GetChildList();
		for(int i = 0; i < list.Count; i++)
		{
			Transform trans = list[i];
			trans.gameObject.SetActive(i < count);
			if (i < count)
			{
				// onItemInit receives the item's index and Transform, only for the first count
				// items. With count 0, every child is hidden.
				onItemInit(i, trans);
				trans.gameObject.SetActive(true);
			}
			else
			{
				trans.gameObject.SetActive(false);
			}
		}
		// Asks the grid to lay out its children again, since the set of active children may have
		// changed.
		grid.repositionNow = true;
	}
	
	public static void SetPanelMaxDepth(Transform trans, int maxDepth)
	{
		UIPanel[] panels = trans.GetComponentsInChildren<UIPanel>(true);
		// Picks the panel with the highest depth. delta is the shift that lifts that depth to
		// maxDepth.
		UIPanel panel = panels.Max(p => p.depth);
		int delta = maxDepth - panel.depth;
		foreach (var p in panels)
		{
			// Only panels below maxDepth are shifted, so relative order is kept. For example,
			// depths 3 and 5 with maxDepth 10 give delta 5 and become 8 and 10.
			if (p.depth < maxDepth)
			{
				p.depth += delta;
			}
		}
	}
	
	public static void FlyInBackY(Transform go, float fromY, float toY, float duration = 0.5f)
	{
		// The transparent overlay stays up until the tween's OnComplete dismisses it, so each call
		// is paired with one dismiss.
		Loading.ShowTransparent(LoadingKey.Global);
		go.SetLocalPositionY(fromY);
		var flyBack = go.DOLocalMoveY(toY, duration).SetEase(Ease.InOutBack).OnComplete(Loading.DismissTransparent);
		// The tween is kept after completion instead of being killed automatically.
		flyBack.SetAutoKill(false);
	}
	
	public static Sequence PingPongShow(Transform target, Action callBack = null)
	{
		// Passes delayMask false, so the mask fades in at once together with the scale effect.
		return PingPongShow(target, null, null, false, callBack);
	}
	
	public static Sequence PingPongShow(Transform target, Transform center = null, Transform mask = null)
	{
		// The mask is delayed only when one is passed in explicitly. In that case it appears after
		// the scale sequence.
		return PingPongShow(target, center, mask, mask != null, null);
	}
	
	public static Sequence PingPongShow(Transform target, Transform center = null, Transform mask = null, bool delayMask = true, Action callBack = null)
	{
		// The target is reset to scale 1 before the effect. This also decides the overshoot
		// direction in the private overload when the target itself is the node being scaled.
		target.localScale = Vector3.one;
		target.gameObject.SetActive(true);
		
		// Falls back to a child named "Mask" when no mask is given.
		mask = mask ?? target.Find("Mask");
		TweenMask(mask, delayMask);
		if (mask)
		{
			// A delayed mask stays hidden until the completion callback below switches it on.
			mask.gameObject.SetActive(!delayMask);
		}
		if (center)
		{
			// 中心点显示出来
			center.gameObject.SetActive(true);
		}
		// The bounce runs on center when one is given, otherwise on target.
		return PingPongShow(center ?? target, 1, () =>
		{
			if (mask != null)
			{
				mask.gameObject.SetActive(true);
			}
			if (callBack != null)
			{
				callBack();
			}
		});
	}

	/// <summary>
	/// 弹性显示，加载层级在最高UI层级之上，a！=null，为了保证在当前层级下，摄像机位移时，Target依然是中心点
	/// 虽然LocalPosition为中心，但是由于各个场景下摄像机axis大小不同，所以看起来是偏移的。
	/// </summary>
	static private Sequence PingPongShow(Transform target, float scale = 1.0f, System.Action callback = null)
	{
		// The overlay is shown for the whole 0.3 s sequence and dismissed in OnComplete.
		Loading.ShowTransparent(LoadingKey.Global);
		
		target.gameObject.SetActive(true);
		Vector3 ori = target.localScale;
		Vector3 newScale = new Vector3(scale, scale, 1f);
		Vector3 midScale;
		// Overshoots away from the start. Growing from 1 to 1 goes through 1.05, while shrinking
		// from 1.2 to 1 goes through about 0.952. The first leg takes 0.2 s and the settle takes
		// 0.1 s.
		if (ori.x <= newScale.x)
		{
			midScale = newScale * 1.05f;
		}
		else
		{
			midScale = newScale / 1.05f;
		}
		
		return DOTween.Sequence().Append(target.DOScale(midScale, 0.2f)).Append(target.DOScale(newScale, 0.1f)).OnComplete(() =>
		{
			Loading.DismissTransparent();
			if (callback != null)
			{
				callback();
			}
		});
	}
	
	private static void TweenMask(Transform mask, bool delayMask)
	{
		if (mask && !delayMask)
		{
			// Accepts either a UISprite or a UITexture, read through their common UIBasicSprite
			// base.
			UIBasicSprite sp = mask.GetComponent<UISprite>() as UIBasicSprite ?? mask.GetComponent<UITexture>();
			if (sp)
			{
				// Keeps the mask's current alpha as the target, drops it to 0.1 and fades it back
				// over 0.2 s.
				float alpha = sp.color.a;
				Color alphaColor = sp.color;
				alphaColor.a = 0.1f;
				sp.color = alphaColor;

				DOTween.ToAlpha(() => sp.color, value => sp.color = value, alpha, 0.2f);
			}
			else
			{
				// A mask without a sprite or texture cannot fade, so it is only switched on.
				mask.gameObject.SetActive(true);
			}
		}
	}

	public static Sequence PingPongHide(Transform target, System.Action callback = null)
	{
		Loading.ShowTransparent(LoadingKey.Global);
		Transform mask = target.Find("Mask");
		if (mask)
		{
			// The mask is hidden at once, before the shrink starts.
			mask.gameObject.SetActive(false);
		}
		target.localScale = Vector3.one;
		// Shrinks from 1 to 0.8 over 0.2 s with InBack. The completion callback sits on the scale
		// tween, and it deactivates the target and removes the overlay.
		return DOTween.Sequence().Append(target.DOScale(new Vector3(0.8f, 0.8f, 0), 0.2f).SetEase(Ease.InBack).OnComplete(
			() =>
		{
			Loading.DismissTransparent();
			target.gameObject.SetActive(false);
			if (callback != null)
			{
				callback();
			}
		}));
	}
	
	public static void FlyInMenu(Transform menuParent, float offsetY, float finalY, float duration = 0.5f)
	{
		List<Transform> activeTrans = new List<Transform>();
		
		// Only direct children (false) that are active themselves take part.
		foreach (Transform item in AdditionalMethod.ExtensioMethods.GetChildren(menuParent, false))
		{
			if (item.gameObject.activeSelf)
			{
				activeTrans.Add(item);
			}
		}
		
		var length = activeTrans.Count;
		if (length > 0)
		{
			for (int i = 0; i < length; i++)
			{
				Transform trans = activeTrans[i];
				// Even indices start offsetY above finalY and odd ones start below. With 400 and
				// 0, that is 400, -400, 400 and so on.
				float from = finalY + offsetY * (i % 2 == 0 ? 1 : -1);
				FlyInBackY(trans.transform, from, finalY, duration);
			}
		}
	}
	
	public static void FlyHorizontal(Transform target, float fromX, float toX, Action callback = null, float durationScale = 1f)
	{
		if (target == null)
		{
			D.LogError("FlyHorizontal param target is null");
			return;
		}
		float dis = Math.Abs(toX - fromX);
		// Duration scales with distance. For example, 0 to 300 with moveSpeed 2 gives 0.15 s, and
		// durationScale multiplies that.
		float t = dis / moveSpeed * durationScale / 1000.0f;
		
		target.SetLocalPositionX(fromX);
		target.DOLocalMoveX(toX, t).OnComplete(() =>
		{
			if (callback != null)
			{
				callback();
			}
		});
	}
	
	public static void FlyHorizontal(Transform target, float offset, bool bBackToOriPostion = true, Action callback = null, float durationScale = 1f)
	{
		if (target == null)
		{
			D.LogError("FlyHorizontal param target is null");
			return;
		}
		float dis = Math.Abs(offset);
		float t = dis / moveSpeed * durationScale / 1000.0f;
		
		float ori = target.localPosition.x;
		// With bBackToOriPostion true, the target jumps to ori + offset and slides back to ori.
		// With false, it slides from ori to ori + offset. For example, ori 100 and offset -50
		// gives 50 to 100, or 100 to 50.
		float fromX = ori + offset;
		float toX = ori;
		
		if (!bBackToOriPostion)
		{
			toX = fromX;
			fromX = ori;
		}
		
		target.SetLocalPositionX(fromX);
		target.DOLocalMoveX(toX, t).OnComplete(() =>
		{
			if (callback != null)
			{
				callback();
			}
		});
	}
	
	/// <summary>
	/// 垂直飞行动画.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="fromY">From y.</param>
	/// <param name="toY">To y.</param>
	/// <param name="callback">Call back.</param>
	public static void FlyVertical(Transform target, float fromY, float toY, Action callback = null, float durationScale = 1f)
	{
		if (target == null)
		{
			D.LogError("FlyVertical param[target] is null");
			return;
		}
		float dis = Math.Abs(toY - fromY);
		float t = dis / moveSpeed * durationScale / 1000.0f;
		
		target.SetLocalPositionY(fromY);
		// Uses InOutBack easing. The offset overload below uses OutBack instead.
		target.DOLocalMoveY(toY, t).SetEase(Ease.InOutBack).OnComplete(() =>
		{
			if (callback != null)
			{
				callback();
			}
		});
	}
	
	/// <summary>
	/// 垂直飞行动画:开始速度最快, 最后速度最慢
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="offset">Offset.</param>
	/// <param name="bBackToOri">true则飞行后回到原始点</param>
	/// <param name="callback">Call back.</param>
	public static void FlyVertical(Transform target, float offset, bool bBackToOri = true, Action callback = null, float durationScale = 1f)
	{
		if (target == null)
		{
			D.LogError("FlyVertical param[target] is null");
			return;
		}
		float dis = Math.Abs(offset);
		float t = dis / moveSpeed * durationScale / 1000.0f;
		
		float ori = target.localPosition.y;
		// Same direction logic as the horizontal offset overload: true returns to the original y,
		// false leaves the target at ori + offset.
		float fromY = ori + offset;
		float toY = ori;
		
		if (!bBackToOri)
		{
			toY = fromY;
			fromY = ori;
		}
		
		target.SetLocalPositionY(fromY);
		target.DOLocalMoveY(toY, t).SetEase(Ease.OutBack).OnComplete(() =>
		{
			if (callback != null)
			{
				callback();
			}
		});
	}
	
	/// <summary>
	/// 垂直飞行动画.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="fromY">From y.</param>
	/// <param name="toY">To y.</param>
	/// <param name="callback">Call back.</param>
	public static void PrimalFryVertical(Transform target, float fromY, float toY, Action callback = null, float durationScale = 1f)
	{
		if (target == null)
		{
			D.LogError("FlyVertical param[target] is null");
			return;
		}
		float dis = Math.Abs(toY - fromY);
		// Same duration formula as the Fly methods, with InOutBack easing.
		float t = dis / moveSpeed * durationScale / 1000.0f;
		
		float start = fromY;
		float end = toY;
		
		target.SetLocalPositionY(start);
		target.DOLocalMoveY(end, t).SetEase(Ease.InOutBack).OnComplete(() =>
		{
			if (callback != null)
			{
				callback();
			}
		});
	}

	/// <summary>
	/// 水平飞行动画.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="fromX">From x.</param>
	/// <param name="toX">To x.</param>
	/// <param name="callback">Call back.</param>
	public static void PrimalFryHorizontal(Transform target, float fromX, float toX, Action callback = null, float durationScale = 1f)
	{
		if (target == null)
		{
			D.LogError("FlyVertical param[target] is null");
			return;
		}
		float dis = Math.Abs(toX - fromX);
		// Uses OutExpo easing, which is fast at the start and slow at the end.
		float t = dis / moveSpeed * durationScale / 1000.0f;
		
		float start = fromX;
		float end = toX;
		
		target.SetLocalPositionX(start);
		target.DOLocalMoveX(end, t).SetEase(Ease.OutExpo).OnComplete(() =>
		                                                 {
			if (callback != null)
			{
				callback();
			}
		});
	}

	#region 设置状态相关
	/// <summary>
	/// 设置一些图片的状态
	/// </summary>
	/// <param name="texture"></param>
	/// <param name="enabled"></param>
	public static void SetTextureState(UITexture texture, bool enabled)
	{
		if (texture == null)
		{
			return;
		}
		
		// An enabled texture gets the colored shader and a disabled one gets the gray shader. The
		// shader is only assigned when it differs.
		Shader shader = enabled ? ColoredShader : GrayShader;
		
		if (texture.shader != shader)
		{
			texture.shader = shader;
		}
	}
	
	public static void SetButtonState(GameObject go, bool enabled, LabelColorStyle colorStyle = LabelColorStyle.WhiteGray)
	{
		// 按钮
		Color labelEnableColor = Color.white;
		Color labelDisableColor = Color.gray;
		if (colorStyle == LabelColorStyle.BlackGray)
		{
			labelEnableColor = Color.black;
			labelDisableColor = Color.gray;
		}
		else if (colorStyle == LabelColorStyle.BlackBlack)
		{
			labelEnableColor = Color.black;
			labelDisableColor = Color.black;
		}
		
		// A UIButton is added when the object has none, so the state can always be set.
		UIButton btn = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		btn.SetState(enabled ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
		// Disabling the component as well as setting the Disabled state means a disabled button
		// also stops reacting to input.
		btn.enabled = enabled;
		btn.defaultColor = enabled ? UnityEngine.Color.white : UnityEngine.Color.gray;
		// 遍历看有没有label
		UILabel label = btn.FindPath<UILabel>("Label");
		if (label != null)
		{
			// A child "Label", if present, is dimmed to half alpha and recolored when disabled.
			label.alpha = enabled ? 1 : 0.5F;
			label.color = enabled ? labelEnableColor : labelDisableColor;
		}
	}
	
	public static Action<GameObject, bool> ButtonStateStyle(LabelColorStyle colorStyle)
	{
		// Captures colorStyle so callers can pass a two-argument state setter with a fixed style.
		return (GameObject o, bool b) =>
		{
			SetButtonState(o, b, colorStyle);
		};
	}
	#endregion
	#region 设置动画
	/// <summary>
	/// 设置按钮动画(有图片的才设置)
	/// </summary>
	/// <param name="go"></param>
	public static void SetButtonTween(GameObject go)
	{
		if (go != null)
		{
			// 有图片才显示
			if (go.GetComponent<UISprite>() != null)
			{
				// Buttons grow to 1.2 while pressed and return to 1 on hover.
				UIButtonScale UI_button_tween = go.GetComponent<UIButtonScale>() ?? go.AddComponent<UIButtonScale>();
				UI_button_tween.pressed = Vector3.one * 1.2F;
				UI_button_tween.hover = Vector3.one;
				UIButton enabledColor = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
				enabledColor.hover = Color.white;
				// Multiplying Color.white by 0.8 also scales alpha, so alpha is set back to 1 to
				// keep the pressed tint opaque.
				Color c = (Color.white * 0.8F);
				c.a = 1;
				enabledColor.pressed = c;
			}
			else
			{
				D.LogError("[SetButtonTween]按钮动画");
			}
		}
	}
	#endregion

	/// <summary>
	/// 得到vip图标
	/// </summary>
	public static string GetVipSpriteName(int vip)
	{
		return "Common_vipico_Background_Normal";
	}
	
	/// <summary>
	/// 车辆添加了一下车头效果（所有车都添加）
	/// </summary>
	/// <param name="carView"></param>
	public static void SetFrontGraphics(CarView carView)
	{
		if (carView == null)
		{
			return;
		}
		Transform[] frontGraphics = carView.frontGraphics;
		if (frontGraphics == null)
		{
			return;
		}
		
		for (int i = 0; i < frontGraphics.Length; i++)
		{
			// Keeps the x and z angles and sets only the local y rotation to -20 degrees on every
			// front graphic.
			Vector3 objectRotation = frontGraphics[i].transform.localEulerAngles;
			objectRotation.y = -20f;
			frontGraphics[i].localEulerAngles = objectRotation;
		}
	}
	
	/// <summary>
	/// 得到车手头像Icon
	/// </summary>
	public static string GetDriverHeadSpriteName(int id)
	{
		// D4 zero-pads to four digits, so id 7 gives "DriverHeadIcon_0007".
		return string.Format("DriverHeadIcon_{0:D4}", id);
	}

	/// <summary>
	/// 得到排名图标ICON
	/// </summary>
	public static string GetRankSpriteName(int id)
	{
		// The id is inserted as is, so id 1 gives "Common_1ST_Background_Normal".
		return string.Format("Common_{0}ST_Background_Normal", id);
	}

	/// <summary>
	/// 得到车手驾照
	/// </summary>
	public static string GetDriverLisenceTopSpriteName2(DriverLevelType dlt)
	{
		switch (dlt)
		{
		case DriverLevelType.LicenseD: return "PVPScene_Djijiazhaozi_Background_Normal";
		case DriverLevelType.LicenseC: return "PVPScene_Cjijiazhaozi_Background_Normal";
		case DriverLevelType.LicenseB: return "PVPScene_Bjijiazhaozi_Background_Normal";
		case DriverLevelType.LicenseA: return "PVPScene_Ajijiazhaozi_Background_Normal";
		// Any level other than LicenseA–D maps to this default sprite.
		default: return "DriversLicence_Djiazhaodengjianniu_Background_Normal";
		}
	}
	
	// 随机道具的名字
	public static string GetRaceItemName(int id)
	{
		// Each item id maps to a text key read through UIText. Ids outside the listed cases return
		// an empty string.
		switch ((CarLogic.RaceItemId)id)
		{
			case CarLogic.RaceItemId.Angel:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_Angel");
			case CarLogic.RaceItemId.Banana:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_Banana");
			case CarLogic.RaceItemId.CheatBox:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_CheatBox");
			case CarLogic.RaceItemId.ControlRevert:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_ControlRevert");
			case CarLogic.RaceItemId.Fog:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_Fog");
			case CarLogic.RaceItemId.Gas:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_Gas");
			case CarLogic.RaceItemId.GrpoupAngel:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_GroupAngel");
			case CarLogic.RaceItemId.GroupGas:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_GroupGas");
			case CarLogic.RaceItemId.InkBottle:
				return Singleton<UIText>.Instance.GetTextValue("RaceTtemText_InkBottle");
			case CarLogic.RaceItemId.Mine:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_Mine");
			case CarLogic.RaceItemId.Rocket:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_Rocket");
			case CarLogic.RaceItemId.UFO:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_UFO");
			case CarLogic.RaceItemId.UFOConfuser:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_UFOConfuser");
			case CarLogic.RaceItemId.WaterBomb:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_WaterBomb");
			case CarLogic.RaceItemId.WaterFly:
				return Singleton<UIText>.Instance.GetTextValue("RaceItemText_WaterFly");
			default:
				return string.Empty;
		}
	}

	public static string GetMemberShipIcon(MembershipLevel type)
	{
		switch (type)
		{
		case MembershipLevel.Membership:
			return "HotScene_huiyuanicon_Background_Normal";
		case MembershipLevel.AdvancedMembership:
			return "HotScene_gaojihuiyuanicon_Background_Normal";
			default:
			// Other levels return null, so callers must handle a missing icon.
			return null;
		}
	}
	
	/// <summary>
	/// 通用设置玩家头像VIP等级
	/// </summary>
	public static void SetPlayerHead(GameObject target, RankItemVo rankItem)
	{
		if (target == null)
		{
			return;
		}
		int playerId = rankItem.rankPlayerId;
		SexType sexType = rankItem.sex;
		int vipLevel = rankItem.vip;
		string avatar = rankItem.avatar;
		
		UILabel labelVip = target.Find<UILabel>("LabelVip");
		UITexture spriteHead = target.Find<UITexture>("Texture");
		if (labelVip != null)
		{
			// The VIP label is shown only for levels above 0, and its icon is set only then.
			labelVip.gameObject.SetActive(vipLevel > 0);
			if (vipLevel > 0)
			{
				Vip_Util.SetVipICon(labelVip.transform.Find("SpriteVip").gameObject, labelVip, vipLevel);
			}
		}
		if (spriteHead != null)
		{
			// Loads the head texture from player id, avatar and sex into the found UITexture.
			AvatarUtil.GetAvatarTexture(playerId, avatar, sexType, spriteHead, true, false);
		}
	}
	
	// 将这个go添加到UICamera下(Depth需处理) - 保持原有脚本生命
	public static void AddToUiCamera(GameObject go)
	{
		// 获得世界位置 UICamera
		Vector3 worldPos = go.transform.position;
		Vector3 localScale = go.transform.localScale;
		// Reparenting through transform.parent keeps world position and scale. The old world
		// position is then written as the local position under the camera, and the old local scale
		// is restored.
		UICamera camera = Utils.GetUICamera("UIRoot");
		go.transform.parent = camera.transform;
		go.transform.localPosition = worldPos;
		go.transform.localScale = localScale;
	}
	
	/// <summary>
	/// 获得奖励文本
	/// </summary>
	public static string GetRewardText(int tempalteId, int count)
	{
		ItemTemplateInfo info = ItemTemplateConfig.GetInstance().m_Defines[tempalteId];
		// The count and the item name are joined with no separator, so count 5 gives "5" followed
		// by the name.
		return string.Format("{0}{1}", count, info.m_itemName);
	}
	
	// 游戏阻塞并强制退出
	public static void StopGameMsgBox()
	{
		// The teardown and the dialog run inside the block handed to GlobalDelegate's view.
		Singleton<GlobalDelegate>.Instance.View.Attach(() =>
		{
			// 先把心跳断掉
			NetManager.GateWay.Disconnect();
			// The gateway is disconnected before NetManager is destroyed. Confirming the OK-only
			// box exits the game.
			GameObject.Destroy(NetManager.Instance);
			MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("SYSTEM_ERROR_P3"), MsgBoxType.OK_ONLY, (e) =>
			{
				Singleton<GlobalManager>.Instance.ExitGame();
			});
		});
	}
	
	public static void StopGameMsgBox(string msg)
	{
		Singleton<GlobalDelegate>.Instance.View.Attach(() =>
		{
			// Same sequence as the overload above, but with a caller-supplied message.
			NetManager.GateWay.Disconnect();
			GameObject.Destroy(NetManager.Instance);
			MsgBox.Show(msg, MsgBoxType.OK_ONLY, (e) =>
			{
				Singleton<GlobalManager>.Instance.ExitGame();
			});
		});
	}
	
	/// <summary>
	/// 游戏阻塞并重新登录游戏
	/// 重复登录后，要回到登录界面
	/// 1、终止所有网络，包括心跳等
	/// 2、终止所有协程，包括动画等等，尤其是StartCoroutine
	/// </summary>
	public static void LoginTwiceGameMsgBox(string msg)
	{
		// Clears all session state before the dialog appears: the overlay, heartbeat, connection,
		// pending waits, global data, coroutines, delayed calls, message handlers and queued
		// windows.
		Loading.DismissImmediate(LoadingKey.Global);
		// Kicked stays true until the user confirms, and the handler resets it after starting the
		// relogin or logout.
		NetManager.GateWay.Kicked = true;
		Singleton<GlobalManager>.Instance.StopHeartRev();
		NetManager.GateWay.Disconnect();
		Singleton<GlobalManager>.Instance.ClearBackWait();
		Singleton<CarRaceGlobal.GlobalData>.Instance.Clear();
		
		D.Log("终止一切协程: GlobalDelegate.Instance.View.StopAllCoroutines");
		Singleton<GlobalDelegate>.Instance.View.StopAllCoroutines();
		
		D.Log("终止一切CallDelay: GlobalDelegate.Instance.View.StopAllCallFunc");
		Singleton<GlobalDelegate>.Instance.View.StopAllCallFunc();
		
		// 删除所有消息模块
		Singleton<ModuleReceiveManager>.Instance.RemoveAllAction();
		// These flags make the main scene pop its first window again and make the UI scene reload
		// after login.
		UIMainScene.isFirstPopWin = true;
		Singleton<SceneManager>.Instance.IsReloadUIScene = true;
		Singleton<WindowPriorityMessageQueue>.Instance.Clear();
		Singleton<TipManager>.Instance.Clear();
		
		Action<MsgBoxEvent> faze = null;
		
		faze = (MsgBoxEvent e) =>
			{
				// Basic builds and SDK sessions with IsNotAccountOperate relogin to "Login". Any
				// other SDK session logs out through the SDK instead.
				if (EnvUtil.IsBasic())
				{
					D.Log("LoginTwiceGameMsgBox with base game ");
					Singleton<LoginUtily>.Instance.Relogin("Login");
				}
				else if (Singleton<GlobalData>.Instance.PlayerInfo.IsNotAccountOperate)
				{
					Singleton<LoginUtily>.Instance.Relogin("Login");
					D.Log("LoginTwiceGameMsgBox with sdk but not logout ");
				}
				else
				{
					// SDK模式下被踢
					D.Log("LoginTwiceGameMsgBox with sdk and logout ");
					CommonSdkInstance.Instance.Logout("Login");
				}
				NetManager.GateWay.Kicked = false;
			};
		
		Singleton<GlobalDelegate>.Instance.View.Attach(() =>
		{
			MsgBox.Show(msg, MsgBoxType.OK_ONLY, faze);
		});
	}
	#region 通用地方显示徽章逻辑

	/// <summary>
	/// 设置徽章相关的显示(不包括基金月卡各种)
	/// </summary>
	public static void SetBadgeInfos(GameObject target, PlayerData data)
	{
		if (target == null)
		{
			return;
		}
		// The grid is optional. When present, it is repositioned after the badges change
		// visibility.
		UIGrid grid = target.GetComponent<UIGrid>();

		// Vip处理
		GameObject rootVip = target.transform.Find("RootVip").gameObject;
		UILabel labelVip = rootVip.transform.Find("Label").GetComponent<UILabel>();
		
		GameObject rootMem = target.transform.Find("RootMem").gameObject;
		GameObject rootSvip = target.transform.Find("RootSvip").gameObject;
		UISprite spriteMem = rootMem.transform.Find("Sprite").GetComponent<UISprite>();
		
		GameObject rootSeason = target.transform.Find("RootSeason").gameObject;
		UISprite spriteSeason = rootSeason.transform.Find("Sprite").GetComponent<UISprite>();

		rootSvip.SetActive(data.isSvip());
		if (data.isSvip())
		{
			rootSvip.transform.Find("Sprite").GetComponent<UISprite>().spriteName = SvipData.svipIcon(data.SvipGrade, data.Sviplevel);
		}

		// 月卡处理
		rootMem.SetActive(data.MembershipLevel > 0);
		spriteMem.spriteName = MembershipCardData.GetMemberShipIcon(MembershipCardData.ConvertTo(data.MembershipLevel));

		// 赛季显示
		rootSeason.SetActive(true);
		spriteSeason.spriteName = GetSeasonIntegralSpriteName(Singleton<MatchConfig>.Instance.GetSeasonRankInfo(data.integral),data);
		// vip处理
		rootVip.SetActive(data.VipLevel > 0);
		Vip_Util.SetVipICon(rootVip.transform.Find("Sprite").gameObject, labelVip, data.VipLevel);
		if (grid)
		{
			grid.repositionNow = true;
		}
	}

	public static string GetSeasonIntegralSpriteName(SeasonRankInfo info, PlayerData data)
	{
		// 默认D
		int level = 1;
		if (info != null)
		{
			level = info.grade;
		}
		// While season races are locked for the player, suffix 0 is used whatever the grade.
		if (!CanChampionSeason(data.Level, (int)data.OpenedDriverLevel))
		{
			// 这里最坏的结果是赛季不开放的情况下显示D，结果打开了后显示对啊段位
			return "ChampionScene_paiweisaiico_Background_Normal0";
		}
		return "ChampionScene_paiweisaiico_Background_Normal" + level;
	}

	/// <summary>
	/// 是否能进入赛季赛，和上面那个是相同的逻辑
	/// </summary>
	public static bool CanChampionSeason(int playerLevel, int dLvl)
	{
		UnlockLimitInfo unlockLimitInfo = TableReader.GetInfo<UnlockLimitInfo>(SystemLimitType.SeasonRace.ToString());
		// With no unlock row, or with IsOpenNewFeature off, the season is treated as open.
		if (unlockLimitInfo == null)
		{
			return true;
		}
		
		if (!GlobalConfig.IsOpenNewFeature)
		{
			return true;
		}
		
		if (playerLevel < unlockLimitInfo.PlayerLevel)
		{
			return false;
		}
		
		// The driver level is clamped to 6..11 before the comparison. With a configured level of
		// 8, dLvl 3 becomes 6 and fails, while dLvl 12 becomes 11 and passes.
		if (Mathf.Clamp(dLvl, 6, 11) < (int)unlockLimitInfo.OpenedDriverLevel)
		{
			return false;
		}
		
		return true;
	}
	#endregion

}
