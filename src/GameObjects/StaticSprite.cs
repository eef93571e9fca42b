/*
 * A 2D sprite drawn through the game's SpriteBatch with its top-left corner at Position, scaled by
 * Scale and tinted by ModulationColor. Render skips drawing when the game or texture is null or
 * the sprite is hidden, and Update does nothing. The HUD composes several of these and sets their
 * properties each frame.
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
    class StaticSprite : IRenderable
    {
        #region Accessors
         public Texture2D Texture
        {
            get { return this.texture; }
            set { this.texture = value; }
        }
        public Vector2 Position
        {
            get { return this.position; }
            set
            {
                this.position = value;
            }
        }
        public Color ModulationColor
        {
            get { return this.modulationColor; }
            set { this.modulationColor = value; }
        }
        public Boolean Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }
        #endregion
        private Vector2 position = new Vector2(0, 0);
        private Vector2 scale = new Vector2(1, 1);
        private Texture2D texture;
        /// <summary>
        /// White leaves the texture colors unchanged.
        /// </summary>
        private Color modulationColor = Color.White;
        /// <summary>
        /// Stored for callers; Render does not read it.
        /// </summary>
        private SpriteRenderOrder spriteRenderOrder;
        private Boolean visible = true;

        public StaticSprite(string name, Texture2D texture)
        {
            this.name = name;
            this.texture = texture;
        }

        #region SpriteRenderOrder
        /// <summary>
        /// Renderorder of the sprite, caution, this parameter must be internal, it is not ment to set by providing objects
        /// </summary>
        internal SpriteRenderOrder SpriteRenderOrder
        {
            get
            {
                return spriteRenderOrder;
            }
            set
            {
                this.spriteRenderOrder = value;
            }
        }
        #endregion

        public Vector2 Scale
        {
            get
            {
                return scale;
            }
            set
            {
                this.scale = value;
            }
        }

        #region Update and Draw

        public override void Update(GameTime gameTime)
        {
         
        }

        /// <summary>
        /// Must be called between Begin and End of the game's SpriteBatch, since SpriteBatch.Draw
        /// is only valid inside that pair.
        /// </summary>
        public override void Render(AstropongGame game, GameTime gameTime)
        {
            if (game == null)
                return;

            if (this.texture == null)
                return;

            if (!this.visible)
                return;

            // A null source rectangle draws the whole texture. The zero origin makes Position and
            // scaling refer to the top-left corner, with no rotation and layer depth 0.
            game.SpriteBatch.Draw(this.texture, position, null, this.modulationColor, 0, new Vector2(0, 0), this.scale, SpriteEffects.None, 0f);
        }
        #endregion
    }
}
