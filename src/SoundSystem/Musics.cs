/*
 * Names two music tracks with no explicit values, so MENU is 0 and GAME is 1.
 */
namespace Astropong.SoundSystem
{
    enum Musics
    {
        MENU,
        GAME
    }
}
