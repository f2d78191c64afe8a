#region Using Statements
#endregion

namespace MissileDefender
{
#if WINDOWS || XBOX

    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (MineSlayer game = new MineSlayer())
            {
                game.Run();
            }
        }
    }
#endif
}
