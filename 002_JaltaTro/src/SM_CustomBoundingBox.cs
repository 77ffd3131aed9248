/*
 * Builds one world-space bounding box that encloses several per-mesh boxes, and draws boxes as
 * coloured wireframes. The constructor stores the per-mesh boxes and may create a line-drawing
 * effect. Update then places each box's corners with its parent bone's absolute transform and the
 * world matrix, and folds them into globalBB. draw and DrawCube render either the per-mesh boxes
 * or the global box through DrawLine. The effect, the corner scratch array and the min/max values
 * are static, so every instance shares them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaltaTro
{
    public class SM_CustomBoundingBox
    {
        public BoundingBox globalBB;

        private BoundingBox[] boundBox;
        private Vector3[] TransformedModelcorners;
        private Vector3[][] transformedMeshCorners;
        /// <summary>
        /// Static, so the most recent constructor call that was given a device replaces the effect
        /// used by every instance.
        /// </summary>
        private static BasicEffect effect;
        private static Vector3[] corners;
        private static float MinX, MinY, MinZ;
        private static float MaxX, MaxY, MaxZ;
        private static Vector3 max, min;

        public SM_CustomBoundingBox() { }

        public SM_CustomBoundingBox(GraphicsDevice dev, BoundingBox[] meshBoxes)
        {
            boundBox = meshBoxes;
            // Holds one transformed corner array per mesh; Update fills these entries.
            transformedMeshCorners = new Vector3[boundBox.Length][];
            max = Vector3.Zero;
            min = Vector3.Zero;
            // With a null device the effect is cleared for all instances, and draw then renders
            // nothing.
            if (dev != null)
            { effect = new BasicEffect(dev); }
            else { effect = null; }
        }
        #region Functions
        /// <summary>
        /// MeshParentboneIndex[mesh] chooses which bone matrix positions mesh box number mesh, so
        /// both it and absoluteBoneTransforms must be valid for every index of boundBox.
        /// </summary>
        public void Update(Matrix[] absoluteBoneTransforms, int[] MeshParentboneIndex, Matrix world)
        {
            for (int mesh = 0; mesh < boundBox.Length; mesh++)
            {
                transformedMeshCorners[mesh] = boundBox[mesh].GetCorners();
                corners = boundBox[mesh].GetCorners();
                for (int corner = 0; corner < transformedMeshCorners[mesh].Length; corner++)
                {
                    // Bone transform first, world second: the corner moves from mesh space to
                    // model space, then to world space.
                    transformedMeshCorners[mesh][corner] = Vector3.Transform(corners[corner], absoluteBoneTransforms[MeshParentboneIndex[mesh]]);
                    transformedMeshCorners[mesh][corner] = Vector3.Transform(transformedMeshCorners[mesh][corner], world);
                }
            }

            // Starting min at float.MaxValue and max at float.MinValue lets the first corner set
            // both values. With no meshes nothing replaces them, and the resulting box has min
            // greater than max.
            float minValue = float.MaxValue;
            MinZ = minValue;
            MinY = minValue;
            MinX = minValue;
            float maxValue = float.MinValue;
            MaxZ = maxValue;
            MaxY = maxValue;
            MaxX = maxValue;

            for (int i = 0; i < boundBox.Length; i++)
            {
                for (int i2 = 0; i2 < transformedMeshCorners[i].Length; i2++)
                {
                    // For example, corners at X = -1 and X = 3 give MinX = -1 and MaxX = 3, so the
                    // box spans every mesh along X.
                    if (MinX > transformedMeshCorners[i][i2].X) { MinX = transformedMeshCorners[i][i2].X; }
                    if (MinY > transformedMeshCorners[i][i2].Y) { MinY = transformedMeshCorners[i][i2].Y; }
                    if (MinZ > transformedMeshCorners[i][i2].Z) { MinZ = transformedMeshCorners[i][i2].Z; }
                    if (MaxX < transformedMeshCorners[i][i2].X) { MaxX = transformedMeshCorners[i][i2].X; }
                    if (MaxY < transformedMeshCorners[i][i2].Y) { MaxY = transformedMeshCorners[i][i2].Y; }
                    if (MaxZ < transformedMeshCorners[i][i2].Z) { MaxZ = transformedMeshCorners[i][i2].Z; }
                }
            }

            max.X = MaxX;
            max.Y = MaxY;
            max.Z = MaxZ;
            min.X = MinX;
            min.Y = MinY;
            min.Z = MinZ;
            globalBB = new BoundingBox(min, max);
            TransformedModelcorners = globalBB.GetCorners();
        }

        //Returns the corners of the bounding box of a given mesh 
        //******************************************************************
        public Vector3[] getMeshBoxCorners(int meshNumber)
        {
            return boundBox[meshNumber].GetCorners();
        }
        //******************************************************************

        public void draw(GraphicsDevice dev, Matrix view, Matrix projection, Boolean flag)
        {
            // The effect is only created when a device is supplied, so this check is what allows
            // drawing to be skipped.
            if (effect != null)
            {
                // True draws each stored mesh box. False draws the single enclosing box from the
                // last Update.
                if (flag)
                {
                    for (int j = 0; j < boundBox.Length; j++)
                    { DrawCube(dev, view, projection, boundBox[j].GetCorners()); }
                }
                else { DrawCube(dev, view, projection, globalBB.GetCorners()); }
            }
        }

        /// <summary>
        /// toCopy must have run Update first, because its TransformedModelcorners array is read
        /// here. The mesh boxes and transformed mesh corners are shared by reference, while the
        /// model corners get a new array.
        /// </summary>
        public void copyObject(SM_CustomBoundingBox toCopy)
        {
            globalBB = toCopy.globalBB;
            boundBox = toCopy.boundBox;
            TransformedModelcorners = new Vector3[toCopy.TransformedModelcorners.Length];
            for (int i = 0; i < toCopy.TransformedModelcorners.Length; i++)
            {
                TransformedModelcorners[i] = toCopy.TransformedModelcorners[i];
            }
            transformedMeshCorners = toCopy.transformedMeshCorners;
        }
        #endregion

        #region Drawing Functions
        /// <summary>
        /// Needs eight corners in BoundingBox.GetCorners order: 0–3 form one face, 4–7 the opposite
        /// face, and each i joins i+4.
        /// </summary>
        public void DrawCube(GraphicsDevice dev, Matrix view, Matrix projection, Vector3[] corners)
        {
            DrawLine(dev, corners[0], corners[1], Color.Red, view, projection);//Front
            DrawLine(dev, corners[0], corners[3], Color.Red, view, projection);
            DrawLine(dev, corners[2], corners[1], Color.Red, view, projection);
            DrawLine(dev, corners[2], corners[3], Color.Red, view, projection);

            DrawLine(dev, corners[4], corners[5], Color.Blue, view, projection);//Back
            DrawLine(dev, corners[4], corners[7], Color.Blue, view, projection);
            DrawLine(dev, corners[6], corners[5], Color.Blue, view, projection);
            DrawLine(dev, corners[6], corners[7], Color.Blue, view, projection);

            DrawLine(dev, corners[4], corners[0], Color.Green, view, projection);//Sides
            DrawLine(dev, corners[5], corners[1], Color.Green, view, projection);
            DrawLine(dev, corners[3], corners[7], Color.Green, view, projection);
            DrawLine(dev, corners[2], corners[6], Color.Green, view, projection);
        }

        /// <summary>
        /// Sets the shared effect's state and applies its first pass before each line, so each edge
        /// is one draw call. effect must be non-null, and DrawCube does not check this.
        /// </summary>
        public void DrawLine(GraphicsDevice dev, Vector3 point1, Vector3 point2, Color color, Matrix view, Matrix projection)
        {
            VertexPositionColor[] points = { new VertexPositionColor(point1, color), new VertexPositionColor(point2, color) };

            effect.VertexColorEnabled = true;
            effect.View = view;
            effect.Projection = projection;
            effect.CurrentTechnique.Passes[0].Apply();
            dev.DrawUserPrimitives(PrimitiveType.LineList, points, 0, 1);
        }
        #endregion
    }
}
