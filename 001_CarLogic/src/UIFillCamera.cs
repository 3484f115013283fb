/*
 * Stretches the widget over the whole camera view by anchoring all four edges to the UICamera
 * found under the NGUI root, each edge 10 units past the view. Update retries the lookup every
 * frame until a camera is found, applies the anchors once and then disables itself.
 */
using UnityEngine;

/// <summary>
/// 等比缩放展示满屏.
/// 其原理是让ui节点吸附在屏幕上，且四屏吸附，将其锚点搁置到屏幕之外，则该节点将会展示满屏
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class UIFillCamera : MonoBehaviour
{
	private UIWidget widget;
	private Transform cam;

	[ContextMenu("Reflash")]
	private void Reflash()
	{
		if (cam == null)
		{
			cam = GetTarget();
		}

		if (widget == null)
		{
			widget = GetComponent<UIWidget>();
		}

		// Anchors are computed when the widget is enabled rather than every frame. Relative 0 with
		// absolute -10 puts the left edge 10 units left of the view.
		widget.updateAnchors = UIRect.AnchorUpdate.OnEnable;
		widget.leftAnchor.target = cam;
		widget.leftAnchor.relative = 0;
		widget.leftAnchor.absolute = -10;

		widget.rightAnchor.target = cam;
		widget.rightAnchor.relative = 1;
		widget.rightAnchor.absolute = 10;

		widget.bottomAnchor.target = cam;
		widget.bottomAnchor.relative = 0;
		widget.bottomAnchor.absolute = -10;

		widget.topAnchor.target = cam;
		widget.topAnchor.relative = 1;
		widget.topAnchor.absolute = 10;

		widget.ResetAnchors();
	}

	private Transform GetTarget()
	{
		GameObject root = NGUITools.GetRoot(gameObject);
		
		if (root == null)
		{
			D.LogError("没法识别到Camera节点，尝试使用UIAnchorCamera替代本组件");
			return null;
		}
		
		UICamera camera = root.GetComponentInChildren<UICamera>();
		
		if (camera == null)
		{
			D.LogError("没法识别到Camera节点，尝试使用UIAnchorCamera替代本组件");
			return null;
		}

		return camera.transform;
	}

	void Update()
	{
		cam = GetTarget();

		if (cam == null) return;
		
		Reflash();
		enabled = false;
	}
}
