/*
 * Keeps an axis-aligned box for each mesh of a model, plus one box that encloses them all, and
 * draws either kind as red, blue and green wireframe lines. The constructor stores each mesh's
 * untransformed box and its eight corners. Update moves one mesh's corners by a matrix and then
 * rebuilds globalBB from the current corners of every mesh. Drawing builds a throwaway BasicEffect
 * for each box and sends every edge as its own two-vertex line list.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

#endregion
namespace JaltaTro
{
    public class CustomBoundingBox
    {
        /// <summary>
        /// Box enclosing the corners of every mesh. Each Update rebuilds it; until the first Update
        /// it stays a default box with zero extents.
        /// </summary>
        public BoundingBox globalBB;
        /// <summary>
        /// Untransformed box of each mesh, indexed like transformedMeshCorners. Update always
        /// transforms from these, so successive transforms never pile up.
        /// </summary>
        BoundingBox[] boundBox;
        /// <summary>
        /// Eight corners per mesh, as last placed by Update. Until a mesh is updated, this holds
        /// that mesh's untransformed corners from the constructor.
        /// </summary>
        Vector3[][] transformedMeshCorners;
        static BasicEffect effect;

        /// <summary>
        /// Leaves both arrays null, so Update and draw throw until copybject fills them.
        /// </summary>
        public CustomBoundingBox() { }

        public CustomBoundingBox(GraphicsDevice dev, BoundingBox[] meshBoxes)
        {
            boundBox = meshBoxes;
            transformedMeshCorners = new Vector3[boundBox.Length][];
            for (int i = 0; i < boundBox.Length; i++)
            {
                transformedMeshCorners[i] = boundBox[i].GetCorners();
            }
            
            effect = new BasicEffect(dev);
        }

        /// <summary>
        /// BoxNumber must be a valid index into meshBoxes. Only that mesh's corners are re-placed;
        /// the other meshes keep their last placement, yet all of them feed the new global box.
        /// </summary>
        public void Update(int BoxNumber, Matrix absoluteBoneTransforms)
        {
            transformedMeshCorners[BoxNumber] = boundBox[BoxNumber].GetCorners();
            Vector3[] corners = boundBox[BoxNumber].GetCorners();
            Matrix absoluteBoneTransform = absoluteBoneTransforms;


            // Transforming all eight corners, rather than just Min and Max, stays correct under
            // rotation. The result may be a tilted box, which draw can still show because it joins
            // corners rather than extents.
            for (int j = 0; j < transformedMeshCorners[BoxNumber].Length; j++)
            {
                transformedMeshCorners[BoxNumber][j] = Vector3.Transform(corners[j], absoluteBoneTransform);
            }

            // Seeding with the extreme float values lets the first corner seen replace them.
            float Smallest = float.MaxValue,
                SmallestX = Smallest,
                SmallestY = Smallest,
                SmallestZ = Smallest;

            float Largest = float.MinValue,
                LargestX = Largest,
                LargestY = Largest,
                LargestZ = Largest;


            // Scans every mesh, not just BoxNumber. Example: one mesh spanning X -1..1 and another
            // moved to X 2..3 give a global X range of -1..3.
            for (int k = 0; k < boundBox.Length; k++)
            {
                for (int l = 0; l < transformedMeshCorners[k].Length; l++)
                {
                    if (SmallestX > transformedMeshCorners[k][l].X)
                        SmallestX = transformedMeshCorners[k][l].X;

                    if (SmallestY > transformedMeshCorners[k][l].Y)
                        SmallestY = transformedMeshCorners[k][l].Y;

                    if (SmallestZ > transformedMeshCorners[k][l].Z)
                        SmallestZ = transformedMeshCorners[k][l].Z;


                    if (LargestX < transformedMeshCorners[k][l].X)
                        LargestX = transformedMeshCorners[k][l].X;

                    if (LargestY < transformedMeshCorners[k][l].Y)
                        LargestY = transformedMeshCorners[k][l].Y;

                    if (LargestZ < transformedMeshCorners[k][l].Z)
                        LargestZ = transformedMeshCorners[k][l].Z;
                }
            }

            Vector3 Max = new Vector3(LargestX, LargestY, LargestZ);
            Vector3 Min = new Vector3(SmallestX, SmallestY, SmallestZ);

            globalBB = new BoundingBox(Min, Max);
        }

        /// <summary>
        /// Shares the other object's arrays rather than duplicating them, so a later Update on
        /// either object changes the corners both of them draw.
        /// </summary>
        public void copybject(CustomBoundingBox toCopy)
        {
            globalBB = toCopy.globalBB;
            boundBox = toCopy.boundBox;
            transformedMeshCorners = toCopy.transformedMeshCorners;
        }

        /**
         Draws every mesh box when flag is set, otherwise the global box.
         */
        public void draw(GraphicsDevice dev, Matrix view, Matrix projection, bool flag)
        {
            if (flag) {
                for (int i = 0; i < boundBox.Length; i++)
                {
                    // Per-mesh corners show each mesh where its last Update placed it.
                    DrawCube(dev, view, projection, transformedMeshCorners[i]);
                }
            } else {
                DrawCube(dev, view, projection, globalBB.GetCorners());
            }
        }

        /// <summary>
        /// Relies on the GetCorners order: corners 0-3 ring one face and 4-7 ring the opposite face
        /// in the same order. Red and blue trace those two faces, and green joins corner i to
        /// corner i+4.
        /// </summary>
        void DrawCube(GraphicsDevice dev, Matrix view, Matrix projection, Vector3[] corners)
        {
            // One fresh effect serves all twelve lines and is disposed afterwards. Its World stays
            // identity, so the corners are drawn as world positions.
            BasicEffect wireeffect = new BasicEffect(dev);
            DrawLine(dev, corners[0], corners[1], Color.Red, view, projection, wireeffect);
            DrawLine(dev, corners[0], corners[3], Color.Red, view, projection, wireeffect);
            DrawLine(dev, corners[2], corners[1], Color.Red, view, projection, wireeffect);
            DrawLine(dev, corners[2], corners[3], Color.Red, view, projection, wireeffect);

            DrawLine(dev, corners[4], corners[5], Color.Blue, view, projection, wireeffect);
            DrawLine(dev, corners[4], corners[7], Color.Blue, view, projection, wireeffect);
            DrawLine(dev, corners[6], corners[5], Color.Blue, view, projection, wireeffect);
            DrawLine(dev, corners[6], corners[7], Color.Blue, view, projection, wireeffect);

            DrawLine(dev, corners[4], corners[0], Color.Green, view, projection, wireeffect);
            DrawLine(dev, corners[5], corners[1], Color.Green, view, projection, wireeffect);
            DrawLine(dev, corners[3], corners[7], Color.Green, view, projection, wireeffect);
            DrawLine(dev, corners[2], corners[6], Color.Green, view, projection, wireeffect);
            wireeffect.Dispose();
        }

        static void DrawLine(GraphicsDevice dev, Vector3 point1, Vector3 point2, Color color, Matrix view, Matrix projection, BasicEffect effect)
        {
            VertexPositionColor[] points = new VertexPositionColor[] {
                    new VertexPositionColor(point1, color),
                    new VertexPositionColor(point2, color)};
            effect.VertexColorEnabled = true;
            effect.View = view;
            effect.Projection = projection;

            // Applying pass 0 after setting View and Projection pushes them to the device before
            // the draw.
            effect.CurrentTechnique.Passes[0].Apply();

            // One LineList primitive consumes exactly the two vertices in points.
            dev.DrawUserPrimitives(PrimitiveType.LineList, points, 0, 1);
        }
    }

    
}
