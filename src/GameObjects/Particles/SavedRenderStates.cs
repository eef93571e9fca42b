/*
 * Holds values for point sprite, alpha blending, alpha testing and depth buffer settings, each
 * typed with XNA graphics types. It has only public fields and no logic, so callers must fill and
 * read it themselves.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Astropong.GameObjects.Particles
{
    class SavedRenderStates
    {
        public bool PointSpriteEnable;
        public float PointSizeMax;
        public bool AlphaBlendEnable;
        public BlendFunction AlphaBlendOperation;
        public Blend SourceBlend;
        public Blend DestinationBlend;
        public bool AlphaTestEnable;
        public CompareFunction AlphaFunction;
        public int ReferenceAlpha;
        public bool DepthBufferEnable;
        public bool DepthBufferWriteEnable;
    }
}
