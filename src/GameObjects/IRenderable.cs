using Microsoft.Xna.Framework;

namespace Astropong.GameObjects
{
    /// <summary>
    /// Base of every scene item. Screens update the items by index every frame and render them in
    /// Render.
    /// </summary>
    abstract class IRenderable
    {
        protected string name;

        public virtual void Update(GameTime gameTime)
        {
        }

        public abstract void Render(AstropongGame game, GameTime gameTime);
    }
}
