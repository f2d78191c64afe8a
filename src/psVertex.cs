using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MissileDefender
{
    /// <summary>
    /// One point sprite: 12 bytes of position, 12 of velocity, 4 of colour and 4 of size, laid out
    /// in order as VertexElements describes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct psVertex
    {
        public const int SizeInBytes = 32;
        public Vector3 position;
        public Vector3 velocity;
        public Color color;
        public float size;

        public readonly static VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 24, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            new VertexElement(0, 28, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.PointSize, 0)
        };
    }
}
