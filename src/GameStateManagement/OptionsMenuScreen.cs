using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Descension;

namespace GameStateManagement
{
    /// <summary>
    /// Options menu for the settings kept in options.ini: full screen, window border and screen
    /// size. Each click changes one setting and writes the file at once. Graphics.Initialize reads
    /// the file only at start-up, so the new settings take effect the next time the game starts.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// The file Graphics.Initialize reads, relative to the working directory.
        /// </summary>
        const string options_path = "options.ini";

        bool full_screen;
        bool show_border;
        int width_px;
        /// <summary>
        /// Both sizes Graphics.Initialize accepts are 768 high.
        /// </summary>
        const int height_px = 768;

        /// <summary>
        /// One column of buttons, in the same place as the main menu's: the left edge is centred
        /// on a 128 pixel button and the rows are 50 pixels apart.
        /// </summary>
        int buttons_x = 0;
        int full_screen_button_y = 300;
        int border_button_y = 350;
        int resolution_button_y = 400;
        int back_button_y = 450;

        int mouse_x = 0;
        int mouse_y = 0;

        #endregion

        #region Initialization

        /// <summary>
        /// The values start from what options.ini holds now, read as Graphics.Initialize reads
        /// it, so that what this screen wrote earlier in the run is shown. A file that can't be
        /// read gives what Graphics.Initialize read at start-up. A size other than the two the
        /// game accepts (such as the 800 x 600 used when options.ini is missing) is shown as
        /// 1366 x 768.
        /// </summary>
        public OptionsMenuScreen()
            : base("Options")
        {
            full_screen = Graphics.full_screen;
            show_border = Graphics.show_border;
            int width = (int)Graphics.base_screen_size.X;
            try
            {
                string[] lines = File.ReadAllLines(options_path);
                full_screen = Convert.ToBoolean(lines[0].Remove(0, 11));
                show_border = Convert.ToBoolean(lines[1].Remove(0, 7));
                width = Convert.ToInt32(lines[2].Remove(0, 9));
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Descension.Message(DateTime.Now, "OptionsMenuScreen(): "), e);
            }

            if (width == 1024)
                width_px = 1024;
            else
                width_px = 1366;

