/*
 * Animates a station breaking into eight model pieces that fly apart from a shared center. Nothing
 * updates or draws until Boom is called. After that, each Update gives every piece a random
 * direction and speed the first time, advances all offsets at most once per 10 ms, and copies
 * center plus offset, Scale and Rotation onto the piece models. The texture is player one's boom
 * texture for PlayerIndex.One and player two's for any other index.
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
    class StationGib : IRenderable
    {

        #region Variablen
        
        /// <summary>
        /// The zero vector marks a heading that has not been chosen yet.
        /// </summary>
        static Vector3 nullVector = new Vector3(0, 0, 0);
        private StaticModel gib1;
        private StaticModel gib2;
        private StaticModel gib3;
        private StaticModel gib4;
        private StaticModel gib5;
        private StaticModel gib6;
        private StaticModel gib7;
        private StaticModel gib8;

        private Vector3 heading1 = nullVector;
        private Vector3 heading2 = nullVector;
        private Vector3 heading3 = nullVector;
        private Vector3 heading4 = nullVector;
        private Vector3 heading5 = nullVector;
        private Vector3 heading6 = nullVector;
        private Vector3 heading7 = nullVector;
        private Vector3 heading8 = nullVector;

        /// <summary>
        /// Shared center, scale and rotation of the pieces, read by UpdateGibs, which runs only at
        /// construction and while booming.
        /// </summary>
        public Vector3 Position = new Vector3(0, 0, 0);
        public Vector3 Scale = new Vector3(0.1f, 0.1f, 0.1f);
        public Vector3 Rotation = new Vector3(0, 0, 0);

        /// <summary>
        /// Offset of each piece from Position, growing along its heading as the explosion runs.
        /// </summary>
        private Vector3 Position_Gib1 = new Vector3(0, 0, 0);
        private Vector3 Position_Gib2 = new Vector3(0, 0, 0);
        private Vector3 Position_Gib3 = new Vector3(0, 0, 0);
        private Vector3 Position_Gib4 = new Vector3(0, 0, 0);
        private Vector3 Position_Gib5 = new Vector3(0, 0, 0);
        private Vector3 Position_Gib6 = new Vector3(0, 0, 0);
        private Vector3 Position_Gib7 = new Vector3(0, 0, 0);
        private Vector3 Position_Gib8 = new Vector3(0, 0, 0);

        private TimeSpan gibMoveInterval = new TimeSpan(0, 0, 0, 0, 10);
        private TimeSpan lastGibMove = zeroTime;

        //Geschwindigkeiten in Pixeln/ms
        private float gibSpeed1;
        private float gibSpeed2;
        private float gibSpeed3;
        private float gibSpeed4;
        private float gibSpeed5;
        private float gibSpeed6;
        private float gibSpeed7;
        private float gibSpeed8;

        private static TimeSpan zeroTime = new TimeSpan( 0, 0, 0, 0,0);
        private AstropongGame game;

        //Geschwindigkeit in Pixeln/ms minmal /*Hoher Wert = Langsam

        private int speedMin = 15;

        //Geschwindigkeit in Pixeln/ms maximal 

        private int speedMax = 30;
        private PlayerIndex player;
        //Ist Boom gedrueckt
        private bool Booming;
        #endregion

        #region Loader
        public StationGib(AstropongGame game, PlayerIndex player, string name)
        {
            this.player = player;
            this.game = game;
            Texture2D texture;
            if (player == PlayerIndex.One)
            {
                texture = game.Player1.BoomTexture;
            }
            else
            {
                texture = game.Player2.BoomTexture;
            }
            // All pieces share one texture. Every offset starts at zero, so the first UpdateGibs
            // places all pieces at Position.
            gib1 = new StaticModel("", game.GraphicsPreloader.Model_Station_gib1,texture);
            gib2 = new StaticModel("",game.GraphicsPreloader.Model_Station_gib2, texture);
            gib3 = new StaticModel("",game.GraphicsPreloader.Model_Station_gib3, texture);
            gib4 = new StaticModel("",game.GraphicsPreloader.Model_Station_gib4, texture);
            gib5 = new StaticModel("",game.GraphicsPreloader.Model_Station_gib5, texture);
            gib6 = new StaticModel("",game.GraphicsPreloader.Model_Station_gib6, texture);
            gib7 = new StaticModel("",game.GraphicsPreloader.Model_Station_gib7, texture);
            gib8 = new StaticModel("",game.GraphicsPreloader.Model_Station_gib8, texture);
            UpdateGibs();
        }
        #endregion

        /// <summary>
        /// Piece positions are center plus offset, so moving Position while booming shifts the
        /// whole cloud.
        /// </summary>
        private void UpdateGibs()
        {
            gib1.Position = Position + Position_Gib1;
            gib2.Position = Position + Position_Gib2;
            gib3.Position = Position + Position_Gib3;
            gib4.Position = Position + Position_Gib4;
            gib5.Position = Position + Position_Gib5;
            gib6.Position = Position + Position_Gib6;
            gib7.Position = Position + Position_Gib7;
            gib8.Position = Position + Position_Gib8;

            gib1.Scale = Scale;
            gib2.Scale = Scale;
            gib3.Scale = Scale;
            gib4.Scale = Scale;
            gib5.Scale = Scale;
            gib6.Scale = Scale;
            gib7.Scale = Scale;
            gib8.Scale = Scale;

            gib1.Rotation = Rotation;
            gib2.Rotation = Rotation;
            gib3.Rotation = Rotation;
            gib4.Rotation = Rotation;
            gib5.Rotation = Rotation;
            gib6.Rotation = Rotation;
            gib7.Rotation = Rotation;
            gib8.Rotation = Rotation;
        }

        /// <summary>
        /// Runs on every booming Update, but each helper only fills a heading or speed still at
        /// zero, so directions and speeds are drawn once and then kept.
        /// </summary>
        private void GenerateHeadings()
        {
            GenerateHeading(ref heading1);
            GenerateHeading(ref heading2);
            GenerateHeading(ref heading3);
            GenerateHeading(ref heading4);
            GenerateHeading(ref heading5);
            GenerateHeading(ref heading6);
            GenerateHeading(ref heading7);
            GenerateHeading(ref heading8);

            GenerateSpeed(ref gibSpeed1);
            GenerateSpeed(ref gibSpeed2);
            GenerateSpeed(ref gibSpeed3);
            GenerateSpeed(ref gibSpeed4);
            GenerateSpeed(ref gibSpeed5);
            GenerateSpeed(ref gibSpeed6);
            GenerateSpeed(ref gibSpeed7);
            GenerateSpeed(ref gibSpeed8);
        }

        /// <summary>
        /// Each step adds heading times speed however much time has passed beyond the 10 ms gate,
        /// so the spread follows the frame rate. A heading of (0.6, -0.8, 0) at speed 0.05 grows
        /// the offset by (0.03, -0.04, 0) per step.
        /// </summary>
        private void MoveGibs(GameTime gameTime)
        {
            if (!isMoveTime(gameTime))
            {
                return;
            }
            Position_Gib1 += heading1 * gibSpeed1;
            Position_Gib2 += heading2 * gibSpeed2;
            Position_Gib3 += heading3 * gibSpeed3;
            Position_Gib4 += heading4 * gibSpeed4;
            Position_Gib5 += heading5 * gibSpeed5;
            Position_Gib6 += heading6 * gibSpeed6;
            Position_Gib7 += heading7 * gibSpeed7;
            Position_Gib8 += heading8 * gibSpeed8;
        }

        /// <summary>
        /// Next(0, 2) yields 0 or 1, mapped to a sign of -1 or +1 per axis. Each axis then gets a
        /// magnitude from 0 to 99, and the vector is scaled to unit length. Signs (+, -, +) with
        /// magnitudes 30, 40, 0 give (30, -40, 0), normalized to (0.6, -0.8, 0).
        /// </summary>
        private void GenerateHeading(ref Vector3 heading)
        {
            if (heading == nullVector)
            {
                float xp = game.Random.Next(0, 2);
                float yp = game.Random.Next(0, 2);
                float zp = game.Random.Next(0, 2);
                if (xp < 1)
                {
                    xp = -1;
                }
                else
                {
                    xp = 1;
                }
                if (yp < 1)
                {
                    yp = -1;
                }
                else
                {
                    yp = 1;
                }
                if (zp < 1)
                {
                    zp = -1;
                }
                else
                {
                    zp = 1;
                }
                heading = new Vector3(xp * game.Random.Next(0, 100), yp * game.Random.Next(0, 100), zp * game.Random.Next(0, 100));
                heading.Normalize();
            }
        }

        //absoluter Wert in Pixeln/ms
        private void GenerateSpeed(ref float speed)
        {
            // Random.Next excludes the upper bound, so the divisor is 15 to 29 and the speed about
            // 0.034 to 0.067 per move step.
            if (speed == 0)
            {
                speed = 1.0f / game.Random.Next(speedMin, speedMax);
            }
        }

        /// <summary>
        /// The first call stores the time and allows a move. Afterwards a move is allowed once 10
        /// ms have passed, and the wait restarts. A first call at game time zero leaves the marker
        /// at zero, so the next call initializes again.
        /// </summary>
        private bool isMoveTime(GameTime gameTime)
        {
            //initalize
            if (lastGibMove == zeroTime)
            {
                lastGibMove = gameTime.TotalGameTime;
                return true;
            }

            //wait
            if (lastGibMove + gibMoveInterval > gameTime.TotalGameTime)
            {
                return false;
            }

            //update
            lastGibMove = gameTime.TotalGameTime;
            return true;
        }

        /// <summary>
        /// Only sets the flag, so repeated calls change nothing. The breakup starts on the next
        /// Update, and this class never clears the flag.
        /// </summary>
        public void Boom()
        {
            Booming = true;
        }

        #region Update and Draw

        public void Update(GameTime gameTime)
        {
            if(!Booming){
                return;
            }
            // Headings must exist before MoveGibs uses them, and UpdateGibs must follow so the
            // models receive the moved offsets.
            GenerateHeadings();
            MoveGibs(gameTime);
            UpdateGibs();
        }

        public override void Render(AstropongGame game, GameTime gameTime)
        {
            if (!Booming)
            {
                return;
            }
            gib1.Render(game, gameTime);
            gib2.Render(game, gameTime);
            gib3.Render(game, gameTime);
            gib4.Render(game, gameTime);
            gib5.Render(game, gameTime);
            gib6.Render(game, gameTime);
            gib7.Render(game, gameTime);
            gib8.Render(game, gameTime);
        }
        #endregion
    }
}
