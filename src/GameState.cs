/*
 * Names seven game states, numbered 0 to 6; None is 0, the default.
 */
namespace Astropong
{
    enum GameState
    {
        None = 0,

        Splash_JF = 1,
        Splash_Function = 2,

        MainMenu = 3,
        Selection=4,
        Play = 5,

        GameOver = 6
    }
}
