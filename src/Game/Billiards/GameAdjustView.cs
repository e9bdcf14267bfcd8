/*
 * Turns vertical drags on the ScaleAdjust child into fine cue rotation. The ruler sprites scroll
 * and wrap, and a click plays every 30 units of travel. On the local round the delta is broadcast
 * as Adjust_Cue_Vector, with the BoxCollider's enabled state acting as the send switch.
 */
using UnityEngine;
using Framework;

namespace Game.Billiards
{
    public class GameAdjustView : View
    {
        private UISprite[] adjustSprites;
        private int adjustScaleCount;
        private float adjustValue;
        private BoxCollider mCollider;
        private bool isEnable
        {
            get { return mCollider.enabled; }
            set { mCollider.enabled = value; }
        }

        void Start()
        {
            Transform adjust = transform.Find("ScaleAdjust");
            mCollider = adjust.GetComponent<BoxCollider>();
            adjustSprites = adjust.GetComponentsInChildren<UISprite>();
            adjustScaleCount = adjustSprites.Length;

            UIEventListener.Get(adjust.gameObject).onDrag += OnAdjustDrag;
            UIEventListener.Get(adjust.gameObject).onPress += OnAdjustPress;
        }

        private void OnAdjustDrag(GameObject go, Vector2 delta)
        {
            // Travel is summed as absolute y, so up and down both count, and any excess over 30 is
            // dropped on reset.
            adjustValue += Mathf.Abs(delta.y);
            if (adjustValue > 30.0f)
            {
                adjustValue = 0;
                SoundHelper.PlaySound("cue_adjust_snd", 1.0f);
            }
            UISprite sprite;
            Vector3 pos;
            for (int i = 0; i < adjustScaleCount; i++)
            {
                sprite = adjustSprites[i];
                pos = sprite.transform.localPosition;
                pos.y += delta.y;
                // Sprites wrap within a 460-unit band, so one pushed to y 230 jumps to -230.
                if (pos.y > 225) pos.y -= 460;
                if (pos.y < -225) pos.y += 460;
                sprite.transform.localPosition = pos;
            }
            // The ruler still scrolls on other rounds; only the broadcast is blocked.
            if (!ballMgr.IsSelfRound())
                return;

            if (!isEnable) return;
            messager.Broadcast<Vector3>("Adjust_Cue_Vector", delta);
        }

        private void OnAdjustPress(GameObject go, bool isPress)
        {
            if (!ballMgr.IsSelfRound()) return;

            if (!isEnable) return;

            // Release sends Billiards_Cue_Drag false, which BallCueView forwards to Lua with the
            // cue's pose.
            if (!isPress)
            {
                messager.Broadcast<bool>("Billiards_Cue_Drag", false);
            }
        }
    }

}
