/*
 * Lays out one particle vertex for the GPU. The struct's fields and VertexDeclaration must agree
 * in order and byte offsets, so that the particle shader reads each field from the right place.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace JaltaTro
{
    /// <summary>
    /// Custom vertex structure for drawing point sprite particles.
    /// </summary>

    struct ParticleVertex
    {
        /// <summary>
        /// Sum of the field sizes: Short2 takes 4 bytes, each Vector3 12 and each float 4, giving
        /// 4+12+12+4+12+4+4+4 = 56. That equals the last element's offset, 52, plus its 4 bytes.
        /// </summary>
        public const int SizeInBytes = 56;
        
        public Short2 Corner;
        public Vector3 Position;
        public Vector3 Velocity;
        public float Time;
        public Vector3 Accelation;
        public float emitRadiusDiffX;
        public float emitRadiusDiffZ;
        public float LifeSpan;

        /// <summary>
        /// Corner and Position map to Position 0 and 1, and Velocity maps to Normal0. Time,
        /// Accelation, emitRadiusDiffX, emitRadiusDiffZ and LifeSpan map to TextureCoordinate 0 to
        /// 4.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration
        (
            new VertexElement(0, VertexElementFormat.Short2, VertexElementUsage.Position, 0),
            new VertexElement(4, VertexElementFormat.Vector3, VertexElementUsage.Position, 1),
            new VertexElement(16, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
            new VertexElement(28, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(32, VertexElementFormat.Vector3, VertexElementUsage.TextureCoordinate, 1),
            new VertexElement(44, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 2),
            new VertexElement(48, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 3),
            new VertexElement(52, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 4)
        );
    }

}
