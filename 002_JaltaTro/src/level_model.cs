using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

/*
 * This file handles the loading and displaying of any static models in a given level.
 * static models would be things like walls or stationary objects in a given level.
 */
namespace JaltaTro
{
    public class level_model
    {

        /*
        * 
        * Variables for the level model class
        * 
        */
        int ModelID;         //this is the ModelID so that we can go back to the Asset handler and copy over this meshes texture infromation
        public int WorldID;
        static Microsoft.Xna.Framework.Graphics.Effect reliefEff;
        public bool lightEnabled = true;
        public Vector3 Position;         //position for drawing model
        Vector3 RootRotationValues;            //initial rotation values for the model root
        static GraphicsDevice DEVICE;      //graphics device to draw
        static Matrix projection;         //projection matrix to draw
        static Matrix view;               //view matrix to draw
        static BoundingFrustum BF;        //View Frustum
        BoundingBox boundBox;
        int[] meshParentBoneIndex;
        ContainmentType viewFrustumContainFlag;
        bool doOnce = true;
        int AHModelPacketNumber;
        int AHModelModelArrayRef;
        public bool SLAMFlag;

        //lighting
        public int lightID; 

        //animations
        private int CurrentAnimation;
        RigidBodyAnimations RB_Animations;
        private string AIStatus = "idle";                           //start up with all monsters set to idle
        private string switch2Status = "idle";                      //status to switch to
        StaticModelAnimator animator;
        Vector3[] RotationValues;                                   //Rotation values per bone
        Vector3[] TranslationValues;                                //translation values per bone
        ParticleNode[] particleSystem;                              //particle system
        Projectiles[] projectiles;                                  //projectiles
        int NumBones;                                               //number of bones
        Matrix[] transforms;                                        //transforms data

        //for SLAM
        Matrix world;

        //for blending
        static BlendState alpBlendState;
        static RasterizerState alpRasterState;
        static BlendState oldBlendState;
        static RasterizerState oldRasterState;
        static DepthStencilState oldDepthStencilState;

        // For wireframe rasterizing
        static RasterizerState culloffRasterState;
        static RasterizerState Wireframe;


        //for water wave
        float waterPlaneScale = 1.0f;
        float waterPLaneAlpha = 0.01f;

        //for picking
        bool considerForPicking = true;

        //for shadowMapping
        static Texture2D[] shadowMap;                  //shadow map textures
        static Matrix[] lightViewProjection;           //per frame rebuilt lightview/projection matrix

        /*
         * Intialization function for all static data in the model. This has to be called before the
         * first init function takes place.
         */
        public static void staticInit(GraphicsDevice dev, ref Matrix proj)
        {
            DEVICE = dev;
            projection = proj;

            alpBlendState = new BlendState();
            alpBlendState.AlphaSourceBlend = Blend.SourceAlpha;
            alpBlendState.AlphaDestinationBlend = Blend.Zero;

            //alpha blending properties
            alpBlendState = BlendState.AlphaBlend;
            alpRasterState = RasterizerState.CullNone;


            //rasterizer properties
            oldRasterState = RasterizerState.CullCounterClockwise;
            oldBlendState = BlendState.Opaque;

            //turn off back face culling
            culloffRasterState = RasterizerState.CullNone;

            //wire frame state
            Wireframe = new RasterizerState();
            Wireframe.FillMode = FillMode.WireFrame;

            //pass for updating depths
            oldDepthStencilState = DepthStencilState.Default;

            TotalElapsedTime = 0.0f;
        }
        /// <summary>
        /// Replaces the shared projection used by every instance. The culling frustum only picks up
        /// the change on the next static update call.
        /// </summary>
        public static void setProjection(ref Matrix proj)
        {
            projection = proj;
        }

        public level_model()
        {
        }
        /// <summary>
        /// The model is found by matching iModelID against the packets in Asset_Handler. If nothing
        /// matches, the packet and array indexes stay at 0 and the first packet's model is used.
        /// </summary>
        public level_model(int iModelID, int iWorldID, Vector3 Pos, Vector3 InitRot, int inLightID)
        {

            reliefEff = Asset_Handler.cartoonEffect;

            for (int a = 0; a < Asset_Handler.NumModelPackets; a++)
            {
                if (Asset_Handler.ModelPackets[a].ModelID == iModelID)
                {
                    ModelID = iModelID;
                    WorldID = iWorldID;
                    AHModelPacketNumber = a;
                    AHModelModelArrayRef = Asset_Handler.ModelPackets[a].ModelArrayRef;
                    NumBones = Asset_Handler.LevelModels[AHModelModelArrayRef].Bones.Count;
                    break;
                }
            }

            //setup bone matrixes for later manipulation and copy in intial bone transforms which is 
            //used for attachments in bone space
            transforms = new Matrix[Asset_Handler.LevelModels[AHModelModelArrayRef].Bones.Count];
            Asset_Handler.LevelModels[AHModelModelArrayRef].CopyBoneTransformsTo(transforms);

            // Only packets that have an animation file get an animator, animations, particles and
            // projectiles. Every other method checks animator for null before it touches them.
            if (Asset_Handler.ModelPackets[AHModelPacketNumber].animationFilePath != null)
            {
                RB_Animations = new RigidBodyAnimations(NumBones, Asset_Handler.ModelPackets[AHModelPacketNumber].animationFilePath);
                loadParticles();
                // The particles and projectiles are loaded for CurrentAnimation, which is still 0
                // at this point, and then startAnimation below selects "idle". If "idle" is not
                // animation 0, the loaded effects belong to a different animation until
                // stateManager reloads them.
                loadProjectiles(Player.translate);
                RotationValues = new Vector3[NumBones];
                TranslationValues = new Vector3[NumBones];
                for (int a = 0; a < NumBones; a++)
                {
                    RotationValues[a] = Vector3.Zero;
                    TranslationValues[a] = Vector3.Zero;
                }

                animator = new StaticModelAnimator(NumBones);
                CurrentAnimation = startAnimation("idle");
                SLAMFlag = true;

            }
            else
            {
                RB_Animations = null;
                animator = null;
                RotationValues = null;
                TranslationValues = null;
                meshParentBoneIndex = null;
            }
            lightID = inLightID;
            Position = Pos;
            RootRotationValues = InitRot;
            // This must run after Position and RootRotationValues are set, because the box is
            // built from both.
            makeBoundingBox(level_model.DEVICE);
        }
        private void loadProjectiles(Vector3 playerPos)
        {
            int Num = RB_Animations.getNumberProjectiles(CurrentAnimation);
            if (Num == 0)
            {
                projectiles = null;
            }
            else
            {
                projectiles = new Projectiles[Num];
                for (int a = 0; a < Num; a++)
                {
                    int effectsName = Asset_Handler.getProjectileArrayIndex(RB_Animations.getProjectileName(a, CurrentAnimation));
                    int boneIndex = RB_Animations.getProjectileBoneattachID(a, CurrentAnimation);
                    Matrix m = getBoneTransform(boneIndex);
                    if (effectsName != -1)
                        projectiles[a] = new Projectiles(effectsName, m);
                    else
                        projectiles[a] = new Projectiles(0, m);

                }

            }
        }

