/*
 * Turns the Points list into a renderable Unity mesh on the same GameObject's MeshFilter.
 * BuildMesh uses the points as vertices and gets triangle indices from Triangulate.Points. Each
 * vertex's UV comes from its x and y after the scale, Z rotation and offset set through the UV
 * properties. Callers set Points and the UV properties first, then call BuildMesh; changing a
 * property does not rebuild the mesh. The generated mesh is reused across rebuilds while its name
 * still matches the GameObject's name.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class PolygonMesh : MonoBehaviour
{
    #region field

    private Vector2 _uvPosition;
    private float _uvRotation;
    /// <summary>
    /// The UV transform divides by this value, so a larger value spreads the texture over more
    /// world units; BuildMesh handles 0 separately.
    /// </summary>
    private float _uvScale = 1.0f;

    /// <summary>
    /// Holds whatever list the Points setter receives, by reference; BuildMesh reads its contents
    /// at call time.
    /// </summary>
    private List<Vector3> _points = new List<Vector3>();

    #endregion
    #region method

    public void BuildMesh()
    {
        Vector3[] verticeArray = _points.ToArray();
        int[] triangleArray = Triangulate.Points(_points);
        // A zero scale gives a zero multiplier instead of dividing by zero, which collapses every
        // UV onto -UVPosition.
        float scaleUV = _uvScale != 0 ? (1.0f / _uvScale) : 0;
        // MultiplyPoint scales, then rotates by UVRotation degrees, then translates. With UVScale
        // 2, no rotation and UVPosition (1,0), the point (4,2,0) scales to (2,1) and ends as UV
        // (1,1).
        Matrix4x4 matrix = Matrix4x4.TRS(-_uvPosition, Quaternion.Euler(0f, 0f, _uvRotation), new Vector3(scaleUV, scaleUV, 1f));
        Vector2[] uvArray = new Vector2[_points.Count];
        for (int i = 0; i < uvArray.Length; i++)
        {
            // Only x and y are kept, so z values have no effect on the UVs.
            Vector3 p = matrix.MultiplyPoint(_points[i]);
            uvArray[i] = new Vector2(p.x, p.y);
        }

        MeshFilter meshFilter = GetComponent<MeshFilter>();
        Mesh mesh = meshFilter.sharedMesh;

        // The mesh is reused only when its name matches this object's generated name. Otherwise,
        // for example after the GameObject is renamed or while the filter holds another mesh
        // asset, a fresh mesh is created so that other mesh is not overwritten.
        if (mesh == null || !mesh.name.Equals(gameObject.name + "Polygon_Mesh"))
        {
            mesh = new Mesh();
            mesh.name = gameObject.name + "Polygon_Mesh";
            meshFilter.mesh = mesh;
        }

        // Clearing first drops the old triangles, so assigning fewer vertices does not leave
        // indices past the new vertex array. For the same reason, vertices are set before
        // triangles.
        mesh.Clear();
        mesh.vertices = verticeArray;
        mesh.uv = uvArray;
        mesh.triangles = triangleArray;
        // Normals come from the triangles, so this call must follow their assignment.
        mesh.RecalculateNormals();
    }
    #endregion
    #region property
    public List<Vector3> Points
    {
        get { return _points; }
        set { _points = value; }
    }

    public Vector2 UVPosition
    {
        get { return _uvPosition; }
        set { _uvPosition = value; }
    }

    public float UVScale
    {
        get { return _uvScale; }
        set { _uvScale = value; }
    }

    public float UVRotation
    {
        get { return _uvRotation; }
        set { _uvRotation = value; }
    }



    #endregion

}
