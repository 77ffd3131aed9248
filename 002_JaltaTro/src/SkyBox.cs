/*
 * Draws a textured sky model that stays centred on the camera. StaticInit loads the model only if
 * its .xnb file exists, and otherwise leaves drawing disabled. It also stores the projection and
 * sets up the render states. Draw turns culling off and depth writes off, draws the first mesh
 * with BasicEffect, then resets the device to default depth and counter-clockwise culling. Update
 * moves the sky to the camera, and LoadTetuture sets the texture. setFogParameters copies the fog
 * settings into the shared cartoon effect captured at StaticInit.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace JaltaTro
{
    public static class SkyBox
    {
        static Model Model;
        public static Texture2D Diffuse;
        static Vector3 position;
        static Matrix PROJECTION;
        static GraphicsDevice DEVICE;
        static RasterizerState newRasterState;
        static DepthStencilState newDepthStencilState;
        static RasterizerState oldRasterState;
        static DepthStencilState oldDepthStenilState;
        /// <summary>
        /// Stays false when the model file is missing, and then Draw does nothing.
        /// </summary>
        static Boolean enabled = false;

        static Effect eff;

        public static void StaticInit(ContentManager CONTENT,GraphicsDevice Dev ,ref Matrix projection)
        {
            string Modelname = "./Content/skybox/sky_skybox.xnb";
            if (System.IO.File.Exists(Modelname))
            {
                // Turns the file path into a content name: "./Content/skybox/sky_skybox.xnb"
                // becomes "./skybox/sky_skybox".
                Modelname = Modelname.Replace("/Content", "");
                Modelname = Modelname.Replace(".xnb", "");
                Model = CONTENT.Load<Model>(Modelname);
                Diffuse = null;//default
                position = Camera.Position;
                enabled = true;
                PROJECTION = projection;

            }
            else
            {
                enabled = false;
                Model = null;
                Diffuse = null;
            }
            DEVICE = Dev;
            newRasterState = new RasterizerState();
            oldRasterState = new RasterizerState();
            oldDepthStenilState = new DepthStencilState();

            // The objects created above are replaced by built-in presets. CullNone shows the
            // inward-facing sides, and DepthRead tests depth without writing it, so the sky does
            // not hide geometry drawn later.
            newRasterState = RasterizerState.CullNone;
            newDepthStencilState = DepthStencilState.DepthRead;
            // After drawing, the device returns to these fixed presets, not to whatever states
            // were set before Draw.
            oldDepthStenilState = DepthStencilState.Default;
            oldRasterState = RasterizerState.CullCounterClockwise;
            eff = Asset_Handler.cartoonEffect;
        }
        public static void setProjection(ref Matrix projection)
        {
            PROJECTION = projection;
        }
        public static void LoadTetuture(string TextureName)
        {
            // "NULL" or "null" keeps the current texture.
            if (TextureName != "NULL" && TextureName != "null")
            {
                // For example, "clouds" loads "./Content/skybox/clouds.xnb".
                Diffuse = Asset_Handler.getTextureFromFilePath("./Content/skybox/" + TextureName+".xnb");
            }
        }
        public static void Update(Vector3 CamPos)
        {
            position = CamPos;
        }
        public static void Draw(Matrix View)
        {
            if (enabled)
            {
                DEVICE.DepthStencilState = newDepthStencilState;
                DEVICE.RasterizerState = newRasterState;
                // Clamp addressing stops texture edges from wrapping onto the opposite edge.
                SamplerState SS = new SamplerState();
                SS.AddressU = TextureAddressMode.Clamp;
                SS.AddressV = TextureAddressMode.Clamp;
                DEVICE.SamplerStates[0] = SS;

                // Half scale, moved to the camera position, so the camera always stays at the
                // sky's centre.
                Matrix skyBoxWorld = Matrix.CreateScale(.5f) *
                    Matrix.CreateTranslation(position);

                // Only the first mesh is drawn, and each of its effects is cast to BasicEffect.
                ModelMesh mesh = Model.Meshes[0];
                foreach (BasicEffect basicEffect in mesh.Effects)
                {
                    basicEffect.LightingEnabled = false;
                    basicEffect.TextureEnabled = true;
                    basicEffect.Texture = Diffuse;

                    basicEffect.EmissiveColor = new Vector3(1f / 2f, 1f / 2f, 1f / 2f);
                    basicEffect.World = skyBoxWorld;
                    basicEffect.View = View;
                    basicEffect.Projection = PROJECTION;
                }


                //draw the mesh
                mesh.Draw();
                DEVICE.DepthStencilState = oldDepthStenilState;
                DEVICE.RasterizerState = oldRasterState;
            }
        }
        public static void setFogParameters()
        {
            // These writes go to Asset_Handler.cartoonEffect as captured at StaticInit, so
            // StaticInit must run first.
            eff.Parameters["fogEnable"].SetValue(JaltaTro.Graphics_Settings.Fog);
            eff.Parameters["FogColor"].SetValue(JaltaTro.Graphics_Settings.FogColor);
            eff.Parameters["FogStart"].SetValue(JaltaTro.Graphics_Settings.FogStart);
            eff.Parameters["FogEnd"].SetValue(JaltaTro.Graphics_Settings.FogEnd);
            eff.Parameters["FogDensity"].SetValue(JaltaTro.Graphics_Settings.FogDensity);
        }

    }
}
