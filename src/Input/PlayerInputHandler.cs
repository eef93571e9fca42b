using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Astropong.Input
{
    /// <summary>
    /// Refills the same InputState every Update from the game's keyboard state and this player's
    /// gamepad, so screens may keep the reference they took once.
    /// </summary>
    class PlayerInputHandler
    {
        private AstropongGame game;
        private PlayerIndex playerIndex;
        private PlayerInputKeys inputKeyMap = new PlayerInputKeys();
        private PlayerInputState inputState = new PlayerInputState();

        public bool EnableKeyboard;
        public bool EnableGamePad;

        public PlayerInputKeys InputKeyMap { get { return inputKeyMap; } }
        public PlayerInputState InputState { get { return inputState; } }

        public PlayerInputHandler(AstropongGame game, PlayerIndex playerIndex)
        {
            this.game = game;
            this.playerIndex = playerIndex;
        }

        public void Update()
        {
            // A disabled gamepad reads as the default state, in which every button is released.
            GamePadState pad = EnableGamePad ? GamePad.GetState(playerIndex) : new GamePadState();

            inputState.APressed = IsKeyDown(inputKeyMap.A) || pad.Buttons.A == ButtonState.Pressed;
            inputState.BPressed = IsKeyDown(inputKeyMap.B) || pad.Buttons.B == ButtonState.Pressed;
            inputState.StartPressed = IsKeyDown(inputKeyMap.Start) || pad.Buttons.Start == ButtonState.Pressed;
            inputState.BackPressed = IsKeyDown(inputKeyMap.Back) || pad.Buttons.Back == ButtonState.Pressed;
            inputState.UpPressed = IsKeyDown(inputKeyMap.Up) || pad.DPad.Up == ButtonState.Pressed;
            inputState.DownPressed = IsKeyDown(inputKeyMap.Down) || pad.DPad.Down == ButtonState.Pressed;
            inputState.LeftPressed = IsKeyDown(inputKeyMap.Left) || pad.DPad.Left == ButtonState.Pressed;
            inputState.RightPressed = IsKeyDown(inputKeyMap.Right) || pad.DPad.Right == ButtonState.Pressed;
        }

        /// <summary>
        /// Keys.None marks an unmapped button, which never counts as held.
        /// </summary>
        private bool IsKeyDown(Keys key)
        {
            return EnableKeyboard && key != Keys.None && game.KeyState.IsKeyDown(key);
        }
    }
}
