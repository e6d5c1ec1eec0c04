using System;
using Xunit;
using GameStateManagement;
using Descension;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Descension.Tests
{
    /// <summary>
    /// Runs the game's start-up loads once, as the program does when it builds the main menu.
    /// The tests run in the build output, where the data files are.
    /// </summary>
    public static class Startup
    {
        internal static MainMenuScreen menu;

        public static void Run()
        {
            if (menu == null)
                menu = new MainMenuScreen();
        }

        /// <summary>
        /// Lays open grass with no layers over the whole map, every tile at the given Explored
        /// value, loading the tile list first if no test has.
        /// </summary>
        public static void GrassMap(int explored)
        {
            if (Map.d.Count == 0)
                Map.Initialize();
            for (int x = 0; x < 256; x++)
                for (int y = 0; y < 256; y++)
                {
                    Map.Tile[x, y] = Map.d["grass"];
                    Map.Layer[x, y] = -1;
                    Map.Explored[x, y] = explored;
                }
        }
    }
}
