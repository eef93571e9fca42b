/*
 * Names the game outcomes; None is 0, which is also the enum's default value.
 */
namespace Astropong
{
    enum GameOver
    {
        None = 0,
        Winner = 1,
        Looser = 2
    }
}
