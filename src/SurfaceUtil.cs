/*
 * Treats an EdgeVertex array as a closed loop of segments and addresses points on it by a
 * fractional location: the integer part picks the segment starting at that vertex, the fraction is
 * how far along it, and the last segment wraps back to vertex 0. GetSurfaceLocation projects a
 * position onto the loop to get such a location, and the other methods turn locations into arc
 * length, points, offset points or normals.
 */
using UnityEngine;

public static class SurfaceUtil
{
    public static float GetSurfaceLength(float location1, float location2, EdgeVertex[] edgeVtxs)
    {
        // Orders the pair so the walk runs forward along the shorter way round; with 10 vertices,
        // 9.5 and 0.5 are 9 apart, so the walk starts at 9.5 and wraps through index 0, giving
        // half of segment 9 plus half of segment 0.
        if (Mathf.Abs(location1 - location2) > edgeVtxs.Length * 0.5f)
        {
            if (location1 < location2)
            {
                float temp = location1;
                location1 = location2;
                location2 = temp;
            }
        }
        else
        {
            if (location1 > location2)
            {
                float temp = location1;
                location1 = location2;
                location2 = temp;
            }
        }

        int i1 = (int)location1;
        float lerp1 = location1 - i1;
        int i2 = (int)location2;
        float lerp2 = location2 - i2;

        float result = 0f;
        // Each pass adds the rest of the current segment and steps forward with wraparound; later
        // segments start at fraction zero.
        while (i1 != i2)
        {
            result += (1f - lerp1) * edgeVtxs[i1].Length;
            i1 = ( i1 + 1) % edgeVtxs.Length;
            lerp1 = 0;
        }

        // Adds the last segment's share up to location2, or just the fraction difference when both
        // lie on one segment.
        result += (lerp2 - lerp1) * edgeVtxs[i1].Length;

        return result;
    }

    public static float GetSurfaceLocation(Vector2 pos, EdgeVertex[] edgeVtxs)
    {
        // The result stays -1 if no segment or corner accepts the position.
        float result = -1f;
        float currSd = float.MaxValue;
        float sd = 0f;

        int prevIndex = edgeVtxs.Length - 1;
        for (int index = 0; index < edgeVtxs.Length; ++index)
        {
            var prevTg = edgeVtxs[prevIndex].Tangent;
            var tg = edgeVtxs[index].Tangent;
            var prevLen = edgeVtxs[prevIndex].Length;
            var len = edgeVtxs[index].Length;

            var prevPt = edgeVtxs[prevIndex].Point; //extend
            var pt = edgeVtxs[index].Point;

            var prevPtToPos = pos - prevPt;
            var ptToPos = pos - pt;
            var prevProj = Vector2.Dot(prevPtToPos, prevTg); //extend
            var proj = Vector2.Dot(ptToPos, tg);

            bool extend = false;
            // A position past the end of the previous segment and before the start of this one
            // sits outside a corner, so it is measured to the vertex and snaps to the whole index.
            if (prevProj > prevLen && proj < 0)
            {
                sd = ptToPos.magnitude; 
                extend = true;
            }
            else
            {
                if (proj < 0 || proj > len)
                {
                    // prevIndex must still advance on a skip, or the next corner test would use
                    // the wrong segment.
                    prevIndex = index;
                    continue;
                }
                else
                {
                    // Perpendicular distance; this and proj / len rely on Tangent being unit
                    // length.
                    sd = (ptToPos - tg * proj).magnitude;
                }
            }

            if (sd < currSd)
            {
                result = extend ? index : index + proj / len;
                currSd = sd;
            }

            prevIndex = index;
        }

        // Wraps a projection landing exactly on the end of the last segment back to 0.
        result %= edgeVtxs.Length;

        return result;
    }

    public static Vector2 GetSurfaceNormal(float location, EdgeVertex[] edgeVtxs)
    {
        int index = (int)location;
        int nextIndex = index == edgeVtxs.Length - 1 ? 0 : index + 1;
        float lerp = location - index;

        // Linear blend of the two end normals, renormalized because the blend is shorter than unit
        // length between differing normals.
        return (edgeVtxs[index].SmoothNormal + (edgeVtxs[nextIndex].SmoothNormal - edgeVtxs[index].SmoothNormal) * lerp).normalized;
    }

    public static Vector2 GetSurfaceVertex(float location, EdgeVertex[] edgeVtxs)
    {
        int index = (int)location;
        int nextIndex = index == edgeVtxs.Length - 1 ? 0 : index + 1;
        float lerp = location - index;

        Vector2 pos = edgeVtxs[index].Point;
        return pos + (edgeVtxs[nextIndex].Point - pos) * lerp;
    }

    public static Vector2 GetSurfaceVertex(float location, EdgeVertex[] edgeVtxs, float separation)
    {
        int index = (int)location;
        int nextIndex = index == edgeVtxs.Length - 1 ? 0 : index + 1;
        float lerp = location - index;

        Vector2 pos = edgeVtxs[index].Point + (edgeVtxs[nextIndex].Point - edgeVtxs[index].Point) * lerp;
        Vector2 normal = edgeVtxs[index].SmoothNormal + (edgeVtxs[nextIndex].SmoothNormal - edgeVtxs[index].SmoothNormal) * lerp;
        normal.Normalize();

        // Offsets along the blended normal; a negative separation moves to the other side.
        return pos + normal * separation;
    }


}
