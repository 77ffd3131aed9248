// Stand-in for the skinned-animation library (namespace SkinnedModel) that the engine was built
// against; that library is outside code and cannot be had. Written from the engine's own calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    /// <summary>
    /// Plays one clip at a time on a skeleton and keeps its bone, world and skin transforms and the
    /// boxes that follow the bones.
    /// </summary>
    public class AnimationPlayer
    {
        SkinningData skinningData;
        AnimationClip currentClip;
        TimeSpan currentTime;
        int nextKeyframe;

        Matrix[] boneTransforms;
        Matrix[] worldTransforms;
        Matrix[] skinTransforms;
        List<BoundingBox> meshBoxes = new List<BoundingBox>();
        Vector3[][] boxCorners;
        BoundingBox globalBox;

        public AnimationPlayer(SkinningData skinningData)
        {
            this.skinningData = skinningData;
            int bones = skinningData.BindPose.Count;
            boneTransforms = new Matrix[bones];
            worldTransforms = new Matrix[bones];
            skinTransforms = new Matrix[bones];
            boxCorners = new Vector3[skinningData.Boxes.Count][];
            skinningData.BindPose.CopyTo(boneTransforms);
            Pose(Matrix.Identity);
        }

        public AnimationClip CurrentClip
        {
            get { return currentClip; }
        }

        /// <summary>
        /// Starts the clip from its beginning, with the skeleton back in its bind pose.
        /// </summary>
        public void StartClip(AnimationClip clip)
        {
            currentClip = clip;
            currentTime = TimeSpan.Zero;
            nextKeyframe = 0;
            skinningData.BindPose.CopyTo(boneTransforms);
        }

        /// <summary>
        /// Moves the clip to the given time (or on by it, when relativeToCurrentTime), wrapping
        /// past its end, and poses the skeleton and its boxes under rootTransform.
        /// </summary>
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            if (relativeToCurrentTime)
            {
                time += currentTime;
            }
            if (currentClip.Duration > TimeSpan.Zero)
            {
                time = TimeSpan.FromTicks(time.Ticks % currentClip.Duration.Ticks);
            }

            // Going back in time replays the keyframes from the start.
            if (time < currentTime)
            {
                nextKeyframe = 0;
                skinningData.BindPose.CopyTo(boneTransforms);
            }
            currentTime = time;

            List<Keyframe> keyframes = currentClip.Keyframes;
            while (nextKeyframe < keyframes.Count && keyframes[nextKeyframe].Time <= currentTime)
            {
                boneTransforms[keyframes[nextKeyframe].Bone] = keyframes[nextKeyframe].Transform;
                nextKeyframe++;
            }

            Pose(rootTransform);
        }

        /// <summary>
        /// Each bone's absolute transform. A copy: the caller may change it.
        /// </summary>
        public Matrix[] GetWorldTransforms()
        {
            return (Matrix[])worldTransforms.Clone();
        }

        /// <summary>
        /// Each bone's transform from bind pose to its current place, for the skinning shader.
        /// A copy: the caller may change it.
        /// </summary>
        public Matrix[] GetSkinTransforms()
        {
            return (Matrix[])skinTransforms.Clone();
        }

        /// <summary>
        /// The axis-aligned world box of each bone box.
        /// </summary>
        public List<BoundingBox> GetMeshBoxes()
        {
            return new List<BoundingBox>(meshBoxes);
        }

        /// <summary>
        /// The bone each box follows, in the order of GetMeshBoxes.
        /// </summary>
        public List<int> GetBBBoneIds()
        {
            return new List<int>(skinningData.BoxBones);
        }

        /// <summary>
        /// The eight world corners of each bone box, turned with its bone.
        /// </summary>
        public Vector3[][] GetBBCorners()
        {
            return boxCorners;
        }

        /// <summary>
        /// One axis-aligned box around every bone box.
        /// </summary>
        public BoundingBox GetGlobalBox()
        {
            return globalBox;
        }

        /// <summary>
        /// Parents are posed before their children, so a bone's world transform is its own
        /// transform in the space of its parent's world transform.
        /// </summary>
        void Pose(Matrix rootTransform)
        {
            for (int bone = 0; bone < boneTransforms.Length; bone++)
            {
                int parent = skinningData.SkeletonHierarchy[bone];
                worldTransforms[bone] = boneTransforms[bone] * (parent < 0 ? rootTransform : worldTransforms[parent]);
                skinTransforms[bone] = skinningData.InverseBindPose[bone] * worldTransforms[bone];
            }

            List<Vector3> allCorners = new List<Vector3>();
            meshBoxes.Clear();
            for (int box = 0; box < boxCorners.Length; box++)
            {
                boxCorners[box] = skinningData.Boxes[box].GetCorners();
                Vector3.Transform(boxCorners[box], ref worldTransforms[skinningData.BoxBones[box]], boxCorners[box]);
                meshBoxes.Add(BoundingBox.CreateFromPoints(boxCorners[box]));
                allCorners.AddRange(boxCorners[box]);
            }
            if (allCorners.Count == 0)
            {
                allCorners.Add(rootTransform.Translation);
            }
            globalBox = BoundingBox.CreateFromPoints(allCorners);
        }
    }
}
