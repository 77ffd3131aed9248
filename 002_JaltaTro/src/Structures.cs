/*
 * Declares plain data types for sound sources, rigid-body animation clips and robot assets, with
 * no methods, so callers fill and read the fields directly. Because these are structs, a copy
 * duplicates the fields, but array, model and texture fields still point to the same objects.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace JaltaTro
{

    /// <summary>
    /// BackGround (4) and BACKGROUND_SOUND (7) are distinct values, so a test for one does not
    /// match the other.
    /// </summary>
    public enum SoundEmitterType
    {
        Player,
        Robot,
        RBA,
        Character,
        BackGround,
        Trap,
        FromSetList,
        BACKGROUND_SOUND,
        MINECOLLISION
    }

    /// <summary>
    /// The struct does not require the rotation and translation arrays to have the same length.
    /// </summary>
    public struct RBKeyFrame
    {
        public Vector3[] RotationValues;
        public Vector3[] TranslationValues;
    }

    public struct RigidBodyAnimation
    {
        public string AnimName;
        public int NumKeyFrames;
        /// <summary>
        /// NumKeyFrames is stored apart from kFrames, and nothing here keeps it equal to
        /// kFrames.Length.
        /// </summary>
        public RBKeyFrame[] kFrames;
        public float[] BoneAnimationSpeed;
        public ushort[] BoneAnimationFlag;
        public bool textureAnimationFlag;

        //particle system
        public int numParticles;
        /// <summary>
        /// As with the projectile and sound groups below, the count field is stored apart from its
        /// arrays, and the struct does not require the count to equal their lengths.
        /// </summary>
        public string[] particleName;
        public int[] ParticleBoneIndex;
        public int[] ParticleStartEmissionFrame;
        //projectile system
        public int numProjectiles;
        public string[] ProjectileName;
        public int[] ProjectileBoneIndex;
        public int[] ProjectileStartEmissionFrame;
        //sounds
        public int numSounds;
        public string[] soundNames;
        public int[] soundStartFrame;
        //Enemy AI
        public float HitPoints;
        public float MovementSpeed;
        public float Range;
        public float minRange;
        public float RangeOffsetX;
        public float RangeOffsetY;
        public int LookAtBoneID;
        public float constraintMin;
        public float constraintMax;
        public float contraintRotYoffset;

    }

    /// <summary>
    /// In a default sRobot, every reference field is null and every number is zero.
    /// </summary>
    public struct sRobot
    {
        public int ID;
        public Model model;
        public Texture2D diffuseTexture;
        public Texture2D diffScrollTexture;
        public Texture2D glowTexture;
        public int uv_flag;
        public float uv_speed;
        public float Y_offset;
        public float health;
        public float healthSecondary;
        public RigidBodyAnimations RB_Animations;
        public int[] meshParentBoneIndex;
        //AI
        public float AIIntervalUpper;
        public float AIIntervalLower;
      
        
    }
}
