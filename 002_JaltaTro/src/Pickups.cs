/*
 * Places a spinning pickup model in the world, culls it against a view frustum shared by all
 * pickups, draws it through one shared effect, and applies its reward to the player on contact.
 * The device, content, view, projection, frustum and effect are static: staticInit stores the
 * device and content, each constructor sets the projection, and update rebuilds the frustum from
 * every new view. Each instance finds its packet in Asset_Handler by model id, builds per-mesh
 * boxes from vertex data and owns an idle particle system. DrawModel spins the model, moves its
 * box and records frustum containment, which collisionDetection and drawParticles then read, so a
 * pickup is only collected or shows particles once a draw has found it in view.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace JaltaTro
{
    public class Pickups
    {
        public int ModelID;
        /// <summary>
        /// Stored and copied only; nothing in this class reads it otherwise.
        /// </summary>
        private int WorldID;

        private static Effect reliefEff;

        private Vector3 Position;
        /// <summary>
        /// Euler angles in radians, applied X, then Y, then Z; DrawModel keeps adding to Y so the
        /// pickup spins.
        /// </summary>
        private Vector3 RootRotationValues;
                                
        private static Matrix projection;
        private static Matrix view;
        private static BoundingFrustum BF;

        private SM_CustomBoundingBox BoundBox;

        /// <summary>
        /// One entry per mesh: the bone whose absolute transform places that mesh's box, in the
        /// same order as the model's Meshes.
        /// </summary>
        private int[] meshParentBoneIndex;

        /// <summary>
        /// Starts at ContainmentType's default, Disjoint, so before the first DrawModel the pickup
        /// can't be collected and draws no particles.
        /// </summary>
        private ContainmentType viewFrustumContainFlag;

        /// <summary>
        /// Index into PUPackets (reward and texture data); the next field indexes PUModels, found
        /// through that packet.
        /// </summary>
        private int AHModelPacketNumber;
        private int AHModelModelArrayRef;

        private static bool lightToggle = true;
        private static int lightToggleCounter = 0;
        public bool lightEnabled = true;
        /// <summary>
        /// -1 means no point light; setToonPassParams then leaves lighting off.
        /// </summary>
        private int lightID;

        private bool doOnce = true;

        private cParticle particleSystem;
        private int IdleParticleAHIndex;

        private static GraphicsDevice dev;
        private static ContentManager cont;

        /// <summary>
        /// Leaves every field at its default; copyObject fills them in.
        /// </summary>
        public Pickups(){ }

        public static void staticInit(GraphicsDevice indev, ContentManager incont)
        {
            // Must run before any constructor, which passes dev to the bounding box.
            dev = indev;
            cont = incont;
            BF = new BoundingFrustum(view * projection);
        }

        public Pickups(Matrix proj, int iModelID, int iWorldID, Vector3 Pos, Vector3 InitRot, int inLightID)
        {
            projection = proj;
            reliefEff = Asset_Handler.cartoonEffect;
            // The first packet with this model id wins. If none matches, both refs stay 0 and
            // model 0 is used.
            for (int a = 0; a < Asset_Handler.NumPUPackets; a++)
            {
                if(Asset_Handler.PUPackets[a].ModelID == iModelID)
                {
                    ModelID = iModelID;
                    WorldID = iWorldID;
                    AHModelPacketNumber = a;
                    AHModelModelArrayRef = Asset_Handler.PUPackets[a].ModelArrayRef;
                    int boneCount = Asset_Handler.PUModels[AHModelModelArrayRef].Bones.Count;
                    break;
                }
            }
            lightID = inLightID;
            Position = Pos;
            RootRotationValues = InitRot;

            int numMeshes = Asset_Handler.PUModels[AHModelModelArrayRef].Meshes.Count;

            BoundingBox[] meshBBs = new BoundingBox[numMeshes];
            meshParentBoneIndex = new int[numMeshes];

            
            for (int a = 0; a < numMeshes; a++)
            {
                ModelMesh curMesh = Asset_Handler.PUModels[AHModelModelArrayRef].Meshes[a];
                // Box in the mesh's own space; BoundBox moves it with the bone transforms on each
                // draw.
                meshBBs[a] = GetmeshBB(curMesh);
                meshParentBoneIndex[a] = Asset_Handler.PUModels[AHModelModelArrayRef].Meshes[a].ParentBone.Index;

                foreach (ModelMeshPart part in curMesh.MeshParts)
                {
                    // Changes the shared model, so every pickup with this model draws through
                    // reliefEff.
                    part.Effect = reliefEff;
                }
            }
            BoundBox = new SM_CustomBoundingBox(dev,meshBBs);

            IdleParticleAHIndex = 0;
            loadParticles(dev);
            // If no setting is named "IdleParticle", index 0 is used. The emitter sits at the
            // pickup's Position.
            particleSystem = new cParticle(IdleParticleAHIndex, Matrix.CreateTranslation(Position));
        }

        private void loadParticles(GraphicsDevice dev)
        {
            for (int a = 0; a < Asset_Handler.numParticles; a++)
            {
                // Keeps scanning, so a later setting with the same name wins.
                if (Asset_Handler.ParticleSettings[a].Name == "IdleParticle") { IdleParticleAHIndex = a; }
            }
        }

        /// <summary>
        /// Treats the first 12 bytes of each vertex as its X, Y, Z floats. With stride 32 and 3
        /// vertices it reads 96 bytes and samples offsets 0, 32 and 64.
        /// </summary>
        static BoundingBox GetmeshBB(ModelMesh mesh)
        {
            // Start max at the lowest and min at the highest float so the first vertex replaces
            // both; a mesh with no vertices returns this inverted box.
            Vector3 meshMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            Vector3 meshMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

            foreach (ModelMeshPart part in mesh.MeshParts)
            {
                int stride = part.VertexBuffer.VertexDeclaration.VertexStride;
                int vertexCount = part.NumVertices;

                VertexDeclaration vertexDeclaration = part.VertexBuffer.VertexDeclaration;
                byte[] vertexData = new byte[stride * vertexCount];
                // Reads from the start of the part's vertex buffer and ignores the part's vertex
                // offset. The array length, stride × vertexCount, limits how much is read.
                part.VertexBuffer.GetData(vertexData);

                for (int i = 0; i < vertexData.Length; i += stride)
                {
                    float x = BitConverter.ToSingle(vertexData, i);
                    float y = BitConverter.ToSingle(vertexData, i + sizeof(float));
                    float z = BitConverter.ToSingle(vertexData, i + sizeof(float) * 2);

                    if (x < meshMin.X) { meshMin.X = x; }
                    if (x > meshMax.X) { meshMax.X = x; }
                    if (y < meshMin.Y) { meshMin.Y = y; }
                    if (y > meshMax.Y) { meshMax.Y = y; }
                    if (z < meshMin.Z) { meshMin.Z = z; }
                    if (z > meshMax.Z) { meshMax.Z = z; }
                }
            }
            return new BoundingBox(meshMin, meshMax);
        }

        public bool collisionDetection(BoundingBox otherBox)
        {
            // Only a pickup that the last DrawModel found inside or crossing the frustum can be
            // collected.
            if (viewFrustumContainFlag == ContainmentType.Contains || viewFrustumContainFlag == ContainmentType.Intersects)
            {
                if (BoundBox.globalBB.Intersects(otherBox) || BoundBox.globalBB.Intersects(otherBox))
                {
                    // weaponType picks the reward: 0 health, 1 trap ammo, 2 and 3 weapon ammo with
                    // the flag true or false, 4 score. number2AddValue is the amount and
                    // weaponAHIndex the item. Any other type still returns true with no reward.
                    if(Asset_Handler.PUPackets[AHModelPacketNumber].weaponType == 0)
                    {
                        Player.setHealth(Asset_Handler.PUPackets[AHModelPacketNumber].number2AddValue);
                    }
                    else if (Asset_Handler.PUPackets[AHModelPacketNumber].weaponType == 1)
                    {
                        Player.setTrapAmmo(Asset_Handler.PUPackets[AHModelPacketNumber].number2AddValue, Asset_Handler.PUPackets[AHModelPacketNumber].weaponAHIndex);
                    }
                    else if (Asset_Handler.PUPackets[AHModelPacketNumber].weaponType == 2)
                    {
                        Player.setWeaponAmmo(Asset_Handler.PUPackets[AHModelPacketNumber].number2AddValue, Asset_Handler.PUPackets[AHModelPacketNumber].weaponAHIndex, true);                                              
                    }
                    else if (Asset_Handler.PUPackets[AHModelPacketNumber].weaponType == 3)
                    {
                        Player.setWeaponAmmo(Asset_Handler.PUPackets[AHModelPacketNumber].number2AddValue, Asset_Handler.PUPackets[AHModelPacketNumber].weaponAHIndex,false);  
                    }
                    else if (Asset_Handler.PUPackets[AHModelPacketNumber].weaponType == 4)
                    {
                        Player.setScore(Asset_Handler.PUPackets[AHModelPacketNumber].number2AddValue);                        
                    }
                    
                    return true;
                }
                return false;
            }
            return false;
        }

        public void copyObject(Pickups toCopy)
        {
            ModelID = toCopy.ModelID;
            WorldID = toCopy.WorldID;
           
            Position = toCopy.Position;
            RootRotationValues = toCopy.RootRotationValues;

            viewFrustumContainFlag = toCopy.viewFrustumContainFlag;
            
            AHModelPacketNumber = toCopy.AHModelPacketNumber;
            AHModelModelArrayRef = toCopy.AHModelModelArrayRef;
                        
            // Array reference is shared with the source, not duplicated.
            meshParentBoneIndex = toCopy.meshParentBoneIndex;

            // A fresh box copies the source's state, so moving one pickup later doesn't move the
            // other.
            BoundBox = new SM_CustomBoundingBox();
            BoundBox.copyObject(toCopy.BoundBox);

            lightEnabled = toCopy.lightEnabled;
            lightID = toCopy.lightID;
            doOnce = toCopy.doOnce;

            IdleParticleAHIndex = toCopy.IdleParticleAHIndex;
            // Built new rather than copied, so the copy's particles restart from the emitter.
            particleSystem = new cParticle(IdleParticleAHIndex, Matrix.CreateTranslation(Position));
        }
        


        public static void update(Matrix viewInput)
        {
            view = viewInput;
            // Uses the projection set by the last constructor, so at least one pickup must exist
            // before this gives a usable frustum.
            BF = new BoundingFrustum(view * projection);
        }

        public Vector3 getPosition()
        {
            return Position;
        }

        public bool DrawModel(GameTime gameTime, String EffectName, Vector3 CamPos)
        {
            Matrix finalModelMatrix;
            Matrix[] AbsoluteTransforms = new Matrix[Asset_Handler.PUModels[AHModelModelArrayRef].Bones.Count];
            
            // Adds 0.001 rad per millisecond, about one radian a second; a 16 ms frame adds 0.016.
            RootRotationValues.Y += gameTime.ElapsedGameTime.Milliseconds * 0.001f;

            Matrix RootTransform = (Matrix.CreateRotationX(RootRotationValues.X) * Matrix.CreateRotationY(RootRotationValues.Y) * Matrix.CreateRotationZ(RootRotationValues.Z));
            finalModelMatrix = RootTransform * Matrix.CreateTranslation(Position);
            // Writes the shared model's root, so the absolute transforms must be copied straight
            // after, before another pickup using this model overwrites it.
            Asset_Handler.PUModels[AHModelModelArrayRef].Root.Transform = finalModelMatrix;
            Asset_Handler.PUModels[AHModelModelArrayRef].CopyAbsoluteBoneTransformsTo(AbsoluteTransforms);
            // Identity world because the root transform already holds rotation and translation.
            BoundBox.Update(AbsoluteTransforms, meshParentBoneIndex, Matrix.Identity);

            viewFrustumContainFlag = BF.Contains(BoundBox.globalBB);
            
            if(viewFrustumContainFlag == ContainmentType.Contains || viewFrustumContainFlag== ContainmentType.Intersects)
            {
                reliefEff.Parameters["view_proj_matrix"].SetValue((view * projection));
                reliefEff.Parameters["EyeLoc"].SetValue(CamPos);

                // Any other name keeps whatever technique and parameters the effect last had.
                if (EffectName == "Toon") { setToonPassParams(); }
                else if (EffectName == "NormalDepth") { setDepthPassParams(); }
                else if (EffectName == "DirectionalLight") { setSingleDirectionalLightParams(); }

                for (int a=0; a<Asset_Handler.PUModels[AHModelModelArrayRef].Meshes.Count;a++)
                {
                    ModelMesh curMesh = Asset_Handler.PUModels[AHModelModelArrayRef].Meshes[a];
                    // Each mesh is placed by its parent bone's absolute transform, which includes
                    // this pickup's root.
                    reliefEff.Parameters["World"].SetValue(AbsoluteTransforms[curMesh.ParentBone.Index]);
                    curMesh.Draw();
                }
                return true;

            }
            // False means culled: nothing drawn and no parameters set.
            return false;
        }
        public void drawParticles(GameTime gameTime, Vector3 cameraPos)
        {
            // Runs even when off screen, so particles keep ageing and respawning whether or not
            // they are drawn.
            particleSystem.Update((float)gameTime.ElapsedGameTime.TotalSeconds, Matrix.CreateTranslation(Position));
            if (viewFrustumContainFlag == ContainmentType.Contains || viewFrustumContainFlag == ContainmentType.Intersects)
            {
                float dist = Vector3.Distance(cameraPos, Position);
                // Camera distance is the scale; cParticle.Draw divides it by 100, so at 250 units
                // ViewScale is 2.5.
                particleSystem.Draw(dist);
            }
        }
                
            
        /// <summary>
        /// lightEnable is set to false at the start and is turned on only when the pickup has a
        /// light id, so the light values below light it in this pass.
        /// </summary>
        private void setToonPassParams() 
        {
            reliefEff.CurrentTechnique = reliefEff.Techniques["Toon"];
            reliefEff.Parameters["lightEnable"].SetValue(false);

            reliefEff.Parameters["view_proj_matrix"].SetValue((view * projection));
            // Ambient comes from Point_Light's global value; the diffuse texture comes from the
            // packet's _d texture set.
            reliefEff.Parameters["amb"].SetValue(Point_Light.getAmbient());

            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.PUTextures[Asset_Handler.PUPackets[AHModelPacketNumber].TextureSetArrayRef_d]);

            int TexSArrRef = Asset_Handler.PUPackets[AHModelPacketNumber].TextureSetArrayRef_s;
            
            reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);
            reliefEff.Parameters["enableTextureScroll"].SetValue(false);

            if (lightID != -1)
            {
                reliefEff.Parameters["lightEnable"].SetValue(true);
                // Position, color and attenuation are all read from the one point light chosen by
                // lightID.
                reliefEff.Parameters["LightPosition"].SetValue(Point_Light.getPosition(lightID));
                reliefEff.Parameters["LightColor"].SetValue(Point_Light.getColor(lightID));
                reliefEff.Parameters["LightAttenuation"].SetValue(Point_Light.getAttenuation(lightID));
            }
            else
            {
                reliefEff.Parameters["lightEnable"].SetValue(false);
            }
        }

        /// <summary>
        /// Only the technique changes; other parameters keep the values left by the previous pass.
        /// </summary>
        private void setDepthPassParams() { reliefEff.CurrentTechnique = reliefEff.Techniques["NormalDepth"]; }

        /// <summary>
        /// Lit by the one global directional light from Graphics_Settings, with the color given an
        /// alpha of 1.
        /// </summary>
        private void setSingleDirectionalLightParams()
        {
            reliefEff.CurrentTechnique = reliefEff.Techniques["DirectionalLight"];
            reliefEff.Parameters["lightEnable"].SetValue(true);
            
            reliefEff.Parameters["enableTextureScroll"].SetValue(false);

            reliefEff.Parameters["lightDir1"].SetValue(Graphics_Settings.LightDir);
            reliefEff.Parameters["lightColor1"].SetValue(new Vector4(Graphics_Settings.LightColor, 1));
            
            //set diffuse opt texture
            reliefEff.Parameters["Texture"].SetValue(Asset_Handler.PUTextures[Asset_Handler.PUPackets[AHModelPacketNumber].TextureSetArrayRef_d]);
            //set glow texture
            reliefEff.Parameters["GlowTexture"].SetValue(Asset_Handler.glowMap);
        }
    }
}