        /*
         * loads in the particles for this given object
         */
        private void loadParticles()
        {
            int Num = RB_Animations.getNumberParticles(CurrentAnimation);
            if (Num == 0)
                particleSystem = null;
            else
            {
                particleSystem = new ParticleNode[Num];
                for (int a = 0; a < Num; a++)
                {
                    String tempName = RB_Animations.getParticleName(a, CurrentAnimation);
                    int effectsName = -1;
                    for (int b = 0; b < Asset_Handler.ParticleEfectName.Count(); b++)
                    {
                        if (Asset_Handler.ParticleEfectName[b] == tempName)
                        {
                            effectsName = b;
                            break;
                        }
                    }

                    int boneIndex = RB_Animations.getParticleBoneattachID(a, CurrentAnimation);
                    Matrix m = getBoneTransform(boneIndex);
                    if (effectsName != -1)
                        particleSystem[a] = new ParticleNode(Asset_Handler.ParticleEfectName[effectsName], m);
                    else
                        particleSystem[a] = new ParticleNode(0, m);

                }

            }
        }

        /*
         * Mouse Picking===================================================================
         */
        public void ConsiderPickingToggle()
        {
            considerForPicking = !considerForPicking;
        }
        public Nullable<float> CollisionRayBox(Ray MouseRay)
        {
            if (considerForPicking)
                return MouseRay.Intersects(boundBox);
            return null;
        }

        /*
         * 
         * Function to preprocess the bounding BOX for the model as soon as its loaded
         * for optimal runtime performance.
         * 
         */
        private void makeBoundingBox(GraphicsDevice dev)
        {
            // The box is built once from the root rotation and Position at construction time. It
            // does not follow bone animation, and it is not rebuilt when Position changes later,
            // so picking, culling and collision all use this load-time box.
            int numMeshes = Asset_Handler.LevelModels[AHModelModelArrayRef].Meshes.Count;
            BoundingBox[] whole = new BoundingBox[numMeshes];

            //create an array for the vector 3 array size of the number of meshes
            Vector3[][] corners = new Vector3[numMeshes][]; // 8*number of meshes

            //create the reposition matrix                    
            Matrix repos =
                Matrix.CreateRotationX(RootRotationValues.X) *
                Matrix.CreateRotationY(RootRotationValues.Y) *
                Matrix.CreateRotationZ(RootRotationValues.Z) *
                Matrix.CreateTranslation(Position);

            for (int a = 0; a < numMeshes; a++)
            {
                whole[a] = GetmeshBB(Asset_Handler.LevelModels[AHModelModelArrayRef].Meshes[a]);
                corners[a] = whole[a].GetCorners(); //set each index of the array to the ith mesh
                ModelMesh mesh = Asset_Handler.LevelModels[AHModelModelArrayRef].Meshes[a]; //for the geometry mesh
                foreach (ModelMeshPart mp in mesh.MeshParts)    //cycle through the mesh parts
                {
                    // Every mesh part of the shared model gets the relief effect here, and every
                    // instance of that model changes along with it.
                    mp.Effect = reliefEff;             //apply the relief effect to this mesh part
                }
            }

            //rotate the bounding box to lay on top of the mesh
            for (int a = 0; a < whole.Length; a++)              //for each box
            {
                for (int b = 0; b < corners[a].Length; b++)     //for each corner of each box
                {
                    //The Rotation operation is reordering the corners and causing the problem.
                    //so take the rotated corners and then max and min them AFTER
                    corners[a][b] =
                        Vector3.Transform(corners[a][b],
                        repos);
                }
            }


            // If the model has no meshes these start values are never replaced, and the box runs
            // from the float maximum down to the float minimum.
            float max = System.Single.MaxValue;                 //set the max float number
            float xMin = max, yMin = max, zMin = max;           //used for min vector coor
            float xMax = System.Single.MinValue;                //used for max vector coor, set the min float number
            float yMax = System.Single.MinValue;                //used for max vector coor, set the min float number
            float zMax = System.Single.MinValue;                //used for max vector coor, set the min float number
            for (int a = 0; a < whole.Length; a++)              //for each box 
            {
                for (int b = 0; b < corners[a].Length; b++)     //for each vector 3 corner set
                {
                    if (xMin > corners[a][b].X) xMin = corners[a][b].X;         //update the min
                    if (yMin > corners[a][b].Y) yMin = corners[a][b].Y;         //update the min
                    if (zMin > corners[a][b].Z) zMin = corners[a][b].Z;         //update the min
                    if (xMax < corners[a][b].X) xMax = corners[a][b].X;         //update the max
                    if (yMax < corners[a][b].Y) yMax = corners[a][b].Y;         //update the max
                    if (zMax < corners[a][b].Z) zMax = corners[a][b].Z;         //update the max
                }
            }
            Vector3 max1 = new Vector3(xMax, yMax, zMax);       //build the max vector
            Vector3 min1 = new Vector3(xMin, yMin, zMin);       //build the min vector
            this.boundBox = new BoundingBox(min1, max1);            //build the bounding box and assign it

        }

        /*
         * Restarts the current animation.
         */
        public void startCurrentAnimation()
        {
            animator.startAnimation(RB_Animations.getAnimation(CurrentAnimation));
            animator.resetAnimation();
        }

