/*
 * Drives the inventory scripts against a one-database world that the constructor builds: database
 * 1 holds two items. Items are made from IDs that pack the database ID above the item's id16.
 * Equipping is then checked through the equipment, the slot widgets and model attachment points,
 * with clicks sent by NGUIHost. Dispose resets the engine after each test.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// NGUI's example inventory scripts and the progress effect, on objects built here, with frames
/// stepped by the host.
/// </summary>
public class InventoryTests : IDisposable
{
    // Database 1 holds a sword (item 1, levels 5-10) and a shield (item 2, levels 20-30).
    private const int Sword = (1 << 16) | 1, Shield = (1 << 16) | 2;

    public InventoryTests()
    {
        TestSupport.Fresh();
        InvDatabase db = new GameObject("Items").AddComponent<InvDatabase>();
        db.databaseID = 1;
        db.items.Add(new InvBaseItem { id16 = 1, name = "Sword", slot = InvBaseItem.Slot.Weapon, minItemLevel = 5, maxItemLevel = 10 });
        db.items.Add(new InvBaseItem { id16 = 2, name = "Shield", slot = InvBaseItem.Slot.Shield, minItemLevel = 20, maxItemLevel = 30 });
    }

    public void Dispose()
    {
        EngineHost.Reset();
    }

    private static InvGameItem Item(int id)
    {
        // Fixing the quality at Epic makes the slot labels read "Epic Sword".
        return new InvGameItem(id, InvDatabase.FindByID(id)) { quality = InvGameItem.Quality.Epic };
    }

    [Fact]
    public void EquipItemsEquipsTheKnownIdsAndRemovesItself()
    {
        GameObject player = new GameObject("Player");
        // 0x10063 is database 1, item 99, that is 65635, which the database lacks. It is logged
        // and skipped while the other two are equipped.
        player.AddComponent<EquipItems>().itemIDs = new[] { Sword, 0x10063, Shield };

        using (var log = new TestSupport.LogCapture())
        {
            // A single step is enough for EquipItems to equip its list and remove itself.
            EngineHost.Step();
            Assert.True(log.Has("Can't resolve the item ID of 65635"));
        }

        InvEquipment equipment = player.GetComponent<InvEquipment>();
        InvGameItem sword = equipment.GetItem(InvBaseItem.Slot.Weapon), shield = equipment.GetItem(InvBaseItem.Slot.Shield);
        Assert.InRange(sword.itemLevel, 5, 10);
        Assert.InRange(shield.itemLevel, 20, 30);
        // Quality is chosen at random within the enum's range.
        Assert.InRange((int)sword.quality, 0, 11);
        Assert.Null(player.GetComponent<EquipItems>());
    }

    [Fact]
    public void EquipRandomItemEquipsAnItemOfTheDatabaseOnClick()
    {
        InvEquipment equipment = new GameObject("Player").AddComponent<InvEquipment>();
        GameObject button = new GameObject("Button");
        button.AddComponent<EquipRandomItem>().equipment = equipment;

        NGUIHost.Click(button);

        InvGameItem sword = equipment.GetItem(InvBaseItem.Slot.Weapon), shield = equipment.GetItem(InvBaseItem.Slot.Shield);
        // The exclusive-or holds only when exactly one of the two slots got an item.
        Assert.True(sword == null ^ shield == null);
        if (sword != null) Assert.InRange(sword.itemLevel, 5, 10);
        else Assert.InRange(shield.itemLevel, 20, 30);
    }

    private static InvAttachmentPoint Point(GameObject character, string name, InvBaseItem.Slot slot)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(character.transform, false);
        // Weapon points sit at x = 1 and others at x = -1, both at y = 2. The character stays at
        // the origin, so these are also world positions.
        go.transform.localPosition = new Vector3(slot == InvBaseItem.Slot.Weapon ? 1f : -1f, 2f, 0f);
        InvAttachmentPoint point = go.AddComponent<InvAttachmentPoint>();
        point.slot = slot;
        return point;
    }

    private static GameObject Model(InvBaseItem item)
    {
        item.model = new GameObject(item.name + "Model");
        // The model is registered as a resource under its own name. Equipping instantiates it,
        // which adds the "(Clone)" suffix checked below.
        EngineHost.AddResource(item.model.name, item.model);
        return item.model;
    }

    [Fact]
    public void EquippingAttachesTheItemsModelAtThePointOfItsSlot()
    {
        Model(InvDatabase.FindByID(Sword));
        Model(InvDatabase.FindByID(Shield));
        InvBaseItem mace = new InvBaseItem { id16 = 3, name = "Mace", slot = InvBaseItem.Slot.Weapon };
        Model(mace);
        // The mace is added to database 1, so ID (1 << 16) | 3 resolves to it.
        InvDatabase.list[0].items.Add(mace);

        GameObject knight = new GameObject("Knight");
        Transform right = Point(knight, "RightHand", InvBaseItem.Slot.Weapon).transform;
        Transform left = Point(knight, "LeftHand", InvBaseItem.Slot.Shield).transform;
        knight.AddComponent<EquipItems>().itemIDs = new[] { Sword, Shield };
        EngineHost.Step();
        Assert.Equal("SwordModel(Clone)", right.GetChild(0).name);
        Assert.Equal(new Vector3(1f, 2f, 0f), right.GetChild(0).position);
        Assert.Equal("ShieldModel(Clone)", left.GetChild(0).name);

        // Equipping the mace replaces the sword's model; unequipping the shield removes its model.
        InvEquipment equipment = knight.GetComponent<InvEquipment>();
        equipment.Equip(Item((1 << 16) | 3));
        // Replacing a slot with null empties it, so its model is removed on the following step.
        equipment.Replace(InvBaseItem.Slot.Shield, null);
        EngineHost.Step();
        Assert.Equal(1, right.childCount);
        Assert.Equal("MaceModel(Clone)", right.GetChild(0).name);
        Assert.Equal(0, left.childCount);

        // Another mace keeps the model there.
        GameObject model = right.GetChild(0).gameObject;
        equipment.Equip(Item((1 << 16) | 3));
        EngineHost.Step();
        // Equipping an item with the same base item keeps the existing model instance rather than
        // making a new one.
        Assert.Same(model, right.GetChild(0).gameObject);
    }

    // The slot shows its item; a click takes it (the swap hands back the previous item), the next
    // click puts it back.
    private static void ShowsAndSwaps(UIItemSlot slot)
    {
        UILabel label = new GameObject("Label").AddComponent<UILabel>();
        label.transform.parent = slot.transform;
        EngineHost.Step();
        Assert.Equal("Epic Sword", label.text);

        // The first click takes the item and clears the label; the second puts it back.
        NGUIHost.Click(slot.gameObject);
        Assert.Equal("", label.text);
        NGUIHost.Click(slot.gameObject);
        Assert.Equal("Epic Sword", label.text);
    }

    [Fact]
    public void EquipmentSlotShowsAndSwapsTheWornItem()
    {
        InvEquipment equipment = new GameObject("Player").AddComponent<InvEquipment>();
        equipment.Equip(Item(Sword));
        UIEquipmentSlot slot = new GameObject("WeaponSlot").AddComponent<UIEquipmentSlot>();
        slot.equipment = equipment;
        slot.slot = InvBaseItem.Slot.Weapon;

        ShowsAndSwaps(slot);
    }

    [Fact]
    public void StorageSlotShowsAndSwapsTheStoredItem()
    {
        UIItemStorage storage = new GameObject("Bag").AddComponent<UIItemStorage>();
        storage.Replace(3, Item(Sword));
        UIStorageSlot slot = new GameObject("BagSlot").AddComponent<UIStorageSlot>();
        slot.storage = storage;
        slot.slot = 3;

        ShowsAndSwaps(slot);
    }

    [Theory]
    [InlineData(0.25f, -100f, 0f)]
    [InlineData(0.5f, 0f, -50f)]
    [InlineData(0.75f, 100f, 0f)]
    public void ProgressMarkerRunsAlongTheSpriteEdge(float fill, float x, float y)
    {
        UISprite sprite = new GameObject("Ring").AddComponent<UISprite>();
        sprite.width = 200;
        sprite.height = 100;
        GameObject marker = new GameObject("Marker");
        ProgressEffectMoving effect = sprite.gameObject.AddComponent<ProgressEffectMoving>();
        effect.ProgressGo = marker;

        sprite.fillAmount = fill;
        // The effect updates during this short run. On the 200 by 100 sprite, a quarter fill gives
        // the left edge (-100, 0), a half gives the bottom (0, -50) and three quarters give the
        // right edge (100, 0).
        EngineHost.Run(0.1f);

        Vector3 pos = marker.transform.localPosition;
        Assert.Equal(x, pos.x, 3);
        Assert.Equal(y, pos.y, 3);
    }
}
