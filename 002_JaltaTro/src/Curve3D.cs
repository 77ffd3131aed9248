/*
 * Interpolates a 3D position over time by keeping one XNA Curve per axis, all keyed at the same
 * time positions. The constructor builds and smooths the three curves once. After that, evaluate
 * samples all three at the same time, and getMaxPosition gives the time of the X curve's last key.
 */
using Microsoft.Xna.Framework;

namespace JaltaTro
{
    public class Curve3D
    {
        /// <summary>
        /// Parallel curves: key a of each holds the X, Y or Z value for TimePosition[a].
        /// </summary>
        private Microsoft.Xna.Framework.Curve curveX, curveY,curveZ;

        /// <summary>
        /// The three value arrays must be at least as long as TimePosition, which sets the key
        /// count. The arrays are only read, never reassigned.
        /// </summary>
        public Curve3D(ref float[] TimePosition, ref float[] ValueX, ref float[] ValueY, ref float[] ValueZ)
        {
            this.curveX = new Microsoft.Xna.Framework.Curve();
            this.curveY = new Microsoft.Xna.Framework.Curve();
            this.curveZ = new Microsoft.Xna.Framework.Curve();

            for (int a = 0; a < TimePosition.Length; a++)
            {
                 this.curveX.Keys.Add(new Microsoft.Xna.Framework.CurveKey(TimePosition[a], ValueX[a]));
                 this.curveY.Keys.Add(new Microsoft.Xna.Framework.CurveKey(TimePosition[a], ValueY[a]));
                 this.curveZ.Keys.Add(new Microsoft.Xna.Framework.CurveKey(TimePosition[a], ValueZ[a]));
            }

            // Continuity is set in a second pass, after every key exists, so ComputeTangents below
            // can use each key's neighbours when it derives the smooth tangents.
            for (int a = 0; a < TimePosition.Length; a++)
            {
                this.curveX.Keys[a].Continuity = Microsoft.Xna.Framework.CurveContinuity.Smooth;
                this.curveY.Keys[a].Continuity = Microsoft.Xna.Framework.CurveContinuity.Smooth;
                this.curveZ.Keys[a].Continuity = Microsoft.Xna.Framework.CurveContinuity.Smooth;
            }

            this.curveX.ComputeTangents(Microsoft.Xna.Framework.CurveTangent.Smooth, Microsoft.Xna.Framework.CurveTangent.Smooth);
            this.curveY.ComputeTangents(Microsoft.Xna.Framework.CurveTangent.Smooth, Microsoft.Xna.Framework.CurveTangent.Smooth);
            this.curveZ.ComputeTangents(Microsoft.Xna.Framework.CurveTangent.Smooth, Microsoft.Xna.Framework.CurveTangent.Smooth);
             // Constant loops clamp sampling outside the keyed range. A time before the first key
             // returns the first key's value, and a time past the last key returns the last value.
             this.curveX.PostLoop = Microsoft.Xna.Framework.CurveLoopType.Constant;
             this.curveY.PostLoop = Microsoft.Xna.Framework.CurveLoopType.Constant;
             this.curveZ.PostLoop = Microsoft.Xna.Framework.CurveLoopType.Constant;
             this.curveX.PreLoop = Microsoft.Xna.Framework.CurveLoopType.Constant;
             this.curveY.PreLoop = Microsoft.Xna.Framework.CurveLoopType.Constant;
             this.curveZ.PreLoop = Microsoft.Xna.Framework.CurveLoopType.Constant;
        }

        public Vector3 evaluate(float value)
        {
            return new Vector3(this.curveX.Evaluate(value), this.curveY.Evaluate(value), this.curveZ.Evaluate(value));
        }

        public float getMaxPosition()
        {
            // Needs at least one key. For keys added at times 0, 2 and 5, this returns 5.
            return curveX.Keys[curveX.Keys.Count - 1].Position;  
        }


    }
}
