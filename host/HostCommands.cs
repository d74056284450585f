/*
 * Drives the game from text commands instead of the Unity player loop. The constructor spawns the
 * GameStart entry object, and Execute splits each line into a command word and an argument and
 * dispatches it, answering with a string in every branch. Object paths are resolved by Find, which
 * hands the whole path to GameObject.Find unless a segment carries an [n] index; the input
 * commands then pass the found object to EventDispatcher. Screen lists active windows and UI-layer
 * objects with their visible texts, and adds the player's position when a player exists.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 宿主命令: 代替Unity创建游戏入口, 按tick推进帧, 把点击拖动等输入交给游戏, 列出屏幕上的窗口
/// </summary>
public class HostCommands
{
    public bool IsQuit { get; private set; }

    /// <summary>
    /// Adding GameStart runs its Awake at once, which builds UIRoot and the managers, so commands
    /// can find them right after construction.
    /// </summary>
    public HostCommands()
    {
        new GameObject("GameStart").AddComponent<GameStart>();
    }

    public string Execute(string line)
    {
        // Splits into at most two pieces, so everything after the first space stays in the
        // argument: "type A hello world" gives command "type" and argument "A hello world".
        string[] parts = line.Trim().Split(' ', 2, System.StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            // A blank or whitespace-only line answers with an empty string.
            return "";
        }
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "tick":
                int n;
                // Negative or non-numeric counts are rejected before the engine is touched.
                if (!int.TryParse(arg, out n) || n < 0)
                {
                    return "usage: tick N";
                }
                Engine.Frames(n);
                return "ok " + n;
            case "screen":
                return Screen();
            case "click":
                return WithObject(arg, go => EventDispatcher.Click(go));
            case "down":
                return WithObject(arg, go => EventDispatcher.PointerDown(go));
            case "release":
                // The path is still looked up, so release answers "not found" for a missing object
                // even though the object is not passed on.
                return WithObject(arg, go => EventDispatcher.Release());
            case "drag":
                return Drag(arg);
            case "call":
                return Call(arg);
            case "type":
                return Type(arg);
            case "quit":
                IsQuit = true;
                return "bye";
            default:
                return "unknown command: " + parts[0] + " (tick N, screen, click PATH, down PATH, drag PATH X Y, release PATH, call PATH Method, type PATH TEXT, quit)";
        }
    }

    /// <summary>
    /// 激活的窗口(以及UI层下其他激活的对象, 如提示和消息)和它们激活的文字; 关卡中还有玩家的位置, 所在表面和高度
    /// </summary>
    private string Screen()
    {
        StringBuilder sb = new StringBuilder();
        // Iterates over a list copy, so objects created or destroyed while the text is built do
        // not disturb the loop.
        foreach (GameObject go in Engine.Objects.ToList())
        {
            // Because && binds tighter than ||, an object is kept when it still exists, is active
            // in the hierarchy, and either has a WindowBase or sits on the UI layer.
            if (!go || !go.activeInHierarchy || go.GetComponent<WindowBase>() == null && !IsOnUILayer(go.transform))
            {
                continue;
            }
            sb.Append(PathOf(go.transform)).Append(':');
            // Without includeInactive only Texts on active objects are returned; disabled or empty
            // ones are skipped below.
            foreach (Text text in go.GetComponentsInChildren<Text>())
            {
                if (text.enabled && !string.IsNullOrEmpty(text.text))
                {
                    sb.Append(' ').Append(RelativePath(text.transform, go.transform)).Append("=\"").Append(text.text).Append('"');
                }
            }
            sb.AppendLine();
        }
        if (Player.Main)
        {
            Vector3 pos = Player.Main.transform.position;
            Attractor attractor = Player.Main.Attractor;
            string surface = attractor != null && attractor.Surface ? attractor.Surface.name : "none";
            float height = attractor != null ? attractor.Height : 0;
            // Invariant culture and 0.## keep the output the same in every locale: a position of
            // (3.14159, -2) prints as (3.14, -2).
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "player: position ({0:0.##}, {1:0.##}) surface {2} height {3:0.##}",
                pos.x, pos.y, surface, height));
        }
        // TrimEnd drops the newline after the last line.
        return sb.Length == 0 ? "(no window)" : sb.ToString().TrimEnd();
    }

    private string Drag(string arg)
    {
        string[] a = arg.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        float x, y;
        // Needs exactly PATH X Y, so a path containing spaces cannot be used here; "drag Joy 10.5
        // -3" passes new Vector2(10.5, -3).
        if (a.Length != 3 || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            || !float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            return "usage: drag PATH X Y";
        }
        return WithObject(a[0], go => EventDispatcher.Drag(go, new Vector2(x, y)));
    }

    private string Call(string arg)
    {
        string[] a = arg.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (a.Length != 2)
        {
            return "usage: call PATH Method";
        }
        // SendMessage invokes the named method on every MonoBehaviour of the object.
        return WithObject(a[0], go => go.SendMessage(a[1]));
    }

    private string Type(string arg)
    {
        string[] a = arg.Split(' ', 2, System.StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
        {
            return "usage: type PATH TEXT";
        }
        // Text after the path keeps its spaces; with no text the field is set to an empty string.
        string value = a.Length > 1 ? a[1] : "";
        GameObject go = Find(a[0]);
        if (go == null)
        {
            return "not found: " + a[0];
        }
        InputField input = go.GetComponent<InputField>();
        Text text = go.GetComponent<Text>();
        // An InputField on the object takes priority over a Text.
        if (input != null)
        {
            input.text = value;
        }
        else if (text != null)
        {
            text.text = value;
        }
        else
        {
            return "no InputField or Text on " + a[0];
        }
        return "ok";
    }

    private string WithObject(string path, System.Action<GameObject> action)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            return "not found: " + path;
        }
        action(go);
        return "ok";
    }

    /// <summary>
    /// GameObject.Find的路径; 一段写成 Name[n] 时取父节点下(或根对象中)第n个(从0数)叫Name的对象
    /// </summary>
    public static GameObject Find(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        // With no index anywhere, the path goes to GameObject.Find unchanged.
        if (!path.Contains('['))
        {
            return GameObject.Find(path);
        }
        Transform current = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0;
            int open = part.IndexOf('[');
            // A segment with '[' that does not end in ']' is matched as a literal name with index
            // 0.
            if (open >= 0 && part.EndsWith("]"))
            {
                name = part.Substring(0, open);
                if (!int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
                {
                    return null;
                }
            }
            List<Transform> candidates = new List<Transform>();
            // The first segment is matched only against active root objects; later segments
            // against direct children, active or not.
            if (current == null)
            {
                foreach (GameObject go in Engine.Objects)
                {
                    if (go && go.transform.parent == null && go.activeInHierarchy && go.name == name)
                    {
                        candidates.Add(go.transform);
                    }
                }
            }
            else
            {
                for (int i = 0; i < current.childCount; i++)
                {
                    if (current.GetChild(i).name == name)
                    {
                        candidates.Add(current.GetChild(i));
                    }
                }
            }
            // Example: "UIRoot/Panel[1]" picks the second child named Panel under UIRoot; a
            // negative index or one past the matches returns null.
            if (index < 0 || index >= candidates.Count)
            {
                return null;
            }
            current = candidates[index];
        }
        return current.gameObject;
    }

    private static bool IsOnUILayer(Transform t)
    {
        // True only for a grandchild of a root object named UIRoot whose parent has no Camera
        // component.
        return t.parent != null && t.parent.parent != null && t.parent.parent.parent == null && t.parent.parent.name == "UIRoot"
            && t.parent.GetComponent<Camera>() == null;
    }

    private static string RelativePath(Transform t, Transform root)
    {
        string path = t.name;
        // Stops just below root, so a Text at Window/Panel/Label relative to Window yields
        // "Panel/Label"; the root itself yields its own name.
        while (t != root && t.parent != root)
        {
            t = t.parent;
            path = t.name + "/" + path;
        }
        return path;
    }

    private static string PathOf(Transform t)
    {
        string path = t.name;
        while (t.parent != null)
        {
            t = t.parent;
            path = t.name + "/" + path;
        }
        return path;
    }
}
