using UnityEngine;

/// <summary>
/// An item lying on the floor, or a box that holds one.
/// </summary>
public class DroppedItem : MonoBehaviour
{
    public string key;
    public int level;
    public Item item;

    /// <summary>
    /// Makes the item that key names, at level.
    /// </summary>
    public void SetItem()
    {
        if (WeaponDB.dictionary.ContainsKey(key))
        {
            item = new Weapon();
        }
        else if (AccessoryDB.dictionary.ContainsKey(key))
        {
            item = new Accessory();
        }
        else
        {
            item = new Item();
        }
        item.name = key;
        item.level = level;
    }
}
