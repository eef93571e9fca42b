using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Astropong.GameObjects;

namespace Astropong.Screens
{
    /// <summary>
    /// Base of every screen: holds the scene items, updates and renders them, and moves on to
    /// nextState once interval has passed. A zero interval means no timer.
    /// </summary>
    class ScreenBase
    {
        protected AstropongGame game;
        protected TimeSpan interval;
        protected TimeSpan timeStarted;
        protected GameState currentState;
        protected GameState nextState;

        public List<IRenderable> SceneItems = new List<IRenderable>();

        public ScreenBase(AstropongGame game, TimeSpan interval, GameState currentState, GameState nextState)
        {
            this.game = game;
            this.interval = interval;
            this.currentState = currentState;
            this.nextState = nextState;
        }

        /// <summary>
        /// Items are visited by index, so an item's Update may add to SceneItems. The timer starts
        /// on the first Update that finds timeStarted zero.
        /// </summary>
        public virtual GameState Update(GameTime gameTime)
        {
            for (int i = 0; i < SceneItems.Count; i++)
            {
                SceneItems[i].Update(gameTime);
            }

            if (interval == TimeSpan.Zero) return currentState;

            if (timeStarted == TimeSpan.Zero)
            {
                timeStarted = gameTime.TotalGameTime;
            }

            if (gameTime.TotalGameTime >= timeStarted + interval) return nextState;

            return currentState;
        }

        /// <summary>
        /// PreRender sprites (backgrounds) first, then the 3D scene, then PostRender sprites (the
        /// HUD) on top.
        /// </summary>
        public virtual void Render(GameTime gameTime)
        {
            RenderSprites(SpriteRenderOrder.PreRender, gameTime);

            foreach (IRenderable item in SceneItems)
            {
                if (!(item is StaticSprite)) item.Render(game, gameTime);
            }

            RenderSprites(SpriteRenderOrder.PostRender, gameTime);
        }

        private void RenderSprites(SpriteRenderOrder order, GameTime gameTime)
        {
            game.SpriteBatch.Begin();
            foreach (IRenderable item in SceneItems)
            {
                StaticSprite sprite = item as StaticSprite;
                if (sprite != null && sprite.SpriteRenderOrder == order) sprite.Render(game, gameTime);
            }
            game.SpriteBatch.End();
        }

        public void Dispose()
        {
            SceneItems.Clear();
        }
    }
}
