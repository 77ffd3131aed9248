/*
 * Collects billboard positions and sizes, bakes them into one vertex buffer per instance, and
 * draws them with a shared billboard effect under alpha blending. StaticInit must run first,
 * because the device, projection, effect and render states are static and shared by every
 * instance. Each instance gathers entries with AddBillBoard, builds its buffer with
 * CreateBillboardVerticesFromList, receives the camera through Update, and renders in
 * DrawBillboards. DrawBillboards switches to alpha blending with read-only depth, then sets opaque
 * blending and default depth. The view matrix is static, so the last Update made on any instance
 * is the view every instance draws with.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;

namespace JaltaTro
{
    public class BillBoards
    {
        /// <summary>
        /// One billboard corner as the GPU receives it: a 12-byte position, an 8-byte texture
        /// coordinate and an 8-byte scale, 28 bytes in all, as sizeinbytes records; the offsets in
        /// the static constructor must follow this field order.
        /// </summary>
        private struct BillboardVertexDeclaration : IVertexType
        {
            private Vector3 Position;
            private Vector2 TexCoords;
            private Vector2 Scale;

            public static int sizeinbytes = 28;
            public static readonly VertexDeclaration VertexDeclaration;

            public BillboardVertexDeclaration(Vector3 pos, Vector2 TexCor, Vector2 scale)
            {
                Position = pos;
                TexCoords = TexCor;

                Scale = scale;
            }

            VertexDeclaration IVertexType.VertexDeclaration
            {

                get { return VertexDeclaration; }
            }

            static BillboardVertexDeclaration()
            {
                // Scale is declared as texture coordinate set 1, so the effect receives it as a
                // second texture coordinate; the offsets 0, 12 and 20 come from the sizes of the
                // fields before each one.
                VertexElement[] VertexDeclaration1 = new VertexElement[]
                {
                    new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),//Vertex 3x4
                    new VertexElement(12, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),//TexCord 2x4
                    new VertexElement(20, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 1)//Scale2x4 
                };

                VertexDeclaration = new VertexDeclaration(VertexDeclaration1);
            }
        }

        private VertexBuffer VertexBufferR;//R-Channel Heightmap
        private Texture2D BBTexR;

        /// <summary>
        /// Parallel lists: entry i of VertexPositions and entry i of scale describe the same
        /// billboard, and AddBillBoard keeps them in step.
        /// </summary>
        private IList<Vector3> VertexPositions;
        private IList<Vector2> scale;

        static GraphicsDevice DEVICE;
        static Matrix VIEW;
        static Matrix PROJECTION;
        static Effect bbEffect;

        Matrix viewXproj;
        Vector3 BBCamPos;
        private static BlendState newBlendState;
        private static DepthStencilState newDepthStencilState;
        private static BlendState oldBlendState;
        private static DepthStencilState oldDepthStencilState;

        public static void StaticInit(GraphicsDevice dev, ContentManager Content, Matrix Projection)
        {
            DEVICE = dev;
            PROJECTION = Projection;

            bbEffect = Content.Load<Effect>(".\\Effects\\bbEffect");

            newBlendState = new BlendState();
            oldBlendState = new BlendState();
            newDepthStencilState = new DepthStencilState();
            oldDepthStencilState = new DepthStencilState();

            newDepthStencilState = DepthStencilState.DepthRead; // Setzt den Schreibzugriff auf den Z-Buffer aus.

            newBlendState.AlphaSourceBlend = Blend.SourceAlpha; // Blendet in Bezug Quelle_Alpha
            newBlendState.AlphaDestinationBlend = Blend.InverseSourceAlpha; // Blendet in Bezug Ziel_Alpha

            // Billboards are drawn with the built-in alpha blend state.
            newBlendState = BlendState.AlphaBlend;

            oldBlendState = BlendState.Opaque; // Default wert. Nimmt alpha Kannal nicht zuhilfe.
            oldDepthStencilState = DepthStencilState.Default; // Default Wert. Writes in den Z-Buffer.
        }

        public BillBoards(string texturePath)
        {
            // The name becomes a compiled .xnb path under the billboard texture folder; if that
            // file is missing, Asset_Handler.glowMap is used instead of failing.
            texturePath = "./Content/Billboards/Textures/" + texturePath + ".xnb";

            VertexPositions = new List<Vector3>();
            scale = new List<Vector2>();

            if (File.Exists(texturePath))
            {
                BBTexR = Asset_Handler.getTextureFromFilePath(texturePath);
            }

            else
            {
                BBTexR = Asset_Handler.glowMap;
            }

            int heightmapWidth = BBTexR.Width;
            int heightmapHeight = BBTexR.Height;
        }

        /// <summary>
        /// Only records the entry; CreateBillboardVerticesFromList has to run again before drawing,
        /// because the buffer is built from these lists and the draw count is taken from them.
        /// </summary>
        public void AddBillBoard(Vector3 pos, Vector2 inscale)
        {
            VertexPositions.Add(pos);
            scale.Add(inscale);
        }

        public void CreateBillboardVerticesFromList()
        {
            if (VertexPositions.Count > 0)
            {
                // Each billboard becomes six vertices forming two triangles, with corners
                // (0,0),(1,0),(1,1) and (0,0),(1,1),(0,1); all six share the same position and
                // scale and differ only in texture coordinate, so the quad's shape comes from the
                // effect. Three billboards give 18 vertices.
                BillboardVertexDeclaration[] v = new BillboardVertexDeclaration[VertexPositions.Count * 6];

                int i = 0, g = 0;

                foreach (Vector3 item in VertexPositions)
                {
                    v[i++] = new BillboardVertexDeclaration(item, new Vector2(0.00f, 0.00f), scale[g]);
                    v[i++] = new BillboardVertexDeclaration(item, new Vector2(1.0f, 0.00f), scale[g]);
                    v[i++] = new BillboardVertexDeclaration(item, new Vector2(1.0f, 1.0f), scale[g]);

                    v[i++] = new BillboardVertexDeclaration(item, new Vector2(0.0f, 0.0f), scale[g]);
                    v[i++] = new BillboardVertexDeclaration(item, new Vector2(1.0f, 1.0f), scale[g]);
                    v[i++] = new BillboardVertexDeclaration(item, new Vector2(0.0f, 1.0f), scale[g]);
                    g++;
                }

                VertexBufferR = new VertexBuffer(DEVICE, BillboardVertexDeclaration.VertexDeclaration, v.Length, BufferUsage.WriteOnly);
                VertexBufferR.SetData<BillboardVertexDeclaration>(v);
            }
        }

        /// <summary>
        /// Must run before DrawBillboards: it stores the view in the static VIEW shared by all
        /// instances, and it stores this instance's camera position, which the effect receives as
        /// xCamPos.
        /// </summary>
        public void Update(Matrix View, Vector3 CamPosition)
        {
            VIEW = View;
            BBCamPos = CamPosition;
            viewXproj = View * PROJECTION;
        }

        /// <summary>
        /// Changes only the list; the vertex buffer keeps the old position until
        /// CreateBillboardVerticesFromList rebuilds it.
        /// </summary>
        public void updatePosition(int index, Vector3 position)
        {
            VertexPositions[index] = position;
        }

        public Vector3 getPosition(int index)
        {
            return VertexPositions[index];
        }

        public void DrawBillboards()
        {            
            DEVICE.DepthStencilState = newDepthStencilState;
            DEVICE.BlendState = newBlendState;

            DrawRedChannelBB();         

            // Zustand wieder normal setzen sodas andere Funktionen darauf zugreifen können (MonsterDrawen modell).
            DEVICE.BlendState = oldBlendState;
            DEVICE.DepthStencilState = oldDepthStencilState;
          
        }

        private void DrawRedChannelBB()
        {
            if (VertexPositions.Count > 0)
            {
                #region SetParameter
                bbEffect.CurrentTechnique = bbEffect.Techniques["CylBillboard"];

                bbEffect.Parameters["xWorld"].SetValue(Matrix.Identity);
                bbEffect.Parameters["xView"].SetValue(VIEW);
                bbEffect.Parameters["xProjection"].SetValue(PROJECTION);
                bbEffect.Parameters["xCamPos"].SetValue(BBCamPos);
                bbEffect.Parameters["xAllowedRotDir"].SetValue(new Vector3(0, 1, 0));
                bbEffect.Parameters["xBillboardTexture"].SetValue(BBTexR);

                bbEffect.Parameters["LightColor"].SetValue(new Vector4(Graphics_Settings.LightColor, 1));

                // Fog
                setFogParameters();               

                #endregion

                bbEffect.CurrentTechnique.Passes[0].Apply();

                DEVICE.SetVertexBuffer(VertexBufferR);

                // Every three vertices make one triangle: 4 billboards give 24 vertices and 8
                // triangles.
                int count = VertexPositions.Count * 6;
                int primitiveCOunt = count / 3;
                DEVICE.DrawPrimitives(PrimitiveType.TriangleList, 0, primitiveCOunt);
            }
        }


        /// <summary>
        /// Copies the current fog values from Graphics_Settings on every draw, so a fog change
        /// shows on the next frame without rebuilding anything.
        /// </summary>
        public void setFogParameters()
        {
            bbEffect.Parameters["fogEnable"].SetValue(Graphics_Settings.Fog);
            bbEffect.Parameters["FogColor"].SetValue(Graphics_Settings.FogColor);
            bbEffect.Parameters["FogStart"].SetValue(Graphics_Settings.FogStart);
            bbEffect.Parameters["FogEnd"].SetValue(Graphics_Settings.FogEnd);
            bbEffect.Parameters["FogDensity"].SetValue(Graphics_Settings.FogDensity);
        }
    }
}
