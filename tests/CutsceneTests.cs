/*
 * Builds small cutscene and UI scenes and drives them with Host frames and pressed actions. The
 * tests cover curtains and typed textboxes, an image cutscene's lines and its three events, how
 * the language is chosen and switched, and a one-shot skip listener, a delayed selection and door
 * gizmos. Press sets an action on the first player and then runs one frame, so that frame's
 * updates see the press.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class CutsceneTests : HostTest
{
    static void Press(string action)
    {
        ReInput.players.GetPlayers()[0].Press(action);
        Host.Frame();
    }

    [Fact]
    public void CurtainsSlideInAndOutAndTextboxesTypeTheirLines()
    {
        Host.Build(() => Scenes.Make("Camera", Scenes.Make<Canvas>("Canvas").transform, typeof(Camera)));
        CutsceneCanvas.SetCurtain();
        CutsceneCanvas cutscene = CutsceneCanvas.instance;
        Host.Run(0.5f);
        // The second SetCurtain comes mid-slide; the check after another 0.55 s expects the
        // curtains at their ends, -150 and 150, about 1.05 s after the first call.
        CutsceneCanvas.SetCurtain();
        float y = cutscene.upperCurtain.anchoredPosition.y;
        // Mid-slide the upper curtain must be strictly between -10 and -150 and on a whole number,
        // so its position is rounded as it moves.
        Assert.True(y < -10 && y > -150 && y == MathF.Round(y));
        Host.Run(0.55f);
        Assert.Equal((-150f, 150f), (cutscene.upperCurtain.anchoredPosition.y, cutscene.lowerCurtain.anchoredPosition.y));
        CutsceneCanvas.HideCurtain();
        Host.Run(1.05f);
        Assert.Equal(0f, cutscene.upperCurtain.anchoredPosition.y);
        CutsceneCanvas.SetUnskippable();
        Assert.Equal("This scene can't be skipped", cutscene.keyText.text);

        Transform speaker = Scenes.Make<Transform>("Speaker");
        Textbox knight = CutsceneCanvas.GetTextbox("knight");
        knight.SetPosition(speaker);
        Assert.Same(knight, CutsceneCanvas.GetTextbox("knight"));
        // A textbox given a position is handed back for the same name; after ClearTextbox it is
        // free, so even a request for another speaker returns it, and once it is active again a
        // request makes a new one.
        CutsceneCanvas.ClearTextbox();
        Assert.Same(knight, CutsceneCanvas.GetTextbox("witch"));
        knight.gameObject.SetActive(true);
        Textbox other = CutsceneCanvas.GetTextbox("knight");
        Assert.NotSame(knight, other);
        other.SetPosition(speaker);
        // The '|' becomes a line break and the rich-text tag is typed in one step, so the five
        // snapshots, one per charDelay, are H, Hi, the break, the whole bold word, then u.
        other.ShowString("Hi|<b>yo</b>u");
        var shown = new List<string> { other.text.text };
        for (int i = 0; i < 4; i++)
        {
            Host.Run(other.charDelay);
            shown.Add(other.text.text);
        }
        Assert.Equal(new[] { "H", "Hi", "Hi\n", "Hi\n<b>yo</b>", "Hi\n<b>yo</b>u" }, shown);
        other.ShowString("A long line");
        // Accept while a line is still typing shows the whole line at once and stops the typing
        // sound.
        Press("Accept");
        Host.Run(0.1f);
        Assert.Equal(("A long line", false), (other.text.text, other.GetComponent<AudioSource>().isPlaying));
    }

    [Fact]
    public void AnImageCutsceneShowsItsLinesWithTheSpeakersPictureAndSmashSkipsIt()
    {
        var fired = new List<string>();
        // Each call builds a fresh cutscene on the intro dialogue with two portraits and records
        // its three events into fired in the order they fire.
        ImageCutscene Build()
        {
            ImageCutscene made = null;
            Host.Build(() =>
            {
                made = Scenes.Make("Cutscene", null, typeof(Image), typeof(ImageCutscene)).GetComponent<ImageCutscene>();
                made.dialogueKey = "intro";
                made.dialogueImage = Scenes.Make<Image>("Portrait", made.transform);
                made.dialogueText = Scenes.Make<Text>("Line", made.transform);
                made.images = new[] { "knight", "witch" }.Select(n => new ImageCutscene.ImagePair { name = n, image = new Sprite { name = n } }).ToArray();
                made.AfterCutscene.AddListener(() => fired.Add("after"));
                made.AfterCutsceneEnd.AddListener(() => fired.Add("end"));
                made.AfterSkip.AddListener(() => fired.Add("skip"));
            });
            return made;
        }
        ImageCutscene cutscene = Build();
        var shown = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            // The first line shows after 0.7 s and each next one 5 s later, each with its
            // speaker's sprite.
            Host.Run(i == 0 ? 0.7f : 5f);
            shown.Add(cutscene.dialogueImage.sprite.name + ": " + cutscene.dialogueText.text);
        }
        Assert.Equal(new[] { "knight: The dungeon has woken again.", "knight: Its floors change each time we go down.", "witch: Then we go down together." }, shown);
        Host.Run(5);
        // After the last line, a Smash ends the cutscene: AfterCutscene and AfterCutsceneEnd fire,
        // AfterSkip does not, and the object is hidden.
        Scenes.Tap(0, "Smash");
        Host.Run(1);
        Assert.Equal(new[] { "after", "end" }, fired);
        Assert.False(cutscene.gameObject.activeSelf);

        fired.Clear();
        Build();
        Host.Run(1);
        // A Smash pressed mid-cutscene skips it, so AfterSkip fires between the other two once the
        // 1.6 s have run.
        Press("Smash");
        Host.Run(1.6f);
        Assert.Equal(new[] { "after", "skip", "end" }, fired);

        fired.Clear();
        _ = SceneLoader.instance;
        (cutscene = Build()).playOnlyInFirstScene = true;
        Scenes.Tap(0, "Smash");
        Assert.Equal(new[] { "after", "end", "skip" }, fired);
        Assert.False(cutscene.gameObject.activeSelf);

        // Three lines under key t, the middle one with an empty speaker; after they have run, the
        // portrait's color must be plain white.
        DialogueDB.list.AddRange(new[] { "knight", "", "knight" }.Select(s => new Dialogue { key = "t", speaker = s }));
        (cutscene = Build()).dialogueKey = "t";
        Host.Run(10.8f);
        Assert.Equal(Color.white, cutscene.dialogueImage.color);
    }

    [Fact]
    public void TheLanguageComesFromTheSaveElseTheMachineAndAChangeShowsAtOnceAndIsSaved()
    {
        // The save file and LANG are kept so they can be put back after Default changes both.
        string file = PlayerPrefs.file, machine = Environment.GetEnvironmentVariable("LANG");
        // Default points PlayerPrefs at a file per language, saves a choice if one is given, sets
        // LANG, and clears InGameLanguage's private initialized flag through reflection, so
        // reading lang works the language out again.
        string Default(string saved, string lang)
        {
            PlayerPrefs.file = file + lang;
            if (saved != null)
                PlayerPrefs.SetString("Language", saved);
            Environment.SetEnvironmentVariable("LANG", lang);
            typeof(InGameLanguage).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            return InGameLanguage.lang;
        }
        // A saved choice beats LANG; without one, a Korean locale gives Ko_KR even with an
        // encoding suffix, and a French one falls back to En.
        Assert.Equal(new[] { "Ko_KR", "Ko_KR", "En" }, new[] { Default("Ko_KR", "en_US"), Default(null, "ko_KR.UTF-8"), Default(null, "fr_FR") });
        Environment.SetEnvironmentVariable("LANG", machine);
        PlayerPrefs.file = file;
        TextWithLanguages shown = null, hidden = null;
        Host.Build(() =>
        {
            (shown = Scenes.Make("Shown", null, typeof(Text), typeof(TextWithLanguages)).GetComponent<TextWithLanguages>()).textCode = "useItem_throw";
            (hidden = Scenes.Make("Hidden", null, typeof(Text), typeof(TextWithLanguages)).GetComponent<TextWithLanguages>()).textCode = "useItem_throw";
        });
        // A disabled text misses the change and keeps the English string; when it is enabled again
        // it picks up the current language.
        hidden.enabled = false;
        InGameLanguage.ChangeLanguage("Ko_KR");
        Assert.Equal(("{0} 던지기", "Throw {0}"), (shown.GetComponent<Text>().text, hidden.GetComponent<Text>().text));
        hidden.enabled = true;
        Assert.Equal("{0} 던지기", hidden.GetComponent<Text>().text);
        // The file was restored above, so this reads the test's own file, where ChangeLanguage
        // stored Ko_KR.
        PlayerPrefs.file = file;
        Assert.Equal("Ko_KR", PlayerPrefs.GetString("Language"));
        // After english and then german the language reads En; koreana gives Ko_KR.
        InGameLanguage.SteamChangeLangauge("english");
        InGameLanguage.SteamChangeLangauge("german");
        Assert.Equal("En", InGameLanguage.lang);
        InGameLanguage.SteamChangeLangauge("koreana");
        Assert.Equal("Ko_KR", InGameLanguage.lang);
    }

    [Fact]
    public void WaitForSkipRunsOnceSelectOnEnableSelectsAFrameLaterAndDoorsDrawTheirGizmos()
    {
        int done = 0;
        Button first = null, second = null;
        SelectOnEnable selector = null;
        Host.Build(() =>
        {
            Scenes.Make<WaitForSkip>("Wait").ToDo.AddListener(() => done++);
            Scenes.Make<EventSystem>("EventSystem");
            (first, second) = (Scenes.Make<Button>("First"), Scenes.Make<Button>("Second"));
            (selector = Scenes.Make<SelectOnEnable>("Menu")).toSelect = second;
            selector.gameObject.SetActive(false);
            Scenes.Make<EdgePoint>("Edge").transform.position = new Vector3(1, 2);
            Scenes.Make<JointMarker>("Door");
        });
        ReInput.players.GetPlayers()[1].Press("Smash");
        Press("Smash");
        Host.Frame();
        Press("Smash");
        Assert.Equal(1, done);

        // SelectOnEnable leaves the selection alone on the frame it is enabled, selects its target
        // on the next frame, and the first button is selected again once it is disabled.
        first.Select();
        selector.gameObject.SetActive(true);
        Assert.Same(first.gameObject, EventSystem.current.currentSelectedGameObject);
        Host.Frame();
        Assert.Same(second.gameObject, EventSystem.current.currentSelectedGameObject);
        selector.gameObject.SetActive(false);
        Assert.Same(first.gameObject, EventSystem.current.currentSelectedGameObject);

        // The edge point is drawn at its position and the door at the origin, both at z -4 with
        // size 1, blue and red.
        Host.DrawGizmos();
        Assert.Equal(new[] { (new Vector3(1, 2, -4), 1f, Color.blue), (new Vector3(0, 0, -4), 1f, Color.red) }, Gizmos.drawn);
    }
}
