/*
 * Runs one animated, skinned character. Each instance plays named clips taken from per-type data
 * in Character_Handler, and the clip's elapsed time decides when that clip's attached particles,
 * projectiles and sounds start. Shared static state must be set first: StaticInt stores the
 * device, content, projection and reflection map, and StaticUpdate stores the game time and view
 * each frame. One of three update paths then runs per frame: PlayerUpdate takes a given forward
 * vector, update(bool) drives enemies by distance to the Player, and update(Vector3, float)
 * applies a caller-given rotation and target. The draw calls then render, and draw, drawShadow or
 * drawSimple store the frustum result that drawParticles and drawProjectiles read. The attach,
 * detach, set and save methods edit the data held under CHIndex, so every instance of the same
 * type sees the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework.Content;
using SkinnedModel;

namespace JaltaTro
{
    /// <summary>
    /// An instance holds only its own state: position, facing, health, AI status, clip timer and
    /// the live particle and projectile objects. Everything reached through
    /// Character_Handler.Characters[CHIndex] is shared with other instances of the same type.
    /// </summary>
    public class Characters
    {
        //VARS by worldID
        int worldID;
        AnimationPlayer AnimPlayer;
        /// <summary>
        /// Index into Character_Handler.Characters. The second constructor resolves it from a
        /// character ID, and every per-type lookup in this class goes through it.
        /// </summary>
        int CHIndex;
        AnimationClip currentClip;
        /// <summary>
        /// Position of the playing clip in AnimationName, and also the index into attachedItems.
        /// Every attachment getter, setter, attach and detach method therefore works on the clip
        /// that is playing now.
        /// </summary>
        public int currentAnimationIndex;
        float currentHealth;
        /// <summary>
        /// Heading angle in radians, kept between lookAT calls so TurnToFace can turn gradually
        /// from the previous heading instead of snapping.
        /// </summary>
        float YRot;
        /// <summary>
        /// Time since the current clip started or last wrapped. Start frames are multiplied by 1000
        /// before comparison, so they are stored in seconds.
        /// </summary>
        TimeSpan elapsedTime;
        /// <summary>
        /// Holds one node per particle entry of the current clip, or null when the clip has none.
        /// It is rebuilt by loadParticles on every clip start.
        /// </summary>
        ParticleNode[] particleSystem;
        Projectiles[] projectiles;        
        //VARS GLOBAL
        static GraphicsDevice DEVICE;
        static ContentManager CONTENT;
        static Matrix VIEW;
        static Matrix PROJECTION;
        /// <summary>
        /// Set by StaticUpdate. Every instance reads its frame step from it, so StaticUpdate must
        /// run before any update in a frame.
        /// </summary>
        static GameTime GAMETIME;       
        /// <summary>
        /// World position. The constructors have already added the type's Y offset to Y, and
        /// playerWorld copies this value as its translation.
        /// </summary>
        Vector3 translate;      
        /// <summary>
        /// Last frustum test result, written by draw, drawShadow and drawSimple. drawParticles,
        /// drawProjectiles and getViewFrustumContainment read it, so they reflect the most recent
        /// of those calls.
        /// </summary>
        ContainmentType CT;
		//AI STUFF
        float AITimer;
        /// <summary>
        /// Random threshold in milliseconds, redrawn between the type's AI lower and upper limits
        /// after each timed decision.
        /// </summary>
        float AIInterval;
        bool DoAI;
        /// <summary>
        /// Requested status. StateManager starts the clip of the same name only when this differs
        /// from AIStatus, then copies it into AIStatus.
        /// </summary>
        string Switch2Status = "idle";
        public string AIStatus = "idle";
        EnemyLookATType lookatType;
        /// <summary>
        /// Random coordinate chosen by changeLookAtPosition along the level end box.
        /// getLookAtPosition uses it as the fixed X or Z of the look target.
        /// </summary>
        float lookatValue;        
        static TextureCube reflectionMap;
        string Name;
        /// <summary>
        /// Hue shift in degrees. draw turns it into a rotation about the (1,1,1) axis for the
        /// colorMatrix parameter.
        /// </summary>
        float HUE;

        /// <summary>
        /// World matrix built each update from a forward vector plus a half-turn about Y. Its
        /// Forward also sets the move and velocity directions.
        /// </summary>
        Matrix playerWorld = Matrix.Identity;
        Random rand1 = new Random();
        /// <summary>
        /// Limits melee damage to one hit until it is set true again: on the next AI interval tick,
        /// or when the Player is outside the current clip's range band.
        /// </summary>
        bool DoMeleeCollision = true;
        /// <summary>
        /// One fired flag per projectile of the current clip, owned by this instance.
        /// loadProjectiles allocates it cleared, each update sets an entry when that projectile
        /// first fires, and it is cleared when the clip wraps.
        /// </summary>
        bool[] projectileFired;
        Vector3 lookAtPosition = Vector3.Zero;
        /// <summary>
        /// Divisor for the look-at point. At 10 the target sits a tenth of the way from the
        /// character toward the level end box face.
        /// </summary>
        float lookatVectorScale = 10;

        /// <summary>
        /// Must run once before any instance is updated or drawn. When makeEnvMap is false, draw
        /// later passes a null reflection map to the Env_Texture parameter.
        /// </summary>
        public static void StaticInt(GraphicsDevice dev, ContentManager Cont, bool makeEnvMap, Matrix Projection)
        {
            DEVICE = dev;
            CONTENT = Cont;
            if (makeEnvMap)
            {
                reflectionMap = Cont.Load<TextureCube>(@".\dtrefmap");
            }
            else
            {
                reflectionMap = null;
            }
            // The same projection is used by draw, drawShadow, the frustum tests and the debug
            // lines. drawSimple takes its own instead.
            PROJECTION = Projection;
        }

        /// <summary>
        /// Builds a character from the first type (index 0) at worldID 0 and the world origin, with
        /// no name, zero hue and no look-at behaviour.
        /// </summary>
        public Characters()
        {
            CHIndex = 0;
            int ID = Character_Handler.getID(CHIndex);            
            worldID = 0;
            AnimPlayer = new AnimationPlayer(Character_Handler.Characters[CHIndex].skinningData);
            currentHealth = Character_Handler.getHealth(CHIndex);
            string scriptName = Character_Handler.getScriptNameFromID(ID);

            scriptName = Asset_Handler.SkinnedModelsRootFolder + @"/Box Scripts/" + scriptName;

            // AIInterval is drawn in [lower, upper). With limits 1000 and 3000, a draw of 0.25
            // gives 1500 ms before the first timed AI decision.
            AIInterval = GetRandomFloat(Character_Handler.getAILowerLimit(CHIndex), Character_Handler.getAIUpperLimit(CHIndex));
            Switch2Status = "idle";
            AIStatus = "idle";
            // Runs before translate is set. Effects loaded here take their start transforms from
            // the animation player's current bones and target Player.translate.
            startAnimation("idle");
            translate = Vector3.Zero;
            // Lifts the character by the type's Y offset so the model sits on the ground.
            translate.Y = translate.Y + Character_Handler.getYOffset(CHIndex);
            Name = null;
            HUE = 0;
            lookatType = EnemyLookATType.NONE;
            // Does nothing for EnemyLookATType.NONE. For the finish-box types it picks the first
            // random coordinate.
            changeLookAtPosition();

        }

        /// <summary>
        /// CharID is a type ID and is resolved to CHIndex. enemyArrayIndex becomes worldID, which
        /// identifies this instance's sound emitters. SpwanPoint is a grid tile whose position
        /// becomes the start location.
        /// </summary>
        public Characters(int CharID, int SpwanPoint,string name,float TextureHue,EnemyLookATType lookAt,int enemyArrayIndex)
        {
            CHIndex = Character_Handler.getIndexFromID(CharID);
            worldID = enemyArrayIndex;
            AnimPlayer = new AnimationPlayer(Character_Handler.Characters[CHIndex].skinningData);
            currentHealth = Character_Handler.getHealth(CHIndex);
            string scriptName = Character_Handler.getScriptNameFromID(CharID);
            scriptName = Asset_Handler.SkinnedModelsRootFolder + @"/Box Scripts/" + scriptName;
            AIInterval = GetRandomFloat(Character_Handler.getAILowerLimit(CHIndex), Character_Handler.getAIUpperLimit(CHIndex));
            Switch2Status = "idle";
            AIStatus = "idle";
            startAnimation("idle");
            // Starts at the tile position, then adds the type's Y offset on the next line.
            translate = Grid.getTilePosition(SpwanPoint);
            translate.Y = translate.Y+ Character_Handler.getYOffset(CHIndex);
            Name = name;
            HUE = TextureHue;
            // Together with changeLookAtPosition below, this decides whether update(bool) turns
            // the character toward the Player, toward a level end box face, or leaves it facing a
            // fixed direction.
            lookatType = lookAt;
            changeLookAtPosition();
        }

        /// <summary>
        /// Switches to the named clip and falls back in order to "idle", then to the first name in
        /// the list. For example, asking for "attack" when neither "attack" nor "idle" exists plays
        /// AnimationName[0] at index 0. The effects of the new clip are reloaded and aimed at
        /// Player.translate.
        /// </summary>
        public void startAnimation(string AnimationName1)
        {            
            // Resetting the timer first makes start-frame checks measure from the new clip's
            // start.
            elapsedTime = TimeSpan.Zero;

            // Must come before currentAnimationIndex changes, because unloadSounds stops the
            // sounds listed under the old clip's index.
            unloadSounds();

            //Check if queried Animation  exsists in Animation List that was loaded in via Script
            int Check = checkIFAnimationExsists(AnimationName1);
            if (Check != -1)
            {
                currentClip = Character_Handler.Characters[CHIndex].skinningData.AnimationClips[AnimationName1];
                AnimPlayer.StartClip(currentClip);
                currentAnimationIndex = Check;
            }
            else
            {
                AnimationName1 = "idle";
                Check = checkIFAnimationExsists(AnimationName1);                
                if (Check != -1)
                {
                    currentClip = Character_Handler.Characters[CHIndex].skinningData.AnimationClips[AnimationName1];
                    currentAnimationIndex = Check;
                }
                else
                {
                    // Last resort when neither the requested clip nor "idle" is in the name list.
                    currentClip = Character_Handler.Characters[CHIndex].skinningData.AnimationClips[Character_Handler.Characters[CHIndex].AnimationName[0]];
                    currentAnimationIndex = 0;
                }

                AnimPlayer.StartClip(currentClip);
            }

            // These three calls read the new currentAnimationIndex. Particle and projectile arrays
            // are sized for the new clip, and loadSounds stops its sounds and clears their playing
            // flags so they can fire again.
            loadParticles();
            loadProjectiles(Player.translate);
            loadSounds();

            // Clears the shared projectile added flags of the new clip so none counts as already
            // added.
            for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles; i++)
            {
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag[i] = false;
            }

            

        }

        /// <summary>
        /// Same switch as the other overload, but projectiles aim at the given target. The only
        /// fallback is "idle", with no further step to the first clip name. currentAnimationIndex
        /// is taken from whichever lookup ran last.
        /// </summary>
        public void startAnimation(string AnimationName, Vector3 projectileTarget)
        {           
            unloadSounds();
            elapsedTime = TimeSpan.Zero;
            int Check = checkIFAnimationExsists(AnimationName);

            if (Check != -1)
            {
                currentClip = Character_Handler.Characters[CHIndex].skinningData.AnimationClips[AnimationName];
                AnimPlayer.StartClip(currentClip);                
            }
            else
            {
                AnimationName = "idle";
                Check = checkIFAnimationExsists(AnimationName);
                currentClip = Character_Handler.Characters[CHIndex].skinningData.AnimationClips[AnimationName];
                AnimPlayer.StartClip(currentClip);
            }

            currentAnimationIndex = Check;


            loadParticles();
            loadProjectiles(projectileTarget);
            loadSounds();

            for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles; i++)
            {
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag[i] = false;
            }
        }

        /// <summary>
        /// Linear search over the first numAnimations names. It returns the first exact,
        /// case-sensitive match, or -1 when none matches, so with duplicate names the lower index
        /// always wins.
        /// </summary>
        int checkIFAnimationExsists(string AnimName)
        {
            int aniIndex = -1;
            for (int i = 0; i < Character_Handler.Characters[CHIndex].numAnimations; i++)
            {
                if (Character_Handler.Characters[CHIndex].AnimationName[i] == AnimName)
                {
                    aniIndex = i;
                    break;
                }
            }
            return aniIndex;
        }

        /// <summary>
        /// Forwards to Character_Handler for this type, so the answer is the same for every
        /// instance sharing CHIndex.
        /// </summary>
        public int getBone2AttachProp()
        {
            return Character_Handler.getBone2AttachProp(CHIndex);
        }

        /// <summary>
        /// BoneIndex here is the slot in the attachment table, which getBoneTransforms reads at the
        /// bone number plus 2.
        /// </summary>
        public Vector3 getAttachTranslation(int BoneIndex)
        {
            return Character_Handler.Characters[CHIndex].boneAttachTranslation[BoneIndex];
        }
        /// <summary>
        /// axisSelector 0, 1 and 2 write X, Y and Z; any other value changes nothing. The write
        /// goes to the shared type data, so every instance of this type moves its attachments.
        /// </summary>
        public void setAttachTranslation(int BoneIndex, int axisSelector, float value)
        {
            if (axisSelector == 0)
            {
                Character_Handler.Characters[CHIndex].boneAttachTranslation[BoneIndex].X = value;
            }
            else if (axisSelector == 1)
            {
                Character_Handler.Characters[CHIndex].boneAttachTranslation[BoneIndex].Y = value;
            }
            else if (axisSelector == 2)
            {
                Character_Handler.Characters[CHIndex].boneAttachTranslation[BoneIndex].Z = value;
            }
        }
        /// <summary>
        /// Same axis selection as setAttachTranslation. The values are radians, since
        /// getBoneTransforms feeds them to CreateRotationX, Y and Z.
        /// </summary>
        public void setAttachRotation(int BoneIndex, int axisSelector, float value)
        {
            if (axisSelector == 0)
            {
                Character_Handler.Characters[CHIndex].boneAttachRotation[BoneIndex].X = value;
            }
            else if (axisSelector == 1)
            {
                Character_Handler.Characters[CHIndex].boneAttachRotation[BoneIndex].Y = value;
            }
            else if (axisSelector == 2)
            {
                Character_Handler.Characters[CHIndex].boneAttachRotation[BoneIndex].Z = value;
            }
        }
        public Vector3 getAttachRotation(int BoneIndex)
        {
            return Character_Handler.Characters[CHIndex].boneAttachRotation[BoneIndex];
        }

        /// <summary>
        /// Call once per frame before any instance update or draw. All instances then share one
        /// frame step and one view matrix.
        /// </summary>
        public static void StaticUpdate(GameTime gameTime, Matrix view)
        {
            GAMETIME = gameTime;
            VIEW = view;
        }

        /// <summary>
        /// Update path driven by a forward vector fv. Attached effects are first updated from last
        /// frame's pose and time, then the world matrix is rebuilt, the clip and timer advance, and
        /// sounds fire. It returns true on the frame the clip completes a pass.
        /// </summary>
        public bool PlayerUpdate(Vector3 fv)
        {
            if (particleSystem != null)
            {
                for (int i = 0; i < particleSystem.Length; i++)
                {
                    // Start frames are seconds, so 0.4 becomes 400 ms. The particle updates from
                    // the first frame where elapsedTime reaches 400 ms; a start frame of 0 updates
                    // from the very first frame because the test is <=.
                    if (((Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame[i] * 1000) <= elapsedTime.TotalMilliseconds))
                    {
                        particleSystem[i].Update((float)GAMETIME.ElapsedGameTime.TotalSeconds, getBoneTransforms(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex[i]));
                    }
                }
            }

            if (projectiles != null)
            {
                for (int i = 0; i < projectiles.Length; i++)
                {
                    int BoneID = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex[i];
                    Matrix boneTransforms = getBoneTransforms(BoneID);
                    // The target is the Player's position raised by 0.5 on Y.
                    Vector3 target = Player.translate;
                    target.Y = target.Y + 0.5f;
                    bool Fire = false;
                    // Each projectile fires once per clip pass. The added flag blocks a second
                    // fire until the clip wraps or a new animation starts. Each instance keeps
                    // its own flags, set up by loadProjectiles.
                    if (((Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame[i] * 1000) < (elapsedTime.TotalMilliseconds))
                        && !projectileFired[i])
                    {
                        Fire = true;
                        projectileFired[i] = true;
                    }

                    // Update runs every frame so projectiles in flight keep moving. Fire is true
                    // only on the frame the start threshold is first passed. The test uses a
                    // strict <, so a start frame of 0 fires on the first frame where elapsedTime
                    // is above zero.
                    projectiles[i].Update((float)GAMETIME.ElapsedGameTime.TotalSeconds, boneTransforms, target, Fire);
                }
            }

            // Rebuilt from identity each call, so nothing from the last frame's orientation
            // carries over.
            playerWorld = Matrix.Identity;
            playerWorld.Forward = fv;

            //Calculate Right vector
            playerWorld.Right = Vector3.Cross(playerWorld.Forward, Vector3.Up);
            playerWorld.Right = Vector3.Normalize(playerWorld.Right);

            //Calculate Up vector
            playerWorld.Up = Vector3.Cross(playerWorld.Right, playerWorld.Forward);
            playerWorld.Up = Vector3.Normalize(playerWorld.Up);

            //Turn around 180
            playerWorld = playerWorld *  Matrix.CreateRotationY(MathHelper.Pi);

            // The rotation leaves the translation at zero, so this adds to nothing and ends up
            // equal to translate.
            playerWorld.Translation += translate;

            //Update Var
            elapsedTime += GAMETIME.ElapsedGameTime;

            //Animate
            AnimPlayer.Update(GAMETIME.ElapsedGameTime, true, playerWorld);


            // A sound starts once its start frame passes and stays marked as playing. The wrap
            // below does not clear that mark, so each sound plays once per startAnimation, not
            // once per loop.
            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds > 0)
            {
                for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds; i++)
                {
                    if ((!Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i])
                        && Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame[i] * 1000 < elapsedTime.TotalMilliseconds)
                    {
                        // Emits as the Player type under this instance's worldID, at the camera
                        // position.
                        Sound_Handler.Play(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames[i], SoundEmitterType.Player, worldID, Camera.Position);
                        Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i] = true;
                    }
                }
            }

            // On wrap any overshoot is dropped. For example, 1.05 s into a 1.0 s clip restarts at
            // zero. The fired flags and the shared added flags are cleared so projectiles can fire
            // again on the next pass.
            if (elapsedTime >= AnimPlayer.CurrentClip.Duration)
            {
                elapsedTime = TimeSpan.Zero;
                if (projectileFired != null) Array.Clear(projectileFired, 0, projectileFired.Length);
                for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles; i++)
                {
                    Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag[i] = false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enemy update path. When update is false, the AI, health check, particles and timer are
        /// skipped and the animation advances by zero time, so the pose only follows the new world
        /// matrix. Projectiles and sounds are still processed. It returns true only on the frame
        /// the death clip finishes a pass.
        /// </summary>
        public bool update(bool update)
        {
            // With a look-at type set, the heading turns toward the computed target. Otherwise
            // Forward is fixed to Vector3.Backward before the basis is rebuilt.
            if (lookatType != EnemyLookATType.NONE)
            {
                getLookAtPosition();
                lookAT(lookAtPosition);
            }
            else
            {
                playerWorld.Forward = Vector3.Backward;
            }

            //Calculate Right vector
            playerWorld.Right = Vector3.Cross(playerWorld.Forward, Vector3.Up);
            playerWorld.Right = Vector3.Normalize(playerWorld.Right);

            //Calculate Up vector
            playerWorld.Up = Vector3.Cross(playerWorld.Right, playerWorld.Forward);
            playerWorld.Up = Vector3.Normalize(playerWorld.Up);

            //Turn around 180
            playerWorld = playerWorld * Matrix.CreateRotationY(MathHelper.Pi);

            // Assigned rather than added, so it overwrites whatever translation the rotation left.
            playerWorld.Translation = translate;

            if (update)
            {                
                if (particleSystem != null)
                {
                    for (int i = 0; i < particleSystem.Length; i++)
                    {
                        if (((Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame[i] * 1000) <= elapsedTime.TotalMilliseconds))
                        {
                            particleSystem[i].Update((float)GAMETIME.ElapsedGameTime.TotalSeconds, getBoneTransforms(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex[i]));
                        }
                    }
                }

                // Once death is requested or playing, the AI is skipped and health is pinned to
                // zero, so later damage cannot take it below zero.
                if (AIStatus != "death" && Switch2Status != "death")
                {
                    // Requesting death and calling StateManager at once starts the death clip on
                    // this frame.
                    if (currentHealth <= 0)
                    {
                        Switch2Status = "death";
                        StateManager();
                    }
                    else
                    {
                        // The hit test runs every frame while alive, before the AI timer is
                        // checked.
                        CollisionDetectionPlayer();
                        // Adds the whole-millisecond component of the frame time. A 16.67 ms frame
                        // adds 16.
                        AITimer += GAMETIME.ElapsedGameTime.Milliseconds;
                        // For example, with AIInterval 1500 the decision fires on the frame where
                        // the sum reaches 1500, then a new interval is drawn.
                        if (AITimer >= AIInterval)
                        {
                            DoAI = true;
                            AITimer = 0;
                            DoMeleeCollision = true;
                            AIInterval = GetRandomFloat(Character_Handler.getAILowerLimit(CHIndex), Character_Handler.getAIUpperLimit(CHIndex));
                        }
                        //MAINAI

                        if (lookatType == 0)
                        {
                            float distance = Vector3.Distance(translate, Player.translate);
                            // Leaving the current clip's band between minRange and Range forces a
                            // decision this frame and re-arms melee. With Range 5, a Player 6
                            // units away triggers it.
                            if (distance > Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].Range ||
                                distance < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].minRange)
                            {
                                DoMeleeCollision = true;
                                DoAI = true;
                            }
                        }
                        if (DoAI)
                        {
                            // Picks a new clip for the current distance and may start it through
                            // StateManager.
                            AI_Update();
                        }
                    }
                }
                else
                {
                    currentHealth = 0;
                }               
                // The timer only advances on active updates, so a frozen character keeps its clip
                // time.
                elapsedTime += GAMETIME.ElapsedGameTime;
            }
            //Animate

            if (update)
            {
                AnimPlayer.Update(GAMETIME.ElapsedGameTime, true, playerWorld);
            }
            else
            {
                // Passing zero time keeps the pose frozen while the bones are still recomputed
                // with the current world matrix.
                AnimPlayer.Update(TimeSpan.Zero, true, playerWorld);
            }


            //Update Projectiles
            if (projectiles != null)
            {
                for (int i = 0; i < projectiles.Length; i++)
                {
                    int BoneID = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex[i];
                    Matrix boneTransforms = getBoneTransforms(BoneID);
                    Vector3 target = Player.translate;
                    target.Y = target.Y + 0.5f;
                    bool Fire = false;

                    if (((Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame[i] * 1000) < (elapsedTime.TotalMilliseconds))
                        && !projectileFired[i])
                    {
                        Fire = true;
                        projectileFired[i] = true;
                    }

                    projectiles[i].Update((float)GAMETIME.ElapsedGameTime.TotalSeconds, boneTransforms, target, Fire);
                }
            }

            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds > 0)
            {
                for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds; i++)
                {
                    if ((!Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i])
                        && Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame[i] * 1000 < elapsedTime.TotalMilliseconds)
                    {                       
                        // Emits as the Character type under this instance's worldID.
                        Sound_Handler.Play(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames[i], SoundEmitterType.Character, worldID, Camera.Position);
                        Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i] = true;
                    }
                }
            }

            if (elapsedTime >= AnimPlayer.CurrentClip.Duration)
            {
                elapsedTime = TimeSpan.Zero;
                for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles; i++)
                {
                    Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag[i] = false;
                }
                if (projectileFired != null) Array.Clear(projectileFired, 0, projectileFired.Length);
                DoAI = true;
                // Only a completed death pass returns true, which tells the caller the death clip
                // has played through.
                if (AIStatus == "death")
                {                    
                    return true;
                }
            }
            // Cleared at the end of each call, so an AI decision runs only on frames where the
            // interval or the range check set it.
            DoAI = false;            
            return false;
        }

        /// <summary>
        /// Update path for a caller-given rotation and projectile target. The Forward already in
        /// playerWorld is kept and turned by rotateSpeed radians on every call, so the rotation
        /// accumulates. At 0.01 per call and 60 calls a second it turns about 0.6 radians a second.
        /// There is no AI or health logic here.
        /// </summary>
        public bool update(Vector3 projectileTargetPos, float rotateSpeed)
        {
            if (particleSystem != null)
            {
                for (int i = 0; i < particleSystem.Length; i++)
                {
                    if (((Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame[i] * 1000) <= elapsedTime.TotalMilliseconds))
                    {
                        particleSystem[i].Update((float)GAMETIME.ElapsedGameTime.TotalSeconds, getBoneTransforms(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex[i]));
                    }
                }
            }

            //Calculate Right vector
            playerWorld.Right = Vector3.Cross(playerWorld.Forward, Vector3.Up);
            playerWorld.Right = Vector3.Normalize(playerWorld.Right);

            //Calculate Up vector
            playerWorld.Up = Vector3.Cross(playerWorld.Right, playerWorld.Forward);
            playerWorld.Up = Vector3.Normalize(playerWorld.Up);

            playerWorld = playerWorld * Matrix.CreateRotationY(rotateSpeed);

            // Set directly after the rotation so spinning never moves the character off its
            // position.
            playerWorld.Translation = translate;

            //Update Var
            elapsedTime += GAMETIME.ElapsedGameTime;

            //Animate
            AnimPlayer.Update(GAMETIME.ElapsedGameTime, true, playerWorld);

            //Update Projectiles
            if (projectiles != null)
            {
                for (int i = 0; i < projectiles.Length; i++)
                {
                    int BoneID = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex[i];
                    Matrix boneTransforms = getBoneTransforms(BoneID);

                    bool Fire = false;
                    if (((Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame[i] * 1000) < (elapsedTime.TotalMilliseconds))
                        && !projectileFired[i])
                    {
                        Fire = true;
                        projectileFired[i] = true;
                    }

                    // The caller's target is used as given, with none of the 0.5 lift the other
                    // paths add.
                    projectiles[i].Update((float)GAMETIME.ElapsedGameTime.TotalSeconds, boneTransforms, projectileTargetPos, Fire);
                }
            }

            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds > 0)
            {
                for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds; i++)
                {
                    if ((!Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i])
                        && Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame[i] * 1000 < elapsedTime.TotalMilliseconds)
                    {                       
                        // Sounds on this path emit as the BackGround type with the fixed ID 1, not
                        // with worldID.
                        Sound_Handler.Play(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames[i], SoundEmitterType.BackGround, 1, Camera.Position);
                        Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i] = true;
                    }
                }
            }

            if (elapsedTime >= AnimPlayer.CurrentClip.Duration)
            {
                elapsedTime = TimeSpan.Zero;
                if (projectileFired != null) Array.Clear(projectileFired, 0, projectileFired.Length);
                for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles; i++)
                {
                    Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag[i] = false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the current clip's HitPoints to the Player at most once per call. Clips with
        /// HitPoints of zero or less never hit. When the clip has projectiles, any projectile
        /// collision counts. Otherwise the animation's global box is tested against the Player's
        /// box, gated by DoMeleeCollision.
        /// </summary>
        void CollisionDetectionPlayer()
        {
            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].HitPoints > 0)
            {
                bool hit = false;
                if (projectiles != null)
                {
                    for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles; i++)
                    {
                        int check = projectiles[i].collision(Player.getGlobalBoundingBox());
                        // A return of -1 from collision means no hit; the first projectile that
                        // reports one ends the search.
                        if (check != -1)
                        {
                            hit = true;
                            break;
                        }
                    }
                }
                else
                {
                    if (DoMeleeCollision)
                    {
                        BoundingBox bigbox = Player.getGlobalBoundingBox();
                        ContainmentType contain = AnimPlayer.GetGlobalBox().Contains(bigbox);
                        // Anything other than Disjoint, whether overlapping or fully containing,
                        // counts as a melee hit.
                        if (contain != ContainmentType.Disjoint)
                        {
                            hit = true;
                            // Blocks further melee damage until the AI tick or the range check
                            // re-arms it.
                            DoMeleeCollision = false;
                        }
                    }
                }
                if (hit)
                {
                    // Passes a negative amount, so HitPoints 10 lowers the Player's health by 10.
                    Player.setHealth(-Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].HitPoints);
                }
            }
        }

        public void respawn()
        {
        }

        /// <summary>
        /// Smaller values put the look-at point closer to the end box face. At 1 the target lies on
        /// the face itself.
        /// </summary>
        public void setLookATVectorScale(float scale)
        {
            lookatVectorScale = scale;
        }

        /// <summary>
        /// Fills lookAtPosition. For the zero-valued type it is the Player's position. For a
        /// finish-box type it is a point at the character's height, part of the way toward the
        /// chosen face of the level end box. For example, with translate.Z 0, Min.Z 50 and scale
        /// 10, Z1 is 5 and X is the random lookatValue.
        /// </summary>
        void getLookAtPosition()
        {
            if (lookatType == 0)
            {
                lookAtPosition = Player.translate;
            }
            else if (lookatType == EnemyLookATType.FinishBoxMinZ)
            {
                float Z1 = translate.Z + (SceneBoundingBoxes.LevelEndBox.Min.Z - translate.Z) / lookatVectorScale;
                lookAtPosition = new Vector3(lookatValue, translate.Y, Z1);
            }
            else if (lookatType == EnemyLookATType.FinishBoxMinX)
            {
                float X1 = translate.X + (SceneBoundingBoxes.LevelEndBox.Min.X - translate.X) / lookatVectorScale;
                lookAtPosition = new Vector3(X1, translate.Y, lookatValue);
            }
            else if (lookatType == EnemyLookATType.FinishBoxMaxZ)
            {
                float Z1 = translate.Z + (SceneBoundingBoxes.LevelEndBox.Max.Z - translate.Z) / lookatVectorScale;
                lookAtPosition = new Vector3(lookatValue, translate.Y, Z1);

            }
            else if (lookatType == EnemyLookATType.FinishBoxMaxX)
            {
                float X1 = translate.X + (SceneBoundingBoxes.LevelEndBox.Max.X - translate.X) / lookatVectorScale;
                lookAtPosition = new Vector3(X1, translate.Y, lookatValue);
            }
        }

        /// <summary>
        /// Chooses the next clip by distance to the Player. It gathers every non-idle clip whose
        /// band strictly contains the distance, with both ends excluded, and picks one uniformly.
        /// For example, at distance 4, clips with bands (0,5) and (3,10) both qualify and each has
        /// a one-in-two chance. With no candidate it uses "idle", or index 0 if there is no idle
        /// clip.
        /// </summary>
        void AI_Update()
        {

            float distance = Vector3.Distance(Player.translate, translate);

            int randomNumber_Status = 0;

            IList<int> VailidAnimationIndexes = new List<int>();

            // Walks attachedItems by length and reads AnimationName at the same index, so the two
            // arrays are expected to line up clip by clip.
            for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems.Length; i++)
            {
                if ((distance < Character_Handler.Characters[CHIndex].attachedItems[i].Range) && (distance > Character_Handler.Characters[CHIndex].attachedItems[i].minRange)
                    && Character_Handler.Characters[CHIndex].AnimationName[i] != "idle")
                {
                    VailidAnimationIndexes.Add(i);
                }
            }
            if (VailidAnimationIndexes.Count == 0)
            {
                int IDleIndex = -1;
                for (int i = 0; i < Character_Handler.Characters[CHIndex].numAnimations; i++)
                {
                    if (Character_Handler.Characters[CHIndex].AnimationName[i] == "idle")
                    {
                        IDleIndex = i;
                        break;
                    }
                }
                if (IDleIndex == -1)
                {
                    IDleIndex = 0;
                }

                VailidAnimationIndexes.Add(IDleIndex);
            }

            // The upper bound is exclusive, so the result is always a valid index into the
            // candidate list.
            int randomAnimationIndex = GetRandomInt(0, VailidAnimationIndexes.Count);
            randomNumber_Status = VailidAnimationIndexes[randomAnimationIndex];


            // Redraws the random look coordinate on every decision, so finish-box walkers change
            // their aim over time.
            changeLookAtPosition();
            // If the chosen clip is the one already playing, StateManager sees no change and the
            // clip is not restarted.
            Switch2Status = Character_Handler.Characters[CHIndex].AnimationName[randomNumber_Status];
            StateManager();
        }

        /// <summary>
        /// For the MinZ and MaxZ faces it picks a random X across the end box; for the MinX and
        /// MaxX faces, a random Z. Any other type leaves lookatValue as it was.
        /// </summary>
        public void changeLookAtPosition()
        {
            if (lookatType == EnemyLookATType.FinishBoxMinZ)
            {
                lookatValue = GetRandomFloat(SceneBoundingBoxes.LevelEndBox.Min.X, SceneBoundingBoxes.LevelEndBox.Max.X);
            }
            else if (lookatType == EnemyLookATType.FinishBoxMinX)
            {
                lookatValue = GetRandomFloat(SceneBoundingBoxes.LevelEndBox.Min.Z, SceneBoundingBoxes.LevelEndBox.Max.Z);
            }
            else if (lookatType == EnemyLookATType.FinishBoxMaxZ)
            {
                lookatValue = GetRandomFloat(SceneBoundingBoxes.LevelEndBox.Min.X, SceneBoundingBoxes.LevelEndBox.Max.X);
            }
            else if (lookatType == EnemyLookATType.FinishBoxMaxX)
            {
                lookatValue = GetRandomFloat(SceneBoundingBoxes.LevelEndBox.Min.Z, SceneBoundingBoxes.LevelEndBox.Max.Z);
            }
        }

        /// <summary>
        /// Turns YRot toward the target in the XZ plane through Asset_Handler.TurnToFace, passing
        /// 0.9 as the last argument. Forward becomes the unit vector (cos YRot, 0, sin YRot), so
        /// height differences never tilt the model.
        /// </summary>
        public void lookAT(Vector3 target)
        {
            float newYRot = Asset_Handler.TurnToFace(new Vector2(translate.X, translate.Z), new Vector2(target.X, target.Z),
            YRot, 0.9f);

            YRot = newYRot;

            Vector2 dirVector = new Vector2((float)Math.Cos(YRot), (float)Math.Sin(YRot));
            playerWorld.Forward = new Vector3(dirVector.X, 0, dirVector.Y);
        }

        /// <summary>
        /// Starts the clip named by Switch2Status only when it differs from AIStatus, then records
        /// it as the current status. The name is lowercased first because the clip lookup is
        /// case-sensitive.
        /// </summary>
        void StateManager()
        {
            if (Switch2Status != AIStatus)
            {
                string AniName = Switch2Status.ToString();
                AniName = AniName.ToLower();
                startAnimation(AniName);

                AIStatus = Switch2Status;
            }
        }

        /// <summary>
        /// Steps by the current clip's MovementSpeed along the given vector once per call, with no
        /// frame-time scaling. A speed of zero or less leaves the position unchanged. It returns
        /// the new position.
        /// </summary>
        public Vector3 move(Vector3 forwardVector)
        {
            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].MovementSpeed > 0)
            {                
                translate = translate + (forwardVector * Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].MovementSpeed);                
            }
            return translate;
        }
        /// <summary>
        /// Steps opposite playerWorld.Forward because the world matrix carries a half-turn. For
        /// example, speed 0.1 moves 0.1 units along -Forward, provided Forward has unit length.
        /// </summary>
        public void move(float speed)
        {
            
            if (speed > 0)
            {
                translate = translate + (-playerWorld.Forward* speed);
            }
        }
        public void move(Vector3 forwardVector,float speed)
        {
            if (speed > 0)
            {
                translate = translate + (forwardVector * speed);
            }
        }

        /// <summary>
        /// Like move(float), but the step length is the current clip's MovementSpeed.
        /// </summary>
        public void move()
        {
            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].MovementSpeed > 0)
            {
                translate = translate + (-playerWorld.Forward * Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].MovementSpeed);
            }

        }

        /// <summary>
        /// A negative increment only records a "hurt" request; no clip starts here. Health is not
        /// clamped, and update(bool) starts death once it reaches zero or below.
        /// </summary>
        public void setHealth(float increment)
        {
            if (increment < 0)
            {
                Switch2Status = "hurt";
            }
            currentHealth = currentHealth + increment;
        }

        public Matrix getWorld()
        {
            return playerWorld;
        }

        public float getYOffset()
        {
            return Character_Handler.getYOffset(CHIndex);
        }

        public string getHealthHUDFG()
        {
            return Character_Handler.Characters[CHIndex].HealthhudFG;
        }

        public string getHealthHUDBG()
        {
            return Character_Handler.Characters[CHIndex].HealthhudBG;
        }

        /// <summary>
        /// Writes the shared type data as plain text, one value per line. First come six values per
        /// bone (translation X Y Z, then rotation X Y Z). Then, for each clip: particle count with
        /// name, bone and start frame per particle; projectile count with the same three per
        /// projectile; sound count with name and start frame per sound; then HitPoints, minRange,
        /// Range and MovementSpeed. A reader must use the same order. Two bones and one clip with
        /// no attachments give 12 + 3 + 4 = 19 lines.
        /// </summary>
        public void save(string FilePath)
        {
            FileInfo to = new FileInfo(FilePath);
            // CreateText replaces any existing file at the path.
            StreamWriter writer = to.CreateText();

            for (int i = 0; i < Character_Handler.Characters[CHIndex].NumBones; i++)
            {
                writer.WriteLine(Character_Handler.Characters[CHIndex].boneAttachTranslation[i].X);
                writer.WriteLine(Character_Handler.Characters[CHIndex].boneAttachTranslation[i].Y);
                writer.WriteLine(Character_Handler.Characters[CHIndex].boneAttachTranslation[i].Z);
                writer.WriteLine(Character_Handler.Characters[CHIndex].boneAttachRotation[i].X);
                writer.WriteLine(Character_Handler.Characters[CHIndex].boneAttachRotation[i].Y);
                writer.WriteLine(Character_Handler.Characters[CHIndex].boneAttachRotation[i].Z);
            }

            for (int i = 0; i < Character_Handler.Characters[CHIndex].numAnimations; i++)
            {
                int numParticles = Character_Handler.Characters[CHIndex].attachedItems[i].numParticles;
                writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].numParticles);
                for (int k = 0; k < numParticles; k++)
                {
                    writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].particleName[k]);
                    writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].ParticleBoneIndex[k]);
                    writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].ParticleStartEmissionFrame[k]);
                }

                int numProjectiles = Character_Handler.Characters[CHIndex].attachedItems[i].numProjectiles;
                writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].numProjectiles);
                for (int k = 0; k < numProjectiles; k++)
                {
                    writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].ProjectileName[k]);
                    writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].ProjectileBoneIndex[k]);
                    writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].ProjectileStartEmissionFrame[k]);
                }

                int numSounds = Character_Handler.Characters[CHIndex].attachedItems[i].numSounds;
                writer.WriteLine(numSounds);
                for (int k = 0; k < numSounds; k++)
                {
                    writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].soundNames[k]);
                    writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].soundStartFrame[k]);
                }

                writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].HitPoints);
                writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].minRange);
                writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].Range);
                writer.WriteLine(Character_Handler.Characters[CHIndex].attachedItems[i].MovementSpeed);
            }
            writer.Close();
            writer.Dispose();
        }

        /// <summary>
        /// Writes one line per clip as the name, " : ", then the clip's Duration in TimeSpan text
        /// form, such as idle : 00:00:01.5000000.
        /// </summary>
        public void saveAnimationDurations(string FilePath)
        {
            FileInfo to = new FileInfo(FilePath);
            StreamWriter writer = to.CreateText();

            for (int i = 0; i < Character_Handler.Characters[CHIndex].numAnimations; i++)
            {
                string anim = Character_Handler.Characters[CHIndex].AnimationName[i];
                writer.WriteLine(anim + " : " + Character_Handler.Characters[CHIndex].skinningData.AnimationClips[anim].Duration);
            }
            writer.Close();
            writer.Dispose();

        }

        public Matrix[] getWorldTransformations()
        {
            return AnimPlayer.GetWorldTransforms();
        }

        public int getBBNumberOFmeshBoxes()
        {
            return AnimPlayer.GetMeshBoxes().Count;
        }

        public IList<BoundingBox> getBBMeshBoxes()
        {
            return AnimPlayer.GetMeshBoxes();
        }

        public IList<int> getBBBoneIDs()
        {
            return AnimPlayer.GetBBBoneIds();
        }

        public Vector3[][] getBBCorners()
        {
            return AnimPlayer.GetBBCorners();
        }

        public BoundingBox getGlobalBox()
        {
            return AnimPlayer.GetGlobalBox();
        }

        public List<BoundingBox> getMeshBoxes()
        {
            return AnimPlayer.GetMeshBoxes();
        }

        public string[] getBoneNames()
        {
            string[] boneNames = new string[Character_Handler.Characters[CHIndex].NumBones];
            for (int i = 0; i < Character_Handler.Characters[CHIndex].NumBones; i++)
            {
                boneNames[i] = Character_Handler.Characters[CHIndex].SkinnedModel.Bones[i].Name;
            }
            return boneNames;
        }

        /// <summary>
        /// Builds an attachment transform. The offset rotation (X, then Y, then Z) and the offset
        /// translation are applied in the bone's space, then the bone's world transform. The offset
        /// table is read two slots above the bone number, so bone 5 uses offset slot 7 with world
        /// transform 5.
        /// </summary>
        public Matrix getBoneTransforms(int boneNumber)
        {
            Matrix[] boneTransforms = AnimPlayer.GetWorldTransforms();
            Vector3 boneAttachTranslation = getAttachTranslation(boneNumber + 2);
            Vector3 boneAttachRotation = getAttachRotation(boneNumber + 2);

            Matrix BA = Matrix.CreateRotationX(boneAttachRotation.X) * Matrix.CreateRotationY(boneAttachRotation.Y) * Matrix.CreateRotationZ(boneAttachRotation.Z) * Matrix.CreateTranslation(boneAttachTranslation);
            Matrix particleTransforms = BA * boneTransforms[boneNumber];
            return particleTransforms;
        }

        /// <summary>
        /// Draws with the caller's projection and a named technique, and marks CT as Contains
        /// without testing the frustum. Particles and projectiles drawn after it are therefore
        /// never culled.
        /// </summary>
        public void drawSimple(Matrix ProjectionMatrix, string TechName)
        {
            Matrix[] boneTransforms = AnimPlayer.GetSkinTransforms();            

            CT = ContainmentType.Contains;

            foreach (ModelMesh mesh in Character_Handler.Characters[CHIndex].SkinnedModel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Every mesh effect must provide a technique with this name.
                    effect.CurrentTechnique = effect.Techniques[TechName];
                    if (Character_Handler.Characters[CHIndex].TextureSet != null)
                    {
                        effect.Parameters["TextureEnabled"].SetValue(true);
                        effect.Parameters["Texture"].SetValue(Character_Handler.Characters[CHIndex].TextureSet);
                    }
                    else
                    {
                        effect.Parameters["TextureEnabled"].SetValue(false);
                    }
                    effect.Parameters["Bones"].SetValue(boneTransforms);
                    effect.Parameters["Projection"].SetValue(ProjectionMatrix);
                    effect.Parameters["View"].SetValue(VIEW);
                }

                mesh.Draw();
            }
        }

        public int getNumBones()
        {
            return Character_Handler.Characters[CHIndex].NumBones;
        }

        /// <summary>
        /// True when the last stored test was Contains or Intersects.
        /// </summary>
        public bool getViewFrustumContainment()
        {
            if (CT != ContainmentType.Disjoint)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws the skinned model and stores the frustum result of its global box in CT. Meshes
        /// are drawn whether or not the box is visible; CT only gates the effects drawn later.
        /// "Toon" lights from the two nearest point lights, "DirectionalLightSpecular" uses the
        /// global light plus hue, and any other name falls back to SkinnedModelTechnique with hue
        /// only.
        /// </summary>
        public void draw(string TechName)
        {
            Matrix[] boneTransforms = AnimPlayer.GetSkinTransforms();
            Matrix[] worldTransform = AnimPlayer.GetWorldTransforms();

            BoundingFrustum bf = new BoundingFrustum(VIEW * PROJECTION);
            // Tests with the static VIEW and PROJECTION, which StaticUpdate and StaticInt must
            // have set.
            CT = bf.Contains(AnimPlayer.GetGlobalBox());            

            

            foreach (ModelMesh mesh in Character_Handler.Characters[CHIndex].SkinnedModel.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.Parameters["View"].SetValue(VIEW);
                    effect.Parameters["EyeLoc"].SetValue(Camera.Position);
                    effect.Parameters["Projection"].SetValue(PROJECTION);
                    if (Character_Handler.Characters[CHIndex].TextureSet != null)
                    {
                        effect.Parameters["TextureEnabled"].SetValue(true);
                        effect.Parameters["Texture"].SetValue(Character_Handler.Characters[CHIndex].TextureSet);
                    }
                    else
                    {
                        effect.Parameters["TextureEnabled"].SetValue(false);
                    }
                    effect.Parameters["Bones"].SetValue(boneTransforms);
                    effect.Parameters["Env_Texture"].SetValue(reflectionMap);
                    if (TechName == "Toon")
                    {
                        effect.CurrentTechnique = effect.Techniques[TechName];
                        effect.Parameters["lightEnabled"].SetValue(true);
                        Vector3 A = playerWorld.Translation;
                        int NearestLightID = Point_Light.getNearestLightID(A);
                        Vector3 toLight = new Vector3(Point_Light.getPosition(NearestLightID).X, Point_Light.getPosition(NearestLightID).Y, Point_Light.getPosition(NearestLightID).Z);
                        // Direction from the character to the light, normalized. A light placed
                        // exactly at the character's position gives a zero vector, which
                        // normalizes to NaN.
                        Vector3 lightDir = toLight - A;
                        lightDir.Normalize();

                        effect.Parameters["lightDir1"].SetValue(lightDir);
                        Vector4 color = Point_Light.getColor(NearestLightID);
                        effect.Parameters["lightColor1"].SetValue(color);

                        int NextNearestLightID = Point_Light.getSecondNearestLightID(A);
                        toLight = new Vector3(Point_Light.getPosition(NextNearestLightID).X, Point_Light.getPosition(NextNearestLightID).Y, Point_Light.getPosition(NextNearestLightID).Z);
                        lightDir = toLight - A;
                        lightDir.Normalize();

                        effect.Parameters["lightDir2"].SetValue(lightDir);
                        color = Point_Light.getColor(NextNearestLightID);
                        effect.Parameters["lightColor2"].SetValue(color);

                    }
                    else if (TechName == "DirectionalLightSpecular")
                    {
                        effect.CurrentTechnique = effect.Techniques[TechName];
                        // Rotating colors about the grey axis (1,1,1) by HUE degrees shifts hue
                        // and leaves greys unchanged. At 0 degrees the matrix is identity, and at
                        // 120 degrees the three color channels cycle.
                        Vector3 q = new Vector3(1, 1, 1);
                        q.Normalize();
                        Matrix colorMat = Matrix.CreateFromAxisAngle(q, MathHelper.ToRadians(HUE));
                        effect.Parameters["colorMatrix"].SetValue(colorMat);
                        effect.Parameters["lightDir1"].SetValue(Graphics_Settings.LightDir);
                        effect.Parameters["lightColor1"].SetValue(new Vector4(Graphics_Settings.LightColor, 1.0f));
                        if (Character_Handler.Characters[CHIndex].SpecularTexture != null)
                        {
                            effect.Parameters["sTexture"].SetValue(Character_Handler.Characters[CHIndex].SpecularTexture);
                        }
                        else
                        {
                            // Uses the shared glow map when this type has no specular texture, so
                            // sTexture is always set.
                            effect.Parameters["sTexture"].SetValue(Asset_Handler.glowMap);
                        }

                    }
                    else
                    {
                        effect.CurrentTechnique = effect.Techniques["SkinnedModelTechnique"];
                        Vector3 q = new Vector3(1, 1, 1);
                        q.Normalize();
                        Matrix colorMat = Matrix.CreateFromAxisAngle(q, MathHelper.ToRadians(HUE));
                        effect.Parameters["colorMatrix"].SetValue(colorMat);
                        if (Character_Handler.Characters[CHIndex].SpecularTexture != null)
                        {
                            effect.Parameters["sTexture"].SetValue(Character_Handler.Characters[CHIndex].SpecularTexture);
                        }
                        else
                        {
                            effect.Parameters["sTexture"].SetValue(Asset_Handler.glowMap);
                        }

                    }
                }

                mesh.Draw();
            }
        }

        /// <summary>
        /// Draws one wire box per corner set from the animation player, using the static view and
        /// projection.
        /// </summary>
        public void DrawBoundingBox(bool GMFlag)
        {
            Vector3[][] drawBoundingCorners = AnimPlayer.GetBBCorners();
            for (int i = 0; i < drawBoundingCorners.Length; i++)
            {
                DrawCube(DEVICE, drawBoundingCorners[i]);
            }
        }

        /// <summary>
        /// Draws a flattened planar shadow only when the global box is inside or crossing the
        /// frustum, and stores that test in CT. With the Toon technique the shadow falls away from
        /// the nearest point light; otherwise it uses the global light direction.
        /// </summary>
        public void drawShadow()
        {
            BoundingFrustum bf = new BoundingFrustum(VIEW * PROJECTION);            
            CT = bf.Contains(AnimPlayer.GetGlobalBox());

            if (CT == ContainmentType.Contains || CT == ContainmentType.Intersects)
            {
                Vector3 playerTrans = playerWorld.Translation;
                Vector3 lightDir = Vector3.Zero;
                Vector3 shadColor = Graphics_Settings.shadowColor;
                if (Graphics_Settings.ShaderTechnique == "Toon")
                {
                    int Nearestlight = Point_Light.getNearestLightID(playerTrans);
                    Vector3 toLight = new Vector3(Point_Light.getPosition(Nearestlight).X, Point_Light.getPosition(Nearestlight).Y, Point_Light.getPosition(Nearestlight).Z);
                    lightDir = toLight - playerTrans;
                    lightDir.Normalize();
                }
                else
                {
                    lightDir = Graphics_Settings.LightDir;
                }
                const float Ground = -0.05f;
                // Plane(Up, D) holds the points where y + D = 0, so with Ground at -0.05 the
                // shadow lies on y = 0.05, just above the floor.
                Matrix shadMat = Matrix.CreateShadow(lightDir, new Plane(Vector3.Up, Ground));

                foreach (ModelMesh mesh in Character_Handler.Characters[CHIndex].SkinnedModel.Meshes)
                {
                    foreach (Effect effect in mesh.Effects)
                    {
                        effect.Parameters["View"].SetValue(VIEW);
                        effect.Parameters["Projection"].SetValue(PROJECTION);
                        effect.Parameters["shadowColor"].SetValue(shadColor);
                        effect.CurrentTechnique = effect.Techniques["Shadow"];

                        Matrix[] boneTransforms = AnimPlayer.GetSkinTransforms();
                        for (int i = 0; i < boneTransforms.Length; i++)
                        {
                            // Post-multiplying each skin matrix skins the vertices first and then
                            // flattens them onto the shadow plane.
                            boneTransforms[i] = boneTransforms[i] * shadMat;
                        }
                        effect.Parameters["Bones"].SetValue(boneTransforms);
                    }
                    mesh.Draw();
                }
            }
        }

        /// <summary>
        /// Uses CT from the latest draw, drawShadow or drawSimple call, and applies the same
        /// start-frame rule as the updates, so a particle draws only once its start time has
        /// passed.
        /// </summary>
        public void drawParticles()
        {
            if (CT == ContainmentType.Contains || CT == ContainmentType.Intersects)
            {
                if (particleSystem != null)
                {
                    for (int i = 0; i < particleSystem.Length; i++)
                    {
                        if (((Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame[i] * 1000) <= elapsedTime.TotalMilliseconds))
                        {
                            particleSystem[i].Draw();
                        }
                    }
                }
            }
        }

        public void drawProjectiles()
        {
            if (CT == ContainmentType.Contains || CT == ContainmentType.Intersects)
            {
                if (projectiles != null)
                {
                    for (int i = 0; i < projectiles.Length; i++)
                    {
                        projectiles[i].draw((float)GAMETIME.ElapsedGameTime.TotalSeconds);
                    }
                }
            }
        }


        /// <summary>
        /// Creates one particle node per entry of the current clip, placed at its bone's attachment
        /// transform. Names are found by linear search in Asset_Handler's list, and an unknown name
        /// falls back to the effect with index 0.
        /// </summary>
        public void loadParticles()
        {
            int numOfPar = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles;
            if (numOfPar == 0)
            {
                particleSystem = null;
            }
            else
            {

                particleSystem = new ParticleNode[numOfPar];

                for (int i = 0; i < numOfPar; i++)
                {
                    string currentName = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].particleName[i];
                    int PID = -1;
                    for (int j = 0; j < Asset_Handler.numParticles; j++)
                    {
                        if (Asset_Handler.ParticleEfectName[j] == currentName)
                        {
                            PID = j;
                            break;
                        }
                    }
                    if (PID != -1)
                    {
                        particleSystem[i] = new ParticleNode(Asset_Handler.ParticleEfectName[PID], getBoneTransforms(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex[i]));
                    }
                    else
                    {
                        particleSystem[i] = new ParticleNode(0, getBoneTransforms(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Grows the current clip's three particle arrays by one, keeping existing entries and
        /// adding the new one with start frame 0. Live particle nodes are not rebuilt here, so the
        /// new effect appears only after the next loadParticles, which startAnimation runs.
        /// </summary>
        public void attachParticle(string particleName, int boneID)
        {
            int numOfPar = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles;
            string[] tempStr = new string[numOfPar];
            int[] TempINT = new int[numOfPar];
            float[] tempFrame = new float[numOfPar];
            for (int i = 0; i < numOfPar; i++)
            {
                tempStr[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].particleName[i];
                TempINT[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex[i];
                tempFrame[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame[i];
            }
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles++;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].particleName = new string[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles];
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex = new int[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles];
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame = new float[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles];
            for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles - 1; i++)
            {
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].particleName[i] = tempStr[i];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex[i] = TempINT[i];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame[i] = tempFrame[i];
            }
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles - 1] = boneID;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].particleName[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles - 1] = particleName;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles - 1] = 0.0f;
        }

        /// <summary>
        /// Sets the arrays to null. The getters stay usable because they check numParticles before
        /// indexing.
        /// </summary>
        public void DetachAllParticles()
        {
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles = 0;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].particleName = null;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex = null;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame = null;
        }

        /// <summary>
        /// Rebuilds the arrays one shorter, leaving out ArrayIndex and keeping the order. Removing
        /// index 1 from entries [a, b, c] leaves [a, c].
        /// </summary>
        public void DetachParticle(int ArrayIndex)
        {
            int numOfPar = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles;
            if (numOfPar > 0)
            {
                string[] tempStr = new string[numOfPar];
                int[] TempINT = new int[numOfPar];
                float[] tempFrame = new float[numOfPar];
                for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles; i++)
                {
                    tempStr[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].particleName[i];
                    TempINT[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex[i];
                    tempFrame[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame[i];
                }
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles--;
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].particleName = new string[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex = new int[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame = new float[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles];
                int k = 0;
                for (int i = 0; i < numOfPar; i++)
                {
                    if (i != ArrayIndex)
                    {
                        Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].particleName[k] = tempStr[i];
                        Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex[k] = TempINT[i];
                        Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame[k] = tempFrame[i];
                        k++;
                    }
                }
            }
        }

        public int getNumberParticles()
        {
            return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles;
        }

        /// <summary>
        /// Returns the text "NULL" when the current clip has no particles.
        /// </summary>
        public string getParticleName(int arrayIndex)
        {
            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles != 0)
            {
                return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].particleName[arrayIndex];
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Returns -1 when the current clip has no particles.
        /// </summary>
        public int getParticleBoneattachID(int arrayIndex)
        {
            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numParticles != 0)
            {
                return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleBoneIndex[arrayIndex];
            }
            else
            {
                return -1;
            }
        }

        public void setParticleStartEmissionFrame(int ArrayIndex, float startFrame)
        {
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame[ArrayIndex] = startFrame;
        }

        public float getParticleStartEmissionFrame(int ArrayIndex)
        {
            return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ParticleStartEmissionFrame[ArrayIndex];
        }

        /// <summary>
        /// Creates one projectile per entry of the current clip at its bone's attachment transform,
        /// and allocates fresh fired flags, all false. An unknown name, reported as -1, falls back
        /// to projectile type 0. Zero entries set both arrays to null, which the update loops
        /// check.
        /// </summary>
        public void loadProjectiles(Vector3 playerPos)
        {
            int numOfProjectiles = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles;
            if (numOfProjectiles == 0)
            {
                projectiles = null;
                projectileFired = null;
            }
            else
            {
                projectiles = new Projectiles[numOfProjectiles];
                projectileFired = new bool[numOfProjectiles];
                for (int i = 0; i < numOfProjectiles; i++)
                {
                    int ProjectileIndexID = Asset_Handler.getProjectileArrayIndex(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileName[i]);
                    if (ProjectileIndexID != -1)
                    {
                        projectiles[i] = new Projectiles(ProjectileIndexID, getBoneTransforms(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex[i]));
                    }
                    else
                    {
                        projectiles[i] = new Projectiles(0, getBoneTransforms(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Grows the four parallel projectile arrays of the current clip by one, copying existing
        /// entries including their added flags. The new entry gets start frame 0 and a cleared
        /// flag, and takes effect at the next loadProjectiles.
        /// </summary>
        public void attachProjectile(string projectileName, int boneID)
        {
            int numOfProjectiles = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles;
            string[] tempStr = new string[numOfProjectiles];
            int[] TempINT = new int[numOfProjectiles];
            float[] tempFrame = new float[numOfProjectiles];
            bool[] AddFlag = new bool[numOfProjectiles];
            for (int i = 0; i < numOfProjectiles; i++)
            {
                tempStr[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileName[i];
                TempINT[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex[i];
                tempFrame[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame[i];
                AddFlag[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag[i];
            }
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles++;
            numOfProjectiles = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileName = new string[numOfProjectiles];
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex = new int[numOfProjectiles];
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame = new float[numOfProjectiles];
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag = new bool[numOfProjectiles];
            for (int i = 0; i < numOfProjectiles - 1; i++)
            {
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileName[i] = tempStr[i];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex[i] = TempINT[i];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame[i] = tempFrame[i];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag[i] = AddFlag[i];
            }
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex[numOfProjectiles - 1] = boneID;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileName[numOfProjectiles - 1] = projectileName;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame[numOfProjectiles - 1] = 0.0f;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag[numOfProjectiles - 1] = false;
        }

        /// <summary>
        /// Rebuilds the four arrays one shorter, skipping ArrayIndex. The copy loop runs to the
        /// decremented count plus one, which is the old count.
        /// </summary>
        public void DetachProjectile(int ArrayIndex)
        {
            int numOfPro = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles;
            if (numOfPro > 0)
            {
                string[] tempStr = new string[numOfPro];
                int[] TempINT = new int[numOfPro];
                float[] tempFrame = new float[numOfPro];
                bool[] tempBool = new bool[numOfPro];
                for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles; i++)
                {
                    tempStr[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileName[i];
                    TempINT[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex[i];
                    tempFrame[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame[i];
                    tempBool[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag[i];
                }
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles--;
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileName = new string[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex = new int[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame = new float[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag = new bool[Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles];
                int k = 0;
                for (int i = 0; i < Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles + 1; i++)
                {
                    if (i != ArrayIndex)
                    {
                        Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileName[k] = tempStr[i];
                        Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex[k] = TempINT[i];
                        Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame[k] = tempFrame[i];
                        Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].projectileAddedFlag[k] = tempBool[i];
                        k++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns "NULL" when the current clip has no projectiles.
        /// </summary>
        public string getProjectileName(int arrayIndex)
        {
            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles != 0)
            {
                return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileName[arrayIndex];
            }
            else
            {
                return "NULL";
            }
        }

        public int getNumberProjectiles()
        {
            return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles;
        }

        public int getProjectileBoneattachID(int arrayIndex)
        {
            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numProjectiles != 0)
            {
                return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileBoneIndex[arrayIndex];
            }
            else
            {
                return -1;
            }
        }

        public float getProjectileStartEmissionFrame(int arrayIndex)
        {
            return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame[arrayIndex];
        }

        public void setProjectileStartEmissionFrame(int ArrayIndex, float startFrame)
        {
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].ProjectileStartEmissionFrame[ArrayIndex] = startFrame;
        }

        /// <summary>
        /// Stops every sound of the current clip immediately, whether marked as playing or not, and
        /// clears all playing flags so each can start again. The emitter type is Player when
        /// worldID is -1, otherwise Character.
        /// </summary>
        public void loadSounds()
        {
            int numberSounds = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds;
            for (int i = 0; i < numberSounds; i++)
            {
                SoundEmitterType type = SoundEmitterType.Character;
                if (worldID == -1)
                    type = SoundEmitterType.Player;
                Sound_Handler.Stop(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames[i],
                    Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate, worldID, type);
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i] = false;
            }
        }

        /// <summary>
        /// Like loadSounds, but only sounds marked as playing are stopped.
        /// </summary>
        public void unloadSounds()
        {
            int numberSounds = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds;

            for (int i = 0; i < numberSounds; i++)
            {
                if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i])
                {
                    SoundEmitterType type = SoundEmitterType.Character;
                    if (worldID == -1)
                        type = SoundEmitterType.Player;
                    Sound_Handler.Stop(Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames[i],
                        Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate, worldID, type);
                    Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i] = false;
                }
            }
        }

        public int getWorldID()
        {
            return worldID;
        }

        /// <summary>
        /// Grows the current clip's sound arrays by one with the new sound at start frame 0. All
        /// playing flags, old and new, come back false.
        /// </summary>
        public void attachSound(string soundName)
        {
            int numberSounds = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds;
            string[] tempstrs = new string[numberSounds];
            float[] tempStartFrame = new float[numberSounds];
            for (int i = 0; i < numberSounds; i++)
            {
                tempstrs[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames[i];
                tempStartFrame[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame[i];
            }
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds++;

            numberSounds = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames = new string[numberSounds];
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame = new float[numberSounds];
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying = new bool[numberSounds];
            for (int i = 0; i < numberSounds - 1; i++)
            {
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames[i] = tempstrs[i];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame[i] = tempStartFrame[i];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i] = false;
            }
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames[numberSounds - 1] = soundName;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame[numberSounds - 1] = 0.0f;
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[numberSounds - 1] = false;
        }

        /// <summary>
        /// Always removes the last sound entry. [a, b, c] becomes [a, b], and the survivors keep
        /// their playing flags.
        /// </summary>
        public void detachSound()
        {
            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds > 0)
            {
                int numberSounds = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds;
                string[] tempstrs = new string[numberSounds];
                float[] tempStartFrame = new float[numberSounds];
                bool[] tempFlag = new bool[numberSounds];
                for (int i = 0; i < numberSounds; i++)
                {
                    tempstrs[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames[i];
                    tempStartFrame[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame[i];
                    tempFlag[i] = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i];

                }
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds--;
                numberSounds = Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds;
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames = new string[numberSounds];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame = new float[numberSounds];
                Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying = new bool[numberSounds];
                for (int i = 0; i < numberSounds; i++)
                {
                    Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames[i] = tempstrs[i];
                    Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame[i] = tempStartFrame[i];
                    Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].isPlaying[i] = tempFlag[i];
                }
            }
        }

        /// <summary>
        /// Adds the given offset to the position rather than replacing it, and returns the result.
        /// </summary>
        public Vector3 setTranslate(Vector3 trans)
        {
            translate += trans;
            return translate;
        }

        public Vector3 getPosition()
        {
            return translate;
        }

        /// <summary>
        /// The current clip's MovementSpeed scaled along playerWorld.Forward, as a per-call step
        /// with no time unit.
        /// </summary>
        public Vector3 getVelocity()
        {
            return playerWorld.Forward * (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].MovementSpeed);
        }

        public int getNumberAttachedSounds()
        {
            return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds;
        }

        public string getSoundName(int ArrayIndex)
        {
            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds != 0)
            {
                return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundNames[ArrayIndex];
            }
            else
            {
                return "NULL";
            }
        }

        public float getSoundStartFrame(int ArrayIndex)
        {
            if (Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].numSounds != 0)
            {
                return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame[ArrayIndex];
            }
            else
            {
                // Returns -1 when the current clip has no sounds.
                return -1.0f;
            }
        }

        public void setSoundStartFrame(int ArrayIndex, float startFrame)
        {
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].soundStartFrame[ArrayIndex] = startFrame;
        }

        public float getRange()
        {
            return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].Range;
        }
        public float getRange(int AnimationIndex)
        {
            return Character_Handler.Characters[CHIndex].attachedItems[AnimationIndex].Range;
        }

        /// <summary>
        /// One Range per clip, indexed like AnimationName.
        /// </summary>
        public float[] getAllRange()
        {
            float[] ranges = new float[Character_Handler.Characters[CHIndex].numAnimations];
            for (int i = 0; i < Character_Handler.Characters[CHIndex].numAnimations; i++)
            {
                ranges[i] = Character_Handler.Characters[CHIndex].attachedItems[i].Range;
            }
            return ranges;
        }
        public float getMinRange()
        {
            return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].minRange;
        }
        public float getMinRange(int AnimationIndex)
        {
            return Character_Handler.Characters[CHIndex].attachedItems[AnimationIndex].minRange;
        }

        public float[] getAllMinRange()
        {
            float[] minRanges = new float[Character_Handler.Characters[CHIndex].numAnimations];
            for (int i = 0; i < Character_Handler.Characters[CHIndex].numAnimations; i++)
            {
                minRanges[i] = Character_Handler.Characters[CHIndex].attachedItems[i].minRange;
            }
            return minRanges;
        }

        public void setRange(float range)
        {
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].Range = range;
        }
        public void setMinRange(float range)
        {
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].minRange = range;
        }
        public float getMovementSpeed(int AnimationIdex)
        {
            return Character_Handler.Characters[CHIndex].attachedItems[AnimationIdex].MovementSpeed;
        }
        public float getMovementSpeed()
        {
            return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].MovementSpeed;
        }
        public void setMovementSpeed(float moveSpeed)
        {
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].MovementSpeed = moveSpeed;
        }

        public void setHitPoints(float value)
        {
            Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].HitPoints = value;
        }

        public float getHitPoints(int AnimationIndex)
        {
            return Character_Handler.Characters[CHIndex].attachedItems[AnimationIndex].HitPoints;
        }
        public float getHitPoints()
        {
            return Character_Handler.Characters[CHIndex].attachedItems[currentAnimationIndex].HitPoints;
        }

        public string getName()
        {
            return Name;
        }

        public void setHUE(float hue)
        {
            HUE = hue;
        }

        public int getNumberAnimations()
        {
            return Character_Handler.Characters[CHIndex].numAnimations;
        }

        public string getAnimationName(int AnimIndex)
        {
            return Character_Handler.Characters[CHIndex].AnimationName[AnimIndex];
        }

        public int getID()
        {
            return Character_Handler.getID(CHIndex);
        }

        public float getAILowerLimit()
        {
            return Character_Handler.getAILowerLimit(CHIndex);
        }

        public float getAIUpperLimit()
        {
            return Character_Handler.getAIUpperLimit(CHIndex);
        }

        public float getHealth()
        {
            return Character_Handler.getHealth(CHIndex);
        }

        public float getCurrentHealth()
        {
            return currentHealth;
        }

        /// <summary>
        /// The upper bound is exclusive, so (0, 3) yields 0, 1 or 2, and equal bounds return min.
        /// </summary>
        int GetRandomInt(int min, int max)
        {
            return rand1.Next(min,max);
        }

        /// <summary>
        /// Returns a value in [min, max). With 1000 and 3000 and a draw of 0.25, the result is
        /// 1500.
        /// </summary>
        float GetRandomFloat(float min, float max)
        {
            return (float)rand1.NextDouble() * (max - min) + min;
        }

        /// <summary>
        /// Corners 0 to 3 form one face drawn in red and corners 4 to 7 the opposite face in blue;
        /// green lines join matching corners. A BasicEffect is created and disposed per cube, with
        /// World left as identity so the corners are treated as world positions.
        /// </summary>
        static void DrawCube(GraphicsDevice dev, Vector3[] corners)
        {
            BasicEffect basicEffect = new BasicEffect(dev);

            DrawLine(dev, corners[0], corners[1], Color.Red, basicEffect);
            DrawLine(dev, corners[0], corners[3], Color.Red, basicEffect);
            DrawLine(dev, corners[2], corners[1], Color.Red, basicEffect);
            DrawLine(dev, corners[2], corners[3], Color.Red, basicEffect);

            DrawLine(dev, corners[4], corners[5], Color.Blue, basicEffect);
            DrawLine(dev, corners[4], corners[7], Color.Blue, basicEffect);
            DrawLine(dev, corners[6], corners[5], Color.Blue, basicEffect);
            DrawLine(dev, corners[6], corners[7], Color.Blue, basicEffect);

            DrawLine(dev, corners[4], corners[0], Color.Green, basicEffect);
            DrawLine(dev, corners[5], corners[1], Color.Green, basicEffect);
            DrawLine(dev, corners[3], corners[7], Color.Green, basicEffect);
            DrawLine(dev, corners[2], corners[6], Color.Green, basicEffect);
            basicEffect.Dispose();
        }

        /// <summary>
        /// Draws a single line segment in world space with the static view and projection, applying
        /// the effect's first pass before the draw call.
        /// </summary>
        static void DrawLine(GraphicsDevice dev, Vector3 point1, Vector3 point2, Color color, BasicEffect effect)
        {
            VertexPositionColor[] vertices = new VertexPositionColor[2]
			{
				new VertexPositionColor(point1, color),
				new VertexPositionColor(point2, color)
			};

            effect.VertexColorEnabled = true;
            effect.View = VIEW;
            effect.Projection = PROJECTION;
            effect.CurrentTechnique.Passes[0].Apply();
            dev.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineList, vertices, 0, 1);
        }

    }
}