            buttons_x = Global.SCREEN_WIDTH / 2 - 64;
        }

        #endregion

        #region Options File

        /// <summary>
        /// Writes the four lines Graphics.Initialize reads, in its order and with its key lengths
        /// (11, 7, 9 and 10 characters): "fullscreen=", "border=", "width_px=" and "height_px=".
        /// </summary>
        static void WriteOptions(string path, bool fullScreen, bool border, int width, int height)
        {
            using (StreamWriter tw = new StreamWriter(path, false))
            {
                tw.WriteLine("fullscreen=" + (fullScreen ? "true" : "false"));
                tw.WriteLine("border=" + (border ? "true" : "false"));
                tw.WriteLine("width_px=" + width);
                tw.WriteLine("height_px=" + height);
            }
        }

        /// <summary>
        /// Writes the current values. A failure is only logged, like a failure to read the file.
        /// </summary>
        void SaveOptions()
        {
            try
            {
                WriteOptions(options_path, full_screen, show_border, width_px, height_px);
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Descension.Message(DateTime.Now, "OptionsMenuScreen.SaveOptions(): "), e);
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Clicks toggle a setting or go back. Escape goes back through the base class's OnCancel,
        /// which closes this screen and shows the main menu again.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            mouse_x = input.CurrentMouseState.X;
            mouse_y = input.CurrentMouseState.Y;

            // The key counts only on the frame it goes from up to down, as on the other menus.
            PlayerIndex player;
            if (input.IsNewKeyPress(Keys.F12, ControllingPlayer, out player))
            {
                Graphics.graphics.ToggleFullScreen();
            }

            if (input.IsNewLeftMouseClick())
            {
                if (IsOverButton(full_screen_button_y))
                {
                    full_screen = !full_screen;
                    SaveOptions();
                }
                else if (IsOverButton(border_button_y))
                {
                    show_border = !show_border;
                    SaveOptions();
                }
                else if (IsOverButton(resolution_button_y))
                {
                    // Only the two sizes Graphics.Initialize accepts.
                    width_px = (width_px == 1024) ? 1366 : 1024;
                    SaveOptions();
                }
                else if (IsOverButton(back_button_y))
                {
                    OnCancel(PlayerIndex.One);
                    return;
                }
            }

            base.HandleInput(input);
        }

        /// <summary>
        /// Inclusive hit test against the button in the column at row y, the same bounds the main
        /// menu uses.
        /// </summary>
        bool IsOverButton(int y)
        {
            return mouse_x >= buttons_x && mouse_x <= buttons_x + Graphics.menu_button.Width &&
                   mouse_y >= y && mouse_y <= y + Graphics.menu_button.Height;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the title, each setting's name to the left of its button with the value on the
        /// button, the Back button, a note that changes apply at the next start, and the cursor.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sprite_batch = ScreenManager.SpriteBatch;
            SpriteFont font = Graphics.fontLargeBold;

            ScreenManager.GraphicsDevice.Clear(Color.Black);

            sprite_batch.Begin();

            sprite_batch.Draw(Graphics.descension, new Vector2(Global.SCREEN_WIDTH / 2 - 175, 75), Color.White * TransitionAlpha);
            sprite_batch.DrawString(Graphics.fontHugeBold, MenuTitle, new Vector2(Global.SCREEN_WIDTH / 2 - 49, 250), Color.DarkGray * TransitionAlpha);
            sprite_batch.DrawString(Graphics.fontHugeBold, MenuTitle, new Vector2(Global.SCREEN_WIDTH / 2 - 48, 249), Color.White * TransitionAlpha);

            DrawSetting(sprite_batch, font, "Full Screen", full_screen ? "On" : "Off", full_screen_button_y);
            DrawSetting(sprite_batch, font, "Border", show_border ? "On" : "Off", border_button_y);
            DrawSetting(sprite_batch, font, "Resolution", width_px + " x " + height_px, resolution_button_y);
            DrawSetting(sprite_batch, font, "", "Back", back_button_y);

            string note = "Changes take effect the next time Descension starts.";
            Vector2 note_size = Graphics.fontMedium.MeasureString(note);
            sprite_batch.DrawString(Graphics.fontMedium, note, new Vector2((int)(Global.SCREEN_WIDTH - note_size.X) / 2, 510), Color.LightGray * TransitionAlpha);

            // The cursor is drawn last, and unfaded, as on the main menu.
            sprite_batch.Draw(Graphics.mouse_cursor, new Vector2(mouse_x, mouse_y), new Rectangle(0, 0, 31, 31), Color.White);
            sprite_batch.End();
        }

        /// <summary>
        /// Draws one button at row y: bright under the pointer and dark otherwise, with its text
        /// centred on it and a black shadow, and the setting's name right-aligned 15 pixels to its
        /// left.
        /// </summary>
        void DrawSetting(SpriteBatch sprite_batch, SpriteFont font, string name, string value, int y)
        {
            bool hover = IsOverButton(y);
            Texture2D button = hover ? Graphics.menu_button : Graphics.menu_button_dark;
            Color text_color = hover ? Color.White : Color.LightGray;

            sprite_batch.Draw(button, new Vector2(buttons_x, y), Color.White * TransitionAlpha);

            Vector2 value_size = font.MeasureString(value);
            int value_x = buttons_x + (int)(button.Width - value_size.X) / 2;
            sprite_batch.DrawString(font, value, new Vector2(value_x + 1, y + 6), Color.Black * TransitionAlpha);
            sprite_batch.DrawString(font, value, new Vector2(value_x, y + 5), text_color * TransitionAlpha);

            if (name.Length > 0)
            {
                Vector2 name_size = font.MeasureString(name);
                int name_x = buttons_x - 15 - (int)name_size.X;
                sprite_batch.DrawString(font, name, new Vector2(name_x + 1, y + 6), Color.Black * TransitionAlpha);
                sprite_batch.DrawString(font, name, new Vector2(name_x, y + 5), Color.White * TransitionAlpha);
            }
        }

        #endregion
    }
}
