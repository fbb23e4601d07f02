using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

internal static class TestSetup
{
    [ModuleInitializer]
    internal static void Init() =>
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid()));
}

// Every test starts and ends with an empty scene.
public abstract class SceneTest : IDisposable
{
    readonly CultureInfo culture = CultureInfo.CurrentCulture;
    protected SceneTest() { Host.Reset(); }
    public void Dispose() { Host.Reset(); CultureInfo.CurrentCulture = culture; }

    // MusicManager's source; its volume is the music level times the master volume.
    protected static AudioSource Music => GameObject.Find("MusicManager").GetComponent<AudioSource>();

    // Scene-style: fields are filled before the component wakes, so it is added to an inactive object.
    protected static T Make<T>(GameObject go, Action<T> fill) where T : Component
    {
        bool was = go.activeSelf;
        go.SetActive(false);
        var c = go.AddComponent<T>();
        fill(c);
        go.SetActive(was);
        return c;
    }
}
