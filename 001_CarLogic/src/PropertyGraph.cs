/*
 * Draws a polygon for a list of values. BuildGraph places one vertex per value at evenly spaced
 * angles around the Z axis, each at a distance taken from its value, then hands the list to the
 * required PolygonMesh to rebuild. It runs once in Start and again every frame while _autoUpdate
 * is true.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(PolygonMesh))]
public class PropertyGraph : MonoBehaviour
{
    #region field
    /// <summary>
    /// Sets how many vertices are built and values read; _propertyValue must hold at least this
    /// many entries or BuildGraph throws.
    /// </summary>
    private int _maxCount = 6;
    private List<Vector3> _allVertex = new List<Vector3>();
    public List<float> _propertyValue = new List<float>();
    public Vector3 _firstVertex = new Vector3(0, 1, 0);

    public float _offset;

    public float _scale = 1f;
    public bool _autoUpdate = true;
    #endregion

    #region method

    public void BuildGraph()
    {
        _allVertex.Clear();
        for (int i = 0; i < _maxCount; i++)
        {
            // The angle step is 2π/_maxCount radians, e.g. π/3 for the default 6, counted from
            // _firstVertex.
            Vector3 rPoint = _firstVertex.RotateZ(Mathf.PI * 2 / _maxCount * i);
            rPoint.Normalize();
            // After normalizing, the distance from the origin is (value + _offset) * _scale, e.g.
            // value 0.5, offset 0.1 and scale 2 give 1.2.
            _allVertex.Add(rPoint * (_propertyValue[i] + _offset) * _scale);
        }
        PolygonMesh polygonMesh = gameObject.GetComponent<PolygonMesh>();
        // The mesh now holds the same list object as _allVertex, so the next BuildGraph's Clear
        // also empties the mesh's Points.
        polygonMesh.Points = _allVertex;
        polygonMesh.BuildMesh();
    }
    #endregion

    #region property
    public List<Vector3> AllVertex
    {
        get { return _allVertex; }
        set { _allVertex = value; }
    }
    #endregion

    // Use this for initialization
    void Start()
    {
        BuildGraph();
    }

    // Update is called once per frame
    void Update()
    {
        if(_autoUpdate)
        {
            BuildGraph();
        }
    }

    void OnSceneGUI()
    {
        if (_autoUpdate)
        {
            BuildGraph();
        }
    }
    

}
