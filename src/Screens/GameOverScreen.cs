using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Astropong.GameObjects;
using Astropong.Input;

namespace Astropong.Screens
{
    /// <summary>
    /// Shows each player's outcome, player one on the left half and player two on the right.
    /// After 500 ms, Start or A of either player moves on to nextState.
    /// </summary>
    class GameOverScreen : ScreenBase
    {
        private TimeSpan startUpInterval = new TimeSpan(0, 0, 0, 0, 500);
        private TimeSpan startUpTime = new TimeSpan(0, 0, 0, 0, 0);

        public GameOverScreen(AstropongGame game,
            TimeSpan interval,
            GameState currentState,
            GameState nextState)
            : base(game, interval, currentState, nextState)
        {
            SceneItems.Add(CreateOutcomeSprite(game.Player1, 0));
            SceneItems.Add(CreateOutcomeSprite(game.Player2, 512));
        }

        private StaticSprite CreateOutcomeSprite(GamePlayer player, float left)
        {
            Texture2D texture = player.Status == GameOver.Winner
                ? game.GraphicsPreloader.Texture_GameOver_Winner
                : game.GraphicsPreloader.Texture_GameOver_Looser;
            StaticSprite sprite = new StaticSprite("outcome", texture);
            sprite.Position = new Vector2(left, 0);
            // The outcome pictures are full-screen sized; each is squeezed into its half.
            sprite.Scale = new Vector2(0.5f, 1);
            return sprite;
        }

        public override GameState Update(GameTime gameTime)
        {
            if (startUpTime == TimeSpan.Zero)
            {
                startUpTime = gameTime.TotalGameTime;
            }
            else if (startUpTime + startUpInterval <= gameTime.TotalGameTime)
            {
                PlayerInputState is1 = game.InputManager.PlayerOne.InputState;
                PlayerInputState is2 = game.InputManager.PlayerTwo.InputState;
                if (is1.StartPressed || is1.APressed || is2.StartPressed || is2.APressed)
                {
                    return nextState;
                }
            }

            return base.Update(gameTime);
        }
    }
}
