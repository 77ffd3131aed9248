/*
 * Holds the level's single terrain as static state: a square height grid from the content
 * pipeline, four diffuse textures and a per-grid-point visibility map. StaticInit loads all of it
 * and must run before any other member. Each frame, Update stores the view and fades visibility on
 * the CPU, and SetVisibility raises values around a point. updateVisibility then copies the array
 * into a fresh texture, which Draw binds with the layer textures for the MultiTextured technique.
 * isVisible and getHeight turn world X/Z into grid indices by multiplying with terr.XValue and
 * terr.ZValue, and read the same arrays at x*WIDTH + z.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Graph = Microsoft.Xna.Framework.Graphics;
using System.IO;
using TerrainPipline;

namespace JaltaTro
{
    public static class Terrain
    {
        private static IndexBuffer terrainIndexBuffer;
        private static VertexBuffer terrainVertexBufferText;

        private static int WIDTH;
        private static int HEIGHT;

        private static Effect effect;

        private static GraphicsDevice device;

        //Texturen
        private static Texture2D diffTex1;
        private static Texture2D diffTex2;
        private static Texture2D diffTex3;
        private static Texture2D diffTex4;
        private static Texture2D visibilityTexture;
        
        /// <summary>
        /// One float per grid point, read and written at x*WIDTH + z; 0.30 is the resting value,
        /// isVisible counts only values above 0.3 as visible, and SetVisibility caps raises at 1.5.
        /// </summary>
        private static float[] visibilityData;

        private static string TerrainPath;

        //Kameravariablen
        private static Matrix Projection;
        private static Matrix View;

        private static terrainOutput terr;

        //Alte/Neue Render Zustände
        private static BlendState newBlendState;
        /// <summary>
        /// Draw sets the blend and depth states but never restores them; only the rasterizer state
        /// is switched back.
        /// </summary>
        private static DepthStencilState newDepthStencilState;
        private static RasterizerState newState;
        private static RasterizerState oldState;


        /// <summary>
        /// Initialisiert den Terrain Manager in abhänghigkeit der Übergebenen Werte
        /// </summary>
        /// <param name="content">ContentManager von XNA</param>
        /// <param name="dev">GraphicsDevice von XNA</param>
        /// <param name="projection">Projektions Matrix der Kamera</param>
        /// <param name="TerrainName">Name der Terrain Datein, ohne Endung</param>
        public static void StaticInit(ContentManager content, GraphicsDevice dev, Matrix projection, string TerrainName)
        {
            TerrainPath = Path.Combine(@".\Terrain", TerrainName);
            terr = content.Load<terrainOutput>(TerrainPath);


            // The grid is treated as square: HEIGHT is copied from WIDTH.
            WIDTH = HEIGHT = terr.WIDTH;
            device = dev;
            View = Matrix.Identity;
            Projection = projection;

            //Shader setzen
            effect = content.Load<Graph.Effect>(@".\Effects\effect");

            string textpath;
            // The red, green and blue layer textures are looked up as .xnb files and the alpha
            // layer as .dds; each missing file falls back to Asset_Handler.glowMap, so Draw always
            // has four textures to bind.
            string texturepath = @"./Content/Terrain/Textures";

            textpath = Path.Combine(texturepath, terr.Texture_Red);
            textpath += ".xnb";

            if (File.Exists(textpath))
            {
                diffTex1 = Asset_Handler.getTextureFromFilePath(textpath);
            }
            else
            {
                diffTex1 = Asset_Handler.glowMap;
            }

            textpath = Path.Combine(texturepath, terr.Texture_Green);
            textpath += ".xnb";

            if (File.Exists(textpath))
            {
                diffTex2 = Asset_Handler.getTextureFromFilePath(textpath);
            }
            else
            {
                diffTex2 = Asset_Handler.glowMap;
            }

            textpath = Path.Combine(texturepath, terr.Texture_Blue);
            textpath += ".xnb";

            if (File.Exists(textpath))
            {
                diffTex3 = Asset_Handler.getTextureFromFilePath(textpath);
            }
            else
            {
                diffTex3 = Asset_Handler.glowMap;
            }

            textpath = Path.Combine(texturepath, terr.Texture_Alpha);
            textpath += ".dds";

            if (File.Exists(textpath))
            {
                diffTex4 = Asset_Handler.getTextureFromFilePath(textpath);
            }
            else
            {
                diffTex4 = Asset_Handler.glowMap;
            }

            // Every point starts at 0.30, the visibility threshold itself, so the whole map begins
            // hidden until SetVisibility raises it.
            visibilityData = new float[WIDTH*HEIGHT];

            for (int i = 0; i < visibilityData.Length; i++)
            {
                visibilityData[i] = 0.30f;
            }

            // SurfaceFormat.Single holds one 32-bit float per texel, matching the float array one
            // to one.
            visibilityTexture = new Texture2D(device, WIDTH, HEIGHT, false, SurfaceFormat.Single);
            visibilityTexture.SetData(visibilityData);

            // Two triangles per grid cell with three 32-bit indices each: a 257-wide grid needs
            // 256*256*6 = 393216 indices, and terr.terrainIndices has to fit that size for
            // SetData.
            terrainIndexBuffer = new IndexBuffer(device, typeof(Int32), (WIDTH - 1) * (HEIGHT - 1) * 6, BufferUsage.WriteOnly);
            terrainIndexBuffer.SetData(terr.terrainIndices);

            terrainVertexBufferText = new VertexBuffer(device, VertexMultitextured.VertexDeclaration, WIDTH * HEIGHT, BufferUsage.WriteOnly);
            terrainVertexBufferText.SetData(terr.vertices);

            // The terrain is drawn culling clockwise faces; when Draw finishes, it switches to
            // culling counter-clockwise faces, which is XNA's default.
            newState = new RasterizerState();
            newState.CullMode = CullMode.CullClockwiseFace;

            oldState = new RasterizerState();
            oldState.CullMode = CullMode.CullCounterClockwiseFace;

            newBlendState = new BlendState();
            newBlendState = BlendState.Opaque;

            newDepthStencilState = new DepthStencilState();
            newDepthStencilState = DepthStencilState.Default;

        }



        /// <summary>
        /// Update des Terrain Objektes
        /// </summary>
        /// <param name="view">Aktuell Kamera View Matrix</param>
        public static void Update(Matrix view)
        {           
            // Only the CPU array fades here; Draw shows the change after updateVisibility uploads
            // it.
            View = view;

            // Sichtbar gemachte Punkte wieder abklingen lassen
            for (int i = 0; i < visibilityData.Length; i++)
            {
                // Higher values fade more slowly: a point at 1.5 takes 150 calls at 0.005 to reach
                // 0.75, then about 45 more at 0.010 to return to 0.30. Values at or below 0.30 are
                // left alone, and the last step can end just under 0.30.
                if (visibilityData[i] > 0.75f)
                {
                    visibilityData[i] -= 0.005f;
                }

                else if (visibilityData[i] > 0.30f)
                {
                    visibilityData[i] -= 0.010f;
                }
            }
        }

        public static void Draw()
        {
            //Set render states for opaque object drawing
            device.RasterizerState = newState;

            device.BlendState = newBlendState;

            device.DepthStencilState = newDepthStencilState;            

            effect.CurrentTechnique = effect.Techniques["MultiTextured"];

            Matrix World = Matrix.Identity;

            // Parameter des Terrain-Shaders setzen
            // Kamera
            effect.Parameters["xView"].SetValue(View);
            effect.Parameters["xProjection"].SetValue(Projection);
            effect.Parameters["xWorld"].SetValue(World);

            // Texturen
            effect.Parameters["xTexture"].SetValue(visibilityTexture);

            effect.Parameters["xTexture0"].SetValue(diffTex1);
            effect.Parameters["xTexture1"].SetValue(diffTex2);
            effect.Parameters["xTexture2"].SetValue(diffTex3);
            effect.Parameters["xTexture3"].SetValue(diffTex4);

            // Licht
            effect.Parameters["xEnableLighting"].SetValue(true);
            effect.Parameters["xLightDirection"].SetValue(Graphics_Settings.LightDir);
            effect.Parameters["xLightColor"].SetValue(new Vector4(Graphics_Settings.LightColor, 1.0f));
            effect.Parameters["xAmbient"].SetValue(0.05f);                  
            
            effect.CurrentTechnique.Passes[0].Apply();

            device.SetVertexBuffer(terrainVertexBufferText);            
            device.Indices = terrainIndexBuffer;

            // Draws all WIDTH*HEIGHT vertices as (WIDTH-1)*(HEIGHT-1)*2 triangles, two per cell,
            // matching the index count set up in StaticInit.
            device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, WIDTH * HEIGHT, 0, (WIDTH - 1) * (HEIGHT - 1) * 2);

            device.RasterizerState = oldState;           
        }

        /// <summary>
        /// Setzt die Sichtbarkeit für bestimmte Punkte auf der Map.
        /// </summary>
        /// <param name="Position">Zentralpunkt der Berechnung</param>
        /// <param name="visibility">Wert zwischen 0.0 und 1. Bestimmt die Sichtbarkeit.</param>
        /// <param name="BrushSize">Radius der sichtbar gemachten Terraindaten</param>
        public static void SetVisibility(Vector3 Position, float visibility, int BrushSize)
        {           
            // World X/Z multiplied by terr.XValue/ZValue gives grid indices. BrushSize / 2 is
            // integer division, so a BrushSize of 5 reaches 2 world units each way before scaling,
            // and the loops exclude the right and lower edges.
            int left = (int)((Position.X - BrushSize / 2) * terr.XValue);
            int upper = (int)((Position.Z - BrushSize / 2) * terr.ZValue);
            int right = (int)((Position.X + BrushSize / 2) * terr.XValue);
            int lower = (int)((Position.Z + BrushSize / 2) * terr.ZValue);
            Vector2 center = new Vector2((left + right) / 2, (upper + lower) / 2);     
            for (int x = left; x < right; x++)
            {
                for (int y = upper; y < lower; y++)
                {
                    // The checks use > 0, so grid row and column 0 are never written.
                    if (x > 0 && x < WIDTH && y > 0 && y < HEIGHT)
                    {
                        Vector2 position = new Vector2(x, y);

                        float distToCenter = Vector2.Distance(position, center);

                        // Strength falls with the square of the distance to the box centre. With
                        // BrushSize 10 and visibility 1, distance 1 gives 10 * 0.05 = 0.5, which
                        // is visible, while distance 2 gives 2.5 * 0.05 = 0.125, below the 0.30
                        // rest value, so nothing changes. At the centre the distance is 0, f
                        // becomes infinite, and the cap yields 1.5.
                        float f = BrushSize / (distToCenter * distToCenter);

                        float newValue = visibility * f * 0.05f; // ausdünnungsfaktor 

                        // Values only rise here, so overlapping brushes keep the strongest result;
                        // lowering them is left to Update.
                        if (newValue > visibilityData[x * WIDTH + y])
                        {
                            if (newValue > 1.5f)
                            {
                                 newValue = 1.5f;
                            }
                            visibilityData[x * WIDTH + y] = newValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Überschreibt die Texture für das Visibility Modul
        /// </summary>
        public static void updateVisibility()
        {
            // Disposes the previous texture and builds a new one of the same size, so each call
            // allocates a new GPU texture; it must follow SetVisibility or Update for Draw to show
            // their changes.
            if (visibilityTexture != null)
            {
                visibilityTexture.Dispose();
            }
            visibilityTexture = new Texture2D(device, WIDTH, HEIGHT, false, SurfaceFormat.Single);
            visibilityTexture.SetData(visibilityData);
        }

        /// <summary>
        /// Gibt die Breite oder höhe des Terrains in einem float zurück
        /// </summary>
        /// <returns>Breite/Höhe als float</returns>
        public static float getWidhtHeight()
        {
            // Returns the number of grid points along one side, not a world-space size.
            return WIDTH;
        }

        /// <summary>
        /// Gibt den durchschnittlichen Datenpunkt, in Unity Units auf der X Achse zurück.
        /// </summary>
        /// <returns>X-Distanz zwischen zwei Datengittern</returns>
        public static float getAverageVerticesX()
        {
            // SetVisibility, isVisible and getHeight use this as the multiplier from world X to
            // grid index.
            return terr.XValue;
        }

        /// <summary>
        /// Gibt den durchschnittlichen Datenpunkt, in Unity Units auf der Z Achse zurück.
        /// </summary>
        /// <returns>Z-Distanz zwsichen zwei Datengittern</returns>
        public static float getAverageVerticesZ()
        {
            return terr.ZValue;
        }

        /// <summary>
        /// Gibt Zurück ob der Punkt Sichtbar ist, oder nicht.
        /// </summary>
        /// <param name="position">3D-Position</param>
        /// <returns>True: Punkt Sichtbar, False: Nicht Sichtbar</returns>
        public static bool isVisible(Vector3 position)
        {
            // The casts truncate toward zero, so an X of -0.4 with a factor of 1 still maps to
            // index 0 and counts as inside the grid.
            int xPosition = (int)(position.X * terr.XValue);
            int yPosition = (int)(position.Z * terr.ZValue);

            if (xPosition < WIDTH && xPosition >= 0 && yPosition < HEIGHT && yPosition >= 0)
            {
                float result = visibilityData[xPosition * WIDTH + yPosition];
                // The comparison is strictly above 0.3, so a point resting at 0.30 counts as
                // hidden.
                if (result > 0.3f)
                {
                    return true;                    
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Gibt die Höhe eines von aussen eingegebenen Punktes auf der Map wieder.
        /// </summary>
        /// <param name="Position">Positionspunkt an dem die Höhe der Map überprüft wird</param>
        /// <returns>Höhenwert des Punktes, wenn dieser außerhalb der Map liegt ist er 0</returns>
        public static float getHeight(Vector3 Position)
        {
            // Returns the height of the grid vertex at the truncated index without blending
            // neighbours, so the result steps from one grid point to the next.
            int xIndex = (int)(Position.X * terr.XValue);
            int yIndex = (int)(Position.Z * terr.ZValue);

            if (xIndex < WIDTH && xIndex >= 0 && yIndex < HEIGHT && yIndex >= 0)
            {
                return terr.vertices[xIndex * WIDTH + yIndex].Position.Y;
            }

            else
            {
                return 0;
            }            
        }

        /// <summary>
        /// Returns the folder-plus-name path, without an extension, that StaticInit used to load
        /// the terrain content.
        /// </summary>
        public static string getTerrainPath()
        {
            return TerrainPath;
        }
    }
}
