/*
 * Tests ItemSpawner drops: weapon shuffling per floor, locked accessories, fallback item boxes,
 * clearing dropped objects, and the weapon and accessory tables.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests : HostTest
{
    /// <summary>
    /// Calls the spawn function count times and collects the DroppedItem component from each
    /// spawned object, in drop order.
    /// </summary>
    static DroppedItem[] Drop(int count, System.Func<GameObject> drop) =>
        Enumerable.Range(0, count).Select(_ => drop().GetComponent<DroppedItem>()).ToArray();

    [Fact]
    public void WeaponsDropOnceEachOnAFloorBySkillAndANewFloorShufflesAgain()
    {
        // Ann's profile carries the archery skill, which the expected drops below include a bow
        // for.
        FloorManager floors = StartGame(Profile("Ann", true, "archery"), Profile("Bo"));
        ItemSpawner spawner = ItemSpawner.instance;
        floors.FloorNum = 3;
        DroppedItem[] drops = Drop(5, spawner.GetWeapon);
        // Five drops on floor 3 give five different weapons, so each weapon comes out once before
        // any repeats.
        Assert.Equal(new[] { "axe", "bow", "dualBlades", "spear", "sword" }, drops.Select(d => d.key).OrderBy(k => k));
        // Each drop takes the floor number as its level and is parented under the spawner.
        Assert.All(drops, d => Assert.True(d.level == 3 && d.item is Weapon && d.item.name == d.key && d.transform.parent == spawner.transform));
        Assert.Equal("itemBox(Clone)", drops.Single(d => d.key == "dualBlades").name);
        // Even across 20 further drops, the staff never appears with these profiles.
        Assert.DoesNotContain(Drop(20, spawner.GetWeapon), d => d.key == "staff");

        // Two draws leave the current shuffle partly used. Changing floor then still yields five
        // distinct weapons, which shows a fresh shuffle.
        Drop(2, spawner.GetWeapon);
        floors.FloorNum = 4;
        Assert.Equal(5, Drop(5, spawner.GetWeapon).Select(d => d.key).Distinct().Count());
    }

    [Fact]
    public void LockedAccessoriesDropOnlyWithTheirMedal()
    {
        FloorManager floors = StartGame();
        ItemSpawner spawner = ItemSpawner.instance;
        floors.FloorNum = 3;
        DroppedItem[] drops = Drop(9, spawner.GetAccessory);
        Assert.Equal(new[] { "amulet", "boots", "ring" }, drops.Take(3).Select(d => d.key).OrderBy(k => k));
        // Accessories drop at level 0, and the locked crown stays out of all nine drops.
        Assert.All(drops, d => Assert.True(d.key != "crown" && d.level == 0 && d.item is Accessory));

        // Giving the second player the crown_medal skill and moving to a new floor lets the crown
        // drop within four draws.
        DDDControl.PlayerManager.instance.players[1].profile.skills.Add("crown_medal");
        floors.FloorNum = 4;
        Assert.Contains("crown", Drop(4, spawner.GetAccessory).Select(d => d.key));
    }

    [Fact]
    public void AnUnknownNameComesInAnItemBoxAndClearingSkipsWhatIsGone()
    {
        StartGame();
        ItemSpawner spawner = ItemSpawner.instance;
        // A name with no table entry spawns the generic itemBox, holding a plain Item with the
        // requested level.
        DroppedItem box = spawner.GetItem("lantern", 2).GetComponent<DroppedItem>();
        Assert.Equal(("itemBox(Clone)", "lantern", 2), (box.name, box.key, box.level));
        Assert.IsType<Item>(box.item);
        GameObject sword = spawner.GetItem("sword");
        // The sword is destroyed before clearing, so ClearItemGameObjects must skip the destroyed
        // object and still remove the rest.
        Object.Destroy(sword);
        Host.Frame();
        spawner.ClearItemGameObjects();
        Host.Frame();
        Assert.Empty(Object.FindObjectsOfType<DroppedItem>());
    }

    [Fact]
    public void TheItemTablesHoldEveryColumn()
    {
        WeaponData staff = WeaponDB.dictionary["staff"];
        Assert.Equal(("staff", "staff", "", "fireball", "spark", "magic"),
            (staff.weaponType, staff.rightHandModel, staff.leftHandModel, staff.effectOverrideBasic, staff.effectOverrideSmall, staff.tag));
        AccessoryData crown = AccessoryDB.dictionary["crown"];
        Assert.Equal(("crown", 20f, 20f, "locked"), (crown.name, crown.spec.maxHP, crown.spec.maxStamina, crown.tag));
    }
}
