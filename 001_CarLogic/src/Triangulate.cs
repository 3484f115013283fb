/*
 * Splits a simple polygon into triangles by ear clipping, using only the x and y of each point.
 * Points uses the signed area from Area to put the indices in counter-clockwise order, then
 * repeatedly asks Snip whether three consecutive remaining vertices form an ear, records that
 * triangle and drops its middle vertex until two remain. The result is a flat array of indices
 * into the input list, three per triangle.
 */
using UnityEngine;
using System.Collections.Generic;

// Triangulate
public static class Triangulate
{
    // 获取点列表所在的三角形的组成
    public static int[] Points(List<Vector3> points)
    {
        // Fewer than three points give an empty array.
        List<int> indices = new List<int>();

        int n = points.Count;

        if (n < 3)
            return indices.ToArray();

        // V holds the indices of vertices still in the polygon, in counter-clockwise order.
        int[] V = new int[n];

        //we want a counter-clockwise polygon in V 

        if (0.0f < Area(points))
            for (int v = 0; v < n; v++)
                V[v] = v;
        else
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;

        int nv = n;

        //  remove nv-2 Vertices, creating 1 triangle every time 
        int count = 2 * nv; /* error detection */

        // If 2 * nv attempts in a row find no ear, the triangles found so far are returned, as
        // happens with self-intersecting or degenerate input; count is reset after each ear.
        for (int m = 0, v = nv - 1; nv > 2; )
        {
            /* if we loop, it is probably a non-simple polygon */
            if (0 >= (count--))
            {
                //** Triangulate: ERROR - probable bad polygon!
                return indices.ToArray();
            }

            //* three consecutive vertices in current polygon, <u,v,w> 
            int u = v; if (nv <= u) u = 0;     /* previous */

            // u, v and w are consecutive positions in V, wrapping to 0 at the end.
            v = u + 1; if (nv <= v) v = 0;     /* new v    */

            int w = v + 1; if (nv <= w) w = 0;     /* next     */

            if (Snip(points, u, v, w, nv, V))
            {
                /* true names of the vertices */
                int a = V[u];
                int b = V[v];
                int c = V[w];
                
                // Stores original point indices, not positions in V.
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                m++;

                // remove v from remaining polygon 
                for (int s = v, t = v + 1; t < nv; s++, t++)
                    V[s] = V[t];

                // Shifting the tail down removes v; the next pass starts with u at the same
                // position, which now holds the old w.
                nv--;

                // resest error detection counter */
                count = 2 * nv;
            }
        }
        // Reversing the list flips the vertex order of every triangle. For the square
        // (0,0),(1,0),(1,1),(0,1) the area is 1, the ears found are 3,0,1 then 1,2,3, and the
        // result is 3,2,1,1,0,3.
        indices.Reverse();
        return indices.ToArray();
    }

    /// <summary>
    /// Shoelace formula on x and y: positive for counter-clockwise order, negative for clockwise.
    /// </summary>
    static float Area(List<Vector3> points)
    {
        int n = points.Count;
        float A = 0.0f;
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector3 pval = points[p];
            Vector3 qval = points[q];

            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }

    static bool Snip(List<Vector3> points, int u, int v, int w, int n, int[] V)
    {
        int p;

        Vector3 A = points[V[u]];
        Vector3 B = points[V[v]];
        Vector3 C = points[V[w]];

        // The cross product of AB and AC must be positive; a clockwise turn or a collinear triple
        // is a reflex or flat vertex and cannot be an ear.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - (((B.y - A.y) * (C.x - A.x)))))
            return false;

        // Any other remaining vertex inside or on the candidate triangle also rules it out.
        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
                continue;

            Vector3 P = points[V[p]];

            if (InsideTriangle(A, B, C, P))
                return false;
        }

        return true;
    }

    /// <summary>
    /// The Vector3 arguments convert implicitly to Vector2, dropping z.
    /// </summary>
    static bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // P counts as inside when it lies left of, or on, all three edges, so points on an edge
        // are included.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
}
