using UnityEngine;
using Game.Engine;
using XObject = Extension.XObject;
using XTween = Extension.XTween;

namespace Game.Billiards
{
    /// <summary>
    /// Helpers the billiards views call both as extension methods and as Extension.X(...); the
    /// GameObject work forwards to XObject and XTween, which already do it for Lua.
    /// </summary>
    public static class Extension
    {
        /// <summary>
        /// Hidden means local z 100000, as XObject.SetVisible does.
        /// </summary>
        public static void SetVisible(this GameObject go, bool visible)
        {
            XObject.SetVisible(go, visible);
        }

        public static void SetVisible(this Transform t, bool visible)
        {
            XObject.SetVisible(t.gameObject, visible);
        }

        public static bool IsVisible(this Transform t)
        {
            return XObject.IsVisible(t.gameObject);
        }

        public static void SetLocalZ(this Transform t, float z)
        {
            Vector3 v = t.localPosition;
            v.z = z;
            t.localPosition = v;
        }

        /// <summary>
        /// Alpha of the NGUI widget on the transform's object; no widget, no change.
        /// </summary>
        public static void SetAlpha(this Transform t, float alpha)
        {
            XObject.SetAlpha(t.gameObject, alpha);
        }

        public static void SetScale(this Transform t, Vector3 scale)
        {
            XObject.SetScale(t.gameObject, scale);
        }

        /// <summary>
        /// Tweens the widget alpha over duration seconds.
        /// </summary>
        public static void Alpha(GameObject go, float duration, float alpha)
        {
            XTween.Alpha(go, duration, alpha);
        }

        /// <summary>
        /// Tweens the local scale over duration seconds.
        /// </summary>
        public static void Scale(GameObject go, float duration, Vector3 scale)
        {
            XTween.Scale(go, duration, scale);
        }

        /// <summary>
        /// Restarts the Animator state of that name (no Animator, nothing happens).
        /// </summary>
        public static void PlayAnimationName(this GameObject go, string name)
        {
            XTween.PlayAnimation(go, name);
        }

        public static void SetSprite(this GameObject go, string spriteName, bool isPerfect)
        {
            XObject.SetSprite(go, spriteName, isPerfect);
        }

        /// <summary>
        /// Turns a guide-line sprite along direction (its local x axis points that way) and
        /// stretches its width to the direction's length; the caller then puts it at the start
        /// point.
        /// </summary>
        public static void LookAt(this UIWidget widget, Vector3 direction)
        {
            direction.z = 0;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            widget.transform.localEulerAngles = new Vector3(0, 0, angle);
            widget.width = Mathf.RoundToInt(direction.magnitude);
        }

        public static Number3D ToNumber3D(this Vector3 v)
        {
            return new Number3D(v.x, v.y, v.z);
        }

        public static Vector3 ToVector3(this Number2D n)
        {
            return new Vector3((float)n.x, (float)n.y, 0);
        }

        public static Vector3 ToVector3(this Number2D n, float z)
        {
            return new Vector3((float)n.x, (float)n.y, z);
        }
    }
}
