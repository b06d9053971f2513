using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tests share the engine's static world, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A clean world for each test, with the host's scenes and prefabs registered and a PlayerPrefs file of
/// its own. A test fails when the engine logged an error, such as an exception in a message.
/// </summary>
public abstract class HostTest : IDisposable
{
    protected HostTest()
    {
        Host.Reset();
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Scenes.Register();
    }

    public void Dispose()
    {
        Assert.Empty(Host.errors);
        Host.Reset();
        File.Delete(PlayerPrefs.file);
    }
}
