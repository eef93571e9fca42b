/*
 * Names three explosion kinds, numbered explicitly from 0 to 2.
 */
namespace Astropong.GameObjects
{
    enum ExplosionType
    {
        Rocket =0,
        Asteroid = 1,
        Final = 2
        
    }
}
