/*
 * Owns one input handler per gamepad index, One through Four, all created with the manager. Update
 * refreshes the four handlers in that order, so callers reading a handler's InputState see what
 * the latest Update gathered. The setters let a handler be swapped out.
 */
using Microsoft.Xna.Framework;

namespace Astropong.Input
{
    class PlayerInputManager
    {
        PlayerInputHandler playerOne;
        PlayerInputHandler playerTwo;
        PlayerInputHandler playerThree;
        PlayerInputHandler playerFour;

        internal PlayerInputHandler PlayerOne
        {
            get { return playerOne; }
            set { playerOne = value; }
        }
        internal PlayerInputHandler PlayerTwo
        {
            get { return playerTwo; }
            set { playerTwo = value; }
        }
        internal PlayerInputHandler PlayerThree
        {
            get { return playerThree; }
            set { playerThree = value; }
        }
        internal PlayerInputHandler PlayerFour
        {
            get { return playerFour; }
            set { playerFour = value; }
        }

        public PlayerInputManager(AstropongGame game)
        {
            playerOne = new PlayerInputHandler (game, PlayerIndex.One);
            playerTwo = new PlayerInputHandler(game, PlayerIndex.Two);
            playerThree = new PlayerInputHandler(game, PlayerIndex.Three);
            playerFour = new PlayerInputHandler(game, PlayerIndex.Four);
        }
        /// <summary>
        /// All four handlers are called unconditionally, so each must be non-null, including any
        /// set through a setter.
        /// </summary>
        public void Update ()
        {
            playerOne.Update ();
            playerTwo.Update();
            playerThree.Update();
            playerFour.Update();
        }

    }
}
