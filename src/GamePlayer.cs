using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Astropong.GameObjects;

namespace Astropong
{
    /// <summary>
    /// What the selection screen hands to the play screen for one player, and that player's match
    /// state.
    /// </summary>
    class GamePlayer
    {
        public StaticModel Station;
        public StaticModel Aim;
        public Texture2D BoomTexture;
        public Texture2D RocketTexture;

        public PlayerIndex PlayerIndex;
        public int Life;
        public int Ammo;
        public int RocketsAvailable;
        public GameOver Status;
    }
}
