/*
 * Item types and a slot that holds them. Item has a name and a level, and its four subclasses add
 * nothing. ItemSlot keeps its items in a list, in the order they were added.
 */
using System.Collections;
using System.Collections.Generic;

public class Item
{
    public string name;
    public int level;
}

public class Weapon : Item
{
}

public class Potion : Item
{
}

public class Throwable : Item
{
}

public class Accessory : Item
{
}

/// <summary>
/// An inventory slot: the items it holds, the one in hand first.
/// </summary>
public class ItemSlot<T> : IEnumerable<Item> where T : Item
{
    readonly List<Item> items = new List<Item>();

    public int Count
    {
        get { return items.Count; }
    }

    public void Add(Item item)
    {
        items.Add(item);
    }

    public Item Peek()
    {
        // Throws ArgumentOutOfRangeException when the slot is empty, so check Count first.
        return items[0];
    }

    public IEnumerator<Item> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
