using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared engine and saved data, with what the game prints captured.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected SceneTest()
    {
        Host.Reset();
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    // Builds the example's scene and runs its first frame, as the host does.
    protected static void StartGame()
    {
        Scene.Build();
        Host.Step();
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static bool IsShown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static GameObject ChildOf(Component parent, string name)
    {
        return parent.transform.Cast<Transform>().Single(t => t.gameObject.name == name).gameObject;
    }
}
