/*
 * Gives one burst its particle systems, fires them all at once in Boom and then keeps them moving
 * and drawn until the last particle has surely gone. Position must be set before Boom, since the
 * particles start there. Update and Render do nothing until Boom has run. After that, Update
 * advances every system and clears Living once endTime is reached. Dispose releases the systems'
 * graphics objects.
 */
using System;
using Microsoft.Xna.Framework;
using Astropong.GameObjects.Particles;

namespace Astropong.GameObjects
{
    /// <summary>
    /// One burst of particles at Position. The type picks the particle systems: a rocket hit gives
    /// fire sparks and a smoke trail puff, an asteroid hit sparks and a smoke plume, the final
    /// explosion of a station all of them at once, larger.
    /// </summary>
    class Explosion : IRenderable
    {
        /// <summary>
        /// Parallel arrays of equal length: particleCounts[i] is how many particles Boom adds to
        /// systems[i].
        /// </summary>
        private ParticleSystem[] systems;
        private int[] particleCounts;

        public Vector3 Position = new Vector3(0, 0, 0);

        /// <summary>
        /// True until the longest particle life has passed since Boom.
        /// </summary>
        public bool Living = true;

        /// <summary>
        /// False until Boom, so an explosion that has not gone off neither updates nor draws.
        /// </summary>
        private bool booming = false;
        /// <summary>
        /// Game time at which the longest-lived system's particles have all expired; only Boom sets
        /// it.
        /// </summary>
        private TimeSpan endTime;

        public Explosion(AstropongGame game, ExplosionType type)
        {
            // name is the protected field inherited from IRenderable.
            name = "explosion";

            switch (type)
            {
                case ExplosionType.Rocket:
                    systems = new ParticleSystem[] { new ExplosionParticleSystem(game, game.Content), new ProjectileTrailParticleSystem(game, game.Content) };
                    particleCounts = new int[] { 8, 10 };
                    break;
                case ExplosionType.Asteroid:
                    systems = new ParticleSystem[] { new ExplosionParticleSystem(game, game.Content), new SmokePlumeParticleSystem(game, game.Content) };
                    particleCounts = new int[] { 10, 5 };
                    break;
                // Taken for every type other than Rocket and Asteroid; it emits 105 particles
                // across three systems.
                default:
                    systems = new ParticleSystem[] { new ExplosionParticleSystem(game, game.Content), new FireParticleSystem(game, game.Content), new SmokePlumeParticleSystem(game, game.Content) };
                    particleCounts = new int[] { 30, 60, 15 };
                    break;
            }
        }

        public void Boom(GameTime gameTime)
        {
            TimeSpan longestLife = TimeSpan.Zero;
            for (int i = 0; i < systems.Length; i++)
            {
                // This sets the system's clock to the current game time before any particle is
                // added, so new particles are stamped with it. A fresh system's clock is zero, so
                // without this step the particles would look already expired at the next Update.
                systems[i].Update(gameTime);
                for (int n = 0; n < particleCounts[i]; n++)
                {
                    // A zero emitter velocity leaves each particle only the random speed from its
                    // system's settings; particles beyond MaxParticles are dropped.
                    systems[i].AddParticle(Position, Vector3.Zero);
                }
                if (systems[i].Duration > longestLife) longestLife = systems[i].Duration;
            }
            // For a rocket hit, fire lives 2 s and the smoke trail 3 s, so endTime is Boom time
            // plus 3 s.
            endTime = gameTime.TotalGameTime + longestLife;
            booming = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (!booming) return;
            foreach (ParticleSystem system in systems)
            {
                system.Update(gameTime);
            }
            // Uses >=, so at exactly endTime the explosion is no longer Living; nothing sets it
            // back.
            if (gameTime.TotalGameTime >= endTime) Living = false;
        }

        public override void Render(AstropongGame game, GameTime gameTime)
        {
            if (!booming) return;
            Matrix view = game.Camera.View;
            Matrix projection = game.Camera.Projection;
            foreach (ParticleSystem system in systems)
            {
                system.Draw(view, projection);
            }
        }

        public void Dispose()
        {
            foreach (ParticleSystem system in systems)
            {
                system.Dispose();
            }
        }
    }
}
