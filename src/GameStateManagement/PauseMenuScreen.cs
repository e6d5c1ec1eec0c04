/*
 * Shows a pause-and-help overlay with a table of keyboard and mouse controls and three clickable
 * buttons: Resume, Save and Quit. The constructor places the buttons according to
 * Global.SCREEN_WIDTH. HandleInput copies the mouse position into fields each pass, and Draw reads
 * those same fields to highlight the button under the cursor, so hover state lags input by at most
 * one pass. Resume, Save and Escape all close the screen through OnCancel. Quit instead pushes a
 * confirmation message box whose Accepted event exits the game.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Descension;

namespace GameStateManagement
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume, save or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region fields
        /// <summary>
        /// Top-left corners of the three buttons, in screen pixels. HandleInput uses them for
        /// hit-testing and Draw uses them for placement. If the width matches neither case in the
        /// constructor, they all stay at 0,0.
        /// </summary>
        int resume_button_x = 0;
        int resume_button_y = 0;

        int save_button_x = 0;
        int save_button_y = 0;

        int quit_button_x = 0;
        int quit_button_y = 0;

        /// <summary>
        /// Last mouse position seen by HandleInput. Draw reads it both to place the cursor sprite
        /// and to decide which button looks hovered.
        /// </summary>
        int mouse_x = 0;
        int mouse_y = 0;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base("Pause/Help Screen")
        {
            // Only widths 1366 and 1024 get a layout. Both cases put all three buttons on row 500,
            // 150 pixels apart. At any other width all three overlap at the origin, and the Resume
            // test wins any click because it is checked first.
            if (Global.SCREEN_WIDTH == 1366)
            {
                resume_button_x = 400;
                resume_button_y = 500;

                save_button_x = 550;
                save_button_y = 500;

                quit_button_x = 700;
                quit_button_y = 500;
            }
            else if (Global.SCREEN_WIDTH == 1024)
            {
                resume_button_x = 300;
                resume_button_y = 500;

                save_button_x = 450;
                save_button_y = 500;

                quit_button_x = 600;
                quit_button_y = 500;
            }
        }

        #endregion


        #region Handle Input

        /// <summary>
        /// Responds to user input, exiting the screen if appropriate.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Stored rather than used locally because Draw needs the same coordinates later for
            // hover highlighting.
            mouse_x = input.CurrentMouseState.X;
            mouse_y = input.CurrentMouseState.Y;

            // Each key is compared with the previous keyboard state, so holding it down fires only
            // once. Because this is an else-if chain, a frame where F12 and Escape are both newly
            // pressed only toggles fullscreen.
            if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.F12) && input.LastKeyboardStates[0].IsKeyUp(Keys.F12))
            {
                // F12 is handled here as well, so fullscreen can still be toggled while this
                // screen has focus.
                Graphics.graphics.ToggleFullScreen();
            }
            else if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.Escape) && input.LastKeyboardStates[0].IsKeyUp(Keys.Escape))
            {
                // Escape closes the menu exactly like the Resume button does.
                OnCancel(PlayerIndex.One);
            }

            // The click tests run whatever the keyboard branch did. Each test is inclusive on both
            // edges, so a button spans Width+1 by Height+1 pixels. For example, with Resume at x
            // 400, a click at x 400 + menu_button.Width still counts. Every button is sized by
            // menu_button, even when menu_button_dark is the texture being drawn.
            if (input.IsNewLeftMouseClick())
            {
                // The checks run in Resume, Save, Quit order, and only the first match acts.
                if (mouse_x >= resume_button_x && mouse_x <= resume_button_x + Graphics.menu_button.Width && mouse_y >= resume_button_y && mouse_y <= resume_button_y + Graphics.menu_button.Height)
                {
                    OnCancel(PlayerIndex.One);
                }
                else if (mouse_x >= save_button_x && mouse_x <= save_button_x + Graphics.menu_button.Width && mouse_y >= save_button_y && mouse_y <= save_button_y + Graphics.menu_button.Height)
                {
                    // The save is written before the confirmation message is queued and before the
                    // screen closes. The player therefore sees "Game Saved" once the game resumes.
                    GameSave.Write();
                    MessageWindow.AddMessage("Game Saved", Color.White);
                    OnCancel(PlayerIndex.One);
                }
                else if (mouse_x >= quit_button_x && mouse_x <= quit_button_x + Graphics.menu_button.Width && mouse_y >= quit_button_y && mouse_y <= quit_button_y + Graphics.menu_button.Height)
                {
                    // The quit path leaves the pause screen open beneath the confirmation box. It
                    // does not clear Global.paused.
                    QuitGameMenuEntrySelected(0);
                }
            }
        }

        /// <summary>
        /// Unpauses the game and closes the pause screen.
        /// </summary>
        public void OnCancel(PlayerIndex playerIndex)
        {
            // The Escape key, the Resume button and the Save button all end here. Unpausing and
            // removing the screen therefore always happen together.
            Global.paused = false;
            ExitScreen();
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender)
        {
            // A new message box is built on every Quit click, so each one gets its own Accepted
            // subscription.
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to quit Descension?", "");

            // The handler is attached before the screen is added, so an acceptance cannot be
            // missed.
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            // The box is pushed onto the screen manager's stack above this pause screen.
            ScreenManager.AddScreen(confirmQuitMessageBox);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This exits the game.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Exits the whole game directly. Nothing on this path writes a save first.
            ScreenManager.Game.Exit();
        }

        #endregion


        #region Draw

        /// <summary>
        /// Draws the pause menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Make sure our entries are in the right place before we draw them.
            UpdateMenuEntryLocations();

            // These are local shortcuts to the manager's shared device and batch. The viewport
            // width here sets the horizontal centre for the title and every help column.
            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Used only for the title. Help rows use fontMediumBold for headings and fontSmall for
            // entries.
            SpriteFont font = Graphics.fontLargeBold;

            // Every draw call below must fall between this Begin and the End at the bottom.
            spriteBatch.Begin();

            // Slide the title during transitions.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Calculate position for menu title text.
            Vector2 titlePosition = new Vector2(graphics.Viewport.Width / 2, 30);
            // Half the measured string size makes the title centred on titlePosition. The 1.25
            // scale then grows it around that centre.
            Vector2 titleOrigin = font.MeasureString(MenuTitle) / 2;
            // Multiplying by TransitionAlpha fades the text with the screen's transition. Almost
            // every colour in this method is scaled the same way.
            Color titleColor = new Color(255, 255, 255) * TransitionAlpha;
            float titleScale = 1.25f;

            // Squaring the transition position eases the slide. For example, a TransitionPosition
            // of 0.5 gives an offset of 0.25, which moves the title from y 30 up to y 5.
            titlePosition.Y -= transitionOffset * 100;
            int temp_y = 0;
            // Each entry row advances 14 pixels. Each section heading advances 20.
            int row_spacing = 14;

            // A gray copy is drawn first, 2 pixels right and down. The white title drawn next
            // covers it, leaving a drop shadow.
            spriteBatch.DrawString(font, MenuTitle, new Vector2(titlePosition.X + 2, titlePosition.Y + 2), Color.Gray * TransitionAlpha, 0, titleOrigin, titleScale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, MenuTitle, titlePosition, titleColor, 0, titleOrigin, titleScale, SpriteEffects.None, 0);

            // The help block starts relative to the sliding title, so the whole table moves with
            // it during transitions.
            temp_y = (int)titlePosition.Y + 20;

            // Columns are offsets from screen centre: -425 for the action name, -250 for the first
            // key, -140 for the numpad key and -40 for the arrow key. At a 1024-wide viewport the
            // centre is 512, so the columns sit at x 87, 262, 372 and 472.
            spriteBatch.DrawString(Graphics.fontMediumBold, "Keyboard Controls", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            temp_y += 20;

            spriteBatch.DrawString(Graphics.fontSmall, "Move Up", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "W", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "NumPad 8", new Vector2(titlePosition.X - 140, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Up Arrow", new Vector2(titlePosition.X - 40, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Move Left", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "A", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "NumPad 4", new Vector2(titlePosition.X - 140, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Left Arrow", new Vector2(titlePosition.X - 40, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Move Down", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "X", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "NumPad 2", new Vector2(titlePosition.X - 140, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Down Arrow", new Vector2(titlePosition.X - 40, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Move Right", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "D", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "NumPad 6", new Vector2(titlePosition.X - 140, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Right Arrow", new Vector2(titlePosition.X - 40, temp_y), titleColor);
            temp_y += row_spacing;

            // Diagonal moves list only a letter and a numpad key, so the fourth column stays empty
            // from here on.
            spriteBatch.DrawString(Graphics.fontSmall, "Move Up and Left", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Q", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "NumPad 7", new Vector2(titlePosition.X - 140, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Move Down and Left", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Z", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "NumPad 1", new Vector2(titlePosition.X - 140, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Move Down and Right", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "C", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "NumPad 3", new Vector2(titlePosition.X - 140, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Move Up and Right", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "E", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "NumPad 9", new Vector2(titlePosition.X - 140, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Skip Turn", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "S", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "NumPad 5", new Vector2(titlePosition.X - 140, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Rest", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "R", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Pickup Item", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Spacebar", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Toggle Walk/Run", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Capslock", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Open World Map", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "M", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Select Action Bar 1", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "1-0", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Select Action Bar 2", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "L Shift + 1-0", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Toggle Fullscreen", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "F 12", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Toggle Debug Info", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "~(tilde)", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;


            // A second advance leaves one blank row between the keyboard and mouse sections.
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontMediumBold, "Mouse Controls", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            temp_y += 20;

            spriteBatch.DrawString(Graphics.fontSmall, "Left Mouse Click", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            // Mouse descriptions share the -250 column with the key names. Long text runs
            // rightward across where the numpad and arrow columns sit in the keyboard section.
            spriteBatch.DrawString(Graphics.fontSmall, "Select Item Menu Option, Attack/Cast Spell", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Right Mouse Click", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Open Item Menu, Cancel Current Spell", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Drag and Drop", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Move Item in Inventory, Equip Item, Add Spell to Action Bar", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Mouse Wheel Up", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Scroll Message Window Up", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            spriteBatch.DrawString(Graphics.fontSmall, "Mouse Wheel Down", new Vector2(titlePosition.X - 425, temp_y), titleColor);
            spriteBatch.DrawString(Graphics.fontSmall, "Scroll Message Window Down", new Vector2(titlePosition.X - 250, temp_y), titleColor);
            temp_y += row_spacing;

            //Draw Menu Buttons
            if (mouse_x >= resume_button_x && mouse_x <= resume_button_x + Graphics.menu_button.Width && mouse_y >= resume_button_y && mouse_y <= resume_button_y + Graphics.menu_button.Height)
            {
                // A hovered button uses the bright texture with white text.
                spriteBatch.Draw(Graphics.menu_button, new Vector2(resume_button_x, resume_button_y), Color.White * TransitionAlpha);
                // A black copy 1 pixel lower-right is drawn first to shadow the label. The label
                // offsets (+30/+5 here, +35 for Save, +48 for Quit) set each word's position
                // within the button.
                spriteBatch.DrawString(Graphics.fontLargeBold, "Resume", new Vector2(resume_button_x + 31, resume_button_y + 6), Color.Black * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Resume", new Vector2(resume_button_x + 30, resume_button_y + 5), Color.White * TransitionAlpha);
            }
            else
            {
                // A button that is not hovered uses the dark texture with light-gray text. Its
                // shadow offsets are the same as the hovered case.
                spriteBatch.Draw(Graphics.menu_button_dark, new Vector2(resume_button_x, resume_button_y), Color.White * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Resume", new Vector2(resume_button_x + 31, resume_button_y + 6), Color.Black * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Resume", new Vector2(resume_button_x + 30, resume_button_y + 5), Color.LightGray * TransitionAlpha);
            }

            // Same hover rule as Resume, applied to the Save button's corner.
            if (mouse_x >= save_button_x && mouse_x <= save_button_x + Graphics.menu_button.Width && mouse_y >= save_button_y && mouse_y <= save_button_y + Graphics.menu_button.Height)
            {
                spriteBatch.Draw(Graphics.menu_button, new Vector2(save_button_x, save_button_y), Color.White * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Save", new Vector2(save_button_x + 36, save_button_y + 6), Color.Black * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Save", new Vector2(save_button_x + 35, save_button_y + 5), Color.White * TransitionAlpha);
            }
            else
            {
                spriteBatch.Draw(Graphics.menu_button_dark, new Vector2(save_button_x, save_button_y), Color.White * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Save", new Vector2(save_button_x + 36, save_button_y + 6), Color.Black * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Save", new Vector2(save_button_x + 35, save_button_y + 5), Color.LightGray * TransitionAlpha);
            }

            // Same hover rule again, applied to the Quit button's corner.
            if (mouse_x >= quit_button_x && mouse_x <= quit_button_x + Graphics.menu_button.Width && mouse_y >= quit_button_y && mouse_y <= quit_button_y + Graphics.menu_button.Height)
            {
                spriteBatch.Draw(Graphics.menu_button, new Vector2(quit_button_x, quit_button_y), Color.White * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Quit", new Vector2(quit_button_x + 49, quit_button_y + 6), Color.Black * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Quit", new Vector2(quit_button_x + 48, quit_button_y + 5), Color.White * TransitionAlpha);
            }
            else
            {
                spriteBatch.Draw(Graphics.menu_button_dark, new Vector2(quit_button_x, quit_button_y), Color.White * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Quit", new Vector2(quit_button_x + 49, quit_button_y + 6), Color.Black * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Quit", new Vector2(quit_button_x + 48, quit_button_y + 5), Color.LightGray * TransitionAlpha);
            }

            // The cursor is drawn last so it sits above the buttons. Only the texture's top-left
            // 31x31 region is used, and its colour is not multiplied by TransitionAlpha, so it
            // stays fully visible while the menu fades.
            spriteBatch.Draw(Graphics.mouse_cursor, new Vector2(mouse_x, mouse_y), new Rectangle(0, 0, 31, 31), Color.White);

            // This closes the batch opened at the start of the method.
            spriteBatch.End();
        }

        #endregion
    }
}
