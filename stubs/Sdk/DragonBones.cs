// Stand-in for DragonBones (the DragonBones Unity runtime, a skeletal animation renderer; not
// available here): a plain stand-in with nothing drawn. UnityArmatureComponent keeps the animation
// last played and the armature's flip flags.
using UnityEngine;

namespace DragonBones
{
    public class UnityArmatureComponent : MonoBehaviour
    {
        readonly Animation _animation = new Animation();
        readonly Armature _armature = new Armature();

        public Animation animation { get { return _animation; } }
        public Armature armature { get { return _armature; } }
    }

    public class Armature
    {
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class Animation
    {
        /// <summary>The animation last played, or null before any.</summary>
        public AnimationState lastAnimationState { get; private set; }

        /// <summary>playTimes -1 keeps the animation's own count, 0 loops forever.</summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            // Without a name the last animation plays again.
            if (animationName == null && lastAnimationState == null) return null;
            lastAnimationState = new AnimationState(animationName ?? lastAnimationState.name);
            return lastAnimationState;
        }
    }

    public class AnimationState
    {
        public readonly string name;

        public AnimationState(string name)
        {
            this.name = name;
        }
    }
}
