/*
 * Draws a polyline over the camera image in screen pixel coordinates with immediate-mode GL. Start
 * takes the z depth from the parent camera's near clip plane. Each render binds a lazily created
 * shared material and draws each consecutive pair of _posList points as either a GL line or a
 * quad, depending on lineWidth.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawLineViewCtrl : MonoBehaviour {

    /// <summary>
    /// Only Pos.x and Pos.y are drawn, as pixel positions; fewer than two entries draw nothing.
    /// </summary>
    public List<LineInfo> _posList = new List<LineInfo>();

    public float lineWidth = 3.0f;//线宽
    public int lineCount = 100;
    public float radius = 3.0f;
    public Color lineColor = Color.red;
    private float nearClip = 0f;


    protected void OnPostRender() {
        GL.PushMatrix();
        OnRenderObject();
        GL.PopMatrix();
    }

    void Update() {

    }

    /// <summary>
    /// Needs a Camera on this object or a parent; the tiny offset puts z just past the near clip
    /// value.
    /// </summary>
    void Start() {
        Camera cam = gameObject.GetComponentInParent<Camera>();
        nearClip = cam.nearClipPlane + 0.00001f;
    }


    /// <summary>
    /// Static, so every instance shares one material, created on first render.
    /// </summary>
    static Material lineMaterial;
    static void CreateLineMaterial() {
        if (!lineMaterial) {
            Shader shader = Shader.Find("Hidden/Internal-Colored");
            lineMaterial = new Material(Shader.Find("Custom/GLLine"));
        }
    }


    public class LineInfo {
        public Vector3 Pos;
        public Vector3 Normal;

        public LineInfo(Vector3 pos, Vector3 normal) {
            Pos = pos;
            Normal = normal;
        }
    }

    public void OnRenderObject() {
        CreateLineMaterial();
        // set the current material
        lineMaterial.SetPass(0);
        lineMaterial.SetColor("_Color", lineColor);
        GL.PushMatrix();
        GL.LoadPixelMatrix();
        // A width of exactly 1 draws hairline segments; any other width draws quads.
        if (lineWidth == 1) {
            GL.Begin(GL.LINES);
            for (int i = 1; i < _posList.Count; i++) {
                Vector3 normal = _posList[i - 1].Normal;
                Vector3 pos = _posList[i - 1].Pos;
                GL.Vertex3(pos.x, pos.y, nearClip);
                pos = _posList[i].Pos;
                GL.Vertex3(pos.x, pos.y, nearClip);
            }
        }
        else {
            GL.Begin(GL.QUADS);
            for (int i = 1; i < _posList.Count; i++) {
                Vector3 normal = _posList[i - 1].Normal;
                // This offset is perpendicular to the segment: for prev (0,0) and cur (10,0) it is
                // (0,10,0), normalized to (0,1,0) and scaled by lineWidth 3 to (0,3,0), giving
                // corners (10,-3), (10,3), (0,3), (0,-3), so the band is twice lineWidth wide.
                Vector3 v3 = (new Vector3(_posList[i - 1].Pos.y, _posList[i].Pos.x, nearClip) - new Vector3(_posList[i].Pos.y, _posList[i - 1].Pos.x, nearClip)).normalized;
                v3 *= lineWidth;
                Vector3 pos = new Vector3(_posList[i].Pos.x, _posList[i].Pos.y, nearClip);
                Vector3 pos1 = new Vector3(_posList[i - 1].Pos.x, _posList[i - 1].Pos.y, nearClip);
                GL.Vertex(pos - v3);
                GL.Vertex(pos + v3);
                GL.Vertex(pos1 + v3);
                GL.Vertex(pos1 - v3);
            }
        }
        GL.End();
        GL.PopMatrix();
    }

}
