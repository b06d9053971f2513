/*
 * Starts the lobby scene's countdown and records each number with the time it first appeared. It
 * then checks the scale's pop-in, the spacing of the numbers, and the scene loader's fade to
 * black, the switch to the game scene and the fade back out.
 */
using System.Collections.Generic;
using System.Linq;
using DDDUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CountdownTests : HostTest
{
    [Fact]
    public void CountdownShowsThreeToZeroThenTheSceneLoaderFadesIntoTheGameScene()
    {
        Host.LoadScene(0);
        Host.Frame();
        Countdown countdown = Object.FindObjectOfType<PlayerList>().countdown;
        Text number = countdown.GetComponent<Text>();
        countdown.SetCountdown();
        // The first entry holds the text shown right after SetCountdown, so the loop below appends
        // only changes and lists each number once.
        var shown = new List<(string text, float time)> { (number.text, Time.time) };
        Assert.Equal(1.2f, countdown.transform.localScale.x, 3);
        Host.Run(0.25f);
        Assert.InRange(countdown.transform.localScale.x, 1.001f, 1.1f);
        while (number.text != "0")
        {
            Host.Frame();
            if (number.text != shown.Last().text)
                shown.Add((number.text, Time.time));
        }
        Assert.Equal(new[] { "3", "2", "1", "0" }, shown.Select(s => s.text));
        // Each step must take about 0.7 seconds, so the whole count from 3 to 0 spans about 2.1
        // seconds.
        for (int i = 1; i < shown.Count; i++)
            Assert.InRange(shown[i].time - shown[i - 1].time, 0.69f, 0.72f);
        Assert.True(countdown.loadingStage);

        SceneLoader loader = Object.FindObjectOfType<SceneLoader>();
        Image fade = loader.GetComponentInChildren<Image>();
        Host.Run(0.75f);
        Assert.InRange(fade.color.a, 0.3f, 0.95f);
        Assert.Equal(0, Host.scene);
        while (Host.scene == 0)
            Host.Frame();
        Assert.Equal(Color.black, fade.color);
        Assert.InRange(Time.time - shown.Last().time, 1.5f, 1.6f);
        Assert.NotNull(Object.FindObjectOfType<FloorManager>());
        Host.Run(1.6f);
        Assert.Equal(Color.clear, fade.color);
        Assert.False(loader.gameObject.activeSelf);
    }
}
