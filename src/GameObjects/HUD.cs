/*
 * Draws the two-player heads-up display as screen sprites: for each player, a colored panel, a
 * life bar, an ammo bar and a row of rocket icons. Each Update picks the panel, bar and icon
 * textures from the player's HudColor and copies the icon texture onto every icon. It then
 * recomputes positions and bar widths from the players' life and ammo, and shows one icon per
 * available rocket. Render draws bars, panels and icons in that order. The panels, life bars and
 * icons have no texture until Update has run once, so before that they draw nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Astropong.GameObjects
{
    class HUD : StaticSprite
    {


        /// <summary>
        /// Both color fields are read again on every Update, so a change takes effect on the next
        /// frame.
        /// </summary>
        public HudColor Color_Player1;
        public HudColor Color_Player2 = HudColor.Red;

        private AstropongGame game;

        /// <summary>
        /// Current icon texture per player. UpdateColors writes it through a ref parameter, and
        /// UpdateRocketSkins then copies it onto every icon sprite.
        /// </summary>
        private Texture2D RocketSkin_Player1;
        private Texture2D RocketSkin_Player2;

        //5 Raketen
        private int rocket = AstropongGame.MAXSIMULTANEOUSROCKETS;

        #region Panels
        /// <summary>
        /// Panels start without a texture; UpdateColors assigns one on each Update.
        /// </summary>
        private StaticSprite Panel_Player1 = new StaticSprite("player1 panel", null);
        private StaticSprite Panel_Player2 = new StaticSprite("player2 panel", null);
        #endregion

        #region Life
        /// <summary>
        /// One icon sprite per possible simultaneous rocket. An icon is shown while its index is
        /// below the player's available rocket count.
        /// </summary>
        private StaticSprite[] Rocket_Player1;
        private StaticSprite[] Rocket_Player2;
        /// <summary>
        /// Horizontal scale of a life bar at 100 life. SetupPositions scales it linearly, so 50
        /// life gives 6 * 50 / 100 = 3.
        /// </summary>
        private float lineMaxScale = 6;
        
        private StaticSprite Line_Player1 = new StaticSprite("player1 line",null);
        private StaticSprite Line_Player2 = new StaticSprite("player2 line", null);
        #endregion

        #region Ammo
        private StaticSprite Ammo_Player1;
        private StaticSprite Ammo_Player2;
        /// <summary>
        /// Horizontal scale of an ammo bar when ammo equals the game's maximum. Half of that
        /// maximum gives 11.5.
        /// </summary>
        private float ammoMaxScale = 23;
        #endregion

        /// <summary>
        /// Top-left screen corners of the two panels. Every other HUD element is placed at a fixed
        /// offset from these.
        /// </summary>
        private Vector2 HudPosition_Player1 = new Vector2(10, 650);
        private Vector2 HudPosition_Player2 = new Vector2(758, 650);

        public HUD(AstropongGame game) : base("", null)
        {
            this.game = game;
            // StaticSprite stores this value, but its own Render never reads it.
            this.SpriteRenderOrder = SpriteRenderOrder.PostRender;

            Rocket_Player1 = new StaticSprite[rocket];
            Rocket_Player2 = new StaticSprite[rocket];

            // The skin fields are still null here, so the icons draw nothing until
            // UpdateRocketSkins gives them a texture.
            for (int i = 0; i < rocket; i++)
            {
                Rocket_Player1[i] = new StaticSprite("player1 rocket " + i, RocketSkin_Player1);
                Rocket_Player2[i] = new StaticSprite("player2 rocket " + i, RocketSkin_Player2);
            }

            // Both ammo bars share one texture and are the only HUD parts textured from
            // construction.
            Ammo_Player1 = new StaticSprite("player1 ammo ", game.GraphicsPreloader.Texture_HUD_LineAmmo);
            Ammo_Player2 = new StaticSprite("player2 ammo ", game.GraphicsPreloader.Texture_HUD_LineAmmo);
        }

        public override void Update(GameTime gameTime)
        {
            
            //Farben Update

            UpdateColors(Panel_Player1, Line_Player1, ref RocketSkin_Player1, Color_Player1);
            UpdateColors(Panel_Player2, Line_Player2, ref RocketSkin_Player2, Color_Player2);

            // Must run after UpdateColors so every icon takes the skin chosen this frame.
            UpdateRocketSkins();
            SetupPositions();

            for (int i = 0; i < rocket; i++)
            {
                // Equivalent to i < RocketsAvailable. With 3 rockets available, icons 0 to 2 show
                // and the rest are hidden; a count of zero or less hides them all.
                if (game.Player1.RocketsAvailable - 1 >= i)
                {
                    Rocket_Player1[i].Visible = true;
                }
                else
                {
                    Rocket_Player1[i].Visible = false;
                }

                if (game.Player2.RocketsAvailable - 1 >= i)
                {
                    Rocket_Player2[i].Visible = true;
                }
                else
                {
                    Rocket_Player2[i].Visible = false;
                }
            }
            base.Update(gameTime);
        }

        public override void Render(AstropongGame game, GameTime gameTime)
        {
            // Bars are submitted first and icons last, so when the batch draws in call order the
            // panel art lies over the bars.
            Line_Player1.Render(game, gameTime);
            Line_Player2.Render(game, gameTime);

            Ammo_Player1.Render(game, gameTime);
            Ammo_Player2.Render(game, gameTime);

            Panel_Player1.Render(game, gameTime);
            Panel_Player2.Render(game, gameTime);

            for (int i = 0; i < rocket; i++)
            {
                Rocket_Player1[i].Render(game, gameTime);
                Rocket_Player2[i].Render(game, gameTime);
            }

            // The HUD was built with a null texture, so this draws nothing while its Texture stays
            // null.
            base.Render(game, gameTime);
        }

        /// <summary>
        /// Maps a HudColor to the matching panel, life-bar and icon textures; rocketSkin is ref so
        /// the caller's skin field is replaced. A color matching none of the four branches leaves
        /// all three textures unchanged.
        /// </summary>
        private void UpdateColors(StaticSprite panel, StaticSprite line, ref Texture2D rocketSkin, HudColor color)
        {
            if (color == HudColor.Blue)
            {
                panel.Texture = game.GraphicsPreloader.Texture_HUD_Blue;
                line.Texture = game.GraphicsPreloader.Texture_HUD_LineBlue;
                rocketSkin = game.GraphicsPreloader.Texture_HUD_RocketBlue;
                return;
            }

            if (color == HudColor.Red)
            {
                panel.Texture = game.GraphicsPreloader.Texture_HUD_Red;
                line.Texture = game.GraphicsPreloader.Texture_HUD_LineRed;
                rocketSkin = game.GraphicsPreloader.Texture_HUD_RocketRed;
                return;
            }

            if (color == HudColor.Green)
            {
                panel.Texture = game.GraphicsPreloader.Texture_HUD_Green;
                line.Texture = game.GraphicsPreloader.Texture_HUD_LineGreen;
                rocketSkin = game.GraphicsPreloader.Texture_HUD_RocketGreen;
                return;
            }

            if (color == HudColor.Yellow)
            {
                panel.Texture = game.GraphicsPreloader.Texture_HUD_Yellow;
                line.Texture = game.GraphicsPreloader.Texture_HUD_LineYellow;
                rocketSkin = game.GraphicsPreloader.Texture_HUD_RocketYellow;
                return;
            }
        }

        private void UpdateRocketSkins()
        {
            for (int i = 0; i < rocket; i++)
            {
                Rocket_Player1[i].Texture = RocketSkin_Player1;
                Rocket_Player2[i].Texture = RocketSkin_Player2;
            }
        }

        private void SetupPositions()
        {
            //HUD Position 

            Panel_Player1.Position = HudPosition_Player1;
            Panel_Player2.Position = HudPosition_Player2;

            //Rocket Position
            int rocketOffsetX = 58;
            int rocketOffsetY = 75;
            int rocketPadding = 33;


            int r;
            for (r = 0; r < rocket; r++)
            {

                // Icons step 33 pixels right per index. Player one's icon 2 sits at (10 + 58 + 2 *
                // 33, 650 + 75) = (134, 725).
                Rocket_Player1[r].Position = new Vector2(HudPosition_Player1.X + rocketOffsetX + (r * rocketPadding), HudPosition_Player1.Y + rocketOffsetY);
                Rocket_Player2[r].Position = new Vector2(HudPosition_Player2.X + rocketOffsetX + (r * rocketPadding), HudPosition_Player2.Y + rocketOffsetY);
            }

            //Line Position

            int Line_OffsetX = 57;
            int Line_OffsetY = 26;

            Line_Player1.Position = new Vector2(HudPosition_Player1.X + Line_OffsetX, HudPosition_Player1.Y + Line_OffsetY);
            Line_Player2.Position = new Vector2(HudPosition_Player2.X + Line_OffsetX, HudPosition_Player2.Y + Line_OffsetY);

            // Only X is scaled and the sprite origin is its top-left corner, so the bar shortens
            // toward its left end as life falls.
            Line_Player1.Scale = new Vector2(lineMaxScale * game.Player1.Life / 100, 1);
            Line_Player2.Scale = new Vector2(lineMaxScale * game.Player2.Life / 100, 1);

            //Ammo Position

            int Ammo_OffsetX = 55;
            int Ammo_OffsetY = 65;

            Ammo_Player1.Position = new Vector2(HudPosition_Player1.X + Ammo_OffsetX, HudPosition_Player1.Y + Ammo_OffsetY);
            Ammo_Player2.Position = new Vector2(HudPosition_Player2.X + Ammo_OffsetX, HudPosition_Player2.Y + Ammo_OffsetY);

            // ammoMaxScale is a float, so the product and the division run in floating point. Ammo
            // equal to MAXAMMO gives the full width of 23.
            Ammo_Player1.Scale = new Vector2(ammoMaxScale * game.Player1.Ammo / game.MAXAMMO, 1);
            Ammo_Player2.Scale = new Vector2(ammoMaxScale * game.Player2.Ammo / game.MAXAMMO, 1);                                       
        }
    }
}
