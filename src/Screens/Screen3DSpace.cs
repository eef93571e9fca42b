/*
 * Fixed rectangle bounds centered on the origin, spanning 130 by 100 units.
 */
namespace Astropong.Screens
{
    class Screen3DSpace
    {
        public const int LEFT = -65;
        public const int RIGHT = 65;
        public const int TOP = 50;
        public const int BOTTOM = -50;
        public const int WIDTH = RIGHT - LEFT; // 130
        public const int HEIGHT = TOP - BOTTOM; // 100
    }
}
