/*
 * Vertex layout for one particle, sent to the GPU together with a matching element declaration.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Astropong.GameObjects.Particles
{
    struct ParticleVertex
    {
        //Vertex data.
        public Vector3 Position;
        public Vector3 Velocity;
        public Color Random;
        public float Time;
        public const int SizeInBytes = 32;
        /// <summary>
        /// The offsets match the fields: Vector3s at 0 and 12, the Color at 24 and the float at 28,
        /// for SizeInBytes 32. Velocity goes to the GPU as Normal and Time as a texture coordinate.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position,0),
            new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal,0),
            new VertexElement(24, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(28, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 0)
        };
    }
}
