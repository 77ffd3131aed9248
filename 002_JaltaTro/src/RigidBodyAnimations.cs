#region File Description
//-----------------------------------------------------------------------------
//  Description:
//  This class handles storing and the editing of animations created or loaded
//  of static models.
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SkinnedModel;
#endregion

namespace JaltaTro
{
    /// <summary>
    /// This class handles storing the animations for static
    /// character models.
    /// </summary>
    public class RigidBodyAnimations
    {
        // Holds the total number of animations available for use on the model.
        public int numAnimations;

        // Holds the animations available for use.
        private RigidBodyAnimation[] animations;

        // Holds the index of the currently selected key frame.
        public int currentKeyFrame;

        // Holds the number of bones that lorvenia on the model has.
        private int NumBones;

        // Contains the bone names of the model skeleton.
        private string[] boneNames;

        // Vectors giving the translation and rotation values for the current model bone, which it should have when attached to another body.
        private Vector3[] boneAttachTranslation;
        private Vector3[] boneAttachRotation;

        // Holds the intitial transform for the bone.
        private Matrix[] initBoneTransforms;

        /* constructor */
        public RigidBodyAnimations(int numBones, string[] inboneNames, Matrix[] initialboneTrans)
        {
            // Set the current number of bones on the models skeleton.
            NumBones = numBones;

            // Create the vectors for capturing the bone attach translation and Rotation values.
            boneAttachTranslation = new Vector3[numBones];
            // Both attach arrays get one entry per bone, indexed by bone ID. Every bone index
            // later passed to getAttachTranslation, setAttachTranslation, getAttachRotation or
            // setAttachRotation must therefore be below numBones, or the array access throws
            // IndexOutOfRangeException.
            boneAttachRotation = new Vector3[numBones];

            // Set the translation and rotation values to be Vector3.Zero.
            for (int i = 0; i < numBones; i++)
            {
                // A new Vector3 array is already zero-filled, so this loop only makes the starting
                // state explicit. Both vectors are written per bone at the end of the file by
                // save, so a model that never edits them still saves zeros there.
                boneAttachTranslation[i] = Vector3.Zero;
                boneAttachRotation[i] = Vector3.Zero;
            }

            /* reset number of animations to 0 */
            numAnimations = 0;

            // Add an animation to the data structure.
            AddAnimation();
            // NumBones is set before AddAnimation runs, and that order matters: AddAnimation sizes
            // each take's per-bone speed and flag arrays from NumBones. After the call there is
            // one take, "Take 001:", with no keyframes. The selection -1 means no keyframe is
            // chosen. The keyframe getters index kFrames with this value, so a keyframe has to be
            // added before they are used.
            currentKeyFrame = -1;

            // Set the heirachy bone names to those of the model being used.
            boneNames = inboneNames;

            // Create a set of matrices to hold the initial bone transform values.
            initBoneTransforms = new Matrix[NumBones];
            // The field ends up referring to the caller's own array, not to the one allocated on
            // the line above. scaleTranslations therefore scales the caller's matrices too, and
            // the number of entries is whatever the caller passed. The code later reads them for
            // indices 0 to NumBones - 1.
            initBoneTransforms = initialboneTrans;
        }

        /* overloaded constructor for opening from file */
        public RigidBodyAnimations(int numBones, string loadPath)
        {
            // Only the bone count and the selection are set here. The take list, the attach
            // vectors and the initial transforms all come from LoadAnimations, which reads
            // per-bone blocks NumBones at a time. numBones must therefore equal the bone count the
            // file was saved with, or every later line is read out of step.
            NumBones = numBones;
            numAnimations = 0;
            currentKeyFrame = -1;
            animations = null;
            // The names are only allocated here, and LoadAnimations reads the saved name lines
            // without storing them, so every entry stays null. A later save writes each null name
            // as an empty line; loading ignores that line either way.
            boneNames = new string[numBones];
            // When the file holds at least one take, LoadAnimations sets currentKeyFrame to 0,
            // replacing the -1 above. A file with zero takes leaves it at -1 and leaves the take
            // array empty.
            LoadAnimations(loadPath);
        }

        /* loop through and check to see if a string exists in the animations list */
        public int checkIFNameExists(string name)
        {
            // Linear search that returns the index of the first take whose name equals name, or -1
            // when none does. C# string == is an ordinal, case-sensitive comparison. Example: with
            // names "take 001:" and "walk", "walk" gives 1 and "Walk" gives -1. LoadAnimations
            // lower-cases names while AddAnimation and changeAnimName keep case as given, so the
            // lookup has to use the same case the name was stored in.
            int exists = -1;
            for (int i = 0; i < numAnimations; i++)
            {
                if (animations[i].AnimName == name)
                {
                    exists = i;
                    break;
                }
            }
            return exists;
        }

