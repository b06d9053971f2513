/*
 * Drives the lobby scene through simulated input taps for each player index. It checks slot
 * panels, profile choice, the on-screen keyboard for new profiles, the countdown that loads the
 * game scene, and input-prompt styles.
 */
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using DDDUI;
using Rewired;
using UnityEngine;
using Xunit;

public class LobbyTests : HostTest
{
    static PlayerList List() => Object.FindObjectOfType<PlayerList>();

    /// <summary>
    /// Saves a profile string with tab-separated fields, one profile per line, reloads
    /// ProfileManager from it, and then opens scene 0.
    /// </summary>
    static void Lobby(string save)
    {
        PlayerPrefs.SetString("Profiles", save);
        ProfileManager.profiles = ProfileManager.Load();
        Host.LoadScene(0);
        Host.Frame();
    }

    [Fact]
    public void PlayersJoinTakeFreeProfilesGetReadyAndTheCountdownStartsTheGame()
    {
        Lobby("Ann\ttutorial\tarchery\nBo\ttutorial\nCy");
        // The second field holds achievements and the third holds skills, so Cy has no tutorial
        // entry and Ann's only skill is archery.
        Assert.Equal(("Cy", false, "archery"), (ProfileManager.profiles[2].name, ProfileManager.profiles[2].achievements.ContainsKey("tutorial"), ProfileManager.profiles[0].skills.Single()));
        PlayerListComponent[] slots = List().slots;
        GameObject countdown = List().countdown.gameObject;
        Scenes.Tap(0, "Accept");
        ProfileSelect first = slots[0].profileSelect;
        // Joining shows the first profile. The left arrow is hidden because Ann is the first
        // entry, and the join panel closes.
        Assert.Equal(("Ann", "1P", false, true, false), (first.profileName.text, first.playerIndex.text, first.leftArrow.activeSelf, first.rightArrow.activeSelf, slots[0].joinPanel.activeSelf));
        Scenes.Tap(0, "Accept");
        Assert.Equal(("Ann", "1P"), (slots[0].ready.profileName.text, slots[0].ready.inputType.text));
        // A single ready player is enough to show the countdown.
        Assert.True(countdown.activeSelf);

        Scenes.Tap(1, "Accept");
        // A new player joining hides the countdown until everyone is ready again.
        Assert.False(countdown.activeSelf);
        ProfileSelect second = slots[1].profileSelect;
        Scenes.Tap(1, "Accept");
        // Ann is already taken, so player 2 sees her in the used colour, stays without a profile,
        // and the panel is shaken out of its rest position.
        Assert.Equal((second.usedProfileColor, "2P"), (second.profileName.color, second.playerIndex.text));
        Assert.NotEqual(Vector3.zero, second.transform.position);
        Assert.Null(DDDControl.PlayerManager.instance.players[1].profile);
        Scenes.Tap(1, "Horizontal");
        // Moving right lands on Bo, who is free, and the left arrow appears.
        Assert.Equal(("Bo", second.availableProfileColor, true), (second.profileName.text, second.profileName.color, second.leftArrow.activeSelf));
        Scenes.Tap(1, "Accept");
        Assert.Equal("3", countdown.GetComponent<UnityEngine.UI.Text>().text);

        Scenes.Tap(0, "Smash");
        // Smash takes player 1 back from ready to selecting and clears the chosen profile, which
        // also stops the countdown.
        Assert.False(countdown.activeSelf || slots[0].ready.gameObject.activeSelf);
        Assert.Equal((LobbyPlayerStatus.Selected, "Ann", true), (List().statuses[0], first.profileName.text, first.gameObject.activeSelf));
        Assert.Null(DDDControl.PlayerManager.instance.players[0].profile);
        Host.Run(4);
        // Four seconds pass without anyone readying, so the lobby stays in scene 0.
        Assert.Equal(0, Host.scene);
        Scenes.Tap(0, "Accept");
        Scenes.Tap(2, "Accept");
        Scenes.Tap(2, "Cancel");
        Host.Run(2.2f);
        Scenes.Tap(0, "Smash");
        Scenes.Tap(3, "Accept");
        Host.Run(1.6f);
        Assert.Equal(1, Host.scene);
        // The game scene loads with only Ann and Bo in the player list, in that order.
        Assert.Equal(new[] { "Ann", "Bo" }, DDDControl.PlayerManager.instance.players.Select(p => p.profile.name));
    }

