/*
 * Reads a binary .trn terrain file into a TerrainVertex, which then goes by default to the
 * processor registered as TerrainProcessor. The file holds an int32 grid size, then per vertex
 * three doubles of position, two floats of UV and four floats of blend weights, then an int32
 * terrain ID. After that comes a trailing character string with four texture paths separated by
 * ';'. Each vertex's four weights are divided by their sum so they add up to one.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace TerrainPipline
{
    [ContentImporter(".trn", DisplayName = "VALMELOR Terrain Importer", DefaultProcessor = "TerrainProcessor")]
    public class TerrainImporter : ContentImporter<TerrainVertex>
    {
        private int NumSubdivisions;
        /// <summary>
        /// The struct is filled field by field and returned by value, and each call replaces its
        /// arrays.
        /// </summary>
        private TerrainVertex vertexData;
        public override TerrainVertex Import(string filename, ContentImporterContext context)
        {
            Stream inStream = new FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            BinaryReader binReader = new BinaryReader(inStream);

            NumSubdivisions = binReader.ReadInt32();

            // The grid is square, so 4 subdivisions gives 16 vertices.
            int numVertices = NumSubdivisions * NumSubdivisions;
                
            vertexData.subDivisions = NumSubdivisions;
            vertexData.Position = new Vector3[numVertices];
            vertexData.UVs = new Vector2[numVertices];
            vertexData.Color = new Vector4[numVertices];

            for (int i = 0; i < numVertices; i++)
            {
                // Positions are stored as doubles in the file and narrowed to float here.
                vertexData.Position[i].X = (float)binReader.ReadDouble();
                vertexData.Position[i].Y = (float)binReader.ReadDouble();
                vertexData.Position[i].Z = (float)binReader.ReadDouble();

                vertexData.UVs[i].X = binReader.ReadSingle();
                vertexData.UVs[i].Y = binReader.ReadSingle();

                vertexData.Color[i].X = binReader.ReadSingle();
                vertexData.Color[i].Y = binReader.ReadSingle();
                vertexData.Color[i].Z = binReader.ReadSingle();
                vertexData.Color[i].W = binReader.ReadSingle();

                float Sum = vertexData.Color[i].X;
                Sum += vertexData.Color[i].Y;
                Sum += vertexData.Color[i].Z;
                Sum += vertexData.Color[i].W;
                
                // For example, weights (2, 1, 1, 0) sum to 4 and become (0.5, 0.25, 0.25, 0).
                vertexData.Color[i].X /= Sum;
                vertexData.Color[i].Y /= Sum;
                vertexData.Color[i].Z /= Sum;
                vertexData.Color[i].W /= Sum;
            }
            vertexData.TerrainID = binReader.ReadInt32();
            string textureString = "";
            // PeekChar returns -1 at end of stream, so the loop stops there or at a NUL character.
            while (binReader.PeekChar() > 0)
            {
                textureString += binReader.ReadChar();
            }

            // split on ';'
            string[] textureNames = textureString.Replace('\\', '/').Split(new char[] { ';' });

            // Only the bare name is kept, so a path such as tex\grass.dds becomes grass; the first
            // four ';'-separated entries map to the R, G, B and A channels.
            vertexData.Tex_R = Path.GetFileNameWithoutExtension(textureNames[0]);
            vertexData.Tex_G = Path.GetFileNameWithoutExtension(textureNames[1]);
            vertexData.Tex_B = Path.GetFileNameWithoutExtension(textureNames[2]);
            vertexData.Tex_A = Path.GetFileNameWithoutExtension(textureNames[3]);
            return vertexData;
        }
    }
}
