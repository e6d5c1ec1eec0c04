/*
 * Runs new-game set-up without a graphics device. It reaches character creation's private OnStart
 * and OnLast by reflection, and the main menu's New Game and Continue while a generation flag is
 * raised. It also runs underground level generation with a stairs reachability check, and the
 * player's hunger and stat calculations. FreshPlayer gives each test a new World.player after
 * Startup.Run. Tests that build a ScreenManager remove its screens before they end, and map files
 * they write are deleted in finally blocks.
 */
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;
using GameStateManagement;
using Descension;

namespace Descension.Tests
{
    /// <summary>
    /// New game: character creation's Start, then the parts of World.Go that need no texture.
    /// Left out: World.GenerateWorld (it uploads world_image), GUI.Initialize (it fills the
    /// mini_map texture), MessageWindow.Initialize (it measures with a font) and the draw.
    /// </summary>
    public class NewGameTests
    {
        /// <summary>
        /// Used both as the map name and as the file name under Data/Maps/Towns.
        /// </summary>
        const string town = "New Game Test Town";

        static Player FreshPlayer()
        {
            Startup.Run();
            MessageWindow.is_initialized = false;
            // A new instance, so nothing from an earlier test's player carries over.
            World.player = new Player();
            World.player.Initialize(0, 0);
            return World.player;
        }

        [Fact]
        public void StartWithNoNameEntersTheGeneratedTownAsAdventurer()
        {
            Player p = FreshPlayer();
            Global.ready = false;
            ScreenManager manager = new ScreenManager(null);
            CreateCharacterScreen create = new CreateCharacterScreen();
            manager.AddScreen(create);

            // A click on the Wood Elf, female column, as HandleInput does it.
            p.Sex = 0;
            p.Race = 2;
            create.CalcStatStarts();
            create.CalcStartingEquipment();
            // With no name entered, Start names the player Adventurer and writes name, race and
            // sex as the first three lines of Data/last_character.txt, here "Adventurer", "2",
            // "0".
            typeof(CreateCharacterScreen).GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(create, new object[] { 1 });

            GameScreen[] screens = manager.GetScreens();
            // Emptied again, or the manager's finalizer would unload the GameplayScreen, which
            // deletes every map file.
            foreach (GameScreen screen in screens)
                manager.RemoveScreen(screen);
            // GetScreens was taken before the removal, so the array still holds the GameplayScreen
            // that Start added last.
            Assert.IsType<GameplayScreen>(screens[screens.Length - 1]);
            Assert.Equal("Adventurer", p.Name);
            Assert.True(p.StatMax[8] > 0);
            Assert.Equal(p.StatMax[8], p.StatCur[8]);
            Assert.Equal(RaceList.races[2].hit_locations.Count, p.hit_locations.Count);
            // The elf's bow skill gives a bow, and Start puts the first weapon in the hand.
            Assert.Equal((int)Global.ITEM_TYPE.WEAPON, InventoryController.item_list[p.EquippedItem(0, 0).BaseItem].Type);
            // The first level's cost is 100 scaled by the race's ExpMod percent; an ExpMod of 120
            // would give 120.
            Assert.Equal((int)(100 * (RaceList.races[2].ExpMod / 100f)), p.LevelTable[1]);
            string[] last = File.ReadAllLines("Data/last_character.txt");
            Assert.Equal(new[] { "Adventurer", "2", "0" }, new[] { last[0], last[1], last[2] });

            // World.Go, less the world texture.
            Map.Initialize();
            MapGenerator.Initialize();
            try
            {
                Map.Name = town;
                MapGenerator.GenerateTown(90, 90, 70, 70, 0, 2);
                // LoadTown reads the generated town back by name, and the finally below removes
                // its file.
                Map.LoadTown(town);
                Assert.Equal(town, Map.Name);
                p.LocationX = Map.player_start_x;
                p.LocationY = Map.player_start_y;
                // The start tile read from the loaded town must be walkable.
                Assert.False(Map.TileInfo(Map.Tile[p.LocationX, p.LocationY]).Solid);

                // A fresh FoV map, as in SetUpMap, before it is filled and the player's view is
                // cast.
                GUI.fov = new libtcod.TCODMap(256, 256);
                GUI.UpdateFoVMap(true);
                GUI.UpdatePlayerFoV();
                Assert.Equal(0, Map.Explored[p.LocationX, p.LocationY]);
                // Either neighbour being below 200 passes.
                Assert.True(Map.Explored[p.LocationX, p.LocationY - 1] < 200 || Map.Explored[p.LocationX + 1, p.LocationY] < 200);
            }
            finally
            {
                File.Delete("Data/Maps/Towns/" + town + ".dat");
            }
        }

