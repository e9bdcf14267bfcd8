/*
 * On Start, equips every resolvable ID in itemIDs onto this object's InvEquipment, adding one if
 * absent, with random quality and level, then removes only this component so it runs once.
 */
using UnityEngine;

/// <summary>
/// 在 Start 时装备预定义的道具，以后销毁自身。另请参阅 EquipRandomItem。
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
    public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment equip = GetComponent<InvEquipment>();
			if (equip == null) equip = gameObject.AddComponent<InvEquipment>();
			// Random.Range with ints excludes its upper bound, so quality is drawn from 0 to 11.
			int qualityRange = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];
				// An unknown ID logs a warning and is skipped; the rest of the list still equips.
				InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(itemID, baseItem);
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityRange);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					equip.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}
		Destroy(this);
	}
}
