/*
 * Names three skyboxes, numbered 0 to 2, with the same names and values as Level.
 */
namespace Astropong.GameObjects
{
    enum SkyboxType
    {
        Earth = 0,
        Mars = 1,
        Jupiter = 2
    }
}
