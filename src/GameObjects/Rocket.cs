/*
 * Models a fired rocket as a small 3D model. It steps along its heading at most once per 10 ms,
 * and it stops drawing once three seconds of game time have passed since creation. Update first
 * re-evaluates Living, then moves the rocket and copies its position and rotation to the model.
 * Dispose drops the model reference, after which nothing is drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Astropong.GameObjects
{
    class Rocket : IRenderable
    {
        public Vector3 Position;
        public Vector3 Rotation;
        public float Scale;
        /// <summary>
        /// Not normalized, so each step adds one unit on X and one on Z, about 1.41 units
        /// diagonally.
        /// </summary>
        public Vector3 Heading;
        public const float Speed = 1;

        public TimeSpan TimeToLive;

        public Boolean Living = true;

        private AstropongGame game;      
        private StaticModel model;
        /// <summary>
        /// A zero lastMoveTime marks that the rocket has not moved yet.
        /// </summary>
        private TimeSpan zeroTime = new TimeSpan(0, 0, 0, 0, 0);
        private TimeSpan moveInterval = new TimeSpan(0, 0, 0, 0, 10);
        private TimeSpan lastMoveTime = new TimeSpan(0, 0, 0, 0, 0);

        private TimeSpan bornTime;

        public float Radius = 30;

        /// <summary>
        /// totalRealGameTime must be GameTime.TotalGameTime, the clock that Update compares
        /// against.
        /// </summary>
        public Rocket(AstropongGame game, TimeSpan totalRealGameTime, PlayerIndex player)
        {
            Position = new Vector3(0, -75, 0);
            Rotation = new Vector3(0, 0, 0);
            Heading = new Vector3(1, 0, 1);

            TimeToLive = new TimeSpan(0, 0, 0, 3, 0);

            // If player is neither One nor Two the texture stays null, and StaticModel then
            // switches texturing off.
            model = new StaticModel("rocket", game.Content.Load<Model>(@"models\rocket"),null);

            name = "";

            this.game = game;

            this.bornTime = totalRealGameTime;

            if (player == PlayerIndex.One)
            {
                model.texture = game.Player1.RocketTexture;
            }
            else if (player == PlayerIndex.Two)
            {
                model.texture = game.Player2.RocketTexture;
            }
            model.Scale = new Vector3(0.06f, 0.06f, 0.06f);
            Scale = 0.06f;
            Rotation.X = MathHelper.PiOver2;
            Rotation.Z = MathHelper.Pi;

        }

        public void Dispose()
        {
            model.DeleteModel();
        }

        /// <summary>
        /// Once Living is false it stays false. Otherwise the rocket lives while born time plus
        /// TimeToLive lies ahead: a rocket born at 10 s dies at the first update at or after 13 s.
        /// </summary>
        private Boolean IsLiving(TimeSpan totalRealGameTime)
        {
            if (!Living)
            {
                return false;
            }
            if ((bornTime + TimeToLive) > totalRealGameTime)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The first call records the time and allows a move. Later calls allow one once 10 ms have
        /// passed, so at 60 frames per second the rocket moves once per frame. A first call at time
        /// zero leaves the marker at zero, so the next call initializes again.
        /// </summary>
        private bool isMoveEnabled(TimeSpan totalRealGameTime)
        {
            //initialize
            if (lastMoveTime == zeroTime)
            {
                lastMoveTime = totalRealGameTime;
                return true;
            }

            //wait
            if(lastMoveTime + moveInterval > totalRealGameTime){
                return false;
            }

            //update
            lastMoveTime = totalRealGameTime;
            return true;
        }

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
            this.Living = IsLiving(gameTime.TotalGameTime);
            
            if (isMoveEnabled(gameTime.TotalGameTime))
            {
                Position += Speed * Heading;

                model.Position = Position;
                model.Rotation = Rotation;
            }
        }

        public override void Render(AstropongGame game, GameTime gameTime)
        {
            // Update keeps moving a dead rocket; only drawing stops.
            if (Living)
            {
                model.Render(game,gameTime);
            }
        }
        #endregion
    }
}
