using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;

using Descension;

namespace Descension
{
    /// <summary>
    /// Primary driver of the game. Loads the content and executes the screen manager.
    /// </summary>
    public class DescensionGame : Microsoft.Xna.Framework.Game
    {
        GameStateManagement.ScreenManager screenManager;

        /// <summary>
        /// List of assets to pre-cache during initialization
        /// </summary>
        static readonly string[] preloadAssets = new string[]
        {
        };

        GameStateManagement.InputState input;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DescensionGame()
        {
            try
            {
                // A log file left over from the previous run is removed, so error_log.txt only
                // holds errors from this session.
                if (System.IO.File.Exists("error_log.txt")) System.IO.File.Delete("error_log.txt");
                Content.RootDirectory = "Content";
                Graphics.Initialize(this);
                IsMouseVisible = false;

                screenManager = new GameStateManagement.ScreenManager(this);
                Components.Add(screenManager);
                // The main menu is the first screen the screen manager shows.
                screenManager.AddScreen(new GameStateManagement.MainMenuScreen());
                input = new GameStateManagement.InputState();
                // version.txt is read last: if it is missing, the exception is caught below and
                // only the title lacks the version.
                System.IO.StreamReader srVersion = new System.IO.StreamReader("version.txt");
                Window.Title = "Descension " + srVersion.ReadLine();
                srVersion.Close();
            }
            catch (Exception e)
            {
                // Errors are logged rather than thrown, so construction finishes even if the setup
                // above failed partway through.
                ErrorLog.AddError(new Message(DateTime.Now, "DescensionGame(): "), e);
            }
        }

        /// <summary>
        /// Load the content for drawing
        /// </summary>
        protected override void LoadContent()
        {
            foreach (string asset in preloadAssets) {
                Content.Load<object>(asset);
            }

            // When borders are turned off, the underlying Windows Forms form is reached through
            // the window handle and its border is removed. Toggling full screen twice leaves the
            // mode unchanged but makes the window apply the new border style.
            if (!Graphics.show_border)
            {
                System.Windows.Forms.Form form = (System.Windows.Forms.Form)System.Windows.Forms.Control.FromHandle(Window.Handle);
                form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                Graphics.graphics.ToggleFullScreen();
                Graphics.graphics.ToggleFullScreen();
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">
        /// Provides a snapshot of timing values.
        /// </param>
        protected override void Draw(GameTime gameTime)
        {
            // The back buffer is cleared to black before the registered components, including the
            // screen manager, draw.
            Graphics.graphics.GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
