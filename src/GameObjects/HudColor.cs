/*
 * Names four HUD colors, numbered 0 to 3; no actual color data is attached.
 */
namespace Astropong.GameObjects
{
    enum HudColor
    {
        Blue = 0,
        Red = 1,
        Green = 2,
        Yellow = 3
    }
}