        /* member to add animations to the animations list. */
        public void AddAnimation()
        {
            // Appends one take with default values at the end of the list. The list is a plain
            // array sized exactly to numAnimations, so growth works in three steps. Every existing
            // take is deep-copied into a temporary array, the array is reallocated one slot
            // larger, and the takes are deep-copied back. No array inside a take is shared between
            // the old and new lists.
            int i, j, l;
            // With no takes yet, which is the case when called from the first constructor, there
            // is nothing to preserve and the array is created with a single slot.
            if (numAnimations == 0)
            {
                numAnimations += 1;

                // Initialise the animations array.
                animations = new RigidBodyAnimation[numAnimations];

                // Load in the preset animation values.
                animations[numAnimations - 1].NumKeyFrames = 0;
                // kFrames is left unassigned. NumKeyFrames 0 sends the first AddKeyFrame for this
                // take into its empty-take branch, which allocates the keyframe array itself.
                animations[numAnimations - 1].AnimName = "Take 001:";
                animations[numAnimations - 1].BoneAnimationSpeed = new float[NumBones];
                animations[numAnimations - 1].BoneAnimationFlag = new ushort[NumBones];
                for (int j1 = 0; j1 < NumBones; j1++)
                {
                    // Each bone starts with speed 0.005 and flag 0. changeAnimSpeed and
                    // changeBoneAnimType later edit these values one bone at a time.
                    animations[numAnimations - 1].BoneAnimationSpeed[j1] = 0.005f;
                    animations[numAnimations - 1].BoneAnimationFlag[j1] = 0;
                }

                // The particle, projectile and sound counts below are set to zero, and their
                // arrays stay null. Every reader of those arrays (save, the attach methods, the
                // copy loops) stops at the count, so null arrays with a zero count are enough
                // until the first attach call allocates them.
                animations[numAnimations - 1].textureAnimationFlag = false;

                // Set number of particle effects to be zero.
                animations[numAnimations - 1].numParticles = 0;

                // Set number of Projectiles to zero.
                animations[numAnimations - 1].numProjectiles = 0;

                // Set number of sounds to zero.
                animations[numAnimations - 1].numSounds = 0;

                // Set some Defaults for playing not animation.
                animations[numAnimations - 1].HitPoints = 0;
                // Defaults for a new take: minRange 2, Range 10, zero range offsets, zero movement
                // speed and zero hit points. The else branch below uses the same values, so every
                // new take starts out alike whichever branch creates it.
                animations[numAnimations - 1].minRange = 2;
                animations[numAnimations - 1].RangeOffsetX = 0;
                animations[numAnimations - 1].RangeOffsetY = 0;
                animations[numAnimations - 1].Range = 10;
                animations[numAnimations - 1].MovementSpeed = 0;

                // no look at bone set
                animations[numAnimations - 1].LookAtBoneID = -1;
                // LookAtBoneID -1 is the value that marks no look-at bone. Its minimum, maximum
                // and Y rotation offset start at zero.
                animations[numAnimations - 1].constraintMin = 0;
                animations[numAnimations - 1].constraintMax = 0;
                animations[numAnimations - 1].contraintRotYoffset = 0;
            }
            else
            {
                // Declare temporary array to hold the current buffer of animations currently loaded
                RigidBodyAnimation[] tempAnimations = new RigidBodyAnimation[numAnimations];

                // Copy the current animations into the temporary buffer
                for (i = 0; i < numAnimations; i++)
                {
                    // Every field is copied one by one, and every inner array is newly allocated
                    // and filled element by element. The temporary buffer therefore shares no
                    // arrays with the old list, which is about to be replaced.
                    tempAnimations[i].AnimName = animations[i].AnimName;
                    tempAnimations[i].NumKeyFrames = animations[i].NumKeyFrames;
                    // kFrames is sized from NumKeyFrames, so the two must agree. copyKeyFrames is
                    // called for every index below NumKeyFrames and reads NumBones rotations and
                    // translations from each source frame.
                    tempAnimations[i].kFrames = new RBKeyFrame[tempAnimations[i].NumKeyFrames];
                    for (j = 0; j < tempAnimations[i].NumKeyFrames; j++)
                    {
                        copyKeyFrames(ref tempAnimations[i].kFrames[j], ref animations[i].kFrames[j]);
                    }

                    tempAnimations[i].textureAnimationFlag = animations[i].textureAnimationFlag;

                    // Speed and flag arrays are always NumBones long, one entry per bone, whatever
                    // the keyframe count.
                    tempAnimations[i].BoneAnimationSpeed = new float[NumBones];
                    tempAnimations[i].BoneAnimationFlag = new ushort[NumBones];
                    for (j = 0; j < NumBones; j++)
                    {
                        tempAnimations[i].BoneAnimationSpeed[j] = animations[i].BoneAnimationSpeed[j];
                        tempAnimations[i].BoneAnimationFlag[j] = animations[i].BoneAnimationFlag[j];
                    }
                    tempAnimations[i].textureAnimationFlag = animations[i].textureAnimationFlag;

                    tempAnimations[i].numParticles = animations[i].numParticles;
                    // Particle names, bone indices and start frames are parallel arrays: index j
                    // in all three describes the same particle. They are always sized from
                    // numParticles and copied together, and every attach or detach method keeps
                    // them the same length.
                    tempAnimations[i].particleName = new string[tempAnimations[i].numParticles];
                    tempAnimations[i].ParticleBoneIndex = new int[tempAnimations[i].numParticles];
                    tempAnimations[i].ParticleStartEmissionFrame = new int[tempAnimations[i].numParticles];
                    for (j = 0; j < tempAnimations[i].numParticles; j++)
                    {
                        tempAnimations[i].particleName[j] = animations[i].particleName[j];
                        tempAnimations[i].ParticleBoneIndex[j] = animations[i].ParticleBoneIndex[j];
                        tempAnimations[i].ParticleStartEmissionFrame[j] = animations[i].ParticleStartEmissionFrame[j];
                    }

                    // Projectiles use the same three parallel arrays as particles, sized from
                    // numProjectiles.
                    tempAnimations[i].numProjectiles = animations[i].numProjectiles;
                    tempAnimations[i].ProjectileName = new string[tempAnimations[i].numProjectiles];
                    tempAnimations[i].ProjectileBoneIndex = new int[tempAnimations[i].numProjectiles];
                    tempAnimations[i].ProjectileStartEmissionFrame = new int[tempAnimations[i].numProjectiles];
                    for (j = 0; j < tempAnimations[i].numProjectiles; j++)
                    {
                        tempAnimations[i].ProjectileName[j] = animations[i].ProjectileName[j];
                        tempAnimations[i].ProjectileBoneIndex[j] = animations[i].ProjectileBoneIndex[j];
                        tempAnimations[i].ProjectileStartEmissionFrame[j] = animations[i].ProjectileStartEmissionFrame[j];
                    }

                    // Sounds have two parallel arrays, name and start frame, sized from numSounds.
                    // Sounds carry no bone index.
                    tempAnimations[i].numSounds = animations[i].numSounds;
                    tempAnimations[i].soundNames = new string[tempAnimations[i].numSounds];
                    tempAnimations[i].soundStartFrame = new int[tempAnimations[i].numSounds];
                    for (j = 0; j < tempAnimations[i].numSounds; j++)
                    {
                        tempAnimations[i].soundNames[j] = animations[i].soundNames[j];
                        tempAnimations[i].soundStartFrame[j] = animations[i].soundStartFrame[j];
                    }

                    // The remaining scalar fields are value copies. This list has to name every
                    // field of the take record, or the field is lost each time the list grows.
                    tempAnimations[i].HitPoints = animations[i].HitPoints;
                    tempAnimations[i].minRange = animations[i].minRange;
                    tempAnimations[i].RangeOffsetX = animations[i].RangeOffsetX;
                    tempAnimations[i].RangeOffsetY = animations[i].RangeOffsetY;
                    tempAnimations[i].Range = animations[i].Range;
                    tempAnimations[i].MovementSpeed = animations[i].MovementSpeed;

                    // copy value of look at bone ID
                    tempAnimations[i].LookAtBoneID = animations[i].LookAtBoneID;
                    tempAnimations[i].constraintMin = animations[i].constraintMin;
                    tempAnimations[i].constraintMax = animations[i].constraintMax;
                    tempAnimations[i].contraintRotYoffset = animations[i].contraintRotYoffset;
                }

                // Increase the number of animations by 1
                numAnimations += 1;
                // Create larger capacity animations list
                animations = new RigidBodyAnimation[numAnimations];

                // Copy the animations back, Leave a space for the new animation to go
                for (i = 0; i < numAnimations - 1; i++)
                {
                    // The second pass mirrors the first, copying from the temporary buffer into
                    // the enlarged array. It stops one short of the new count, so the last slot is
                    // left for the new take.
                    animations[i].AnimName = tempAnimations[i].AnimName;
                    animations[i].NumKeyFrames = tempAnimations[i].NumKeyFrames;
                    // The same deep copy as above, so the restored takes do not share arrays with
                    // the temporary buffer.
                    animations[i].kFrames = new RBKeyFrame[animations[i].NumKeyFrames];
                    for (j = 0; j < animations[i].NumKeyFrames; j++)
                    {
                        copyKeyFrames(ref animations[i].kFrames[j], ref tempAnimations[i].kFrames[j]);
                    }
                    animations[i].BoneAnimationSpeed = new float[NumBones];
                    animations[i].BoneAnimationFlag = new ushort[NumBones];
                    for (j = 0; j < NumBones; j++)
                    {
                        animations[i].BoneAnimationSpeed[j] = tempAnimations[i].BoneAnimationSpeed[j];
                        animations[i].BoneAnimationFlag[j] = tempAnimations[i].BoneAnimationFlag[j];
                    }
                    animations[i].textureAnimationFlag = tempAnimations[i].textureAnimationFlag;

                    animations[i].numParticles = tempAnimations[i].numParticles;
                    animations[i].particleName = new string[animations[i].numParticles];
                    animations[i].ParticleBoneIndex = new int[animations[i].numParticles];
                    animations[i].ParticleStartEmissionFrame = new int[animations[i].numParticles];
                    for (j = 0; j < animations[i].numParticles; j++)
                    {
                        animations[i].particleName[j] = tempAnimations[i].particleName[j];
                        animations[i].ParticleBoneIndex[j] = tempAnimations[i].ParticleBoneIndex[j];
                        animations[i].ParticleStartEmissionFrame[j] = tempAnimations[i].ParticleStartEmissionFrame[j];
                    }

                    animations[i].numProjectiles = tempAnimations[i].numProjectiles;
                    animations[i].ProjectileName = new string[animations[i].numProjectiles];
                    animations[i].ProjectileBoneIndex = new int[animations[i].numProjectiles];
                    animations[i].ProjectileStartEmissionFrame = new int[animations[i].numProjectiles];
                    for (j = 0; j < animations[i].numProjectiles; j++)
                    {
                        animations[i].ProjectileName[j] = tempAnimations[i].ProjectileName[j];
                        animations[i].ProjectileBoneIndex[j] = tempAnimations[i].ProjectileBoneIndex[j];
                        animations[i].ProjectileStartEmissionFrame[j] = tempAnimations[i].ProjectileStartEmissionFrame[j];
                    }

                    animations[i].numSounds = tempAnimations[i].numSounds;
                    animations[i].soundNames = new string[animations[i].numSounds];
                    animations[i].soundStartFrame = new int[animations[i].numSounds];
                    for (j = 0; j < animations[i].numSounds; j++)
                    {
                        animations[i].soundNames[j] = tempAnimations[i].soundNames[j];
                        animations[i].soundStartFrame[j] = tempAnimations[i].soundStartFrame[j];
                    }

                    animations[i].HitPoints = tempAnimations[i].HitPoints;
                    animations[i].minRange = tempAnimations[i].minRange;
                    animations[i].RangeOffsetX = tempAnimations[i].RangeOffsetX;
                    animations[i].RangeOffsetY = tempAnimations[i].RangeOffsetY;
                    animations[i].Range = tempAnimations[i].Range;
                    animations[i].MovementSpeed = tempAnimations[i].MovementSpeed;

                    // copy look at bone values
                    animations[i].LookAtBoneID = tempAnimations[i].LookAtBoneID;
                    animations[i].constraintMin = tempAnimations[i].constraintMin;
                    animations[i].constraintMax = tempAnimations[i].constraintMax;
                    animations[i].contraintRotYoffset = tempAnimations[i].contraintRotYoffset;
                }

                // Set the new animation ready for storing keyframes in for when animating
                animations[numAnimations - 1].AnimName = "Take 00" + numAnimations.ToString() + ":";
                // The name set on the line above is built from the new count. Two existing takes
                // make numAnimations 3 and the name "Take 003:". The "Take 00" prefix is fixed, so
                // a tenth take is named "Take 0010:". NumKeyFrames 0 leaves kFrames unassigned, as
                // in the first branch.
                animations[numAnimations - 1].NumKeyFrames = 0;

                animations[numAnimations - 1].BoneAnimationSpeed = new float[NumBones];
                animations[numAnimations - 1].BoneAnimationFlag = new ushort[NumBones];
                // Per-bone defaults match the first branch: speed 0.005 and flag 0 for every bone.
                for (l = 0; l < NumBones; l++)
                {
                    animations[numAnimations - 1].BoneAnimationSpeed[l] = 0.005f;
                    animations[numAnimations - 1].BoneAnimationFlag[l] = 0;
                }

                animations[numAnimations - 1].textureAnimationFlag = false;

                // Set number of particle effects to be zero.
                animations[numAnimations - 1].numParticles = 0;

                // Set number of Projectiles to zero.
                animations[numAnimations - 1].numProjectiles = 0;

                // Set number of sounds to zero.
                animations[numAnimations - 1].numSounds = 0;

                // Set some Defaults for playing not animation.
                animations[numAnimations - 1].HitPoints = 0;
                // Range defaults as in the first branch: minRange 2, Range 10, offsets and
                // movement speed zero.
                animations[numAnimations - 1].minRange = 2;
                animations[numAnimations - 1].Range = 10;
                animations[numAnimations - 1].RangeOffsetX = 0;
                animations[numAnimations - 1].RangeOffsetY = 0;
                animations[numAnimations - 1].MovementSpeed = 0;

                // no look at bone set
                animations[numAnimations - 1].LookAtBoneID = -1;
                // -1 for LookAtBoneID with zero constraint values, as in the first branch.
                animations[numAnimations - 1].constraintMin = 0;
                animations[numAnimations - 1].constraintMax = 0;
                animations[numAnimations - 1].contraintRotYoffset = 0;
            }
        }

