/*
 * Builds a coloured, textured rectangle centred on a point and facing a given normal, keeps it in
 * GPU vertex and index buffers, and draws it as two triangles. The constructor computes the four
 * corners and creates both buffers on the shared static device. update recomputes the corners and
 * rewrites the existing vertex buffer, so it relies on the constructor having run first. Draw
 * binds both buffers to that device and issues a single indexed draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Color = Microsoft.Xna.Framework.Color;
using System.Dynamic;

namespace JaltaTro
{
    public class VertexQuad
    {
        /// <summary>
        /// Holds the six indices of the quad's two triangles; the name does not affect how it is
        /// used.
        /// </summary>
        private IndexBuffer terrainIndexBuffer;
        private VertexPositionColorTexture[] Vertices;
        private int[] Indexes;
        private VertexBuffer VertexBufferR;

        public Vector3 Origin;
        public Color vColor;
        public float Size;

        /// <summary>
        /// The device is static, so every quad uses whichever device StaticInit or the most
        /// recently constructed quad was given.
        /// </summary>
        static GraphicsDevice DEVICE;

        /// <summary>
        /// Lets callers set the shared device without building a quad.
        /// </summary>
        public static void StaticInit(GraphicsDevice device)
        {
            DEVICE = device;
        }

        public VertexQuad(Vector3 Pos, Color col, Vector3 normal, Vector3 up, float width, float height, GraphicsDevice device)
        {
            DEVICE = device;


            Origin = Pos;
            Size = width;
            vColor = col;

            // The side vector is used as computed here, so the finished width equals the width
            // argument only when normal and up are perpendicular unit vectors.
            Vector3 side = Vector3.Cross(normal, up);

            Microsoft.Xna.Framework.Vector3 v1, v2, v3, v4;

            // halfUp is the midpoint of the top edge. v1 and v2 lie half a width to either side of
            // it, and v3 and v4 lie one full height below them.
            Microsoft.Xna.Framework.Vector3 halfUp = up * height / 2f + Pos;

            v1 = halfUp + side * width / 2f;
            v2 = halfUp - side * width / 2f;

            v3 = v1 - up * height;
            v4 = v2 - up * height;

            Vector2 textureUpperLeft = new Vector2(0f, 0f);
            Vector2 textureUpperRight = new Vector2(1f, 0f);
            Vector2 textureLowerLeft = new Vector2(0f, 1f);
            Vector2 textureLowerRight = new Vector2(1f, 1f);



            Vertices = new VertexPositionColorTexture[4];
            for (int i = 0; i < Vertices.Length; i++)
            {
                Vertices[i].Color = col;
            }


            // Vertex order is lower-left, upper-left, lower-right, upper-right. Texture V runs
            // from 0 at the top to 1 at the bottom.
            Vertices[0].Position = v3;
            Vertices[0].TextureCoordinate = textureLowerLeft;

            Vertices[1].Position = v1;
            Vertices[1].TextureCoordinate = textureUpperLeft;

            Vertices[2].Position = v4;
            Vertices[2].TextureCoordinate = textureLowerRight;

            Vertices[3].Position = v2;
            Vertices[3].TextureCoordinate = textureUpperRight;


            // The buffers are created once here and reused by update and Draw.
            CreateVertexBuffer();
        }


        private void CreateVertexBuffer()
        {
            // The triangles are 0-1-2 (lower-left, upper-left, lower-right) and 2-1-3
            // (lower-right, upper-left, upper-right), which together cover the rectangle.
            Indexes = new int[6];
            Indexes[0] = 0;
            Indexes[1] = 1;
            Indexes[2] = 2;
            Indexes[3] = 2;
            Indexes[4] = 1;
            Indexes[5] = 3;

            //terrainIndexBuffer
            terrainIndexBuffer = new IndexBuffer(DEVICE, typeof(int), Indexes.Length, BufferUsage.WriteOnly);
            terrainIndexBuffer.SetData(Indexes);

            //VertexBufferR
            VertexBufferR = new VertexBuffer(DEVICE, VertexPositionColorTexture.VertexDeclaration, Vertices.Length, BufferUsage.WriteOnly);
            VertexBufferR.SetData(Vertices);

        }

        public void update(Vector3 Pos, Color col, Vector3 normal, Vector3 up, float width, float height)
        {
            Vertices = new VertexPositionColorTexture[4];

            Origin = Pos;
            Size = width;
            vColor = col;

            Vector3 side = Vector3.Cross(normal, up);
            // Here side is normalised, so side * width / 2 is exactly half the width argument. For
            // example, width 4 puts v1 and v2 two units either side of the top-edge midpoint.
            side.Normalize();

            Microsoft.Xna.Framework.Vector3 v1, v2, v3, v4;

            Microsoft.Xna.Framework.Vector3 halfUp = up * height / 2f + Pos;

            v1 = halfUp + side * width / 2f;
            v2 = halfUp - side * width / 2f;

            v3 = v1 - up * height;
            v4 = v2 - up * height;


            for (int i = 0; i < Vertices.Length; i++)
            {
                Vertices[i].Color = col;
            }

            Vector2 textureUpperLeft = new Vector2(0f, 0f);
            Vector2 textureUpperRight = new Vector2(1f, 0f);
            Vector2 textureLowerLeft = new Vector2(0f, 1f);
            Vector2 textureLowerRight = new Vector2(1f, 1f);


   
            Vertices[0].Position = v3;
            Vertices[0].TextureCoordinate = textureLowerLeft;

            Vertices[1].Position = v1;
            Vertices[1].TextureCoordinate = textureUpperLeft;

            Vertices[2].Position = v4;
            Vertices[2].TextureCoordinate = textureLowerRight;

            Vertices[3].Position = v2;
            Vertices[3].TextureCoordinate = textureUpperRight;


            //VertexBufferR
            VertexBufferR.SetData(Vertices);

        }

        public void Draw()
        {

            DEVICE.SetVertexBuffer(VertexBufferR);

            int vx = Indexes.Length;

            
            DEVICE.Indices = terrainIndexBuffer;
            // Draws 2 triangles starting at index 0, using the index buffer set on the line above.
            DEVICE.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vx, 0, 2);
        }

        /// <summary>
        /// This evaluates to 8 × 4 = 32 bytes.
        /// </summary>
        public static int SIZEINBYTES = 8 * sizeof(float);
    }
}
