/*
 * Draws textured quads in batches through a billboard effect, and manages the player's held
 * weapon. For the weapon it chooses which inventory slot is equipped, loads that slot's static or
 * skinned model, and keeps it on the player's attach bone. It also times the weapon's particle and
 * projectile effects, damages enemies on contact, and draws the weapon, its shadow and the
 * inventory strip. Both classes keep the graphics device, content manager and projection in static
 * fields, so each StaticInit must run before any instance is used. A weapon is selected and loaded
 * with changeWeapon, follows the player and tests hits in update, starts or stops attack effects
 * in statusUpdate when the player's animation state changes, and renders in draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using Microsoft.Xna.Framework.Input;

namespace JaltaTro
{
    /// <summary>
    /// Holds a list of quads that share one texture and draws them all in one call. The effect,
    /// device, view and projection are static and shared by every instance. Sprites are addressed
    /// by their position in the list.
    /// </summary>
    public class pBillboards
    {
        /// <summary>
        /// Loaded once in StaticInit and reused by every instance, so Draw fails with a null
        /// reference until StaticInit has run.
        /// </summary>
        static Effect bbParticleEffect;
        Texture2D BiilboardTexture;
        static GraphicsDevice DEVICE;
        static ContentManager CONTENT;
        /// <summary>
        /// VIEW is set through staticUpdate, normally once per frame. PROJECTION is fixed when
        /// StaticInit runs.
        /// </summary>
        static Matrix VIEW, PROJECTION;
        /// <summary>
        /// Each entry owns its own vertex data, built on DEVICE when it is added.
        /// </summary>
        IList<VertexQuad> spriteArray = new List<VertexQuad>();
        /// <summary>
        /// Must run before any AddBillboard or Draw, because new quads are built on DEVICE and Draw
        /// reads the effect loaded here.
        /// </summary>
        public static void StaticInit(GraphicsDevice Dev, ContentManager content, Matrix Projection)
        {
            DEVICE = Dev;
            CONTENT = content;
            PROJECTION = Projection;
            bbParticleEffect = CONTENT.Load<Effect>(@".\Effects\bbEffect");
        }

        public pBillboards(Texture2D texture)
        {
            spriteArray = new List<VertexQuad>();
            BiilboardTexture = texture;
        }

        /// <summary>
        /// Appends a square quad whose width and height are both size. Its index is the list count
        /// before the call.
        /// </summary>
        public void AddBillboard(Vector3 Pos, Color Col, Vector3 Norm, Vector3 Up, float size)
        {
            VertexQuad Sprite = new VertexQuad(Pos, Col, Norm, Up, size, size, DEVICE);
            spriteArray.Add(Sprite);
        }
        /// <summary>
        /// List.RemoveAt shifts every later sprite down by one. After removing index 2 of five
        /// sprites, the old index 3 becomes 2, so callers that keep indices must adjust them.
        /// </summary>
        public void RemoveBillboard(int Index)
        {
            spriteArray.RemoveAt(Index);
        }

        /// <summary>
        /// The getters and Update index straight into the list, so an index outside 0 to Count-1
        /// throws.
        /// </summary>
        public Vector3 getPosition(int i)
        {
            return spriteArray[i].Origin;
        }

        public Color getColor(int i)
        {
            return spriteArray[i].vColor;
        }
        
        public float getSize(int i)
        {
            return spriteArray[i].Size;
        }

        /// <summary>
        /// Sets the view used by every instance's next Draw. Call it each frame before drawing, or
        /// the quads render with the previous camera.
        /// </summary>
        public static void staticUpdate(Matrix view)
        {
            VIEW = view;
        }

        /// <summary>
        /// Unlike AddBillboard, width and height can differ here, so the quad can be stretched
        /// after it is created.
        /// </summary>
        public void Update(int Index, Vector3 Pos, Color Col, Vector3 Norm, Vector3 Up, float width, float height)
        {
            spriteArray[Index].update(Pos, Col, Norm, Up, width, height);
        }

        /// <summary>
        /// Draws every quad with the given destination blend, then puts the device back to opaque
        /// blending, default depth and counter-clockwise culling.
        /// </summary>
        public void Draw(Blend blendType)
        {            
            // The depth test still runs, so scene geometry hides the quads, but the quads write no
            // depth and cannot hide each other or later transparent draws.
            DEVICE.DepthStencilState = DepthStencilState.DepthRead;
            // The source is weighted by its alpha and the destination by blendType. Blend.One
            // gives additive glow, and Blend.InverseSourceAlpha gives ordinary alpha blending.
            DEVICE.BlendState = new BlendState { ColorSourceBlend = Blend.SourceAlpha, AlphaSourceBlend = Blend.SourceAlpha, ColorDestinationBlend = blendType, AlphaDestinationBlend = blendType };
            // Culling is turned off so a quad shows no matter which way its winding faces the
            // camera.
            DEVICE.RasterizerState = RasterizerState.CullNone;


            bbParticleEffect.CurrentTechnique = bbParticleEffect.Techniques["QuadBillboard"];
            // Quad vertices are already in world space, so the world matrix is identity.
            bbParticleEffect.Parameters["xWorld"].SetValue(Matrix.Identity);
            bbParticleEffect.Parameters["xView"].SetValue(VIEW);
            bbParticleEffect.Parameters["xProjection"].SetValue(PROJECTION);
            bbParticleEffect.Parameters["xBillboardTexture"].SetValue(BiilboardTexture);


            // Every pass is applied again before each quad, so each quad draws once per pass in
            // the technique.
            for (int i = 0; i < spriteArray.Count; i++)
            {
                foreach (EffectPass pass in bbParticleEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    spriteArray[i].Draw();
                }
            }

            // Restores the states that later opaque drawing expects.
            DEVICE.BlendState = BlendState.Opaque;
            DEVICE.DepthStencilState = DepthStencilState.Default;
            DEVICE.RasterizerState = RasterizerState.CullCounterClockwise;
        }        
    }

    /// <summary>
    /// Manages the player's held weapon. weaponID indexes one combined slot table: 0 to NumProps-1
    /// are static props, and NumProps onward are skinned props at weaponID minus NumProps. The
    /// value -1 means nothing is equipped, and update, statusUpdate and draw skip their work in
    /// that case.
    /// </summary>
    public class Weapons
    {
        /// <summary>
        /// Uses the same slot layout as weaponID. A nonzero entry means the weapon is owned and can
        /// be selected.
        /// </summary>
        public int[] inventoryAmmo; // Holds the ammo counter for each weapon.
        static ContentManager CONTENT;        // ContentManager which the Props class uses to access the assets
        static GraphicsDevice DEVICE;         // Graphics device which Prop class uses
        static Matrix VIEW, PROJECTION;       // View and Projection matrix
        static Effect eff;                    // Toon effect technique for drawing static mesh.
        static Texture2D highlightUITexture;  // Texture for drawing "highlighted" effect on current weapon
        static Texture2D selectionUITexture;  // Texture for drawing "selected" effect on current weapon.

        // Static Prop Members
        public int weaponID = -1;
        /// <summary>
        /// Assigned by loadStaticProp. Every mesh part has eff assigned, so drawStaticProp can
        /// light it through eff's parameters.
        /// </summary>
        public Model propModel;           // collection of meshes which comprise our Prop. Can be "animated"
        public Texture2D propTexture;       // texture map for the current prop
        /// <summary>
        /// Holds the parent bone index of each mesh, in mesh order, so boundBox can place each
        /// mesh's box with the right bone transform.
        /// </summary>
        public int[] meshParentBoneIndex;
        /// <summary>
        /// Its globalBB is refreshed in drawStaticProp and read in update for melee hits. Collision
        /// therefore uses the box from the most recent draw.
        /// </summary>
        public SM_CustomBoundingBox boundBox;

        // Skinned Prop Members
        public Model SkinnedPropModel = null;
        /// <summary>
        /// Read from the skinned model's Tag and used to look up clips by name: idle, move, death,
        /// quick and heavy.
        /// </summary>
        public SkinningData skinningData = null;
        /// <summary>
        /// Receives the attach-bone world matrix in update, so its skin transforms already include
        /// the weapon's placement.
        /// </summary>
        public AnimationPlayer AnimPlayer = null;

        // bone attached Bounding information
        public int numBoxes;
        public int[] boxBoneID;
        public Vector3[] BoxMin;
        public Vector3[] BoxMax;
        // particle instance for the "attack" effect
        cParticle particles;
        /// <summary>
        /// Created by statusUpdate when an attack starts, if the prop's table entry names a
        /// projectile. It is nulled when a non-attack status begins.
        /// </summary>
        Projectiles projectile;
        /// <summary>
        /// Counts milliseconds since the last weapon change. It is reset only in changeWeapon.
        /// </summary>
        float elapsedTime = 0;
        /// <summary>
        /// The prop's fire delay converted from seconds to milliseconds. Particles and projectiles
        /// update and draw only after weaponElapsedTime passes it.
        /// </summary>
        float delay = 0;
        /// <summary>
        /// True only for the first update after the delay passes, which tells the projectile to
        /// spawn. It is set back to true whenever an attack starts, a prop loads or resetFireDelay
        /// runs.
        /// </summary>
        bool AddProjectile = true;
        /// <summary>
        /// Milliseconds since the current attack or reset began, compared against delay.
        /// </summary>
        float weaponElapsedTime = 0;
        /// <summary>
        /// The attach-bone matrix with its scale removed, rebuilt every update.
        /// </summary>
        Matrix world = Matrix.Identity;
        /// <summary>
        /// Must run after Asset_Handler has loaded its cartoon effect, because eff is captured here
        /// by reference. It must also run before any prop is loaded, since loading uses CONTENT and
        /// DEVICE.
        /// </summary>
        public static void StaticInit(GraphicsDevice device, ContentManager Content, Matrix projection)
        {

            DEVICE = device;
            PROJECTION = projection;
            CONTENT = Content;
            
            // These HUD textures are read straight from disk with Texture2D.FromFile, outside the
            // content pipeline, so the PNG files must exist under Content/HUD at run time.
            selectionUITexture = Texture2D.FromFile(device, @"./Content/HUD/selection.png");
            highlightUITexture = Texture2D.FromFile(device, @"./Content/HUD/highlight.png");

            eff = Asset_Handler.cartoonEffect;
        }


        /// <summary>
        /// Sizes the ammo table from the prop counts at construction time. Asset_Handler must have
        /// both prop tables set up first.
        /// </summary>
        public Weapons()
        {
            int size = Asset_Handler.NumProps + Asset_Handler.numSkinProps;
            inventoryAmmo = new int[size];
            for (int i = 0; i < size; i++)
            {
                inventoryAmmo[i] = 0;
            }
        }
        #region WeaponLoaderFunctions

        /// <summary>
        /// Loads the model and diffuse texture for static slot weaponID and builds one collision
        /// box per mesh. It clears any running effects and re-arms the fire timer.
        /// </summary>
        void loadStaticProp()
        {
            // Define the paths to the asset individually
            string path = ".\\" + "Weapons" + "\\" + "Props" + "\\" + Asset_Handler.props[weaponID].propName;
            // Load the model for the Prop from the Content Directory
            propModel = CONTENT.Load<Model>(path);
            // Load the prop's texture
            propTexture = Texture2D.FromFile(DEVICE, @"./Content/Weapons/Props/Textures" + "/" + Asset_Handler.props[weaponID].propName + "_d.dds");

            // SETUP BOUNDING BOX PROCEDURE
            BoundingBox[] BB;///array of custom collision boxes for each mesh
            // The box array and bone index array are parallel to propModel.Meshes. Index i refers
            // to the same mesh in all three.
            int numMeshes = propModel.Meshes.Count;
            BB = new BoundingBox[numMeshes]; //size of collision is equal to the number of meshes in the prop model
            meshParentBoneIndex = new int[numMeshes];
            for (int i = 0; i < numMeshes; i++)
            {
                foreach (ModelMeshPart part in propModel.Meshes[i].MeshParts)
                part.Effect = eff;
                BB[i] = Asset_Handler.GetmeshBB(propModel.Meshes[i]);//save a custom collision box for each mesh
                meshParentBoneIndex[i] = propModel.Meshes[i].ParentBone.Index;
            }
            // Combines the per-mesh boxes into the collision object that drawStaticProp updates
            // each frame.
            boundBox = new SM_CustomBoundingBox(DEVICE, BB);


           particles = null;
            projectile = null;
            // The table gives the delay in seconds, so 0.25 becomes 250 milliseconds.
            delay = Asset_Handler.props[weaponID].delay * 1000;
            weaponElapsedTime = 0;
            AddProjectile = true;

        }
       
        /// <summary>
        /// Loads skinned slot weaponID. The table index is weaponID minus NumProps, so with
        /// NumProps 3, weaponID 4 reads skinProps[1]. The clip player starts on the idle clip.
        /// </summary>
        void loadSkinnedProp()
        {
            int weapIndex = weaponID - Asset_Handler.NumProps;
            string path = ".\\" + "Weapons" + "\\" + "Skinned Props" + "\\" + Asset_Handler.skinProps[weapIndex].propName;
            SkinnedPropModel = CONTENT.Load<Model>(path);
            // If the Tag is not SkinningData, this is null and the next line's AnimationPlayer
            // receives null.
            skinningData = SkinnedPropModel.Tag as SkinningData;            

            AnimPlayer = new AnimationPlayer(skinningData);

            propTexture = Texture2D.FromFile(DEVICE, @"./Content/Weapons/Skinned Props/Textures" + "/" + Asset_Handler.skinProps[weapIndex].propName + "_d.dds");


            // The model must contain a clip named idle, or the dictionary lookup throws.
            AnimationClip clip = skinningData.AnimationClips["idle"];            
            AnimPlayer.StartClip(clip);     
            particles = null;

            // The delay here is read from the skinProps table with the skinned index and
            // converted to milliseconds.
            delay = Asset_Handler.skinProps[weapIndex].delay * 1000;
            weaponElapsedTime = 0;
            AddProjectile = true;

        }

        #endregion


        /// <summary>
        /// Runs once per frame. It stores the view, attaches the weapon to the player, advances the
        /// attack timer and the effects that follow it, then applies damage. A TargetPosition of
        /// Vector3.Zero means no target, and projectiles then aim ahead of the player.
        /// </summary>
        public void update(GameTime gameTime, Matrix view, Vector3 TargetPosition)
        {
            VIEW = view;
            // Whole milliseconds of the frame. The TimeSpan Milliseconds part drops fractions, so
            // a 16.7 ms frame adds 16.
            elapsedTime += gameTime.ElapsedGameTime.Milliseconds;
           
            if (weaponID != -1)
            {                
                world = Player.AttachBoneWorldMatrix();
                Vector3 v1;
                Vector3 v2;
                Quaternion q;
                // Decompose returns scale, rotation and translation in that order. Only rotation
                // and translation are kept, so any scale on the attach bone does not reach the
                // weapon.
                world.Decompose(out v1, out q, out v2);
                world = Matrix.CreateFromQuaternion(q) * Matrix.CreateTranslation(v2);
                
                // Slots from NumProps upward are skinned props. Only those have an AnimationPlayer
                // to advance.
                if (weaponID >= Asset_Handler.NumProps) // update animations if the player has a defined skinned prop
                {
                    AnimPlayer.Update(gameTime.ElapsedGameTime, true, world);
                }

                weaponElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
                // With a delay of 500 ms and 16 ms frames, the 32nd frame reaches 512 and the
                // effects start updating. Before that they are frozen and, in draw, hidden.
                if (weaponElapsedTime > delay)
                {
                    if (particles != null)
                    {
                        if (weaponID < Asset_Handler.NumProps)
                            particles.Update(gameTime.ElapsedGameTime.Milliseconds, Matrix.CreateTranslation(Asset_Handler.props[weaponID].offset) * world);
                        else
                            particles.Update(gameTime.ElapsedGameTime.Milliseconds, Matrix.CreateTranslation(Asset_Handler.skinProps[weaponID - Asset_Handler.NumProps].offset) * world);
                    }

                    if (projectile != null)
                    {
                        // With no target given, the projectile heads for the point 10 units in
                        // front of the player's position.
                        if (TargetPosition == Vector3.Zero)
                            TargetPosition = Player.translate + Player.getForwardVector() * 10;

                        if (weaponID < Asset_Handler.NumProps)
                            projectile.Update((float)gameTime.ElapsedGameTime.TotalSeconds, Matrix.CreateTranslation(Asset_Handler.props[weaponID].offset) * world, TargetPosition, AddProjectile);
                        else
                            projectile.Update((float)gameTime.ElapsedGameTime.TotalSeconds, Matrix.CreateTranslation(Asset_Handler.skinProps[weaponID - Asset_Handler.NumProps].offset) * world, TargetPosition, AddProjectile);
                    }
                    // Cleared after the first frame past the delay, so the projectile update sees
                    // true exactly once per attack.
                    AddProjectile = false;
                }

                // The section below handles prop object collision with enemies (ex. Sword hits the enemy). The enemy class has
                // bounding boxes defined for each of the enemies. using these bounding boxes we can build collision tests between
                // the current prop object and the enemies.
                BoundingBox weaponBoundingBox = AnimPlayer != null ? AnimPlayer.GetGlobalBox() : new BoundingBox();
                float pointReduction;
                bool abilityFlag;

                // weaponBoundingBox starts as the animated global box for skinned props, or an
                // empty box if no player exists. For static props it is replaced by the per-mesh
                // collision box.
                if (weaponID < Asset_Handler.NumProps)
                {
                    pointReduction = Asset_Handler.props[weaponID].QuickHitPoints;
                    abilityFlag = Asset_Handler.props[weaponID].AttackType;
                    weaponBoundingBox = boundBox.globalBB;
                }
                else
                {
                    pointReduction = Asset_Handler.skinProps[weaponID - Asset_Handler.NumProps].QuickHitPoints;
                    abilityFlag = Asset_Handler.skinProps[weaponID - Asset_Handler.NumProps].AttackType;
                }
                
                // AttackType selects the hit test. True means damage is dealt only through
                // projectile collisions. False means a melee overlap test between the weapon box
                // and each enemy box.
                if (abilityFlag)  // projectile based attack
                {
                    if (projectile != null)
                    {

                        IList<BoundingBox> targetBoundingBoxPool = EnemyManager.getRobotBoundingBoxes();
                        for (int i = 0; i < targetBoundingBoxPool.Count; i++)
                        {
                            // A result other than -1 means some projectile touched this enemy box.
                            // The enemy index i is the box's position in the list returned by
                            // EnemyManager.
                            if (projectile.collision(targetBoundingBoxPool[i]) != -1)
                            {
                                EnemyManager.updateEnemyHealth(EnemyType.ROBOT, i, pointReduction);
                            }
                        }

                        targetBoundingBoxPool = EnemyManager.getCharacterBoundingBoxes();
                        for (int i = 0; i < targetBoundingBoxPool.Count; i++)
                        {
                            if (projectile.collision(targetBoundingBoxPool[i]) != -1)
                            {
                                EnemyManager.updateEnemyHealth(EnemyType.CHARACTER, i, pointReduction);
                            }
                        }
                        // Clears the list returned by the character query after testing.
                        targetBoundingBoxPool.Clear();
                        targetBoundingBoxPool = null;
                    }
                
                }
                else
                {
                    // Melee damage applies only while the player is in one of the three attack
                    // states. Since this runs every frame, an enemy that stays in contact loses
                    // pointReduction on each frame.
                    if (Player.playerStatus == PlayerAnimStatus.Quick_Attack || Player.playerStatus == PlayerAnimStatus.Move_Attack || Player.playerStatus == PlayerAnimStatus.Heavy_Attack)
                    {
                        // the same as above. Check for collisions with all enemies in the scene by putting a bounding box around the object.
                        IList<BoundingBox> targetBoundingBoxPool = EnemyManager.getRobotBoundingBoxes();
                        for (int i = 0; i < targetBoundingBoxPool.Count; i++)
                        {
                            ContainmentType ctype = targetBoundingBoxPool[i].Contains(weaponBoundingBox);
                            // Contains returns Disjoint only when the boxes do not touch, so both
                            // partial overlap and full containment count as a hit.
                            if (ctype != ContainmentType.Disjoint)
                            {
                                EnemyManager.updateEnemyHealth(EnemyType.ROBOT, i, pointReduction);
                            }
                        }

                        targetBoundingBoxPool = EnemyManager.getCharacterBoundingBoxes();
                        for (int i = 0; i < targetBoundingBoxPool.Count; i++)
                        {
                            ContainmentType ctype = targetBoundingBoxPool[i].Contains(weaponBoundingBox);
                            if (ctype != ContainmentType.Disjoint)
                            {
                                EnemyManager.updateEnemyHealth(EnemyType.CHARACTER, i, pointReduction);
                            }
                        }
                        targetBoundingBoxPool.Clear();
                        targetBoundingBoxPool = null;
                    }
                }
                                
                
            }
        }

        /// <summary>
        /// Call this when the player's animation state changes. Attack states build fresh particle
        /// and projectile instances from the prop's table and restart the fire timer. Any other
        /// state drops both, and for skinned props it switches the weapon's own clip.
        /// </summary>
        public void statusUpdate(PlayerAnimStatus switch2Status)
        {
            // With no weapon equipped, status changes have no effect on the weapon.
            if (weaponID != -1)
            {
                // Perform a statusUpdate when the status of the animation on our player changes
                if (switch2Status != PlayerAnimStatus.Quick_Attack &&
                    switch2Status != PlayerAnimStatus.Heavy_Attack &&
                    switch2Status != PlayerAnimStatus.Move_Attack)
                {
                    if (weaponID < Asset_Handler.NumProps)
                    {
                        particles = null;
                    }
                    else
                    {
                        string move;
                        // The clip follows the player's current status field, not the
                        // switch2Status argument. Walk, Move and Tackle use the move clip, Death
                        // uses death, and everything else uses idle.
                        if (Player.playerStatus == PlayerAnimStatus.Walk ||
                            Player.playerStatus == PlayerAnimStatus.Move ||
                            Player.playerStatus == PlayerAnimStatus.Tackle)
                            move = "move";

                        else if (Player.playerStatus == PlayerAnimStatus.Death)
                            move = "death";
                        else
                            move = "idle";

                        // The skinned model must contain a clip with the chosen name, or the
                        // lookup throws.
                        AnimationClip clip = skinningData.AnimationClips[move];
                        AnimPlayer.StartClip(clip);

                        particles = null;


                    }
                    // Leaving an attack state removes the projectile, so anything in flight stops
                    // updating, drawing and dealing damage.
                    projectile = null;
                }
                // An index of -1 in the prop table means the attack has no such effect. The field
                // is then set to null so the previous attack's effect does not carry over.
                if (switch2Status == PlayerAnimStatus.Quick_Attack)
                {
                    if (weaponID < Asset_Handler.NumProps)
                    {
                        if (Asset_Handler.props[weaponID].QUICKParticleAHIndex != -1)
                        {
                            particles = new cParticle(Asset_Handler.props[weaponID].QUICKParticleAHIndex, world);
                        }else{
                            particles = null;
                        }
                        if (Asset_Handler.props[weaponID].QUICKprojectileAHIndex != -1)
                        {
                            projectile = new Projectiles(Asset_Handler.props[weaponID].QUICKprojectileAHIndex,
                                Matrix.CreateTranslation(Asset_Handler.props[weaponID].offset) * world);
                        }else{
                            projectile = null;
                        }
                        // Restarting the timer makes the new effects wait the full delay again
                        // before they update and draw.
                        weaponElapsedTime = 0;
                        AddProjectile = true;
                    }
                    else
                    {
                        
                        // weapIndex converts the combined slot to a skinProps index.
                        int weapIndex = weaponID - Asset_Handler.NumProps;               

                        AnimationClip clip = skinningData.AnimationClips["quick"];                        
                        AnimPlayer.StartClip(clip);


                        if (Asset_Handler.skinProps[weapIndex].QUICKParticleAHIndex != -1)
                        {
                            particles = new cParticle(Asset_Handler.skinProps[weapIndex].QUICKParticleAHIndex, world);
                        }else{
                            particles = null;                        
                        }

                        if (Asset_Handler.skinProps[weapIndex].QUICKprojectileAHIndex != -1)
                        {
                            projectile = new Projectiles(Asset_Handler.skinProps[weapIndex].QUICKprojectileAHIndex, 
                                                            Matrix.CreateTranslation(Asset_Handler.skinProps[weaponID - Asset_Handler.NumProps].offset) * world);
                        }else{
                            projectile = null;                        
                        }
                        weaponElapsedTime = 0;
                        AddProjectile = true;
                    }
                }
                // Heavy attacks use the HEAVY particle and projectile indices and, for skinned
                // props, the heavy clip.
                if (switch2Status == PlayerAnimStatus.Heavy_Attack)
                {
                    if (weaponID < Asset_Handler.NumProps)
                    {
                        if (Asset_Handler.props[weaponID].HEAVYParticleAHIndex != -1)
                        {
                            particles = new cParticle(Asset_Handler.props[weaponID].HEAVYParticleAHIndex, world);
                        }else{
                            particles = null;
                        }
                        if (Asset_Handler.props[weaponID].HEAVYprojectileAHIndex != -1)
                        {
                            projectile = new Projectiles(Asset_Handler.props[weaponID].HEAVYprojectileAHIndex,
                                                            Matrix.CreateTranslation(Asset_Handler.props[weaponID].offset) * world);
                        }else{
                            projectile = null;
                        }
                        weaponElapsedTime = 0;
                        AddProjectile = true;
                    }
                    else
                    {
                        int weapIndex = weaponID - Asset_Handler.NumProps;

                        AnimationClip clip = skinningData.AnimationClips["heavy"];                       
                        AnimPlayer.StartClip(clip);

                        
                        if (Asset_Handler.skinProps[weapIndex].HEAVYParticleAHIndex != -1)
                        {
                            particles = new cParticle(Asset_Handler.skinProps[weapIndex].HEAVYParticleAHIndex, world);
                        }else{
                            particles = null;                        
                        }

                        if (Asset_Handler.skinProps[weapIndex].HEAVYprojectileAHIndex != -1)
                        {
                            projectile = new Projectiles(Asset_Handler.skinProps[weapIndex].HEAVYprojectileAHIndex,
                                                            Matrix.CreateTranslation(Asset_Handler.skinProps[weaponID - Asset_Handler.NumProps].offset) * world);
                        }else{
                            projectile = null;                        
                        }
                        weaponElapsedTime = 0;
                        AddProjectile = true;
                    }
                }
                // Move attacks reuse the QUICK table entries and the quick clip, so they look and
                // act like a quick attack.
                if (switch2Status == PlayerAnimStatus.Move_Attack)
                {
                    if (weaponID < Asset_Handler.NumProps)
                    {
                        if (Asset_Handler.props[weaponID].QUICKParticleAHIndex != -1)
                        {
                            particles = new cParticle(Asset_Handler.props[weaponID].QUICKParticleAHIndex, world);
                        }else{
                            particles = null;
                        }
                        if (Asset_Handler.props[weaponID].QUICKprojectileAHIndex != -1)
                        {
                            projectile = new Projectiles(Asset_Handler.props[weaponID].QUICKprojectileAHIndex,
                                                            Matrix.CreateTranslation(Asset_Handler.props[weaponID].offset) * world);
                        }else{
                            projectile = null;
                        }
                        weaponElapsedTime = 0;
                        AddProjectile = true;
                    }
                    else
                    {
                        int weapIndex = weaponID - Asset_Handler.NumProps;

                        AnimationClip clip = skinningData.AnimationClips["quick"];                        
                        AnimPlayer.StartClip(clip);

                       
                        if (Asset_Handler.skinProps[weapIndex].QUICKParticleAHIndex != -1)
                        {
                            particles = new cParticle(Asset_Handler.skinProps[weapIndex].QUICKParticleAHIndex, world);
                        }else{
                            particles = null;                        
                        }

                        if (Asset_Handler.skinProps[weapIndex].QUICKprojectileAHIndex != -1)
                        {
                            projectile = new Projectiles(Asset_Handler.skinProps[weapIndex].QUICKprojectileAHIndex,
                                                        Matrix.CreateTranslation(Asset_Handler.skinProps[weaponID - Asset_Handler.NumProps].offset) * world);
                        }
                        else
                        {
                            projectile = null;
                        }
                        weaponElapsedTime = 0;
                        AddProjectile = true;
                    }
                }
            }
        }

        /// <summary>
        /// Steps to the next (true) or previous (false) slot with nonzero ammo, skipping empty
        /// ones, then reloads the current slot's model. For example, with 5 slots, weaponID 1 and
        /// ammo {0,5,0,7,0}, stepping forward checks slot 2, then picks 3. If no slot qualifies,
        /// weaponID stays the same.
        /// </summary>
        public void changeWeapon(bool direction)
        {
            if (direction == true) // change weapon in the positive direction (+1)
            {
                // On the last slot there is nothing further, so the selection is left alone.
                if (weaponID < Asset_Handler.numSkinProps + Asset_Handler.NumProps - 1)
                {
                    // Starting from -1 (nothing equipped), the search begins at slot 0.
                    int initI = 0;
                    if (weaponID != -1)
                    {
                        initI = weaponID + 1;
                    }
                    for (int i = initI; i < Asset_Handler.numSkinProps + Asset_Handler.NumProps; i++)
                    {
                        if (inventoryAmmo[i] != 0)
                        {
                            weaponID = i;
                            break;
                        }
                    }
                }
            }
            else  // switch weapon in the negative direction (-1)
            {
                // From slot 0, or with nothing equipped, stepping backward does nothing.
                if (weaponID > 0)
                {
                    int initI = Asset_Handler.numSkinProps + Asset_Handler.NumProps - 1;
                    if (weaponID != -1)
                    {
                        initI = weaponID - 1;
                    }
                    for (int i = initI; i >= 0; i--)
                    {
                        if (inventoryAmmo[i] != 0)
                        {
                            weaponID = i;
                            break;
                        }
                    }
                }
            }

            // The current slot is reloaded even when the selection did not change. This also
            // resets the fire timer and effects.
            if (weaponID != -1)
            {
                if (weaponID < Asset_Handler.NumProps)
                {
                    loadStaticProp();
                }
                else 
                {
                    loadSkinnedProp();
                }
            }

            elapsedTime = 0;
        }
        
        /// <summary>
        /// Restarts the fire delay and the particle system, and re-arms projectile spawning for the
        /// next time the delay passes.
        /// </summary>
        public void resetFireDelay()
        {
            if (particles != null)
            {
                particles.Reset();
            }
            weaponElapsedTime = 0;
            AddProjectile = true;
        }
        
        /// <summary>
        /// weaponType true means arrayIndex is a static prop index. False means it is a skinned
        /// prop index and is offset by NumProps. With NumProps 3, skinned index 1 lands in slot 4.
        /// </summary>
        public void addAmmo(int value, int arrayIndex, bool weaponType)
        {
            if (weaponType)
                inventoryAmmo[arrayIndex] += value;
            else
                inventoryAmmo[Asset_Handler.NumProps + arrayIndex] += value;
        }

        /// <summary>
        /// Gives every slot 10000 ammo, so changeWeapon can select any slot.
        /// </summary>
        public void addAllAmmo()
        {
            for (int i = 0; i < Asset_Handler.NumProps; i++)
            {
                inventoryAmmo[i] = 10000;
            }

            for (int i = 0; i < Asset_Handler.numSkinProps; i++)
            {
                inventoryAmmo[Asset_Handler.NumProps+i] = 10000;
            }
        }
        
        /// <summary>
        /// TechFlag names the technique to use, such as Toon, NormalDepth or DirectionalLight.
        /// camPos feeds the particle distance. Collision boxes are never drawn from here.
        /// </summary>
        public void draw(GameTime gameTime, string TechFlag, Vector3 camPos)
        {
            
            if (weaponID != -1) // draw if the player has weapons
            {
                if (weaponID < Asset_Handler.NumProps)
                {
                    drawStaticProp(TechFlag, false, gameTime, camPos);
                }
                else
                {
                    drawSkinnedProp(gameTime, TechFlag, false, camPos);
                }
            }
        }

        #region DrawingFunctions

        /// <summary>
        /// Builds absolute bone transforms, refreshes the collision box used by update, sets the
        /// chosen technique's parameters, then draws each mesh placed by its bone and world.
        /// Particles and projectiles draw only once the fire delay has passed.
        /// </summary>
        void drawStaticProp(string TechName, bool DrawBox, GameTime gameTime, Vector3 CamPos)
        {

            Matrix[] transforms = new Matrix[propModel.Bones.Count];


            transforms = new Matrix[propModel.Bones.Count];
            // CopyAbsoluteBoneTransformsTo walks the bone hierarchy, so each entry already
            // includes every parent bone's transform.
            propModel.CopyAbsoluteBoneTransformsTo(transforms);


            // This is the only place the static prop's collision box follows the weapon, which is
            // why update's melee test depends on a draw having happened.
            boundBox.Update(transforms,meshParentBoneIndex,world);

            eff.CurrentTechnique = eff.Techniques[TechName];
            eff.Parameters["view_proj_matrix"].SetValue(VIEW * PROJECTION);

            // An unrecognised technique name gets only view_proj_matrix set, and keeps whatever
            // other parameters eff last held.
            if (TechName == "Toon")
            {
                setToonPassParams();
            }
            else if (TechName == "NormalDepth")
            {
                setDepthPassParams();
            }
            else if (TechName == "DirectionalLight")
            {            
                setSingleDirectionalLightParams();
            }   
            
            foreach (ModelMesh mesh in propModel.Meshes)
            {                
                // Bone transform first, then world, so each mesh is positioned inside the prop
                // before the prop moves to the player's attach bone.
                eff.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * world);
                mesh.Draw();
            }

            if (weaponElapsedTime > delay)
            {
                drawParticles(gameTime,CamPos);
            }

            if (DrawBox)
            {
                boundBox.draw(DEVICE, VIEW, PROJECTION, false);
            }
        }
        /// <summary>
        /// Flattens the static prop onto the plane y = 0 along the same light direction used for
        /// directional lighting. It reads propModel without checking weaponID, so a static prop
        /// must be loaded first.
        /// </summary>
        public void DrawShadow(Matrix View, Matrix Projection)
        {
            Matrix[] transforms = new Matrix[propModel.Bones.Count];
            propModel.CopyAbsoluteBoneTransformsTo(transforms);
            // CreateShadow projects geometry onto the plane Vector3.Up with distance 0, which is
            // the ground plane y = 0, along the light direction (0,1,-1).
            Matrix Shadow = Matrix.CreateShadow(new Vector3(0, 1, -1), new Plane(Vector3.Up, 0));
            // Shadow is applied after world, so the weapon is placed first and then flattened.
            Matrix ShadowWorld = world * Shadow;
            
            eff.CurrentTechnique = eff.Techniques["DirectionalLight"];
            eff.Parameters["view_proj_matrix"].SetValue(View * Projection);
                
            foreach (ModelMesh mesh in propModel.Meshes)
            {
                eff.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * ShadowWorld);
                eff.Parameters["view_proj_matrix"].SetValue(View * Projection);
                mesh.Draw();
            }            
        }


        /// <summary>
        /// Unlit cartoon pass using the prop texture and the global glow map, with texture
        /// scrolling off.
        /// </summary>
        public void setToonPassParams()
        {
            eff.CurrentTechnique = eff.Techniques["Toon"];
            
            eff.Parameters["lightEnable"].SetValue(false);
            eff.Parameters["amb"].SetValue(Point_Light.getAmbient());
            eff.Parameters["Texture"].SetValue(propTexture);
            eff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);
            eff.Parameters["enableTextureScroll"].SetValue(false);
        }
        /// <summary>
        /// Lit pass with one white light along (0,1,-1), the same direction DrawShadow projects
        /// along.
        /// </summary>
        public void setSingleDirectionalLightParams()
        {
            eff.CurrentTechnique = eff.Techniques["DirectionalLight"];           
                
            eff.Parameters["lightEnable"].SetValue(true);
            eff.Parameters["amb"].SetValue(Point_Light.getAmbient());
            eff.Parameters["enableTextureScroll"].SetValue(false);
            eff.Parameters["Texture"].SetValue(propTexture);
            eff.Parameters["lightDir1"].SetValue(new Vector3(0,1,-1));
            eff.Parameters["lightColor1"].SetValue(new Vector4(1,1,1,1));
            eff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);
        }
        /// <summary>
        /// The depth pass needs no parameters beyond view_proj_matrix and World, which
        /// drawStaticProp and its mesh loop set.
        /// </summary>
        public void setDepthPassParams()
        {
            eff.CurrentTechnique = eff.Techniques["NormalDepth"];
        }

        /// <summary>
        /// Skinned meshes keep their own effects, so parameters go onto each mesh effect rather
        /// than eff. World placement comes from the bone palette that AnimPlayer built with world.
        /// </summary>
        void drawSkinnedProp(GameTime gameTime, string TechName, bool DrawBox, Vector3 CamPos)
        {
            // Skin transforms are the per-vertex bone matrices the effect's Bones array expects.
            Matrix[] bones = AnimPlayer.GetSkinTransforms();
            Matrix[] worldBones = AnimPlayer.GetWorldTransforms();        
            foreach (ModelMesh mesh in SkinnedPropModel.Meshes)
            {
                
                // View, projection, texture and bones are set for every technique name. Only the
                // three named cases change the technique, so any other name keeps the effect's
                // current one.
                foreach (Effect effect in mesh.Effects)
                {
                    effect.Parameters["View"].SetValue(VIEW);
                    effect.Parameters["Projection"].SetValue(PROJECTION);
                    effect.Parameters["Texture"].SetValue(propTexture);
                    effect.Parameters["Bones"].SetValue(bones);


                    if (TechName == "Toon")
                    {
                        effect.CurrentTechnique = effect.Techniques[TechName];
                        effect.Parameters["lightEnabled"].SetValue(false);
                    }
                    else if (TechName == "DirectionalLight")
                    {
                        effect.CurrentTechnique = effect.Techniques[TechName];                       
                        effect.Parameters["lightDir1"].SetValue(new Vector3(0, 1,-1));
                        effect.Parameters["lightColor1"].SetValue(new Vector4(1, 1, 1, 1));
                    }
                    else if (TechName == "Shadow")
                    {
                        // Shadow reuses the lit technique with an all-zero light color, so the
                        // mesh renders in its ambient term only.
                        effect.CurrentTechnique = effect.Techniques["DirectionalLight"];
                        effect.Parameters["lightDir1"].SetValue(new Vector3(0, 1, -1));
                        effect.Parameters["lightColor1"].SetValue(new Vector4(0, 0, 0, 0));
                    }
                }

                mesh.Draw();                
            }
            // Uses the same delay gate as static props.
            if (weaponElapsedTime > delay)
            {
                drawParticles(gameTime, CamPos);
            }
        }

        /// <summary>
        /// The camera distance is measured to the weapon's world position. It is passed to the
        /// particle draw, and projectiles are advanced by the frame's seconds as they draw.
        /// </summary>
        public void drawParticles(GameTime gameTime,Vector3 camPos)
        {            
            Vector3 translate = world.Translation;
            // The camera distance is passed on so particles can scale or fade with distance.
            float dist = Vector3.Distance(camPos, translate);
            if (particles != null)
            {
                particles.Draw(dist);
            }

            if (projectile != null)
            {
                projectile.draw((float)gameTime.ElapsedGameTime.TotalSeconds);                
            }
            

        }
        #endregion

        #region InventoryWindowUI
        /// <summary>
        /// Draws one icon per owned weapon in a row along the bottom of a 1080-pixel-tall layout.
        /// Static props come first, then skinned props, with empty slots skipped so the icons pack
        /// together.
        /// </summary>
        public void drawInventoryUI(SpriteBatch SB,SpriteFont SF)
        {
            // Starts 25 pixels from the left and 216 pixels above the bottom edge of 1080.
            Vector2 drawPosition = new Vector2(25, 1080 - 216);
            
            for (int i = 0; i < Asset_Handler.NumProps; i++) // draw static props in inventory.
            {
                if (inventoryAmmo[i] != 0)
                {                    
                    if (i == weaponID)
                    {
                        // The selection frame is drawn before the icon, so it sits underneath it.
                        SB.Draw(selectionUITexture, drawPosition, Color.White);
                    }
                    SB.Draw(Asset_Handler.props[i].propUITexture,drawPosition,Color.White);    
                    // The ammo count is drawn at half scale, 4 pixels in from the icon's top-left
                    // corner.
                    SB.DrawString(SF, inventoryAmmo[i].ToString(), 
                        new Vector2(drawPosition.X + 4, drawPosition.Y + 4), 
                        Color.Salmon, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 0);
                    // Each icon advances X by its own width, so icons of different sizes still
                    // line up edge to edge.
                    drawPosition.X += Asset_Handler.props[i].propUITexture.Width;
                }
            }

            for (int i = 0; i < Asset_Handler.numSkinProps; i++)// draw skinned props in inventory.
            {
                // For skinned slots the selection test compares i with weaponID minus NumProps. A
                // static weapon gives a negative value and never matches.
                if (inventoryAmmo[i + Asset_Handler.NumProps] != 0)
                {
                    //highlight selected weapon
                    if (i == weaponID - Asset_Handler.NumProps)
                    {
                        SB.Draw(selectionUITexture, drawPosition, Color.White);
                    }
                    
                    SB.Draw(Asset_Handler.skinProps[i].propUITexture, drawPosition, Color.White);
                    SB.DrawString(SF, inventoryAmmo[i + Asset_Handler.NumProps].ToString(),
                                        new Vector2(drawPosition.X + 4, drawPosition.Y + 4), 
                                        Color.Salmon,0,Vector2.Zero,0.5f,SpriteEffects.None,0);
                    // X keeps advancing from where the static icons stopped.
                    drawPosition.X += Asset_Handler.skinProps[i].propUITexture.Width;
                }
            }            
        }
        #endregion
    }
}