        /* will copy a previous animations and all its data */
        public void CopyAnimation(int AnimationIndexToCopy)
        {
            // Appends a deep copy of the take at AnimationIndexToCopy: its name, keyframes,
            // per-bone settings, attachments and scalar values. The growth scheme is the same as
            // in AddAnimation. The name is copied unchanged, so two takes then share a name and
            // checkIFNameExists returns the lower index.
            int i, j;

            // With no takes, or with an index outside 0 to numAnimations - 1, the method returns
            // without changing anything and without signalling the caller.
            if (numAnimations == 0)
                return;
            // Invalid animation to copy value passed.
            if (AnimationIndexToCopy < 0 || AnimationIndexToCopy >= numAnimations)
            {
                return;
            }

            // Declare temporary array to hold the current buffer of animations currently loaded
            RigidBodyAnimation[] tempAnimations = new RigidBodyAnimation[numAnimations];

            // Copy the current animations into the temporary buffer
            for (i = 0; i < numAnimations; i++)
            {
                // Copies every take into the temporary buffer with new inner arrays, as in
                // AddAnimation. This buffer also serves as the source for the duplicate further
                // down.
                tempAnimations[i].AnimName = animations[i].AnimName;
                tempAnimations[i].NumKeyFrames = animations[i].NumKeyFrames;
                tempAnimations[i].kFrames = new RBKeyFrame[tempAnimations[i].NumKeyFrames];
                for (j = 0; j < tempAnimations[i].NumKeyFrames; j++)
                {
                    copyKeyFrames(ref tempAnimations[i].kFrames[j], ref animations[i].kFrames[j]);

                }

                tempAnimations[i].textureAnimationFlag = animations[i].textureAnimationFlag;

                tempAnimations[i].BoneAnimationSpeed = new float[NumBones];
                tempAnimations[i].BoneAnimationFlag = new ushort[NumBones];
                for (j = 0; j < NumBones; j++)
                {
                    tempAnimations[i].BoneAnimationSpeed[j] = animations[i].BoneAnimationSpeed[j];
                    tempAnimations[i].BoneAnimationFlag[j] = animations[i].BoneAnimationFlag[j];
                }
                tempAnimations[i].textureAnimationFlag = animations[i].textureAnimationFlag;

                tempAnimations[i].numParticles = animations[i].numParticles;
                tempAnimations[i].particleName = new string[tempAnimations[i].numParticles];
                tempAnimations[i].ParticleBoneIndex = new int[tempAnimations[i].numParticles];
                tempAnimations[i].ParticleStartEmissionFrame = new int[tempAnimations[i].numParticles];
                for (j = 0; j < tempAnimations[i].numParticles; j++)
                {
                    tempAnimations[i].particleName[j] = animations[i].particleName[j];
                    tempAnimations[i].ParticleBoneIndex[j] = animations[i].ParticleBoneIndex[j];
                    tempAnimations[i].ParticleStartEmissionFrame[j] = animations[i].ParticleStartEmissionFrame[j];
                }

                tempAnimations[i].numProjectiles = animations[i].numProjectiles;
                tempAnimations[i].ProjectileName = new string[tempAnimations[i].numProjectiles];
                tempAnimations[i].ProjectileBoneIndex = new int[tempAnimations[i].numProjectiles];
                tempAnimations[i].ProjectileStartEmissionFrame = new int[tempAnimations[i].numProjectiles];
                for (j = 0; j < tempAnimations[i].numProjectiles; j++)
                {
                    tempAnimations[i].ProjectileName[j] = animations[i].ProjectileName[j];
                    tempAnimations[i].ProjectileBoneIndex[j] = animations[i].ProjectileBoneIndex[j];
                    tempAnimations[i].ProjectileStartEmissionFrame[j] = animations[i].ProjectileStartEmissionFrame[j];
                }

                tempAnimations[i].numSounds = animations[i].numSounds;
                tempAnimations[i].soundNames = new string[tempAnimations[i].numSounds];
                tempAnimations[i].soundStartFrame = new int[tempAnimations[i].numSounds];
                for (j = 0; j < tempAnimations[i].numSounds; j++)
                {
                    tempAnimations[i].soundNames[j] = animations[i].soundNames[j];
                    tempAnimations[i].soundStartFrame[j] = animations[i].soundStartFrame[j];
                }

                tempAnimations[i].HitPoints = animations[i].HitPoints;
                tempAnimations[i].minRange = animations[i].minRange;
                tempAnimations[i].Range = animations[i].Range;
                tempAnimations[i].RangeOffsetX = animations[i].RangeOffsetX;
                tempAnimations[i].RangeOffsetY = animations[i].RangeOffsetY;
                tempAnimations[i].MovementSpeed = animations[i].MovementSpeed;
                tempAnimations[i].LookAtBoneID = animations[i].LookAtBoneID;
                tempAnimations[i].constraintMax = animations[i].constraintMax;
                tempAnimations[i].constraintMin = animations[i].constraintMin;
                tempAnimations[i].contraintRotYoffset = animations[i].contraintRotYoffset;
            }

            // Increase the number of animations by 1
            numAnimations += 1;
            // Create larger capacity animations list
            animations = new RigidBodyAnimation[numAnimations];

            // Copy the animations back, Leave a space for the new animation to go
            for (i = 0; i < numAnimations - 1; i++)
            {
                // Restores the original takes to the same indices in the enlarged array, leaving
                // the last slot for the duplicate.
                animations[i].AnimName = tempAnimations[i].AnimName;
                animations[i].NumKeyFrames = tempAnimations[i].NumKeyFrames;
                animations[i].kFrames = new RBKeyFrame[animations[i].NumKeyFrames];
                for (j = 0; j < animations[i].NumKeyFrames; j++)
                {
                    copyKeyFrames(ref animations[i].kFrames[j], ref tempAnimations[i].kFrames[j]);
                }
                animations[i].BoneAnimationSpeed = new float[NumBones];
                animations[i].BoneAnimationFlag = new ushort[NumBones];
                for (j = 0; j < NumBones; j++)
                {
                    animations[i].BoneAnimationSpeed[j] = tempAnimations[i].BoneAnimationSpeed[j];
                    animations[i].BoneAnimationFlag[j] = tempAnimations[i].BoneAnimationFlag[j];
                }
                animations[i].textureAnimationFlag = tempAnimations[i].textureAnimationFlag;


                animations[i].numParticles = tempAnimations[i].numParticles;
                animations[i].particleName = new string[animations[i].numParticles];
                animations[i].ParticleBoneIndex = new int[animations[i].numParticles];
                animations[i].ParticleStartEmissionFrame = new int[animations[i].numParticles];
                for (j = 0; j < animations[i].numParticles; j++)
                {
                    animations[i].particleName[j] = tempAnimations[i].particleName[j];
                    animations[i].ParticleBoneIndex[j] = tempAnimations[i].ParticleBoneIndex[j];
                    animations[i].ParticleStartEmissionFrame[j] = tempAnimations[i].ParticleStartEmissionFrame[j];
                }

                animations[i].numProjectiles = tempAnimations[i].numProjectiles;
                animations[i].ProjectileName = new string[animations[i].numProjectiles];
                animations[i].ProjectileBoneIndex = new int[animations[i].numProjectiles];
                animations[i].ProjectileStartEmissionFrame = new int[animations[i].numProjectiles];
                for (j = 0; j < animations[i].numProjectiles; j++)
                {
                    animations[i].ProjectileName[j] = tempAnimations[i].ProjectileName[j];
                    animations[i].ProjectileBoneIndex[j] = tempAnimations[i].ProjectileBoneIndex[j];
                    animations[i].ProjectileStartEmissionFrame[j] = tempAnimations[i].ProjectileStartEmissionFrame[j];
                }

                animations[i].numSounds = tempAnimations[i].numSounds;
                animations[i].soundNames = new string[animations[i].numSounds];
                animations[i].soundStartFrame = new int[animations[i].numSounds];
                for (j = 0; j < animations[i].numSounds; j++)
                {
                    animations[i].soundNames[j] = tempAnimations[i].soundNames[j];
                    animations[i].soundStartFrame[j] = tempAnimations[i].soundStartFrame[j];
                }

                animations[i].HitPoints = tempAnimations[i].HitPoints;
                animations[i].minRange = tempAnimations[i].minRange;
                animations[i].Range = tempAnimations[i].Range;
                animations[i].RangeOffsetX = tempAnimations[i].RangeOffsetX;
                animations[i].RangeOffsetY = tempAnimations[i].RangeOffsetY;
                animations[i].MovementSpeed = tempAnimations[i].MovementSpeed;
                animations[i].LookAtBoneID = tempAnimations[i].LookAtBoneID;
                animations[i].constraintMax = tempAnimations[i].constraintMax;
                animations[i].constraintMin = tempAnimations[i].constraintMin;
                animations[i].contraintRotYoffset = tempAnimations[i].contraintRotYoffset;
            }


            // Set the new animation ready for storing keyframes in for when animating but take the values
            // of the specified animation index to copy.
            animations[numAnimations - 1].AnimName = tempAnimations[AnimationIndexToCopy].AnimName;
            // The source is read from the temporary buffer at its old index. Example: with takes
            // 0, 1 and 2 and AnimationIndexToCopy 1, the list becomes 0, 1, 2 and a fourth take at
            // index 3 that holds take 1's data.
            animations[numAnimations - 1].NumKeyFrames = tempAnimations[AnimationIndexToCopy].NumKeyFrames;
            // Where the source is read from animations rather than from the temporary buffer, the
            // value is the same, because the first numAnimations - 1 slots were just restored in
            // their original order.
            animations[numAnimations - 1].kFrames = new RBKeyFrame[animations[AnimationIndexToCopy].NumKeyFrames];
            for (j = 0; j < animations[numAnimations - 1].NumKeyFrames; j++)
            {
                // Each keyframe gets fresh rotation and translation arrays, so editing the
                // duplicate's poses leaves the source take untouched.
                copyKeyFrames(ref animations[numAnimations - 1].kFrames[j], ref tempAnimations[AnimationIndexToCopy].kFrames[j]);
            }
            animations[numAnimations - 1].BoneAnimationSpeed = new float[NumBones];
            animations[numAnimations - 1].BoneAnimationFlag = new ushort[NumBones];
            for (j = 0; j < NumBones; j++)
            {
                // Per-bone speeds and flags are copied value by value into new arrays of NumBones
                // entries.
                animations[numAnimations - 1].BoneAnimationSpeed[j] = tempAnimations[AnimationIndexToCopy].BoneAnimationSpeed[j];
                animations[numAnimations - 1].BoneAnimationFlag[j] = tempAnimations[AnimationIndexToCopy].BoneAnimationFlag[j];
            }
            animations[numAnimations - 1].textureAnimationFlag = tempAnimations[AnimationIndexToCopy].textureAnimationFlag;

            animations[numAnimations - 1].numParticles = tempAnimations[AnimationIndexToCopy].numParticles;
            animations[numAnimations - 1].particleName = new string[animations[numAnimations - 1].numParticles];
            animations[numAnimations - 1].ParticleBoneIndex = new int[animations[numAnimations - 1].numParticles];
            animations[numAnimations - 1].ParticleStartEmissionFrame = new int[animations[numAnimations - 1].numParticles];
            for (j = 0; j < animations[numAnimations - 1].numParticles; j++)
            {
                // Attachments keep their names, bones and start frames. Start frames are keyframe
                // indices, and the duplicate has the same keyframe count, so they stay valid.
                animations[numAnimations - 1].particleName[j] = tempAnimations[AnimationIndexToCopy].particleName[j];
                animations[numAnimations - 1].ParticleBoneIndex[j] = tempAnimations[AnimationIndexToCopy].ParticleBoneIndex[j];
                animations[numAnimations - 1].ParticleStartEmissionFrame[j] = tempAnimations[AnimationIndexToCopy].ParticleStartEmissionFrame[j];
            }

            animations[numAnimations - 1].numProjectiles = tempAnimations[AnimationIndexToCopy].numProjectiles;
            animations[numAnimations - 1].ProjectileName = new string[animations[numAnimations - 1].numProjectiles];
            animations[numAnimations - 1].ProjectileBoneIndex = new int[animations[numAnimations - 1].numProjectiles];
            animations[numAnimations - 1].ProjectileStartEmissionFrame = new int[animations[numAnimations - 1].numProjectiles];
            for (j = 0; j < animations[numAnimations - 1].numProjectiles; j++)
            {
                animations[numAnimations - 1].ProjectileName[j] = tempAnimations[AnimationIndexToCopy].ProjectileName[j];
                animations[numAnimations - 1].ProjectileBoneIndex[j] = tempAnimations[AnimationIndexToCopy].ProjectileBoneIndex[j];
                animations[numAnimations - 1].ProjectileStartEmissionFrame[j] = tempAnimations[AnimationIndexToCopy].ProjectileStartEmissionFrame[j];
            }

            animations[numAnimations - 1].numSounds = tempAnimations[AnimationIndexToCopy].numSounds;
            animations[numAnimations - 1].soundNames = new string[animations[AnimationIndexToCopy].numSounds];
            animations[numAnimations - 1].soundStartFrame = new int[animations[AnimationIndexToCopy].numSounds];
            for (j = 0; j < animations[numAnimations - 1].numSounds; j++)
            {
                animations[numAnimations - 1].soundNames[j] = tempAnimations[AnimationIndexToCopy].soundNames[j];
                animations[numAnimations - 1].soundStartFrame[j] = tempAnimations[AnimationIndexToCopy].soundStartFrame[j];
            }

            // Scalar combat and movement values are copied as they are. The duplicate is
            // independent afterwards.
            animations[numAnimations - 1].HitPoints = tempAnimations[AnimationIndexToCopy].HitPoints;
            animations[numAnimations - 1].minRange = tempAnimations[AnimationIndexToCopy].minRange;
            animations[numAnimations - 1].Range = tempAnimations[AnimationIndexToCopy].Range;
            animations[numAnimations - 1].RangeOffsetX = tempAnimations[AnimationIndexToCopy].RangeOffsetX;
            animations[numAnimations - 1].RangeOffsetY = tempAnimations[AnimationIndexToCopy].RangeOffsetY;
            animations[numAnimations - 1].MovementSpeed = tempAnimations[AnimationIndexToCopy].MovementSpeed;

            // copy look at values
            animations[numAnimations - 1].LookAtBoneID = animations[AnimationIndexToCopy].LookAtBoneID;
            // The look-at bone and its constraint values complete the copy. They too are read from
            // a restored slot, which holds the same data as the temporary buffer.
            animations[numAnimations - 1].constraintMin = animations[AnimationIndexToCopy].constraintMin;
            animations[numAnimations - 1].constraintMax = animations[AnimationIndexToCopy].constraintMax;
            animations[numAnimations - 1].contraintRotYoffset = animations[AnimationIndexToCopy].contraintRotYoffset;
        }

