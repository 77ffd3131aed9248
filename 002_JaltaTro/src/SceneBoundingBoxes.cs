/*
 * Loads a level's collision boxes and an optional finish box from text files, reports which box
 * the player's global bounding box touches, and draws every box as a wireframe. LoadBoundingBoxes
 * must run before Update, CollisionLevelEndBox or Draw, because it sets NumBoxes and allocates
 * Boxes and containmentFlag, which the other methods index. Update asks Player for its box and
 * tests the boxes in array order. Drawing goes from Draw to DrawCube to DrawLine, with one
 * BasicEffect per cube.
 */
using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace JaltaTro
{
    public static class SceneBoundingBoxes
    {
        public static UInt32 NumBoxes;
        public static BoundingBox[] Boxes;

        /// <summary>
        /// Holds Update's last result for each box and is reset to Disjoint on load. Update stops
        /// at the first touching box, so entries after that index keep older results.
        /// </summary>
        public static ContainmentType[] containmentFlag;

        public static BoundingBox LevelEndBox;
        /// <summary>
        /// True only when finishbox.txt was found; otherwise LevelEndBox is a default box.
        /// </summary>
        public static bool levelEndBoxExists;

        public static void LoadBoundingBoxes(String FilePath)
        {
            // FilePath is joined directly after Levels, so it needs its own leading separator:
            // "/Level1" gives ./Content/Levels/Level1/LevelBBoxes.txt.
            string path = "./Content/Levels" + FilePath + "/LevelBBoxes.txt";
            StreamReader f = new StreamReader(path);
            // The invariant culture makes decimal points parse the same under every system locale;
            // a missing or malformed line throws and stops the load.
            NumBoxes = UInt32.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
            Boxes = new BoundingBox[NumBoxes];
            containmentFlag = new ContainmentType[NumBoxes];

            // Create bounding boxes for each individual box
            for (int i = 0; i < NumBoxes; i++)
            {
                // Each record is eight lines: two skipped lines, then the first corner's x, y, z
                // and the second corner's x, y, z. BoundingBox takes these as Min and Max without
                // reordering, so the smaller coordinates must come first.
                f.ReadLine();
                f.ReadLine();
                float x, y, z;
                x = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                y = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                z = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                Vector3 c1 = new Vector3(x, y, z);
                x = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                y = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                z = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                Vector3 c2 = new Vector3(x, y, z);
                Boxes[i] = new BoundingBox(c1, c2);
                containmentFlag[i] = ContainmentType.Disjoint;
            }
            f.Close();

            // Create bounding box for level completion
            String path2 = "./Content/Levels" + FilePath + "/finishbox.txt";
            // The finish file uses the same six-value corner layout, without the two leading
            // lines.
            if (File.Exists(path2))
            {
                f = new StreamReader(path2);
                float x, y, z;
                x = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                y = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                z = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                Vector3 c1 = new Vector3(x, y, z);
                x = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                y = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                z = float.Parse(f.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                Vector3 c2 = new Vector3(x, y, z);
                LevelEndBox = new BoundingBox(c1, c2);
                levelEndBoxExists = true;
            }
            else { LevelEndBox = new BoundingBox(); levelEndBoxExists = false; } //else no bounding box present

        }

        /// <summary>
        /// Returns the index of the first box whose test against the player's box gives Intersects
        /// or Contains, or -1 if none does. For example, if the player overlaps boxes 2 and 5, it
        /// returns 2 and leaves containmentFlag[5] as it was.
        /// </summary>
        public static int Update()
        {
            for (int i = 0; i < NumBoxes; i++)
            {
                BoundingBox temp = Player.getGlobalBoundingBox();
                containmentFlag[i] = Boxes[i].Contains(temp);
                if (containmentFlag[i] != ContainmentType.Disjoint)
                {
                    return (i);
                }
            }
            return (-1);
        }

        /// <summary>
        /// Callers can check levelEndBoxExists first, because without a finish file this tests
        /// against the default box.
        /// </summary>
        public static ContainmentType CollisionLevelEndBox(BoundingBox box)
        {
            return LevelEndBox.Contains(box);
        }

        /// <summary>
        /// Computes a push that moves the player's box out of Boxes[ArrayIndex] along Z or X and
        /// passes it to Player.SetTraslate. A degenerate player box, with Min equal to Max, is
        /// skipped.
        /// </summary>
        private static void seperatePlayer(int ArrayIndex)
        {
            BoundingBox playerCollBox = Player.getGlobalBoundingBox();
            if (playerCollBox.Min != playerCollBox.Max)
            {
                Vector3 translate = Vector3.Zero;
                // On each axis, if the player's Min lies strictly inside the box's span, the push
                // is box Max minus player Min. Otherwise, if the player's Max lies inside, the
                // push is box Min minus player Max. Example on Z: box 0..10 and player 8..12 give
                // +2.
                if ((playerCollBox.Min.Z > Boxes[ArrayIndex].Min.Z) && (playerCollBox.Min.Z < Boxes[ArrayIndex].Max.Z))
                    translate.Z = Boxes[ArrayIndex].Max.Z - playerCollBox.Min.Z;
                else if ((playerCollBox.Max.Z > Boxes[ArrayIndex].Min.Z) && (playerCollBox.Max.Z < Boxes[ArrayIndex].Max.Z))
                    translate.Z = Boxes[ArrayIndex].Min.Z - playerCollBox.Max.Z;
                if ((playerCollBox.Min.X > Boxes[ArrayIndex].Min.X) && (playerCollBox.Min.X < Boxes[ArrayIndex].Max.X))
                    translate.X = Boxes[ArrayIndex].Max.X - playerCollBox.Min.X;
                else if ((playerCollBox.Max.X > Boxes[ArrayIndex].Min.X) && (playerCollBox.Max.X < Boxes[ArrayIndex].Max.X))
                    translate.X = Boxes[ArrayIndex].Min.X - playerCollBox.Max.X;
                // Only one axis is kept, the one with the smaller signed value. Continuing the
                // example, X box 0..10 and player X 3..5 give +7; 2 > 7 is false, so X is zeroed
                // and the +2 Z push is applied.
                if (translate.Z > translate.X) translate.Z = 0.0f; else translate.X = 0.0f;
                Player.SetTraslate(translate);
            }
        }

        public static void Draw(GraphicsDevice dev, Matrix view, Matrix projection)
        {
            // Draw bounding box for debugging purposes
            for (int i = 0; i < NumBoxes; i++) DrawCube(dev, view, projection, Boxes[i].GetCorners());
            // The finish box is drawn whether or not levelEndBoxExists is set.
            DrawCube(dev, view, projection, LevelEndBox.GetCorners());
        }

        /// <summary>
        /// GetCorners lists the four corners at Max.Z first and the four at Min.Z next. Red traces
        /// the Max.Z face, blue the Min.Z face, and green joins matching corners, giving all twelve
        /// edges.
        /// </summary>
        private static void DrawCube(GraphicsDevice dev, Matrix view, Matrix projection, Vector3[] corners)
        {
            BasicEffect eff = new BasicEffect(dev);

            DrawLine(dev, corners[0], corners[1], Color.Red, view, projection, eff);
            DrawLine(dev, corners[0], corners[3], Color.Red, view, projection, eff);
            DrawLine(dev, corners[2], corners[1], Color.Red, view, projection, eff);
            DrawLine(dev, corners[2], corners[3], Color.Red, view, projection, eff);

            DrawLine(dev, corners[4], corners[5], Color.Blue, view, projection, eff);
            DrawLine(dev, corners[4], corners[7], Color.Blue, view, projection, eff);
            DrawLine(dev, corners[6], corners[5], Color.Blue, view, projection, eff);
            DrawLine(dev, corners[6], corners[7], Color.Blue, view, projection, eff);

            DrawLine(dev, corners[4], corners[0], Color.Green, view, projection, eff);
            DrawLine(dev, corners[5], corners[1], Color.Green, view, projection, eff);
            DrawLine(dev, corners[3], corners[7], Color.Green, view, projection, eff);
            DrawLine(dev, corners[2], corners[6], Color.Green, view, projection, eff);
            eff.Dispose();
        }

        /// <summary>
        /// Draws one segment as a two-vertex LineList with a primitive count of 1. World is left at
        /// the effect's identity default, so the points stay in world space. The pass is applied
        /// after View and Projection are set so that this draw uses them.
        /// </summary>
        private static void DrawLine(GraphicsDevice dev, Vector3 point1, Vector3 point2, Color color, Matrix view, Matrix projection, BasicEffect effect)
        {
            //Vertex declarations
            VertexPositionColor[] vertices = new VertexPositionColor[2];
            vertices[0] = new VertexPositionColor(point1, color);
            vertices[1] = new VertexPositionColor(point2, color);

            effect.VertexColorEnabled = true;
            effect.View = view;
            effect.Projection = projection;

            effect.CurrentTechnique.Passes[0].Apply();
            dev.DrawUserPrimitives(PrimitiveType.LineList, vertices, 0, 1);
        }
    }
}
