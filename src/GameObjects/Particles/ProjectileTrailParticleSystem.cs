/*
 * Configures the smoke particle system used for projectile trails by filling in a ParticleSettings
 * object with its texture, capacity, lifetime and random ranges.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Astropong.GameObjects.Particles
{
    class ProjectileTrailParticleSystem : ParticleSystem
    {
        public ProjectileTrailParticleSystem(Microsoft.Xna.Framework.Game game, ContentManager content) : base(game, content) { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(3);

            settings.DurationRandomness = 1.5f;

            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1f;

            settings.MinVerticalVelocity = -1f;
            settings.MaxVerticalVelocity = 1f;

            // MaxColor has alpha 128 while MinColor is opaque, so the random colour range also
            // spans transparency.
            settings.MinColor = new Color(64, 96, 128, 255);
            settings.MaxColor = new Color(255, 255, 255, 128);

            settings.MinRotateSpeed = -4;
            settings.MaxRotateSpeed = 4;

            // Start sizes of 2 to 4 against end sizes of 5 to 15 mean each particle grows as it
            // ages.
            settings.MinStartSize = 2f;
            settings.MaxStartSize = 4f;

            settings.MinEndSize = 5f;
            settings.MaxEndSize = 15f;
        }
    }
}