        /* add key frames to the animations list */
        public void AddKeyFrame(Vector3[] RotationValues, Vector3[] TranslationValues, int currentAnimation)
        {
            // Inserts a pose, built from the two per-bone arrays, into the given take just after
            // the selected keyframe, then selects the last keyframe. Both arrays need at least
            // NumBones entries. Their values are copied into new arrays, so later changes to the
            // caller's arrays do not reach the stored frame.
            int j = animations[currentAnimation].NumKeyFrames;
            // A take that already has frames keeps them: the frames are copied aside, the array
            // grows by one, and the new pose is merged in.
            if (j != 0)
            {
                // Declare temporary keyframe
                RBKeyFrame[] tempFrames = new RBKeyFrame[j];

                // Assign keyframes to the temp
                for (int i = 0; i < j; i++)
                {
                    copyKeyFrames(ref tempFrames[i], ref animations[currentAnimation].kFrames[i]);
                }

                // Add another keyframe and assign its values
                animations[currentAnimation].NumKeyFrames += 1;
                animations[currentAnimation].kFrames = new RBKeyFrame[animations[currentAnimation].NumKeyFrames];
                // i walks the new array and k walks the old frames. Slot currentKeyFrame + 1
                // receives the new pose and does not advance k. Example: frames A, B, C with
                // currentKeyFrame 0 become A, new, B, C. With currentKeyFrame -1 the pose goes
                // first, and with 2 it goes last.
                int k = 0;
                for (int i = 0; i < animations[currentAnimation].NumKeyFrames; i++)
                {
                    // currentKeyFrame is one field shared by every take. Before inserting, the
                    // caller has to keep it between -1 and this take's old frame count minus one,
                    // so that exactly one slot takes the new pose.
                    if (i != (currentKeyFrame + 1))
                    {
                        copyKeyFrames(ref animations[currentAnimation].kFrames[i], ref tempFrames[k]);
                        k++;
                    }
                    else
                    {
                        // The new frame gets its own arrays of NumBones entries, filled from the
                        // caller's values.
                        animations[currentAnimation].kFrames[i].RotationValues = new Vector3[NumBones];
                        animations[currentAnimation].kFrames[i].TranslationValues = new Vector3[NumBones];
                        for (int p = 0; p < NumBones; p++)
                        {
                            animations[currentAnimation].kFrames[i].RotationValues[p] = RotationValues[p];
                            animations[currentAnimation].kFrames[i].TranslationValues[p] = TranslationValues[p];
                        }
                    }
                }
            }
            else
            {
                // First frame of an empty take: a one-slot array is created and the pose is copied
                // into slot 0.
                animations[currentAnimation].NumKeyFrames = 1;
                currentKeyFrame = 0;
                animations[currentAnimation].kFrames = new RBKeyFrame[animations[currentAnimation].NumKeyFrames];
                animations[currentAnimation].kFrames[animations[currentAnimation].NumKeyFrames - 1].RotationValues = new Vector3[NumBones];
                animations[currentAnimation].kFrames[animations[currentAnimation].NumKeyFrames - 1].TranslationValues = new Vector3[NumBones];
                for (int n = 0; n < NumBones; n++)
                {
                    animations[currentAnimation].kFrames[animations[currentAnimation].NumKeyFrames - 1].RotationValues[n] = RotationValues[n];
                    animations[currentAnimation].kFrames[animations[currentAnimation].NumKeyFrames - 1].TranslationValues[n] = TranslationValues[n];
                }

            }
            // The selection always moves to the last frame, even after a mid-list insert. Example:
            // A, new, B, C leaves currentKeyFrame at 3, which is C, not 1. The attach methods then
            // use this index as their start frame.
            currentKeyFrame = (animations[currentAnimation].NumKeyFrames - 1);
        }

        /* copies a key frame, this is a support method used by copyAnimation and AddKeyFrame */
        private void copyKeyFrames(ref RBKeyFrame copyTo, ref RBKeyFrame copyFrom)
        {
            // Deep-copies one keyframe. New arrays of NumBones entries are allocated for the
            // target, so the target and source never share arrays, and the source must hold at
            // least NumBones values in each array. The parameters are ref, so the new arrays land
            // in the caller's array slot itself rather than in a copy of it.
            copyTo.RotationValues = new Vector3[NumBones];
            copyTo.TranslationValues = new Vector3[NumBones];
            for (int i = 0; i < NumBones; i++)
            {
                copyTo.RotationValues[i] = copyFrom.RotationValues[i];
                copyTo.TranslationValues[i] = copyFrom.TranslationValues[i];
            }
        }

        /* will remove keyframe, based at current animation and keyframe selected */
        public bool removeKeyFrame(int currentAnimation)
        {
            // Removes the selected keyframe, given by the shared currentKeyFrame, from the given
            // take and returns true. A take with no keyframes is left alone and false is returned.
            if (animations[currentAnimation].NumKeyFrames > 0)
            {
                // Takes a deep copy of all current frames before any are overwritten during
                // compaction.
                RBKeyFrame[] tempFrames = new RBKeyFrame[animations[currentAnimation].NumKeyFrames];
                int i, j;
                for (i = 0; i < animations[currentAnimation].NumKeyFrames; i++)
                {
                    copyKeyFrames(ref tempFrames[i], ref animations[currentAnimation].kFrames[i]);
                }
                animations[currentAnimation].NumKeyFrames -= 1;
                j = 0;

                // Compaction: j advances only past frames other than the selected one. Example: A,
                // B, C, D with currentKeyFrame 1 leave A, C, D in slots 0 to 2 and a count of 3.
                // The array is not reallocated. The count marks the valid frames, and save, the
                // copy routines and the insert code all read only up to the count.
                for (i = 0; i < (animations[currentAnimation].NumKeyFrames + 1); i++)
                {
                    if (currentKeyFrame != i)
                    {
                        // A whole frame value from the temporary copy is stored. Its arrays were
                        // newly allocated by copyKeyFrames, so they are not shared with any
                        // remaining frame.
                        animations[currentAnimation].kFrames[j] = tempFrames[i];
                        j++;
                    }
                }

                // Remove and emission frame attachments including these frames.
                // Particle handling.
                int numOfParticles = animations[currentAnimation].numParticles;
                // Particles whose start frame equals the removed index are moved to frame 0. Every
                // other start frame keeps its value unchanged.
                for (i = 0; i < numOfParticles; i++)
                {
                    if (animations[currentAnimation].ParticleStartEmissionFrame[i] == currentKeyFrame)
                    {
                        animations[currentAnimation].ParticleStartEmissionFrame[i] = 0;
                    }
                }

                // Projectile handling
                int numOfprojectiles = animations[currentAnimation].numProjectiles;
                // Projectile start frames follow the same rule as particles. Sound start frames
                // are left as they are.
                for (i = 0; i < numOfprojectiles; i++)
                {
                    if (animations[currentAnimation].ProjectileStartEmissionFrame[i] == currentKeyFrame)
                    {
                        animations[currentAnimation].ProjectileStartEmissionFrame[i] = 0;
                    }
                }

                // Keep the selection on a frame that still exists.
                if (currentKeyFrame >= animations[currentAnimation].NumKeyFrames)
                    currentKeyFrame = animations[currentAnimation].NumKeyFrames - 1;

                // By now the selection has been moved back onto the last frame if it was past the
                // end. Example: removing the last of three frames changes currentKeyFrame from 2
                // to 1. If the only frame is removed, the selection becomes -1.
                return true;
            }
            else
                return false;
        }

