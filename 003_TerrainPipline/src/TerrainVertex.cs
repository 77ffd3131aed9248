/*
 * Holds one imported terrain as parallel per-vertex arrays, plus the grid size, terrain ID and
 * four channel texture names.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace TerrainPipline
{
    public struct TerrainVertex
    {
        public Vector3[] Position;
        public Vector2[] UVs;
        /// <summary>
        /// These are the four blend weights, already normalized by the importer to sum to one.
        /// </summary>
        public Vector4[] Color;
        public int TerrainID;
        public string Tex_R;
        public string Tex_G;
        public string Tex_B;
        public string Tex_A;
        public int subDivisions;
    }
}
