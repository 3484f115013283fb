/*
 * Anchors an NGUI UIRect to a camera once, on its first Update, and then disables itself. Reflash
 * finds the nearest parent Camera and points the legacy UIAnchor and UIStretch components below it
 * at that camera. It then picks the target camera, writes the stored left, right, bottom and top
 * values into the rect, and applies them with ResetAnchors. On an iPhone X with WithSafeArea set,
 * the left and right edges are first pushed 55 units away from the screen side they are anchored
 * to.
 */
using UnityEngine;
using System;

public class UIAnchorCamera : MonoBehaviour
{
	[SerializeField]
	public bool _MutilTouch;

	[SerializeField]
	[HideInInspector]
	public UIRect rect;

	[HideInInspector]
	public Camera TargetCamera;

    //适配刘海屏
    [SerializeField]
    public bool WithSafeArea = true;

	[SerializeField]
	public bool _AutoAnchorWithParentCamera = true;

	[SerializeField]
	public string _RootName = "UIRoot";

	[SerializeField]
	public UIPopZ.Depth _CameraDepth = UIPopZ.Depth.Level1;

	[SerializeField]
	public string _LayerName = "UI";

	/// <summary>
	/// Edge offsets in the order left, right, bottom, top, paired by index with anchorRelPos.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	public int[] anchorAbsPos = new int[4];

	[SerializeField]
	[HideInInspector]
	public float[] anchorRelPos = new float[4];

	void Awake()
	{
		rect = GetComponent<UIRect>();
	}

	void Update()
	{
		Reflash();

		// Disabling after the first Reflash makes this a one-shot call, so the anchors are not
		// rewritten every frame.
		enabled = false;
	}

	public void Reflash()
	{
		Camera cam = NGUITools.FindInParents<Camera>(gameObject);

		if (cam != null)
		{
			UnitizeAnchorComponent(transform, cam);
			UnitizeStretchComponent(transform, cam);
		}

		// The parent camera is used only when a UIRect was found and auto-anchoring is on;
		// otherwise the camera comes from Utils.GetCamera by layer, root name and depth.
		if (rect != null && _AutoAnchorWithParentCamera)
		{
			TargetCamera = cam;
		}
		else
		{
			TargetCamera = Utils.GetCamera(_LayerName, _RootName, (int)_CameraDepth, false).cachedCamera;
		}

        int _dlt_Left=0, _dlt_Right=0;
        if (Utils.IsIphoneX() && WithSafeArea)
        {
            // Skipped for a rect spanning the full width, meaning left at relative 0 with offset ≤
            // 0 and right at relative 1 with offset ≥ 0. Otherwise an edge at relative 0 moves +55
            // and one at relative 1 moves -55, so left at rel 0, abs 20 becomes 75. Edges at other
            // fractions, such as 0.5, are unchanged.
            if (anchorRelPos[0] != 0 || anchorAbsPos[0] > 0 ||
                anchorRelPos[1] != 1 || anchorAbsPos[1] < 0)
            {
                if (anchorRelPos[0] == 1)
                {
                    _dlt_Left = -55;
                }
                if (anchorRelPos[0] == 0)
                {
                    _dlt_Left = 55;
                }
                if (anchorRelPos[1] == 1)
                {
                    _dlt_Right = -55;
                }
                if (anchorRelPos[1] == 0)
                {
                    _dlt_Right = 55;
                }
            }
        }

        rect.leftAnchor.relative = anchorRelPos[0];
        rect.leftAnchor.absolute = anchorAbsPos[0] + _dlt_Left;
		rect.rightAnchor.relative = anchorRelPos[1];
        rect.rightAnchor.absolute = anchorAbsPos[1] + _dlt_Right;
		rect.bottomAnchor.relative = anchorRelPos[2];
		rect.bottomAnchor.absolute = anchorAbsPos[2];
		rect.topAnchor.relative = anchorRelPos[3];
		rect.topAnchor.absolute = anchorAbsPos[3];

		rect.ResetAnchors(TargetCamera);
	}

	[System.Obsolete("NGUI3.X版本开始抛弃UIAcnhor")]
	public static void UnitizeAnchorComponent(Transform ui, UICamera camera)
	{
		UnitizeAnchorComponent(ui, camera.cachedCamera);
	}

	[System.Obsolete("NGUI3.X版本开始抛弃UIStrench")]
	public static void UnitizeStretchComponent(Transform ui, UICamera camera)
	{
		UnitizeStretchComponent(ui, camera.cachedCamera);
	}

	[System.Obsolete("NGUI3.X版本开始抛弃UIAcnhor")]
	public static void UnitizeAnchorComponent(Transform ui, Camera camera)
	{
		// Includes inactive children, so disabled anchors are also re-pointed and switched on.
		UIAnchor[] anchors = ui.GetComponentsInChildren<UIAnchor>(true);
		if (anchors != null)
		{
			Array.ForEach(anchors, ps =>
			{
				ps.uiCamera = camera;
				ps.enabled = true;
			});
		}
	}

	[System.Obsolete("NGUI3.X版本开始抛弃UIAcnhor")]
	public static void UnitizeStretchComponent(Transform ui, Camera camera)
	{
		UIStretch[] stretchs = ui.GetComponentsInChildren<UIStretch>(true);
		if (stretchs != null)
		{
			Array.ForEach(stretchs, ps =>
			{
				ps.uiCamera = camera;
				ps.enabled = true;
			});
		}
	}
}
