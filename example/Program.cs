// The start: it does what Unity's player, and two players at their controllers, would do around the game's
// scripts (the scenes are in Scenes.cs), and prints what the screens show at each step.
using System;
using System.Linq;
using DDDUI;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the whole game without a window, in a fixed order: the lobby, the join and profile steps,
/// the countdown, two floors and a game over.
/// </summary>
static class Program
{
    /// <summary>Every shown text that says something.</summary>
    static void Show(string step)
    {
        Console.WriteLine("== " + step);
        // Only labels with text are listed. The parent's name is prefixed so that same-named
        // labels in different slots can be told apart, and newlines are flattened so each label
        // stays on one output line.
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
            Console.WriteLine("   " + text.transform.parent?.name + "/" + text.name + ": " + text.text.Replace("\n", " "));
    }

    static void ShowGame(string step)
    {
        // Meant for the game scene only: FloorManager.instance and an AudioSource must exist
        // there, or this line throws.
        Show(step + ": floor " + FloorManager.instance.FloorNum + " " + FloorManager.instance.currentFloorName + ", "
            + Object.FindObjectsOfType<RoomComponent>().Length + " rooms, music " + Object.FindObjectOfType<AudioSource>().clip?.name);
        foreach (PlayerHUD hud in Object.FindObjectsOfType<PlayerHUD>())
            Console.WriteLine("   " + hud.name + ": HP " + hud.hpBar.localScale.x * 100 + "%, stamina " + hud.staminaBar.localScale.x * 100 + "%");
        foreach (PlayerControl player in Object.FindObjectsOfType<PlayerControl>())
            Console.WriteLine("   " + (player.playerIndex + 1) + "P at " + player.transform.position);
    }

    /// <summary>Exits with 1 where the engine logged an error.</summary>
    static int Main()
    {
        // Profiles are seeded only when none are stored, so profiles saved by an earlier run are
        // kept.
        if (!PlayerPrefs.HasKey("Profiles"))
        {
            PlayerPrefs.SetString("Profiles", "Ann\ttutorial\tarchery\nBo\ttutorial");
            PlayerPrefs.Save();
        }
        Scenes.Register();
        Host.LoadScene(0);
        Host.Frame();
        Show("Lobby");
        Scenes.Tap(0, "Accept");
        Scenes.Tap(1, "Accept");
        Show("Both joined");
        // Both players start their profile select on profile 0. Player 1 takes it, and player 2's
        // Accept on the same profile is expected to be refused.
        Scenes.Tap(0, "Accept");
        Scenes.Tap(1, "Accept");
        Show("Player 2 tried profile 0, which player 1 has");
        // Moves player 2 to another profile before accepting again.
        Scenes.Tap(1, "Horizontal");
        Scenes.Tap(1, "Accept");
        Show("Both ready");
        Text countdown = Object.FindObjectOfType<Countdown>().GetComponent<Text>();
        // Steps one frame at a time until the scene index leaves 0. A countdown text is printed
        // only when it changes, so each number appears once.
        for (string shown = ""; Host.scene == 0; Host.Frame())
            if (countdown.text != shown)
                Console.WriteLine("   Countdown: " + (shown = countdown.text));
        Host.Run(2);
        ShowGame("Game");
        FloorManager.instance.ToNextFloor();
        Host.Run(2);
        ShowGame("Down the stairs");
        // With both players dead, the runs that follow let the game-over screen put up its result.
        PlayerStatus.instance.SetStatus(0, PlayerStatus.CharacterStatus.Dead);
        PlayerStatus.instance.SetStatus(1, PlayerStatus.CharacterStatus.Dead);
        Host.Run(6);
        Image[] icons = Object.FindObjectOfType<GameResult>().stageIcons;
        // An icon prints its sprite's name, or "cross" when it has no sprite but has a child, or
        // "-" when it has neither.
        Show("Game over, stage icons: " + string.Join(", ", icons.Select(i => i.sprite != null ? i.sprite.name : i.transform.childCount > 0 ? "cross" : "-")));
        return Host.errors.Count == 0 ? 0 : 1;
    }
}
