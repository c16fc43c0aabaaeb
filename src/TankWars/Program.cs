#region Using Statements

#endregion

namespace TankWars
{
#if WINDOWS || LINUX
    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (var game = new TankWarsGame())
                game.Run();
        }
    }
#endif
}