        /* will remove animation, based at current animation selected in editor */
        public bool removeAnimation(int currentAnimation)
        {
            // Removes the take at currentAnimation. All takes are deep-copied out and every one
            // except that index is copied back. At least one take always remains: with a single
            // take the method returns false and changes nothing.
            if (numAnimations > 1)
            {
                // The temporary buffer holds deep copies of all takes, so the list can be rebuilt
                // one slot smaller.
                RigidBodyAnimation[] tempAnimations = new RigidBodyAnimation[numAnimations];
                int i, j, k;
                for (i = 0; i < numAnimations; i++)
                {
                    tempAnimations[i].AnimName = animations[i].AnimName;
                    tempAnimations[i].NumKeyFrames = animations[i].NumKeyFrames;
                    tempAnimations[i].kFrames = new RBKeyFrame[tempAnimations[i].NumKeyFrames];
                    for (k = 0; k < tempAnimations[i].NumKeyFrames; k++)
                    {
                        copyKeyFrames(ref tempAnimations[i].kFrames[k], ref animations[i].kFrames[k]);
                    }

                    tempAnimations[i].BoneAnimationSpeed = new float[NumBones];
                    tempAnimations[i].BoneAnimationFlag = new ushort[NumBones];
                    for (k = 0; k < NumBones; k++)
                    {
                        tempAnimations[i].BoneAnimationSpeed[k] = animations[i].BoneAnimationSpeed[k];
                        tempAnimations[i].BoneAnimationFlag[k] = animations[i].BoneAnimationFlag[k];
                    }
                    tempAnimations[i].textureAnimationFlag = animations[i].textureAnimationFlag;


                    tempAnimations[i].numParticles = animations[i].numParticles;
                    tempAnimations[i].particleName = new string[tempAnimations[i].numParticles];
                    tempAnimations[i].ParticleBoneIndex = new int[tempAnimations[i].numParticles];
                    tempAnimations[i].ParticleStartEmissionFrame = new int[tempAnimations[i].numParticles];
                    for (k = 0; k < tempAnimations[i].numParticles; k++)
                    {
                        tempAnimations[i].particleName[k] = animations[i].particleName[k];
                        tempAnimations[i].ParticleBoneIndex[k] = animations[i].ParticleBoneIndex[k];
                        tempAnimations[i].ParticleStartEmissionFrame[k] = animations[i].ParticleStartEmissionFrame[k];
                    }

                    tempAnimations[i].numProjectiles = animations[i].numProjectiles;
                    tempAnimations[i].ProjectileName = new string[tempAnimations[i].numProjectiles];
                    tempAnimations[i].ProjectileBoneIndex = new int[tempAnimations[i].numProjectiles];
                    tempAnimations[i].ProjectileStartEmissionFrame = new int[tempAnimations[i].numProjectiles];
                    for (k = 0; k < tempAnimations[i].numProjectiles; k++)
                    {
                        tempAnimations[i].ProjectileName[k] = animations[i].ProjectileName[k];
                        tempAnimations[i].ProjectileBoneIndex[k] = animations[i].ProjectileBoneIndex[k];
                        tempAnimations[i].ProjectileStartEmissionFrame[k] = animations[i].ProjectileStartEmissionFrame[k];
                    }

                    tempAnimations[i].numSounds = animations[i].numSounds;
                    tempAnimations[i].soundNames = new string[tempAnimations[i].numSounds];
                    tempAnimations[i].soundStartFrame = new int[tempAnimations[i].numSounds];
                    for (k = 0; k < tempAnimations[i].numSounds; k++)
                    {
                        tempAnimations[i].soundNames[k] = animations[i].soundNames[k];
                        tempAnimations[i].soundStartFrame[k] = animations[i].soundStartFrame[k];
                    }

                    tempAnimations[i].HitPoints = animations[i].HitPoints;
                    tempAnimations[i].MovementSpeed = animations[i].MovementSpeed;
                    tempAnimations[i].Range = animations[i].Range;
                    tempAnimations[i].minRange = animations[i].minRange;
                    tempAnimations[i].RangeOffsetX = animations[i].RangeOffsetX;
                    tempAnimations[i].RangeOffsetY = animations[i].RangeOffsetY;
                    tempAnimations[i].LookAtBoneID = animations[i].LookAtBoneID;
                    tempAnimations[i].constraintMin = animations[i].constraintMin;
                    tempAnimations[i].constraintMax = animations[i].constraintMax;
                    tempAnimations[i].contraintRotYoffset = animations[i].contraintRotYoffset;
                }

                // The count is reduced first, and the array is reallocated to the new length
                // before the copy-back.
                numAnimations -= 1;
                animations = new RigidBodyAnimation[numAnimations];
                j = 0;
                // i runs over the old indices and j over the new ones, so takes after the removed
                // one shift down by one. Example: takes 0 to 3 with index 1 removed leave old
                // takes 0, 2 and 3 at new indices 0, 1 and 2. currentAnimation must be a valid
                // index in the old list.
                for (i = 0; i < (numAnimations + 1); i++)
                {
                    if (i != currentAnimation)
                    {
                        // Each kept take is rebuilt with new inner arrays, as in the other copy
                        // loops, so no arrays are shared with the temporary buffer.
                        animations[j].AnimName = tempAnimations[i].AnimName;
                        animations[j].NumKeyFrames = tempAnimations[i].NumKeyFrames;
                        animations[j].kFrames = new RBKeyFrame[animations[j].NumKeyFrames];
                        for (k = 0; k < tempAnimations[i].NumKeyFrames; k++)
                        {
                            copyKeyFrames(ref animations[j].kFrames[k], ref tempAnimations[i].kFrames[k]);
                        }
                        animations[j].BoneAnimationSpeed = new float[NumBones];
                        animations[j].BoneAnimationFlag = new ushort[NumBones];
                        for (k = 0; k < NumBones; k++)
                        {
                            animations[j].BoneAnimationSpeed[k] = tempAnimations[i].BoneAnimationSpeed[k];
                            animations[j].BoneAnimationFlag[k] = tempAnimations[i].BoneAnimationFlag[k];
                        }

                        animations[j].textureAnimationFlag = tempAnimations[i].textureAnimationFlag;


                        animations[j].numParticles = tempAnimations[i].numParticles;
                        animations[j].particleName = new string[tempAnimations[i].numParticles];
                        animations[j].ParticleBoneIndex = new int[tempAnimations[i].numParticles];
                        animations[j].ParticleStartEmissionFrame = new int[tempAnimations[i].numParticles];
                        for (k = 0; k < animations[j].numParticles; k++)
                        {
                            animations[j].particleName[k] = tempAnimations[i].particleName[k];
                            animations[j].ParticleBoneIndex[k] = tempAnimations[i].ParticleBoneIndex[k];
                            animations[j].ParticleStartEmissionFrame[k] = tempAnimations[i].ParticleStartEmissionFrame[k];
                        }

                        animations[j].numProjectiles = tempAnimations[i].numProjectiles;
                        animations[j].ProjectileName = new string[tempAnimations[i].numProjectiles];
                        animations[j].ProjectileBoneIndex = new int[tempAnimations[i].numProjectiles];
                        animations[j].ProjectileStartEmissionFrame = new int[tempAnimations[i].numProjectiles];
                        for (k = 0; k < animations[j].numProjectiles; k++)
                        {
                            animations[j].ProjectileName[k] = tempAnimations[i].ProjectileName[k];
                            animations[j].ProjectileBoneIndex[k] = tempAnimations[i].ProjectileBoneIndex[k];
                            animations[j].ProjectileStartEmissionFrame[k] = tempAnimations[i].ProjectileStartEmissionFrame[k];
                        }

                        animations[j].numSounds = tempAnimations[i].numSounds;
                        animations[j].soundNames = new string[tempAnimations[i].numSounds];
                        animations[j].soundStartFrame = new int[tempAnimations[i].numSounds];
                        for (k = 0; k < animations[j].numSounds; k++)
                        {
                            animations[j].soundNames[k] = tempAnimations[i].soundNames[k];
                            animations[j].soundStartFrame[k] = tempAnimations[i].soundStartFrame[k];
                        }

                        animations[j].HitPoints = tempAnimations[i].HitPoints;
                        animations[j].MovementSpeed = tempAnimations[i].MovementSpeed;
                        animations[j].Range = tempAnimations[i].Range;
                        animations[j].minRange = tempAnimations[i].minRange;
                        animations[j].RangeOffsetX = tempAnimations[i].RangeOffsetX;
                        animations[j].RangeOffsetY = tempAnimations[i].RangeOffsetY;
                        animations[j].LookAtBoneID = tempAnimations[i].LookAtBoneID;
                        animations[j].constraintMin = tempAnimations[i].constraintMin;
                        animations[j].constraintMax = tempAnimations[i].constraintMax;
                        animations[j].contraintRotYoffset = tempAnimations[i].contraintRotYoffset;

                        j++;
                    }
                }
                currentAnimation = 0;

                // After a true result, any take index held by the caller that was above the
                // removed one now refers to the following take.
                return true;
            }

            return false;
        }

        /* scale the translations for specified animation (this is done when a user changes the scale in the editor)*/
        public void scaleTranslations(float scaleValue, int currentAnimation)
        {
            // Multiplies every bone translation of every keyframe in the given take by scaleValue,
            // then scales the translation of every initial bone transform. Example: scale 2 turns
            // (1, 0.5, 0) into (2, 1, 0). Rotations are not changed. The initial transforms are
            // shared by all takes, so scaling two takes applies the factor to them twice.
            int i, j;
            for (i = 0; i < animations[currentAnimation].NumKeyFrames; i++)
            {
                for (j = 0; j < NumBones; j++)
                {
                    // Components are scaled in place on the stored array element, so the change is
                    // made directly on the keyframe.
                    animations[currentAnimation].kFrames[i].TranslationValues[j].X *= scaleValue;
                    animations[currentAnimation].kFrames[i].TranslationValues[j].Y *= scaleValue;
                    animations[currentAnimation].kFrames[i].TranslationValues[j].Z *= scaleValue;
                }
            }

            // Matrix.Translation reads and writes elements M41 to M43. Because the array element
            // is a variable, the compound assignment writes the scaled translation back into it,
            // and the scale and rotation part of the matrix is left untouched.
            for (i = 0; i < NumBones; i++)
            {
                initBoneTransforms[i].Translation *= scaleValue;
            }
        }

        // change the bone blend flag from blend no blend
        public void changeBoneAnimType(int BoneID, ushort type, int currentAnimation)
        {
            // No range checks: BoneID must be below NumBones and currentAnimation a valid take
            // index, or the access throws IndexOutOfRangeException. The same holds for the
            // accessors that follow.
            animations[currentAnimation].BoneAnimationFlag[BoneID] = type;
        }

        // change the name of an animation
        public void changeAnimName(string newName, int currentAnimation)
        {
            // The name is stored exactly as given. LoadAnimations lower-cases names when reading,
            // so a name with capitals comes back in lower case after a save and load.
            animations[currentAnimation].AnimName = newName;
        }

        // modify bone link speed of a bone
        public void changeAnimSpeed(int BoneID, float amount, int currentAnimation)
        {
            // Speed is per bone and per take, not per keyframe. save writes it inside every
            // keyframe block of the take.
            animations[currentAnimation].BoneAnimationSpeed[BoneID] = amount;
        }

        // value from array index
        public void setParticleStartEmissionFrame(int ArrayIndex, int startFrame, int currentAnimation)
        {
            // ArrayIndex is a position in the take's particle list, not a name or bone. startFrame
            // is stored unchecked, so nothing here makes it a valid keyframe index.
            animations[currentAnimation].ParticleStartEmissionFrame[ArrayIndex] = startFrame;
        }

        // value from array index
        public int getParticleStartEmissionFrame(int ArrayIndex, int currentAnimation)
        {
            return animations[currentAnimation].ParticleStartEmissionFrame[ArrayIndex];
        }

        // Retrieve the translation values for a keyframe of a specific animation
        public Vector3[] getKeyFrameTranslationValues(int currentAnimation)
        {
            // Reads the frame at the shared currentKeyFrame and returns the stored array itself
            // rather than a copy, so writing into the result changes the keyframe directly.
            return animations[currentAnimation].kFrames[currentKeyFrame].TranslationValues;
        }

        // Retrieve the Rotation values for a keyframe of a specific animation
        public Vector3[] getKeyFrameRotationValues(int currentAnimation)
        {
            // Same as the translation getter: indexed by the shared selection, and the array
            // returned is the stored array itself.
            return animations[currentAnimation].kFrames[currentKeyFrame].RotationValues;
        }

        public RigidBodyAnimation getAnimation(int currentAnimation)
        {
            // Returns the take's record. The arrays inside it are the same arrays this class
            // keeps, so changing their elements changes the stored take.
            return animations[currentAnimation];
        }

        // Retrieve the name of an animation held in the animations list.
        public string getAnimationNames(int Index)
        {
            return animations[Index].AnimName;
        }

        // Retrieve the Bone blend method of an animation bone held in the animations list.
        public ushort getBoneBlendMode(int BoneIndex, int currentAnimation)
        {
            // Returns the flag stored for the bone, 0 unless changeBoneAnimType or a load set
            // another value.
            return animations[currentAnimation].BoneAnimationFlag[BoneIndex];
        }

        /* getter method to return number of key frames an animation has */
        public int getNumberKeyFrames(int Index)
        {
            // Returns the stored count, which is how many entries of kFrames are valid. After
            // removeKeyFrame the array can be longer than this count.
            return animations[Index].NumKeyFrames;
        }
        /* getter method to return number of animations listed */
        public int getNumberAnimations()
        {
            // Counts array slots instead of reading numAnimations. The two agree because every
            // method that changes numAnimations also reallocates the array to that length, but
            // only as long as the public field is not written from outside.
            return animations.Length;
        }

        // Retrieve the Bone link speed of an animation bone held in the animations list.
        public float getBoneAnimSpeed(int BoneIndex, int currentAnimation)
        {
            return animations[currentAnimation].BoneAnimationSpeed[BoneIndex];
        }

        // This method retrieves the Bone attach translations.
        public Vector3 getAttachTranslation(int BoneIndex)
        {
            // Vector3 is a struct, so this returns a copy. Use setAttachTranslation to change the
            // stored value.
            return boneAttachTranslation[BoneIndex];
        }

        // This method sets the Bone attach translation for each axis in the Vector3
        public void setAttachTranslation(int BoneIndex, int axisSelector, float value)
        {
            // axisSelector 0, 1 and 2 choose X, Y and Z. Any other value leaves the vector
            // unchanged and raises no error. Example: (2, 1, 0.5f) sets bone 2's Y to 0.5.
            if (axisSelector == 0)// x
                boneAttachTranslation[BoneIndex].X = value;
            else if (axisSelector == 1)// y
                boneAttachTranslation[BoneIndex].Y = value;
            else if (axisSelector == 2)// z
                boneAttachTranslation[BoneIndex].Z = value;
        }

        // Set the bone attach Rotation for a certain axis in the Vector3
        public void setAttachRotation(int BoneIndex, int axisSelector, float value)
        {
            // Same axis choice as setAttachTranslation, applied to the rotation vector.
            if (axisSelector == 0)// x
                boneAttachRotation[BoneIndex].X = value;
            else if (axisSelector == 1)// y
                boneAttachRotation[BoneIndex].Y = value;
            else if (axisSelector == 2)// z
                boneAttachRotation[BoneIndex].Z = value;
        }

        // This method retrieves the Bone attach Rotation.
        public Vector3 getAttachRotation(int BoneIndex)
        {
            // Returns a copy of the stored rotation vector.
            return boneAttachRotation[BoneIndex];
        }

