using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Descension;

namespace GameStateManagement
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields

        float pauseAlpha;
        private string message = "...";
        private bool player_dead = false;
        // Set while another screen has the input. A click whose press that screen took (Save,
        // Resume, Continue) must not reach the map when its button comes up here.
        private bool wait_for_release = true;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }
        #endregion
        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            InitializeComponents();
            // Resetting elapsed time stops the long load from counting as one huge first frame.
            ScreenManager.Game.ResetElapsedTime(); //For the weird rendering bug at the very beginning of the game
        }
        
        /// <summary>
        /// Sorts out component initialization.
        /// 
        /// Anything that will be shared across multiple game modes (camera, player character, encounter system) should be initialized in
        /// Main.cs under initialize, and not in here.
        /// </summary>
        public void InitializeComponents()
        {
        }


        /// <summary>
        /// This is called when the gameplay screen is removed from the screen manager.
        /// </summary>
        public override void UnloadContent()
        {
            //Unload textures
            Graphics.UnloadGraphics();
            
            //Delete the map files
            string[] my_files = Directory.GetFiles("Data/Maps/Regions/");
            // Every file in each folder is deleted except the one index file, whose full path is
            // compared as a string, so the prefix here must match the one passed to GetFiles
            // exactly or the index file is deleted too.
            foreach(string file in my_files) {if(file != "Data/Maps/Regions/regions.txt") File.Delete(file);}
            my_files = Directory.GetFiles("Data/Maps/Towns/");
            foreach (string file in my_files) { if (file != "Data/Maps/Towns/towns.txt") File.Delete(file);}
            my_files = Directory.GetFiles("Data/Maps/Underground/");
            foreach (string file in my_files) {if(file != "Data/Maps/Underground/underground.txt") File.Delete(file);}
        }


        #region Update and Draw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Death is checked before base.Update and IsActive, so it is caught even while another
            // screen has focus.
            CheckForDeath();
            // False is passed for coveredByOtherScreen so the base class never starts
            // transitioning this screen off when a pause or death screen is on top.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1.5f);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            if (!IsActive) wait_for_release = true;
            else if (Mouse.GetState().LeftButton == ButtonState.Released) wait_for_release = false;

            if (IsActive)
            {
                if (!wait_for_release) GameInput.CheckInput(gameTime); //Poll for input
                // The game is paused only while one of these windows is open, and this runs every
                // active update, so a pause set elsewhere is cleared here once the windows close.
                if (!GUI.draw_crafting_window && !GUI.draw_enchanting_window && !GUI.draw_level_up_window) Global.paused = false;
                else Global.paused = true;

                if (Global.player_auto_move && !Global.paused)
                {
                    bool continue_path = true;

                    // Reaching the target tile ends auto-movement before walking, so the path is
                    // never stepped past its end.
                    if (World.player.LocationX == Global.player_move_to_x && World.player.LocationY == Global.player_move_to_y)
                    {
                        Global.player_auto_move = false;
                        continue_path = false;
                    }

                    if (continue_path)
                    {
                        int x = World.player.LocationX;
                        int y = World.player.LocationY;
                        // The path walks from a copy of the player's position, and the move goes
                        // through CheckMovement so it follows the same rules as a manual step. A
                        // route with no step left (or no longer open) ends auto-movement.
                        if (World.player.path.walk(ref x, ref y, true))
                            GameInput.CheckMovement(x, y);
                        else
                            Global.player_auto_move = false;
                    }

                    if (Map.monsters.Count > 0)
                    {
                        for (int i = 0; i < Map.monsters.Count; i++)
                        {
                            if (!Map.monsters[i].Dead)
                            {
                                // A monster counts as sighted when its tile's Explored value is
                                // below 200, and any one such living monster stops auto-movement
                                // for this turn.
                                if (Map.Explored[Map.monsters[i].LocationX, Map.monsters[i].LocationY] < Global.EXPLORED)
                                {
                                    Global.player_auto_move = false;
                                    // This runs every update while auto-move was active, so
                                    // several visible monsters can each add a message in the same
                                    // pass.
                                    MessageWindow.AddMessage("Monster sighted!.", Color.Red);
                                    continue_path = false;
                                }
                            }
                        }
                    }
                }

                float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
                Graphics.myEffect.Update(timeDelta);
            }
        }

        public void CheckForDeath()
        {
            // StatCur index 8 at or below zero is treated as death.
            if (World.player.StatCur[8] <= 0)
            {
                // The player_dead flag makes sure the graveyard file is written and the death
                // screen added only once, even though this check runs every update.
                if (!player_dead)
                {
                    player_dead = true;
                    Global.paused = true;
                    World.player.WriteGraveyardFile();
                    this.ScreenManager.AddScreen(new DeathScreen());
                }
            }
        }
        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            int playerIndex = (int)ControllingPlayer.Value;

            if (input.IsPauseGame(ControllingPlayer))
            {
                // The pause menu is blocked while the level-up window is open, so the two screens
                // are never stacked.
                if (!GUI.draw_level_up_window)
                {
                    Global.paused = true;
                    ScreenManager.AddScreen(new PauseMenuScreen());
                }
            }

            // This runs on every input pass while the level-up window flag is set, so it adds a
            // new LevelUpScreen each time the flag is still true.
            if (GUI.draw_level_up_window)
            {
                Global.paused = true;
                ScreenManager.AddScreen(new LevelUpScreen());
            }
        }


        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
      
        public override void Draw(GameTime gameTime)
        {

            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            

            if (Global.ready)
            {
                
                Map.Draw(spriteBatch);


                //Draw the player
                if (Map.zoom_level == 0) World.player.Draw(spriteBatch, 1);
                else if (Map.zoom_level == 1) World.player.Draw(spriteBatch, .75f);
                else if (Map.zoom_level == 2) World.player.Draw(spriteBatch, .5f);


                if (ProjectileController.projectiles.Count > 0)
                {
                    ProjectileController.DrawProjectiles(spriteBatch);
                }

                GUI.Draw(spriteBatch, gameTime, Graphics.graphics.IsFullScreen);
            }
            else
            {
                message += ".";
                // The loading dots grow by one each frame and reset to three once the text reaches
                // 1300 pixels wide.
                if (Graphics.fontMediumBold.MeasureString(Global.loading_string + message).X >= 1300) message = "...";
                spriteBatch.DrawString(Graphics.fontMediumBold, Global.loading_string + message, new Vector2(25, 675), Color.White);
                spriteBatch.DrawString(Graphics.fontMediumBold, Global.loading_string2, new Vector2(25, 700), Color.White);
                // The cursor is drawn by hand during loading from the first 31 by 31 region of its
                // texture.
                spriteBatch.Draw(Graphics.mouse_cursor, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), new Rectangle(0, 0, 31, 31), Color.White);
            }
            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // With pauseAlpha capped at 1.5, pauseAlpha / 2 peaks at 0.75, so a paused screen
                // fades three quarters of the way from the transition alpha toward full black and
                // never to solid black.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }
        #endregion
    } //End gameplayScreen
} //End namespace
