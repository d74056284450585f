using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the host plays it, on a save folder of its own; the engine and the
/// game's singletons are started anew, as in a new process.
/// </summary>
public sealed class GameRun
{
    public readonly string DataDir;
    public readonly HostCommands Host;

    public GameRun(string dataDir = null)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Reset();
        Host = new HostCommands();
        Tick(1);
    }

    /// <summary> The same save, a new start. </summary>
    public GameRun Restart()
    {
        return new GameRun(DataDir);
    }

    public string Do(string command)
    {
        string answer = Host.Execute(command);
        Assert.False(answer.StartsWith("not found") || answer.StartsWith("usage"), command + ": " + answer);
        return answer;
    }

    public void Tick(int frames)
    {
        Host.Execute("tick " + frames);
    }

    public string Screen()
    {
        return Host.Execute("screen");
    }

    public bool IsOpen(string window)
    {
        GameObject go = GameObject.Find(window);
        return go != null && go.activeInHierarchy;
    }

    public T Window<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    private static void Reset()
    {
        Engine.Reset();
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
        {
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && !t.ContainsGenericParameters && t.Name.StartsWith("Singleton"))
                {
                    t.GetField("_inst", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => !f.IsLiteral && !type.ContainsGenericParameters && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
            {
                field.SetValue(null, null);
            }
        }
    }
}