        [Fact]
        public void LastThenStartKeepsTheLastHairAndBeard()
        {
            Player p = FreshPlayer();
            // A 54-line file of zeros with a name, hair 3 and beard 1. OnLast loads it, and Start
            // must keep those two values.
            string[] last = new string[54];
            for (int i = 0; i < last.Length; i++)
                last[i] = "0";
            last[0] = "Bob";
            last[3] = "3";                                      // hair
            last[4] = "1";                                      // beard
            File.WriteAllLines("Data/last_character.txt", last);
            ScreenManager manager = new ScreenManager(null);
            CreateCharacterScreen create = new CreateCharacterScreen();
            manager.AddScreen(create);

            typeof(CreateCharacterScreen).GetMethod("OnLast", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(create, null);
            typeof(CreateCharacterScreen).GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(create, new object[] { 1 });
            foreach (GameScreen screen in manager.GetScreens())
                manager.RemoveScreen(screen);

            Assert.Equal(new[] { 3, 1 }, new[] { p.Hair, p.Beard });
        }

        /// <summary>
        /// New Game, Back, then New Game or Continue while the first world still generates: the
        /// second New Game starts no other generation, Continue loads nothing while it runs, and a
        /// New Game chosen after that Continue keeps the save from loading once the generation ends.
        /// </summary>
        [Fact]
        public void NewGameOrContinueWhileAWorldGeneratesLeaveItAlone()
        {
            FreshPlayer();
            ScreenManager manager = new ScreenManager(null);
            manager.AddScreen(Startup.menu);
            // Kept to show the second New Game leaves the running generation's thread in place.
            System.Threading.Thread generation = World.t;
            MethodInfo newGame = typeof(MainMenuScreen).GetMethod("NewGameMenuEntrySelected", BindingFlags.Instance | BindingFlags.NonPublic);
            // The flag alone stands for a generation in progress; no thread is started.
            World.world_thread_started = true;
            try
            {
                newGame.Invoke(Startup.menu, new object[] { 1 });
                Assert.Same(generation, World.t);
                typeof(MainMenuScreen).GetMethod("ContinueMenuEntrySelected", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Startup.menu, new object[] { 1 });
                Assert.DoesNotContain(manager.GetScreens(), screen => screen is GameplayScreen);
                newGame.Invoke(Startup.menu, new object[] { 1 });
                // Lowering the flag and running Update stands for the generation ending. Since New
                // Game was chosen after Continue, no save may load now.
                World.world_thread_started = false;
                Startup.menu.Update(new GameTime(), false, false);
                Assert.DoesNotContain(manager.GetScreens(), screen => screen is GameplayScreen);
            }
            finally
            {
                // Lowered again even on failure, so later tests see no generation running.
                World.world_thread_started = false;
                foreach (GameScreen screen in manager.GetScreens())
                    manager.RemoveScreen(screen);
            }
        }

        /// <summary>
        /// World generation's underground loop, as GenerateWorld runs it, over a theme of every
        /// map type (the watery ones with liquid): each level finishes, and on each level with a
        /// way down the up-stairs reach the down-stairs on foot.
        /// </summary>
        [Fact]
        public void EveryUndergroundLevelFinishesWithItsStairsJoined()
        {
            Startup.Run();
            Map.Initialize();
            MapGenerator.Initialize();
            // Ten passes over types 0 to 6; types 4 and 5 get deep water as their liquid.
            for (int pass = 0; pass < 10; pass++)
                for (int type = 0; type <= 6; type++)
                {
                    bool watery = type == 4 || type == 5;
                    MapGenerator.GenerateMapTheme(new LevelPresets { floor = "cave floor", wall = "cave wall",
                        type = type, has_liquid = watery, liquid = watery ? "deep water 1" : "" }, 0);
                    foreach (LevelTheme level in MapGenerator.map_themes[0].level_data)
                    {
                        // Each level's names and strings go into the Map statics before its map is
                        // generated, as GenerateWorld does.
                        Map.Name = level.map_name;
                        Map.floor_string = level.floor;
                        Map.wall_string = level.wall;
                        Map.liquid_string = level.liquid;
                        Map.current_theme = 0;
                        Map.current_level = MapGenerator.map_themes[0].level_data.IndexOf(level);
                        try { MapGenerator.GenerateUndergroundMap(level.map_type); }
                        finally { File.Delete("Data/Maps/Underground/" + level.map_name + ".dat"); }
                        // The last level, with no next map, has no down stairs to reach.
                        if (level.next_map != "none")
                            Assert.True(StairsJoined(), level.map_name + " (type " + type + ")");
                    }
                }
            // Clears whatever the 70 generated themes left in the shared transition list.
            World.transitions.Clear();
        }

        /// <summary>
        /// Breadth-first search from the single up-stairs tile over non-solid tiles, stepping to
        /// all eight neighbours, and true once the down stairs are reached. Tiles are checked when
        /// dequeued, not when queued, so a tile may be queued several times but is expanded once.
        /// </summary>
        static bool StairsJoined()
        {
            var reached = new bool[256, 256];
            var open = new System.Collections.Generic.Queue<Point>();
            for (int x = 0; x < 256; x++)
                for (int y = 0; y < 256; y++)
                    if (Map.Layer[x, y] == Map.d["stairs up 1"])
                        open.Enqueue(new Point(x, y));
            Assert.Single(open);
            while (open.Count > 0)
            {
                Point p = open.Dequeue();
                if (reached[p.X, p.Y] || Map.TileInfo(Map.Tile[p.X, p.Y]).Solid)
                    continue;
                reached[p.X, p.Y] = true;
                if (Map.Layer[p.X, p.Y] == Map.d["stairs down 1"])
                    return true;
                for (int dx = -1; dx <= 1; dx++)
                    for (int dy = -1; dy <= 1; dy++)
                        open.Enqueue(new Point(p.X + dx, p.Y + dy));
            }
            return false;
        }

        [Fact]
        public void HungerBandsFollowThePointsEatingSets()
        {
            Player p = FreshPlayer();
            Assert.Equal((int)Global.HUNGER_STATE.SATISFIED, p.HungerState);

            // Pairs sit on band edges: 900 is starving and 901 famished, 10000 very full and 10001
            // engorged, with 4750 inside satisfied.
            int[] points = { 900, 901, 4750, 10000, 10001 };
            Global.HUNGER_STATE[] states = { Global.HUNGER_STATE.STARVING, Global.HUNGER_STATE.FAMISHED,
                Global.HUNGER_STATE.SATISFIED, Global.HUNGER_STATE.VERY_FULL, Global.HUNGER_STATE.ENGORGED };
            for (int i = 0; i < points.Length; i++)
            {
                p.HungerPoints = points[i];
                p.CalcHungerState();
                Assert.Equal((int)states[i], p.HungerState);
            }
        }

        [Fact]
        public void StatsAreBasePlusGearAndEffectsAndHealthKeepsItsLoss()
        {
            Player p = FreshPlayer();
            p.StatBase[8] = 30;
            p.StatBase[10] = 20;
            p.StatBase[14] = 10;
            // One hit location, whose armor class must follow slot 14.
            p.hit_locations.Add(new HitLocation());
            p.CalcStats();
            // Health lowered to 12 after the first calculation; the second calculation must keep
            // this loss.
            p.StatCur[8] = 12;

            ItemBase sword = InventoryController.item_list[1];
            int material = InventoryController.weapon_material_d["Bronze "];
            p.EquippedItem(0, 0, new Item(1, material, 0, 0, 0, 0, 1, -1, -1, false));
            Effect e = new Effect();
            // Effect type 14 with MinAmount 3 raises slot 14 from 10 to 13.
            e.EffectType = 14;
            e.MinAmount = 3;
            p.effects.Add(e);
            p.CalcStats();

            // Slot 10's max is 20 base plus the sword's Stat[0] plus bronze's StatMod[0], and its
            // current value matches.
            Assert.Equal(20 + sword.Stat[0] + InventoryController.weapon_materials[material].StatMod[0], p.StatMax[10]);
            Assert.Equal(p.StatMax[10], p.StatCur[10]);
            Assert.Equal(13, p.StatCur[14]);
            Assert.Equal(13, p.hit_locations[0].armor_class);
            Assert.Equal(12, p.StatCur[8]);
        }
    }
}
