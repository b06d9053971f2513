/*
 * Tests the in-game HUD: player panels, floating HP and stamina bars, the item ring and potion
 * icons. Each test either starts a game or builds a small hierarchy with Host.Build. It then moves
 * time forward with Host.Frame or Host.Run before asserting, so the components' per-frame updates
 * have run by the time their state is read.
 */
using System.Linq;
using DDDUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : HostTest
{
    [Fact]
    public void SetUpHUDFillsTheActivePlayersPanelsAndShowsADeadPlayersPanelWithoutStats()
    {
        StartGame();
        InGameHUD hud = InGameHUD.instance;
        // Sets the second player's HP so that its bar should read a quarter of full (0.25).
        PlayerStatus.instance.playerStats[1].currentHP = 25;
        // Adds a third player, named Cy, and marks it dead, so the HUD has one panel that should
        // show no stats.
        DDDControl.PlayerManager.instance.players.Add(new DDDControl.Player { playerIndex = 2, profile = Profile("Cy") });
        PlayerStatus.instance.SetStatus(2, PlayerStatus.CharacterStatus.Dead);
        Host.Frame();
        // Three players fill the first three of four panels, and the spare fourth panel stays
        // hidden.
        Assert.Equal(new[] { true, true, true, false }, hud.huds.Select(h => h.gameObject.activeSelf));
        // The dead player's panel is active, but its name is left blank.
        Assert.Equal(new[] { "Ann", "Bo", "" }, hud.huds.Take(3).Select(h => h.playerName.text));
        Assert.Equal(PlayerColor.GetBrightColor(1), hud.huds[1].playerName.color);
        Assert.Equal(0.25f, hud.huds[1].hpBar.localScale.x);
        // The dead player's bar keeps a scale of 1 rather than reflecting any HP value.
        Assert.Equal(1f, hud.huds[2].hpBar.localScale.x);
        // Only the two living players get an info marker over their character.
        Assert.Equal(new[] { true, true, false, false }, hud.infos.Select(i => i.gameObject.activeSelf));
        Assert.Equal("2P", hud.infos[1].label.text);
        Vector3 character = PlayerStatus.instance.playerStats[1].transform.position;
        // The marker sits at the canvas point that Camera.main maps the character's world position
        // to.
        Assert.Equal(Camera.main.GetCanvasPosition(character), hud.infos[1].GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void AnHPBarFollowsItsTargetAtItsShareOfHPAndGoesAtZeroAfterTwoSecondsOrWithTheTarget()
    {
        StartGame();
        Stats enemy = Scenes.Make<Stats>("Enemy");
        enemy.transform.position = new Vector3(4, 3);
        enemy.currentStats.maxHP = 100;
        // 50 of a 100 maximum gives the 0.5 bar scale asserted below.
        enemy.currentHP = 50;
        InGameHUD.SetHPBar(enemy.transform, enemy);
        Host.Frame();
        HPBar bar = Object.FindObjectsOfType<HPBar>().Single();
        Assert.Equal(0.5f, bar.bar.localScale.x);
        Assert.Equal(Camera.main.GetCanvasPosition(enemy.transform.position), bar.GetComponent<RectTransform>().anchoredPosition);
        // The bar is shown at time 0 and refreshed at 1.5 s. It is still there at 3.0 s, which is
        // 1.5 s after the refresh. It is gone by 3.6 s, which is 2.1 s after the refresh. So each
        // call restarts the two-second timer, and Single shows that the call adds no second bar.
        Host.Run(1.5f);
        InGameHUD.SetHPBar(enemy.transform, enemy);
        Host.Run(1.5f);
        Assert.Single(Object.FindObjectsOfType<HPBar>());
        Host.Run(0.6f);
        Assert.Empty(Object.FindObjectsOfType<HPBar>());

        InGameHUD.SetHPBar(enemy.transform, enemy);
        // At zero HP the bar is removed within one frame.
        enemy.currentHP = 0;
        Host.Frame();
        Assert.Empty(Object.FindObjectsOfType<HPBar>());
        enemy.currentHP = 10;
        InGameHUD.SetHPBar(enemy.transform, enemy);
        Host.Frame();
        // Object.Destroy takes effect at the end of the frame, so one frame removes the enemy and
        // the next lets the bar see that its target is gone.
        Object.Destroy(enemy.gameObject);
        Host.Frame();
        Host.Frame();
        Assert.Empty(Object.FindObjectsOfType<HPBar>());
    }

    [Fact]
    public void AStaminaBarShowsTheShareLeftAndGoesWhenFull()
    {
        StartGame();
        Stats player = PlayerStatus.instance.playerStats[0];
        // 30 stamina gives the 0.5 scale asserted below, so 60 counts as full in this setup.
        player.currentStamina = 30;
        InGameHUD.SetStaminaBar(player.transform, player);
        // A second call for the same target still leaves a single bar.
        InGameHUD.SetStaminaBar(player.transform, player);
        Host.Frame();
        Assert.Equal(0.5f, Object.FindObjectsOfType<StaminaBar>().Single().bar.localScale.x);
        // Stamina goes back to full, and after two frames the bar is gone.
        player.currentStamina = 60;
        Host.Frame();
        Host.Frame();
        Assert.Empty(Object.FindObjectsOfType<StaminaBar>());
    }

    [Fact]
    public void TheItemRingSpreadsItsItemsNamesTheFirstByItsKindAndSpinsBack()
    {
        ItemRing ring = null;
        // Builds a camera, a ring holding a wheel of four slots (each with an icon), and a name
        // text.
        Host.Build(() =>
        {
            Scenes.Make("Camera", null, typeof(Camera));
            ring = Scenes.Make("ItemRing", null, typeof(RectTransform), typeof(ItemRing)).GetComponent<ItemRing>();
            Transform wheel = Scenes.Make<RectTransform>("Wheel", ring.transform);
            for (int i = 0; i < 4; i++)
                Scenes.Make<Image>("Icon", Scenes.Make<ItemRingComponent>("Slot", wheel).transform);
            Scenes.Make<Text>("Name", ring.transform);
        });
        ring.SetItemRing(Scenes.Make<Transform>("Player"));
        // Binding the ring to a player leaves it hidden until it is rotated.
        Assert.False(ring.gameObject.activeSelf);
        Text name = ring.GetComponentInChildren<Text>(true);
        ItemRingComponent[] slots = ring.GetComponentsInChildren<ItemRingComponent>(true);
        var items = new ItemSlot<Weapon>();
        // Three items of different kinds are placed in the slot list, with the sword first.
        foreach (Item item in new Item[] { new Weapon { name = "sword" }, new Potion { name = "tonic" }, new Throwable { name = "bomb" } })
            items.Add(item);
        ring.RefreshItemRing(items);
        Assert.Equal("Equip sword", name.text);
        Assert.Equal(new[] { true, true, true, false }, slots.Select(s => s.gameObject.activeSelf));
        // Three items split the circle into 120-degree steps laid out backwards: 0, -120 and -240
        // read as 0, 240 and 120. The rounding and the % 360 make a rotation of 360 read as 0.
        Assert.Equal(new[] { 0f, 240f, 120f }, slots.Take(3).Select(s => Mathf.RoundToInt(s.transform.localRotation.eulerAngles.z) % 360 * 1f));
        Assert.Equal("blank", slots[0].GetComponentInChildren<Image>(true).sprite.name);
        string[] kinds = new Item[] { new Potion(), new Throwable(), new Accessory() }.Select(item =>
        {
            var single = new ItemSlot<Weapon>();
            single.Add(item);
            // The name is set after Add and before the refresh, and the text still picks it up.
            item.name = "it";
            ring.RefreshItemRing(single);
            return name.text;
        }).ToArray();
        // The verb shown depends on the kind of the first item: Drink, Throw or Wear.
        Assert.Equal(new[] { "Drink it", "Throw it", "Wear it" }, kinds);

        ring.RotateItemRing(items);
        // Rotating snaps the wheel back by one step to 240 degrees, then eases it toward 0.
        Assert.Equal(240, Mathf.RoundToInt(slots[0].transform.parent.eulerAngles.z));
        Host.Run(0.5f);
        Assert.InRange(slots[0].transform.parent.eulerAngles.z, 300f, 359f);
        Host.Run(0.45f);
        // By 0.95 s the wheel has settled at 0 and the ring is still visible. It is hidden by 1.05
        // s.
        Assert.Equal(0f, slots[0].transform.parent.eulerAngles.z);
        Assert.True(ring.gameObject.activeSelf);
        Host.Run(0.1f);
        Assert.False(ring.gameObject.activeSelf);
        ring.RefreshItemRing(new ItemSlot<Weapon>());
        // An empty item list clears the name text.
        Assert.Equal("", name.text);
    }

    [Fact]
    public void PotionIconsPunchTheFirstChangedIconAndColourTheFullOnes()
    {
        PotionCountDisplay display = null;
        Host.Build(() =>
        {
            // Builds a potion display with four icon images.
            display = Scenes.Make<PotionCountDisplay>("Potions");
            for (int i = 0; i < 4; i++)
                Scenes.Make<Image>("Potion", display.transform);
        });
        Image[] icons = display.GetComponentsInChildren<Image>(true);
        display.SetPotionCount(1);
        // With one potion, the fourth icon is hidden.
        Assert.False(icons[3].gameObject.activeSelf);
        Host.Run(0.3f);
        display.SetPotionCount(3);
        // Going to three potions colours the full icons white and the rest black.
        Assert.Equal(new[] { Color.white, Color.white, Color.white, Color.black }, icons.Select(i => i.color));
        Host.Run(0.1f);
        // Only the first icon that changed (index 1, going from one potion to three) gets the
        // punch scale. It is back to normal scale by 0.3 s.
        Assert.NotEqual(Vector3.one, icons[1].transform.localScale);
        Assert.Equal(Vector3.one, icons[2].transform.localScale);
        Host.Run(0.2f);
        Assert.Equal(Vector3.one, icons[1].transform.localScale);
        display.SetPotionMaxCount(2);
        // Lowering the maximum to two hides the third icon.
        Assert.False(icons[2].gameObject.activeSelf);
    }
}
