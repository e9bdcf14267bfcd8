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
        return new InvGameItem(id, InvDatabase.FindByID(id)) { quality = InvGameItem.Quality.Epic };
    }

    [Fact]
    public void EquipItemsEquipsTheKnownIdsAndRemovesItself()
    {
        GameObject player = new GameObject("Player");
        player.AddComponent<EquipItems>().itemIDs = new[] { Sword, 0x10063, Shield };

        using (var log = new TestSupport.LogCapture())
        {
            EngineHost.Step();
            Assert.True(log.Has("Can't resolve the item ID of 65635"));
        }

        InvEquipment equipment = player.GetComponent<InvEquipment>();
        InvGameItem sword = equipment.GetItem(InvBaseItem.Slot.Weapon), shield = equipment.GetItem(InvBaseItem.Slot.Shield);
        Assert.InRange(sword.itemLevel, 5, 10);
        Assert.InRange(shield.itemLevel, 20, 30);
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
        Assert.True(sword == null ^ shield == null);
        if (sword != null) Assert.InRange(sword.itemLevel, 5, 10);
        else Assert.InRange(shield.itemLevel, 20, 30);
    }

    [Fact]
    public void AttachmentPointKeepsOneModelOfThePrefab()
    {
        InvAttachmentPoint point = new GameObject("Hand").AddComponent<InvAttachmentPoint>();
        point.transform.position = new Vector3(1f, 2f, 3f);
        GameObject prefab = new GameObject("SwordModel");
        EngineHost.AddResource("SwordModel", prefab);

        GameObject model = point.Attach(prefab);
        Assert.Same(model, point.Attach(prefab));
        EngineHost.Step();
        Assert.Equal(1, point.transform.childCount);
        Assert.Equal(new Vector3(1f, 2f, 3f), model.transform.position);

        point.Attach(null);
        EngineHost.Step();
        Assert.Equal(0, point.transform.childCount);
    }

    // The slot shows its item; a click takes it (the swap hands back the previous item), the next
    // click puts it back.
    private static void ShowsAndSwaps(UIItemSlot slot)
    {
        UILabel label = new GameObject("Label").AddComponent<UILabel>();
        label.transform.parent = slot.transform;
        EngineHost.Step();
        Assert.Equal("Epic Sword", label.text);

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
        EngineHost.Run(0.1f);

        Vector3 pos = marker.transform.localPosition;
        Assert.Equal(x, pos.x, 3);
        Assert.Equal(y, pos.y, 3);
    }
}
