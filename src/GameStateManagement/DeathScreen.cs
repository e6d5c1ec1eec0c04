using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Descension;

namespace GameStateManagement
{
    /// <summary>
    /// Shown over the darkened map when the player dies. A key press or a click takes the player
    /// back to the main menu, with the game state reset so that New Game can start again.
    /// </summary>
    class DeathScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Copied when the screen is made, because returning to the menu replaces World.player.
        /// </summary>
        string player_name;
        int player_level;

        int mouse_x = 0;
        int mouse_y = 0;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor. The screen is a popup, so the map stays drawn beneath it, and it fades on
        /// over a second; input is ignored until the fade ends, so a key or click held at the
        /// moment of death does not dismiss it at once.
        /// </summary>
        public DeathScreen()
        {
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.Zero;

            player_name = World.player.Name;
            player_level = World.player.Level;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Any new key press or left click returns to the main menu, once the screen is fully on.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            mouse_x = input.CurrentMouseState.X;
            mouse_y = input.CurrentMouseState.Y;

            if (ScreenState != ScreenState.Active)
                return;

            if (input.IsNewLeftMouseClick() || IsNewAnyKeyPress(input))
            {
                ReturnToMainMenu();
            }
        }

        /// <summary>
        /// True when some key is down now that was up at the last update.
        /// </summary>
        static bool IsNewAnyKeyPress(InputState input)
        {
            foreach (Keys key in input.CurrentKeyboardStates[0].GetPressedKeys())
            {
                if (input.LastKeyboardStates[0].IsKeyUp(key))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Removes every screen but the MainMenuScreen at the bottom of the stack, this one last.
        /// Removing the GameplayScreen runs its UnloadContent, which disposes every texture and
        /// deletes the generated maps, so the graphics are loaded again for the menu. Then the
        /// state a new game expects is put back as it was at start-up: not ready, not paused, no
        /// windows open, no shots in flight, no transitions, turn 0 and a fresh player.
        /// </summary>
        void ReturnToMainMenu()
        {
            ScreenManager manager = ScreenManager;
            GameScreen[] screens = manager.GetScreens();
            bool graphics_unloaded = false;

            try
            {
                for (int i = screens.Length - 1; i >= 0; i--)
                {
                    if (screens[i] == this || screens[i] is MainMenuScreen)
                        continue;

                    if (screens[i] is GameplayScreen)
                        graphics_unloaded = true;

                    try
                    {
                        manager.RemoveScreen(screens[i]);
                    }
                    catch (Exception e)
                    {
                        // The screen is already off the stack; only its unloading failed.
                        ErrorLog.AddError(new Descension.Message(DateTime.Now, "DeathScreen.ReturnToMainMenu(): "), e);
                    }
                }

                if (graphics_unloaded)
                    Graphics.LoadGraphics(manager.Game.Content);

                Global.ready = false;
                Global.paused = false;
                Global.player_auto_move = false;
                GUI.draw_level_up_window = false;
                GUI.draw_crafting_window = false;
                GUI.draw_enchanting_window = false;
                ProjectileController.projectiles.Clear();
                World.transitions.Clear();
                TurnController.TurnNumber = 0;

                // The same two steps MainMenuScreen's constructor runs for the first game.
                World.Initialize();
                World.player.Initialize(0, 0);
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Descension.Message(DateTime.Now, "DeathScreen.ReturnToMainMenu(): "), e);
            }
            finally
            {
                manager.RemoveScreen(this);
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Darkens the map, then draws the death notice centred, with a drop shadow like the menu
        /// titles, and the cursor on top.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 3f / 4);

            spriteBatch.Begin();

            DrawCentred(spriteBatch, Graphics.fontHugeBold, "You have died.", viewport.Width, 300, Color.DarkRed);
            DrawCentred(spriteBatch, Graphics.fontLargeBold, player_name + ", level " + player_level, viewport.Width, 360, Color.White);
            DrawCentred(spriteBatch, Graphics.fontMedium, "Press a key or click to return to the main menu", viewport.Width, 420, Color.LightGray);

            spriteBatch.Draw(Graphics.mouse_cursor, new Vector2(mouse_x, mouse_y), new Rectangle(0, 0, 31, 31), Color.White);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws one line centred across the given width at height y, with a black shadow one
        /// pixel down and right, both faded by TransitionAlpha.
        /// </summary>
        void DrawCentred(SpriteBatch spriteBatch, SpriteFont font, string text, int width, int y, Color color)
        {
            float x = (width - font.MeasureString(text).X) / 2;

            spriteBatch.DrawString(font, text, new Vector2((int)x + 1, y + 1), Color.Black * TransitionAlpha);
            spriteBatch.DrawString(font, text, new Vector2((int)x, y), color * TransitionAlpha);
        }

        #endregion
    }
}
