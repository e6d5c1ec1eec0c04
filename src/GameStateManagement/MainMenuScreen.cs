/*
 * Shows the title menu, and its constructor brings up the game's global subsystems before any
 * button can be pressed. HandleInput records the mouse position and turns a new left click inside
 * one of five fixed button rectangles into an action. Draw repeats the same rectangle tests to
 * highlight the button under the cursor, so the two sets of tests must stay in step. New Game
 * pushes character creation and starts the world-generation thread, while Continue loads the saved
 * game or, if that thread is still running, sets continue_waiting so Update retries once it ends.
 * Exit goes through a confirmation box that closes the game when accepted.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Descension;

namespace GameStateManagement
{
    internal class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Top-left corners of the buttons, set in the constructor; each button's size comes from
        /// the menu_button texture whenever a hit test runs.
        /// </summary>
        int new_game_button_x = 0;
        int new_game_button_y = 0;
        int continue_button_x = 0;
        int continue_button_y = 0;
        int options_button_x = 0;
        int options_button_y = 0;
        int exit_button_x = 0;
        int exit_button_y = 0;
        int map_test_button_x = 0;
        int map_test_button_y = 0;
        /// <summary>
        /// Decided once in the constructor from the Saved folder, so a save written later does not
        /// enable Continue on this instance.
        /// </summary>
        bool continue_enabled = false;
        /// <summary>
        /// Set when Continue is clicked while world generation is running; Update polls it every
        /// frame.
        /// </summary>
        bool continue_waiting = false;
        /// <summary>
        /// Last mouse position read in HandleInput, which Draw also uses for hover highlighting and
        /// the cursor.
        /// </summary>
        int mouse_x = 0;
        int mouse_y = 0;

        public MainMenuScreen()
            : base("Descension Main Menu")
        {
            // Each subsystem is logged and then initialized in this fixed order, and World.player
            // is used only after World.Initialize has run.
            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Main Menu Initializing"));

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Ability Controller Initializing"));
            AbilityController.Initialize();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Spell Controller Initializing"));
            SpellController.Initialize();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Inventory Controller Initializing"));
            InventoryController.Initialize();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Crafting Controller Initializing"));
            CraftingController.Initialize();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Loading Race List"));
            RaceList.LoadRaceList();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Creature Controller Initializing"));
            CreatureController.Initialize();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Initializing Projectile Controller"));
            ProjectileController.Initialize();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "World Initializing"));
            World.Initialize();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Player Initializing"));
            World.player.Initialize(0, 0);

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Item Generator Initializing"));
            ItemGenerator.Initialize();

            // Every button shares the same x, half the screen width minus 64 (for example, 1366 /
            // 2 - 64 = 619), and the buttons stack in 50-pixel steps, with a wider gap before the
            // map test button at 550.
            new_game_button_x = Global.SCREEN_WIDTH /2 - 64;
            new_game_button_y = 300;
            

            continue_button_x = Global.SCREEN_WIDTH / 2 - 64;
            continue_button_y = 350;

            options_button_x = Global.SCREEN_WIDTH / 2 - 64;
            options_button_y = 400;

            exit_button_x = Global.SCREEN_WIDTH / 2 - 64;
            exit_button_y = 450;

            map_test_button_x = Global.SCREEN_WIDTH / 2 - 64;
            map_test_button_y = 550;

            // Continue is available only when a Saved folder exists and holds at least one file;
            // the files' contents are not checked here.
            if (!Directory.Exists("Saved") || Directory.GetFiles("Saved").Length == 0)
                continue_enabled = false;
            else
                continue_enabled = true;
        }

        public override void HandleInput(InputState input)
        {
            mouse_x = input.CurrentMouseState.X;
            mouse_y = input.CurrentMouseState.Y;

            // Comparing against the last keyboard state makes F12 toggle once per press instead of
            // on every frame it is held.
            if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.F12) &&
                input.LastKeyboardStates[0].IsKeyUp(Keys.F12))
            {
                Graphics.graphics.ToggleFullScreen();
            }

            if (input.IsNewLeftMouseClick())
            {
                // Bounds are inclusive on all four edges and tested in order, so the first
                // matching button wins, and a click on a disabled Continue does nothing.
                if (mouse_x >= new_game_button_x && mouse_x <= new_game_button_x + Graphics.menu_button.Width && mouse_y >= new_game_button_y && mouse_y <= new_game_button_y + Graphics.menu_button.Height)
                {
                    // None of the handlers reads its sender argument, so the value passed is
                    // arbitrary.
                    NewGameMenuEntrySelected(1);
                }
                else if (mouse_x >= continue_button_x && mouse_x <= continue_button_x + Graphics.menu_button.Width && mouse_y >= continue_button_y && mouse_y <= continue_button_y + Graphics.menu_button.Height)
                {
                    if (continue_enabled)
                        ContinueMenuEntrySelected(1);
                }
                else if (mouse_x >= options_button_x && mouse_x <= options_button_x + Graphics.menu_button.Width && mouse_y >= options_button_y && mouse_y <= options_button_y + Graphics.menu_button.Height)
                {
                    OptionsMenuEntrySelected(1);
                }
                else if (mouse_x >= exit_button_x && mouse_x <= exit_button_x + Graphics.menu_button.Width && mouse_y >= exit_button_y && mouse_y <= exit_button_y + Graphics.menu_button.Height)
                {
                    // The Exit button reuses the cancel path, so it also asks for confirmation.
                    OnCancel(PlayerIndex.One);
                }
                else if (mouse_x >= map_test_button_x && mouse_x <= map_test_button_x + Graphics.menu_button.Width && mouse_y >= map_test_button_y && mouse_y <= map_test_button_y + Graphics.menu_button.Height)
                {
                    MapTestSelected(0);
                }
            }
        }

        private void NewGameMenuEntrySelected(object sender)
        {
            // Clearing the flag stops an earlier waiting Continue from loading a save over the new
            // game once generation finishes.
            continue_waiting = false;
            this.ScreenManager.AddScreen(new CreateCharacterScreen());
            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Starting World Gen Thread"));
            // The thread starts after the character screen is pushed, and while it runs
            // World.world_thread_started holds back Continue.
            World.StartThread();
        }

        private void ContinueMenuEntrySelected(object sender)
        {
            // A world generation still running from a New Game needs this thread to finish (it
            // uploads its textures here), so the save is loaded from Update once it has ended,
            // and the generation cannot overwrite it.
            if (World.world_thread_started)
            {
                continue_waiting = true;
                return;
            }

            // From here the steps run in a fixed order: the gameplay screen and action bar are set
            // up before GameLoad.Read, and the map, GUI and message window follow it.
            this.ScreenManager.AddScreen(new GameplayScreen());

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Action Bar Initializing"));
            ActionBar.Initialize();

            GameLoad.Read();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Map Initializing"));
            Map.Initialize();
            // Updates the text read by whatever shows Global.loading_string during the load.
            Descension.Global.loading_string = "Initializing Map";

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Loading Starting Map"));

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "GUI Initializing"));
            GUI.Initialize();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Message Window Initializing"));
            // MessageWindow.Initialize wipes any messages added before this point and posts its
            // welcome line.
            MessageWindow.Initialize();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Finalizing Player"));
            // The player's stats and abilities, the field of view and the whole minimap are
            // refreshed only after the save, map and GUI are in place.
            World.player.UpdatePlayer();
            World.player.UpdateAbilities();
            GUI.UpdatePlayerFoV();
            GUI.UpdateWholeMiniMap();

            LoadLog.AddMessage(new Descension.Message(DateTime.Now, "Game Started"));
            // Global.ready is raised last, after every step above has finished.
            Global.ready = true;

            // Writes the accumulated load log once, at the end of the load.
            LoadLog.WriteMessageLog();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update runs first; if a Continue is pending and generation has ended, the
            // flag is cleared before the retry so the load runs only once.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (continue_waiting && !World.world_thread_started)
            {
                continue_waiting = false;
                ContinueMenuEntrySelected(1);
            }
        }

        private void OptionsMenuEntrySelected(object sender)
        {
            // Pushed on top of this menu, so closing the options screen returns here.
            this.ScreenManager.AddScreen(new OptionsMenuScreen());
        }

        /// <summary>
        /// Opens a separate test screen, and nothing here prepares the world for it.
        /// </summary>
        private void MapTestSelected(object sender)
        {
            this.ScreenManager.AddScreen(new MapTest());
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The exit dialog is pushed over this menu and only its Accepted event is handled, so
            // declining simply returns to the menu.
            const string message = "Are you sure you want to exit Descension?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message, "");

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox);
        }

        public override void Draw(GameTime gameTime)
        {
            GraphicsDevice graphics_device = ScreenManager.GraphicsDevice;
            SpriteBatch sprite_batch = ScreenManager.SpriteBatch;
            SpriteFont font = Graphics.fontLargeBold;

            // Every element is multiplied by TransitionAlpha so the menu fades with screen
            // transitions; for each button, hovering swaps the dark texture for the bright one and
            // light grey text for white.
            ScreenManager.GraphicsDevice.Clear(Color.Black);

            sprite_batch.Begin();

            sprite_batch.Draw(Graphics.descension, new Vector2(Global.SCREEN_WIDTH /2 - 175, 75), Color.White * TransitionAlpha);
            // The title is drawn twice, the dark grey copy one pixel left and one pixel down,
            // which gives it a drop shadow.
            sprite_batch.DrawString(Graphics.fontHugeBold, "Main Menu", new Vector2(Global.SCREEN_WIDTH / 2 - 65, 250), Color.DarkGray * TransitionAlpha);
            sprite_batch.DrawString(Graphics.fontHugeBold, "Main Menu", new Vector2(Global.SCREEN_WIDTH / 2 - 64, 249), Color.White * TransitionAlpha);
            
            //Check for new game button selection
            if (mouse_x >= new_game_button_x && mouse_x <= new_game_button_x + Graphics.menu_button.Width && mouse_y >= new_game_button_y && mouse_y <= new_game_button_y + Graphics.menu_button.Height)
            {
                sprite_batch.Draw(Graphics.menu_button, new Vector2(new_game_button_x, new_game_button_y), Color.White * TransitionAlpha);
                // Black text one pixel right and down from the visible label forms its shadow, and
                // every button label uses this same pattern.
                sprite_batch.DrawString(font, "New Game", new Vector2(new_game_button_x + 11, new_game_button_y + 6), Color.Black * TransitionAlpha);
                sprite_batch.DrawString(font, "New Game", new Vector2(new_game_button_x + 10, new_game_button_y + 5), Color.White * TransitionAlpha);
            }
            else
            {
                sprite_batch.Draw(Graphics.menu_button_dark, new Vector2(new_game_button_x, new_game_button_y), Color.White * TransitionAlpha);
                sprite_batch.DrawString(font, "New Game", new Vector2(new_game_button_x + 11, new_game_button_y + 6), Color.Black * TransitionAlpha);
                sprite_batch.DrawString(font, "New Game", new Vector2(new_game_button_x + 10, new_game_button_y + 5), Color.LightGray * TransitionAlpha);
            }

            //Check for continue button selection
            if (mouse_x >= continue_button_x && mouse_x <= continue_button_x + Graphics.menu_button.Width && mouse_y >= continue_button_y && mouse_y <= continue_button_y + Graphics.menu_button.Height)
            {
                // A disabled Continue is drawn dark at half opacity whether or not it is hovered.
                if(continue_enabled)
                {
                    sprite_batch.Draw(Graphics.menu_button, new Vector2(continue_button_x, continue_button_y), Color.White * TransitionAlpha);
                    sprite_batch.DrawString(font, "Continue", new Vector2(continue_button_x + 20, continue_button_y + 6), Color.Black * TransitionAlpha);
                    sprite_batch.DrawString(font, "Continue", new Vector2(continue_button_x + 19, continue_button_y + 5), Color.White * TransitionAlpha);
                }
                else
                {
                    sprite_batch.Draw(Graphics.menu_button_dark, new Vector2(continue_button_x, continue_button_y), Color.White * TransitionAlpha * 0.5f);
                    sprite_batch.DrawString(font, "Continue", new Vector2(continue_button_x + 20, continue_button_y + 6), Color.Black * TransitionAlpha * 0.5f);
                    sprite_batch.DrawString(font, "Continue", new Vector2(continue_button_x + 19, continue_button_y + 5), Color.LightGray * TransitionAlpha * 0.5f);
                }
            }
            else
            {
                if (continue_enabled)
                {
                    sprite_batch.Draw(Graphics.menu_button_dark, new Vector2(continue_button_x, continue_button_y), Color.White * TransitionAlpha);
                    sprite_batch.DrawString(font, "Continue", new Vector2(continue_button_x + 20, continue_button_y + 6), Color.Black * TransitionAlpha);
                    sprite_batch.DrawString(font, "Continue", new Vector2(continue_button_x + 19, continue_button_y + 5), Color.LightGray * TransitionAlpha);
                }
                else
                {
                    sprite_batch.Draw(Graphics.menu_button_dark, new Vector2(continue_button_x, continue_button_y), Color.White * TransitionAlpha * 0.5f);
                    sprite_batch.DrawString(font, "Continue", new Vector2(continue_button_x + 20, continue_button_y + 6), Color.Black * TransitionAlpha * 0.5f);
                    sprite_batch.DrawString(font, "Continue", new Vector2(continue_button_x + 19, continue_button_y + 5), Color.LightGray * TransitionAlpha * 0.5f);
                }
            }

            //Check for options button selection
            if (mouse_x >= options_button_x && mouse_x <= options_button_x + Graphics.menu_button.Width && mouse_y >= options_button_y && mouse_y <= options_button_y + Graphics.menu_button.Height)
            {
                sprite_batch.Draw(Graphics.menu_button, new Vector2(options_button_x, options_button_y), Color.White * TransitionAlpha);
                sprite_batch.DrawString(font, "Options", new Vector2(options_button_x + 26, options_button_y + 6), Color.Black * TransitionAlpha);
                sprite_batch.DrawString(font, "Options", new Vector2(options_button_x + 25, options_button_y + 5), Color.White * TransitionAlpha);
            }
            else
            {
                sprite_batch.Draw(Graphics.menu_button_dark, new Vector2(options_button_x, options_button_y), Color.White * TransitionAlpha);
                sprite_batch.DrawString(font, "Options", new Vector2(options_button_x + 26, options_button_y + 6), Color.Black * TransitionAlpha);
                sprite_batch.DrawString(font, "Options", new Vector2(options_button_x + 25, options_button_y + 5), Color.LightGray * TransitionAlpha);
            }

            //Check for exit button selection
            if (mouse_x >= exit_button_x && mouse_x <= exit_button_x + Graphics.menu_button.Width && mouse_y >= exit_button_y && mouse_y <= exit_button_y + Graphics.menu_button.Height)
            {                
                sprite_batch.Draw(Graphics.menu_button, new Vector2(exit_button_x, exit_button_y), Color.White * TransitionAlpha);
                sprite_batch.DrawString(font, "Exit", new Vector2(exit_button_x + 41, exit_button_y + 6), Color.Black * TransitionAlpha);
                sprite_batch.DrawString(font, "Exit", new Vector2(exit_button_x + 40, exit_button_y + 5), Color.White * TransitionAlpha);
            }
            else
            {
                sprite_batch.Draw(Graphics.menu_button_dark, new Vector2(exit_button_x, exit_button_y), Color.White * TransitionAlpha);
                sprite_batch.DrawString(font, "Exit", new Vector2(exit_button_x + 41, exit_button_y + 6), Color.Black * TransitionAlpha);
                sprite_batch.DrawString(font, "Exit", new Vector2(exit_button_x + 40, exit_button_y + 5), Color.LightGray * TransitionAlpha);
            }

            //Check for map test button selection
            if (mouse_x >= map_test_button_x && mouse_x <= map_test_button_x + Graphics.menu_button.Width && mouse_y >= map_test_button_y && mouse_y <= map_test_button_y + Graphics.menu_button.Height)
            {
                sprite_batch.Draw(Graphics.menu_button, new Vector2(map_test_button_x, map_test_button_y), Color.White * TransitionAlpha);
                // The longer label starts only 2 pixels in, while the other labels are indented 10
                // to 40 pixels by hand to look centred.
                sprite_batch.DrawString(font, "3D Map Test", new Vector2(map_test_button_x + 3, map_test_button_y + 6), Color.Black * TransitionAlpha);
                sprite_batch.DrawString(font, "3D Map Test", new Vector2(map_test_button_x + 2, map_test_button_y + 5), Color.White * TransitionAlpha);
            }
            else
            {
                sprite_batch.Draw(Graphics.menu_button_dark, new Vector2(map_test_button_x, map_test_button_y), Color.White * TransitionAlpha);
                sprite_batch.DrawString(font, "3D Map Test", new Vector2(map_test_button_x + 3, map_test_button_y + 6), Color.Black * TransitionAlpha);
                sprite_batch.DrawString(font, "3D Map Test", new Vector2(map_test_button_x + 2, map_test_button_y + 5), Color.LightGray * TransitionAlpha);
            }

            // The cursor is drawn last so it sits on top, and in plain white so it does not fade
            // with TransitionAlpha; the source rectangle takes the top-left 31 by 31 pixels of the
            // texture.
            sprite_batch.Draw(Graphics.mouse_cursor, new Vector2(mouse_x, mouse_y), new Rectangle(0, 0, 31, 31), Color.White);
            sprite_batch.End();
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Ends the whole game, not just this screen.
            ScreenManager.Game.Exit();
        }
    }
}
