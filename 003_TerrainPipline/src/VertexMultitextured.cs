/*
 * Defines the vertex layout for multitextured terrain: position, normal, tangent, UV, four blend
 * weights and a second UV. The elements sit back to back at byte offsets 0, 12, 24, 36, 44 and 60.
 * The blend weights are declared with Color usage, and the second UV with TextureCoordinate usage
 * index 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using Microsoft.Xna.Framework.Graphics;

namespace TerrainPipline
{
    public struct VertexMultitextured
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector3 Tangent;
        public Vector2 TextureCoordinate;
        public Vector4 TexWeights;
        public Vector2 vTextureCoordinate;

        /// <summary>
        /// 3 + 3 + 3 + 2 + 4 + 2 = 17 floats, or 68 bytes, which matches the end of the last
        /// element at 60 + 8.
        /// </summary>
        public static int SizeInBytes = 17 * 4;
        public static VertexElement[] VertexElements = new VertexElement[] {
        new VertexElement(0,                         VertexElementFormat.Vector3,    VertexElementUsage.Position,   0), // Position
        new VertexElement(sizeof(float)*3,           VertexElementFormat.Vector3,    VertexElementUsage.Normal,     0), // Normal

        new VertexElement(sizeof(float)*3+sizeof(float)*3,     
                                                        VertexElementFormat.Vector3,    VertexElementUsage.Tangent,     0), // Tangent

        new VertexElement(sizeof(float)*3+sizeof(float)*3+sizeof(float)*3,                      
                                                        VertexElementFormat.Vector2,    VertexElementUsage.TextureCoordinate,   0), // TexCoord

        new VertexElement(sizeof(float)*3+sizeof(float)*3+sizeof(float)*3+ sizeof(float)*2,                      
                                                        VertexElementFormat.Vector4,    VertexElementUsage.Color,   0), // TexWeights

        new VertexElement(sizeof(float)*3+sizeof(float)*3+sizeof(float)*3+ sizeof(float)*2+sizeof(float)*4,
                                                        VertexElementFormat.Vector2,    VertexElementUsage.TextureCoordinate,   1), // vTexCoord
            };
        /// <summary>
        /// Static field initializers run in text order, so VertexElements must stay above this line
        /// or a null array would be passed.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(VertexElements);
    }
}
