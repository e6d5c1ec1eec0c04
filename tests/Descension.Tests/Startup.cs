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
        static MainMenuScreen menu;

        public static void Run()
        {
            if (menu == null)
                menu = new MainMenuScreen();
        }
    }
}
