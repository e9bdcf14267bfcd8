/*
 * Static helpers that animate UI GameObjects and take Lua functions as completion callbacks. They
 * use two systems: component-driven tweens and frame animations (UIPlayTween, UITweener,
 * UISpriteAnimation, UILbNumAnim, DragonBones armatures), and DOTween tweens created on a
 * transform or on a getter/setter pair. A typical method looks up a component or transform, sets
 * fields such as target, ease and delay, starts playback, and attaches `func.CallOnce` to the
 * completion hook when a function is given. The class keeps no state of its own, so any carry-over
 * between calls lives on the components and tweens it touches. The prop helpers chain these
 * pieces: they copy a sprite, fly it, then play a sound and a frame animation on arrival.
 * PlayRocketProp2 and PlayKnifeProp2 continue from the sprite and position that PlayRocketProp1
 * and PlayKnifeProp1 leave.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace Extension
{
	public static class XTween
	{
        /// <summary>
        /// Fetches the UIPlayTween or adds one, so the call works on objects without one, then
        /// plays it forward. Fields set by the other overloads stay on the component and apply to
        /// this call too.
        /// </summary>
        public static void PlayTween(GameObject go)
        {
            var tween = go.GetComponent<UIPlayTween>();
            if (tween == null)
            {
                tween = go.AddComponent<UIPlayTween>();
            }
            tween.Play(true);
        }

        public static void PlayTween(GameObject go, bool forward)
        {
            var tween = go.GetComponent<UIPlayTween>();
            if (tween == null)
            {
                tween = go.AddComponent<UIPlayTween>();
            }
            tween.Play(forward);
        }

        /// <summary>
        /// The callback is added to onFinished with the one-shot flag, so it is removed after
        /// firing once instead of piling up across repeated calls.
        /// </summary>
        public static void PlayTween(GameObject go, bool forward, LuaInterface.LuaFunction func)
        {
            var tween = go.GetComponent<UIPlayTween>();
            if (tween == null)
            {
                tween = go.AddComponent<UIPlayTween>();
            }
            if (func != null)
                EventDelegate.Add(tween.onFinished, func.CallOnce, true);
            tween.Play(forward);
        }

        /// <summary>
        /// The group is written onto the component, so it persists: a later PlayTween(go) without a
        /// group plays the same group again.
        /// </summary>
        public static void PlayTween(GameObject go, int group)
        {
            var tween = go.GetComponent<UIPlayTween>();
            if (tween == null)
            {
                tween = go.AddComponent<UIPlayTween>();
            }
            tween.tweenGroup = group;
            tween.Play(true);
        }

        public static void PlayTween(GameObject go, int group, bool forward)
        {
            var tween = go.GetComponent<UIPlayTween>();
            if (tween == null)
            {
                tween = go.AddComponent<UIPlayTween>();
            }
            tween.tweenGroup = group;
            tween.Play(forward);
        }

        public static void PlayTween(GameObject go, int group, bool forward, LuaInterface.LuaFunction func)
        {
            var tween = go.GetComponent<UIPlayTween>();
            if (tween == null)
            {
                tween = go.AddComponent<UIPlayTween>();
            }
            tween.tweenGroup = group;
            if (func != null)
                EventDelegate.Add(tween.onFinished, func.CallOnce, true);
            tween.Play(forward);
        }

        /// <summary>
        /// resetOnPlay, like tweenGroup, stays on the component after this call and affects later
        /// overloads that do not set it.
        /// </summary>
        public static void PlayTween(GameObject go, int group, bool forward, bool resetOnPlay, LuaInterface.LuaFunction func)
        {
            var tween = go.GetComponent<UIPlayTween>();
            if (tween == null)
            {
                tween = go.AddComponent<UIPlayTween>();
            }
            tween.tweenGroup = group;
            tween.resetOnPlay = resetOnPlay;
            if (func != null)
                EventDelegate.Add(tween.onFinished, func.CallOnce, true);
            tween.Play(forward);
        }

        /// <summary>
        /// Only changes the from/to values of an existing TweenHeight and does not play it. Without
        /// the component the call does nothing.
        /// </summary>
        public static void SetTweenHeightArgs(GameObject go, int from, int to)
        {
            var tween = go.GetComponent<TweenHeight>();
            if (tween != null)
            {
                tween.from = from;
                tween.to = to;
            }
        }

        /// <summary>
        /// Same as SetTweenHeightArgs, but for TweenPosition. The new values only matter on the
        /// next play of that tweener.
        /// </summary>
        public static void SetTweenPositionArgs(GameObject go, Vector3 from, Vector3 to)
        {
            var tween = go.GetComponent<TweenPosition>();
            if (tween != null)
            {
                tween.from = from;
                tween.to = to;
            }
        }

        /// <summary>
        /// Acts on every UITweener on this object, whatever its group, but not on children. Each
        /// one is rewound first and then disabled, so it stops updating at its starting values.
        /// </summary>
        public static void StopTween(GameObject go)
        {
            UITweener[] tweens = go.GetComponents<UITweener>();
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].ResetToBeginning();
                tweens[i].enabled = false;
            }
        }

        /// <summary>
        /// Fire-and-forget local move. Nothing kills earlier tweens on the transform, so
        /// overlapping calls drive the position at the same time.
        /// </summary>
        public static void Move(GameObject go, float duration, Vector3 pos)
        {
            go.transform.DOLocalMove(pos, duration);
        }

        public static void Move(GameObject go, float duration, Vector3 pos, LuaInterface.LuaFunction func)
        {
            // CallOnce is attached to OnComplete, so it runs only if the tween reaches its end; a
            // kill without completion drops it.
            Tweener tweener = go.transform.DOLocalMove(pos, duration);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        public static void Move(GameObject go, float duration, float delay, Vector3 pos, LuaInterface.LuaFunction func)
        {
            Tweener tweener = go.transform.DOLocalMove(pos, duration);
            // The delay only holds back the start. The move still lasts `duration` seconds after
            // the delay.
            tweener.SetDelay(delay);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        // 移动GameObject 移动到指定局部
        public static void MoveTo(GameObject go, MotionArgs args, LuaInterface.LuaFunction func)
        {
            // MotionArgs supplies target, duration, ease and delay. The ease int is cast straight
            // to the DOTween Ease enum, so it must be a valid Ease index.
            Tweener tweener = go.transform.DOLocalMove(args.target, args.duration);
            tweener.SetEase((Ease)args.ease);
            tweener.SetDelay(args.delay);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

		/// <summary>
		/// Moves through the local-space waypoints with DOTween's default path type and ease.
		/// </summary>
		public static void MovePath(GameObject go, Vector3[] path, float duration, LuaInterface.LuaFunction func)
		{
			Tweener tweener = go.transform.DOLocalPath(path, duration);
			if (func != null)
				tweener.OnComplete(func.CallOnce);
		}

		/// <summary>
		/// Same as the overload without an ease, with the int cast to Ease as in MoveTo.
		/// </summary>
		public static void MovePath(GameObject go, Vector3[] path, float duration, int ease, LuaInterface.LuaFunction func)
		{
			Tweener tweener = go.transform.DOLocalPath(path, duration);
			tweener.SetEase((Ease)ease);
			if (func != null)
				tweener.OnComplete(func.CallOnce);
		}

		/// <summary>
		/// A float scale is applied uniformly to x, y and z.
		/// </summary>
		public static void Scale(GameObject go, float duration, float scale)
        {
            go.transform.DOScale(scale, duration);
        }

        public static void Scale(GameObject go, float duration, Vector3 scale)
        {
            go.transform.DOScale(scale, duration);
        }

        public static void Scale(GameObject go, float duration, float delay, Vector3 scale, LuaInterface.LuaFunction func)
        {
            Tweener tweener = go.transform.DOScale(scale, duration);
            tweener.SetDelay(delay);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        public static void Scale(GameObject go, float duration, Vector3 scale, LuaInterface.LuaFunction func)
        {
            Tweener tweener = go.transform.DOScale(scale, duration);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        public static void Scale(GameObject go, float duration, float delay, float scale, LuaInterface.LuaFunction func)
        {
            Tweener tweener = go.transform.DOScale(scale, duration);
            tweener.SetDelay(delay);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        /// <summary>
        /// Vector scale, with ease and delay taken from MotionArgs as in MoveTo.
        /// </summary>
        public static void Scale(GameObject go, Vector3 scale, MotionArgs args, LuaInterface.LuaFunction func)
        {
            Tweener tweener = go.transform.DOScale(scale, args.duration);
            tweener.SetEase((Ease)args.ease);
            tweener.SetDelay(args.delay);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        /// <summary>
        /// Uniform counterpart of the vector overload above.
        /// </summary>
        public static void Scale(GameObject go, float scale, MotionArgs args, LuaInterface.LuaFunction func)
        {
            Tweener tweener = go.transform.DOScale(scale, args.duration);
            tweener.SetEase((Ease)args.ease);
            tweener.SetDelay(args.delay);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        /// <summary>
        /// Tweens only the Y scale, leaving X and Z as they are.
        /// </summary>
        public static void ScaleY(GameObject go, float duration, float scale, LuaInterface.LuaFunction func)
        {
            Tweener tweener = go.transform.DOScaleY(scale, duration);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        /// <summary>
        /// Snaps to zero scale first, so the pop-in always starts from nothing. OutBack overshoots
        /// slightly past 1 before settling at 1.
        /// </summary>
        public static void PlayScale(GameObject go, float duration)
        {
            go.transform.localScale = Vector3.zero;
            Tweener tweener = go.transform.DOScale(1, duration);
            tweener.SetEase(Ease.OutBack);
        }

        /// <summary>
        /// Unlike the overload above, the scale is not reset, so the tween starts from whatever the
        /// current scale is.
        /// </summary>
        public static void PlayScale(GameObject go, float duration, float scale, LuaInterface.LuaFunction func)
        {
            Tweener tweener = go.transform.DOScale(scale, duration);
            tweener.SetEase(Ease.OutBack);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        /// <summary>
        /// The tween runs on getter/setter closures over the UIWidget rather than on the transform,
        /// so transform-based kills such as DoTweenKill do not stop it.
        /// </summary>
        public static void Color(GameObject go, float duration, Color color)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            DOTween.To(() => widget.color, a => widget.color = a, color, duration);
        }

		/// <summary>
		/// UIRect alpha is tweened through closures, so the tween has no transform target and runs
		/// independently of scale or move tweens on the same object.
		/// </summary>
		public static void Alpha(GameObject go, float duration, float alpha)
		{
			UIRect widget = go.GetComponent<UIRect>();
			DOTween.To(() => widget.alpha, a => widget.alpha = a, alpha, duration);
		}

		public static void Alpha(GameObject go, float duration, float alpha, LuaInterface.LuaFunction func)
		{
			UIRect widget = go.GetComponent<UIRect>();
			Tweener tweener = DOTween.To(() => widget.alpha, a => widget.alpha = a, alpha, duration);
			if (func != null)
				tweener.OnComplete(func.CallOnce);
		}

		/// <summary>
		/// Here delay comes after alpha, the reverse of the Scale overloads' order. Callers must
		/// pass the arguments in this order.
		/// </summary>
		public static void Alpha(GameObject go, float duration, float alpha, float delay, LuaInterface.LuaFunction func)
		{
			UIRect widget = go.GetComponent<UIRect>();
			Tweener tweener = DOTween.To(() => widget.alpha, a => widget.alpha = a, alpha, duration);
			tweener.SetDelay(delay);
			if (func != null)
				tweener.OnComplete(func.CallOnce);
		}

		// 旋转
		public static void Rotation(GameObject go, float duration, Vector3 angle)
        {
            // The angle is a local-space euler target, rotated along DOTween's default shortest
            // route.
            go.transform.DOLocalRotate(angle, duration);
        }

        public static void Rotation(GameObject go, float duration, Vector3 angle, LuaInterface.LuaFunction func)
        {
            Tweener tweener = go.transform.DOLocalRotate(angle, duration);
			if (func != null)
				tweener.OnComplete(func.CallOnce);
        }

        // 旋转
        public static void RotationZ(GameObject go, float duration, float z, LuaInterface.LuaFunction func)
        {
            // eulerAngles is world space, and LocalAxisAdd adds the whole vector to the current
            // local rotation. Example: at (0,0,45) with z=90 the result is 135, not 90; any world
            // x and y values are added too.
            Vector3 angle = go.transform.eulerAngles;
            angle.z = z;
            Tweener tweener = go.transform.DOLocalRotate(angle, duration, RotateMode.LocalAxisAdd);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        /// <summary>
        /// DOKill(false) stops running transform tweens without completing them. A pending
        /// CloseWindow hide callback is dropped, so the window is not hidden after this call shows
        /// it. The alpha tween has no transform target and is not stopped by this kill.
        /// </summary>
        public static void ShowWindow(GameObject go, float duration, LuaInterface.LuaFunction func = null)
        {
            if (go == null)
                return;
            go.transform.DOKill(false);
            go.SetVisible(true);
            // Fades in from the current alpha while the scale below grows from its current value,
            // which is 0.3 after CloseWindow.
            Alpha(go, duration, 1);
            Tweener tweener = go.transform.DOScale(1f, duration);
            tweener.SetEase(Ease.OutBack);
            // The callback rides the scale tween, not the alpha tween, and both share `duration`.
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        /// <summary>
        /// Fades to 0 and shrinks to 0.3 with InBack, which pulls outward slightly before
        /// shrinking.
        /// </summary>
        public static void CloseWindow(GameObject go, float duration, LuaInterface.LuaFunction func = null)
        {
            if (go == null)
                return;
            go.transform.DOKill(false);
            Alpha(go, duration, 0);
            Tweener tweener = go.transform.DOScale(0.3f, duration);
            tweener.SetEase(Ease.InBack);
            // Hiding and the Lua callback only run if the scale tween completes; a ShowWindow or
            // DoTweenKill(false) before then drops both.
            tweener.OnComplete(() => {
                go.SetVisible(false);
                if (func != null)
                {
                    func.CallOnce();
                }
            });
        }

        // 抖动旋转，可用于闹钟
        public static void ShakeRotation(GameObject go, float duration)
        {
            // Shakes only around Z by up to 30 degrees, with vibrato 100, randomness 90 and
            // fade-out on.
            Tweener tweener = go.transform.DOShakeRotation(duration, new Vector3(0, 0, 30), 100, 90, true);
            tweener.OnComplete(() => {
                // Resets world rotation to zero, not to the rotation the object had before the
                // shake.
                go.transform.eulerAngles = Vector3.zero;
            });
        }

        // 左右抖动，可用于广播，主页
        public static void ShakePosition(GameObject go, float duration, Vector3 strength)
        {
            // The local position is captured first because the shake has fade-out off and can end
            // at an offset; the completion restores the exact start.
            var pos = go.transform.localPosition;
            Tweener tweener = go.transform.DOShakePosition(duration, strength, 100, 90f, false, false);
            tweener.OnComplete(() => {
                go.transform.localPosition = pos;
            });
        }

        //扑克牌抖动
        public static void ShakePoker(GameObject go, float duration)
        {
            var pos = go.transform.localPosition;
            // Small 5-unit X/Y shake with fade-out on; the saved position is still restored on
            // completion.
            Tweener tweener = go.transform.DOShakePosition(duration, new Vector3(5, 5, 0), 100, 90f, false, true);
            tweener.OnComplete(() => {
                go.transform.localPosition = pos;
            });
        }

        // 上下按比例抖动，可用于广播
        public static void ShakeScale(GameObject go, float duration)
        {
            // Four Yoyo loops go out to 1.2, back, out again, and back. The total time is 4 ×
            // duration, and the even count ends at the starting scale.
            Tweener tweener = go.transform.DOScale(1.2f, duration);
            tweener.SetEase(Ease.Linear);
            tweener.SetLoops(4, LoopType.Yoyo);
        }

        // 结束DoTween
        public static void DoTweenKill(GameObject go, bool complete)
        {
            // complete=true jumps transform tweens to their end, which fires their OnComplete
            // callbacks; false drops them. Tweens made with DOTween.To in Color and Alpha are not
            // targeted by the transform and are unaffected.
            go.transform.DOKill(complete);
        }

        // 播放皮肤动画
        public static void PlayDragonBones(GameObject go, string animation)
        {
            // playTimes -1 asks DragonBones to use the animation's own default play count. A
            // missing armature component makes the call a no-op.
            var armatureComponent = go.GetComponent<DragonBones.UnityArmatureComponent>();
            if (armatureComponent != null)
            {
                armatureComponent.animation.Play(animation, -1);
            }
        }

        // Flip皮肤动画
        public static void FlipDragonBones(GameObject go, bool x, bool y)
        {
            var armatureComponent = go.GetComponent<DragonBones.UnityArmatureComponent>();
            if (armatureComponent != null)
            {
                // Flips the armature itself, not the GameObject's transform scale.
                armatureComponent.armature.flipX = x;
                armatureComponent.armature.flipY = y;
            }

        }
        // number
        public static void PlayNumberAnim(GameObject go, long targetNum, float duration)
        {
            // Only writes target and duration onto UILbNumAnim; the current value is left as the
            // component holds it.
            var numberAnim = go.GetComponent<UILbNumAnim>();
            if (numberAnim != null)
            {
                numberAnim.targetNumber = targetNum;
                numberAnim.duration = duration;
            }
        }
        /// <summary>
        /// Also sets the current value, so the count starts from nowNum instead of wherever the
        /// component was.
        /// </summary>
        public static void PlayNumberAnim(GameObject go, long nowNum, long targetNum, float duration)
        {
            var numberAnim = go.GetComponent<UILbNumAnim>();
            if (numberAnim != null)
            {
                numberAnim.nowNumber = nowNum;
                numberAnim.targetNumber = targetNum;
                numberAnim.duration = duration;
            }
        }

        /// <summary>
        /// Double counterpart of the long overload above.
        /// </summary>
        public static void PlayNumberAnim(GameObject go, double targetNum, float duration)
        {
            var numberAnim = go.GetComponent<UILbNumAnim>();
            if (numberAnim != null)
            {
                numberAnim.targetNumber = targetNum;
                numberAnim.duration = duration;
            }
        }

        /// <summary>
        /// Double counterpart of the long overload that also sets the current value.
        /// </summary>
        public static void PlayNumberAnim(GameObject go, double nowNum, double targetNum, float duration)
        {
            var numberAnim = go.GetComponent<UILbNumAnim>();
            if (numberAnim != null)
            {
                numberAnim.nowNumber = nowNum;
                numberAnim.targetNumber = targetNum;
                numberAnim.duration = duration;
            }
        }
        // reset number
        public static void ResetNumberAnim(GameObject go)
        {
            // Does nothing when the object has no UILbNumAnim.
            var numberAnim = go.GetComponent<UILbNumAnim>();
            if (numberAnim != null)
            {
                numberAnim.Reset();
            }
        }
        // animator
        public static void PlayAnimator(GameObject go, string animation)
        {
            // Passes the name to UICustomAnimator and silently skips objects without one.
            var anim = go.GetComponent<UICustomAnimator>();
            if (anim != null)
            {
                anim.Play(animation);
            }
        }

        public static void ResetAnimator(GameObject go)
        {
            var anim = go.GetComponent<UICustomAnimator>();
            if (anim != null)
            {
                anim.Reset();
            }
        }

        public static void PlayAnimation(GameObject go, string name)
        {
            // Animator.Play by state name on the default layer; skipped when there is no Animator.
            Animator anim = go.GetComponent<Animator>();
            if (anim != null)
            {
                anim.Play(name);
            }
        }

        /// <summary>
        /// Unlike the setters below, there is no null check. The callback is cleared so one left by
        /// an earlier PlayFrame call does not fire again.
        /// </summary>
        public static void PlayFrame(GameObject go)
        {
            var anim = go.GetComponent<UISpriteAnimation>();
            anim.enabled = true;
            anim.OnComplete = null;
            anim.Play();
        }

        /// <summary>
        /// OnComplete is assigned, not added, so each call replaces any earlier callback.
        /// </summary>
        public static void PlayFrame(GameObject go, LuaInterface.LuaFunction func)
        {
            var anim = go.GetComponent<UISpriteAnimation>();
            anim.enabled = true;
            if (func != null)
                anim.OnComplete = func.CallOnce;
            else
                anim.OnComplete = null;
            anim.Play();
        }

        /// <summary>
        /// Sets the prefix before enabling and playing. It does not call RebuildSpriteList, which
        /// PlayFrameByPrefix calls after changing the prefix.
        /// </summary>
        public static void PlayFrame(GameObject go, string prefix, LuaInterface.LuaFunction func)
        {
            var anim = go.GetComponent<UISpriteAnimation>();
            anim.namePrefix = prefix;
            anim.enabled = true;
            if (func != null)
                anim.OnComplete = func.CallOnce;
            else
                anim.OnComplete = null;
            anim.Play();
        }

        public static void PlayFrame(GameObject go, bool isReset, LuaInterface.LuaFunction func)
        {
            var anim = go.GetComponent<UISpriteAnimation>();
            anim.enabled = true;
            if (func != null)
                anim.OnComplete = func.CallOnce;
            else
                anim.OnComplete = null;
            // With isReset the animation is rewound via ResetToBeginning instead of Play, and the
            // callback is installed in both cases.
            if (isReset)
                anim.ResetToBeginning();
            else
                anim.Play();
        }

        public static void PlayFrame(GameObject go, GameObject source, LuaInterface.LuaFunction func)
        {
            // Clones another object's frame animation onto this one. The sprite name's last two
            // characters are replaced with "01", e.g. "fire_07" becomes "fire_01", so the source
            // name must be at least two characters long.
            UISprite targetSprite = go.GetComponent<UISprite>();
            UISprite originalSprite = source.GetComponent<UISprite>();
            
            // 复制纹理
            targetSprite.atlas = originalSprite.atlas;
            string spriteName = originalSprite.spriteName;
            targetSprite.spriteName = spriteName.Substring(0, spriteName.Length - 2) + "01";

            UISpriteAnimation targetAni = go.GetComponent<UISpriteAnimation>();
            UISpriteAnimation originalAni = source.GetComponent<UISpriteAnimation>();
            // Frame count, speed and a zero index are copied before PlayFrame, so playback starts
            // on the first frame at the source's rate.
            targetAni.maxFrame = originalAni.maxFrame;
            targetAni.framesPerSecond = originalAni.framesPerSecond;
            targetAni.Index = 0;
            PlayFrame(go, originalAni.namePrefix, func);
        }

        /// <summary>
        /// Rebuilds the sprite list right after changing the prefix, then enables and plays with
        /// the same callback handling as PlayFrame.
        /// </summary>
        public static void PlayFrameByPrefix(GameObject go, string prefix, LuaInterface.LuaFunction func)
        {
            var anim = go.GetComponent<UISpriteAnimation>();
			anim.namePrefix = prefix;
            anim.RebuildSpriteList();
			anim.enabled = true;
			if (func != null)
				anim.OnComplete = func.CallOnce;
			else
				anim.OnComplete = null;
			anim.Play();
		}

        /// <summary>
        /// Setter only; it does not start or restart playback.
        /// </summary>
        public static void SetAnimFrame(GameObject go, int framesPerSecond)
        {
            var anim = go.GetComponent<UISpriteAnimation>();
            if (anim != null)
            {
                anim.framesPerSecond = framesPerSecond;
            }
        }

        /// <summary>
        /// Changes the prefix without rebuilding the sprite list or playing.
        /// </summary>
        public static void SetAnimFrame(GameObject go, string prefix)
        {
            var anim = go.GetComponent<UISpriteAnimation>();
            if (anim != null)
            {
                anim.namePrefix = prefix;
            }
        }

        /// <summary>
        /// Rewinds by default before disabling; pass false to freeze on the current frame.
        /// </summary>
        public static void StopFrame(GameObject go, bool isReset = true)
        {
            var anim = go.GetComponent<UISpriteAnimation>();
            if (anim != null)
            {
                if (isReset)
                    anim.ResetToBeginning();
                anim.enabled = false;
            }
        }

        // 绘制线条
        public static void DrawLine(GameObject go, float duration, Vector3[] lineVertexs, Color color)
        {
            // Uses material type 0; the overload below lets Lua choose it.
            UILineDrawer.Draw(go, lineVertexs, duration, color, 0);
        }

        // Lua绘制线条
        public static void DrawLine(GameObject go, float duration, Vector3[] lineVertexs, Color color, int matType)
        {
            UILineDrawer.Draw(go, lineVertexs, duration, color, matType);
        }

        // 修改线遮挡关系
        public static void SetLineRendererSorting(GameObject go, int sortOrder)
        {
            // The LineRenderer must exist; its sortingOrder decides draw order against other
            // renderers.
            LineRenderer lineR = go.GetComponent<LineRenderer>();
            lineR.sortingOrder = sortOrder;
        }

        // 粒子播放
        public static void PlayParticle(GameObject go)
        {
            ParticleSystem particle = go.GetComponent<ParticleSystem>();
            // Skips Play when already running, so repeated calls do not restart the effect.
            if (!particle.isPlaying)
            {
                particle.Play();
            }
        }

        // 武器飞行 道具飞行
        public static void PlayProp(GameObject target, GameObject source, Vector3 from, Vector3 to, LuaInterface.LuaFunction func)
        {
            // 复制纹理
            UISprite targetSprite = target.GetComponent<UISprite>();
            // MakePixelPerfect resizes the target to the copied sprite's native size, so props of
            // different sizes each keep their own proportions.
            UISprite sourceSprite = source.GetComponent<UISprite>();
            targetSprite.atlas = sourceSprite.atlas;
            targetSprite.spriteName = sourceSprite.spriteName;
            targetSprite.MakePixelPerfect();

			// World position; the flight below also uses world-space DOMove.
			target.transform.position = from;
            // Running tweens on the target are killed without completing before new ones start,
            // so a reused prop neither lands its old flight (moving it, playing its sound and
            // callback) nor carries on an old spin.
            target.transform.DOKill(false);
            XObject.SetAlpha(target, 1f);

            // The prop kind is the second '_'-separated part of the sprite name, e.g.
            // "prop_egg_01" gives "egg". A name without '_' makes the index fail.
            string prefix = sourceSprite.spriteName.Split('_')[1];

            // Tomato, egg and bomb spin 720 degrees over 1 second, matching the 1-second flight.
            bool bRotate = (prefix.StartsWith("tomato") || prefix.StartsWith("egg") || prefix.StartsWith("bomb"));
            if (prefix.StartsWith("pail"))
            {
                // Pail props land 0.1 world units to the right of the given target.
                to.x = to.x + 0.1f;
            }

            if (bRotate)
            {
                target.transform.DORotate(new Vector3(0, 0, 720), 1, RotateMode.LocalAxisAdd);
            }

            // 设置动画
            UISpriteAnimation targetAni = target.GetComponent<UISpriteAnimation>();
            targetAni.loop = false;
            targetAni.Snap = true;
            targetAni.namePrefix = prefix;
            targetAni.maxFrame = 0;
            if (prefix.StartsWith("hammer"))
            {
                // Hammer frames run at 5 fps, all other props at 8.
                targetAni.framesPerSecond = 5;
            }
            else
            {
                targetAni.framesPerSecond = 8;
            }

            // 匀速飞行
            Tweener tweener = target.transform.DOMove(to, 1);
            tweener.OnComplete(() =>
            {
                // The sound name is built from the prop kind, e.g. "snd_prop_egg", and plays on
                // arrival before the impact frames.
                XUtils.GetSoundManager().PlayEffect(string.Format("snd_prop_{0}", prefix));
                // The Lua callback becomes the frame animation's OnComplete, not the flight's.
                PlayFrame(target, func);

                if (prefix.StartsWith("flower"))
                {
                    // 粒子
                    ParticleSystem particle = target.GetComponentInChildren<ParticleSystem>();
                    if (particle != null)
                        particle.Play();
                }
            });
        }

        // 火箭飞行
        // 武器飞行 道具飞行
        public static void PlayRocketProp1(GameObject target, GameObject source, Vector3 from, Vector3 to)
        {
            // 复制纹理
            UISprite targetSprite = target.GetComponent<UISprite>();
            // The sprite and prefix are fixed to "anim01"/"anim", and the animation loops so it
            // keeps running until PlayRocketProp2 changes it.
            UISprite sourceSprite = source.GetComponent<UISprite>();
            targetSprite.atlas = sourceSprite.atlas;
            targetSprite.spriteName = "anim01";
            targetSprite.MakePixelPerfect();

            target.transform.position = from;
            XObject.SetAlpha(target, 1f);

            // 设置帧动画
            UISpriteAnimation targetAni = target.GetComponent<UISpriteAnimation>();
            targetAni.namePrefix = "anim";
            targetAni.maxFrame = 0;
            targetAni.framesPerSecond = 10;
            targetAni.loop = true;
            targetAni.enabled = true;
            targetAni.Play();

            // 计算n坐标到目标临时坐标的角度,并转向
            float angle = Mathf.Atan(Mathf.Abs(to.x - from.x) / Mathf.Abs(to.y - from.y)) * 180 / Mathf.PI;
            if (to.y < from.y)
            {
                angle = 180 - angle;
            }
            if (to.x > from.x) {
                // Negative Z turns clockwise for targets on the right, positive Z turns
                // counter-clockwise for targets on the left, over 1.2 seconds.
                target.transform.DORotate(new Vector3(0, 0, -angle), 1.2f);
            }
            else {
                target.transform.DORotate(new Vector3(0, 0, angle), 1.2f);
            }
        }

        public static void PlayRocketProp2(GameObject target, Vector3 to, LuaInterface.LuaFunction func)
        {
            UISpriteAnimation tarAnim = target.GetComponent<UISpriteAnimation>();
            // The rocket aims 0.17 above the target. On completion 0.1 is taken off, so it rests
            // 0.07 above; e.g. y=1.00 flies to 1.17 and settles at 1.07.
            to.y = to.y + 0.17f;
            Tweener tweener = target.transform.DOMove(to, 0.6f);
			Transform tarTran = target.transform;
            // Snap is off during the flight and back on at impact, when the explosion frames play
            // at full size.
            tarAnim.Snap = false;
            // Shrinks to 0.6 over the same 0.6 seconds as the move; completion resets the scale to
            // one.
            tarTran.DOScale(new Vector3(0.6f, 0.6f, 0.6f), 0.6f);
            string prefix = "rocket";
            tarAnim.namePrefix = prefix;

            tweener.OnComplete(() =>
            {
                tarAnim.Snap = true;
                tarTran.rotation = new Quaternion(0f, 0f, 0f, 0f);
                // `to` is a by-value parameter captured by the lambda, so this subtraction only
                // changes the captured copy.
                to.y = to.y - 0.1f;
                tarTran.position = to;
                tarTran.localScale = Vector3.one;
                // The frame counter and index are reset and looping switched off, so the impact
                // animation plays once from the start and then fires func.
                tarAnim.maxFrame = 0;
                tarAnim.Index = 0;
                tarAnim.loop = false;
                XUtils.GetSoundManager().PlayEffect(string.Format("snd_prop_{0}", prefix));
                PlayFrame(target, func);
            });
        }

        // 飞刀道具
        public static void PlayKnifeProp1(GameObject target, GameObject source, Vector3 from)
        {
            // 复制纹理
            UISprite targetSprite = target.GetComponent<UISprite>();
            // Only copies the sprite and places the knife at `from`; PlayKnifeProp2 starts the
            // motion.
            UISprite sourceSprite = source.GetComponent<UISprite>();
            targetSprite.atlas = sourceSprite.atlas;
            targetSprite.spriteName = sourceSprite.spriteName;
            targetSprite.MakePixelPerfect();

            target.transform.position = from;
            XObject.SetAlpha(target, 1f);
        }

        public static void PlayKnifeProp2(GameObject target, Vector3 to, LuaInterface.LuaFunction func)
        {
            UISprite targetSprite = target.GetComponent<UISprite>();
            string prefix = "knife";
            targetSprite.spriteName = prefix + "_00";
            // -720*4 = -2880 degrees, eight clockwise turns during the same 1-second flight.
            target.transform.DORotate(new Vector3(0, 0, -720 * 4), 1, RotateMode.LocalAxisAdd);
            Tweener tweener = target.transform.DOMove(to, 1);

            // 设置动画
            UISpriteAnimation targetAni = target.GetComponent<UISpriteAnimation>();
            targetAni.loop = false;
            targetAni.Snap = true;
            // The knife's impact frames use the fixed "knife" prefix at 8 fps, one pass with no
            // loop.
            targetAni.namePrefix = prefix;
            targetAni.maxFrame = 0;
            targetAni.framesPerSecond = 8;

            tweener.OnComplete(() =>
            {
                // On arrival it plays "snd_prop_knife", then the frames, whose completion calls
                // func.
                XUtils.GetSoundManager().PlayEffect(string.Format("snd_prop_{0}", prefix));
                PlayFrame(target, func);
            });
        }

        public static void ShakeIcon(GameObject go)
        {
            // Any running tween on the transform blocks a new shake, so repeated triggers do not
            // stack offsets.
            if (DOTween.IsTweening(go.transform))
                return;
            Vector3 pos = go.GetLocalPosition();
            pos.y = pos.y + 15;
            // The sequence is: rise 15 local units in 0.2 s, shake Z up to 30 degrees for 0.8 s,
            // reset rotation, drop back 15 units in 0.2 s, about 1.2 s in total.
            Tweener tween = go.transform.DOLocalMove(pos, 0.2f);
            tween.OnComplete(() => {
                Tweener t = go.transform.DOShakeRotation(0.8f, new Vector3(0, 0, 30), 100, 90, true);
                t.OnComplete(() => {
                    go.transform.eulerAngles = Vector3.zero;
                    // `pos` is captured and was raised by 15, so subtracting 15 returns to the
                    // original height.
                    pos.y = pos.y - 15;
                    go.transform.DOLocalMove(pos, 0.2f);
                });
            });
        }

        public static void ShakeIcon(GameObject go, LuaInterface.LuaFunction func)
        {
            // When the guard returns early, func is never called.
            if (DOTween.IsTweening(go.transform))
                return;

            Vector3 pos = go.GetLocalPosition();
            pos.y = pos.y + 15;
            Tweener tween = go.transform.DOLocalMove(pos, 0.2f);
            tween.OnComplete(() => {
                Tweener t = go.transform.DOShakeRotation(0.8f, new Vector3(0, 0, 30), 100, 90, true);
                t.OnComplete(() => {
                    go.transform.eulerAngles = Vector3.zero;
                    pos.y = pos.y - 15;
                    Tweener tw = go.transform.DOLocalMove(pos, 0.2f);
                    // func runs only after the final drop finishes, at the end of the whole rise,
                    // shake and drop sequence.
                    tw.OnComplete(() => {
                        if (func != null)
                            func.CallOnce();
                    });
                });
            });
        }

        //贝塞尔曲线
        public static Vector3 Bezier(Vector3[] p, float t)
        {
            // De Casteljau's method: each level lerps neighbouring points, removing one point per
            // call until one remains. For [A,B,C] at t=0.5 this gives (A+2B+C)/4. An empty array
            // fails at p[0]; t outside 0..1 extrapolates.
            int n = p.Length;
            if (n < 2)
            {
                return p[0];
            }
            Vector3[] new_p = new Vector3[n - 1];
            for (int i = 0; i < n - 1; i++)
            {
                new_p[i] = (1 - t) * p[i] + t * p[i + 1];//直线运动公式
            }
            return Bezier(new_p, t);//递归调用，直到只剩一个坐标
        }

        //曲线运动画
        public static void BezierFly(GameObject go, Vector3 from, Vector3 to, float duration, LuaInterface.LuaFunction func)
        {
            // Five samples at t = 0, 0.25, 0.5, 0.75, 1 of a quadratic curve through a control
            // point 360 units off the straight line.
            int path_num = 4;
            int curve = 360;
            Vector3 diff_pos = to - from;
            Vector3 normal = Vector3.up;
            // OrthoNormalize normalizes the travel direction and turns `normal` into the unit part
            // of up perpendicular to it. For a horizontal flight the bend is straight up, and the
            // curve's peak at t=0.5 is 180 above the midpoint, half the 360 offset.
            Vector3.OrthoNormalize(ref diff_pos, ref normal);
            Vector3 mid_pos = (to + from) * 0.5f + normal * curve;
            Vector3[] p = new Vector3[] { from, mid_pos, to };
            Vector3[] pathPoints = new Vector3[path_num + 1];
            for (int i = 0; i <= path_num; i++)
            {
                pathPoints[i] = Bezier(p, (float)i / path_num);
            }
            // Snaps to the first sample, which equals `from` in local space, before the path tween
            // starts.
            go.transform.localPosition = pathPoints[0];
            // CatmullRom smooths the path through all five samples instead of joining them with
            // straight segments.
            Tweener tweener = go.transform.DOLocalPath(pathPoints, duration, PathType.CatmullRom);
            AnimationCurve animCurve = new AnimationCurve();
            // Custom ease with slope 2 at both ends and a flat key at 0.6: fast start, slow around
            // 60% of the time, fast finish.
            animCurve.AddKey(new Keyframe(0.0f, 0.0f, 2f, 2f));
            animCurve.AddKey(new Keyframe(0.6f, 0.6f, 0f, 0f));
            animCurve.AddKey(new Keyframe(1f, 1f, 2f, 2f));
            tweener.SetEase(animCurve);
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        //曲线运动画
        public static void BezierFly2(GameObject go, Vector3 from, Vector3 to, float duration, int curve, LuaInterface.LuaFunction func = null)
        {
            int path_num = 4;
            Vector3 diff_pos = to - from;
            Vector3 normal = Vector3.up;
            Vector3.OrthoNormalize(ref diff_pos, ref normal);
            // Same construction as BezierFly with the bend size supplied by the caller; a negative
            // curve bends the other way.
            Vector3 mid_pos = (to + from) * 0.5f + normal * curve;
            Vector3[] p = new Vector3[] { from, mid_pos, to };
            Vector3[] pathPoints = new Vector3[path_num + 1];
            for (int i = 0; i <= path_num; i++)
            {
                pathPoints[i] = Bezier(p, (float)i / path_num);
            }
            go.transform.localPosition = pathPoints[0];
            Tweener tweener = go.transform.DOLocalPath(pathPoints, duration, PathType.CatmullRom);
            AnimationCurve animCurve = new AnimationCurve();
            // The end key's in-tangent of -1 makes the ease value climb to about 1.067 near t=0.86
            // before settling at 1.
            animCurve.AddKey(new Keyframe(0.0f, 0.0f, 0f, 1f));
            animCurve.AddKey(new Keyframe(1f, 1f, -1f, 0f));
            tweener.SetEase(animCurve);

            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }

        // 动到某个对象的位置
        public static void GoToTransform(GameObject go, GameObject target, float duration, LuaInterface.LuaFunction func = null)
        {
            Transform goTransform = go.transform;
            Transform targetTransform = target.transform;
            // Copies the target's local position, rotation and scale, so these match visually only
            // when both objects share the same parent space.
            goTransform.DOLocalMove(targetTransform.localPosition, duration);
            goTransform.DOLocalRotate(targetTransform.localEulerAngles, duration);
            Tweener tweener = goTransform.DOScale(targetTransform.localScale, duration);
            // The callback hangs on the scale tween; all three tweens share `duration` and end
            // together.
            if (func != null)
                tweener.OnComplete(func.CallOnce);
        }
	}
}
