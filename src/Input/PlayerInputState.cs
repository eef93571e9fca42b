namespace Astropong.Input
{
    /// <summary>
    /// Each flag is true while its button is held; screens throttle repeats themselves.
    /// </summary>
    class PlayerInputState
    {
        public bool APressed;
        public bool BPressed;
        public bool StartPressed;
        public bool BackPressed;
        public bool UpPressed;
        public bool DownPressed;
        public bool LeftPressed;
        public bool RightPressed;
    }
}
