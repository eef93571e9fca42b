using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Astropong.GameObjects.Particles
{
    /// <summary>
    /// Base of the particle effects. Subclasses only fill in the settings; this class emits,
    /// moves, retires and draws the particles, all on the CPU, as camera-facing textured quads.
    /// </summary>
    abstract class ParticleSystem
    {
        private ParticleSettings settings = new ParticleSettings();
        private GraphicsDevice device;
        private BasicEffect effect;
        private BlendState blendState;
        private Random random = new Random();

        private List<ParticleVertex> particles = new List<ParticleVertex>();
        private VertexPositionColorTexture[] vertices = new VertexPositionColorTexture[0];

        /// <summary>
        /// Seconds of game time, taken from the last Update.
        /// </summary>
        private float currentTime;

        public TimeSpan Duration { get { return settings.Duration; } }

        protected ParticleSystem(Game game, ContentManager content)
        {
            InitializeSettings(settings);
            device = game.GraphicsDevice;
            effect = new BasicEffect(device);
            effect.TextureEnabled = true;
            effect.VertexColorEnabled = true;
            effect.Texture = content.Load<Texture2D>(settings.TextureName);
            blendState = new BlendState();
            blendState.ColorSourceBlend = blendState.AlphaSourceBlend = settings.SourceBlend;
            blendState.ColorDestinationBlend = blendState.AlphaDestinationBlend = settings.DestinationBlend;
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        /// <summary>
        /// Adds one particle at position; a full system drops it. Its velocity is the emitter's,
        /// scaled by EmitterVelocitySensitivity, plus a random horizontal and vertical part.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (particles.Count >= settings.MaxParticles) return;

            velocity *= settings.EmitterVelocitySensitivity;
            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;
            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            ParticleVertex particle;
            particle.Position = position;
            particle.Velocity = velocity;
            particle.Random = new Color((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));
            particle.Time = currentTime;
            particles.Add(particle);
        }

        /// <summary>
        /// Advances the clock and retires every particle whose life has passed.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            currentTime = (float)gameTime.TotalGameTime.TotalSeconds;
            particles.RemoveAll(particle => currentTime - particle.Time >= LifeOf(particle));
        }

        /// <summary>
        /// Random.R shortens the life: with DurationRandomness 1 a particle lives half to all of
        /// Duration.
        /// </summary>
        private float LifeOf(ParticleVertex particle)
        {
            return (float)settings.Duration.TotalSeconds / (1 + settings.DurationRandomness * particle.Random.R / 255f);
        }

        public void Draw(Matrix view, Matrix projection)
        {
            if (particles.Count == 0) return;
            if (vertices.Length < particles.Count * 6) vertices = new VertexPositionColorTexture[particles.Count * 6];

            // The view matrix's columns hold the camera's right and up axes in world space.
            Vector3 right = new Vector3(view.M11, view.M21, view.M31);
            Vector3 up = new Vector3(view.M12, view.M22, view.M32);

            for (int i = 0; i < particles.Count; i++)
            {
                ParticleVertex particle = particles[i];
                float age = currentTime - particle.Time;
                float normalizedAge = MathHelper.Clamp(age / LifeOf(particle), 0, 1);

                // The speed changes linearly from its start to EndVelocity times it, so the
                // distance travelled is the integral of that speed over the particle's age.
                Vector3 position = particle.Position + 0.5f * settings.Gravity * age * age;
                float startSpeed = particle.Velocity.Length();
                if (startSpeed > 0)
                {
                    float endSpeed = startSpeed * settings.EndVelocity;
                    float distance = (startSpeed + (endSpeed - startSpeed) * normalizedAge / 2) * age;
                    position += particle.Velocity / startSpeed * distance;
                }

                Color color = Color.Lerp(settings.MinColor, settings.MaxColor, particle.Random.G / 255f) * (1 - normalizedAge);
                float startSize = MathHelper.Lerp(settings.MinStartSize, settings.MaxStartSize, particle.Random.B / 255f);
                float endSize = MathHelper.Lerp(settings.MinEndSize, settings.MaxEndSize, particle.Random.A / 255f);
                float halfSize = MathHelper.Lerp(startSize, endSize, normalizedAge) / 2;
                float rotation = MathHelper.Lerp(settings.MinRotateSpeed, settings.MaxRotateSpeed, particle.Random.G / 255f) * age;

                Vector3 axisX = (right * (float)Math.Cos(rotation) + up * (float)Math.Sin(rotation)) * halfSize;
                Vector3 axisY = (up * (float)Math.Cos(rotation) - right * (float)Math.Sin(rotation)) * halfSize;

                int v = i * 6;
                vertices[v] = new VertexPositionColorTexture(position - axisX + axisY, color, new Vector2(0, 0));
                vertices[v + 1] = new VertexPositionColorTexture(position + axisX + axisY, color, new Vector2(1, 0));
                vertices[v + 2] = new VertexPositionColorTexture(position - axisX - axisY, color, new Vector2(0, 1));
                vertices[v + 3] = vertices[v + 1];
                vertices[v + 4] = new VertexPositionColorTexture(position + axisX - axisY, color, new Vector2(1, 1));
                vertices[v + 5] = vertices[v + 2];
            }

            BlendState savedBlendState = device.BlendState;
            DepthStencilState savedDepthStencilState = device.DepthStencilState;
            RasterizerState savedRasterizerState = device.RasterizerState;

            // Particles are read against the depth buffer but do not write to it, so they never
            // hide each other.
            device.BlendState = blendState;
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.RasterizerState = RasterizerState.CullNone;

            effect.View = view;
            effect.Projection = projection;
            effect.CurrentTechnique.Passes[0].Apply();
            device.DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0, particles.Count * 2);

            device.BlendState = savedBlendState;
            device.DepthStencilState = savedDepthStencilState;
            device.RasterizerState = savedRasterizerState;
        }

        public void Dispose()
        {
            effect.Dispose();
            blendState.Dispose();
        }
    }
}
