/*
 * Loads 3D curves from a text file holding one number per line and serves them from static storage
 * by index. Initialize must run before the other methods, which read the array it fills. The file
 * gives the curve count, then for each curve a value count followed by x, y, z lines per point.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace JaltaTro
{
    public static class Curve_Manager
    {
        private static ushort numberCurves;
        private static Curve3D[] curves;

        public static void Initialize(String FileNamePath)
        {
            StreamReader reader = new StreamReader(FileNamePath);

            numberCurves = ushort.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
            curves = new Curve3D[numberCurves];

            int numberPoints;
            float[] steps, x, y, z;
            for (ushort i = 0; i < numberCurves; ++i)
            {
                numberPoints = Int32.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                // The count is of single values, three per point, so 9 gives 3 points.
                numberPoints /= 3;
                x = new float[numberPoints];
                y = new float[numberPoints];
                z = new float[numberPoints];
                steps = new float[numberPoints];
                for (int j = 0; j < numberPoints; ++j)
                {
                    x[j] = float.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    y[j] = float.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    z[j] = -float.Parse(reader.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                    // Steps are evenly spaced in [0, 1); with 4 points they are 0, 0.25, 0.5,
                    // 0.75.
                    steps[j] = (float)j / numberPoints;
                }

                // The coordinate arrays are passed as z, y, x, the reverse of the file's order.
                curves[i] = new Curve3D(ref steps, ref z, ref y, ref x);
            }
        }

        public static int getRandomCurveIndex()
        {
            System.Random random = new System.Random();
            // The upper bound is exclusive, so results run from 0 to numberCurves - 1; with zero
            // curves this returns 0.
            return random.Next(0, numberCurves);
        }

        public static int getNumberCurves()
        {
            return numberCurves;
        }

        public static Vector3 EvaluateCurve(int index, float step)
        {
            return curves[index].evaluate(step);
        }

        public static float MaxPosition(int index)
        {
            return curves[index].getMaxPosition();
        }
    }
}
