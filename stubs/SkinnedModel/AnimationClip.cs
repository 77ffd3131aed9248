// Stand-in for the skinned-animation library (namespace SkinnedModel) that the engine was built
// against; that library is outside code and cannot be had. Written from the engine's own calls.
using System;
using System.Collections.Generic;

namespace SkinnedModel
{
    /// <summary>
    /// A named animation: its length and its keyframes, in order of time.
    /// </summary>
    public class AnimationClip
    {
        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }

        public TimeSpan Duration { get; private set; }
        public List<Keyframe> Keyframes { get; private set; }
    }
}