        /*
         * Starts the animation with the passed name if it exists and returns its index.
         */
        public int startAnimation(String AnimName)
        {
            int temp;
            temp = RB_Animations.checkIFNameExists(AnimName);
            if (temp != -1)
            {
                CurrentAnimation = temp;
                animator.startAnimation(RB_Animations.getAnimation(CurrentAnimation));
                animator.resetAnimation();
            }
            return temp;
        }


        /*
         * Function to find Axis Aligned bounding box of mesh
         */
        private static BoundingBox GetmeshBB(ModelMesh mesh)
        {
            // These start values are inverted on purpose: MinBounds tracks the largest coordinate
            // seen and MaxBounds the smallest, and the two are swapped again when the box is built
            // below. A mesh with no parts keeps them as they are.
            Vector3 MinBounds = new Vector3(System.Single.MinValue, System.Single.MinValue, System.Single.MinValue);
            Vector3 MaxBounds = new Vector3(System.Single.MaxValue, System.Single.MaxValue, System.Single.MaxValue);
            int vStride, numOfVertices;
            byte[] vData;
            float thisX, thisY, thisZ;
            foreach (ModelMeshPart meshpart in mesh.MeshParts)
            {
                vStride = meshpart.VertexBuffer.VertexDeclaration.VertexStride;
                numOfVertices = meshpart.NumVertices;
                vData = new byte[vStride * numOfVertices];
                meshpart.VertexBuffer.GetData(vData);
                // Each vertex starts every vStride bytes and the position is read as three floats
                // at offsets 0, 4 and 8, so the vertex declaration must hold its position first.
                // With a stride of 32 and 3 vertices, positions are read at bytes 0, 32 and 64.
                for (int a = 0; a < vData.Length; a += vStride)
                {
                    thisX = System.BitConverter.ToSingle(vData, a);                 //get the X value from the binary vertice data
                    thisY = System.BitConverter.ToSingle(vData, a + sizeof(float)); //get the Y value from the b.vertice data
                    thisZ = System.BitConverter.ToSingle(vData, a + (2 * sizeof(float))); //get the Z value from the b.v d.
                    if (thisX < MaxBounds.X) MaxBounds.X = thisX;
                    if (thisX > MinBounds.X) MinBounds.X = thisX;
                    if (thisY < MaxBounds.Y) MaxBounds.Y = thisY;
                    if (thisY > MinBounds.Y) MinBounds.Y = thisY;
                    if (thisZ < MaxBounds.Z) MaxBounds.Z = thisZ;
                    if (thisZ > MinBounds.Z) MinBounds.Z = thisZ;
                }
            }
            // The loop above stores the largest vertex coordinate in MinBounds and the smallest in
            // MaxBounds, so passing MaxBounds first here yields a box whose Min holds the smallest
            // values and whose Max holds the largest. For vertices at X = -2 and X = 3,
            // MaxBounds.X ends at -2 and MinBounds.X at 3, giving Min.X = -2 and Max.X = 3.
            BoundingBox meshBB = new BoundingBox(MaxBounds, MinBounds);
            return meshBB;
        }

        /*
         * 
         * Collision detection function when seperating the player
         * 
         */
        public void seperatePlayer(BoundingBox PlayerBoudingBox)
        {
            Vector3 correctVector = Vector3.Zero;
            //check if we are colliding on any side in the Z direction, then seperate based on the face
            if (PlayerBoudingBox.Min.Z > boundBox.Min.Z && PlayerBoudingBox.Min.Z < boundBox.Max.Z)
            {
                correctVector.Z = boundBox.Max.Z - PlayerBoudingBox.Min.Z;
            }
            else if (PlayerBoudingBox.Max.Z > boundBox.Min.Z && PlayerBoudingBox.Max.Z < boundBox.Max.Z)
            {
                correctVector.Z = boundBox.Min.Z - PlayerBoudingBox.Max.Z;
            }
            //check if we are colliding on any side in the X direction, then seperate based on the face
            else if (PlayerBoudingBox.Min.X > boundBox.Min.X && PlayerBoudingBox.Min.X < boundBox.Max.X)
            {
                correctVector.X = boundBox.Max.X - PlayerBoudingBox.Min.X;
            }
            else if (PlayerBoudingBox.Max.X > boundBox.Min.X && PlayerBoudingBox.Max.X < boundBox.Max.X)
            {
                correctVector.X = boundBox.Min.X - PlayerBoudingBox.Max.X;
            }
            Player.SetTraslate(correctVector);
        }


        /*
         * 
         * Function to set the static die view and projection matrix data.
         * It gets called everytime at the begining of the draw to get the 
         * static data up to date.
         * 
         */
        public static void update(Matrix viewInput, float TotalGameTimeTotalSeconds)
        {
            view = viewInput;
            BF = new BoundingFrustum(view * projection);
            TotalElapsedTime = TotalGameTimeTotalSeconds;
        }

        /*
         * Before checking animation state make sure we are not in the middle of a blend
         */
        public void stateManager()
        {
            if (switch2Status != AIStatus)
            {
                AIStatus = switch2Status;

                int temp;
                // checkIFNameExists returns -1 when no animation has this name.
                temp = RB_Animations.checkIFNameExists(AIStatus.ToString());
                if (temp != -1)
                {
                    CurrentAnimation = temp;
                    animator.startAnimation(RB_Animations.getAnimation(temp));
                    animator.resetAnimation();
                    loadParticles();
                    loadProjectiles(Player.translate);
                    return;
                }
                else
                {
                    switch2Status = "idle";
                }
            }
        }

