using System;

namespace ShapeShipper
{
    /// <summary>
    /// The main class.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The game is disposed when Run returns.
            using (var game = new Game1())
                game.Run();
        }
    }
}