    [Fact]
    public void WithoutProfilesAcceptOnlyShakesAndCancelLeaves()
    {
        Lobby("");
        PlayerListComponent slot = List().slots[0];
        Scenes.Tap(0, "Accept");
        Scenes.Tap(0, "Accept");
        // With no saved profiles, the picker shows "Empty", and Accept leaves it open and shaken.
        Assert.Equal(("Empty", true), (slot.profileSelect.profileName.text, slot.profileSelect.gameObject.activeSelf));
        Assert.NotEqual(Vector3.zero, slot.profileSelect.transform.position);
        Scenes.Tap(1, "Accept");
        Scenes.Tap(1, "Cancel");
        // Cancel from a fresh join returns that slot to Empty with its join panel shown and
        // removes the player.
        Assert.Equal((LobbyPlayerStatus.Empty, true, 1), (List().statuses[1], List().slots[1].joinPanel.activeSelf, DDDControl.PlayerManager.instance.players.Count));
        Scenes.Tap(0, "Cancel");
        Assert.False(List().countdown.gameObject.activeSelf);
    }

    [Fact]
    public void UseOpensTheKeyboardWhereANewProfileIsTypedErasedAndSaved()
    {
        Lobby("Ann\ttutorial\tarchery");
        PlayerListComponent slot = List().slots[0];
        VisualKeyboard keyboard = slot.newProfilePanel.GetComponentInChildren<VisualKeyboard>(true);
        Scenes.Tap(0, "Accept");
        Scenes.Tap(0, "Use");
        Assert.Equal("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", string.Concat(keyboard.GetComponentsInChildren<VisualKey>().Select(k => k.letter.text)));
        Assert.False(slot.profileSelect.gameObject.activeSelf);
        Scenes.Tap(0, "Use");
        Assert.NotEqual(Vector3.zero, slot.newProfilePanel.transform.position);
        void Type(string letters)
        {
            int at = 0;
            foreach (char letter in letters)
            {
                // Moves focus one key at a time from at toward the letter's index, going left when
                // at is past it. A backspace has no index, so no move is made before Cancel erases
                // a letter.
                for (int to = keyboard.keys.IndexOf(letter); to >= 0 && at != to; at += at < to ? 1 : -1)
                    Scenes.Tap(0, "Horizontal", at > to);
                Scenes.Tap(0, letter == '\b' ? "Cancel" : "Accept");
            }
        }
        // Typing Z, E, F, erasing F, then typing D leaves "ZED", with focus on D.
        Type("ZEF\bD");
        Assert.Equal(("ZED", "D"), (keyboard.profileName.text, keyboard.GetComponentsInChildren<VisualKey>().Single(k => k.letter.color == keyboard.focusedKeyColor).letter.text));
        Scenes.Tap(0, "Use");
        // Saving appends a new profile line with empty achievement and skill fields.
        Assert.Equal(("Ann\ttutorial\tarchery\nZED\t\t", "ZED", true), (PlayerPrefs.GetString("Profiles"), slot.profileSelect.profileName.text, slot.profileSelect.gameObject.activeSelf));
        Scenes.Tap(0, "Use");
        Type("ZED");
        Scenes.Tap(0, "Use");
        // After typing the same name again and erasing four times, one more than its length, there
        // are still two profiles and the profile picker is back.
        Type("\b\b\b\b");
        Assert.Equal((2, true), (ProfileManager.profiles.Count, slot.profileSelect.gameObject.activeSelf));
    }

    [Fact]
    public void PromptsFollowEachPlayersDeviceOrInAutomaticModeTheFirstJoystick()
    {
        Lobby("Ann");
        HyperTextHandler automatic = Scenes.Make("Prompt", null, typeof(HyperText), typeof(HyperTextHandler)).GetComponent<HyperTextHandler>();
        (automatic.automatic, automatic.keyboard, automatic.playstation) = (true, List().slots[0].profileSelect.text.keyboard, List().slots[0].profileSelect.text.playstation);
        Host.Frame();
        var styles = new List<string> { automatic.GetComponent<HyperText>().Styles.name };
        // Player 2 gets a PlayStation pad and player 3 gets an Xbox pad, while player 1 stays on
        // the keyboard.
        ReInput.controllers.Connect("PlayStation 4 Controller", ReInput.players.GetPlayers()[1]);
        ReInput.controllers.Connect("Xbox One Controller", ReInput.players.GetPlayers()[2]);
        for (int i = 0; i < 3; i++)
            Scenes.Tap(i, "Accept");
        styles.Add(automatic.GetComponent<HyperText>().Styles.name);
        styles.AddRange(List().slots.Take(3).Select(s => s.profileSelect.text.GetComponent<HyperText>().Styles.name));
        // In automatic mode the style switches from Keyboard to the first connected joystick. Each
        // slot's prompt matches its own player's device.
        Assert.Equal(new[] { "Keyboard", "PlayStation", "Keyboard", "PlayStation", "Xbox" }, styles);
    }
}