        /*
         * 
         * Progresses the animations and updates data
         * 
         */
        public bool update(float elapsedTime)
        {
            if (viewFrustumContainFlag == ContainmentType.Intersects || viewFrustumContainFlag == ContainmentType.Contains)
            {
                if (animator != null)
                {
                    animator.update();
                    if (AIStatus != "death" && switch2Status != "death")
                    {
                        // The closest range is computed in temp but never used afterwards.
                        float distanceBetween = Vector3.Distance(Player.translate, this.Position);
                        float[] allranges = RB_Animations.getAllRange();
                        float temp = allranges[0];
                        for (int a = 0; a < allranges.Length; a++)
                        {
                            if (distanceBetween < allranges[a] && temp > allranges[a])
                            {
                                temp = allranges[a];
                            }
                        }
                    }
                    stateManager();


                    TranslationValues = animator.getTransValues();
                    RotationValues = animator.getRotValues();
                    // Only the first AnimEndFlag entry decides whether the death animation is
                    // finished.
                    if (AIStatus == "death" && animator.AnimEndFlag[0] == true)
                    {
                        return true;
                    }
                    if (particleSystem != null)
                        for (int a = 0; a < particleSystem.Length; a++)
                            particleSystem[a].Update(elapsedTime,
                                getBoneTransform(RB_Animations.getParticleBoneattachID(a, CurrentAnimation)));

                    if (projectiles != null)
                    {
                        for (int a = 0; a < projectiles.Length; a++)
                        {
                            int bone = RB_Animations.getProjectileBoneattachID(a, CurrentAnimation);
                            Matrix m = getBoneTransform(bone);
                            projectiles[a].Update(elapsedTime, m, Player.translate,
                                animator.getProjectileStartEmission(a));
                        }
                    }
                }
            }
            return false;
        }


        /*
         * Check collision between the player and this model
         */
        public bool CollisionDetectionPlayer()
        {
            bool ret = false;
            if (viewFrustumContainFlag == ContainmentType.Intersects || viewFrustumContainFlag == ContainmentType.Contains)
            {
                if (animator != null)
                {
                    float hp = RB_Animations.getHitPoints(CurrentAnimation);

                    //seperate the player
                    BoundingBox bPlay = Player.getGlobalBoundingBox();
                    ContainmentType myResult = boundBox.Contains(bPlay);
                    if (myResult != ContainmentType.Disjoint)
                    {
                        // A tackle marks the model for death, and from then on the player is no
                        // longer pushed out of it.
                        if (Player.playerStatus == PlayerAnimStatus.Tackle)
                        {
                            switch2Status = "death";
                        }
                        if (AIStatus != "death" && switch2Status != "death")
                        {
                            seperatePlayer(bPlay);
                        }
                        ret = true;
                    }
                    // Damage is applied only when the current animation has positive hit points.
                    // When there are projectiles, only a projectile hit hurts the player. When
                    // there are none, touching the box hurts instead.
                    if (hp > 0)
                    {
                        bool hurt = false;
                        if (projectiles != null)
                        {
                            int len = RB_Animations.getNumberProjectiles(CurrentAnimation);
                            for (int a = 0; a < len; a++)
                            {
                                if (projectiles[a].collision(Player.getGlobalBoundingBox()) != -1)
                                {
                                    hurt = true;
                                    break;
                                }
                            }
                        }
                        else if (myResult != ContainmentType.Disjoint)
                        {
                            hurt = true;
                            ret = true;
                        }
                        //damage the player if hurt
                        if (hurt)
                        {
                            // setHealth takes the negative hit points, so that amount is
                            // subtracted from the player's health each call while the hurt
                            // condition holds.
                            Player.setHealth(-hp);
                        }
                    }
                    if (ret == true && AIStatus == "death")
                    {
                        ret = false;
                    }
                }
            }
            return ret;
        }


        /*
         * 
         * Easy function call to get a bone transform
         * 
         */
        public Matrix getBoneTransform(int boneID)
        {
            if (boneID != -1)
            {
                Vector3 translation = RB_Animations.getAttachTranslation(boneID);
                Vector3 rotation = RB_Animations.getAttachRotation(boneID);
                Matrix result = Matrix.CreateRotationX(rotation.X) *
                    Matrix.CreateRotationY(rotation.Y) *
                    Matrix.CreateRotationZ(rotation.Z) *
                    Matrix.CreateTranslation(translation);
                if (transforms != null)
                    return result * transforms[boneID] * world;
                else
                    return world;
            }
            return world;
        }

        //sets the shadow maps and the light view/projection matrices
        public static void ShadowParams(Texture2D[] inshadowMap, Matrix[] inlightViewProjection)
        {
            shadowMap = inshadowMap;
            lightViewProjection = inlightViewProjection;

        }

