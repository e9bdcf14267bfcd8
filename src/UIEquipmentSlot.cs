/*
 * Ties an item slot to one slot of an InvEquipment; with no equipment set it shows nothing and
 * Replace hands the item straight back.
 */
using UnityEngine;

/// <summary>
/// 显示装备在指定插槽中的物品。
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
