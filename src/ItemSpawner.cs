/*
 * Picks random weapon and accessory names and instantiates their dropped-item prefabs under this
 * spawner. Each kind draws from a shuffled queue that holds the "box" items plus the ones some
 * player's skills unlock. Each request takes one name from the queue. A fresh queue is built when
 * the floor number changes or the current one runs out. Spawned items are tracked so that
 * ClearItemGameObjects can remove them on a floor change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DDDControl;

public class ItemSpawner : MonoBehaviour {

    public static ItemSpawner instance;

    static IEnumerator<KeyValuePair<string, WeaponData>> GetWeaponQueue()
    {
        var box = from w in WeaponDB.dictionary where w.Value.tag == "box" select w;
        var rest = from w in WeaponDB.dictionary where w.Value.tag != "box" select w;
        // A non-box weapon is offered only if some player's profile skills contain that weapon's
        // tag.
        var skilled = from l in rest
                  where PlayerManager.instance.players.Any(p => p.profile.skills.Contains(l.Value.tag))
                  select l;
        // Ordering by a random key shuffles the pool. The query is deferred, so it runs when the
        // enumerator first moves.
        var sorted = from o in box.Concat(skilled) orderby Random.Range(0f, 1f) select o;
        return sorted.GetEnumerator();
    }

    /// <summary>
    /// Pairs the floor number with its queue; null until the first request.
    /// </summary>
    static KeyValuePair<int, IEnumerator<KeyValuePair<string, WeaponData>>>? weaponQueue;
    public static string GetRandomWeaponName()
    {
        var floorNum = FloorManager.instance.FloorNum;
        // Rebuilds when there is no queue, the floor has changed, or MoveNext finds the queue
        // spent. For example, a queue of 3 names gives three results, and the fourth call starts a
        // new shuffle.
        if(weaponQueue==null || weaponQueue.Value.Key != floorNum || !weaponQueue.Value.Value.MoveNext())
        {
            weaponQueue = new KeyValuePair<int, IEnumerator<KeyValuePair<string, WeaponData>>>(floorNum, GetWeaponQueue());
            weaponQueue.Value.Value.MoveNext();
        }
        return weaponQueue.Value.Value.Current.Key;
    }

    static IEnumerator<KeyValuePair<string, AccessoryData>> GetAccessoryQueue()
    {
        var box = from w in AccessoryDB.dictionary where w.Value.tag == "box" select w;
        var locked = from w in AccessoryDB.dictionary where w.Value.tag == "locked" select w;
        // A "locked" accessory is offered only if a player has a skill named after its key plus
        // "_medal".
        var skilled = from l in locked
                      where PlayerManager.instance.players.Any(p => p.profile.skills.Contains(l.Key + "_medal"))
                      select l;
        var sorted = from o in box.Concat(skilled) orderby Random.Range(0f, 1f) select o;
        return sorted.GetEnumerator();
    }

    static KeyValuePair<int, IEnumerator<KeyValuePair<string, AccessoryData>>>? accessoryQueue;
    public static string GetRandomAccessoryName()
    {
        var floorNum = FloorManager.instance.FloorNum;
        if (accessoryQueue == null || accessoryQueue.Value.Key != floorNum || !accessoryQueue.Value.Value.MoveNext())
        {
            accessoryQueue = new KeyValuePair<int, IEnumerator<KeyValuePair<string, AccessoryData>>>(floorNum, GetAccessoryQueue());
            accessoryQueue.Value.Value.MoveNext();
        }
        return accessoryQueue.Value.Value.Current.Key;
    }

    public void Awake()
    {
        instance = this;
    }

    List<GameObject> instantiatedItems = new List<GameObject>();

    /// <summary>
    /// If no prefab exists under the item name, the itemBox prefab is used instead, still given the
    /// same key and level.
    /// </summary>
    public GameObject GetItem(string itemName, int itemLevel = 0)
    {
        GameObject item = Resources.Load("Prefabs/Items/" + itemName) as GameObject;
        if (item != null)
        {
            item = Instantiate(item);
            var data = item.GetComponent<DroppedItem>();
            data.key = itemName;
            data.level = itemLevel;
            data.SetItem();
        }
        else
        {
            item = Instantiate(Resources.Load("Prefabs/Items/itemBox")) as GameObject;
            var box = item.GetComponent<DroppedItem>();
            box.key = itemName;
            box.level = itemLevel;
            box.SetItem();
        }
        item.transform.SetParent(transform);
        instantiatedItems.Add(item);
        return item;
    }

    public GameObject GetWeapon()
    {
        // Weapon level equals the current floor number; accessories keep the default level 0.
        return GetItem(GetRandomWeaponName(), FloorManager.instance.FloorNum);
    }

    public GameObject GetAccessory()
    {
        return GetItem(GetRandomAccessoryName());
    }

    public void ClearItemGameObjects ()
    {
        // Entries Unity has already destroyed compare equal to null and are dropped first. The
        // rest are destroyed, then the list is emptied.
        instantiatedItems.RemoveAll(o => o == null);
        instantiatedItems.ForEach(i => Destroy(i));
        instantiatedItems.Clear();
    }
}
