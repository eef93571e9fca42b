using System;
using Microsoft.Xna.Framework.Graphics;
using Astropong.GameObjects;

namespace Astropong.Screens
{
    /// <summary>
    /// One full-screen picture; the base timer moves on to the next state.
    /// </summary>
    class SplashScreen : ScreenBase
    {
        private StaticSprite splashSprite;

        public SplashScreen(AstropongGame game,
            TimeSpan interval,
            GameState currentState,
            GameState nextState,
            Texture2D splashTexture)
            : base(game, interval, currentState, nextState)
        {
            splashSprite = new StaticSprite("splashTexture", splashTexture);
            SceneItems.Add(splashSprite);
        }
    }
}
