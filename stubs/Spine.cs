// Stand-in for the Spine runtime (an animation renderer, not rebuilt): it keeps the animation that
// the game's scripts set.
namespace Spine
{
    public class TrackEntry { }

    public class AnimationState
    {
        public string current;

        public TrackEntry SetAnimation(int p_nTrack, string p_sName, bool p_bLoop)
        {
            current = p_sName;
            return new TrackEntry();
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public float timeScale = 1f;
        public string AnimationName;
        public AnimationState state = new AnimationState();

        internal override void OnCloned() { state = new AnimationState(); }
    }
}
