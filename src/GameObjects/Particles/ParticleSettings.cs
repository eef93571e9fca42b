using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Astropong.GameObjects.Particles
{
    /// <summary>
    /// What a particle system's InitializeSettings fills in. Each Min/Max pair is a range that
    /// every particle picks its own value from.
    /// </summary>
    class ParticleSettings
    {
        public string TextureName = null;

        public int MaxParticles = 100;

        /// <summary>
        /// The longest life of a particle; DurationRandomness shortens each one by a random part.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        public float DurationRandomness = 0;

        /// <summary>
        /// How much of the emitter's own velocity a new particle takes over.
        /// </summary>
        public float EmitterVelocitySensitivity = 1;

        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        public Vector3 Gravity = Vector3.Zero;

        /// <summary>
        /// The particle's speed at the end of its life, as a share of its start speed.
        /// </summary>
        public float EndVelocity = 1;

        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        public float MinStartSize = 100;
        public float MaxStartSize = 100;
        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}
