/*
 * An asteroid that drifts along Heading and spins while it stays inside the play area, drawn with
 * one of five models chosen by level. Update first refreshes Living from the position. It then
 * moves at most once per 10 ms of game time and copies position and rotation to the model. Render
 * draws only while Living, and Dispose releases the model, after which Update and Render do
 * nothing. Collision bookkeeping keeps the spawnID of the last asteroid hit.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Astropong.Screens;

namespace Astropong.GameObjects
{
    class Asteroid : IRenderable
    {
        private AstropongGame game;

        private StaticModel model;

        private string[] models = 
        {
            @"models\asteroid-lvl-1",
            @"models\asteroid-lvl-2",
            @"models\asteroid-lvl-3",
            @"models\asteroid-lvl-4",
            @"models\asteroid-lvl-5"
        };

        public Vector3 Position = new Vector3(0, 0, 0);
        public Vector3 Rotation = new Vector3(0, 0, 0);
        public Vector3 Heading = new Vector3(0, 0, 0);

        private TimeSpan zeroTime = new TimeSpan(0, 0, 0, 0, 0);

        private TimeSpan lastMoveTime = new TimeSpan(0, 0, 0, 0, 0);
        private TimeSpan moveInterval = new TimeSpan(0, 0, 0, 0, 10);

        private TimeSpan lastAsteroidCollide = new TimeSpan(0, 0, 0, 0, 0);

        private int level;

        public bool Living = true;

        public float rotationSpeed = 0.0025f;

        public float speed = 0.1f;

        public int spawnID = -1;

        public int lastCollidedAsteroidSpawnID = -1;

        public float Radius;
        public float Scale;

        public int Level { get { return this.level; } }

        public Asteroid(AstropongGame game, GameTime gameTime, int level)
        {
            // Clamping keeps the level a valid index into models: a level of 7 becomes 4 and loads
            // the fifth model, and -1 becomes 0.
            if (level < 0) level = 0;
            if (level > 4) level = 4;

            this.game = game;
            this.level = level;

            model = new StaticModel("asteroid", 
                game.Content.Load <Model>(models[level]),
                game.GraphicsPreloader.Texture_Asteroid);

            model.Scale = new Vector3(0.05f, 0.05f, 0.05f);

            this.Scale = 0.05f;
        }

        public void Dispose ()
        {
            if (model != null)
            {
                model.DeleteModel();
                model = null;   
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (model == null) return;

            Living = IsLiving(gameTime.TotalGameTime);

            // Each allowed step advances Position by speed times Heading, so with speed 0.1 and a
            // unit Heading it moves 0.1 units per step.
            if (isEnabledToMove(gameTime.TotalGameTime))
            {
                Position += speed * Heading;
                Rotation.X += rotationSpeed;
                Rotation.Z += rotationSpeed;
            }

            model.Position = Position;
            model.Rotation = Rotation;
        }

        public override void Render(AstropongGame game, GameTime gameTime)
        {
            if (model == null) return;
            if (Living) model.Render(game, gameTime);
        }


        /// <summary>
        /// The first call records the time and allows a move; later calls allow one once
        /// moveInterval has passed. Example: with the last move at 100 ms, a call at 105 ms is
        /// refused, while a call at 110 ms is allowed and 110 ms becomes the new mark.
        /// </summary>
        private bool isEnabledToMove(TimeSpan elapsedRealGameTime)
        {
            if (lastMoveTime == zeroTime)
            {
                lastMoveTime = elapsedRealGameTime;
                return true;
            }
            if (lastMoveTime + moveInterval > elapsedRealGameTime)
            {
                return false;
            }
            else
            {
                lastMoveTime = elapsedRealGameTime;
                return true;
            }
        }

        private bool IsLiving (TimeSpan totalRealGameTime)
        {
            // Living latches: once the asteroid has left the area it is never revived here, even
            // if it drifts back. Only X and Z are tested; Y is ignored.
            if (Living == false) return false;

            bool xLiving = Position.X >= Screen3DSpace.LEFT && Position.X <= Screen3DSpace.RIGHT;
            bool zLiving = Position.Z >= Screen3DSpace.BOTTOM && Position.Z <= Screen3DSpace.TOP;
            if (xLiving && zLiving) return true;
            return false;
        }

        public bool CanCollideAsteroid(Asteroid asteroid)
        {
            // Only one spawnID is remembered: after hitting asteroid 3, a second contact with 3 is
            // refused until this asteroid hits another one.
            return lastCollidedAsteroidSpawnID != asteroid.spawnID;
        }

        public void CollidesAsteroid(Asteroid asteroid)
        {
            lastCollidedAsteroidSpawnID = asteroid.spawnID;
        }
    }
}
