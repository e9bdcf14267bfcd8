/*
 * Ties an item slot to index slot of a UIItemStorage; without a storage it shows nothing and
 * Replace returns the given item unchanged.
 */
using UnityEngine;

/// <summary>
/// 显示储放在指定存储库中的物品。
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot = 0;

	protected override InvGameItem observedItem { get { return (storage != null) ? storage.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
