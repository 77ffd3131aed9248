using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace JaltaTro
{
    public class StaticModelAnimator
    {
        public int numBones;                        // this number controls the size of most of the arrays in this class.
        // numbones = 1 for static models
        private Vector3[] TranslationValues;
        private Vector3[] RotationValues;

        // Animation
        private bool[] AnimateFlag;				    // True = animation, false is controlled by code manually.
        public bool[] AnimEndFlag;					// Marks when the end of the animation has been reached.

        private bool[] BackwardEndFlag;				// Marks when the end of the Backward Part of a Backward animation has been reached.

        /// <summary>
        /// Blend position between lowerIndex and upperIndex, from 0 to below 1. It grows by
        /// BoneAnimationSpeed each update.
        /// </summary>
        private float[] SlerpFactor;				// The Amount of interpolation per key frame.
        private bool[] AnimDirectionFlag;
        private int[] lowerIndex;				    // swapping between them is done from within the update. EX. If high is .25 and low 0, .75 and 1
        private int[] upperIndex;					// Go no where, high becomes low and low get a new value. May equal 0(50%), 0(25%)1(75%), 1(50%)

        private RigidBodyAnimation CurrentAnimation;

        private bool[] startParticleEmission;
        private bool[] startProjectileEmission;
        private bool[] startSound;

        /// <summary>
        /// numBone sets the length of every per-part array. Each part starts on the pair 0→1 with
        /// factor 0, under animation control, and on the forward leg of a back-and-forth run.
        /// </summary>
        public StaticModelAnimator(int numBone)
        {
            numBones = numBone;

            // initialization of RigidBodyX arrays.
            SlerpFactor = new float[numBones];
            lowerIndex = new int[numBones];
            upperIndex = new int[numBones];
            AnimateFlag = new bool[numBone];
            AnimEndFlag = new bool[numBones];
            BackwardEndFlag = new bool[numBones];
            AnimDirectionFlag = new bool[numBones];

            RotationValues = new Vector3[numBones];
            TranslationValues = new Vector3[numBones];


            for (int i = 0; i < numBones; i++)
            {
                // empty vectors
                RotationValues[i] = Vector3.Zero;
                TranslationValues[i] = Vector3.Zero;

                // The factor of interpolation
                SlerpFactor[i] = 0;

                // indices into the KeyFrames array that marks which keyframe are used to do the interpolation
                lowerIndex[i] = 0;
                upperIndex[i] = 1;

                // FLAGS
                AnimateFlag[i] = true;
                AnimEndFlag[i] = false;
                BackwardEndFlag[i] = true;
            }
        }


        /* startAnimation
         * Takes an animation, and assigns this static animator to the that action.
         * Initializes the flags responsible for particle, projectile, and sound events
         */
        public void startAnimation(RigidBodyAnimation anim)
        {

            // Every flag array is sized from this animation. The getters return false only while
            // no animation has started. After a start, an index past these counts throws.
            CurrentAnimation = anim;

            startParticleEmission = new bool[CurrentAnimation.numParticles];
            for (int i = 0; i < CurrentAnimation.numParticles; i++)
            {

                startParticleEmission[i] = false;
            }

            startProjectileEmission = new bool[CurrentAnimation.numProjectiles];
            for (int i = 0; i < CurrentAnimation.numProjectiles; i++)
            {

                startProjectileEmission[i] = false;
            }

            startSound = new bool[CurrentAnimation.numSounds];
            for (int i = 0; i < CurrentAnimation.numSounds; i++)
            {
                startSound[i] = false;
            }
            // The end flags are cleared and code control is released. The indices and factors
            // are kept when they fit the new animation, so it picks up from the old keyframe position.
            for (int i = 0; i < numBones; i++)
            {
                if (lowerIndex[i] >= CurrentAnimation.NumKeyFrames || upperIndex[i] >= CurrentAnimation.NumKeyFrames)
                {
                    initializeKFIndicesForwards(i);
                    BackwardEndFlag[i] = true;
                }
                AnimEndFlag[i] = false;
                AnimateFlag[i] = true;
            }
        }

        /* Update
         * Should be called each game cycle.
         * Animates the rigid body from within.
         */
        public void update()
        {
            // CurrentAnimation must be set by startAnimation first, otherwise this throws.
            if (CurrentAnimation.NumKeyFrames > 0)
            {
                for (int i = 0; i < numBones; i++)
                {
                    Animate(i);
                }
            }
        }

        /* getTransValues
         * This function is a tap into how much the RigidBody needs to move based upon time..
         * 
         * RETURNS: A 2D vector array of x,y,z axis offset translations (much like a change in position)
         */
        public Vector3[] getTransValues()
        {
            // Returns the live array rather than a copy, so any change by the caller alters the
            // animator's state.
            return TranslationValues;
        }

        /* getRotValues
         * This function is a tap into how much the RigidBody needs to rotate based upon time..
         * 
         * RETURNS: A 2D vector array of x,y,z axis offset rotations
         */
        public Vector3[] getRotValues()
        {
            return RotationValues;
        }

        /* setTranslationValue
         * Super Dangerous and should only be used if you are an Animation
         * guru on these static models. Recommend need not use this until version .2. 
         * Doesn't actually translate the RigidBody.
         * 
         * INPUTS:	newValue - the value you would like to set as the new translation value
         * OUTPUTS: None, but the value in TranslationValue[bone] is set to newValue.
         */
        public void setTranslationValue(Vector3 newValue, int BoneID)
        {
            TranslationValues[BoneID] = newValue;
        }

        /* setRotationValue
         * Super Dangerous and should only be used if you are an Animation
         * guru on these static models. Recommend need not use this until version .2. 
         * Doesn't actually rotate the RigidBody.
         *
         * INPUTS:	newValue - the value you would like to set as the new rotation value
         * OUTPUTS: None, but the value in RotationValue[bone] is set to newValue.
         */
        public void setRotationValue(Vector3 newValue, int BoneID)
        {
            RotationValues[BoneID] = newValue;
        }

        /// <summary>
        /// newValue is in radians and is stored as degrees, measured from a 90 degree front offset.
        /// For example, π/2 gives 0. Animation on this part stops until resetRotatationValueY.
        /// </summary>
        public void setRotationValueY(float newValue, int BoneID)
        {
            // 90f is an offset that starts at the front of the model. Note this
            // offset will be hardcoded
            RotationValues[BoneID].Y = 90f - MathHelper.ToDegrees(newValue);
            AnimateFlag[BoneID] = false;
        }

        public void resetRotatationValueY(int BoneID)
        {
            // -1 is accepted as "no part" and ignored.
            if (BoneID != -1)
            {
                RotationValues[BoneID].Y = 90f;
                AnimateFlag[BoneID] = true;
            }
        }

        public float getRotatationValueY(int BoneID)
        {
            return RotationValues[BoneID].Y;
        }

        public bool getParticleStartEmission(int ArrayIndex)
        {
            if (startParticleEmission != null)
                if (startParticleEmission[ArrayIndex] == true)
                    return true;
            return false;
        }

        public bool getProjectileStartEmission(int ArrayIndex)
        {
            if (startProjectileEmission != null)
                if (startProjectileEmission[ArrayIndex] == true)
                    return true;
            return false;
        }

        public bool getSoundStart(int ArrayIndex)
        {

            if (startSound != null)
                if (startSound[ArrayIndex] == true)
                    return true;
            return false;
        }

        /// <summary>
        /// Advances one part by one update. Event flags are set from lowerIndex before the keyframe
        /// step, so they reflect the frame the part was on when the call began.
        /// </summary>
        public void Animate(int BoneIndex)
        {

            // Event checks
            // These could be joined, see the projectile event check. but this shows crystal clarity
            for (int i = 0; i < CurrentAnimation.numParticles; i++)// number of possible particle events.
            {
                if (CurrentAnimation.ParticleBoneIndex[i] == BoneIndex)
                {
                    if (lowerIndex[BoneIndex] == CurrentAnimation.ParticleStartEmissionFrame[i])
                    {
                        startParticleEmission[i] = true;

                    }

                }
            }
            bool atFrameStart = SlerpFactor[BoneIndex] < CurrentAnimation.BoneAnimationSpeed[BoneIndex];
            for (int i = 0; i < CurrentAnimation.numProjectiles; i++)
            {
                if (CurrentAnimation.ProjectileBoneIndex[i] == BoneIndex)
                {
                    // A projectile fires only while the factor is still below one step of speed,
                    // then the factor is pushed to that speed. The condition is therefore true on
                    // one update per visit to the frame, and the flag is cleared on every other
                    // update.
                    if (lowerIndex[BoneIndex] == CurrentAnimation.ProjectileStartEmissionFrame[i]
                        && atFrameStart)
                    {
                        startProjectileEmission[i] = true;
                        SlerpFactor[BoneIndex] = CurrentAnimation.BoneAnimationSpeed[BoneIndex];
                    }
                    else
                    {
                        startProjectileEmission[i] = false;
                    }
                }
            }
            if (BoneIndex == 0)
            {
                for (int i = 0; i < CurrentAnimation.numSounds; i++)
                {
                    // Sounds are keyed only to part 0 and use part 0's factor and speed. Like
                    // projectiles, the factor bump limits each sound to one update per visit to
                    // its frame.
                    if (lowerIndex[BoneIndex] == CurrentAnimation.soundStartFrame[i]
                        && atFrameStart)
                    {
                        startSound[i] = true;
                        SlerpFactor[BoneIndex] = CurrentAnimation.BoneAnimationSpeed[BoneIndex];
                    }
                    else
                    {
                        startSound[i] = false;
                    }
                }
            }
            // END - Event Checks

            if (AnimateFlag[BoneIndex] == true)
            {
                // updating slerpfactor
                SlerpFactor[BoneIndex] += CurrentAnimation.BoneAnimationSpeed[BoneIndex];
                // if slerp factor has reached 1...
                if (SlerpFactor[BoneIndex] >= 1f)
                {
                    // ---  no need for ending-interpolation check. Interpolates always. 
                    if (CurrentAnimation.BoneAnimationFlag[BoneIndex] == 0)
                    {
                        updateKFIndicesForwardInterpolate(BoneIndex);
                    }
                    // --- hard line for reseting. single animation animation ending. STAND still or something
                    else if (CurrentAnimation.BoneAnimationFlag[BoneIndex] == 1)
                    {
                        updateKFIndicesForwardJump(BoneIndex);
                    }
                    // check for BACK and FORTH animation styles
                    else if (CurrentAnimation.BoneAnimationFlag[BoneIndex] == 2)
                    {
                        // BackwardEndFlag true means the part is on the forward leg. It starts
                        // true, so mode 2 runs forward first.
                        if (BackwardEndFlag[BoneIndex] == true)
                        {
                            updateKFIndicesForwardJump(BoneIndex);
                        }
                        else
                        {
                            updateKFIndicesBackWard(BoneIndex);
                        }
                    }
                    else
                    {
                        if (AnimEndFlag[BoneIndex] == false)
                        {
                            updateKFIndicesForwardJump(BoneIndex);
                        }
                    }
                }

                // stop-conditions and resets
                if (AnimEndFlag[BoneIndex] == false)
                {
                    Animate_forward(BoneIndex);
                }

                // Hard lines - reset condition. no interpolation.
                else if (CurrentAnimation.BoneAnimationFlag[BoneIndex] == 0
                        || CurrentAnimation.BoneAnimationFlag[BoneIndex] == 1)
                {
                    initializeKFIndicesForwards(BoneIndex);
                }

                // Back and forth
                else if (CurrentAnimation.BoneAnimationFlag[BoneIndex] == 2)
                {
                    // Toggling the flag swaps legs. With 4 keyframes the forward leg ends on the
                    // pair 2→3, and the backward leg then starts at lower 3, upper 2.
                    BackwardEndFlag[BoneIndex] = !BackwardEndFlag[BoneIndex];
                    if (BackwardEndFlag[BoneIndex] == false)
                    {
                        initializeKFIndicesBackwards(BoneIndex);
                    }
                    else
                    {
                        initializeKFIndicesForwards(BoneIndex);
                    }
                }
            }
        } // end animate()


        // should really never call this, but Animate(), but... IN CASE!!!
        public void Animate_forward(int boneIndex)
        {
            // One keyframe: the pose is copied with no blend, and the indices are never read.
            if (CurrentAnimation.NumKeyFrames == 1) // Single Key Animation eg. constant position
            {
                RotationValues[boneIndex] = CurrentAnimation.kFrames[0].RotationValues[boneIndex];
                TranslationValues[boneIndex] = CurrentAnimation.kFrames[0].TranslationValues[boneIndex];
            }
            else if (CurrentAnimation.NumKeyFrames > 1)
            {
                Vector3 RotLeft, RotRight, RotCenter;


                // Compute Rotation Matrix to the formula below
                //		CenterRot	= LeftRot * (1-SlerpValue) + RightRot * SlerpValue
                RotLeft = CurrentAnimation.kFrames[lowerIndex[boneIndex]].RotationValues[boneIndex];
                RotRight = CurrentAnimation.kFrames[upperIndex[boneIndex]].RotationValues[boneIndex];

                // Plain linear blend of the Euler angle values, so a factor of 0.25 between 0 and
                // 90 gives 22.5.
                RotCenter = Vector3.Lerp(RotLeft, RotRight, SlerpFactor[boneIndex]);
                RotationValues[boneIndex] = RotCenter;

                // Compute Translation Matrix to the formula below
                //      CenterTrans = LeftTrans * (1-SlerpValue) + RightTrans * SlerpValue
                Vector3 TransCenter = Vector3.Lerp(CurrentAnimation.kFrames[lowerIndex[boneIndex]].TranslationValues[boneIndex],
                                                    CurrentAnimation.kFrames[upperIndex[boneIndex]].TranslationValues[boneIndex],
                                                    SlerpFactor[boneIndex]);

                TranslationValues[boneIndex] = TransCenter;
            }
        } // end Animate_forward()

        // resets KFIndices when Animation is finished. Could be inlined for performance, but it works for now.
        public void resetAnimation()
        {
            for (int i = 0; i < numBones; i++)
            {
                initializeKFIndicesForwards(i);
                BackwardEndFlag[i] = true;
            }
            for (int i = 0; i < CurrentAnimation.numParticles; i++)
            {
                startParticleEmission[i] = false;
            }
            for (int i = 0; i < CurrentAnimation.numProjectiles; i++)
            {
                startProjectileEmission[i] = false;
            }
            for (int i = 0; i < CurrentAnimation.numSounds; i++)
            {
                startSound[i] = false;
            }
        }

        private void initializeKFIndicesForwards(int BoneIndex)
        {
            lowerIndex[BoneIndex] = 0;
            upperIndex[BoneIndex] = 1;
            SlerpFactor[BoneIndex] = 0.0f;
            AnimEndFlag[BoneIndex] = false;

            // Events on frame 0 are not cleared here. They keep the flag they already had, since
            // the indices return to frame 0 at once.
            for (int i = 0; i < CurrentAnimation.numParticles; i++)
            {
                if (CurrentAnimation.ParticleBoneIndex[i] == BoneIndex
                    && CurrentAnimation.ParticleStartEmissionFrame[i] != 0)
                {
                    startParticleEmission[i] = false;
                }
            }
            for (int i = 0; i < CurrentAnimation.numProjectiles; i++)
            {
                if (CurrentAnimation.ProjectileBoneIndex[i] == BoneIndex
                    && CurrentAnimation.ProjectileStartEmissionFrame[i] != 0)
                {
                    startProjectileEmission[i] = false;
                }
            }
            // Sound flags belong to part 0, so only part 0's reset clears them.
            for (int i = 0; i < CurrentAnimation.numSounds; i++)
            {
                if (BoneIndex == 0)
                {
                    startSound[i] = false;
                }
            }
        }

        private void initializeKFIndicesBackwards(int boneIndex)
        {
            // The backward leg starts on the last keyframe and blends toward the one before it.
            // With a single keyframe, upper would be -1.
            lowerIndex[boneIndex] = CurrentAnimation.NumKeyFrames - 1;
            upperIndex[boneIndex] = lowerIndex[boneIndex] - 1;
            SlerpFactor[boneIndex] = 0.0f;
            AnimEndFlag[boneIndex] = false;

            for (int i = 0; i < CurrentAnimation.numParticles; i++)
            {
                if (CurrentAnimation.ParticleBoneIndex[i] == boneIndex
                    && CurrentAnimation.ParticleStartEmissionFrame[i] != 0)
                {
                    startParticleEmission[i] = false;
                }
            }
            for (int i = 0; i < CurrentAnimation.numProjectiles; i++)
            {
                if (CurrentAnimation.ProjectileBoneIndex[i] == boneIndex
                    && CurrentAnimation.ProjectileStartEmissionFrame[i] != 0)
                {
                    startProjectileEmission[i] = false;
                }
            }
            for (int i = 0; i < CurrentAnimation.numSounds; i++)
            {
                if (boneIndex == 0)
                {
                    startSound[i] = false;
                }
            }
        }

        // This bad beast is responsible for making the rigidbody interpolate 
        // between keyframes. 
        private void updateKFIndicesForwardInterpolate(int BoneIndex)
        {
            // Kinda a bitch of a conditional statement, but trust me. It works.
            if (lowerIndex[BoneIndex] == CurrentAnimation.NumKeyFrames - 1)
            {
                AnimEndFlag[BoneIndex] = true;
            }

            // this works for the Back and Forth cylce because lowerIndex[boneIndex] is 
            // treated like the upperIndex.
            if (upperIndex[BoneIndex] == CurrentAnimation.NumKeyFrames - 1)
            {
                upperIndex[BoneIndex] = 0;
                lowerIndex[BoneIndex] = CurrentAnimation.NumKeyFrames - 1;
                SlerpFactor[BoneIndex] = 0.0f;
            }
            // This is the normal conditions for interpolation between individual keyframes
            else
            {
                lowerIndex[BoneIndex]++;
                upperIndex[BoneIndex]++;
                SlerpFactor[BoneIndex] = 0.0f;
            }
        } // end Update Interpolate()

        // This bad beast is just responsable for the sledge hammer part of the slow motion.

        private void updateKFIndicesForwardJump(int BoneIndex)
        {
            if (upperIndex[BoneIndex] == CurrentAnimation.NumKeyFrames - 1)
            {
                AnimEndFlag[BoneIndex] = true;
            }
            else
            {
                lowerIndex[BoneIndex]++;
                upperIndex[BoneIndex]++;
                SlerpFactor[BoneIndex] = 0.0f;
            }

        }

        /// <summary>
        /// Mirror of the forward jump for the backward leg. The indices count down until upper
        /// reaches 0.
        /// </summary>
        private void updateKFIndicesBackWard(int BoneIndex)
        {

            if (upperIndex[BoneIndex] == 0)
            {
                AnimEndFlag[BoneIndex] = true;
            }
            else
            {
                lowerIndex[BoneIndex]--;
                upperIndex[BoneIndex]--;
                SlerpFactor[BoneIndex] = 0.0f;
            }
        } //end Update using methods provided above.

    } // end StaticModelAnime class
} // end JaltaTro
