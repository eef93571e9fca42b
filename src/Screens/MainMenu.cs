/*
 * Shows the splash sprite and, after a half-second start-up delay, watches the first two players'
 * input. Back on either pad exits the game, while Start or A moves to the Selection state. In
 * every other case the base screen's Update decides the next state.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Astropong.SoundSystem;
using Astropong.Input;
using Astropong.GameObjects;

namespace Astropong.Screens
{
    class MainMenu : ScreenBase
    {
        private StaticSprite splashSprite;
        private Explosion explosion;

        private TimeSpan startUpInterval = new TimeSpan(0, 0, 0, 0, 500);
        private TimeSpan startUpTime = new TimeSpan(0, 0, 0, 0, 0);

        private TimeSpan zeroTime = new TimeSpan(0, 0, 0, 0, 0);

        public MainMenu(AstropongGame game,
            TimeSpan interval,
            GameState currentState,
            GameState nextState,
            Texture2D splashTexture)
            : base(game, interval, currentState, nextState)
        {
            splashSprite = new StaticSprite("splashTexture", splashTexture);
            SceneItems.Add(splashSprite);
        }

        /// <summary>
        /// The first call stamps startUpTime and returns false; later calls return true once
        /// TotalGameTime reaches startUpTime plus 500 ms. Example: stamped at 2000 ms, a call at
        /// 2499 ms returns false and one at 2500 ms returns true. startUpTime is never cleared, so
        /// the delay happens once per instance.
        /// </summary>
        private bool isStartupIntervalElapsed(GameTime gameTime)
        {
            if (startUpInterval == zeroTime)
            {
                return true;
            }

            if (startUpTime == zeroTime)
            {
                startUpTime = gameTime.TotalGameTime;
                return false;
            }

            if (startUpTime + startUpInterval > gameTime.TotalGameTime)
            {
                return false;
            }

            return true;
        }

        public override GameState Update (GameTime gameTime)
        {
            if (isStartupIntervalElapsed(gameTime))
            {
                for (int i = 0; i < 2; i++)
                {
                    PlayerInputState is1 = null;
                    if (i == 0) is1 = game.InputManager.PlayerOne.InputState;
                    if (i == 1) is1 = game.InputManager.PlayerTwo.InputState;

                    // A player whose InputState is null is skipped rather than ending the loop.
                    if (is1 == null) continue;

                    if (is1.BackPressed)
                    {
                        game.Exit();
                    }
                    if (is1.StartPressed || is1.APressed)
                    {
                        return GameState.Selection;
                    }
                }
            }

            return base.Update(gameTime);
        }

    }
}
