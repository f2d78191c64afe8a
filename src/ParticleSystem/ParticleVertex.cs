/*
 * Describes one particle vertex as position, velocity, a random color and a time, with a matching
 * element table so the graphics device can read these 32-byte records.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Runtime.InteropServices;

namespace MissileDefender.ParticleSystem
{
    [StructLayout(LayoutKind.Sequential)]
    struct ParticleVertex
    {
        public const int SizeInBytes = 32;
        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        public float Time;

        /// <summary>
        /// Offsets 0, 12, 24 and 28 follow the field sizes 12, 12, 4 and 4; Velocity is exposed as
        /// a Normal and Time as a TextureCoordinate.
        /// </summary>
        public readonly static VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3,VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3,VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Color,VertexElementMethod.Default, VertexElementUsage.Color, 0),
            new VertexElement(0, 28, VertexElementFormat.Single,VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };
    }
}
