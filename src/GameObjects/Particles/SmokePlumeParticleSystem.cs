/*
 * Supplies fixed ParticleSettings values through the InitializeSettings override for a particle
 * system that uses the "smoke" texture, and passes the game and content manager straight to the
 * ParticleSystem base.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace Astropong.GameObjects.Particles
{
    #region Smoke Particle System
    class SmokePlumeParticleSystem:ParticleSystem
    {

        public SmokePlumeParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }


        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";

            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(10);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 15;

            settings.MinVerticalVelocity = 10;
            settings.MaxVerticalVelocity = 20;

            settings.Gravity = new Vector3(-20, -5, 0);

            settings.EndVelocity = 0.75f;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 5;
            settings.MaxStartSize = 10;

            // End sizes of 50–200 far exceed the 5–10 start sizes, and the end range is thirty
            // times wider (150 against 5).
            settings.MinEndSize = 50;
            settings.MaxEndSize = 200;
        }        
    }
    #endregion
}
