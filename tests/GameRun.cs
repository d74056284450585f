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
    /// <summary> The game server's stand-in on this machine, for every run of the tests. </summary>
    public static readonly GameServer.Server Server = StartServer();

    public readonly string DataDir;
    /// <summary> What the game logged in this run; an exception the engine caught fails the test. </summary>
    public readonly StringWriter Log = new StringWriter();
    public readonly HostCommands Host;

    public GameRun(string dataDir = null)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Assert.NotNull(Server);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:18090");
        AndroidJavaObject.PaySucceedsForTest = false;
        Console.SetOut(Log);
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
        Assert.DoesNotContain("Exception: ", Log.ToString());
        Assert.False(answer.StartsWith("not found") || answer.StartsWith("usage"), command + ": " + answer);
        return answer;
    }

    public void Tick(int frames)
    {
        Host.Execute("tick " + frames);
        Assert.DoesNotContain("Exception: ", Log.ToString());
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

    /// <summary> Runs frames until the condition holds (the server answers on another thread). </summary>
    public void TickUntil(Func<bool> condition)
    {
        for (int i = 0; i < 600 && !condition(); i++)
        {
            Tick(1);
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(condition());
    }

    private static GameServer.Server StartServer()
    {
        var server = new GameServer.Server(18090);
        server.Start();
        return server;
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