        /*
         * 
         * Main Draw function for the model
         * 
         */
        public bool DrawModel(float elapsedTime, string EffectName)
        {
            setFogParameters();
            world =
                Matrix.CreateRotationX(RootRotationValues.X) *
                Matrix.CreateRotationY(RootRotationValues.Y) *
                Matrix.CreateRotationZ(RootRotationValues.Z) *
                Matrix.CreateTranslation(Position);

            //=================================================
            // update bone transforms
            if (animator != null)
            {
                // Rotation values from the animator are in degrees and are converted to radians
                // here. Each bone's transform is rebuilt as rotation, then translation, then the
                // initial bone transform.
                for (int a = 0; a < Asset_Handler.LevelModels[AHModelModelArrayRef].Bones.Count; a++)
                {
                    Vector3 temp = RotationValues[a];                       //get the value for rotation and place in temp
                    temp.X = MathHelper.ToRadians(temp.X);                  //convert the information to radians from degrees
                    temp.Y = MathHelper.ToRadians(temp.Y);                  //convert the information to radians from degrees
                    temp.Z = MathHelper.ToRadians(temp.Z);                  //convert the information to radians from degrees
                    Matrix m = Matrix.CreateRotationX(temp.X) *             //build the rotation matrix
                        Matrix.CreateRotationY(temp.Y) *                    //build the rotation matrix
                        Matrix.CreateRotationZ(temp.Z);                     //build the rotation matrix
                    Asset_Handler.LevelModels[AHModelModelArrayRef].Bones[a].Transform =
                        m * Matrix.CreateTranslation(TranslationValues[a]) * RB_Animations.getInitialBoneTransform(a);
                }
            }
            //=================================================

            Asset_Handler.LevelModels[AHModelModelArrayRef].CopyAbsoluteBoneTransformsTo(transforms);


            //do a bounding frustum check
            viewFrustumContainFlag = BF.Contains(boundBox);

            //if its le the frustum then draw on screen.
            if (viewFrustumContainFlag == ContainmentType.Intersects || viewFrustumContainFlag == ContainmentType.Contains)
            {
                DEVICE.BlendState = oldBlendState;
                DEVICE.DepthStencilState = oldDepthStencilState;
                if (!Asset_Handler.ModelPackets[AHModelPacketNumber].BackFaceCullingFlag)
                    DEVICE.RasterizerState = culloffRasterState;
                else
                    DEVICE.RasterizerState = oldRasterState;

                //turn off backfaceculling.
                if (!Asset_Handler.ModelPackets[AHModelPacketNumber].BackFaceCullingFlag)
                    DEVICE.RasterizerState = culloffRasterState;

                reliefEff.Parameters["View"].SetValue(view);                    //send the view matrix to the effect for lighting
                reliefEff.Parameters["view_proj_matrix"].SetValue(view * projection);    //send the view matrix to the effect for lighting
                reliefEff.Parameters["EyeLoc"].SetValue(Camera.Position);               //the eye location for computing lighting.

                bool specialPassPerformed = false;
                // The water shader takes priority over the requested effect name.
                if (Asset_Handler.ModelPackets[AHModelPacketNumber].waterShaderFlag)
                {
                    setWaterParams();
                    specialPassPerformed = true;
                }
                else if (EffectName == "DirectionalLightSpecularNormal")
                {
                    setSingleDirectionalLightSpecularNormalParams();
                }
                else if (EffectName == "Toon")
                {
                    setToonPassParams();
                }
                else if (EffectName == "Textured")
                {
                    setTexturedPassParams();
                }
                else if (EffectName == "NormalDepth")
                {
                    setDepthPassParams();
                }
                else if (EffectName == "DirectionalLightSpecular")
                {
                    set2DirectionalLightSpecularParams();
                }
                else if (EffectName == "DirectionalLight")
                {
                    setDirectionalLightParams();
                }
                else if (EffectName == "Selected")
                {
                    reliefEff.CurrentTechnique = reliefEff.Techniques["Selected"];
                }




                for (int a = 0; a < Asset_Handler.LevelModels[AHModelModelArrayRef].Meshes.Count; a++)                //for each mesh in the model
                {
                    ModelMesh mesh = Asset_Handler.LevelModels[AHModelModelArrayRef].Meshes[a];
                    Vector3 adjustPos;
                    if (EffectName != "NormalDepth")
                    {
                        // The previous mesh changed the technique or render states, such as water,
                        // scroll or alpha, so the base pass parameters are applied again before
                        // this mesh is drawn.
                        if (specialPassPerformed)
                        {
                            //need to switch back the rasterizer state for the nex pass
                            DEVICE.BlendState = oldBlendState;
                            DEVICE.DepthStencilState = DepthStencilState.Default;
                            if (!Asset_Handler.ModelPackets[AHModelPacketNumber].BackFaceCullingFlag)
                                DEVICE.RasterizerState = culloffRasterState;
                            else
                                DEVICE.RasterizerState = oldRasterState;

                            //do a pass before we do the next pass conditions.
                            if (Asset_Handler.ModelPackets[AHModelPacketNumber].waterShaderFlag)
                            {
                                setWaterParams();
                                specialPassPerformed = true;
                            }
                            else if (EffectName == "DirectionalLightSpecularNormal" || Asset_Handler.ModelPackets[AHModelPacketNumber].waterShaderFlag)
                                setSingleDirectionalLightSpecularNormalParams();
                            else if (EffectName == "Toon")
                                setToonPassParams();
                            else if (EffectName == "DirectionalLightSpecular")
                                set2DirectionalLightSpecularParams();
                            else if (EffectName == "DirectionalLight")
                                setDirectionalLightParams();
                            else if (EffectName == "Textured")
                                setTexturedPassParams();
                            specialPassPerformed = false;
                        }


                        // Meshes named with "wv_" are animated water planes. The scale shrinks by
                        // 0.001 each draw and the alpha changes with it. When the scale reaches
                        // 0.5, the cycle resets to 1.0 and the alpha to -0.5. These steps are per
                        // draw, not per second, so the speed depends on the frame rate.
                        if (mesh.Name.Contains("wv_"))
                        {
                            waterPlaneScale -= .001f;
                            if (waterPlaneScale > .75f)
                                waterPLaneAlpha += .001f;
                            else
                                waterPLaneAlpha -= .01f;
                            if (waterPlaneScale <= .5f)
                            {
                                waterPlaneScale = 1.0f;
                                waterPLaneAlpha = -.5f;
                            }
                            adjustPos = Position;
                            
                            DEVICE.BlendState = alpBlendState;
                            DEVICE.RasterizerState = alpRasterState;
                            //remove square artifact where the water and suface interact
                            adjustPos.Y = adjustPos.Y + .1f;

                            //re-build the world matrix
                            world =
                                Matrix.CreateRotationX(RootRotationValues.X) *
                                Matrix.CreateRotationY(RootRotationValues.Y) *
                                Matrix.CreateRotationZ(RootRotationValues.Z) *
                                Matrix.CreateTranslation(adjustPos);


                            setwaterWavePlaneParams();
                            specialPassPerformed = true;
                        }
                        else
                        {
                            //if the name contains scroll then set the 
                            //texture animation parameters
                            if (mesh.Name.Contains("scroll"))
                            {
                                setTextureAnimationParams();
                                specialPassPerformed = true;
                            }
                            //ok this is alpha blend
                            if (mesh.Name.Contains("alp"))
                            {
                                setAlphaBlendParams();
                                specialPassPerformed = true;
                            }
                        }
                    }
                    reliefEff.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * world); //send the parent bone matrix and world location to the shader
                    bool determineWhetherDraw = true;
                    // Alpha meshes are left out of the normal and depth pass.
                    if (EffectName == "NormalDepth" && mesh.Name.Contains("alp"))
                    {
                        determineWhetherDraw = false;
                    }

                    if(determineWhetherDraw)
                        mesh.Draw();        //draw the mesh

                    // This resets the render states after each mesh, following the
                    // BackFaceCullingFlag choice made above.
                    DEVICE.BlendState = oldBlendState;
                    DEVICE.RasterizerState = Asset_Handler.ModelPackets[AHModelPacketNumber].BackFaceCullingFlag ? oldRasterState : culloffRasterState;
                }

                return true;
            }

