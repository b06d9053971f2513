using System;
using System.IO;
using System.Linq;
using DDDControl;
using Rewired;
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
        InGameLanguage.ChangeLanguage("En");
        Scenes.Register();
    }

    /// <summary>The PlayerManager as the lobby leaves it: a player a profile, in slot order.</summary>
    protected static PlayerManager Join(params Profile[] profiles)
    {
        PlayerManager manager = null;
        Host.Build(() => manager = Scenes.Make<PlayerManager>("PlayerManager"));
        manager.players.AddRange(profiles.Select((profile, i) =>
            new DDDControl.Player { playerIndex = i, name = "Player" + i, control = ReInput.players.GetPlayers()[i], profile = profile }));
        return manager;
    }

    protected static Profile Profile(string name, bool tutorialDone = true, params string[] skills)
    {
        var profile = new Profile { name = name, skills = skills.ToList() };
        if (tutorialDone)
            profile.achievements["tutorial"] = true;
        return profile;
    }

    /// <summary>Two joined players in the game scene, their characters spawned on the first floor.</summary>
    protected static FloorManager StartGame(params Profile[] profiles)
    {
        Join(profiles.Length > 0 ? profiles : new[] { Profile("Ann"), Profile("Bo") });
        Host.LoadScene(1);
        Host.Frame();
        Host.Frame();
        return FloorManager.instance;
    }

    public void Dispose()
    {
        Assert.Empty(Host.errors);
        Host.Reset();
        File.Delete(PlayerPrefs.file);
    }
}
