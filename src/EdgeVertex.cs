using System;
using UnityEngine;

/// <summary>
/// 星球轮廓的一个顶点和它到下一个顶点的边 (表面本地坐标)
/// </summary>
[Serializable]
public class EdgeVertex
{
    /// <summary>
    /// A class, not a struct: the entries of EdgeVtxs are shared references.
    /// </summary>
    public Vector2 Point;
    public Vector2 Tangent;         //到下一个顶点的方向
    public Vector2 Normal;          //这条边朝外的法线
    public Vector2 SmoothNormal;    //相邻两条边法线的平均, 顶点处平滑
    public float Length;            //到下一个顶点的长度
}
