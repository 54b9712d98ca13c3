// Stand-in for the Spine runtime (Spine, Spine.Unity; not available here): skeleton animations that run for their length on the frame loop and report completion.
using UnityEngine;

namespace Spine
{
    /// <summary>A named animation. Skeleton data is editor content that does not exist here, so every animation lasts 1 s.</summary>
    public class Animation
    {
        public const float DefaultDuration = 1f;
        public string name;
        public float duration = DefaultDuration;
        public Animation(string name) { this.name = name; }
    }

    public class SkeletonData
    {
        public Animation FindAnimation(string animationName) => animationName == null ? null : new Animation(animationName);
    }

    /// <summary>One animation playing on a track: it plays from AnimationStart to AnimationEnd; TrackTime is the time played.</summary>
    public class TrackEntry
    {
        public Animation Animation;
        public bool Loop;
        public float AnimationStart, AnimationEnd, TrackTime;
        internal int completions;
    }

    /// <summary>The tracks of a skeleton; Update advances them and fires Complete each time an entry reaches its end.</summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Complete;
        readonly System.Collections.Generic.Dictionary<int, TrackEntry> tracks = new System.Collections.Generic.Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var anim = new Animation(animationName);
            var entry = new TrackEntry { Animation = anim, Loop = loop, AnimationEnd = anim.duration };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out TrackEntry e) ? e : null;

        internal void Update(float delta)
        {
            foreach (TrackEntry e in new System.Collections.Generic.List<TrackEntry>(tracks.Values))
            {
                e.TrackTime += delta;
                float length = e.AnimationEnd - e.AnimationStart;
                if (length <= 0) length = 0;
                // one Complete per full play; a looping entry completes again each time round
                while (e.TrackTime >= length * (e.completions + 1) && (e.Loop || e.completions == 0))
                {
                    e.completions++;
                    Complete?.Invoke(e);
                    if (length <= 0) break;
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset
    {
        public SkeletonData GetSkeletonData(bool quiet) => new SkeletonData();
    }

    /// <summary>A skeleton drawn in the UI. Nothing is drawn; its AnimationState runs on the frame loop, scaled by timeScale.</summary>
    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();
        public string startingAnimation = "";
        public bool startingLoop;
        public float timeScale = 1f;
        public bool initialFlipX;
        public AnimationState AnimationState { get; private set; }

        void Awake() => Initialize(false);

        /// <summary>Makes a fresh animation state (when none exists, or always if overwrite) and starts startingAnimation on track 0.</summary>
        public void Initialize(bool overwrite)
        {
            if (AnimationState != null && !overwrite) return;
            AnimationState = new AnimationState();
            if (!string.IsNullOrEmpty(startingAnimation)) AnimationState.SetAnimation(0, startingAnimation, startingLoop);
        }

        void Update()
        {
            if (AnimationState != null) AnimationState.Update(Time.deltaTime * timeScale);
        }
    }
}
