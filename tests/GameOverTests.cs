/*
 * Drives the game-over flow after StartGame: both characters going down, the slow motion and music
 * change, the revive countdown, the result panel and its continue, retry and exit buttons, and the
 * scene loader's fake, ending and refused loads. AllDown puts the first player in the given status
 * and the second one Dead, then runs 6 s with no revive chance or 9 s with one, long enough for
 * the results to come.
 */
using System.Collections.Generic;
using System.Linq;
using DDDUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Status = PlayerStatus.CharacterStatus;

public class GameOverTests : HostTest
{
    static GameOver Over() => Object.FindObjectOfType<GameOver>();
    static GameResult Result() => Over().GetComponentInChildren<GameResult>(true);
    static AudioSource Music() => Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>();

    static GameResult AllDown(Status first = Status.Dead)
    {
        PlayerStatus.instance.SetStatus(0, first);
        PlayerStatus.instance.SetStatus(1, Status.Dead);
        Host.Run(first == Status.Dead ? 6 : 9);
        return Result();
    }

    [Fact]
    public void WithoutAReviveTimeSlowsThenTheGameOverMusicAndTheResultsCome()
    {
        StartGame();
        PlayerStatus.instance.progress.clearedStages.AddRange(new[] { GameProgress.Stages.tutorial, GameProgress.Stages.dungeon });
        // One dead player is not yet game over; the background appears, still transparent, only
        // when the second dies, and time drops to 0.2 with the music pitch at 0.3.
        PlayerStatus.instance.SetStatus(0, Status.Dead);
        Assert.False(Over().background.enabled);
        PlayerStatus.instance.SetStatus(1, Status.Dead);
        Assert.True(Over().background.enabled);
        Assert.Equal(0f, Over().background.color.a);
        Assert.Equal((0.2f, 0.3f), (Time.timeScale, Music().pitch));
        // The slow motion lasts about 2 s: the time scale is still 0.2 at 1.9 s and back to 1 by
        // 2.1 s, with the unlooped gameover clip and a white background.
        Host.Run(1.9f);
        Assert.Equal(0.2f, Time.timeScale);
        Host.Run(0.2f);
        Assert.Equal((1f, 1f, "gameover", false), (Time.timeScale, Music().pitch, Music().clip.name, Music().loop));
        Assert.Equal(Color.white, Over().background.color);
        GameResult result = Result();
        Assert.True(result.gameObject.activeSelf);
        // After 3.5 s the panel has slid to y 0 and Continue is selected; the first icon has no
        // sprite, the second shows dungeon in white, and a full-size cross sits on the third.
        Host.Run(3.5f);
        Assert.Equal(0f, result.GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal(result.continueButton.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Null(result.stageIcons[0].sprite);
        Assert.Equal(("dungeon", Color.white), (result.stageIcons[1].sprite.name, result.stageIcons[1].color));
        Image cross = Object.FindObjectsOfType<Image>().Single(i => i.name == "Cross(Clone)");
        Assert.Equal(result.stageIcons[2].transform, cross.transform.parent);
        Assert.Equal(Vector3.one, cross.transform.localScale);

        // SetSlomo(0.5, 1) sets the time scale to 0.5 and the pitch to 0.3, and both return to 1
        // after about 2 s.
        Over().SetSlomo(0.5f, 1);
        Host.Run(1.9f);
        Assert.Equal((0.5f, 0.3f), (Time.timeScale, Music().pitch));
        Host.Run(0.2f);
        Assert.Equal((1f, 1f), (Time.timeScale, Music().pitch));
    }

    [Fact]
    public void WithAReviveTheCountRunsFiveToZeroAndAReviveHidesItAll()
    {
        StartGame();
        // A Standby first player gives a revive chance: after about a second You Died shows with
        // 5, and 0.7 s later with 4.
        PlayerStatus.instance.SetStatus(0, Status.Standby);
        PlayerStatus.instance.SetStatus(1, Status.Dead);
        Host.Run(1.05f);
        Assert.True(Over().youDied.gameObject.activeSelf);
        Assert.Equal("5", Over().countdown.text);
        Host.Run(0.7f);
        Assert.Equal("4", Over().countdown.text);
        // A revive hides the message, the countdown and the background, and no results follow even
        // 6 s later.
        PlayerStatus.instance.SetStatus(0, Status.Active);
        Host.Frame();
        Assert.False(Over().youDied.gameObject.activeSelf || Over().countdown.gameObject.activeSelf || Over().background.enabled);
        Host.Run(6);
        Assert.False(Result().gameObject.activeSelf);

        // Left to run out, the count shows each number from 5 to 0 once, and then the results
        // appear and You Died is hidden.
        PlayerStatus.instance.SetStatus(0, Status.Standby);
        var shown = new List<string>();
        while (!Result().gameObject.activeSelf)
        {
            Host.Frame();
            if (Over().countdown.gameObject.activeSelf && shown.LastOrDefault() != Over().countdown.text)
                shown.Add(Over().countdown.text);
        }
        Assert.Equal(new[] { "5", "4", "3", "2", "1", "0" }, shown);
        Assert.False(Over().youDied.gameObject.activeSelf);
    }

    [Fact]
    public void ContinueOnALaterFloorGoesBackToTheSavedStateAndReloadsTheFloor()
    {
        FloorManager floors = StartGame();
        // Gold is 10 when floor 2 starts and 99 at game over; Continue brings back 10, both
        // players Active and only dungeon cleared.
        PlayerStatus.instance.playerGolds[0] = 10;
        floors.ToNextFloor();
        Host.Run(1.6f);
        PlayerStatus.instance.playerGolds[0] = 99;
        AllDown(Status.Standby).continueButton.onClick.Invoke();
        Assert.Equal(10, PlayerStatus.instance.playerGolds[0]);
        Assert.Equal(new[] { Status.Active, Status.Active }, PlayerStatus.instance.status.Take(2));
        Assert.Equal(GameProgress.Stages.dungeon, PlayerStatus.instance.progress.clearedStages.Single());
        Assert.False(Result().gameObject.activeSelf || Over().background.enabled);
        // The floor is rebuilt as floor 2 with two new characters.
        Host.Run(1.6f);
        Assert.Equal(2, floors.FloorNum);
        Assert.Equal(2, Object.FindObjectsOfType<PlayerControl>().Length);
        // A Standby followed by Active comes first; the full game over after it still shows the
        // panel and a white background.
        PlayerStatus.instance.SetStatus(0, Status.Standby);
        PlayerStatus.instance.SetStatus(0, Status.Active);
        Assert.Equal((true, Color.white), (AllDown(Status.Standby).gameObject.activeSelf, Over().background.color));
        // Only one cross may exist, so the second result screen adds none.
        Host.Run(2);
        Assert.Single(Object.FindObjectsOfType<Image>(), i => i.name == "Cross(Clone)");
    }

    [Fact]
    public void ContinueOnTheStartingFloorAndRetryRestartAndExitGoesToTheLobby()
    {
        StartGame();
        DDDControl.PlayerManager joined = DDDControl.PlayerManager.instance;
        // On the starting floor, both Continue and Retry replace PlayerStatus with a new one in
        // scene 1 within 3 s.
        foreach (System.Func<GameResult, Button> button in new System.Func<GameResult, Button>[] { r => r.continueButton, r => r.retryButton })
        {
            PlayerStatus before = PlayerStatus.instance;
            button(AllDown()).onClick.Invoke();
            Host.Run(3);
            Assert.True(before == null && PlayerStatus.instance != null);
            Assert.Equal(1, Host.scene);
        }
        // Exit goes to scene 0, destroys the joined PlayerManager, and leaves the instance found
        // there with no players.
        AllDown().exitButton.onClick.Invoke();
        Host.Run(3);
        Assert.Equal(0, Host.scene);
        Assert.True(joined == null);
        Assert.Empty(DDDControl.PlayerManager.instance.players);
    }

    [Fact]
    public void SceneLoaderFakesALoadLoadsTheEndingAndRefusesALoadDuringALoad()
    {
        Host.LoadScene(0);
        Host.Frame();
        DDDControl.PlayerManager players = DDDControl.PlayerManager.instance;
        Assert.True(Music().isPlaying);
        // FakeLoadScene starts a load, so LoadScene and LoadEndingScene return null while it runs;
        // it stops the music and ends in scene 0 with the fade hidden.
        Assert.NotNull(SceneLoader.FakeLoadScene());
        Assert.Null(SceneLoader.LoadScene(1));
        Assert.Null(SceneLoader.LoadEndingScene());
        Host.Run(3.2f);
        Assert.False(Music().isPlaying);
        Assert.Equal(0, Host.scene);
        Image fade = SceneLoader.instance.GetComponentInChildren<Image>(true);
        Assert.False(fade.gameObject.activeInHierarchy);

        // The ending load keeps the fade clear for about 2 s; the new scene starts with it white,
        // and within 1.1 s it clears and the PlayerManager is destroyed.
        SceneLoader.LoadEndingScene();
        Host.Run(1.95f);
        Assert.Equal(Color.clear, fade.color);
        while (Host.scene == 0)
            Host.Frame();
        Assert.Equal(Color.white, fade.color);
        Host.Run(1.1f);
        Assert.True(players == null && fade.color == Color.clear);

        // SceneLoaderCaller.LoadScene(0) reaches scene 2 within 1.2 s and scene 0 by 1.6 s.
        Scenes.Make<SceneLoaderCaller>("Caller").LoadScene(0);
        Host.Run(1.2f);
        Assert.Equal(2, Host.scene);
        Host.Run(0.4f);
        Assert.Equal(0, Host.scene);
    }
}
