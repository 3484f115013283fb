/*
 * Bundles a view, panel, root transform, adapter and grid sizes into one value, which is copied on
 * assignment.
 */
using UnityEngine;

public struct DynamicParams
{
    public AbstractView view;
    public UIPanel panel;
    public Transform root;
    public DynamicAdapter adapter;
    public int ColCount;
    public float rowHeight;
    public float itemWidth;
    public float leanFactor;
}
