// Stand-in for the skinned-animation library (namespace SkinnedModel) that the engine was built
// against; that library is outside code and cannot be had. Written from the engine's own calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    /// <summary>
    /// What a skinned model carries in its Tag: the clips, the skeleton, the boxes that follow its
    /// bones, and the character values the engine reads (Character_Handler).
    /// </summary>
    public class SkinningData
    {
        /// <param name="bindPose">each bone's transform relative to its parent when not animated</param>
        /// <param name="inverseBindPose">each bone's inverse absolute bind transform</param>
        /// <param name="skeletonHierarchy">each bone's parent index, -1 for a root</param>
        /// <param name="boxes">collision boxes, each in the space of its bone</param>
        /// <param name="boxBones">the bone each box follows</param>
        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
            List<Matrix> inverseBindPose, List<int> skeletonHierarchy, List<BoundingBox> boxes, List<int> boxBones)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
            Boxes = boxes;
            BoxBones = boxBones;
        }

        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }
        public List<Matrix> BindPose { get; private set; }
        public List<Matrix> InverseBindPose { get; private set; }
        public List<int> SkeletonHierarchy { get; private set; }
        public List<BoundingBox> Boxes { get; private set; }
        public List<int> BoxBones { get; private set; }

        public int Character_ID;
        public float health;
        public float AI_IntervalLow;
        public float AI_IntervalUpp;
        public float Y_offset;
        public int Bone_ID;
    }
}
