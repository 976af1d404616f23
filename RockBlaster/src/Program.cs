using System;

namespace RockBlaster
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            using (MeteorSwarm game = new MeteorSwarm())
            {
                game.Run();
            }
        }
    }
}
