/*
 * Turns the outline Points into an edge array once, in Awake, all in the surface's local space.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 有引力的星球表面: 轮廓点 (本地坐标, 逆时针) 生成边, Gravity 沿法线作用, 负数指向星球
/// </summary>
public class AttractSurface : SurfaceBase
{
    public List<Vector2> Points = new List<Vector2>();
    public float Gravity = -60;

    public EdgeVertex[] EdgeVtxs { get; private set; }

    public override SurfaceType Type => SurfaceType.Attract;

    protected override void Awake()
    {
        base.Awake();
        BuildEdge();
    }

    private void BuildEdge()
    {
        int count = Points.Count;
        EdgeVtxs = new EdgeVertex[count];
        for (int i = 0; i < count; i++)
        {
            // The modulo closes the loop: the last point connects back to the first.
            Vector2 edge = Points[(i + 1) % count] - Points[i];
            var vtx = new EdgeVertex();
            vtx.Point = Points[i];
            vtx.Length = edge.magnitude;
            vtx.Tangent = edge.normalized;
            // 逆时针轮廓, 切线右侧朝外
            vtx.Normal = new Vector2(vtx.Tangent.y, -vtx.Tangent.x);
            EdgeVtxs[i] = vtx;
        }
        for (int i = 0; i < count; i++)
        {
            var prev = EdgeVtxs[(i + count - 1) % count];
            // Averaging with the previous edge's normal smooths this vertex; for a square corner
            // with normals (0,-1) and (1,0) it gives about (0.71,-0.71).
            EdgeVtxs[i].SmoothNormal = (prev.Normal + EdgeVtxs[i].Normal).normalized;
        }
    }
}
