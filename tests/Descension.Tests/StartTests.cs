/*
 * Checks the start-up path: that building the main menu fills the game's static data lists, and
 * that the exit confirmation box takes a click and leaves the screen stack when the screen manager
 * drives it. Frame and Mouse build the GameTime and MouseState values the second test feeds in by
 * hand.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using GameStateManagement;
using Descension;

namespace Descension.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainMenuLoadsEveryStartUpFile()
        {
            // Run builds the main menu only on its first call, so these lists may already have
            // been filled by an earlier test; the asserts check the loaded data, not how often it
            // was loaded.
            Startup.Run();

            Assert.Equal("Stonesense", AbilityController.ability_list[11].Name);
            Assert.False(string.IsNullOrEmpty(SpellController.spell_list[0].Name));
            Assert.Equal((int)Global.ITEM_TYPE.WEAPON, InventoryController.item_list[1].Type);
            Assert.True(InventoryController.weapon_material_d.ContainsKey("Bronze "));
            Assert.True(CraftingController.num_recipes > 0);
            Assert.False(string.IsNullOrEmpty(RaceList.races[39].Name));
            Assert.True(CreatureController.num_creatures > 1);
            Assert.NotEmpty(ItemGenerator.loot_table_1);
            Assert.True(World.player.Player);
            Assert.True(World.player.LevelTable[1] > 0);
            Assert.True(File.Exists("Data/Temp/item_list.txt"));
        }

        /// <summary>
        /// Builds a frame whose elapsed time is the given number of seconds, with total time zero.
        /// </summary>
        static GameTime Frame(double seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// Only the position and the left button vary; the scroll wheel is 0 and the other four
        /// buttons are released.
        /// </summary>
        internal static MouseState Mouse(int x, int y, ButtonState left)
        {
            return new MouseState(x, y, 0, left, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
        }

        /// <summary>
        /// The exit confirmation as the main menu pushes it: the screen gets its manager and
        /// player, a click on OK accepts once even while the button is held, and the box stays on
        /// the stack until its half-second transition off has run.
        /// </summary>
        [Fact]
        public void ExitBoxAcceptsOneClickAndLeavesAfterItsTransition()
        {
            Startup.Run();
            ScreenManager manager = new ScreenManager(null);
            MessageBoxScreen box = new MessageBoxScreen("Are you sure you want to exit Descension?", "");
            int accepted = 0;
            box.Accepted += (sender, e) => accepted++;

            manager.AddScreen(box);
            Assert.Same(manager, box.ScreenManager);
            Assert.Equal(PlayerIndex.One, box.ControllingPlayer);

            // One 0.6 second frame is enough to finish the transition on, as the Active check
            // shows, so the box will now handle input.
            box.Update(Frame(0.6), false, false);
            Assert.Equal(ScreenState.Active, box.ScreenState);

            InputState input = new InputState();
            // The point the test clicks as the OK button, 200 pixels right of the screen centre at
            // height 470.
            int ok_x = Global.SCREEN_WIDTH / 2 + 200;
            input.LastMouseState = Mouse(ok_x, 470, ButtonState.Released);
            input.CurrentMouseState = Mouse(ok_x, 470, ButtonState.Pressed);
            // Last released and current pressed makes a new click, which raises Accepted.
            box.HandleInput(input);
            // Next frame, button still down.
            input.LastMouseState = input.CurrentMouseState;
            box.HandleInput(input);
            // Still 1 after the held frame, so only a change from released to pressed counts as a
            // click.
            Assert.Equal(1, accepted);

            // After the first 0.3 seconds the half-second transition off has not finished and the
            // box is still listed; after the second, 0.6 seconds have passed and the box is
            // removed.
            box.Update(Frame(0.3), false, false);
            Assert.Contains(box, manager.GetScreens());
            box.Update(Frame(0.3), false, false);
            Assert.DoesNotContain(box, manager.GetScreens());
        }
    }
}
