// Stand-in for the skinned-animation library (namespace SkinnedModel) that the engine was built
// against; that library is outside code and cannot be had. Written from the engine's own calls.
using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    /// <summary>
    /// One bone's transform, relative to its parent bone, from a given time of a clip on.
    /// </summary>
    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        public int Bone { get; private set; }
        public TimeSpan Time { get; private set; }
        public Matrix Transform { get; private set; }
    }
}
