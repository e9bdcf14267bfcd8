/*
 * On click, picks a random base item from the first database's item list and equips it with random
 * quality and level; it does nothing without an equipment target or with an empty list.
 */
using UnityEngine;

/// <summary>
/// 点击时，立即装备一个随机选择的 InvGameItem。
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;
		int qualityRange = 12;

		// The int upper bound is exclusive, so index stays inside the list.
		int index = Random.Range(0, items.Count);
		var baseItem = items[index];
		var item = new InvGameItem(index, baseItem);
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityRange);
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(item);
	}
}
