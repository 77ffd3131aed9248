/*
 * Turns imported terrain data into a render-ready terrainOutput. It reorients positions and copies
 * UVs and weights, then computes a second UV set normalized over the terrain's X/Z extent. It
 * builds two triangles per grid cell, accumulates face normals per vertex, and derives tangents
 * from row neighbours. The order matters: bounds come from the vertex loop, normals need the
 * indices, and tangents need the final positions. Vertices are treated as a square WIDTH by WIDTH
 * grid stored row by row.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace TerrainPipline
{
    [ContentProcessor(DisplayName = "TerrainPipline.TerrainProcessor")]
    public class TerrainProcessor : ContentProcessor<TerrainVertex, terrainOutput>
    {
        private int WIDTH;
        private int HEIGHT;

        public override terrainOutput Process(TerrainVertex input, ContentProcessorContext context)
        {
            terrainOutput Output = new terrainOutput();
            Output.WIDTH = input.subDivisions;
            
            // HEIGHT always equals WIDTH, and the index layout below relies on this.
            this.WIDTH = this.HEIGHT = input.subDivisions;

            //Copy over ID information and textures
            Output.ID = input.TerrainID;
            Output.Texture_Red = input.Tex_R;
            Output.Texture_Green = input.Tex_G;
            Output.Texture_Blue = input.Tex_B;
            Output.Texture_Alpha = input.Tex_A;
            
            //Create terrain vertices
            Output.vertices = new VertexMultitextured[WIDTH * HEIGHT];
            float minX, minZ;
            // Starting from the extreme values lets the first vertex set both the minimum and the
            // maximum.
            minX = minZ = float.MaxValue;
            float maxX, maxZ;
            maxX = maxZ = float.MinValue;

            // Creat Vertices
            for (int i = 0; i < Output.vertices.Length; i++)
            {
                // Axes are remapped from (x, y, z) to (-z, y, x), so (1, 5, 2) becomes (-2, 5, 1).
                Output.vertices[i].Position.X = -input.Position[i].Z;
                Output.vertices[i].Position.Y = input.Position[i].Y;
                Output.vertices[i].Position.Z = input.Position[i].X;

                // Do mins and maxs
                if (minX > Output.vertices[i].Position.X)
                {
                    minX = Output.vertices[i].Position.X;
                }
                if (minZ > Output.vertices[i].Position.Z)
                {
                    minZ = Output.vertices[i].Position.Z;
                }
                if (maxX < Output.vertices[i].Position.X)
                {
                    maxX = Output.vertices[i].Position.X;
                }
                if (maxZ < Output.vertices[i].Position.Z)
                {
                    maxZ = Output.vertices[i].Position.Z;
                }
                Output.vertices[i].TextureCoordinate = input.UVs[i];
                Output.vertices[i].TexWeights = input.Color[i];
            }
            // Calculate secondary texture coordinates
            for (int i = 0; i < Output.vertices.Length; i++)
            {
                // The second texture coordinate is normalized over the range, so a grid from
                // 0 to 100 maps to 0..1.
                Output.vertices[i].vTextureCoordinate.Y = (Output.vertices[i].Position.X - minX) / (maxX - minX);
                // The U of this second coordinate comes from Z and the V from X; with Z from 0 to
                // 100, a vertex at z = 25 gets 0.25.
                Output.vertices[i].vTextureCoordinate.X = (Output.vertices[i].Position.Z - minZ) / (maxZ - minZ);
            }

            // This gives grid vertices per world unit, so 65 vertices over 128 units gives about
            // 0.508.
            Output.XValue = WIDTH / (maxX - minX);
            Output.ZValue = WIDTH / (maxZ - minZ);

            // Create indices
            Output.terrainIndices = new int[(WIDTH - 1) * (HEIGHT - 1) * 6];
            // Each of the (WIDTH-1)² cells gets six indices, so WIDTH = 4 needs 54 entries.
            for (int i = 0; i < WIDTH - 1; i++)
            {
                for (int j = 0; j < HEIGHT - 1; j++)
                {
                    // The cell corners are a = i*W+j, b = a+1, c = (i+1)*W+j and d = c+1, and the
                    // triangles are (d, c, a) and (d, a, b). With W = 4, cell (0,0) gives 5,4,0
                    // and 5,0,1.
                    Output.terrainIndices[(i * (WIDTH - 1) + j) * 6] = (i + 1) * WIDTH + (j + 1);
                    Output.terrainIndices[(i * (WIDTH - 1) + j) * 6 + 1] = (i + 1) * WIDTH + j;
                    Output.terrainIndices[(i * (WIDTH - 1) + j) * 6 + 2] = i * WIDTH + j;

                    Output.terrainIndices[(i * (WIDTH - 1) + j) * 6 + 3] = (i + 1) * WIDTH + (j + 1);
                    Output.terrainIndices[(i * (WIDTH - 1) + j) * 6 + 4] = i * WIDTH + j;
                    Output.terrainIndices[(i * (WIDTH - 1) + j) * 6 + 5] = i * WIDTH + (j + 1);
                }
            }

            // Use the indices to calculate normals
            for (int i = 0; i < Output.terrainIndices.Length; i += 3)
            {
                Vector3 V1 = Output.vertices[Output.terrainIndices[i]].Position;
                Vector3 V2 = Output.vertices[Output.terrainIndices[i + 1]].Position;
                Vector3 V3 = Output.vertices[Output.terrainIndices[i + 2]].Position;

                Vector3 Side1 = V3 - V1;
                Vector3 Side2 = V2 - V1;
                // The face normal is cross(V3-V1, V2-V1), so its direction depends on the winding
                // set above.
                Vector3 Normal = Vector3.Cross(Side1, Side2);
                Normal.Normalize();

                // Normal starts at zero in a new array, so each vertex sums the unit normals of
                // every triangle that uses it.
                Output.vertices[Output.terrainIndices[i]].Normal += Normal;
                Output.vertices[Output.terrainIndices[i + 1]].Normal += Normal;
                Output.vertices[Output.terrainIndices[i + 2]].Normal += Normal;
            }

            for (int i = 0; i < Output.vertices.Length; i++)
            {
                // Negating reverses the direction produced by the cross-product order, and
                // normalizing turns the sum into an average direction.
                Output.vertices[i].Normal *= -1;
                Output.vertices[i].Normal.Normalize();
            }

            //
            // Compute the X and Z tangents - used for bump mapping
            //
            for (int j = 0; j < HEIGHT; j++)
            {
                for (int i = 0; i < WIDTH; i++)
                {
                    int index = i + j * WIDTH;
                    Vector3 Position = Output.vertices[index].Position;

                    // The tangent points to the next vertex in the row. The last column uses the
                    // previous vertex, reversed, so it still points toward increasing i.
                    if (i < (WIDTH - 1))
                    {
                        Vector3 NeighbourPosition = Output.vertices[index + 1].Position;
                        Output.vertices[index].Tangent = NeighbourPosition - Position;
                    }
                    else
                    {
                        Vector3 NeighbourPosition = Output.vertices[index - 1].Position;
                        Output.vertices[index].Tangent = Position - NeighbourPosition;
                    }
                    Output.vertices[index].Tangent.Normalize();
                }
            }

            return Output;
        }
    }
}