        // Set the texture animation flag based on the input of the user.
        public void setTextureAnimation(bool value, int currentAnimation)
        {
            animations[currentAnimation].textureAnimationFlag = value;
        }

        // toggle for texture animation
        public void toggleTextureAnimation(int animIndex)
        {
            // Flips the stored flag in place, so two calls restore the original value.
            animations[animIndex].textureAnimationFlag = !animations[animIndex].textureAnimationFlag;
        }

        // Get the texture animation flag
        public bool getTextureAnimation(int animIndex)
        {
            return animations[animIndex].textureAnimationFlag;
        }

        // This method attaches a particle to a key frame in a animation
        public void attachParticle(string particleName, int boneID, int currentAnimation)
        {

            // Phase 1: gather data to temporary buffers
            string[] tempNames = new string[animations[currentAnimation].numParticles];
            // Appends a particle to the take's three parallel particle arrays. Each array is
            // copied aside and reallocated one larger. The new entry goes last, with the given
            // name and bone, and it starts at the current keyframe.
            int[] tempBoneID = new int[animations[currentAnimation].numParticles];
            int[] tempKeyFrameIndex = new int[animations[currentAnimation].numParticles];

            // Old entries are kept in order, so the existing particle indices used by the getters
            // and DetachParticle do not change.
            for (int i = 0; i < animations[currentAnimation].numParticles; i++)
            {
                tempNames[i] = animations[currentAnimation].particleName[i];
                tempBoneID[i] = animations[currentAnimation].ParticleBoneIndex[i];
                tempKeyFrameIndex[i] = animations[currentAnimation].ParticleStartEmissionFrame[i];
            }

            //2 create memory space for one more animation and add the key frame
            animations[currentAnimation].numParticles++;
            animations[currentAnimation].particleName = new string[animations[currentAnimation].numParticles];
            animations[currentAnimation].ParticleBoneIndex = new int[animations[currentAnimation].numParticles];
            animations[currentAnimation].ParticleStartEmissionFrame = new int[animations[currentAnimation].numParticles];

            for (int i = 0; i < (animations[currentAnimation].numParticles - 1); i++)
            {
                animations[currentAnimation].particleName[i] = tempNames[i];
                animations[currentAnimation].ParticleBoneIndex[i] = tempBoneID[i];
                animations[currentAnimation].ParticleStartEmissionFrame[i] = tempKeyFrameIndex[i];
            }

            // The start frame is the shared currentKeyFrame. Example: with two particles and
            // currentKeyFrame 4, the new particle is index 2 with start frame 4. With no keyframe
            // selected, -1 is stored.
            animations[currentAnimation].ParticleBoneIndex[animations[currentAnimation].numParticles - 1] = boneID;
            animations[currentAnimation].particleName[animations[currentAnimation].numParticles - 1] = particleName;
            animations[currentAnimation].ParticleStartEmissionFrame[animations[currentAnimation].numParticles - 1] = currentKeyFrame;
        }

        // Detach all the particle effects from the animation.
        public void DetachAllParticles(int currentAnimation)
        {
            // Only the count, the names and the bone indices are cleared. The start-frame array
            // keeps its old contents, but every reader stops at numParticles, and the next
            // attachParticle replaces that array.
            animations[currentAnimation].numParticles = 0;
            animations[currentAnimation].particleName = null;
            animations[currentAnimation].ParticleBoneIndex = null;
        }

        // This method detaches a certain particle from a animation.
        public void DetachParticle(int ArrayIndex, int currentAnimation)
        {
            // Removes the particle at ArrayIndex and shifts later ones down. Example: P0, P1, P2
            // with ArrayIndex 1 become P0, P2, so every index above 1 drops by one. With no
            // particles nothing happens.
            int N = animations[currentAnimation].numParticles;
            if (N > 0)
            {
                string[] tempParticles = new string[N];
                int[] tempBoneIndex = new int[N];
                int[] tempKeyFrameIndex = new int[N];
                for (int i = 0; i < animations[currentAnimation].numParticles; i++)
                {
                    tempParticles[i] = animations[currentAnimation].particleName[i];
                    tempBoneIndex[i] = animations[currentAnimation].ParticleBoneIndex[i];
                    tempKeyFrameIndex[i] = animations[currentAnimation].ParticleStartEmissionFrame[i];
                }
                animations[currentAnimation].numParticles -= 1;
                animations[currentAnimation].particleName = new string[animations[currentAnimation].numParticles];
                animations[currentAnimation].ParticleBoneIndex = new int[animations[currentAnimation].numParticles];
                animations[currentAnimation].ParticleStartEmissionFrame = new int[animations[currentAnimation].numParticles];
                int j = 0;
                for (int i = 0; i < N; i++)
                {
                    // ArrayIndex must lie in 0 to N - 1. Any other value skips no entry, and the
                    // writes go past the shortened arrays and throw IndexOutOfRangeException.
                    if (i != ArrayIndex)
                    {
                        animations[currentAnimation].particleName[j] = tempParticles[i];
                        animations[currentAnimation].ParticleBoneIndex[j] = tempBoneIndex[i];
                        animations[currentAnimation].ParticleStartEmissionFrame[j] = tempKeyFrameIndex[i];
                        j++;
                    }
                }
            }
        }

        // Obtain the number of particle effects.
        public int getNumberParticles(int currentAnimation)
        {
            return animations[currentAnimation].numParticles;

        }

        // Obtain particle effect names.
        public string getParticleName(int arrayIndex, int currentAnimation)
        {
            // Returns the text "NULL" instead of a null reference when the take has no particles.
            // When particles exist, arrayIndex must still be in range.
            if (animations[currentAnimation].numParticles != 0)
                return animations[currentAnimation].particleName[arrayIndex];
            else
                return "NULL";
        }

        // Get particle boneattach ID.
        public int getParticleBoneattachID(int arrayIndex, int currentAnimation)
        {
            // Returns -1 when the take has no particles, otherwise the bone stored for that entry.
            if (animations[currentAnimation].numParticles != 0)
                return animations[currentAnimation].ParticleBoneIndex[arrayIndex];
            else
                return -1;
        }

        // Attach projectile effect to model
        public void attachProjectile(string projectileName, int boneID, int currentAnimation)
        {
            // Same append scheme as attachParticle, using the projectile arrays: copy aside, grow
            // by one, add the new entry last.
            int num = animations[currentAnimation].numProjectiles;

            // store in buffer
            string[] tempNames = new string[num];
            int[] tempBoneID = new int[num];
            int[] tempKeyFrameIndex = new int[num];

            for (int i = 0; i < num; i++)
            {
                tempNames[i] = animations[currentAnimation].ProjectileName[i];
                tempBoneID[i] = animations[currentAnimation].ProjectileBoneIndex[i];
                tempKeyFrameIndex[i] = animations[currentAnimation].ProjectileStartEmissionFrame[i];
            }

            //2 create memory space for one more animation and add the key frame
            animations[currentAnimation].numProjectiles++;
            // num now holds the new count, so num - 1 is both the copy bound and the index of the
            // new entry.
            num = animations[currentAnimation].numProjectiles;
            animations[currentAnimation].ProjectileName = new string[num];
            animations[currentAnimation].ProjectileBoneIndex = new int[num];
            animations[currentAnimation].ProjectileStartEmissionFrame = new int[num];

            for (int i = 0; i < num - 1; i++)
            {
                animations[currentAnimation].ProjectileName[i] = tempNames[i];
                animations[currentAnimation].ProjectileBoneIndex[i] = tempBoneID[i];
                animations[currentAnimation].ProjectileStartEmissionFrame[i] = tempKeyFrameIndex[i];
            }

            animations[currentAnimation].ProjectileBoneIndex[num - 1] = boneID;
            animations[currentAnimation].ProjectileName[num - 1] = projectileName;
            // The start frame is the shared currentKeyFrame, as for particles.
            animations[currentAnimation].ProjectileStartEmissionFrame[num - 1] = currentKeyFrame;
        }

        // Detach a certain projectile from a animation.
        public void DetachProjectile(int ArrayIndex, int currentAnimation)
        {
            // Removes one projectile and shifts later ones down, as DetachParticle does. With no
            // projectiles nothing happens.
            int N = animations[currentAnimation].numProjectiles;
            if (N > 0)
            {
                string[] tempNames = new string[N];
                int[] tempBoneID = new int[N];
                int[] tempKeyFrameIndex = new int[N];
                for (int i = 0; i < animations[currentAnimation].numProjectiles; i++)
                {
                    tempNames[i] = animations[currentAnimation].ProjectileName[i];
                    tempBoneID[i] = animations[currentAnimation].ProjectileBoneIndex[i];
                    tempKeyFrameIndex[i] = animations[currentAnimation].ProjectileStartEmissionFrame[i];
                }
                animations[currentAnimation].numProjectiles -= 1;
                animations[currentAnimation].ProjectileName = new string[animations[currentAnimation].numProjectiles];
                animations[currentAnimation].ProjectileBoneIndex = new int[animations[currentAnimation].numProjectiles];
                animations[currentAnimation].ProjectileStartEmissionFrame = new int[animations[currentAnimation].numProjectiles];
                int j = 0;
                // The loop bound is the new count plus one, which equals N, the old count, so
                // every old entry is visited once.
                for (int i = 0; i < animations[currentAnimation].numProjectiles + 1; i++)
                {
                    if (i != ArrayIndex)
                    {
                        animations[currentAnimation].ProjectileName[j] = tempNames[i];
                        animations[currentAnimation].ProjectileBoneIndex[j] = tempBoneID[i];
                        animations[currentAnimation].ProjectileStartEmissionFrame[j] = tempKeyFrameIndex[i];
                        j++;
                    }
                }
            }
        }

        // This method removes an attached sound from the animation using the
        // animation item array index. This method checks if the number of 
        // sounds > 0.
        public void detachSound(int ArrayIndex, int currentAnimation)
        {
            // Example: sounds S0, S1, S2 with ArrayIndex 0 leave S1, S2, each keeping its own
            // start frame.
            int num = animations[currentAnimation].numSounds;
            if (num > 0)
            {
                // store in buffer
                string[] tempNames = new string[num];
                int[] tempkeyframe = new int[num];

                for (int i = 0; i < num; i++)
                {
                    tempNames[i] = animations[currentAnimation].soundNames[i];
                    tempkeyframe[i] = animations[currentAnimation].soundStartFrame[i];
                }
                animations[currentAnimation].numSounds -= 1;

                animations[currentAnimation].soundNames = new string[animations[currentAnimation].numSounds];
                animations[currentAnimation].soundStartFrame = new int[animations[currentAnimation].numSounds];

                // sound_num counts the kept entries. It must end equal to the new count, so
                // ArrayIndex has to be in 0 to num - 1.
                int sound_num = 0;

                for (int i = 0; i < num; i++)
                {
                    if (i != ArrayIndex)
                    {
                        animations[currentAnimation].soundNames[sound_num] = tempNames[i];
                        animations[currentAnimation].soundStartFrame[sound_num] = tempkeyframe[i];
                        sound_num++;
                    }
                }
            }
        }

        // Get projectile effect name
        public string getProjectileName(int arrayIndex, int currentAnimation)
        {
            // Returns "NULL" when the take has no projectiles, like getParticleName.
            if (animations[currentAnimation].numProjectiles != 0)
                return animations[currentAnimation].ProjectileName[arrayIndex];
            else
                return "NULL";
        }

