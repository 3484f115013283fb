/*
 * Builds a four-point polygon that juts out from one vertex of a PropertyGraph: the chosen vertex,
 * its two neighbours, and a point pushed outward along the chosen vertex's direction by the
 * property value plus _incrementValue and the graph's offset. The points go to the PolygonMesh
 * required on the same object, and the mesh is rebuilt on Start and, while _autoUpdate is set,
 * every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(PolygonMesh))]
public class IncrementGraph : MonoBehaviour
{
    public Transform _propertyGraph;
    /// <summary>
    /// Index into the PropertyGraph's vertices; an out-of-range value makes BuildGraph do nothing.
    /// </summary>
    public int _propertyIndex;
    public float _incrementValue = 0;
    List<Vector3> _allVertex = new List<Vector3>();

    public bool _autoUpdate = true;
    /// <summary>
    /// Overwritten from the PropertyGraph's own scale on every successful build.
    /// </summary>
    public float _scale = 1.0f;

    public void BuildGraph()
    {
        if (null != _propertyGraph)
        {
            PropertyGraph property = _propertyGraph.GetComponent<PropertyGraph>();
            if (null != property && _propertyIndex >= 0 &&
                property.AllVertex.Count >= 3 && _propertyIndex < property.AllVertex.Count)
            {
                // Adding Count before the modulo keeps the neighbour indices in range; with 5
                // vertices and index 0, the previous is 4 and the next is 1.
                int prePropertyIndex = (_propertyIndex + property.AllVertex.Count - 1) % property.AllVertex.Count;
                int afterPropertyIndex = (_propertyIndex + property.AllVertex.Count + 1) % property.AllVertex.Count;

                Vector3 prePropertyVertex = property.AllVertex[prePropertyIndex];
                Vector3 propertyVertex = property.AllVertex[_propertyIndex];
                Vector3 afterPropertyVertex = property.AllVertex[afterPropertyIndex];

                float propertyValue = property._propertyValue[_propertyIndex];
                _scale = property._scale;
                float offset = property._offset;

                _allVertex.Clear();
                // Point order is chosen vertex, previous neighbour, extended point, next
                // neighbour, so the extended point sits between the two neighbours around the
                // outline.
                _allVertex.Add(propertyVertex);
                _allVertex.Add(prePropertyVertex);

                Vector3 va = new Vector3(propertyVertex.x, propertyVertex.y, propertyVertex.z);
                // Normalising the vertex position gives its direction from the local origin, which
                // is then scaled by the total value.
                va.Normalize();
                _allVertex.Add(va * (propertyValue + _incrementValue + offset) * _scale);

                _allVertex.Add(afterPropertyVertex);

                PolygonMesh mesh = gameObject.GetComponent<PolygonMesh>();
                // The same list instance is cleared and refilled on each build before being
                // assigned.
                mesh.Points = _allVertex;
                mesh.BuildMesh();
            }
        }
    }
    void Start()
    {
        BuildGraph();
    }

    // Update is called once per frame
    void Update()
    {
        if (_autoUpdate)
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
