namespace Astropong
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (AstropongGame game = new AstropongGame())
            {
                game.Run();
            }
        }
    }
#endif
}
