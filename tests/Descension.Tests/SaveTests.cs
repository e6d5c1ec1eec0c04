/*
 * Round-trips game state through the save and continue paths: SetUpGame builds a known player and
 * cave map, a test changes some of that state and calls GameSave.Write, then wipes what a fresh
 * start would not have, calls GameLoad.Read and asserts the values came back. Both tests share
 * static game state and the files under Saved, so CleanUp runs in a finally block to remove what a
 * save wrote.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;
using Descension;

namespace Descension.Tests
{
    /// <summary>
    /// Save (pause menu) and Continue (main menu): GameSave.Write and GameLoad.Read as the two
    /// screens call them, on a cave level with a monster and a trap.
    /// </summary>
    public class SaveTests
    {
        /// <summary>
        /// Used both as the map name and as the file name of the cave map under
        /// Saved/Maps/Underground and Data/Maps/Underground.
        /// </summary>
        const string cave = "Save Test Cave level 1";

        /// <summary>
        /// Resets the statics the tests read, so each test starts from the same state whichever
        /// test ran before: the player at 40,50, the first ten slots of both action bars empty, and
        /// the current map a level 1 cave with no monsters, traps, items, spawners or transitions.
        /// </summary>
        static void SetUpGame()
        {
            Startup.Run();
            World.player.Initialize(40, 50);
            for (int i = 0; i < 10; i++)
            {
                ActionBar.action_bar1[i] = new ActionButton();
                ActionBar.action_bar2[i] = new ActionButton();
            }
            World.transitions.Clear();
            Map.Name = cave;
            Map.map_type = 1;
            Map.current_level = 1;
            Map.monsters.Clear();
            Map.traps.Clear();
            Map.ground_items.Clear();
            Map.monster_spawners.Clear();
            // CreateDirectory does nothing when the folder already exists, so calling SetUpGame
            // once per test is harmless.
            foreach (string dir in new[] { "Saved/Maps/Regions", "Saved/Maps/Towns", "Saved/Maps/Underground" })
                Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// Removes the player save and both copies of the cave map so that no later test picks them
        /// up.
        /// </summary>
        static void CleanUp()
        {
            File.Delete("Saved/player.sav");
            File.Delete("Saved/Maps/Underground/" + cave + ".dat");
            File.Delete("Data/Maps/Underground/" + cave + ".dat");
        }

        [Fact]
        public void SaveThenContinueBringsBackTheGame()
        {
            SetUpGame();
            try
            {
                Player p = World.player;
                p.Name = "Tester";
                p.Gold = 77;
                p.StatBase[0] = 14;
                p.Skill[17] = 2;
                p.InventoryItem(2, 1).BaseItem = 5;
                p.InventoryItem(2, 1).StackSize = 3;
                p.EquippedItem(0, 0).BaseItem = 1;
                p.spells.Add(4);
                p.abilities.Add(25);
                Creature wolf = new Creature(1, 41, 50);
                p.minions.Add(wolf);
                ActionBar.action_bar1[0].type = 3;
                ActionBar.action_bar1[0].index = 25;
                Map.monsters.Add(new Creature(2, 45, 52));
                Map.traps.Add(new Trap("Spike Trap", 43, 51, 1, 6, 0, 0, 5, new Rectangle(13, 30, 32, 32)));
                TurnController.TurnNumber = 123;

                GameSave.Write();

                // What the next start has before Continue: a fresh player and an empty map.
                World.player.Initialize(0, 0);
                Map.monsters.Clear();
                Map.traps.Clear();
                Map.map_type = 0;
                Map.Name = "";
                // With the Data copy of the cave removed, the monster and trap asserted below
                // cannot come from a map file left there.
                File.Delete("Data/Maps/Underground/" + cave + ".dat");

                GameLoad.Read();

                p = World.player;
                Assert.Equal("Tester", p.Name);
                Assert.Equal(77, p.Gold);
                // The player was reset to 0,0 above, so 40,50 here can only come from the save.
                Assert.Equal(40, p.LocationX);
                Assert.Equal(50, p.LocationY);
                Assert.Equal(14, p.StatBase[0]);
                Assert.Equal(2, p.Skill[17]);
                Assert.Equal(5, p.InventoryItem(2, 1).BaseItem);
                Assert.Equal(3, p.InventoryItem(2, 1).StackSize);
                Assert.Equal(1, p.EquippedItem(0, 0).BaseItem);
                Assert.Equal(new[] { 4 }, p.spells);
                Assert.Equal(new[] { 25 }, p.abilities);
                Assert.Single(p.minions);
                // The minion is compared with the wolf built before saving by name, position and
                // one stat, not by reference.
                Assert.Equal(wolf.Name, p.minions[0].Name);
                Assert.Equal(41, p.minions[0].LocationX);
                Assert.Equal(wolf.StatMax[8], p.minions[0].StatMax[8]);
                Assert.Equal(3, ActionBar.action_bar1[0].type);
                Assert.Equal(25, ActionBar.action_bar1[0].index);
                Assert.Equal(123, TurnController.TurnNumber);
                Assert.Equal(1, Map.map_type);
                Assert.Equal(cave, Map.Name);
                Assert.Single(Map.monsters);
                Assert.Equal(45, Map.monsters[0].LocationX);
                Assert.Single(Map.traps);
                Assert.Equal(43, Map.traps[0].LocX);
            }
            finally
            {
                CleanUp();
            }
        }

        /// <summary>
        /// A second save replaces the first: maps left in Saved/Maps from the earlier save are
        /// removed, the folder index files stay.
        /// </summary>
        [Fact]
        public void SavingAgainDropsMapsOfTheEarlierSave()
        {
            SetUpGame();
            string stale = "Saved/Maps/Towns/Old Town.dat";
            try
            {
                // Plants a town map file as an earlier save would have left it, with an empty
                // towns.txt index beside it.
                File.WriteAllText(stale, "old");
                File.WriteAllText("Saved/Maps/Towns/towns.txt", "");

                GameSave.Write();

                Assert.False(File.Exists(stale));
                Assert.True(File.Exists("Saved/Maps/Towns/towns.txt"));
                // Clearing the old maps must not remove the map that this same Write saves.
                Assert.True(File.Exists("Saved/Maps/Underground/" + cave + ".dat"));
            }
            finally
            {
                // Deletes the planted file again in case Write left it and the first assertion
                // failed.
                File.Delete(stale);
                CleanUp();
            }
        }
    }
}