            return false;
        }


        /*
         *This function is specifically for drawing a selected model
         */
        public void DrawSelected()
        {
            world =
                Matrix.CreateRotationX(RootRotationValues.X) *
                Matrix.CreateRotationY(RootRotationValues.Y) *
                Matrix.CreateRotationZ(RootRotationValues.Z) *
                Matrix.CreateTranslation(Position);
            setSelectedPassParams();

            if (viewFrustumContainFlag == ContainmentType.Intersects ||
                viewFrustumContainFlag == ContainmentType.Contains)
            {
                //reset some render states
                DEVICE.BlendState = oldBlendState;
                DEVICE.DepthStencilState = oldDepthStencilState;
                DEVICE.RasterizerState = Wireframe;

                reliefEff.Parameters["View"].SetValue(view);                    //send the view matrix to the effect for lighting
                reliefEff.Parameters["view_proj_matrix"].SetValue(view * projection);    //send the view matrix to the effect for lighting

                int meshNumber = Asset_Handler.LevelModels[AHModelModelArrayRef].Meshes.Count;
                for (int a = 0; a < meshNumber; a++)
                {

                    reliefEff.Parameters["World"].SetValue(transforms[Asset_Handler.LevelModels[AHModelModelArrayRef].Meshes[a].ParentBone.Index] * world); //send the parent bone matrix and world location to the shader
                    Asset_Handler.LevelModels[AHModelModelArrayRef].Meshes[a].Draw();        //draw the mesh
                }

                DEVICE.BlendState = oldBlendState;
                DEVICE.RasterizerState = oldRasterState;
            }
        }


        /*
         * 
         * function to set the fog parameters before a draw in the relief shader
         * 
         */
        public void setFogParameters()
        {
            reliefEff.Parameters["fogEnable"].SetValue(Graphics_Settings.Fog);
            reliefEff.Parameters["FogColor"].SetValue(Graphics_Settings.FogColor);
            reliefEff.Parameters["FogStart"].SetValue(Graphics_Settings.FogStart);
            reliefEff.Parameters["FogEnd"].SetValue(Graphics_Settings.FogEnd);
            reliefEff.Parameters["FogDensity"].SetValue(Graphics_Settings.FogDensity);
        }

