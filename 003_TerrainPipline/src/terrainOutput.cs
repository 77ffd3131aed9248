/*
 * The processed terrain, ready for writing: the terrain ID, four texture names, the vertex and
 * index arrays, the grid size and the world-scale factors.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace TerrainPipline
{
    public struct terrainOutput
    {
        public int ID;
        
        public string Texture_Red;
        public string Texture_Green;
        public string Texture_Blue;
        public string Texture_Alpha;
       
        public VertexMultitextured[] vertices;
        public int[] terrainIndices;
        /// <summary>
        /// WIDTH is the number of vertices per side of the square grid.
        /// </summary>
        public int WIDTH;
        /// <summary>
        /// XValue and ZValue are WIDTH divided by the terrain's world extent along each axis.
        /// </summary>
        public float XValue;
        public float ZValue;
    }
}
