/*
 * Places ProgressGo on the edge of a wid by hei rectangle, at an angle set by the sprite's
 * fillAmount.
 */
using UnityEngine;

public class ProgressEffectMoving : MonoBehaviour
{
	public GameObject ProgressGo=null;
	private UISprite sprite;
	private float fill;
	public float deltafill;
	public float widthOffset;
	public float heightOffset;
	float wid = 114;
	float hei = 168;

	void Awake(){
		sprite = GetComponent<UISprite>();
		wid = sprite.width - widthOffset;
		hei = sprite.height - heightOffset;
	}

	void FixedUpdate (){
		fill = sprite.fillAmount;
		// At exactly 0 or 1 the position is not updated and stays where it was.
		if (fill > 0 && fill < 1)
		{
			SetPosition(fill);
		}
	}

	private void SetPosition(float fill){
		Vector3 cir = new Vector3(wid  * Mathf.Sin((1 - fill + deltafill) * 2 * Mathf.PI), hei * Mathf.Cos((1 - fill + deltafill) * 2 * Mathf.PI),0);  
		// The ray at that angle is clipped to the rectangle: cirX meets the side x = wid/2 and
		// cirY the side y = hei/2. Example: fill 0.75 with deltafill 0 gives cir (wid, 0), so pos
		// is (wid/2, 0).
		Vector3 cirX = new Vector2 (wid/2, cir.y / cir.x * wid / 2);
		Vector3 cirY = new Vector2 (cir.x / cir.y * hei / 2, hei / 2);
		Vector3 pos;
		// cirX is used only if it stays within the height; otherwise cirY is used. Either point is
		// negated to match the ray's sign.
		if (Mathf.Abs(cirX.y) <= hei/2) {
			if (cir.x > 0) {
				pos = cirX;
			} else {
				pos = -cirX;
			}
		}else{
			if (cir.y > 0) {
				pos = cirY;
			} else {
				pos = -cirY;
			}
		}

        ProgressGo.transform.localPosition = pos;
    }
}
