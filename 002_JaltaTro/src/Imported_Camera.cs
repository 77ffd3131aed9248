/*
 * Drives a scripted camera from an animated skinned model. LoadCameras loads the first compiled
 * model in a folder, records its clip names and any per-clip tutorial textures, and starts the
 * first clip. Each Update advances the clip time, moves to the next clip once the current one has
 * run its duration, and copies the world transforms of bones 1 and 2 into CameraPositionRef and
 * TargetPositionRef. All state is static and shared, so resetCam, draw, setCurrentAnimation and
 * getCurrentTexture need a LoadCameras call that found a file.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace JaltaTro
{
    public class Imported_Camera
    {
        private static Model Model;

        private static SkinnedModel.SkinningData skinningData;

        private static SkinnedModel.AnimationPlayer AnimPlayer;

        private static int NumAnimations;
        /// <summary>
        /// Clip names in the order the clip dictionary enumerates them. currentAnimation indexes
        /// both this array and UITextures.
        /// </summary>
        private static String[] AnimationName;

        private static String ModelName;

        private static Texture2D[] UITextures;

        /// <summary>
        /// Time spent in the current clip, kept here apart from the player. Update compares it with
        /// the clip duration to decide when to switch clips.
        /// </summary>
        private static TimeSpan currentTime=TimeSpan.Zero;
        private static int currentAnimation;
        public static Matrix CameraPositionRef;
        public static Matrix TargetPositionRef;
       

        /// <summary>
        /// Loads only the first .xnb file found in rootFolder; with none, every field is cleared
        /// and Update then does nothing.
        /// </summary>
        public static void LoadCameras(GraphicsDevice device, ContentManager Content, Matrix View, Matrix projection,String rootFolder)
        {
            
            String path = rootFolder;
            String[] files = System.IO.Directory.GetFiles(path, "*.xnb");
            if (files.Length != 0)
            {
                // Removes the four-character ".xnb" extension, because Content.Load takes an asset
                // name without it.
                String leFile = files[0].Remove(files[0].Length - 4, 4);
                leFile = leFile.Remove(1, 8);
                Model = Content.Load<Model>(leFile);
                               
                // The model's Tag must hold SkinningData, since AnimationPlayer is built from it
                // and the clip list is read from it.
                skinningData = Model.Tag as SkinnedModel.SkinningData;
                AnimPlayer = new SkinnedModel.AnimationPlayer(skinningData);

                ModelName = files[0];

                NumAnimations = skinningData.AnimationClips.Count;
                AnimationName = new String[NumAnimations];
                int a=0;
                foreach (KeyValuePair<string, SkinnedModel.AnimationClip> item in skinningData.AnimationClips)
                {

                    AnimationName[a] = item.Key;
                    a++;
                }
                
               
                //start with first animation  
                currentTime = TimeSpan.Zero;
                currentAnimation=0;
                String clipName = AnimationName[currentAnimation];
                SkinnedModel.AnimationClip clip = skinningData.AnimationClips[clipName];
                AnimPlayer.StartClip(clip);

                //load related UI-textures (tutorials)
                UITextures = new Texture2D[NumAnimations];
                // The tutorial image for clip n is expected at tutorials/n.xnb; missing images are
                // stored as null.
                path = path + "/tutorials/";
                
                for (int a1 = 0; a1 < NumAnimations; a1++)
                {
                    String file1 = path + a1.ToString() + ".xnb";
                    if (System.IO.File.Exists(file1))
                        UITextures[a1] = Asset_Handler.getTextureFromFilePath(file1);
                    else UITextures[a1] = null;
                }

            }
            else
            {
                Model = null;
                skinningData = null;
                AnimPlayer = null;
                NumAnimations = 0;
                AnimationName = null;
                UITextures = null;
            }
        }

        public static void resetCam()
        {
            currentAnimation = 0;
            //start with first animation  
            currentTime = TimeSpan.Zero;
            String clipName = AnimationName[currentAnimation];
            SkinnedModel.AnimationClip clip = skinningData.AnimationClips[clipName];
            AnimPlayer.StartClip(clip);

        }

        

        public static bool Update(GameTime gameTime)
        {
            // With nothing loaded, returns true at once, the same result given after the last clip
            // has ended.
            if (AnimPlayer == null) return true;

            bool noAnimations = false;

            currentTime += gameTime.ElapsedGameTime;

            // For example, with clips of 2 s and 3 s and 16 ms frames: once currentTime passes 2
            // s, the second clip starts and currentTime restarts at 16 ms, the frame just spent.
            // After the last clip runs out, no new clip starts and every later call returns true.
            if (currentTime > AnimPlayer.CurrentClip.Duration)
            {
                if (currentAnimation < NumAnimations-1)
                {
                    currentAnimation++;
                    currentTime = gameTime.ElapsedGameTime;
                    String clipName = AnimationName[currentAnimation];
                    SkinnedModel.AnimationClip clip = skinningData.AnimationClips[clipName];
                    AnimPlayer.StartClip(clip);

                }
                else noAnimations = true;

            }
            // Runs after any StartClip, so the transforms read below belong to the clip that is
            // now current.
            AnimPlayer.Update(gameTime.ElapsedGameTime, true, Matrix.Identity);

            Matrix[] worldTransforms = AnimPlayer.GetWorldTransforms();

            // Bone 1 becomes the camera matrix and bone 2 the target matrix, so the model needs at
            // least three bones.
            CameraPositionRef = worldTransforms[1];
            TargetPositionRef = worldTransforms[2];

            return noAnimations;


        }

        public static void draw(GraphicsDevice dev, Matrix ProjectionMatrix, Matrix view, String TechName)
        {
            Matrix[] bones = AnimPlayer.GetSkinTransforms();

            // world transform
            Matrix[] worldTransforms = AnimPlayer.GetWorldTransforms();

            // Render the skinned mesh.
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Each effect must provide a technique named TechName and the parameters
                    // Bones, View, Projection, lightDir1 and lightColor1.
                    effect.CurrentTechnique = effect.Techniques[TechName];
                         effect.Parameters["Bones"].SetValue(bones);
                        effect.Parameters["View"].SetValue(view);
                        effect.Parameters["Projection"].SetValue(ProjectionMatrix);
                        Vector3 lightDirection=new Vector3(-1.0f,-1.0f, -1.0f);

           // Scales the fixed direction to unit length: (-1,-1,-1) becomes about
           // (-0.577,-0.577,-0.577).
           lightDirection.Normalize();
                        effect.Parameters["lightDir1"].SetValue(lightDirection);
                        Vector4 leVectorColor=new Vector4(255f,255f,255f,255f);
                        effect.Parameters["lightColor1"].SetValue(leVectorColor);

                   

                }
                mesh.Draw();
            }

        }

        /// <summary>
        /// Steps to the next clip and wraps around, so with three clips the order is 0, 1, 2, then
        /// 0. currentTime is left unchanged, so Update measures the new clip against time already
        /// counted.
        /// </summary>
        public static void setCurrentAnimation()
        {
            if (currentAnimation < NumAnimations-1)
                currentAnimation++;
            else currentAnimation = 0;

            String clipName = AnimationName[currentAnimation];
            SkinnedModel.AnimationClip clip = skinningData.AnimationClips[clipName];
            AnimPlayer.StartClip(clip);
        }

        public static String getModelName()
        {
            return ModelName;
        }

        public static String getAnimationName()
        {
            return "";
        }

        public static Texture2D getCurrentTexture()
        {
            // Null when the current clip has no tutorial image.
            return UITextures[currentAnimation];
        }
    }
}
