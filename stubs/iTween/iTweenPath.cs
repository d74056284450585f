// Stand-in for iTween's iTweenPath: a component holding a named list of path points.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>();

    /// <summary>
    /// The points of the live path with that name (any case), last first, in a new array.
    /// </summary>
    public static Vector3[] GetPathReversed(string requestedName)
    {
        foreach (iTweenPath path in FindObjectsOfType<iTweenPath>())
        {
            if (string.Equals(path.pathName, requestedName, StringComparison.OrdinalIgnoreCase))
            {
                Vector3[] points = path.nodes.ToArray();
                Array.Reverse(points);
                return points;
            }
        }
        Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
        return null;
    }
}