        // Get number of attached projectiles.
        public int getNumberProjectiles(int currentAnimation)
        {
            return animations[currentAnimation].numProjectiles;
        }

        // Get the bone ID based on attached projectile name.
        public int getProjectileBoneattachID(int arrayIndex, int currentAnimation)
        {
            // Returns -1 when the take has no projectiles.
            if (animations[currentAnimation].numProjectiles != 0)
                return animations[currentAnimation].ProjectileBoneIndex[arrayIndex];
            else
                return -1;
        }

        // This method gets the projectile start emission frame from a list
        // of attached projectile. 
        public int getProjectileStartEmissionFrame(int arrayIndex, int currentAnimation)
        {
            // No empty check here, unlike the name and bone getters, so a take with no projectiles
            // throws for any index.
            return animations[currentAnimation].ProjectileStartEmissionFrame[arrayIndex];
        }

        // This method set the projectile start emission frame.
        public void setProjectileStartEmissionFrame(int ArrayIndex, int startFrame, int currentAnimation)
        {
            animations[currentAnimation].ProjectileStartEmissionFrame[ArrayIndex] = startFrame;
        }

        // Attach a sound to an animation.
        public void attachSound(string soundName, int currentAnimation)
        {
            // Appends a sound using the same copy, grow and append scheme as the other attach
            // methods. A sound entry is only a name and a start frame; no bone is involved.
            int num = animations[currentAnimation].numSounds;

            // store in buffer
            string[] tempNames = new string[num];
            int[] tempKeyFrames = new int[num];

            for (int i = 0; i < num; i++)
            {
                tempNames[i] = animations[currentAnimation].soundNames[i];
                tempKeyFrames[i] = animations[currentAnimation].soundStartFrame[i];
            }

            //2 create memory space for one more animation and add the key frame
            animations[currentAnimation].numSounds++;

            num = animations[currentAnimation].numSounds;
            animations[currentAnimation].soundNames = new string[num];
            animations[currentAnimation].soundStartFrame = new int[num];

            for (int i = 0; i < num - 1; i++)
            {
                animations[currentAnimation].soundNames[i] = tempNames[i];
                animations[currentAnimation].soundStartFrame[i] = tempKeyFrames[i];
            }

            animations[currentAnimation].soundNames[num - 1] = soundName;
            // The sound starts at the shared currentKeyFrame, or at -1 if no keyframe is selected.
            animations[currentAnimation].soundStartFrame[num - 1] = currentKeyFrame;
        }

        // Get number of attached sounds to a animation from the animations list.
        public int getNumberAttachedSounds(int currentAnimation)
        {
            // -1 is accepted as meaning no take is selected and gives 0. Any other out-of-range
            // index is not checked.
            if (currentAnimation != -1)
            {
                return animations[currentAnimation].numSounds;
            }
            else
            {
                return 0;
            }

        }

        // This method gets the sound name for a certain sound element in the array.
        public string getSoundName(int ArrayIndex, int currentAnimation)
        {
            // Returns a null reference when there are no sounds. The particle and projectile name
            // getters return the text "NULL" instead, so callers have to check the two cases
            // differently.
            if (animations[currentAnimation].numSounds != 0)
            {
                return animations[currentAnimation].soundNames[ArrayIndex];
            }
            else
            {
                return null;
            }
        }

        // This method gets the sound start frame for a certain sound element in the array.
        public int getSoundStartFrame(int ArrayIndex, int currentAnimation)
        {
            // Returns -1 when the take has no sounds.
            if (animations[currentAnimation].numSounds != 0)
            {
                return animations[currentAnimation].soundStartFrame[ArrayIndex];
            }
            else
            {
                return -1;
            }
        }

        // This method sets the sound start frame for a certain sound element in the array.
        public void setSoundStartFrame(int ArrayIndex, int startFrame, int currentAnimation)
        {
            // The start frame is stored unchecked, like the particle and projectile setters.
            animations[currentAnimation].soundStartFrame[ArrayIndex] = startFrame;
        }

        /// <summary>
        /// Per-take getter with no range checks. A new take has Range 10 and minRange 2, from
        /// AddAnimation.
        /// </summary>
        public float getRange(int index)
        {
            return animations[index].Range;
        }

        public float getMinRange(int index)
        {
            return animations[index].minRange;
        }

        public float getRangeOffestX(int index)
        {
            return animations[index].RangeOffsetX;
        }

        public float getRangeOffestY(int index)
        {
            return animations[index].RangeOffsetY;
        }

        /// <summary>
        /// -1 is the value every new take starts with, meaning no look-at bone.
        /// </summary>
        public int getLookatBoneID(int AnimIndex)
        {
            return animations[AnimIndex].LookAtBoneID;
        }

        public float getLookAtConstaintMin(int AnimIndex)
        {
            return animations[AnimIndex].constraintMin;
        }

        public float getLookAtConstaintMax(int AnimIndex)
        {
            return animations[AnimIndex].constraintMax;
        }

        public float getLookAtConstraintRotYoffest(int AnimIndex)
        {
            return animations[AnimIndex].contraintRotYoffset;
        }

        /// <summary>
        /// Builds a new array with one Range per take in list order, so entry i belongs to take i.
        /// With zero takes the result is empty.
        /// </summary>
        public float[] getAllRange()
        {
            float[] ranges = new float[numAnimations];
            for (int i = 0; i < numAnimations; i++)
            {
                ranges[i] = animations[i].Range;
            }

            return ranges;
        }

        /// <summary>
        /// Same layout as getAllRange, for minRange.
        /// </summary>
        public float[] getAllMinRange()
        {
            float[] ranges = new float[numAnimations];
            for (int i = 0; i < numAnimations; i++)
            {
                ranges[i] = animations[i].minRange;
            }

            return ranges;
        }

        /// <summary>
        /// Packs each take's X and Y offsets into a Vector2. Example: offsets 1.5 and -2 give (1.5,
        /// -2).
        /// </summary>
        public Vector2[] getAllRangeOffset()
        {
            Vector2[] ranges = new Vector2[numAnimations];
            for (int i = 0; i < numAnimations; i++)
            {
                ranges[i] = new Vector2(animations[i].RangeOffsetX, animations[i].RangeOffsetY);
            }

            return ranges;
        }


        /// <summary>
        /// Stored without checks. Nothing here keeps minRange at or below Range.
        /// </summary>
        public void setRange(float range, int currentAnimation)
        {
            animations[currentAnimation].Range = range;
        }


        public void setMinRange(float range, int currentAnimation)
        {
            animations[currentAnimation].minRange = range;
        }



        public void setRangeOffsetX(float offsetX, int currentAnimation)
        {
            animations[currentAnimation].RangeOffsetX = offsetX;
        }


        public void setRangeOffsetY(float offsetY, int currentAnimation)
        {
            animations[currentAnimation].RangeOffsetY = offsetY;
        }


        /// <summary>
        /// The bone ID is not checked against NumBones. Storing -1 restores the value of a new
        /// take.
        /// </summary>
        public void setLookAtBone(int BoneID, int AnimIndex)
        {
            animations[AnimIndex].LookAtBoneID = BoneID;
        }


        /// <summary>
        /// Stored unchecked. Nothing here keeps the minimum at or below the maximum.
        /// </summary>
        public void setLookAtConstraintMin(float ConstrMin, int AnimIndex)
        {
            animations[AnimIndex].constraintMin = ConstrMin;
        }


        public void setLookAtConstraintMax(float ConstrMax, int AnimIndex)
        {
            animations[AnimIndex].constraintMax = ConstrMax;
        }


        public void setLookatConstraintRotYOffset(float ConstrOffset, int AnimIndex)
        {
            animations[AnimIndex].contraintRotYoffset = ConstrOffset;
        }


        public float getMovementSpeed(int index)
        {
            return animations[index].MovementSpeed;
        }


        /// <summary>
        /// Stored per take. A new take starts at 0.
        /// </summary>
        public void setMovementSpeed(float moveSpeed, int currentAnimation)
        {
            animations[currentAnimation].MovementSpeed = moveSpeed;
        }


        public float getHitPoints(int index)
        {
            return animations[index].HitPoints;
        }


        /// <summary>
        /// Stored per take as a float. save writes it in invariant culture and LoadAnimations
        /// parses it back the same way.
        /// </summary>
        public void setHitPoints(float hitpoints, int currentAnimation)
        {
            animations[currentAnimation].HitPoints = hitpoints;
        }

        // This method retrieves the initial bone transform, as set in the constructor or loaded from file
        public Matrix getInitialBoneTransform(int boneID)
        {
            // Returns a copy of the bone's matrix. After a load it is rebuilt from the scale,
            // rotation and translation that save wrote, so it matches the original only up to
            // float rounding and to what Decompose can express.
            return initBoneTransforms[boneID];
        }

