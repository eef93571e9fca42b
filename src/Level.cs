/*
 * Names three levels, numbered 0 to 2, with the same names and values as SkyboxType.
 */
namespace Astropong
{
    enum Level
    {
        Earth = 0,
        Mars = 1,
        Jupiter = 2
    }
}
