/*
 * Drives player movement through GameInput's entry points and the Player methods behind them, and
 * each test first rebuilds the shared statics with SetUpMap. All state lives in statics
 * (World.player, Map, GUI, TurnController, World.transitions), so anything a test changes and does
 * not put back stays changed for the next test. Calls that end by uploading the minimap go through
 * RunToMiniMap. Calls that stop earlier, such as a refused step, a greeting or a fountain, are
 * made directly, so any exception from them fails the test. The region and cave tests write real
 * map files and delete them in finally blocks.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using libtcod;
using Descension;

namespace Descension.Tests
{
    /// <summary>
    /// Moving through the world: the entry points GameInput runs for a step, a bump, a region
    /// edge, Space on an entrance and a dig click, then the player rules they rest on. Each test
    /// lays out a grass map of its own with the player at (10, 10).
    /// </summary>
    public class MovementTests
    {
        /// <summary>
        /// Puts the player at (10, 10) with 30 in stat slots 8 and 9 for base, max and current
        /// alike, so fountain and hunger checks start from full. Skill slot 30 and its points are
        /// zeroed so the dig test can count uses from nothing. All object lists, spawners, traps
        /// and transitions are emptied, and auto-move is switched off.
        /// </summary>
        static void SetUpMap()
        {
            Startup.Run();
            Map.Initialize();
            World.player.Initialize(10, 10);
            World.player.StatBase[8] = World.player.StatMax[8] = World.player.StatCur[8] = 30;
            World.player.StatBase[9] = World.player.StatMax[9] = World.player.StatCur[9] = 30;
            World.player.Skill[30] = 0;
            World.player.SkillPoints[30] = 0;
            Map.Name = "Test Town";
            Map.overworld = false;
            // -1 is the region value the cave test expects once the player is underground; the
            // region and cave tests set 0, 2 themselves.
            Map.current_region_x = -1;
            Map.current_region_y = -1;
            Startup.GrassMap(255);
            Map.npcs.Clear();
            Map.monsters.Clear();
            Map.monster_spawners.Clear();
            Map.ground_items.Clear();
            Map.traps.Clear();
            World.transitions.Clear();
            Global.player_auto_move = false;
            // A fresh 256 by 256 TCODMap that UpdateFoVMap(true) fills from the tiles; tests that
            // add walls or layer objects call UpdateFoVMap again so the new tiles count.
            GUI.fov = new TCODMap(256, 256);
            GUI.UpdateFoVMap(true);
        }

        /// <summary>
        /// The minimap texture needs a graphics device, which tests do not have. Its upload is the
        /// last thing these calls do before the turn check, so everything else has run when it
        /// throws.
        /// </summary>
        static void RunToMiniMap(Action action)
        {
            // The filter matches on the stack trace, so a NullReferenceException from anywhere
            // else, or any other exception type, still fails the test.
            try { action(); }
            catch (NullReferenceException e) when (e.StackTrace.Contains("MiniMap")) { }
        }

        [Fact]
        public void StepMovesAndAWallRefuses()
        {
            SetUpMap();

            RunToMiniMap(() => GameInput.CheckMapEdge(1, 0));
            Assert.Equal(11, World.player.LocationX);
            Assert.Equal(1, World.player.MovesTaken);

            // Reset so the next asserts measure only the refused step.
            World.player.MovesTaken = 0;
            int turn = TurnController.TurnNumber;
            // (12, 11) is where the diagonal (1, 1) step from (11, 10) lands, and the FoV map is
            // rebuilt so the wall blocks it.
            Map.Tile[12, 11] = Map.d["gray wall"];
            GUI.UpdateFoVMap(true);
            // Called directly: a refused step must not reach the minimap, count a move or advance
            // the turn.
            GameInput.CheckMapEdge(1, 1);
            Assert.Equal(11, World.player.LocationX);
            Assert.Equal(10, World.player.LocationY);
            Assert.Equal(0, World.player.MovesTaken);
            Assert.Equal(turn, TurnController.TurnNumber);
        }

        [Fact]
        public void BumpOpensADoorAndAWholeGate()
        {
            SetUpMap();
            Map.Layer[11, 10] = Map.d["door closed"];
            Map.Layer[9, 9] = Map.d["west gate left closed"];
            Map.Layer[9, 8] = Map.d["west gate middle closed"];
            Map.Layer[9, 7] = Map.d["west gate right closed"];
            GUI.UpdateFoVMap(true);

            // A bump on the closed door swaps it for the open door, but the player stays at x 10.
            RunToMiniMap(() => GameInput.CheckMovement(11, 10));
            Assert.Equal(Map.d["door open"], Map.Layer[11, 10]);
            Assert.Equal(10, World.player.LocationX);

            // Bumping the middle part opens both neighbours with it.
            RunToMiniMap(() => GameInput.CheckMovement(9, 8));
            Assert.Equal(Map.d["west gate left open"], Map.Layer[9, 9]);
            Assert.Equal(Map.d["west gate middle open"], Map.Layer[9, 8]);
            Assert.Equal(Map.d["west gate right open"], Map.Layer[9, 7]);
            Assert.Equal(10, World.player.LocationY);
        }

        [Fact]
        public void AnNpcBlocksTheStepAndTheGreetingTakesTheTurn()
        {
            SetUpMap();
            // The guard stands at (10, 11), the tile the (0, 1) step below targets.
            NPC guard = new NPC();
            guard.Name = "Guard";
            guard.LocationX = 10;
            guard.LocationY = 11;
            Map.npcs.Add(guard);
            int turn = TurnController.TurnNumber;

            // Called directly: the greeting takes the turn (turn + 1) without any minimap upload,
            // and the player's y stays 10.
            GameInput.CheckMapEdge(0, 1);

            Assert.Equal(10, World.player.LocationY);
            Assert.Equal(turn + 1, TurnController.TurnNumber);
        }

        [Fact]
        public void AChestDropsItsLootOnItsTileOnce()
        {
            SetUpMap();
            Map.Layer[11, 10] = Map.d["treasure chest 1"];

            RunToMiniMap(() => GameInput.CheckMovement(11, 10));

            // One item lands on the chest's own tile, and the layer becomes -1 (the value a taken
            // dig deposit also leaves), so a second bump finds no chest.
            Assert.Single(Map.ground_items);
            Assert.Equal(11, Map.ground_items[0].X);
            Assert.Equal(10, Map.ground_items[0].Y);
            Assert.Equal(-1, Map.Layer[11, 10]);
            Assert.Equal(10, World.player.LocationX);
        }

        [Fact]
        public void AFountainRestoresOnlyWhatIsMissingAndBlocksTheStep()
        {
            SetUpMap();
            Map.Layer[11, 10] = Map.d["health fountain"];
            Map.Layer[9, 10] = Map.d["energy fountain"];
            // Health at 5 of 30 gives the fountain 25 to restore, so it is used up and becomes the
            // empty fountain.
            World.player.StatCur[8] = 5;

            GameInput.CheckMovement(11, 10);
            Assert.Equal(30, World.player.StatCur[8]);
            Assert.Equal(Map.d["empty fountain"], Map.Layer[11, 10]);

            // Energy is full, so this fountain stays, and the player still does not move.
            GameInput.CheckMovement(9, 10);
            Assert.Equal(Map.d["energy fountain"], Map.Layer[9, 10]);
            Assert.Equal(10, World.player.LocationX);
        }

        [Fact]
        public void WalkingOffARegionEdgeLoadsTheNextRegionButNotPastTheGrid()
        {
            SetUpMap();
            try
            {
                // Sand at (0, 10) marks the saved region 1, 2. Finding sand after the walk shows
                // region12 was loaded from its file, since the live map is put back to grass
                // first.
                Map.Tile[0, 10] = Map.d["sand"];
                Map.SaveRegionData(1, 2);
                Map.Tile[0, 10] = Map.d["grass"];
                Map.current_region_x = 0;
                Map.current_region_y = 2;
                // Region (0, 2) with x 255 puts the player on the east edge, so the step east
                // crosses into region x 1 and wraps to x 0.
                World.player.LocationX = 255;

                RunToMiniMap(() => GameInput.CheckMapEdge(1, 0));

                Assert.Equal("region12", Map.Name);
                Assert.Equal(1, Map.current_region_x);
                Assert.Equal(0, World.player.LocationX);
                Assert.Equal(Map.d["sand"], Map.Tile[0, 10]);
                // Leaving a region saves the one being left, here region02.
                Assert.True(File.Exists("Data/Maps/Regions/region02.dat"));

                // Region x 2 is the east edge of the 3 by 3 grid.
                Map.current_region_x = 2;
                World.player.LocationX = 255;
                // From region x 2 the step would reach x 3, outside the grid, so nothing loads and
                // the player stays at 255.
                GameInput.CheckMapEdge(1, 0);
                Assert.Equal("region12", Map.Name);
                Assert.Equal(255, World.player.LocationX);
            }
            finally
            {
                File.Delete("Data/Maps/Regions/region02.dat");
                File.Delete("Data/Maps/Regions/region12.dat");
            }
        }

        [Fact]
        public void SpaceOnAnEntranceLoadsTheCaveOnlyWithAMatchingTransition()
        {
            const string cave = "Movement Test Cave level 1";
            SetUpMap();
            try
            {
                // Sand at (30, 40) marks the saved cave, which is the transition's target tile.
                Map.Tile[30, 40] = Map.d["sand"];
                Map.SaveCaveData(cave);
                Map.Tile[30, 40] = Map.d["grass"];
                Map.Layer[10, 10] = Map.d["entrance 1"];
                Map.current_region_x = 0;
                Map.current_region_y = 2;
                Map.Name = "region02";

                Transition t = new Transition();
                // A transition keyed to region03 does not match the current map region02, so
                // CheckForTransition returns false and nothing loads; renaming it below makes it
                // match.
                t.map_name = "region03";
                t.location_x = 10;
                t.location_y = 10;
                t.type = 4;
                t.transition_to_map = cave;
                t.transition_to_x = 30;
                t.transition_to_y = 40;
                World.transitions.Add(t);
                Assert.False(GameInput.CheckForTransition(10, 10));
                Assert.Equal("region02", Map.Name);

                t.map_name = "region02";
                // On a match the region is saved, the cave loads, the player lands on (30, 40) and
                // region x becomes -1.
                RunToMiniMap(() => GameInput.CheckForTransition(10, 10));

                Assert.Equal(cave, Map.Name);
                Assert.Equal(30, World.player.LocationX);
                Assert.Equal(40, World.player.LocationY);
                Assert.Equal(Map.d["sand"], Map.Tile[30, 40]);
                Assert.Equal(-1, Map.current_region_x);
                Assert.True(File.Exists("Data/Maps/Regions/region02.dat"));
            }
            finally
            {
                File.Delete("Data/Maps/Regions/region02.dat");
                File.Delete("Data/Maps/Underground/" + cave + ".dat");
            }
        }

        /// <summary>
        /// A left click released on (x, y) with the dig cursor. An open context menu makes the
        /// click skip the panel buttons, whose textures tests do not have, as the code does.
        /// </summary>
        static void ReleaseDigClick(int x, int y)
        {
            // The fields are private, so reflection sets them.
            Type g = typeof(GameInput);
            BindingFlags f = BindingFlags.NonPublic | BindingFlags.Static;
            // MouseState's fourth argument is the left button. It is pressed in the previous state
            // and released in the current one, which is the release the click check looks for.
            g.GetField("mouse_previous", f).SetValue(null, new MouseState(0, 0, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            g.GetField("mouse_current", f).SetValue(null, new MouseState(0, 0, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            // The tile is set directly rather than derived from the pixel position (0, 0).
            g.GetField("mouse_tile", f).SetValue(null, new Point(x, y));
            GUI.mouse_cursor_image = 5;
            GUI.draw_menu = true;
            GameInput.CheckForLeftMouseClick(new GameTime());
        }

        [Fact]
        public void DiggingTakesADepositOnlyWithTheSkillButAlwaysCountsTheUse()
        {
            SetUpMap();
            Map.Layer[11, 10] = Map.d["coal deposit"];
            Map.Layer[9, 10] = Map.d["iron deposit"];
            GUI.UpdateFoVMap(true);
            int turn = TurnController.TurnNumber;

            // Coal needs no skill, so the deposit is taken and one point and one turn are counted.
            ReleaseDigClick(11, 10);
            Assert.Equal(-1, Map.Layer[11, 10]);
            Assert.Single(Map.ground_items);
            Assert.Equal(Map.TileInfo(Map.d["coal deposit"]).DugItem, Map.ground_items[0].BaseItem);
            Assert.Equal(1, World.player.SkillPoints[30]);
            Assert.Equal(turn + 1, TurnController.TurnNumber);

            // Iron needs Mining 1: nothing comes out, yet the use and the turn still count.
            ReleaseDigClick(9, 10);
            Assert.Equal(Map.d["iron deposit"], Map.Layer[9, 10]);
            // Still the single coal item: the iron dig added nothing.
            Assert.Single(Map.ground_items);
            Assert.Equal(2, World.player.SkillPoints[30]);
            Assert.Equal(turn + 2, TurnController.TurnNumber);
        }

        [Fact]
        public void ClickToMoveStartsOnlyWhenARouteExists()
        {
            SetUpMap();
            // A target ten tiles east on open grass has a route, so MoveTo switches auto-move on.
            Global.player_move_to_x = 20;
            Global.player_move_to_y = 10;
            World.player.MoveTo();
            Assert.True(Global.player_auto_move);

            // Walls on the eight tiles around (40, 40) leave the target open but unreachable.
            for (int y = 39; y <= 41; y++)
                for (int x = 39; x <= 41; x++)
                    if (x != 40 || y != 40) Map.Tile[x, y] = Map.d["gray wall"];
            GUI.UpdateFoVMap(true);
            Global.player_move_to_x = 40;
            Global.player_move_to_y = 40;
            World.player.MoveTo();
            // Auto-move was still on from the first call, so false here shows MoveTo switched it
            // off when no route was found.
            Assert.False(Global.player_auto_move);
        }

        [Fact]
        public void HungerFallsOncePerTurnAndFoodRaisesIt()
        {
            SetUpMap();
            World.player.HungerPoints = 2600;
            // The race's HungerMod is the amount taken each turn.
            int mod = RaceList.races[World.player.Race].HungerMod;
            TurnController.TurnNumber = 4321;

            // Waiting (S) ends the turn; a second update within the next turn costs nothing more.
            TurnController.EndTurn();
            Assert.Equal(2600 - mod, World.player.HungerPoints);
            World.player.UpdatePlayer();
            World.player.UpdatePlayer();
            Assert.Equal(2600 - 2 * mod, World.player.HungerPoints);
            Assert.Equal((int)Global.HUNGER_STATE.SATISFIED, World.player.HungerState);

            // An empty stomach costs a point of health each turn.
            World.player.HungerPoints = 0;
            // Advancing the turn by hand makes this update a new turn, so health goes from 30 to
            // 29.
            TurnController.TurnNumber++;
            World.player.UpdatePlayer();
            Assert.Equal(29, World.player.StatCur[8]);
            Assert.Equal(0, World.player.HungerState);

            // Bread (item 111) lifts the state by two and sets the points to that state's top.
            World.player.HungerPoints = 2600;
            // The state is recalculated from 2600 first, because eating lifts it from the current
            // state.
            World.player.CalcHungerState();
            Item bread = World.player.InventoryItem(0, 0);
            bread.BaseItem = 111;
            bread.StackSize = 2;
            // Eating one of a stack of 2 leaves 1. 10000 is also the top of the very-full band in
            // HungerBandsFollowThePointsEatingSets, where 10001 is already engorged.
            InventoryController.EatFood(bread, new Point(0, 0), true);
            Assert.Equal(10000, World.player.HungerPoints);
            Assert.Equal(1, World.player.InventoryItem(0, 0).StackSize);
        }

        [Fact]
        public void RestPassesTurnsUntilHealthIsFullBesideACorpse()
        {
            SetUpMap();
            Creature corpse = new Creature(1, 11, 10);
            corpse.Dead = true;
            Map.monsters.Add(corpse);
            Map.Explored[11, 10] = 10;
            World.player.InCombat = false;
            World.player.StatBase[34] = 1;
            // Recalculated so StatMax reflects the changed base before health is set below it.
            World.player.CalcStats();
            World.player.StatCur[8] = 28;
            World.player.HungerPoints = 4000;
            int turn = TurnController.TurnNumber;

            // Rest must return with health full, so the dead creature beside the player must
            // neither stop it nor put the player in combat.
            World.player.Rest();

            Assert.Equal(World.player.StatMax[8], World.player.StatCur[8]);
            Assert.True(TurnController.TurnNumber > turn);
            Assert.False(World.player.InCombat);
            // World.player is shared by later tests, so slot 34 is put back.
            World.player.StatBase[34] = 0;
        }
    }
}