        // This method saves the hierarchy animation data to a specified filename
        public void save(string FilePath)
        {

            //create text file to save to
            FileInfo save = new FileInfo(FilePath);
            // Writes a line-based text format that LoadAnimations reads back in exactly the same
            // order. First comes the take count, then each take's header and keyframe blocks, then
            // a trailer per bone with the attach vectors and initial transform. Any change here
            // needs the matching change in LoadAnimations.
            StreamWriter savefile = save.CreateText();

            //write the number of animations to the file 
            savefile.WriteLine(numAnimations);

            // With zero takes only the count line and the per-bone trailer are written.
            if (numAnimations != 0)
            {
                // Write out each animation.
                for (int T = 0; T < numAnimations; T++)
                {
                    //write the animation name and frame number to the file
                    savefile.WriteLine(animations[T].AnimName);
                    savefile.WriteLine(animations[T].NumKeyFrames);

                    // bool.ToString writes "True" or "False", and LoadAnimations passes that line
                    // to TextParser.getBoolFromString.
                    savefile.WriteLine(animations[T].textureAnimationFlag);

                    // Each count comes before its entries, so the reader knows how many lines
                    // follow. Each particle takes three lines: name, bone and start frame.
                    savefile.WriteLine(animations[T].numParticles);
                    for (int p = 0; p < animations[T].numParticles; p++)
                    {
                        savefile.WriteLine(animations[T].particleName[p]);
                        savefile.WriteLine(animations[T].ParticleBoneIndex[p]);
                        savefile.WriteLine(animations[T].ParticleStartEmissionFrame[p]);
                    }

                    // Each projectile also takes three lines: name, bone and start frame.
                    savefile.WriteLine(animations[T].numProjectiles);
                    for (int p = 0; p < animations[T].numProjectiles; p++)
                    {
                        savefile.WriteLine(animations[T].ProjectileName[p]);
                        savefile.WriteLine(animations[T].ProjectileBoneIndex[p]);
                        savefile.WriteLine(animations[T].ProjectileStartEmissionFrame[p]);
                    }

                    // Each sound takes two lines: name and start frame.
                    savefile.WriteLine(animations[T].numSounds);
                    for (int p = 0; p < animations[T].numSounds; p++)
                    {
                        savefile.WriteLine(animations[T].soundNames[p]);
                        savefile.WriteLine(animations[T].soundStartFrame[p]);
                    }

                    // Floats are written in the invariant culture, so the decimal separator is
                    // always a dot, matching the invariant parse in LoadAnimations whatever the
                    // machine's locale.
                    savefile.WriteLine(animations[T].HitPoints.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    savefile.WriteLine(animations[T].minRange.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    savefile.WriteLine(animations[T].Range.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    savefile.WriteLine(animations[T].RangeOffsetX.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    savefile.WriteLine(animations[T].RangeOffsetY.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    savefile.WriteLine(animations[T].MovementSpeed.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    // This is where we store the look at bone flag and bones to constrain to
                    savefile.WriteLine(animations[T].LookAtBoneID);
                    // The look-at bone ID is written as an int. Its three constraint values follow
                    // as invariant-culture floats.
                    savefile.WriteLine(animations[T].constraintMin.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    savefile.WriteLine(animations[T].constraintMax.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    savefile.WriteLine(animations[T].contraintRotYoffset.ToString(System.Globalization.CultureInfo.InvariantCulture));


                    //copy all rotation and translation values for the current animation frames to the textfile arranged by bone (so first bone first keyframe, 
                    //next bone first keyframe, next bone first keyframe etc. i.e. the bones have to be stored together, not the keyframes)
                    for (int Q = 0; Q < animations[T].NumKeyFrames; Q++)
                    {
                        // The outer loop runs over keyframes and the inner over bones, so all
                        // bones of frame 0 come first. Each bone block is ten lines: name,
                        // rotation X Y Z, translation X Y Z, speed, flag and a blank line.
                        // Example: 2 frames and 3 bones give 60 lines for the take.
                        for (int P = 0; P < NumBones; P++)
                        {
                            //write the bone name
                            savefile.WriteLine(boneNames[P]);

                            //write the  bone rotation on X axis, Y axis and Z axis
                            savefile.WriteLine(animations[T].kFrames[Q].RotationValues[P].X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            savefile.WriteLine(animations[T].kFrames[Q].RotationValues[P].Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            savefile.WriteLine(animations[T].kFrames[Q].RotationValues[P].Z.ToString(System.Globalization.CultureInfo.InvariantCulture));

                            //write the  bone translation (position) on X, Y and Z axis
                            savefile.WriteLine(animations[T].kFrames[Q].TranslationValues[P].X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            savefile.WriteLine(animations[T].kFrames[Q].TranslationValues[P].Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            savefile.WriteLine(animations[T].kFrames[Q].TranslationValues[P].Z.ToString(System.Globalization.CultureInfo.InvariantCulture));

                            // Speed and flag belong to the take, not to the frame, yet they are
                            // repeated in every frame's block. On load, each frame's copy
                            // overwrites the previous one.
                            savefile.WriteLine(animations[T].BoneAnimationSpeed[P].ToString(System.Globalization.CultureInfo.InvariantCulture));
                            savefile.WriteLine(animations[T].BoneAnimationFlag[P]);

                            // Blank separator line. LoadAnimations reads it and discards it.
                            savefile.WriteLine("");
                        }
                    }
                }
            }

            // Always write out the initial transforms.
            // Do not add any lines after the save, so that we may load in animations using above method.
            for (int i = 0; i < NumBones; i++)
            {
                // Write out the attach Rotation and translation
                savefile.WriteLine(boneAttachTranslation[i].X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                // The trailer per bone is sixteen lines: attach translation X Y Z, attach rotation
                // X Y Z, then scale, rotation and translation of the initial transform.
                savefile.WriteLine(boneAttachTranslation[i].Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(boneAttachTranslation[i].Z.ToString(System.Globalization.CultureInfo.InvariantCulture));

                savefile.WriteLine(boneAttachRotation[i].X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(boneAttachRotation[i].Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(boneAttachRotation[i].Z.ToString(System.Globalization.CultureInfo.InvariantCulture));

                Vector3 scalingBones;
                Quaternion initialRot;
                Vector3 initialTrans;

                // Decompose splits the matrix into a scale, a quaternion and a translation. The
                // quaternion's W is written last, so the reader rebuilds it from X, Y, Z, W in
                // that order.
                initBoneTransforms[i].Decompose(out scalingBones, out initialRot, out initialTrans);
                savefile.WriteLine(scalingBones.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(scalingBones.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(scalingBones.Z.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(initialRot.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(initialRot.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(initialRot.Z.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(initialRot.W.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(initialTrans.X.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(initialTrans.Y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                savefile.WriteLine(initialTrans.Z.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            // Close flushes the buffered text to the file and releases it.
            savefile.Close();
        }


        // This method is used to load an animation file into the animations data structure
        public void LoadAnimations(string FilePath)
        {
            //open the file stream for reading
            StreamReader loadedAnim = new StreamReader(FilePath);

            //check what the number of animations is from the file
            numAnimations = int.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);

            //Set the animations to be the size of the number of animations in the file
            animations = new RigidBodyAnimation[numAnimations];

            // Reads strictly line by line, and every ReadLine must match a WriteLine in save. A
            // missing or malformed line makes int.Parse or float.Parse throw, leaving this object
            // partly filled. Per-bone blocks are read NumBones at a time, so the bone count must
            // match the saving model.
            for (int T = 0; T < numAnimations; T++)
            {
                // Names are lower-cased on load, so "Take 001:" comes back as "take 001:".
                // checkIFNameExists compares case-sensitively.
                animations[T].AnimName = loadedAnim.ReadLine().ToLower();

                animations[T].NumKeyFrames = int.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);

                // Keyframe slots are created now, and their arrays are filled in the keyframe loop
                // further down.
                animations[T].kFrames = new RBKeyFrame[animations[T].NumKeyFrames];

                string textureMappingData = loadedAnim.ReadLine();
                // The flag line is converted by TextParser.getBoolFromString, the counterpart of
                // the bool text written by save.
                animations[T].textureAnimationFlag = TextParser.getBoolFromString(textureMappingData);

                // Each attachment list is read count first, then its entries, mirroring save.
                animations[T].numParticles = int.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                animations[T].particleName = new string[animations[T].numParticles];
                animations[T].ParticleBoneIndex = new int[animations[T].numParticles];
                animations[T].ParticleStartEmissionFrame = new int[animations[T].numParticles];
                for (int P = 0; P < animations[T].numParticles; P++)
                {
                    animations[T].particleName[P] = loadedAnim.ReadLine();
                    animations[T].ParticleBoneIndex[P] = int.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    animations[T].ParticleStartEmissionFrame[P] = int.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                }

                animations[T].numProjectiles = int.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                animations[T].ProjectileName = new string[animations[T].numProjectiles];
                animations[T].ProjectileBoneIndex = new int[animations[T].numProjectiles];
                animations[T].ProjectileStartEmissionFrame = new int[animations[T].numProjectiles];
                for (int P = 0; P < animations[T].numProjectiles; P++)
                {
                    animations[T].ProjectileName[P] = loadedAnim.ReadLine();
                    animations[T].ProjectileBoneIndex[P] = int.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    animations[T].ProjectileStartEmissionFrame[P] = int.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                }

                animations[T].numSounds = int.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                animations[T].soundNames = new string[animations[T].numSounds];
                animations[T].soundStartFrame = new int[animations[T].numSounds];
                for (int P = 0; P < animations[T].numSounds; P++)
                {
                    animations[T].soundNames[P] = loadedAnim.ReadLine();
                    animations[T].soundStartFrame[P] = int.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                }

                // Scalars follow in save's order: HitPoints, minRange, Range, RangeOffsetX,
                // RangeOffsetY, MovementSpeed, then the look-at bone and its three constraint
                // values.
                animations[T].HitPoints = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                animations[T].minRange = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                animations[T].Range = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                animations[T].RangeOffsetX = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                animations[T].RangeOffsetY = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                animations[T].MovementSpeed = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);

                // Here is where we set the look at bone ID and method flag and bones to constrain for
                animations[T].LookAtBoneID = int.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                animations[T].constraintMin = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                animations[T].constraintMax = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                animations[T].contraintRotYoffset = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                // The speed and flag arrays are allocated once per take and filled inside the
                // keyframe loop. A take with zero keyframes therefore keeps all speeds and flags
                // at 0, not the 0.005 speed that AddAnimation gives.
                animations[T].BoneAnimationSpeed = new float[NumBones];
                animations[T].BoneAnimationFlag = new ushort[NumBones];

                // Each keyframe gets new arrays of NumBones entries before its bone blocks are
                // read.
                for (int Q = 0; Q < animations[T].NumKeyFrames; Q++)
                {
                    animations[T].kFrames[Q].RotationValues = new Vector3[NumBones];
                    animations[T].kFrames[Q].TranslationValues = new Vector3[NumBones];

                    //read the animation
                    for (int P = 0; P < NumBones; P++)
                    {
                        //read the bone name (unused but must read to advance the reader in the file)
                        loadedAnim.ReadLine();

                        //read in the rotation values for the bone for the current key frame 
                        float X = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                        // Rotation is read as three floats, X then Y then Z.
                        float Y = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                        float Z = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);

                        // The rotation vector is stored for bone P of frame Q.
                        Vector3 newKeyRot = new Vector3(X, Y, Z);
                        animations[T].kFrames[Q].RotationValues[P] = newKeyRot;


                        //read in the translation (position) values for the bone for the current key frame 
                        X = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                        // Translation is read as three floats in the same X, Y, Z order.
                        Y = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                        Z = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);


                        Vector3 newKeyTrans = new Vector3(X, Y, Z);
                        animations[T].kFrames[Q].TranslationValues[P] = newKeyTrans;

                        // Load the link speed method.
                        animations[T].BoneAnimationSpeed[P] = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                        // Flags are parsed as ushort, matching the type stored by
                        // changeBoneAnimType. A later frame's line overwrites the value from an
                        // earlier frame.
                        animations[T].BoneAnimationFlag[P] = ushort.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);

                        // Just advance the read space 1 symbol.
                        loadedAnim.ReadLine();
                    }

                }

                //set the current keyframe to be the first keyframe
                currentKeyFrame = 0;
            }


            // Read in the bone attach translations and rotations.
            // initialise the vectors first.
            boneAttachTranslation = new Vector3[NumBones];
            // The trailer always follows the takes. These arrays are replaced with new ones sized
            // by NumBones, so attach values and initial transforms from before the load are
            // discarded.
            boneAttachRotation = new Vector3[NumBones];
            initBoneTransforms = new Matrix[NumBones];

            // Now do the reading of the attach translations and Rotation
            for (int i = 0; i < NumBones; i++)
            {
                // Six attach values per bone: translation X Y Z, then rotation X Y Z.
                boneAttachTranslation[i].X = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                boneAttachTranslation[i].Y = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                boneAttachTranslation[i].Z = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);

                boneAttachRotation[i].X = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                boneAttachRotation[i].Y = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                boneAttachRotation[i].Z = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);

                // Load in initial transforms.
                Vector3 initScale = new Vector3();
                // Ten transform values follow: scale X Y Z, quaternion X Y Z W, translation X Y Z.
                Quaternion initRot = new Quaternion();

                initScale.X = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                initScale.Y = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                initScale.Z = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                float rX, rY, rZ, rW;
                rX = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                rY = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                rZ = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                rW = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                // The quaternion is built from its components as written, without normalising.
                initRot = new Quaternion(rX, rY, rZ, rW);
                Vector3 initTran = new Vector3();
                initTran.X = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                initTran.Y = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                initTran.Z = float.Parse(loadedAnim.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);

                // The matrix is rebuilt as scale times rotation times translation. With XNA's
                // row-vector convention this scales first and translates last, the reverse of what
                // Decompose split apart, so a plain scale, rotate and translate matrix is restored
                // up to float rounding.
                initBoneTransforms[i] = Matrix.CreateScale(initScale) *
                    Matrix.CreateFromQuaternion(initRot) * Matrix.CreateTranslation(initTran);
            }

            //close file
            loadedAnim.Close();
        }
    }
}
