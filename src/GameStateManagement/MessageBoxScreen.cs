/*
 * Shows a modal confirmation popup that darkens the screens beneath it and offers Cancel and OK
 * choices. HandleInput stores the mouse position and raises Accepted or Cancelled before exiting,
 * either for a left click inside the fixed hit box of a choice or for the menu select and cancel
 * inputs. Draw reads that stored mouse position and tests the same hit boxes, so a choice is
 * highlighted in yellow exactly where a click would trigger it. F12 toggles full screen while the
 * popup is open.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Descension;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string title_message;
        string message;
        string accept_message;
        string cancel_message;

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization

        public MessageBoxScreen(string title_message, string message)
            : this(title_message, message, true)
        { }

        /// <summary>
        /// Last mouse position, written in HandleInput and read in Draw for hover highlighting and
        /// the cursor sprite.
        /// </summary>
        int mouse_x = 0, mouse_y = 0;
        /// <summary>
        /// Fixed label positions, e.g. a 1280-wide screen puts Cancel at x 400 and OK at x 840,
        /// both at y 465.
        /// </summary>
        int cancel_x = Global.SCREEN_WIDTH/2 - 240, cancel_y = 465;
        int ok_x = Global.SCREEN_WIDTH / 2 + 200, ok_y = 465;
        public MessageBoxScreen(string title_message, string message, bool includeUsageText)
        {
            this.accept_message = "OK";
            this.cancel_message = "Cancel";

            this.title_message = title_message;
            this.message = message;

            // Marks the screen as a popup, so the screens beneath it are still drawn and then
            // darkened by Draw.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            mouse_x = input.CurrentMouseState.X;
            mouse_y = input.CurrentMouseState.Y;

            // The key must be down now and up in the previous frame, so holding F12 toggles only
            // once.
            if (input.CurrentKeyboardStates[0].IsKeyDown(Microsoft.Xna.Framework.Input.Keys.F12) &&
                input.LastKeyboardStates[0].IsKeyUp(Microsoft.Xna.Framework.Input.Keys.F12))
            {
                Graphics.graphics.ToggleFullScreen();
            }         

            if (input.IsNewLeftMouseClick())
            {
                // Cancel hit box: from 10 pixels left of the label to 75 pixels right of its x,
                // and 35 pixels down from its y; Draw uses the same bounds.
                if (mouse_x >= cancel_x - 10 && mouse_x <= cancel_x + 75 &&
                    mouse_y >= cancel_y && mouse_y <= cancel_y + 35)
                {
                    if (Cancelled != null)
                        Cancelled(this, new PlayerIndexEventArgs(PlayerIndex.One));

                    ExitScreen();
                }
                // The OK box is narrower, 35 pixels past its x, which matches the shorter label.
                if (mouse_x >= ok_x-10 && mouse_x <= ok_x+35 &&
                    mouse_y >= ok_y && mouse_y <= ok_y+35 )
                {
                    if (Accepted != null)
                        Accepted(this, new PlayerIndexEventArgs(PlayerIndex.One));

                    ExitScreen();
                }
            }
            PlayerIndex playerIndex;
            // Select takes priority, so cancel is checked only when select was not pressed.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }

        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2f / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = Graphics.fontLargeBold.MeasureString(title_message);
            // Centers the title horizontally using the actual viewport width, while the box and
            // labels are placed from Global.SCREEN_WIDTH.
            int textPosition = (int)(viewportSize.X - textSize.X) / 2;
            Color color = Color.White * TransitionAlpha;
            Color selected_color = Color.Yellow * TransitionAlpha;

            spriteBatch.Begin();

            // Box and border share a top-left corner 250 pixels left of screen center at y 300.
            spriteBatch.Draw(Graphics.message_box, new Vector2(Global.SCREEN_WIDTH/2 - 250, 300), color);
            spriteBatch.Draw(Graphics.message_box_border, new Vector2(Global.SCREEN_WIDTH/2 - 250, 300), color);
            spriteBatch.DrawString(Graphics.fontLargeBold, title_message, new Vector2(textPosition, 320), color);
            
            if (mouse_x >= cancel_x-10 && mouse_x <= cancel_x + 75  &&
                mouse_y >= cancel_y   && mouse_y <= cancel_y + 35)
                spriteBatch.DrawString(Graphics.fontLargeBold, cancel_message, new Vector2(cancel_x, cancel_y), selected_color);
            else
                spriteBatch.DrawString(Graphics.fontLargeBold, cancel_message, new Vector2(cancel_x, cancel_y), color);

            if (mouse_x >= ok_x-10 && mouse_x <= ok_x + 35 && 
                mouse_y >= ok_y && mouse_y <= ok_y + 35)
                spriteBatch.DrawString(Graphics.fontLargeBold, accept_message, new Vector2(ok_x, ok_y), selected_color);
            else
                spriteBatch.DrawString(Graphics.fontLargeBold, accept_message, new Vector2(ok_x, ok_y), color);            

            // Drawn last so the cursor stays above the box and labels; only the 31x31 top-left
            // region of the texture is used.
            spriteBatch.Draw(Graphics.mouse_cursor, new Vector2(mouse_x, mouse_y), new Rectangle(0, 0, 31, 31), Color.White);


            spriteBatch.End();
        }


        #endregion
    }
}
