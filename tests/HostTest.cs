using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays a scene through the host, with PlayerPrefs in a file of its own.</summary>
public abstract class HostTest
{
    protected HostTest(string scene, bool easy = false)
    {
        PlayerPrefs.path = Path.GetTempFileName();
        Input.mouseHeld = false;
        Host.easy = easy;
        Host.Start(scene);
    }

    protected static string Do(params string[] commands) => string.Concat(commands.Select(Host.Do));

    protected static string Text(string name) => GameObject.Find(name)?.GetComponent<UnityEngine.UI.Text>().text;

    protected static bool Shown(string name) => GameObject.Find(name) != null;

    protected static void Frames(int n)
    {
        for (; n > 0; n--) Engine.Frame();
    }
}
