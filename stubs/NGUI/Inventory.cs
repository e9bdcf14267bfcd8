// Stand-in for NGUI's example inventory system (NGUI's Examples/Scripts/InventorySystem, not
// available here): item databases, base items and their game instances, the equipment a character
// wears, a storage of items, and the UI slot base that shows an item and swaps it on click.
// As in Unity, where these scripts are compiled with the game's, src/Game.csproj compiles this file,
// so the equipment reaches the game's InvAttachmentPoint.
using System.Collections.Generic;
using UnityEngine;

/// <summary>An item as the database defines it.</summary>
[System.Serializable]
public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield }

    public int id16;
    public string name;
    public Slot slot = Slot.None;
    // The model prefab shown at the character's attachment point of the slot while the item is worn.
    public GameObject model;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
}

/// <summary>One item a player has: a base item with its own quality and level.</summary>
[System.Serializable]
public class InvGameItem
{
    // All twelve are named: items get a quality by number and a slot's label shows its name.
    public enum Quality
    {
        Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary,
    }

    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    internal readonly InvBaseItem baseItem;

    public InvGameItem(int id, InvBaseItem bi)
    {
        baseItem = bi;
    }

    internal string name { get { return baseItem != null ? quality + " " + baseItem.name : null; } }
}

/// <summary>
/// A database of base items. An item's 32-bit ID is the database ID in the high 16 bits and the
/// item's id16 in the low 16 bits.
/// </summary>
public class InvDatabase : MonoBehaviour
{
    static readonly List<InvDatabase> all = new List<InvDatabase>();

    public int databaseID;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>Every database that exists, in the order they were made.</summary>
    public static InvDatabase[] list { get { return all.ToArray(); } }

    /// <summary>The base item with this 32-bit ID, or null.</summary>
    public static InvBaseItem FindByID(int id32)
    {
        int dbID = id32 >> 16, id16 = id32 & 0xFFFF;
        foreach (InvDatabase db in all)
            if (db.databaseID == dbID)
                return db.items.Find(item => item.id16 == id16);
        return null;
    }

    void Awake() { all.Add(this); }
    void OnDestroy() { all.Remove(this); }
}

/// <summary>
/// The items a character wears, one per slot; a worn item's model is attached at the character's
/// InvAttachmentPoint of its slot.
/// </summary>
public class InvEquipment : MonoBehaviour
{
    readonly Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    /// <summary>Wears the item in its own slot; returns what was there before.</summary>
    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null || item.baseItem == null)
        {
            Debug.LogWarning("Can't equip an item that has no base item");
            return null;
        }
        return Replace(item.baseItem.slot, item);
    }

    /// <summary>
    /// Puts the item (or nothing, for null) in the slot and returns the previous one. An item
    /// made for another slot is not taken: it comes back unchanged.
    /// </summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (slot == InvBaseItem.Slot.None) return item;
        if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;

        InvGameItem prev = GetItem(slot);
        mItems[slot] = item;
        foreach (InvAttachmentPoint point in GetComponentsInChildren<InvAttachmentPoint>())
            if (point.slot == slot) point.Attach(item != null ? item.baseItem.model : null);
        return prev;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        InvGameItem item;
        return mItems.TryGetValue(slot, out item) ? item : null;
    }
}

/// <summary>A storage of items by slot number.</summary>
public class UIItemStorage : MonoBehaviour
{
    readonly Dictionary<int, InvGameItem> mItems = new Dictionary<int, InvGameItem>();

    public InvGameItem GetItem(int slot)
    {
        InvGameItem item;
        return mItems.TryGetValue(slot, out item) ? item : null;
    }

    /// <summary>Puts the item in the slot and returns the previous one (negative slots take nothing).</summary>
    public InvGameItem Replace(int slot, InvGameItem item)
    {
        if (slot < 0) return item;
        InvGameItem prev = GetItem(slot);
        mItems[slot] = item;
        return prev;
    }
}

/// <summary>
/// A UI slot showing one item: the label among its children shows the item's quality and name.
/// A click swaps the slot's item with the one held (picked up by an earlier click).
/// </summary>
public abstract class UIItemSlot : MonoBehaviour
{
    static InvGameItem mHeldItem;

    protected abstract InvGameItem observedItem { get; }

    protected abstract InvGameItem Replace(InvGameItem item);

    void OnClick()
    {
        mHeldItem = Replace(mHeldItem);
        Show();
    }

    void Update()
    {
        Show();
    }

    void Show()
    {
        UILabel label = GetComponentInChildren<UILabel>();
        if (label == null) return;
        InvGameItem item = observedItem;
        label.text = item != null ? item.name : "";
    }
}
