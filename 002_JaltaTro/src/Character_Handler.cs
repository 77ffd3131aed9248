/*
 * Caches skinned-model characters with one entry per script path. LoadedCharacterNames holds each
 * path at the same index as its entry in Characters. MakeCharacter loads the model and takes its
 * SkinningData from Tag. It loads diffuse and specular textures when their files exist and lists
 * the animation names. Per-bone attachment offsets and per-animation attachments, sounds and stats
 * come from a text save file, or are zero defaults when the file is missing. staticInit must run
 * before any load. The lookup methods convert between the Character_ID stored in the skinning
 * data, the list index and the script name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace JaltaTro
{
    public static class Character_Handler
    {


        /// <summary>
        /// Both lists are appended together in LoadLevelCharacters, so an index in one matches the
        /// other.
        /// </summary>
        public static IList<sCharacter> Characters;
        public static IList<string> LoadedCharacterNames;
        static ContentManager CONTENT;
        static GraphicsDevice DEVICE;


        /// <summary>
        /// Per-animation extras. Within each group (particles, projectiles, sounds), the arrays are
        /// parallel and sized by the group's count, so index i in each array describes the same
        /// item.
        /// </summary>
        public struct AnimationAttached
        {
            public int numParticles;
            public string[] particleName;
            public int[] ParticleBoneIndex;
            public float[] ParticleStartEmissionFrame;

            public int numProjectiles;
            public string[] ProjectileName;
            public int[] ProjectileBoneIndex;
            public float[] ProjectileStartEmissionFrame;
            /// <summary>
            /// Set to false when read from the save file.
            /// </summary>
            public bool[] projectileAddedFlag;

            public int numSounds;
            public string[] soundNames;
            public float[] soundStartFrame;
            public bool[] isPlaying;

            /// <summary>
            /// Read per animation from the save file, and zero when no file exists.
            /// </summary>
            public float HitPoints;
            public float MovementSpeed;
            public float minRange;
            public float Range;
        }
        /// <summary>
        /// Because this is a struct, reading an entry from Characters gives a copy. A change must
        /// be stored back by assigning the whole entry.
        /// </summary>
        public struct sCharacter
        {
            public string scriptName;
            public Model SkinnedModel;
            public SkinnedModel.SkinningData skinningData;

            public int NumBones;

            public Texture2D TextureSet;
            public Texture2D SpecularTexture;

            public int numAnimations;
            public string[] AnimationName;

            /// <summary>
            /// attachedItems has one entry per animation, in AnimationName order. The bone arrays
            /// have one entry per model bone.
            /// </summary>
            public AnimationAttached[] attachedItems;
            public Vector3[] boneAttachTranslation;
            public Vector3[] boneAttachRotation;
            public string HealthhudFG;
            public string HealthhudBG;
        }
        public static void staticInit(GraphicsDevice dev, ContentManager content)
        {

            DEVICE = dev;
            CONTENT = content;

            Characters = new List<sCharacter>();
            LoadedCharacterNames = new List<string>();

        }
        /// <summary>
        /// Returns the Character_ID of the character for this path. A path that is already cached
        /// is not loaded again; the stored entry's ID is returned.
        /// </summary>
        public static int LoadLevelCharacters(string ScriptPath)
        {
            int Check_ID = -1;
            if (!LoadedCharacterNames.Contains(ScriptPath))
            {
                Characters.Add(MakeCharacter(ScriptPath));
                LoadedCharacterNames.Add(ScriptPath);
                // The new character is the last entry in the list.
                Check_ID = Characters[Characters.Count - 1].skinningData.Character_ID;
            }
            else
            {
                // IndexOf on the names gives the Characters index, because both lists grow
                // together.
                Check_ID = Characters[LoadedCharacterNames.IndexOf(ScriptPath)].skinningData.Character_ID;
            }
            return Check_ID;
        }

        static sCharacter MakeCharacter(string ScriptPath)
        {
            sCharacter newCharacter = new sCharacter();
            newCharacter.scriptName = ScriptPath;
            string LoadName = (Asset_Handler.SkinnedModelsRootFolder + ScriptPath);
            newCharacter.SkinnedModel = CONTENT.Load<Model>(LoadName);
            // The model's Tag is expected to hold the SkinningData, and the cast throws if Tag
            // holds another type.
            newCharacter.skinningData = (SkinnedModel.SkinningData)newCharacter.SkinnedModel.Tag;
            newCharacter.NumBones = newCharacter.SkinnedModel.Bones.Count;

            // Diffuse texture path, for example "Knight" gives
            // "./Content/<root>Textures/Knight_d.xnb". A missing file leaves the texture null.
            string textureLoc = "." + "/Content/" + Asset_Handler.SkinnedModelsRootFolder + "Textures/" + ScriptPath + "_d.xnb"; //Load the texture
            if (File.Exists(textureLoc))
            {
                newCharacter.TextureSet = Asset_Handler.getTextureFromFilePath(textureLoc);
            }
            else
            {
                newCharacter.TextureSet = null;
            }
            // Derives the specular path from the diffuse one. For example, Knight_d.xnb becomes
            // Knight_s.xnb.
            textureLoc = textureLoc.Replace("_d.xnb", "_s.xnb");
            if (File.Exists(textureLoc))
            {
                newCharacter.SpecularTexture = Asset_Handler.getTextureFromFilePath(textureLoc);
            }
            else
            {
                newCharacter.SpecularTexture = null;
            }

            // Animation blocks in the save file are read in this same index order, so the file
            // must list animations in the order the clip dictionary enumerates them.
            newCharacter.numAnimations = newCharacter.skinningData.AnimationClips.Count;
            newCharacter.AnimationName = new string[newCharacter.numAnimations];
            int i = 0;
            foreach (KeyValuePair<string, SkinnedModel.AnimationClip> pair in newCharacter.skinningData.AnimationClips)
            {
                newCharacter.AnimationName[i] = pair.Key;
                i++;
            }

            //HUD set up
            newCharacter.HealthhudBG = null;
            newCharacter.HealthhudFG = null;



            // This path has no separator after "/Content", unlike the texture path, so it only
            // resolves if SkinnedModelsRootFolder begins with a slash.
            string attachTranslationLocation = "." + "/Content" + Asset_Handler.SkinnedModelsRootFolder + "save files/" + ScriptPath + ".txt";

            //init all the arrays for the models first
            newCharacter.boneAttachTranslation = new Vector3[newCharacter.NumBones];
            newCharacter.boneAttachRotation = new Vector3[newCharacter.NumBones];
            newCharacter.attachedItems = new AnimationAttached[newCharacter.numAnimations];


            // The save file has one value per line, parsed with the invariant culture. First come
            // six lines per bone: translation X, Y, Z, then rotation X, Y, Z. Then each animation
            // gives a particle count and a name/bone/frame triple per particle. Next comes a
            // projectile count with the same triples, then a sound count with a name/frame pair
            // per sound. Each block ends with HitPoints, minRange, Range and MovementSpeed in that
            // order. For example, 2 bones and 1 animation with no attachments take 12 + 3 + 4 = 19
            // lines.
            if (File.Exists(attachTranslationLocation))
            {
                StreamReader stream = new StreamReader(attachTranslationLocation);
                for (int indexBones = 0; indexBones < newCharacter.NumBones; indexBones++)
                {
                    // ReadLine returns null at the end of the file and float.Parse throws on null,
                    // so a file shorter than the model needs stops loading with an exception.
                    newCharacter.boneAttachTranslation[indexBones].X = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    newCharacter.boneAttachTranslation[indexBones].Y = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    newCharacter.boneAttachTranslation[indexBones].Z = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

                    newCharacter.boneAttachRotation[indexBones].X = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    newCharacter.boneAttachRotation[indexBones].Y = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    newCharacter.boneAttachRotation[indexBones].Z = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                for (int indexAnims = 0; indexAnims < newCharacter.numAnimations; indexAnims++)
                {
                    newCharacter.attachedItems[indexAnims].numParticles = int.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    int checkSize = newCharacter.attachedItems[indexAnims].numParticles;
                    newCharacter.attachedItems[indexAnims].particleName = new string[checkSize];
                    newCharacter.attachedItems[indexAnims].ParticleStartEmissionFrame = new float[checkSize];
                    newCharacter.attachedItems[indexAnims].ParticleBoneIndex = new int[checkSize];
                    for (int particleIndex = 0; particleIndex < checkSize; particleIndex++)
                    {
                        newCharacter.attachedItems[indexAnims].particleName[particleIndex] = stream.ReadLine();
                        newCharacter.attachedItems[indexAnims].ParticleBoneIndex[particleIndex] = int.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        newCharacter.attachedItems[indexAnims].ParticleStartEmissionFrame[particleIndex] = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                    newCharacter.attachedItems[indexAnims].numProjectiles = int.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    checkSize = newCharacter.attachedItems[indexAnims].numProjectiles;
                    newCharacter.attachedItems[indexAnims].ProjectileName = new string[checkSize];
                    newCharacter.attachedItems[indexAnims].ProjectileStartEmissionFrame = new float[checkSize];
                    newCharacter.attachedItems[indexAnims].ProjectileBoneIndex = new int[checkSize];
                    newCharacter.attachedItems[indexAnims].projectileAddedFlag = new bool[checkSize];
                    for (int projectileIndex = 0; projectileIndex < checkSize; projectileIndex++)
                    {
                        newCharacter.attachedItems[indexAnims].ProjectileName[projectileIndex] = stream.ReadLine();
                        newCharacter.attachedItems[indexAnims].ProjectileBoneIndex[projectileIndex] = int.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        newCharacter.attachedItems[indexAnims].ProjectileStartEmissionFrame[projectileIndex] = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        newCharacter.attachedItems[indexAnims].projectileAddedFlag[projectileIndex] = false;
                    }
                    newCharacter.attachedItems[indexAnims].numSounds = int.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    checkSize = newCharacter.attachedItems[indexAnims].numSounds;
                    newCharacter.attachedItems[indexAnims].soundNames = new string[checkSize];
                    newCharacter.attachedItems[indexAnims].soundStartFrame = new float[checkSize];
                    newCharacter.attachedItems[indexAnims].isPlaying = new bool[checkSize];
                    for (int soundsIndex = 0; soundsIndex < checkSize; soundsIndex++)
                    {
                        newCharacter.attachedItems[indexAnims].soundNames[soundsIndex] = stream.ReadLine();
                        newCharacter.attachedItems[indexAnims].soundStartFrame[soundsIndex] = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        newCharacter.attachedItems[indexAnims].isPlaying[soundsIndex] = false;
                    }

                    newCharacter.attachedItems[indexAnims].HitPoints = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    newCharacter.attachedItems[indexAnims].minRange = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    newCharacter.attachedItems[indexAnims].Range = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    newCharacter.attachedItems[indexAnims].MovementSpeed = float.Parse(stream.ReadLine(), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
                // The reader is released only after every bone and animation block has been read.
                stream.Close();
                stream.Dispose();


            }
            else
            {

                //write the defaults in and attachment options
                for (int indexBones = 0; indexBones < newCharacter.NumBones; indexBones++)
                {
                    // No save file means zero offsets and rotations for every bone.
                    newCharacter.boneAttachTranslation[indexBones].X = 0;
                    newCharacter.boneAttachTranslation[indexBones].Y = 0;
                    newCharacter.boneAttachTranslation[indexBones].Z = 0;
                    newCharacter.boneAttachRotation[indexBones].X = 0;
                    newCharacter.boneAttachRotation[indexBones].Y = 0;
                    newCharacter.boneAttachRotation[indexBones].Z = 0;
                }
                for (int indexAnims = 0; indexAnims < newCharacter.numAnimations; indexAnims++)
                {

                    // With counts of zero the arrays below are left null rather than empty. Code
                    // that uses them should check numParticles, numProjectiles or numSounds before
                    // indexing.
                    newCharacter.attachedItems[indexAnims].numParticles = 0;
                    newCharacter.attachedItems[indexAnims].numProjectiles = 0;
                    newCharacter.attachedItems[indexAnims].numSounds = 0;
                    newCharacter.attachedItems[indexAnims].particleName = null;
                    newCharacter.attachedItems[indexAnims].ParticleStartEmissionFrame = null;
                    newCharacter.attachedItems[indexAnims].ParticleBoneIndex = null;
                    newCharacter.attachedItems[indexAnims].ProjectileName = null;
                    newCharacter.attachedItems[indexAnims].ProjectileStartEmissionFrame = null;
                    newCharacter.attachedItems[indexAnims].ProjectileBoneIndex = null;
                    newCharacter.attachedItems[indexAnims].projectileAddedFlag = null;
                    newCharacter.attachedItems[indexAnims].soundNames = null;
                    newCharacter.attachedItems[indexAnims].soundStartFrame = null;
                    newCharacter.attachedItems[indexAnims].isPlaying = null;

                    newCharacter.attachedItems[indexAnims].HitPoints = 0;
                    newCharacter.attachedItems[indexAnims].minRange = 0;
                    newCharacter.attachedItems[indexAnims].Range = 0;
                    newCharacter.attachedItems[indexAnims].MovementSpeed = 0;

                }
            }

            return newCharacter;
        }

        /// <summary>
        /// Linear search that returns the first list index whose ID matches, or -1.
        /// </summary>
        public static int getIndexFromID(int ID)
        {
            for (int i = 0; i < Characters.Count; i++)
            {
                if (ID == Characters[i].skinningData.Character_ID)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns null when no loaded character has this ID.
        /// </summary>
        public static string getScriptNameFromID(int ID)
        {
            for (int i = 0; i < Characters.Count; i++)
            {
                if (ID == Characters[i].skinningData.Character_ID)
                {
                    return Characters[i].scriptName;
                }
            }
            return null;
        }
        /// <summary>
        /// Compares against the script path with exact, case-sensitive string equality, and returns
        /// -1 when nothing matches.
        /// </summary>
        public static int getIDFromName(string name)
        {
            for (int i = 0; i < Characters.Count; i++)
            {
                if (name == Characters[i].scriptName)
                {
                    return Characters[i].skinningData.Character_ID;
                }
            }
            return -1;
        }
        /// <summary>
        /// This and the following getters take a list index, not an ID; getIndexFromID converts
        /// between them. An index out of range throws.
        /// </summary>
        public static int getID(int Index)
        {
            return Characters[Index].skinningData.Character_ID;
        }
        public static float getHealth(int Index)
        {
            return Characters[Index].skinningData.health;
        }
        public static float getAILowerLimit(int Index)
        {
            return Characters[Index].skinningData.AI_IntervalLow;
        }
        public static float getAIUpperLimit(int Index)
        {
            return Characters[Index].skinningData.AI_IntervalUpp;
        }
        public static float getYOffset(int Index)
        {
            return Characters[Index].skinningData.Y_offset;
        }
        public static int getBone2AttachProp(int Index)
        {
            return Characters[Index].skinningData.Bone_ID;
        }
        /// <summary>
        /// After this, Characters is null, so staticInit must run again before characters are
        /// loaded or looked up.
        /// </summary>
        public static void Unload()
        {
            for (int i = 0; i < Characters.Count; i++)
            {
                Characters.RemoveAt(i);
            }
            Characters = null;

        }
    }
}
