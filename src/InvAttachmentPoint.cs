/*
 * Keeps at most one instance of a prefab as a child of this object, swapping it out whenever a
 * different prefab is attached.
 */
using UnityEngine;

/// <summary>
/// 挂接的点，通常用于装备。装备的效果将出现在这里。
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	/// <summary>
	/// 该插槽是用于身体哪个部分的。
	/// </summary>

	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// 挂接资源作为孩子对象。
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Giving the same prefab again returns the existing child without re-creating it; a null
		// prefab only destroys the old child.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;
			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = (GameObject)Instantiate(mPrefab, t.position, t.rotation);

				Transform c = mChild.transform;
				c.parent = t;
				// The local transform is reset after parenting so the child sits exactly on this
				// point and follows it.
				c.localPosition = Vector3.zero;
				c.localRotation = Quaternion.identity;
				c.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
