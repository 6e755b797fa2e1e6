/*
 * Splits a polygon into triangles by ear clipping, where each corner is the world position of a
 * Transform, and returns the triangles as index triples into the input list. Triangulate copies
 * the points into a shared static list, which Area, Snip and InsideTriangle then read, so each
 * call replaces the points of the one before. The signed area sets the order in which the corners
 * are walked so that it is always counter-clockwise. Snip accepts an ear only where the corner is
 * convex and no other remaining corner lies inside it.
 */
using System.Collections.Generic;
using UnityEngine;
// 2d物体，2D三角形化是指将一个二维平面上的多边形分割成若干个三角形的过程。三角形是一种基本的几何图形，它由三个顶点和三条边组成。在计算机图形学中，三角形是常用的图形元素，因为它们在屏幕上的绘制和处理相对简单。
public static class Triangulator
{
    /// <summary>
    /// Shared working copy of the points; it is cleared and refilled at the start of every
    /// Triangulate call.
    /// </summary>
    private static readonly List<Transform> m_points = new List<Transform>();
    /// <summary>
    /// 多边体的3角化算法
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static int[] Triangulate(List<Transform> points)
    {
        m_points.Clear();
        m_points.AddRange(points);

        List<int> indices = new List<int>();

        int n = m_points.Count;
        // Fewer than three points give an empty array.
        if (n < 3)
            return indices.ToArray();

        int[] V = new int[n];
        // A positive shoelace area means the points run counter-clockwise, so V keeps them in
        // order; otherwise V reverses them. For the square (0,0),(1,0),(1,1),(0,1) the area is 1
        // and V is 0,1,2,3.
        if (Area() > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        int nv = n;
        // Loop guard: if 2*nv tries pass without finding an ear, as with self-crossing or
        // degenerate outlines, the triangles found so far are returned.
        int count = 2 * nv;
        for (int v = nv - 1; nv > 2;)
        {
            if ((count--) <= 0)
                return indices.ToArray();

            // u, v and w are three consecutive slots among the first nv entries of V, wrapping
            // back to 0.
            int u = v;
            if (nv <= u)
                u = 0;
            v = u + 1;
            if (nv <= v)
                v = 0;
            int w = v + 1;
            if (nv <= w)
                w = 0;

            if (Snip(u, v, w, nv, V))
            {
                int a, b, c, s, t;
                a = V[u];
                b = V[v];
                c = V[w];
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                // Removes the clipped corner v by shifting the later entries down one slot.
                for (s = v, t = v + 1; t < nv; s++, t++) V[s] = V[t];
                nv--;
                // The guard restarts for the smaller polygon after each successful clip.
                count = 2 * nv;
            }
        }
        // Reversing the whole list also reverses each triple, so every triangle comes out in
        // clockwise order.
        indices.Reverse();
        return indices.ToArray();
    }
    /// <summary>
    /// 获取这个图形的面积
    /// </summary>
    /// <returns></returns>
    static float Area()
    {
        int n = m_points.Count;
        float A = 0.0f;
        for(int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = m_points[p].position;
            Vector2 qval = m_points[q].position;
            // Shoelace term; the sum is twice the signed area.
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }
    /// <summary>
    /// 砍掉一个三角形
    /// </summary>
    /// <param name="u"></param>
    /// <param name="v"></param>
    /// <param name="w"></param>
    /// <param name="n"></param>
    /// <param name="V"></param>
    /// <returns></returns>
    static bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]].position;
        Vector2 B = m_points[V[v]].position;
        Vector2 C = m_points[V[w]].position;
        // 判断三点构成的面积 AREA , 再判断 ABC 拐点是哪种拐点 
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;

        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
                continue;
            Vector2 P = m_points[V[p]].position;
            if (InsideTriangle(A, B, C, P))
                return false;
        }
        return true;
    }
    /// <summary>
    /// 判断P点是否在ABC组成的三角形区域内
    /// </summary>
    /// <param name="A"></param>
    /// <param name="B"></param>
    /// <param name="C"></param>
    /// <param name="P"></param>
    /// <returns></returns>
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

        // A point exactly on an edge counts as inside, so it also blocks the ear.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
}
