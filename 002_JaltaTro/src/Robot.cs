/*
 * Drives one robot: animation playback, an AI that picks the next animation and walks the robot
 * across grid tiles, collision damage, health, and the draw passes for its model, shadow, decals,
 * particles, projectiles and health bar. staticInit loads graphics shared by all robots once.
 * staticUpdate must run each frame before any robot so that elapsed time, view and frustum are
 * current. Update (with AI) or player_Update steps the animator, and a status change goes through
 * stateManager to startAnimation, which reloads that animation's particles and projectiles. moveAI
 * follows the tiles built by calculatePath, and Draw poses the bones and records visibility for
 * the later draw calls.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace JaltaTro
{
    /// <summary>
    /// Per-robot state lives in instance fields. The model, animation table, health maxima and
    /// speeds come from the shared entry Robot_Handler.Robots[RHIndex], so robots with the same
    /// model ID share one model. Static fields hold the device, camera matrices, frame time and
    /// render states used by every robot.
    /// </summary>
    public class Robot
    {
        #region Static Fields and Functions

        /// <summary>
        /// Set by staticInit. The constructor and reSpawn pass it to SM_CustomBoundingBox, so
        /// staticInit has to run before the first robot is built.
        /// </summary>
        private static GraphicsDevice DEVICE;
        /// <summary>
        /// View is replaced by staticUpdate each frame; Projection is set by staticInit or
        /// setProjection.
        /// </summary>
        private static Matrix View, Projection;
        /// <summary>
        /// Frame time shared by all robots, written by staticUpdate and used for AI timers, decal
        /// spacing, particles, projectiles and texture scrolling.
        /// </summary>
        private static float elapsedTime;
        private static Effect eff;
        /// <summary>
        /// Rebuilt from View * Projection in staticUpdate; Draw tests each robot's bounding box
        /// against it.
        /// </summary>
        private static BoundingFrustum BF;

        private static Model healthModel;
        public void setUseAltHealthBarTexture(HEALTHBAR_TEXTURETYPE textureType)
        {
            useALTHealthTexture = textureType;
        }
        /// <summary>
        /// Picks the health bar texture in DrawHealthBar: Enemy and Neutral select the two
        /// alternate textures, and any other value selects the default one.
        /// </summary>
        private HEALTHBAR_TEXTURETYPE useALTHealthTexture = HEALTHBAR_TEXTURETYPE.Player;
        private static Texture2D healthTexture;
        private static Texture2D ALThealthTexture;
        private static Texture2D ALThealthTexture1;

        //Gaurdian BOts Decal Drawing(Singal Static model)
        static Model DecalPlane;
        static Texture2D DecalTexture;
        static Texture2D DeathDecalTexture;

        /// <summary>
        /// One-time load of shared graphics: the cartoon effect, an optional reflection cube map,
        /// the health bar model and textures, the decal model and textures, and the render states
        /// used by Draw, drawDecals and DrawShadow.
        /// </summary>
        static public void staticInit(GraphicsDevice dev, ContentManager Content, ref Matrix proj, bool makeEnvMap)
        {
            DEVICE = dev;

            eff = Content.Load<Effect>(@".\Effects\CartoonEffect");

            // Without an environment map, the directional techniques receive a null Env_Texture.
            if (makeEnvMap)
                reflectionMap = Content.Load<TextureCube>(@".\dtrefmap");
            else
                reflectionMap = null;

            healthModel = Content.Load<Model>(@".\HUD\Health Bars\health");
            // Every part of the health bar model is bound to the cartoon effect, so that effect's
            // parameters control how the bar is drawn.
            foreach (ModelMesh mesh in healthModel.Meshes)
            {
                foreach (ModelMeshPart mmp in mesh.MeshParts)
                {
                    mmp.Effect = eff;
                }
            }
            // These textures are read from compiled asset files through Asset_Handler rather than
            // through the ContentManager.
            healthTexture = Asset_Handler.getTextureFromFilePath(@"./Content/HUD/Health Bars/health_d.xnb");
            ALThealthTexture = Asset_Handler.getTextureFromFilePath(@"./Content/HUD/Health Bars/health_red_d.xnb");
            ALThealthTexture1 = Asset_Handler.getTextureFromFilePath(@"./Content/HUD/Health Bars/health_purple_d.xnb");

            //Gaurdian BOts Decal Drawing
            DecalPlane = Content.Load<Model>(@".\Decals\slm_Move");
            DecalTexture = Asset_Handler.getTextureFromFilePath(@"./Content/Decals/slm_Move_d.xnb");
            DeathDecalTexture = Asset_Handler.getTextureFromFilePath(@"./Content/Decals/slm_Death_d.xnb");

            Projection = proj;

            newBlendState = new BlendState();
            newRasterState = new RasterizerState();
            newDepthStencilState = new DepthStencilState();
            decalRasterState = new RasterizerState();
            newBlendState = BlendState.Opaque;
            newDepthStencilState = DepthStencilState.Default;
            // Robot meshes cull counter-clockwise faces.
            newRasterState.CullMode = CullMode.CullCounterClockwiseFace;
            shadowBlendState = BlendState.AlphaBlend;
            oldBlendState = BlendState.Opaque;

            //Gaurdian BOts Decal Drawing
            decalBlendState = new BlendState();
            decalBlendState.AlphaSourceBlend = Blend.SourceAlpha;
            decalBlendState.AlphaDestinationBlend = Blend.InverseSourceAlpha;
            decalBlendState = BlendState.AlphaBlend;
            // Decals are drawn without culling, so the single flat plane is visible whichever way
            // it is turned.
            decalRasterState.CullMode = CullMode.None;
        }

        /// <summary>
        /// Only stores the matrix; the frustum used for culling is rebuilt from it at the next
        /// staticUpdate.
        /// </summary>
        static public void setProjection(ref Matrix projection)
        {
            Projection = projection;
        }
        #endregion

        #region Fields
        //bot fields
        float currentHealth;
        float currentHealthSecondary;
        /// <summary>
        /// Index into Robot_Handler.Robots, resolved once from modelID. Every lookup of model,
        /// animations, speed and health maxima goes through it.
        /// </summary>
        int RHIndex;
        int modelID;
        int worldID;
        /// <summary>
        /// Index of the playing animation in RB_Animations. It stays -1 until the first
        /// startAnimation, so any real index counts as a change.
        /// </summary>
        int CurrentAnimation = -1;
        Matrix world;
        StaticModelAnimator animator;
        /// <summary>
        /// Per-bone rotation in degrees and translation, copied from the animator on each Update
        /// frame and turned into bone matrices in Draw.
        /// </summary>
        Vector3[] RotationValues, TranslationValues;
        /// <summary>
        /// Latch that limits body-box damage in CollisionDetection to one hit, until startAnimation
        /// or restartAnimation clears it.
        /// </summary>
        bool doneCollision;
        SM_CustomBoundingBox BoundBox;

        Vector3 spawnPosition;

        Vector3 Position;
        /// <summary>
        /// Root_RotationY turns the drawn model. Root_RotationZ leans it by twice the last turn
        /// step. gaurdianBotRotY is the heading angle in the XZ plane, measured from +X, that
        /// lookAT steers.
        /// </summary>
        float Root_RotationZ, Root_RotationY, gaurdianBotRotY;
        /// <summary>
        /// Forward starts as Vector3.Backward (+Z); Right is recomputed as Forward × Up whenever
        /// setForward runs.
        /// </summary>
        Vector3 Forward, Right;
        /// <summary>
        /// Home tile, used for respawning and as the centre for random wandering targets. Tile is
        /// the tile currently occupied and flagged in Grid.
        /// </summary>
        int spawnTile;       //current tile which bot is on
        int Tile;

        /// <summary>
        /// Tiles still to walk, next step first and destination last; moveAI removes Path[0] on
        /// arrival at it.
        /// </summary>
        IList<int> Path = new List<int>();         //stack to store path of bot
        /// <summary>
        /// -1 means no destination. Update treats a moving, idle robot without one as needing a new
        /// AI decision.
        /// </summary>
        int DestinationTile = -1;
        /// <summary>
        /// Both extra speeds are added to the animation's movement speed in move and in lookAT's
        /// turn rate. They are reset to zero on construction and in reSpawn.
        /// </summary>
        float AdditionalSpeed;
        float AdditionalSpeed_upgrades;
        EnemyLookATType lookatType;
        /// <summary>
        /// Random coordinate inside the level end box, chosen in AI_Update for the four finish-box
        /// look-at types.
        /// </summary>
        float lookatValue;

        /// <summary>
        /// Result of the last frustum test in Draw or DrawShadow. drawDecals, drawParticles and
        /// getViewFrustumContainment read it, so they reflect whichever of those two ran last.
        /// </summary>
        ContainmentType viewFrustumContainFlag;
        /// <summary>
        /// Absolute bone transforms. Draw fills this array from the current pose, and
        /// getBoneTransform and DrawShadow read it.
        /// </summary>
        Matrix[] bonesTrasforms;
        ParticleNode[] particleSystem;
        
        /// <summary>
        /// When not -1, every projectile loaded for an animation uses this asset index instead of
        /// the one named by the animation.
        /// </summary>
        public int externProjectileIndex = -1;
        /// <summary>
        /// These four lists run in parallel: entry i of each describes the same projectile, so they
        /// are added to and removed from together.
        /// </summary>
        IList<Projectiles> projectiles = new List<Projectiles>();
        IList<bool>currentAnimationProjectile = new List<bool>();
        IList<int> ProjectileBoneID = new List<int>();
        IList<int> ProjectileEmissionStart = new List<int>();
        #endregion

        #region AI
        //AI Fields
        float AITimer, AIInterval;
        /// <summary>
        /// DoAI requests an AI_Update within the current Update. Update clears it on the way out,
        /// except on the frame an animation ends, which carries the request into the next call.
        /// AIInterval starts at 0, so the very first Update passes the timer check.
        /// </summary>
        bool DoAI;
        string Name;
        /// <summary>
        /// AIStatus is the state being played and switch2Status is the requested one. stateManager
        /// copies the request across and starts the animation with that name.
        /// </summary>
        public string AIStatus = "idle";
        private string switch2Status = "idle";

        /// <summary>
        /// Each robot has its own generator; GetRandomInt and GetRandomFloat draw from it.
        /// </summary>
        private System.Random rand1 = new Random();
        #endregion

        #region Reflection
        //Fields for reflection
        static TextureCube reflectionMap;
        /// <summary>
        /// When set, the directional and textured passes use altDiffuseTexture instead of the
        /// type's diffuse texture.
        /// </summary>
        bool useAltDiffuseTexture;
        Texture2D altDiffuseTexture;
        #endregion

        #region Decal Drawing
        /// <summary>
        /// Four parallel lists with one entry per footprint decal: position, Y rotation, alpha and
        /// width scale. AddDecal appends entries and drawDecals fades them.
        /// </summary>
        IList<Vector3> DecalPositions = new List<Vector3>();
        IList<float> DecalYRot = new List<float>();
        IList<float> decalAlpha = new List<float>();
        IList<float> decalScale = new List<float>();
        /// <summary>
        /// Seconds since the last decal; AddDecal lays a new one each time this reaches 0.56.
        /// </summary>
        float DecalTimer;

        #endregion

        #region Graphics Technique
        static BlendState newBlendState;
        static BlendState decalBlendState;
        static BlendState oldBlendState;
        static RasterizerState newRasterState;
        static RasterizerState decalRasterState;
        static DepthStencilState newDepthStencilState;
        #endregion

        #region Shadow Fields
        static BlendState shadowBlendState;
        #endregion

        #region Cons and Destr
        public Robot()
        {
            useALTHealthTexture = HEALTHBAR_TEXTURETYPE.Player;
            useAltDiffuseTexture = false;
            BoundBox = null;

        }
        /// <summary>
        /// Builds a robot of type robotID standing on SpawnTile, with full health and the idle
        /// animation. When lookAt is Player, the destination is the player's tile and a path to it
        /// is computed straight away.
        /// </summary>
        public Robot(int robotID,int SpawnTile, string name,EnemyLookATType lookAt,int WorldID, int playerTile)
        {
            modelID = robotID;
            // RHIndex has to be set first, because every following step reads the type data
            // through it.
            RHIndex = Robot_Handler.getIndexFromID(modelID);

            worldID = WorldID;

            //Buid animator
            int numBones = Robot_Handler.Robots[RHIndex].model.Bones.Count;
            // One channel per bone, so the animator and the rotation and translation arrays all
            // match the model's bone count.
            animator = new StaticModelAnimator(numBones);

            Tile = SpawnTile;

            spawnTile = SpawnTile;
            // Spawn position is the tile's world position; reSpawn returns the robot here.
            spawnPosition = Grid.getTilePosition(SpawnTile);

            Position = spawnPosition;
            Root_RotationY = MathHelper.ToRadians(0.0f);
            Root_RotationZ = MathHelper.ToRadians(0.0f);
            Forward = Vector3.Backward;
            Right = Vector3.Right;

            RotationValues = new Vector3[numBones];
            TranslationValues = new Vector3[numBones];
            for (int count = 0; count < numBones; count++)
            {
                RotationValues[count] = Vector3.Zero;
                TranslationValues[count] = Vector3.Zero;
            }

            currentHealth = Robot_Handler.Robots[RHIndex].health;
            currentHealthSecondary = Robot_Handler.Robots[RHIndex].healthSecondary;

            // One box per mesh, taken from its raw vertex positions. SM_CustomBoundingBox combines
            // these boxes, and Draw moves the result into world space.
            int numMeshes = Robot_Handler.Robots[RHIndex].model.Meshes.Count;
            BoundingBox[] meshesBB = new BoundingBox[numMeshes];
            for (int i = 0; i < numMeshes; i++)
            {
                ModelMesh m = Robot_Handler.Robots[RHIndex].model.Meshes[i];
                meshesBB[i] = GetmeshBB(m);
            }

            // Starts idle before the bone transforms exist, so getBoneTransform falls back to the
            // world matrix for any attachments loaded here.
            startAnimation("idle", Vector3.Zero);   
            BoundBox = new SM_CustomBoundingBox(DEVICE, meshesBB);
            bonesTrasforms = new Matrix[Robot_Handler.Robots[RHIndex].model.Bones.Count];

            Matrix rotMat = Matrix.CreateRotationY(Root_RotationY);
            world = rotMat * Matrix.CreateTranslation(Position);
            // Fills the bone transforms from the model's current pose so the attachments loaded
            // next have bones to follow.
            Robot_Handler.Robots[RHIndex].model.CopyAbsoluteBoneTransformsTo(bonesTrasforms);

            doneCollision = false;

            // Reloads particles and projectiles now that the bones and world matrix exist.
            loadParticles();
            loadProjectiles();

            Name = name;
            lookatType = lookAt;
            if (lookatType == EnemyLookATType.Player)
                DestinationTile = playerTile;
            calculatePath();
            AIStatus = "idle";
            switch2Status = "idle";

            // The projectile lists are replaced with empty ones after the loads above, so the
            // robot starts with no projectiles.
            projectiles = new List<Projectiles>();
            currentAnimationProjectile = new List<bool>();
            ProjectileBoneID = new List<int>();
            ProjectileEmissionStart = new List<int>();
            useALTHealthTexture = HEALTHBAR_TEXTURETYPE.Player;
            useAltDiffuseTexture = false;
            AdditionalSpeed_upgrades = 0.0f;
            AdditionalSpeed = 0.0f;
        }
        #endregion

        #region Set Every level to rewind

        /// <summary>
        /// Puts the robot back on its spawn tile with full health, a fresh animator, cleared
        /// projectiles and zero extra speed. Path and DestinationTile are kept, unless the robot
        /// targets the player, in which case the destination becomes playerTile. No new path is
        /// calculated here.
        /// </summary>
        public void reSpawn(int playerTile)
        {
           
            //Buid animator
            int numBones = Robot_Handler.Robots[RHIndex].model.Bones.Count;
            animator = new StaticModelAnimator(numBones);

            projectiles = new List<Projectiles>();
            currentAnimationProjectile = new List<bool>();
            ProjectileBoneID = new List<int>();
            ProjectileEmissionStart = new List<int>();

            Position = spawnPosition;
            Root_RotationY = MathHelper.ToRadians(0.0f);
            Forward = Vector3.Backward;
            Right = Vector3.Right;

            RotationValues = new Vector3[numBones];
            TranslationValues = new Vector3[numBones];
            for (int count = 0; count < numBones; count++)
            {
                RotationValues[count] = Vector3.Zero;
                TranslationValues[count] = Vector3.Zero;
            }

            currentHealth = Robot_Handler.Robots[RHIndex].health;
            currentHealthSecondary = Robot_Handler.Robots[RHIndex].healthSecondary;

            int numMeshes = Robot_Handler.Robots[RHIndex].model.Meshes.Count;
            BoundingBox[] meshesBB = new BoundingBox[numMeshes];
            for (int i = 0; i < numMeshes; i++)
            {
                ModelMesh m = Robot_Handler.Robots[RHIndex].model.Meshes[i];
                meshesBB[i] = GetmeshBB(m);
            }

            startAnimation("idle", Vector3.Zero);   
            BoundBox = new SM_CustomBoundingBox(DEVICE, meshesBB);
            bonesTrasforms = new Matrix[Robot_Handler.Robots[RHIndex].model.Bones.Count];

            Matrix rotMat = Matrix.CreateRotationY(Root_RotationY);
            world = rotMat * Matrix.CreateTranslation(Position);
            Robot_Handler.Robots[RHIndex].model.CopyAbsoluteBoneTransformsTo(bonesTrasforms);

            doneCollision = false;

            loadParticles();
            loadProjectiles();
            this.Tile = spawnTile;

            if (lookatType == EnemyLookATType.Player)
                DestinationTile = playerTile;
            AIStatus = "idle";
            switch2Status = "idle";

            AdditionalSpeed_upgrades = 0.0f;
            AdditionalSpeed = 0.0f;
        }
        #endregion

        #region set and get Alt Texture for Pillar BOt
        /// <summary>
        /// Sets the alternate diffuse texture for the directional and textured passes; passing
        /// false goes back to the type's own texture.
        /// </summary>
        public void setAltDiffuseTexture(bool useAltDiffuse, Texture2D texture)
        {
            useAltDiffuseTexture = useAltDiffuse;
            altDiffuseTexture = texture;
        }
        #endregion

        #region Upgrades movement speed
        public void setAdditionSpeed(float spd)
        {
            AdditionalSpeed = spd;
        }
        public void setAdditionSpeed_Upgrade(float spd)
        {
            AdditionalSpeed_upgrades = spd;
        }

        /// <summary>
        /// True only for a strictly positive upgrade speed; zero or negative counts as not set.
        /// </summary>
        public bool getAddiTionalSpeed_upgradeSet()
        {
            if (AdditionalSpeed_upgrades > 0.0f)
                return true;
            else return false;
        }
        #endregion

        #region gen Bounding Box Function
        //method for generating bounding box for mesh
        static BoundingBox GetmeshBB(ModelMesh mesh)
        {
            // Scans each mesh part's vertices for the smallest and largest x, y and z. v1 collects
            // the maxima and v2 the minima, so the box is built as (v2, v1). Only the first three
            // floats of every vertex are read, so position must be the first vertex element. A
            // mesh with no vertices leaves the minimum at Single.MaxValue and the maximum at
            // Single.MinValue.
            Vector3 v1 = new Vector3(Single.MinValue, Single.MinValue, Single.MinValue);
            Vector3 v2 = new Vector3(Single.MaxValue, Single.MaxValue, Single.MaxValue);

            foreach (ModelMeshPart mmp in mesh.MeshParts)
            {
               
                    int stride = mmp.VertexBuffer.VertexDeclaration.VertexStride;
                    int vertexCount = mmp.NumVertices;

                    // Copies stride × NumVertices bytes. For example, stride 32 with 100 vertices
                    // gives 3200 bytes, and the loop reads positions at offsets 0, 32, 64 and so
                    // on.
                    byte[] vertexData = new byte[stride * vertexCount];
                    mmp.VertexBuffer.GetData(vertexData);

                    float x, y, z;
                    for (int i = 0; i < vertexData.Length; i += stride)
                    {
                        x = BitConverter.ToSingle(vertexData, i);
                        y = BitConverter.ToSingle(vertexData, i + 4);
                        z = BitConverter.ToSingle(vertexData, i + 8);

                        if (x < v2.X) v2.X = x;
                        if (x > v1.X) v1.X = x;

                        if (y < v2.Y) v2.Y = y;
                        if (y > v1.Y) v1.Y = y;

                        if (z < v2.Z) v2.Z = z;
                        if (z > v1.Z) v1.Z = z;
                    }
               
            }

            return new BoundingBox(v2, v1);
        }

        #endregion

        #region Projectile and Particle methods
        /// <summary>
        /// Appends one projectile for each emitter of the current animation, attached to that
        /// emitter's bone. Existing entries are first marked as not belonging to the current
        /// animation, so updateProjectile moves their shots without letting them emit again.
        /// </summary>
        private void loadProjectiles()
        {
            int numProjectiles = Robot_Handler.Robots[RHIndex].RB_Animations.getNumberProjectiles(CurrentAnimation);
            for (int i = 0; i < projectiles.Count; i++)
                currentAnimationProjectile[i] = false;
                
            if (numProjectiles != 0)
            {
                for (int i = 0; i < numProjectiles; i++)
                {
                    int boneID = Robot_Handler.Robots[RHIndex].RB_Animations.getProjectileBoneattachID(i, CurrentAnimation);
                    Matrix worldMat = getBoneTransform(boneID);
                    
                    //Check for if external projectile type flag is set
                    if(externProjectileIndex != -1)
                        projectiles.Add(new Projectiles(externProjectileIndex, worldMat));
                    else
                    {
                        // Looks up the animation's projectile name in Asset_Handler; an unknown
                        // name falls back to projectile type 0.
                        int tmpPrjcType = Asset_Handler.getProjectileArrayIndex(Robot_Handler.Robots[RHIndex].RB_Animations.getProjectileName(i, CurrentAnimation));
                        if( tmpPrjcType != -1)
                            projectiles.Add(new Projectiles(tmpPrjcType, worldMat));
                        else
                            projectiles.Add(new Projectiles(0, worldMat));
                    }
                    currentAnimationProjectile.Add(true);

                    ProjectileBoneID.Add(boneID);
                    // The emitter's index within the animation, later passed to the animator to
                    // ask whether that emitter fires this frame.
                    ProjectileEmissionStart.Add(i);
                }
            }

        }

        /// <summary>
        /// Rebuilds the particle array for the current animation, or sets it to null when the
        /// animation has no particles. Each emitter name is matched against
        /// Asset_Handler.ParticleEfectName, and a name that is not found uses effect 0. Each
        /// emitter starts at its attachment bone's world transform.
        /// </summary>
        private void loadParticles()
        {
            int numParticles = Robot_Handler.Robots[RHIndex].RB_Animations.getNumberParticles(CurrentAnimation);
            if (numParticles == 0)
            {
                particleSystem = null;
                return;
            }

            particleSystem = new ParticleNode[numParticles];
            for (int i = 0; i < numParticles; i++)
            {
                string particleName = Robot_Handler.Robots[RHIndex].RB_Animations.getParticleName(i, CurrentAnimation);
                int particleID = -1;

                for (int j = 0; j < Asset_Handler.numParticleEffects; j++)
                {
                    if (Asset_Handler.ParticleEfectName[j] == particleName)
                    {
                        particleID = j;
                        break;
                    }
                }

                int boneID = Robot_Handler.Robots[RHIndex].RB_Animations.getParticleBoneattachID(i, CurrentAnimation);
                Matrix world = getBoneTransform(boneID);

                if(particleID != -1)
                    particleSystem[i] = new ParticleNode(Asset_Handler.ParticleEfectName[particleID], world);
                else
                    particleSystem[i] = new ParticleNode(0, world);
            }
        }
        #endregion
        
        #region AI Methods

        /// <summary>
        /// Called from moveAI while walking, so spacing follows elapsed time rather than distance.
        /// A new decal starts 3.5 units above the robot's position, with full alpha, scale 1.75 and
        /// the robot's current root rotation.
        /// </summary>
        public void AddDecal()
        {
            DecalTimer += elapsedTime;
            if (DecalTimer >= 0.56f)
            {
                Vector3 pos = Position;
                pos.Y += 3.5f;
                DecalPositions.Add(pos);
                DecalYRot.Add(Root_RotationY);
                decalAlpha.Add(1.0f);
                decalScale.Add(1.75f);
                DecalTimer = 0.0f;
            }
        }
        public int getWorldID()
        {
            return worldID;
        }
        public int getModelID()
        {
            return modelID;
        }
        public EnemyLookATType getLookAtType()
        {
            return lookatType;
        }
        //method to get state info so as to set up links between different states
        public void stateManager()   
        {
            // A new animation starts only when the requested status differs. If no animation has
            // the requested name, the current one keeps playing, but AIStatus still takes the new
            // name.
            if (AIStatus != switch2Status)
            {
                AIStatus = switch2Status;
                startAnimation(AIStatus.ToString(), Vector3.Zero);
            }
        }
        #endregion

        #region Centralize update function
        /// <summary>
        /// Must run once per frame before any robot updates or draws, because the frame time, view
        /// and frustum it stores are shared by all robots.
        /// </summary>
        static public void staticUpdate(float elapseTime, Matrix view)
        {
            elapsedTime = elapseTime;
            View = view;
            BF = new BoundingFrustum(View * Projection);
        }
        /// <summary>
        /// AI-driven frame step. It occupies the robot's tile, advances the animator, checks for
        /// death, decides whether to run AI_Update, then updates bone values, particles,
        /// projectiles and sounds. It returns true only on the frame the animation ends, and skips
        /// those later steps on that frame. With update false, it does nothing except clear DoAI.
        /// </summary>
        public bool Update(bool update, Vector3 projectileTarget,int PlayerTile)
        {
            if (update == true)
            {

                // The tile is marked occupied again every frame, which also overrides the release
                // made when an animation ended.
                Grid.setTileCollisionFlag(Tile, TileCollisionStatus.ENEMYCOLLIDING);

                animator.update();

                #region Check AI Logic
                // Once death is requested or playing, the AI stops and both health values are
                // pinned to zero every frame.
                if (switch2Status != "death" && AIStatus != "death")
                {
                    if (currentHealth <= 0.0f)
                    {
                        switch2Status = "death";
                        stateManager();
                    }
                    else
                    {
                        AITimer += elapsedTime;
                        // AI runs at random intervals: each time the timer passes the interval, a
                        // new interval is drawn between the type's lower and upper bounds.
                        if (AITimer >= AIInterval)
                        {
                            DoAI = true;
                            AITimer = 0.0f;
                            AIInterval = GetRandomFloat(Robot_Handler.Robots[RHIndex].AIIntervalLower, Robot_Handler.Robots[RHIndex].AIIntervalUpper);
                        }

                        //Check bot current state belongs to the critirea set for that state or not
                        if (lookatType == EnemyLookATType.Player)
                        {
                            Vector3 target_Pos = Grid.getTilePosition(PlayerTile);
                            float distance = Vector3.Distance(Position, target_Pos);
                            // For player-targeting robots, AI also runs at once when the player is
                            // farther than the current animation's range or nearer than its
                            // minimum range.
                            if (distance > Robot_Handler.Robots[RHIndex].RB_Animations.getRange(CurrentAnimation)
                                 || distance < Robot_Handler.Robots[RHIndex].RB_Animations.getMinRange(CurrentAnimation))
                            {
                                DoAI = true;
                            }

                            Vector3 Diff = target_Pos - Position;
                            Diff.Normalize();
                            Vector2 V1 = new Vector2(Diff.X, Diff.Z);

                            Vector3 botForward = Forward;
                            botForward.Normalize();
                            Vector2 V2 = new Vector2(botForward.X, botForward.Z);

                            //Calculate angle betwen 2 vectors
                            Single cross = (Single)(Math.Atan2(V2.Y, V2.X) - Math.Atan2(V1.Y, V1.X));
                            // Difference between the robot's facing angle and the angle of the
                            // direction to the player, in the XZ plane, wrapped by
                            // Asset_Handler.WrapAngle and converted to degrees. For a robot facing
                            // +X with the player along +Z, this gives 0 − 90 = −90°.
                            cross = Asset_Handler.WrapAngle(cross);
                            cross = MathHelper.ToDegrees(cross);

                            Single rangeOffsetRight = Robot_Handler.Robots[RHIndex].RB_Animations.getRangeOffestX(CurrentAnimation);
                            Single rangeOffsetLeft = Robot_Handler.Robots[RHIndex].RB_Animations.getRangeOffestY(CurrentAnimation);
                            // When that angle falls outside the animation's window (X as the lower
                            // bound, Y as the upper), the AI is asked to choose again.
                            if (cross < rangeOffsetRight || cross > rangeOffsetLeft)
                            {
                                DoAI = true;
                            }
                        }
                        //Update AI if the bot can move but is idle without a destination
                        Single speed = Robot_Handler.Robots[this.RHIndex].RB_Animations.getMovementSpeed(CurrentAnimation);
                        // A robot whose animation moves but which is idle with no destination is
                        // sent back to the AI for a new target.
                        if (speed > 0 && AIStatus == "idle" && DestinationTile == -1)
                        {
                            DoAI = true;
                        }

                        //Call AI function if DOAI flag is set to true
                        if (DoAI == true)
                        {
                            AI_Update(PlayerTile);
                        }
                    }
                }
                else
                {
                    // Keeps a dead or dying robot at zero health, even if something adds health in
                    // the meantime.
                    currentHealth = 0.0f;
                    currentHealthSecondary = 0.0f;
                }
                #endregion

                //Check end of animation for AI flag and set current tile to non colliding
                if (animator.AnimEndFlag[0] == true)
                {
                    // When the animation ends, the tile is released and DoAI stays true, so the
                    // next call runs AI_Update. Bone values, particles, projectiles and sounds are
                    // not updated on this frame.
                    Grid.setTileCollisionFlag(Tile, TileCollisionStatus.NONCOLLIDING);
                    DoAI = true;
                    return true;
                }

                //else update the trasnformation values as the animation is still running.
                TranslationValues = animator.getTransValues();
                RotationValues = animator.getRotValues();

                #region Update particles
                // The count comes from the animation table; for the same animation, loadParticles
                // built an array of the same length.
                int numParticles = Robot_Handler.Robots[this.RHIndex].RB_Animations.getNumberParticles(CurrentAnimation);
                if (particleSystem != null)
                {
                    for (int i = 0; i < numParticles; i++)
                    {
                        particleSystem[i].Update(elapsedTime, getBoneTransform(Robot_Handler.Robots[this.RHIndex].RB_Animations.getParticleBoneattachID(i, CurrentAnimation)));
                    }

                }
                #endregion
                
                #region Update Projectiles
                updateProjectile(projectileTarget);
               #endregion
                
                #region Play attached sounds

                int NumSound = Robot_Handler.Robots[RHIndex].RB_Animations.getNumberAttachedSounds(CurrentAnimation);
                if (NumSound > 0)
                    for (int i = 0; i < NumSound; i++)
                    {
                        string SoundTitle = Robot_Handler.Robots[RHIndex].RB_Animations.getSoundName(i, CurrentAnimation);
                        // Each attached sound plays when the animator flags its start for this
                        // frame, using this robot's world ID and the camera position.
                        if (SoundTitle != null)
                        {
                            if (animator.getSoundStart(i) == true)
                                Sound_Handler.Play(SoundTitle, SoundEmitterType.Robot, worldID, Camera.Position);
                        }
                    }
                #endregion
            }
            // Cleared so that the next frame runs AI only when a trigger sets it again.
            DoAI = false;
            return false;
        }

        /// <summary>
        /// The game's teams run their robots themselves: they move them, pick their animations and
        /// keep the tile flags. This plays the animation as player_Update does and puts back the
        /// flag that player_Update sets on the robot's tile. True when the animation has ended.
        /// </summary>
        public bool Update(GameTime gameTime, bool update, Vector3 projectileTarget, Vector3 camPosition)
        {
            TileCollisionStatus teamFlag = Grid.getTileCollisionFlag(Tile);
            bool animationEnded = player_Update(update, projectileTarget);
            Grid.setTileCollisionFlag(Tile, teamFlag);
            return animationEnded;
        }

        /// <summary>
        /// Frame step without AI. It matches Update, except that health only triggers death, and an
        /// ended animation returns true without releasing the tile or requesting AI.
        /// </summary>
        public bool player_Update(bool update, Vector3 projectileTarget)
        {
            if (update == true)
            {

                Grid.setTileCollisionFlag(Tile, TileCollisionStatus.ENEMYCOLLIDING);

                animator.update();

                #region Check Player Health
                if (switch2Status != "death" && AIStatus != "death")
                {
                    if (currentHealth <= 0.0f)
                    {
                        switch2Status = "death";
                        stateManager();
                    }
                }
                else
                {
                    currentHealth = 0.0f;
                    currentHealthSecondary = 0.0f;
                }
                #endregion

                //Check end of animation
                if (animator.AnimEndFlag[0] == true)
                    return true;

                //else update the trasnformation values as the animation is still running.
                TranslationValues = animator.getTransValues();
                RotationValues = animator.getRotValues();

                #region Update particles
                int numParticles = Robot_Handler.Robots[this.RHIndex].RB_Animations.getNumberParticles(CurrentAnimation);
                if (particleSystem != null)
                {
                    for (int i = 0; i < numParticles; i++)
                    {
                        particleSystem[i].Update(elapsedTime, getBoneTransform(Robot_Handler.Robots[this.RHIndex].RB_Animations.getParticleBoneattachID(i, CurrentAnimation)));
                    }

                }
                #endregion

                #region Update Projectiles
                updateProjectile(projectileTarget);
                #endregion

                #region Play attached sounds

                int NumSound = Robot_Handler.Robots[this.RHIndex].RB_Animations.getNumberAttachedSounds(CurrentAnimation);
                if (NumSound > 0)
                    for (int i = 0; i < NumSound; i++)
                    {
                        string SoundTitle = Robot_Handler.Robots[this.RHIndex].RB_Animations.getSoundName(i, CurrentAnimation);
                        if (SoundTitle != null)
                        {
                            if (animator.getSoundStart(i) == true)
                                Sound_Handler.Play(SoundTitle, SoundEmitterType.Robot, worldID, Camera.Position);
                        }
                    }
                #endregion
            }
            return false;
        }
        /// <summary>
        /// Advances every projectile. Projectiles of the playing animation emit when the animator
        /// reports that their emitter starts. Older projectiles only move their existing shots, and
        /// are marked for removal once none of those shots are active. The list is null only after
        /// unLoadBot.
        /// </summary>
        private void updateProjectile(Vector3 projectileTarget)
        {
            if (projectiles != null)
            {
                IList<int> toRemove = new List<int>();

                for (int i = 0; i < projectiles.Count; i++)
                {
                    int boneID = ProjectileBoneID[i];
                    if (currentAnimationProjectile[i] == true)
                        projectiles[i].Update(elapsedTime, getBoneTransform(boneID), projectileTarget, animator.getProjectileStartEmission(ProjectileEmissionStart[i]));
                    else
                    {
                        if (projectiles[i].getNumberActive() == 0)
                            toRemove.Add(i);
                        projectiles[i].Update(elapsedTime, getBoneTransform(boneID), projectileTarget, false);
                    }
                    
                }
                for (int i = 0; i < toRemove.Count; i++)
                {
                    projectiles.RemoveAt(toRemove[i] - i);
                    currentAnimationProjectile.RemoveAt(toRemove[i] - i);
                    ProjectileBoneID.RemoveAt(toRemove[i] - i);
                    ProjectileEmissionStart.RemoveAt(toRemove[i] - i);
                    toRemove.RemoveAt(i);
                }        
            }
            
        }
        /// <summary>
        /// Makes the timer check in the next Update pass, so AI runs on that frame.
        /// </summary>
        public void setAITimer2Limit()
        {
            AITimer = AIInterval;
        }
        /// <summary>
        /// Chooses the next state. Every non-idle animation whose distance window (exclusive) and
        /// angle window (inclusive) contain the player becomes a candidate, and one candidate is
        /// picked at random; idle is used when none qualify. With PlayerTile -1, the choice is
        /// idle. Movement is then retargeted, and stateManager starts the chosen animation.
        /// </summary>
        public void AI_Update(int PlayerTile)
        {
            IList<int> validAnimations = new List<int>();
            if (PlayerTile != -1)
            {
               

                Vector3 target_Pos = Grid.getTilePosition(PlayerTile);
                Single[] animationRange = Robot_Handler.Robots[RHIndex].RB_Animations.getAllRange();
                Single[] animationMinRange = Robot_Handler.Robots[RHIndex].RB_Animations.getAllMinRange();
                Vector2[] animationOffset = Robot_Handler.Robots[RHIndex].RB_Animations.getAllRangeOffset();
                Single minDistance = animationRange[0];
                int random;

                //Find valid animations
                for(int i=0; i< animationRange.Length; i++)
                {
                    // The distance is the same for every animation; only the windows differ per
                    // index.
                    Single distance = Vector3.Distance(target_Pos, Position);
                    if (distance < animationRange[i] && distance > animationMinRange[i])
                    {
                        Vector3 Diff = target_Pos - Position;
                        Diff.Normalize();
                        Vector2 V1 = new Vector2(Diff.X, Diff.Z);

                        Vector3 botForward = Forward;
                        botForward.Normalize();
                        Vector2 V2 = new Vector2(botForward.X, botForward.Z);

                        //Calculate angle betwen 2 vectors
                        Single cross = (Single)(Math.Atan2(V2.Y, V2.X) - Math.Atan2(V1.Y, V1.X));
                        cross = Asset_Handler.WrapAngle(cross);
                        cross = MathHelper.ToDegrees(cross);
                        if (cross >= animationOffset[i].X && cross <= animationOffset[i].Y)
                            if (getAnimationName(i) != "idle")
                                validAnimations.Add(i);
                    }
                }

                // Falls back to animation 0 when the type has no animation named idle.
                int idleAnim = getAnimationIndex("idle");

                //Chek for idle animation
                if (validAnimations.Count == 0)
                {
                    if (idleAnim == -1)
                        idleAnim = 0;
                    validAnimations.Add(idleAnim);

                }

                //Remove idle if it is present in with some other state
                if (validAnimations.Count > 1)
                {
                    validAnimations.Remove(idleAnim);
                  
                }

                //Randomly pick up a valid Animation
                random = GetRandomInt(0, validAnimations.Count);

                // GetRandomInt's upper bound is exclusive, so each candidate is equally likely;
                // with one candidate, that candidate is always chosen.
                int nextIndx = validAnimations[random];

                //Set lookAtvalue for next destination of the Robot
                if (lookatType == EnemyLookATType.FinishBoxMinZ)
                    lookatValue = GetRandomFloat(SceneBoundingBoxes.LevelEndBox.Min.X, SceneBoundingBoxes.LevelEndBox.Max.X);
                else if (lookatType == EnemyLookATType.FinishBoxMinX)
                    lookatValue = GetRandomFloat(SceneBoundingBoxes.LevelEndBox.Min.Z, SceneBoundingBoxes.LevelEndBox.Max.Z);
                else if (lookatType == EnemyLookATType.FinishBoxMaxZ)
                    lookatValue = GetRandomFloat(SceneBoundingBoxes.LevelEndBox.Min.X, SceneBoundingBoxes.LevelEndBox.Max.X);
                else if (lookatType == EnemyLookATType.FinishBoxMaxX)
                    lookatValue = GetRandomFloat(SceneBoundingBoxes.LevelEndBox.Min.Z, SceneBoundingBoxes.LevelEndBox.Max.Z);

                //Time to Start a new Animation
                switch2Status = Robot_Handler.Robots[RHIndex].RB_Animations.getAnimationNames(nextIndx);
            }
            else
            {
                // With no player tile the robot is sent idle; the list gets one entry, so the
                // movement check below still runs.
                switch2Status = "idle";
                validAnimations.Add(getAnimationIndex("idle"));
            }

            // Movement is retargeted on a status change, or whenever exactly one candidate was
            // found, which includes the idle fallback.
            if (AIStatus != switch2Status || validAnimations.Count == 1)
            {
                // Speed is read from the animation still playing, before stateManager switches to
                // the new one, so destinations change only while the current animation moves.
                Single speed = Robot_Handler.Robots[RHIndex].RB_Animations.getMovementSpeed(CurrentAnimation);

                if (speed > 0.0f)
                {
                    if (switch2Status == "idle")
                    {
                        // Wandering target: a free tile whose index lies within 200 of the spawn
                        // tile, as chosen by Grid.getRandomNonCollidingTile.
                        DestinationTile = Grid.getRandomNonCollidingTile(spawnTile - 200, spawnTile + 200);
                        calculatePath();
                    }
                    else if (lookatType == EnemyLookATType.Player)
                    {
                        // The path is rebuilt only when the player has moved to another tile.
                        if (DestinationTile != PlayerTile)
                        {
                            DestinationTile = PlayerTile;
                            calculatePath();
                        }
                    }
                }
            }

            //Check AI status to see if bot is in valid state or requires its state to change.
            this.stateManager();

        }
        public string getAIStatus()
        {
            return AIStatus;
        }
        public void setAIStatus(string Status)
        {
            this.switch2Status = Status;
            this.stateManager();
        }
        #endregion

        #region Look At Methods
        /// <summary>
        /// Turns the heading toward target by a step of rotSpeed through Asset_Handler.TurnToFace,
        /// then updates Forward and the root or look-at bone rotation. It returns true when the
        /// heading did not change, meaning the robot already faces the target.
        /// </summary>
        public bool lookAT(Vector3 target)
        {
            float prevAngle = gaurdianBotRotY;
            Single rotSpeed = 0.05f;
            //calculate rotSpeed according to movement speed
            Single speed = Robot_Handler.Robots[RHIndex].RB_Animations.getMovementSpeed(CurrentAnimation);
            if (speed > 0)
            {
                // Turning scales with walking speed, so the bot turns on a circle of half a tile and
                // reaches the centre of the next tile. For example, speed 0.1 on 4-unit tiles gives
                // 0.1 / 2 = 0.05 rad per call. Bots that do not move turn at 0.05 rad per call.
                rotSpeed = (speed + AdditionalSpeed + AdditionalSpeed_upgrades) / (Grid.getTileDimension() / 2);
            }
            gaurdianBotRotY = Asset_Handler.TurnToFace(new Vector2(Position.X, Position.Z), new Vector2(target.X, target.Z), gaurdianBotRotY, rotSpeed);

            // The heading is measured from +X in the XZ plane, so Forward is (cos, 0, sin); a
            // heading of π/2 gives +Z, the initial facing.
            Vector2 dir = new Vector2((float)Math.Cos(gaurdianBotRotY), (float)Math.Sin(gaurdianBotRotY));

            setForward(new Vector3(dir.X, 0.0f, dir.Y));
            setRootRotY(gaurdianBotRotY);

            // Twice the turn made in this call becomes the lean angle applied around Z in Draw;
            // turning from 0.50 to 0.55 rad gives 0.10.
            Root_RotationZ = gaurdianBotRotY - prevAngle;
            Root_RotationZ *= 2;

            //initial direction is backward -90 degree from x-axis (Even for Player)
            if (Math.Abs(gaurdianBotRotY - prevAngle) < 0.00001f)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Converts a heading into the model's Y rotation. Without a look-at bone, the whole root
        /// turns to π/2 − angle. With one, the bone turns instead, as long as the target direction
        /// stays inside the animation's min/max window around the current root rotation. Outside
        /// that window, the bone resets and the root turns.
        /// </summary>
        public void setRootRotY(Single newAngle)
        {
            Boolean activateAnimationLock = false;

            int boneID = Robot_Handler.Robots[RHIndex].RB_Animations.getLookatBoneID(CurrentAnimation);
            if (boneID != -1)
            {
                Single lookAtOffset = Robot_Handler.Robots[RHIndex].RB_Animations.getLookAtConstraintRotYoffest(CurrentAnimation);
                newAngle += MathHelper.ToRadians(lookAtOffset);

                Single min = Robot_Handler.Robots[RHIndex].RB_Animations.getLookAtConstaintMin(CurrentAnimation);
                Single max = Robot_Handler.Robots[RHIndex].RB_Animations.getLookAtConstaintMax(CurrentAnimation);

                // The heading in the root's degree convention: a heading of π/2 rad gives 90 − 90
                // = 0°, matching Root_RotationY 0 and the initial +Z facing.
                Single constraint = 90 - MathHelper.ToDegrees(newAngle);
                Single curRot = MathHelper.ToDegrees(Root_RotationY);

                // For example, with min −45, max 45 and the root at 0°, a target at 60° is outside
                // the window, so the root turns and the bone is reset.
                if (constraint > max + curRot || constraint < min + curRot)
                    activateAnimationLock = true;
                else
                    animator.setRotationValueY(newAngle + Root_RotationY, boneID);
            }
            else
                Root_RotationY = (float)(Math.PI / 2.0f - newAngle);

            if (activateAnimationLock)
            {
                animator.resetRotatationValueY(boneID);
                Root_RotationY = (float)(Math.PI / 2.0f - newAngle);
            }
        }
        public Single getRootRotY()
        {
            return Root_RotationY;
        }
        public Single getGaurdianBotRotY()
        {
            return gaurdianBotRotY;
        }
        public void setForward(Vector3 forwardVector)
        {
            Forward = forwardVector;
            Right = Vector3.Cross(Forward, Vector3.Up);
            Right.Normalize();
        }
        public Vector3 getForward()
        {
            return Forward;
        }
        public Vector3 getRight()
        {
            return Right;
        }
        #endregion

        #region Animation methods
        /// <summary>
        /// Switches the animation index and resets the animator, without starting the animation or
        /// reloading particles and projectiles. Unknown names and the animation already playing are
        /// ignored.
        /// </summary>
        public void setAnimation(string AnimName)
        {
            int index = Robot_Handler.Robots[RHIndex].RB_Animations.checkIFNameExists(AnimName);
            if (index != -1 && CurrentAnimation != index)
            {
                CurrentAnimation = index;
                animator.resetAnimation();
                animator.resetRotatationValueY(Robot_Handler.Robots[RHIndex].RB_Animations.getLookatBoneID(CurrentAnimation));

            }
        }
        /// <summary>
        /// Starts the named animation from the beginning and reloads its particles and projectiles.
        /// Unknown names and the animation already playing are ignored, so restarting the current
        /// animation needs restartAnimation.
        /// </summary>
        public void startAnimation(string AnimName, Vector3 playerPos)
        {
            int index = Robot_Handler.Robots[RHIndex].RB_Animations.checkIFNameExists(AnimName);
            if (index != -1 && CurrentAnimation != index)
            {
                CurrentAnimation = index;
                animator.resetAnimation();
                animator.startAnimation(Robot_Handler.Robots[RHIndex].RB_Animations.getAnimation(CurrentAnimation));

                //Add if look at bot is part of this animation
                animator.resetRotatationValueY(Robot_Handler.Robots[RHIndex].RB_Animations.getLookatBoneID(CurrentAnimation));
                
                loadParticles();
                loadProjectiles();
                // Clears the collision latch so the new animation can deal body damage once.
                doneCollision = false;
            }
        }
        /// <summary>
        /// Restarts the current animation unconditionally, with the same reloads and latch reset as
        /// startAnimation.
        /// </summary>
        public void restartAnimation()
        {
            animator.resetAnimation();
            animator.startAnimation(Robot_Handler.Robots[RHIndex].RB_Animations.getAnimation(CurrentAnimation));

            //Add if look at bot is part of this animation
            animator.resetRotatationValueY(Robot_Handler.Robots[RHIndex].RB_Animations.getLookatBoneID(CurrentAnimation));

            loadParticles();
            loadProjectiles();
            doneCollision = false;
        }
        #endregion

        #region Movement methods

        /// <summary>
        /// flag true moves the robot by the vector; false places it at the vector.
        /// </summary>
        public void setPosition(Vector3 increment, bool flag)
        {
            if(flag ==true)
                Position += increment;
            else
                Position = increment;
        }

        public void SetDestinationTile(int TileID)
        {
            DestinationTile = TileID;
        }

        //update position based on path
        public bool moveAI(bool AddDecalFlag)
        {
            // Steps the robot along Path for one frame and returns true when the destination is
            // reached. While the current animation does not move, the robot is held at its tile's
            // centre.
            Single speed = Robot_Handler.Robots[RHIndex].RB_Animations.getMovementSpeed(CurrentAnimation);
            if (speed > 0.0f)
            {
                if (DestinationTile != -1)
                {
                    if (Path.Count > 0)
                    {


                        Vector3 TargetPos = Grid.getTilePosition(Path[0]);

                        Vector2 start = new Vector2(Position.X, Position.Z);
                        Vector2 end = new Vector2(TargetPos.X, TargetPos.Z);
                        Single dist = Vector2.Distance(start, end);

                        // Within 1/64 of a tile the robot counts as arrived and snaps to the tile;
                        // with 8-unit tiles that is 0.125 units.
                        if (dist >= Grid.getTileDimension()/64)
                        {
                            
                            if (AddDecalFlag == true)
                            {
                                AddDecal();
                            }
                            // lookAT returns true only when the robot already faces the tile, and
                            // move then uses full speed; while turning, the robot moves at half
                            // animation speed.
                            move(lookAT(TargetPos));

                            // Grid works out which tile the new position lies in, starting from
                            // the current tile.
                            int playerCurrentTile = Grid.TilePointCollision(Position, Tile);

                            // On crossing into a new tile, the next one or two path tiles are
                            // checked. If either is not free, the path is rebuilt to its last
                            // tile, starting from Tile, which still holds the tile being left.
                            if (playerCurrentTile != Tile)
                            {
                                TileCollisionStatus tileflag = Grid.getTileCollisionFlag(Path[0]);
                                if (tileflag != TileCollisionStatus.NONCOLLIDING)
                                {
                                    DestinationTile = Path[Path.Count - 1];
                                    clearPath();
                                    calculatePath();
                                }
                                else
                                {
                                    if (Path.Count > 1)
                                    {
                                        tileflag = Grid.getTileCollisionFlag(Path[1]);
                                        if (tileflag != TileCollisionStatus.NONCOLLIDING)
                                        {
                                            DestinationTile = Path[Path.Count - 1];
                                            clearPath();
                                            calculatePath();

                                        }
                                    }
                                }

                                // The old tile is released and the new one adopted; Update marks
                                // the new tile occupied on its next call.
                                Grid.setTileCollisionFlag(Tile, TileCollisionStatus.NONCOLLIDING);
                                Tile = playerCurrentTile;
                            }
                        }
                        else
                        {
                            // Snaps exactly onto the step's tile and takes it as the current tile.
                            this.setPosition(TargetPos,false);
                            this.Tile = Path[0];
                            Path.RemoveAt(0);
                        }
                    }

                    if (Path.Count == 0)
                    {
                        DestinationTile = -1;
                        // Arrival sets AIStatus to idle directly, leaving switch2Status and the
                        // playing animation as they are.
                        AIStatus = "idle";
                        return true;
                    }
                }
            }
            else
                Position = Grid.getTilePosition(Tile);
            return false;
        }


        /// <summary>
        /// Rebuilds Path from Tile to DestinationTile with Grid.BuildPath_AStar, or leaves it empty
        /// when there is no destination.
        /// </summary>
        public void calculatePath()
        {
            clearPath();
            if (DestinationTile != -1)
            {
                int StartTile = Tile;
                IList<int> ATSPath = new List<int>();
                ATSPath = Grid.BuildPath_AStar(StartTile, DestinationTile);
                // Reads the A* list backwards from its second-to-last entry, so [D, C, B, S] gives
                // Path [B, C, D]. The last A* entry is left out, and a list with one entry or none
                // leaves Path empty.
                for (int i = ATSPath.Count - 2; i >= 0; i--)
                {
                    Path.Add(ATSPath[i]);
                }
            }
        }
        public void clearPath()
        {
            Path.Clear();
        }

        //move according to animation speed
        public void move(bool halfSpeed)
        {
            // When halfSpeed is false, the animation speed is halved before the extra speeds are
            // added; the extras are not halved. Speed 0.2 with 0.1 extra gives 0.3 with true and
            // 0.2 with false.
            Single speed = Robot_Handler.Robots[RHIndex].RB_Animations.getMovementSpeed(CurrentAnimation);
            if (halfSpeed == false)
                speed = speed * 0.5f;
            if(speed>0)
                Position += Forward * (speed + AdditionalSpeed + AdditionalSpeed_upgrades);
        }

        public void move(bool halfSpeed, float acc)
        {
            // The whole speed, extras included, is scaled by acc; a robot whose animation does not
            // move stays put.
            Single speed = Robot_Handler.Robots[RHIndex].RB_Animations.getMovementSpeed(CurrentAnimation);
            if (speed > 0)
                Position += Forward * (speed + AdditionalSpeed + AdditionalSpeed_upgrades) * acc;

        }
        public void moveBack()
        {
            // Steps back by the animation speed alone, without the extra speeds.
            Single speed = Robot_Handler.Robots[RHIndex].RB_Animations.getMovementSpeed(CurrentAnimation);
            if(speed > 0)
                Position -= Forward * speed;
        }



        #endregion

        #region Collision methods
        //method for checking collision
        public Single CollisionDetection(BoundingBox TargetBoundingBox)
        {
           
            // Returns the damage dealt to TargetBoundingBox in this call, or 0. With a projectile
            // list, it reports the hit points of the first projectile that has hit points and hits
            // the box. Otherwise, the body's global box is tested, using the animation's hit
            // points.
            Single hp = 0.0f;
            bool Collided = false;
            
            if (projectiles != null)
            {
                for (int i = 0; i < projectiles.Count; i++)
                {
                    hp = projectiles[i].getHitPoints();
                    if (hp > 0 && projectiles[i].collision(TargetBoundingBox) != -1)
                    {
                        Collided = true;
                        break;
                    }
                }

                // The latch is cleared in the projectile branch, so every call that finds a
                // projectile hit returns that projectile's damage.
                doneCollision = false;
            }
            else
            {
                // Body branch, taken when projectiles is null: a hit pays the animation's hit
                // points once, then returns 0 until a new or restarted animation clears the latch.
                hp = Robot_Handler.Robots[RHIndex].RB_Animations.getHitPoints(CurrentAnimation);
                //that means the particuler animation has to check collision
                if (hp > 0)
                {
                    ContainmentType result = BoundBox.globalBB.Contains(TargetBoundingBox);
                    if (result == ContainmentType.Contains || result == ContainmentType.Intersects)
                    {
                        Collided = true;
                    }
                }
            }
            
            if (Collided == true && doneCollision == false)
            {
                doneCollision = true;
                return hp;
            }
            return 0.0f;

        }

        /// <summary>
        /// Last hit position of the first projectile whose asset index matches, or Vector3.Zero
        /// when none matches; callers cannot tell that result from a hit exactly at the origin.
        /// </summary>
        public Vector3 CheckProjectileCollided(int ProjectileAHIndex)
        {
            for (int i = 0; i < projectiles.Count; i++)
                if (projectiles[i].AHArrayIndex == ProjectileAHIndex)
                    return projectiles[i].LastCollidedPosition();

            return Vector3.Zero;
        }

        #endregion

        #region Draw methods

        /// <summary>
        /// Hit points of the current animation, not the robot's health.
        /// </summary>
        public float getHP()
        {
            return Robot_Handler.Robots[RHIndex].RB_Animations.getHitPoints(CurrentAnimation);
        }
        /// <summary>
        /// Draw pass. It poses every bone of the shared model, updates the bounding box and the
        /// view-frustum flag, and draws only when the box is at least partly in view. TechFlag
        /// picks the effect technique; an unrecognised name keeps whatever technique the effect
        /// last had.
        /// </summary>
        public void Draw(String TechFlag)
        {
            bonesTrasforms = new Matrix[Robot_Handler.Robots[RHIndex].model.Bones.Count];

            Matrix rotMat = Matrix.CreateRotationZ(Root_RotationZ) * Matrix.CreateRotationY(Root_RotationY);
            Vector3 pos = Position;
            // The drawn height comes from the type's Y_offset, not from Position.Y.
            pos.Y = Robot_Handler.Robots[RHIndex].Y_offset;
            world = rotMat * Matrix.CreateTranslation(pos);

            setFogParameters();
            for (int count = 0; count < Robot_Handler.Robots[RHIndex].model.Bones.Count; count++)
            {
                //Converting Deg to rads
                Vector3 rotValues = RotationValues[count];
                // Animator angles are in degrees and are converted here.
                rotValues.X = MathHelper.ToRadians(rotValues.X);
                rotValues.Y = MathHelper.ToRadians(rotValues.Y);
                rotValues.Z = MathHelper.ToRadians(rotValues.Z);

                Matrix rotateX = Matrix.CreateRotationX(rotValues.X);
                Matrix rotateY = Matrix.CreateRotationY(rotValues.Y);
                Matrix rotateZ = Matrix.CreateRotationZ(rotValues.Z);



                // Each bone gets rotation X, then Y, then Z, then the animated translation,
                // followed by its initial transform. The result is written into the model shared
                // by this type and copied out straight away, so this robot draws with the pose
                // just set.
                Robot_Handler.Robots[RHIndex].model.Bones[count].Transform = rotateX * rotateY * rotateZ
                    * Matrix.CreateTranslation(TranslationValues[count]) * Robot_Handler.Robots[RHIndex].RB_Animations.getInitialBoneTransform(count);
            }

            Robot_Handler.Robots[RHIndex].model.CopyAbsoluteBoneTransformsTo(bonesTrasforms);
            // The box is refreshed even when the robot is off screen, because the culling test
            // right after needs it.
            BoundBox.Update(bonesTrasforms, Robot_Handler.Robots[RHIndex].meshParentBoneIndex, world);

            viewFrustumContainFlag = BF.Contains(BoundBox.globalBB);
            if (viewFrustumContainFlag == ContainmentType.Contains || viewFrustumContainFlag == ContainmentType.Intersects)
            {

                // Opaque blending with default depth and back-face culling for the solid model.
                DEVICE.BlendState = newBlendState;
                DEVICE.DepthStencilState = newDepthStencilState;
                DEVICE.RasterizerState = newRasterState;

                if (TechFlag == "Toon")
                {
                    setToonPassParams();
                }
                else if(TechFlag == "NormalDepth")
                {
                   setDepthPassParams();
                }
                else if (TechFlag == "DirectionalLightSpecular")
                {
                    set2DirectionalSpecularLightParams();
                }
                else if(TechFlag == "DirectionalLight")
                {
                    setSingleDirectionalLightParams();
                }
                else if (TechFlag == "Textured")
                {
                    setTexturedParams();
                }
                eff.Parameters["view_proj_matrix"].SetValue(View * Projection);
                eff.Parameters["EyeLoc"].SetValue(Camera.Position);
         
                // A mesh whose name contains "scroll" switches to scrolling-texture parameters,
                // and techSwitched makes the next mesh reapply the pass's own parameters first.
                // The NormalDepth pass skips both steps.
                bool techSwitched = false;
                foreach (ModelMesh m in Robot_Handler.Robots[RHIndex].model.Meshes)
                {
                    if (TechFlag != "NormalDepth")
                    {
                        if (TechFlag != "NormalDepth")
                        {
                            
                            if (techSwitched == true)
                            {
                                if (TechFlag == "Toon")
                                {
                                    setToonPassParams();
                                }
                                else if (TechFlag == "DirectionalLightSpecular")
                                {
                                    set2DirectionalSpecularLightParams();
                                }
                                else if (TechFlag == "DirectionalLight")
                                {
                                    setSingleDirectionalLightParams();
                                }
                                else if (TechFlag == "Textured")
                                {
                                    setTexturedParams();
                                }
                                techSwitched = false;
                            }
                        }
                        if (m.Name.Contains("scroll"))
                        {
                            setTextureAnimationParams();
                            techSwitched = true;
                        }
                    }
                    // Each mesh is placed by its parent bone's absolute transform and then by the
                    // robot's world matrix.
                    eff.Parameters["World"].SetValue(bonesTrasforms[m.ParentBone.Index] * world);
                    m.Draw();
                }
            }
        }

        /// <summary>
        /// On each call, every decal loses 0.009 alpha and gains 0.025 scale, and is dropped once
        /// alpha reaches 0. From alpha 1.0 that takes 112 calls, by which time scale has grown from
        /// 1.75 to 4.55. Drawing uses the visibility flag from the last frustum test.
        /// </summary>
        public void drawDecals()
        {
            //Update decal alpha val
            for (int i = 0; i < DecalPositions.Count; i++)
            {
                decalAlpha[i] -= 0.009f;

                decalScale[i] += 0.025f;

                if (decalAlpha[i] <= 0.0f)
                {
                    DecalPositions.RemoveAt(i);
                    DecalYRot.RemoveAt(i);
                    decalAlpha.RemoveAt(i);
                    decalScale.RemoveAt(i);
                }
            }

            //Draw Decals
            if (viewFrustumContainFlag != ContainmentType.Disjoint)
            {
                // Alpha blending with depth read but no depth writes, so the decals do not write
                // into the depth buffer.
                DEVICE.BlendState = decalBlendState;

                DepthStencilState depthState = new DepthStencilState();
                depthState = DepthStencilState.DepthRead;
                DEVICE.DepthStencilState = depthState;

                DEVICE.RasterizerState = decalRasterState;
                for (int i = 0; i < DecalPositions.Count; i++)
                {
                    // Scale widens each decal only along X; each decal keeps the rotation the
                    // robot had when it was laid.
                    Matrix world = Matrix.CreateScale(new Vector3(decalScale[i], 1.0f, 1.0f)) * Matrix.CreateRotationY(DecalYRot[i]) * Matrix.CreateTranslation(DecalPositions[i]);
                    foreach (ModelMesh m in DecalPlane.Meshes)
                    {
                        // Each effect of the decal plane is cast to BasicEffect here, so the decal
                        // model must load with BasicEffect.
                        foreach (BasicEffect eff in m.Effects)
                        {
                            eff.LightingEnabled = false;
                            eff.World = world;
                            eff.View = View;
                            eff.Projection = Projection;

                            eff.TextureEnabled = true;
                            eff.Texture = DecalTexture;

                            eff.Alpha = decalAlpha[i];
                            eff.DiffuseColor = new Vector3(0.6f, 0.6f, 0.6f);
                            eff.EmissiveColor = new Vector3(0.2f, 0.2f, 0.4f);
                        }
                        m.Draw();
                    }

                }


                // A dying or dead robot also gets a 5 × 5 death decal one unit above its position.
                if (AIStatus == "death")
                {
                    Vector3 pos = Position;
                    pos.Y++;
                    Matrix world = Matrix.CreateScale(new Vector3(5.0f, 1.0f, 5.0f)) * Matrix.CreateTranslation(pos);
                    foreach (ModelMesh m in DecalPlane.Meshes)
                    {
                        foreach (BasicEffect eff in m.Effects)
                        {
                            eff.LightingEnabled = false;
                            eff.World = world;
                            eff.View = View;
                            eff.Projection = Projection;

                            eff.TextureEnabled = true;
                            eff.Texture = DeathDecalTexture;

                            eff.Alpha = 1.5f;
                            eff.DiffuseColor = new Vector3(0.6f, 0.6f, 1.0f);
                        }
                        m.Draw();
                    }

                }



                // Only the blend state is restored; the depth and rasterizer states stay as the
                // decal pass left them.
                DEVICE.BlendState = oldBlendState;
            }
        }
        public void DrawForward()
        {
            BasicEffect myEffect = new BasicEffect(DEVICE);

            Vector3 start = Position;
            Vector3 end = Position + Forward * 100.0f;

            VertexPositionColor[] myLine;
            Color myColor = Color.Red;
            myLine = new VertexPositionColor[2] { new VertexPositionColor(start, myColor), new VertexPositionColor(end, myColor) };

            myEffect.VertexColorEnabled = true;
            myEffect.View = View;
            myEffect.Projection = Projection;

            myEffect.CurrentTechnique.Passes[0].Apply();
            DEVICE.DrawUserPrimitives(PrimitiveType.LineList, myLine, 0, 1);
        }

        /// <summary>
        /// Flattens the posed model with Matrix.CreateShadow, alpha-blended with depth read only.
        /// It reuses world and the bone transforms from the last Draw, so it belongs after Draw in
        /// the frame. It also overwrites the shared visibility flag with its own frustum test.
        /// </summary>
        public void DrawShadow()
        {
            BoundingFrustum BF = new BoundingFrustum(View * Projection);
            viewFrustumContainFlag = BF.Contains(BoundBox.globalBB);

            Vector3 lightDirection = Vector3.Zero;
            if (viewFrustumContainFlag == ContainmentType.Contains || viewFrustumContainFlag == ContainmentType.Intersects)
            {
                DEVICE.BlendState = shadowBlendState;

                DepthStencilState depthState = new DepthStencilState();
                depthState = DepthStencilState.DepthRead;
                DEVICE.DepthStencilState = depthState;

                if (Graphics_Settings.ShaderTechnique == "Toon")
                {

                    // In the Toon pass, the direction points from the robot toward its nearest
                    // point light.
                    int lightIndex = Point_Light.getNearestLightID(Position);
                    Vector4 LightPos = Point_Light.getPosition(lightIndex);

                    lightDirection = new Vector3(LightPos.X, LightPos.Y, LightPos.Z) - Position;
                    lightDirection = Vector3.Normalize(lightDirection);
                }
                else if (Graphics_Settings.ShaderTechnique == "DirectionalLightSpecular")
                {
                    lightDirection = Graphics_Settings.LightDir;
                }
                else
                {
                    // Other techniques use a fixed diagonal direction.
                    lightDirection = Vector3.One;
                    
                }

                float sharedYval = Position.Y-0.75f;
                // The projection plane is the horizontal Plane(Vector3.Up, Position.Y − 0.75),
                // combined after the robot's world matrix.
                Matrix shadow = Matrix.CreateShadow(lightDirection, new Plane(Vector3.Up, sharedYval));
                Matrix worldMat = world * shadow; 

                // Shadow technique with the type's diffuse texture and the global shadow colour;
                // texture scrolling is off.
                eff.CurrentTechnique = eff.Techniques["Shadow"];
                eff.Parameters["Texture"].SetValue(Robot_Handler.Robots[RHIndex].diffuseTexture);
                eff.Parameters["view_proj_matrix"].SetValue(View * Projection);
                eff.Parameters["enableTextureScroll"].SetValue(false);
                eff.Parameters["shadowColor"].SetValue(Graphics_Settings.shadowColor);
                
                    foreach (ModelMesh m in Robot_Handler.Robots[RHIndex].model.Meshes)
                    {
                        eff.Parameters["World"].SetValue(bonesTrasforms[m.ParentBone.Index] * worldMat);
                        m.Draw();
                    }
                // Restores the solid-model states that Draw also sets.
                DEVICE.BlendState = newBlendState;
                DEVICE.DepthStencilState = newDepthStencilState;
            }
        }

        //Technique Parameters
        public void setFogParameters()
        {
            //Set Fog and global effect parameters (common to all effects)
            eff.Parameters["fogEnable"].SetValue(Graphics_Settings.Fog);
            // Fog settings are shared by every technique, so Draw sets them before choosing one.
            eff.Parameters["FogColor"].SetValue(Graphics_Settings.FogColor);
            eff.Parameters["FogStart"].SetValue(Graphics_Settings.FogStart);
            eff.Parameters["FogEnd"].SetValue(Graphics_Settings.FogEnd);
            eff.Parameters["FogDensity"].SetValue(Graphics_Settings.FogDensity);
            
        }
        /// <summary>
        /// Toon technique, lit by the single nearest point light; when no light is found (-1),
        /// lighting is turned off. A missing glow texture falls back to Asset_Handler.glowMap.
        /// </summary>
        public void setToonPassParams()
        {
            eff.CurrentTechnique = eff.Techniques["Toon"];
            eff.Parameters["lightEnable"].SetValue(true);
            eff.Parameters["amb"].SetValue(Point_Light.getAmbient());
            eff.Parameters["Texture"].SetValue(Robot_Handler.Robots[RHIndex].diffuseTexture);

            if (Robot_Handler.Robots[RHIndex].glowTexture != null)
                eff.Parameters["GlowTexture"].SetValue(Robot_Handler.Robots[RHIndex].glowTexture);
            else
                eff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);

            eff.Parameters["enableTextureScroll"].SetValue(false);
            
            int nearestLightIndex = Point_Light.getNearestLightID(Position);

            if (nearestLightIndex != -1)
            {
                eff.Parameters["LightPosition"].SetValue(Point_Light.getPosition(nearestLightIndex));
                eff.Parameters["LightColor"].SetValue(Point_Light.getColor(nearestLightIndex));
                eff.Parameters["LightAttenuation"].SetValue(Point_Light.getAttenuation(nearestLightIndex));
            }
            else
            {
                eff.Parameters["lightEnable"].SetValue(false);
            }
        }
       

        /// <summary>
        /// Two directional lights plus the reflection cube map and camera position; the alternate
        /// diffuse texture applies when it is set.
        /// </summary>
        public void set2DirectionalSpecularLightParams()
        {
            eff.CurrentTechnique = eff.Techniques["DirectionalLightSpecular"];
            eff.Parameters["lightEnable"].SetValue(true);

            eff.Parameters["amb"].SetValue(Graphics_Settings.Ambient.X);
            eff.Parameters["enableTextureScroll"].SetValue(false);
            eff.Parameters["shadowEnable"].SetValue(false);

            eff.Parameters["Env_Texture"].SetValue(reflectionMap);
            eff.Parameters["EyeLoc"].SetValue(Camera.Position);

            if (useAltDiffuseTexture)
                eff.Parameters["Texture"].SetValue(altDiffuseTexture);
            else
                eff.Parameters["Texture"].SetValue(Robot_Handler.Robots[RHIndex].diffuseTexture);
            
            eff.Parameters["lightDir1"].SetValue(Graphics_Settings.LightDir);
            eff.Parameters["lightColor1"].SetValue(new Vector4(Graphics_Settings.LightColor,1.0f));

            eff.Parameters["lightDir2"].SetValue(Graphics_Settings.LightDir1);
            eff.Parameters["lightColor2"].SetValue(new Vector4(Graphics_Settings.LightColor1, 1.0f));

            if (Robot_Handler.Robots[RHIndex].glowTexture != null)
                eff.Parameters["GlowTexture"].SetValue(Robot_Handler.Robots[RHIndex].glowTexture);
            else
                eff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);

           

        }

        /// <summary>
        /// Same as the two-light setup, with only the first light.
        /// </summary>
        public void setSingleDirectionalLightParams()
        {
            eff.CurrentTechnique = eff.Techniques["DirectionalLight"];
            eff.Parameters["lightEnable"].SetValue(true);


            eff.Parameters["amb"].SetValue(Graphics_Settings.Ambient.X);
            eff.Parameters["enableTextureScroll"].SetValue(false);
            eff.Parameters["shadowEnable"].SetValue(false);

            eff.Parameters["Env_Texture"].SetValue(reflectionMap);
            eff.Parameters["EyeLoc"].SetValue(Camera.Position);

            if (useAltDiffuseTexture)
                eff.Parameters["Texture"].SetValue(altDiffuseTexture);
            else
                eff.Parameters["Texture"].SetValue(Robot_Handler.Robots[RHIndex].diffuseTexture);

            eff.Parameters["lightDir1"].SetValue(Graphics_Settings.LightDir);
            eff.Parameters["lightColor1"].SetValue(new Vector4(Graphics_Settings.LightColor, 1.0f));
        }

        public void setDepthPassParams()
        {
            eff.CurrentTechnique = eff.Techniques["NormalDepth"];
        }

        /// <summary>
        /// Keeps the current technique and swaps in the scroll texture. Scrolling is enabled
        /// according to the animation table for the current animation, and the frame time is passed
        /// as time.
        /// </summary>
        public void setTextureAnimationParams()
        {
            eff.Parameters["Texture"].SetValue(Robot_Handler.Robots[RHIndex].diffScrollTexture);
            eff.Parameters["enableTextureScroll"].SetValue(Robot_Handler.Robots[RHIndex].RB_Animations.getTextureAnimation(CurrentAnimation));
            eff.Parameters["uv_Flag"].SetValue(Robot_Handler.Robots[RHIndex].uv_flag);
            eff.Parameters["time"].SetValue(elapsedTime);
            eff.Parameters["speed"].SetValue(Robot_Handler.Robots[RHIndex].uv_speed);
            eff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);
        }

        /// <summary>
        /// Unlit textured technique, with scrolling off.
        /// </summary>
        public void setTexturedParams()
        {
            eff.CurrentTechnique = eff.Techniques["Textured"];


            if (useAltDiffuseTexture)
                eff.Parameters["Texture"].SetValue(altDiffuseTexture);
            else
                eff.Parameters["Texture"].SetValue(Robot_Handler.Robots[RHIndex].diffuseTexture);

            eff.Parameters["enableTextureScroll"].SetValue(false);
        }

        #endregion

        #region helper methods
        /// <summary>
        /// True when the last frustum test found the robot at least partly in view.
        /// </summary>
        public bool getViewFrustumContainment()
        {
            if (viewFrustumContainFlag != ContainmentType.Disjoint)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Teleports the robot to the tile centre and drops its path and destination; Grid
        /// collision flags are not changed here.
        /// </summary>
        public void setTile(int tile)
        {
            Tile = tile;
            Path.Clear();
            DestinationTile = -1;
            Position = Grid.getTilePosition(Tile);
        }
        public int getTile()
        {
            return Tile;
        }
        public int getDestinationTile()
        {
            return DestinationTile;
        }
        public Vector3 getPosition()
        {
            return Position;
        }
        /// <summary>
        /// Forward times the animation's base speed; the extra speeds are not included.
        /// </summary>
        public Vector3 getVelocity()
        {
            return Forward * Robot_Handler.Robots[RHIndex].RB_Animations.getMovementSpeed(CurrentAnimation);
        }

        /// <summary>
        /// Returns the type's maximum health, not the current value.
        /// </summary>
        public float getHealth()
        {
            return Robot_Handler.Robots[RHIndex].health;
        }

        public void setHealth(float increment)
        {
            // The game's damage (negative) and repair (positive) go to this robot's own health,
            // repair capped at the type's maximum.
            setHealth_increment(increment);
        }
        public float getCurrentHealth()
        {
            return currentHealth;
        }
        /// <summary>
        /// Adds increment and caps the result at the type's maximum. There is no lower bound, and
        /// Update treats any value ≤ 0 as death. With maximum 100 and 90 current, +20 gives 100 and
        /// −30 gives 60.
        /// </summary>
        public void setHealth_increment(float increment)
        {
            float hp = currentHealth + increment;
            if (hp < Robot_Handler.Robots[RHIndex].health)
                currentHealth+=increment;
            else
                currentHealth = Robot_Handler.Robots[RHIndex].health;
        }
        /// <summary>
        /// Sets health directly, capped at the type's maximum.
        /// </summary>
        public void setCurrentHealth(float Health)
        {
            if (Health < Robot_Handler.Robots[RHIndex].health)
                currentHealth = Health;
            else
                currentHealth = Robot_Handler.Robots[RHIndex].health;
        }

        public float getHealthSecondary()
        {
            return Robot_Handler.Robots[RHIndex].healthSecondary;
        }
        public float getCurrentHealthSecondary()
        {
            return currentHealthSecondary;
        }
        /// <summary>
        /// Applies the change only when the result stays strictly between 0 and the maximum;
        /// otherwise the value is left unchanged. With maximum 50 and 10 current, −15 changes
        /// nothing, so reaching zero needs HealthSecondaryZero.
        /// </summary>
        public void setHealthSecondary(float increment)
        {
            float hp = currentHealthSecondary + increment;
            if (hp < Robot_Handler.Robots[RHIndex].healthSecondary && hp>0.0f)
                currentHealthSecondary += increment;
        }
        public void HealthSecondaryZero()
        {
            currentHealthSecondary = 0.0f;
        }

        public float[] getAllAnimationRanges()
        {
            return Robot_Handler.Robots[RHIndex].RB_Animations.getAllRange();
        }

        public string getAnimationName(int index)
        {
            return Robot_Handler.Robots[RHIndex].RB_Animations.getAnimationNames(index);
        }

        /// <summary>
        /// Linear search by name; returns -1 when no animation has that name.
        /// </summary>
        public int getAnimationIndex(string name)
        {
            int index = -1;
            for (int i = 0; i < Robot_Handler.Robots[RHIndex].RB_Animations.numAnimations; i++)
            {
                if (Robot_Handler.Robots[RHIndex].RB_Animations.getAnimationNames(i) == name)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        /// <summary>
        /// World matrix of an attachment on a bone. It combines the animation table's attach
        /// rotation (X, Y, Z, radians) and translation, then the bone's absolute transform from the
        /// last Draw, then the robot's world matrix. Bone -1, or no bone transforms yet, yields the
        /// world matrix alone.
        /// </summary>
        public Matrix getBoneTransform(int boneID)
        {
            if (boneID != -1)
            {
                Vector3 attachmentTranslation = Robot_Handler.Robots[RHIndex].RB_Animations.getAttachTranslation(boneID);
                Vector3 attachmentRotation = Robot_Handler.Robots[RHIndex].RB_Animations.getAttachRotation(boneID);

                Matrix rotateX = Matrix.CreateRotationX(attachmentRotation.X);
                Matrix rotateY = Matrix.CreateRotationY(attachmentRotation.Y);
                Matrix rotateZ = Matrix.CreateRotationZ(attachmentRotation.Z);

                Matrix attachment = rotateX * rotateY * rotateZ * Matrix.CreateTranslation(attachmentTranslation);
                if (bonesTrasforms != null)
                    return attachment * bonesTrasforms[boneID] * world;
                else
                    return world;
            }
            return world;
        }
        public Matrix getWorldMatrix()
        {
            return world;
        }
        public String getName()
        {
            return Name;
        }
        /// <summary>
        /// Draws particles only when the last frustum test found the robot in view.
        /// </summary>
        public void drawParticles()
        {
            if (viewFrustumContainFlag == ContainmentType.Contains || viewFrustumContainFlag == ContainmentType.Intersects)
            {
                //draw particles
                int numParticles = Robot_Handler.Robots[this.RHIndex].RB_Animations.getNumberParticles(CurrentAnimation);
                if (particleSystem != null)
                {
                    for (int i = 0; i < numParticles; i++)
                    {
                        particleSystem[i].Draw();
                    }
                }
            }
        }
        public void drawProjectiles()
        {
            if (projectiles != null)
            {
                for (int i = 0; i < projectiles.Count; i++)
                {
                    projectiles[i].draw(elapsedTime);
                }
            }
        }

        /// <summary>
        /// Draws the health bar above the robot, passing the health fraction through the cartoon
        /// effect's texture scroll time. time is −(0.5 × current/max + 0.5), so full health gives
        /// −1.0, half health gives −0.75 and zero gives −0.5.
        /// </summary>
        public void DrawHealthBar()
        {
            Vector3 pos = getPosition();
            Single hp = Robot_Handler.Robots[RHIndex].health;

            Asset_Handler.cartoonEffect.CurrentTechnique = Asset_Handler.cartoonEffect.Techniques["Textured"];
            Asset_Handler.cartoonEffect.Parameters["view_proj_matrix"].SetValue(View * Projection);

            if(useALTHealthTexture == HEALTHBAR_TEXTURETYPE.Enemy) 
                Asset_Handler.cartoonEffect.Parameters["Texture"].SetValue(ALThealthTexture);
            else if (useALTHealthTexture == HEALTHBAR_TEXTURETYPE.Neutral)
                    Asset_Handler.cartoonEffect.Parameters["Texture"].SetValue(ALThealthTexture1);
            else
                Asset_Handler.cartoonEffect.Parameters["Texture"].SetValue(healthTexture);
            
            Asset_Handler.cartoonEffect.Parameters["lightEnable"].SetValue(false);
            Asset_Handler.cartoonEffect.Parameters["enableTextureScroll"].SetValue(true);
            Asset_Handler.cartoonEffect.Parameters["uv_Flag"].SetValue(1.0f);

            Single value = currentHealth / hp;
            value = value * 0.5f;
            Asset_Handler.cartoonEffect.Parameters["time"].SetValue(-(value + 0.5f));
            Asset_Handler.cartoonEffect.Parameters["speed"].SetValue(1.0f);

            Single rotY = Root_RotationY;
            // Raised by the top of the robot's world bounding box and turned with its root
            // rotation.
            pos.Y += BoundBox.globalBB.Max.Y;
            Matrix healthWorld = Matrix.CreateRotationY(rotY) * Matrix.CreateTranslation(pos);
            Asset_Handler.cartoonEffect.Parameters["World"].SetValue(healthWorld);
            foreach (ModelMesh m in healthModel.Meshes)
            {
                m.Draw();
            }
        }
        public BoundingBox getGlobalBoundingBox()
        {
            return BoundBox.globalBB;
        }
        public bool hasProjectiles()
        {
            if (projectiles != null)
            {
                if (projectiles.Count > 0)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
        /// <summary>
        /// Releases the animation arrays, particles and projectiles. Update and Draw index the
        /// rotation and translation arrays, so they must not run again until reSpawn rebuilds them.
        /// </summary>
        public void unLoadBot()
        {
            RotationValues = null;
            TranslationValues = null;
            particleSystem = null;
            projectiles = null;
        }
        private int GetRandomInt(int min, int max)
        {
            return rand1.Next(min, max);
        }
        /// <summary>
        /// Uniform in [min, max); for min 2 and max 5, a NextDouble of 0.5 gives 3.5.
        /// </summary>
        private float GetRandomFloat(float min, float max)
        {
            return (float)rand1.NextDouble() * (max - min) + min;
        }
        public int getRHIndex()
        {
            return RHIndex;
        }

        /// <summary>
        /// Debug aid that draws each remaining path tile.
        /// </summary>
        public void DrawPath()
        {
            for (int i = 0; i < Path.Count; i++)
            {
                Grid.DrawTile(Path[i], View, Projection);
            }
        }

        #endregion
    }
}
