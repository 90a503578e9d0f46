using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the program as the start does: ConLay from the host's builder, driven by the host's commands.</summary>
static class H
{
    public static string Data => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");

    /// <summary>Quits whatever ran before and starts ConLay in a new, empty data folder.</summary>
    public static void Fresh()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "overlay-tests", Guid.NewGuid().ToString("N")));
        Restart();
    }

    /// <summary>Quits and starts ConLay again with the same data folder, then lets the first frames run.</summary>
    public static void Restart()
    {
        EngineLoop.Quit();
        Scenes.BuildConLay();
        Do("wait 0.05");
    }

    public static string Do(params string[] lines) => string.Join("\n", lines.Select(Commands.Run)).Trim();
    public static GameObject Obj(string name) => EngineLoop.AllObjects().FirstOrDefault(g => g.name == name);
    public static T Get<T>(string name) => Obj(name).GetComponent<T>();
    public static T Script<T>() where T : UnityEngine.Object => UnityEngine.Object.FindFirstObjectByType<T>();
    public static string Log => File.ReadAllText(Path.Combine(Data, "Player.log"));
    public static string ProfileFile(string name) => Path.Combine(Data, $"Profile_{name}.json");

    /// <summary>The dot of a dual-axis panel: the indicator its script moves.</summary>
    public static Vector2 Dot(string panel)
    {
        MonoBehaviour script = Obj(panel).GetComponents<MonoBehaviour>().First(m => m.GetType().GetField("indicator") != null);
        return ((RectTransform)script.GetType().GetField("indicator").GetValue(script)).anchoredPosition;
    }

    public static void Colours(string group, float hue, float value, float alpha) => Do(
        $"slide {group}.hueSlider {hue}", $"slide {group}.valueSlider {value}", $"slide {group}.transparencySlider {alpha}");

    public static void NoErrors() => Assert.DoesNotContain("[Error]", Log);
}
