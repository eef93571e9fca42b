/*
 * Names two sprite render orders, PreRender as 0 and PostRender as 1.
 */
namespace Astropong.GameObjects
{
    enum SpriteRenderOrder
    {
        PreRender = 0,
        PostRender = 1
    }
}
