/*
 * Turns drags and presses on a collider-backed area into broadcast messages, and acts only on the
 * local player's round while the collider is enabled. A press within 50 units of the cue ball in
 * free-placement mode starts a cue-ball move: later drags broadcast Freedom_Move, and the release
 * ends the move with Freedom_Drag false. Any other press marks a possible quick tap. A release
 * with no drag in between broadcasts Quick_Cue_Vector, while drags broadcast Rotate_Cue_Vector and
 * clear the tap. Start must run before any handler, since isEnable reads the collider it caches.
 */
using UnityEngine;

namespace Game.Billiards
{
    public class GameDragView : Framework.View
    {
        /// <summary>
        /// True while a press that began on the cue ball in free-placement mode is held, so that
        /// drags move the cue ball instead of rotating the cue.
        /// </summary>
        private bool _isFreedomTouch = false;
        private bool _isQuickPosition = false; //是否进行了快速定位
        private BoxCollider mCollider;

        private bool isEnable
        {
            get
            {
                return mCollider.enabled;
            }
            set
            {
                mCollider.enabled = value;
            }
        }

        private void Start()
        {
            mCollider = GetComponent<BoxCollider>();
            UIEventListener.Get(gameObject).onDrag += OnAreaDrag;
            UIEventListener.Get(gameObject).onPress += OnAreaPress;
        }

        private void OnAreaDrag(GameObject go, Vector2 delta)
        {
            if (!ballMgr.IsSelfRound() || !isEnable)
                return;
            // Any drag, however small, turns the pending press from a quick tap into a rotate
            // gesture, so the release then sends Billiards_Cue_Drag instead of Quick_Cue_Vector.
            _isQuickPosition = false;
            if (ballMgr.IsFreedom() && _isFreedomTouch)
            {
                messager.Broadcast("Freedom_Move", (Vector3)delta);
                return;
            }

            messager.Broadcast("Rotate_Cue_Vector", (Vector3)delta);
        }

        private bool IsFreedomTouch()
        {
            UICamera.MouseOrTouch touch = UICamera.currentTouch;
            // The UI touch position is in screen pixels; it is converted to world space with z
            // zeroed, so only x and y count against the cue ball position.
            Vector3 touchPoint = Camera.main.ScreenToWorldPoint(touch.pos);
            touchPoint.z = 0;

            // Comparing the squared distance with 2500 gives a radius of 50 world units: a touch
            // at offset (30, 40) gives 900 + 1600 = 2500, which is not below the limit, so it does
            // not count.
            return (touchPoint - ballMgr.GetWhitePosition()).sqrMagnitude < 2500;
        }

        private void OnAreaPress(GameObject go, bool isPress)
        {
            if (!ballMgr.IsSelfRound() || !isEnable)
                return;

            if (ballMgr.IsFreedom())
            {
                if (isPress && IsFreedomTouch())
                {
                    _isFreedomTouch = true;  //母球上按下
                    _isQuickPosition = false; // a press on the cue ball is no quick-position tap
                    messager.Broadcast("Freedom_Drag", true);
                }
                else
                {
                    if (_isFreedomTouch)
                        messager.Broadcast("Freedom_Drag", false);
                    _isFreedomTouch = false;
                }
            }

            // A free-placement release also reaches this block after _isFreedomTouch is reset
            // above, and is handled as an ordinary release.
            if (!_isFreedomTouch)
            {
                if (isPress)
                {
                    _isQuickPosition = true;
                }
                else
                {
                    if (_isQuickPosition)
                    {
                        messager.Broadcast("Quick_Cue_Vector");
                    }
                    else
                    {
                        // isPress is always false in this branch, so this broadcast signals the
                        // end of a cue drag.
                        messager.Broadcast("Billiards_Cue_Drag", isPress);
                    }
                }
            }
        }
    }
}
