/*
 * Configures the fire effect: up to 2400 faint white particles of the fire texture that last about
 * two seconds, grow from 5–10 to 10–40 in size and are drawn additively.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Astropong.GameObjects.Particles
{
    class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "fire";

            settings.MaxParticles = 2400;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 15;

            settings.MinVerticalVelocity = -10;
            settings.MaxVerticalVelocity = 10;

            // Fire particles move upward, and fade as they drift away.
            settings.Gravity = new Vector3(0, 15, 0);

            // Alpha of 10 to 40 out of 255 means, under the SourceAlpha blend, each particle adds
            // only about 4 to 16 percent of its color, so brightness builds only where particles
            // overlap.
            settings.MinColor = new Color(255, 255, 255,10);
            settings.MaxColor = new Color(255, 255, 255,40);

            settings.MinStartSize = 5;
            settings.MaxStartSize = 10;

            settings.MinEndSize = 10;
            settings.MaxEndSize = 40;

            // Use a additive blend mode.
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.One;
        }
    }
}