        /*
         * 
         * function drawing to a render target for the shadow map.
         * 
         */
        public void DrawShadow(int lightViewProjectionIndex)
        {
            if (!Asset_Handler.ModelPackets[AHModelPacketNumber].waterShaderFlag)
            {
                if (viewFrustumContainFlag == ContainmentType.Intersects || viewFrustumContainFlag == ContainmentType.Contains)
                {
                    DEVICE.RasterizerState = oldRasterState;
                    DEVICE.BlendState = oldBlendState;
                    DEVICE.DepthStencilState = oldDepthStencilState;
                    reliefEff.CurrentTechnique = reliefEff.Techniques["CreateShadowMap"];
                    reliefEff.Parameters["LightViewProj"].SetValue(lightViewProjection[lightViewProjectionIndex]);



                    foreach (ModelMesh mesh in Asset_Handler.LevelModels[AHModelModelArrayRef].Meshes)                //for each mesh in the model
                    {
                        if (!mesh.Name.Contains("wv_"))
                        {
                            reliefEff.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * world); //send the parent bone matrix and world location to the shader
                            mesh.Draw();        //draw the mesh
                        }
                    }
                }
            }
        }
        /*
         * Debug function to draw the scene collision box
         */
        public void drawBoundingBOx()
        {
            if (viewFrustumContainFlag == ContainmentType.Intersects || viewFrustumContainFlag == ContainmentType.Contains)
                DrawCube(DEVICE, view, projection, boundBox.GetCorners());
        }

        /*
         * function to Draw the particle system.
         * This function must be called after the normal depth pass
         */
        public void drawParticles()
        {
            if (animator != null)
            {
                if (particleSystem != null)
                    for (int a = 0; a < particleSystem.Length; a++)
                        particleSystem[a].Draw();
            }
        }

        public void drawProjectiles(float elapsedTime)
        {
            if ((animator != null) && (projectiles != null))
                for (int a = 0; a < projectiles.Length; a++)
                    projectiles[a].draw(elapsedTime);
        }

        /*
         * 
         *  For the different passes
         * 
         */
        private void setTextureAnimationParams()
        {
            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.LevelTextures[Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_dt]);
            reliefEff.Parameters["enableTextureScroll"].SetValue(true);                  // for enabling texture scroll
            // Selects whether the U or V coordinate scrolls.
            reliefEff.Parameters["uv_Flag"].SetValue(Asset_Handler.ModelPackets[AHModelPacketNumber].uvFlag);   //determines whether moving U or V of the 2D vector
            reliefEff.Parameters["time"].SetValue(TotalElapsedTime);                       //send the time value to the shader
            reliefEff.Parameters["speed"].SetValue(Asset_Handler.ModelPackets[AHModelPacketNumber].scrollSpeed); //direction which to move the texture coordinates
            // If the scroll texture has no glow or normal map, -1 falls back to the shared glow
            // map.
            int texture = Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_st;
            if (texture != -1)
            {
                reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.LevelTextures[texture]);
            }
            else
            {
                reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);
            }
            texture = Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_n;
            if (texture != -1)
            {
                reliefEff.Parameters["NormalTexture"].SetValue(Asset_Handler.LevelTextures[texture]);
            }
            else
            {
                reliefEff.Parameters["NormalTexture"].SetValue(Asset_Handler.glowMap);
            }
        }
        public void setAlphaBlendParams()
        {
            DEVICE.BlendState = level_model.alpBlendState;
            DEVICE.RasterizerState = level_model.alpRasterState;
            reliefEff.Parameters["lightEnable"].SetValue(false);
        }

        private void setwaterWavePlaneParams()
        {
            reliefEff.CurrentTechnique = reliefEff.Techniques["WaterPlane"];
            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.LevelTextures[Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_d]);
            reliefEff.Parameters["planeAlpha"].SetValue(waterPLaneAlpha);
            reliefEff.Parameters["lightEnable"].SetValue(false);
        }
        private void drawWaterWavePlaneColor(ModelMesh mesh)
        {
            reliefEff.CurrentTechnique = reliefEff.Techniques["WaterPlaneColor"];
            reliefEff.Parameters["enableTextureScroll"].SetValue(false);
            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.LevelTextures[Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_dt]);
            reliefEff.Parameters["lightEnable"].SetValue(false);
            //re-build the world matrix
            world =
                Matrix.CreateRotationX(RootRotationValues.X) *
                Matrix.CreateRotationY(RootRotationValues.Y) *
                Matrix.CreateRotationZ(RootRotationValues.Z) *
                Matrix.CreateTranslation(Position);
            reliefEff.Parameters["World"].SetValue(transforms[mesh.ParentBone.Index] * world); //send the parent bone matrix and world location to the shader
            mesh.Draw();        //draw the mesh
        }
        private void setTexturedPassParams()
        {
            reliefEff.CurrentTechnique = reliefEff.Techniques["Textured"];
            reliefEff.Parameters["view_proj_matrix"].SetValue(view * projection);    //send the view matrix to the effect for lighting
            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.LevelTextures[Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_d]);
            reliefEff.Parameters["enableTextureScroll"].SetValue(false);
            reliefEff.Parameters["lightEnable"].SetValue(false);
        }
        private void setSelectedPassParams()
        {
            reliefEff.CurrentTechnique = reliefEff.Techniques["Textured"];
            reliefEff.Parameters["view_proj_matrix"].SetValue(view * projection);    //send the view matrix to the effect for lighting
            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.glowMap);
            reliefEff.Parameters["enableTextureScroll"].SetValue(false);
            reliefEff.Parameters["lightEnable"].SetValue(false);
        }
        private void setToonPassParams()
        {
            reliefEff.CurrentTechnique = reliefEff.Techniques["Toon"];
            reliefEff.Parameters["lightEnable"].SetValue(lightEnabled);
            reliefEff.Parameters["view_proj_matrix"].SetValue(view * projection);    //send the view matrix to the effect for lighting
            reliefEff.Parameters["amb"].SetValue(Point_Light.getAmbient());

            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.LevelTextures[Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_d]);
            int texture = Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_s;
            if (texture != -1)
            {
                reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.LevelTextures[texture]);
            }
            else
            {
                reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);
            }
         
            reliefEff.Parameters["enableTextureScroll"].SetValue(false); // for disabling texture scroll
            if (lightID != -1)
            {
                reliefEff.Parameters["LightPosition"].SetValue(Point_Light.getPosition(lightID));        //light position
                reliefEff.Parameters["LightColor"].SetValue(Point_Light.getColor(lightID));              //color of light
                reliefEff.Parameters["LightAttenuation"].SetValue(Point_Light.getAttenuation(lightID));  //attenuation for light
            }
            else
            {
                reliefEff.Parameters["lightEnable"].SetValue(false);
            }
        }

        public void setDirectionalLightParams()
        {
            reliefEff.CurrentTechnique = reliefEff.Techniques["DirectionalLight"];
            reliefEff.Parameters["lightEnable"].SetValue(true);
            reliefEff.Parameters["amb"].SetValue(Graphics_Settings.Ambient.X);
            reliefEff.Parameters["enableTextureScroll"].SetValue(false); // for disabling texture scroll
            reliefEff.Parameters["lightDir1"].SetValue(Graphics_Settings.LightDir);
            reliefEff.Parameters["lightColor1"].SetValue(new Vector4(Graphics_Settings.LightColor, 1.0f));
            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.LevelTextures[Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_d]);
        }

        public void set2DirectionalLightSpecularParams()
        {
            reliefEff.CurrentTechnique = reliefEff.Techniques["DirectionalLightSpecular"];
            reliefEff.Parameters["lightEnable"].SetValue(true);
            reliefEff.Parameters["amb"].SetValue(Graphics_Settings.Ambient.X);
            reliefEff.Parameters["shadowEnable"].SetValue(true);
            reliefEff.Parameters["LightViewProj"].SetValue(lightViewProjection[0]);
            reliefEff.Parameters["LightViewProj1"].SetValue(lightViewProjection[1]);
            reliefEff.Parameters["ShadowMap"].SetValue(shadowMap[0]);
            reliefEff.Parameters["ShadowMap1"].SetValue(shadowMap[1]);

            reliefEff.Parameters["enableTextureScroll"].SetValue(false); // for disabling texture scroll
            reliefEff.Parameters["lightDir1"].SetValue(Graphics_Settings.LightDir);
            reliefEff.Parameters["lightColor1"].SetValue(new Vector4(Graphics_Settings.LightColor, 1.0f));
            reliefEff.Parameters["lightDir2"].SetValue(Graphics_Settings.LightDir1);
            reliefEff.Parameters["lightColor2"].SetValue(new Vector4(Graphics_Settings.LightColor1, 1.0f));
            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.LevelTextures[Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_d]);
            int texture = Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_s;
            if (texture != -1)
            {
                reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.LevelTextures[texture]);
            }
            else
            {
                reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);
            }
        }

        public void setSingleDirectionalLightSpecularNormalParams()
        {
            reliefEff.CurrentTechnique = reliefEff.Techniques["DirectionalLightSpecularNormal"];
            reliefEff.Parameters["lightEnable"].SetValue(true);
            // This ambient value is overwritten further down by the Graphics_Settings ambient.
            reliefEff.Parameters["amb"].SetValue(Point_Light.getAmbient());

            reliefEff.Parameters["enableTextureScroll"].SetValue(false); // for disabling texture scroll
            reliefEff.Parameters["lightDir1"].SetValue(Graphics_Settings.LightDir);
            reliefEff.Parameters["lightColor1"].SetValue(new Vector4(Graphics_Settings.LightColor, 1.0f));
            reliefEff.Parameters["amb"].SetValue(new Vector4(Graphics_Settings.Ambient, 1.0f));
            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.LevelTextures[Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_d]);

            int texture = Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_s;
            if (texture != -1)
            {
                reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.LevelTextures[texture]);
            }
            else
            {
                reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);
            }
            texture = Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_n;
            if (texture != -1)
            {
                reliefEff.Parameters["NormalTexture"].SetValue(Asset_Handler.LevelTextures[texture]);
            }
            else
            {
                reliefEff.Parameters["NormalTexture"].SetValue(Asset_Handler.glowMap);
            }
        }

        public void setWaterParams()
        {
            DEVICE.BlendState = alpBlendState;
            DEVICE.RasterizerState = alpRasterState;
            reliefEff.CurrentTechnique = reliefEff.Techniques["NormalWater"];
            reliefEff.Parameters["lightEnable"].SetValue(true);

            reliefEff.Parameters["EyeLoc"].SetValue(Camera.Position);               //the eye location for computing lighting.

            reliefEff.Parameters["lightDir1"].SetValue(Graphics_Settings.LightDir);
            reliefEff.Parameters["lightColor1"].SetValue(new Vector4(Graphics_Settings.LightColor, 1.0f));
            reliefEff.Parameters["lightDir2"].SetValue(Graphics_Settings.LightDir1);
            reliefEff.Parameters["lightColor2"].SetValue(new Vector4(Graphics_Settings.LightColor1, 1.0f));
            // The water ambient is one eighth of the scene ambient.
            reliefEff.Parameters["amb"].SetValue(new Vector4(Graphics_Settings.Ambient / 8.0f, 1.0f));
            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.LevelTextures[Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_d]);

            int texture = Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_s;
            if (texture != -1)
            {
                reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.LevelTextures[texture]);
            }
            else
            {
                reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);
            }
            texture = Asset_Handler.ModelPackets[AHModelPacketNumber].TextureSetArrayRef_n;
            if (texture != -1)
            {
                reliefEff.Parameters["NormalTexture"].SetValue(Asset_Handler.LevelTextures[texture]);
            }
            else
            {
                reliefEff.Parameters["NormalTexture"].SetValue(Asset_Handler.glowMap);
            }
            reliefEff.Parameters["time"].SetValue(TotalElapsedTime);                       //send the time value to the shader
            reliefEff.Parameters["speed"].SetValue(Asset_Handler.ModelPackets[AHModelPacketNumber].scrollSpeed); //direction which to move the texture coordinates
        }

        public void setDepthPassParams()
        {
            reliefEff.CurrentTechnique = reliefEff.Techniques["NormalDepth"];
        }
        /*
         * 
         * Function used to copy an onject to another object for data.
         * This is called when level debugger is saving models.
         * 
         */
        public void copyObject(level_model toCopy)
        {
            this.ModelID = toCopy.ModelID;
            this.WorldID = toCopy.WorldID;
            this.Position = toCopy.Position;
            this.RootRotationValues = toCopy.RootRotationValues;
            this.viewFrustumContainFlag = toCopy.viewFrustumContainFlag;
            this.AHModelPacketNumber = toCopy.AHModelPacketNumber;
            this.AHModelModelArrayRef = toCopy.AHModelModelArrayRef;
            this.transforms = new Matrix[Asset_Handler.LevelModels[AHModelModelArrayRef].Bones.Count];
            Asset_Handler.LevelModels[AHModelModelArrayRef].CopyBoneTransformsTo(transforms);
            this.meshParentBoneIndex = toCopy.meshParentBoneIndex;
            this.lightEnabled = toCopy.lightEnabled;
            this.lightID = toCopy.lightID;
            this.doOnce = toCopy.doOnce;
            this.NumBones = toCopy.NumBones;
            this.AIStatus = toCopy.AIStatus;
            this.switch2Status = toCopy.switch2Status;
            this.RB_Animations = toCopy.RB_Animations;
            this.animator = toCopy.animator;
            if (toCopy.animator != null)
            {
                this.RotationValues = new Vector3[NumBones];
                this.TranslationValues = new Vector3[NumBones];
                for (int a = 0; a < NumBones; a++)
                {
                    this.RotationValues[a] = toCopy.RotationValues[a];
                    this.TranslationValues[a] = toCopy.TranslationValues[a];
                }
                this.particleSystem = toCopy.particleSystem;
                this.projectiles = toCopy.projectiles;
            }
            this.boundBox = toCopy.boundBox;
        }


        /*
         * This second section is for debugging
         */
        private static void DrawCube(GraphicsDevice dev, Matrix view, Matrix projection, Vector3[] corners)
        {
            // A new BasicEffect is created on every call. Corners follow the GetCorners order: 0
            // to 3 is the near face in red, 4 to 7 the far face in blue, and the green lines join
            // the two faces.
            BasicEffect e = new BasicEffect(dev);
            DrawLine(dev, corners[0], corners[1], Color.Red, view, projection, e);
            DrawLine(dev, corners[0], corners[3], Color.Red, view, projection, e);
            DrawLine(dev, corners[2], corners[1], Color.Red, view, projection, e);
            DrawLine(dev, corners[2], corners[3], Color.Red, view, projection, e);
            DrawLine(dev, corners[4], corners[5], Color.Blue, view, projection, e);
            DrawLine(dev, corners[4], corners[7], Color.Blue, view, projection, e);
            DrawLine(dev, corners[6], corners[5], Color.Blue, view, projection, e);
            DrawLine(dev, corners[6], corners[7], Color.Blue, view, projection, e);
            DrawLine(dev, corners[4], corners[0], Color.Green, view, projection, e);
            DrawLine(dev, corners[5], corners[1], Color.Green, view, projection, e);
            DrawLine(dev, corners[3], corners[7], Color.Green, view, projection, e);
            DrawLine(dev, corners[2], corners[6], Color.Green, view, projection, e);
            e.Dispose();
        }
        private static void DrawLine(GraphicsDevice dev, Vector3 point1, Vector3 point2, Color color, Matrix view, Matrix projection, BasicEffect effect)
        {
            VertexPositionColor[] vert = new VertexPositionColor[]{ 
		        new VertexPositionColor(point1,color),
		        new VertexPositionColor(point2,color)
	        };
            effect.VertexColorEnabled = true;
            effect.View = view;
            effect.Projection = projection;
            effect.CurrentTechnique.Passes[0].Apply();
            dev.DrawUserPrimitives(PrimitiveType.LineList, vert, 0, 1);
        }
        /// <summary>
        /// The shared time in seconds set by update. It drives texture scrolling and water.
        /// </summary>
        private static float TotalElapsedTime = 0.0f;


    }
}
