/*
 * Shows a level-up menu where the player spreads unspent points over 7 stats and 38 skills, then
 * either keeps or discards the result. Spending is tentative. Plus and minus clicks move points
 * between the player's live StatPointsToSpend/SkillPointsToSpend pools and per-index spent
 * counters. The pool values at construction are kept so that cancelling can restore them.
 * Accepting adds the counters to StatBase/SkillBase and has the player recompute. HandleInput
 * stores the mouse position and per-button hover flags that Draw reads, so each frame is drawn
 * from the most recent input pass.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Descension; 

namespace GameStateManagement
{
   
    
    
    /// <summary>
    /// MenuScreen subclass that handles all input and drawing itself; the title passed to the base
    /// is shown by Draw as MenuTitle.
    /// </summary>
    internal class LevelUpScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// Accept and cancel positions stay at 0 unless the constructor recognises the screen width
        /// as 1366 or 1024.
        /// </summary>
        private int accept_button_x = 0;
        private int accept_button_y = 0;
        private int cancel_button_x = 0;
        private int cancel_button_y = 0;
        /// <summary>
        /// Top-left anchor of the stat column; every stat label, value and button is placed at a
        /// fixed offset from it.
        /// </summary>
        private int stat_location_x = 250;
        private int stat_location_y = 55;
        /// <summary>
        /// Anchor of the skill area, which holds two columns of 19; the second column's labels sit
        /// 250 pixels to the right.
        /// </summary>
        private int skill_location_x = 500;
        private int skill_location_y = 55;
        /// <summary>
        /// Mouse position cached by HandleInput so that Draw can use it for the accept/cancel
        /// highlight and the cursor sprite.
        /// </summary>
        private int mouse_x = 0;
        private int mouse_y = 0;

        /// <summary>
        /// Top-left corners of each stat's 14-pixel minus and plus icons, used only for hit
        /// testing; Draw computes its own positions.
        /// </summary>
        private Vector2[] stat_button_minus_locations;
        private Vector2[] stat_button_plus_locations;
        /// <summary>
        /// Recomputed on every HandleInput call and read by Draw to choose between the normal and
        /// hover textures.
        /// </summary>
        private bool[] stat_button_minus_hover;
        private bool[] stat_button_plus_hover;

        /// <summary>
        /// Same layout data for the 38 skills; indices 0-18 form the left column and 19-37 the
        /// right column.
        /// </summary>
        private Vector2[] skill_button_minus_locations;
        private Vector2[] skill_button_plus_locations;
        private bool[] skill_button_minus_hover;
        private bool[] skill_button_plus_hover;

        /// <summary>
        /// Points added to each stat or skill during this visit. A counter is only raised by a plus
        /// click and only lowered while above zero, so it never goes negative and a base value can
        /// never be reduced here.
        /// </summary>
        private int[] stat_points_spent;
        private int[] skill_points_spent;
        /// <summary>
        /// Pool sizes as they were when the screen opened; OnCancel writes them back.
        /// </summary>
        private int original_stat_points;
        private int original_skill_points;
        #endregion


        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public LevelUpScreen() : base("Level Up Screen")
        {
            // Button placement depends on the exact screen width; any other width leaves both
            // buttons at (0, 0).
            if (Global.SCREEN_WIDTH == 1366)
            {
                accept_button_x = 550;
                accept_button_y = 500;
                cancel_button_x = 700;
                cancel_button_y = 500;
            }
            else if (Global.SCREEN_WIDTH == 1024)
            {
                accept_button_x = 450;
                accept_button_y = 500;
                cancel_button_x = 600;
                cancel_button_y = 500;
            }

            // The snapshot is taken before any click has changed the pools, so World.player must
            // already be set when the screen is constructed.
            this.original_stat_points = World.player.StatPointsToSpend;
            this.original_skill_points = World.player.SkillPointsToSpend;

            // Seven stat slots, matching the loops over 7 and the StatBase indexes used on accept.
            this.stat_button_minus_locations = new Vector2[7];
            this.stat_button_plus_locations = new Vector2[7];
            this.stat_button_minus_hover = new bool[7];
            this.stat_button_plus_hover = new bool[7];
            

            this.skill_button_minus_locations = new Vector2[38];
            this.skill_button_plus_locations = new Vector2[38];
            this.skill_button_minus_hover = new bool[38];
            this.skill_button_plus_hover = new bool[38];

            this.stat_points_spent = new int[7];
            this.skill_points_spent = new int[38];

            for (int i = 0; i < stat_points_spent.Length; i++)
                this.stat_points_spent[i] = 0;

            for(int i = 0; i < skill_points_spent.Length; i++)
                this.skill_points_spent[i] = 0;

            // Hit boxes start at y_size 30, while Draw starts at 0 and adds position.Y, which is
            // 30 once the transition has finished. The two therefore line up only when the screen
            // is fully on. Example: stat row 0's minus box is at (250+190, 55+25+30) = (440, 110),
            // and row 6 is at y = 110 + 6*18 = 218.
            int y_size = 30;
            for (int i = 0; i < 7; i++)
            {
                stat_button_minus_locations[i] = new Vector2(this.stat_location_x + 190, this.stat_location_y + 25 + y_size);
                stat_button_plus_locations[i] = new Vector2(this.stat_location_x + 210, this.stat_location_y + 25 + y_size);
                y_size += 18;
                stat_button_minus_hover[i] = false;
                stat_button_plus_hover[i] = false;
            }

            y_size = 30;
            // First skill column, indices 0-18, with minus at x 690 and plus at x 710.
            for (int i = 0; i < 19; i++)
            {
                skill_button_minus_locations[i] = new Vector2(this.skill_location_x + 190, this.skill_location_y + 25 + y_size);
                skill_button_plus_locations[i] = new Vector2(this.skill_location_x + 210, this.skill_location_y + 25 + y_size);
                y_size += 18;
                skill_button_minus_hover[i] = false;
                skill_button_plus_hover[i] = false;
            }

            y_size = 30;
            // y_size is reset so that skill 19 lines up with skill 0, one column over, with minus
            // at x 940 and plus at x 960.
            for (int i = 19; i < 38; i++)
            {
                skill_button_minus_locations[i] = new Vector2(this.skill_location_x + 440, this.skill_location_y + 25 + y_size);
                skill_button_plus_locations[i] = new Vector2(this.skill_location_x + 460, this.skill_location_y + 25 + y_size);
                y_size += 18;
                skill_button_minus_hover[i] = false;
                skill_button_plus_hover[i] = false;
            }
        }
        #endregion

        #region Handle Input
        /// <summary>
        /// Responds to user input, spending points and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // The mouse is read first so that hover flags and clicks in this pass use the same
            // position.
            this.mouse_x = input.CurrentMouseState.X;
            this.mouse_y = input.CurrentMouseState.Y;

            // A key counts only when it is down now and was up last frame, so holding it does not
            // repeat. Because of the else-if, pressing F12 and Escape in the same frame handles
            // only F12.
            if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.F12) &&
              input.LastKeyboardStates[0].IsKeyUp(Keys.F12))
            {
                Graphics.graphics.ToggleFullScreen();
            }

            else if (input.CurrentKeyboardStates[0].IsKeyDown(Keys.Escape) &&
               input.LastKeyboardStates[0].IsKeyUp(Keys.Escape))
            {
                // Escape discards the choices exactly like the Cancel button.
                OnCancel(PlayerIndex.One);
            }

            // Hover test with inclusive bounds, so each box spans X to X+14. Minus and plus boxes
            // are 20 pixels apart, so one point can never be over both.
            for (int i = 0; i < 7; i++)
            {
                if (this.mouse_x >= this.stat_button_minus_locations[i].X && this.mouse_x <= this.stat_button_minus_locations[i].X + 14 &&
                        this.mouse_y >= this.stat_button_minus_locations[i].Y && this.mouse_y <= this.stat_button_minus_locations[i].Y + 14)
                {
                    stat_button_minus_hover[i] = true;
                }
                else
                {
                    stat_button_minus_hover[i] = false;
                }

                if (this.mouse_x >= this.stat_button_plus_locations[i].X && this.mouse_x <= this.stat_button_plus_locations[i].X + 14 &&
                       this.mouse_y >= this.stat_button_plus_locations[i].Y && this.mouse_y <= this.stat_button_plus_locations[i].Y + 14)
                {
                    stat_button_plus_hover[i] = true;
                }
                else
                {
                    stat_button_plus_hover[i] = false;
                }
            }

            // The same hover test for all 38 skill buttons across both columns.
            for (int i = 0; i < 38; i++)
            {
                if (this.mouse_x >= this.skill_button_minus_locations[i].X && this.mouse_x <= this.skill_button_minus_locations[i].X + 14 &&
                    this.mouse_y >= this.skill_button_minus_locations[i].Y && this.mouse_y <= this.skill_button_minus_locations[i].Y + 14)
                {
                    skill_button_minus_hover[i] = true;
                }
                else
                {
                    skill_button_minus_hover[i] = false;
                }

                if (this.mouse_x >= this.skill_button_plus_locations[i].X && this.mouse_x <= this.skill_button_plus_locations[i].X + 14 &&
                       this.mouse_y >= this.skill_button_plus_locations[i].Y && this.mouse_y <= this.skill_button_plus_locations[i].Y + 14)
                {
                    skill_button_plus_hover[i] = true;
                }
                else
                {
                    skill_button_plus_hover[i] = false;
                }
            }

            // Clicks act only on a new left click, not on a held button.
            if (input.IsNewLeftMouseClick())
            {
                // The accept and cancel hit areas use the menu_button texture size, the same size
                // Draw uses for the highlight test.
                if (this.mouse_x >= this.accept_button_x && this.mouse_x <= this.accept_button_x + Graphics.menu_button.Width
                    && this.mouse_y >= this.accept_button_y && this.mouse_y <= this.accept_button_y + Graphics.menu_button.Height)
                {
                    OnAccept(PlayerIndex.One);
                }
                else if (this.mouse_x >= this.cancel_button_x && this.mouse_x <= this.cancel_button_x + Graphics.menu_button.Width
                    && this.mouse_y >= this.cancel_button_y && this.mouse_y <= this.cancel_button_y + Graphics.menu_button.Height)
                {
                    OnCancel(PlayerIndex.One);
                }

                // Every stat row is tested on the click; minus is checked first, and plus only
                // when the point is not on minus.
                for (int i = 0; i < 7; i++)
                {
                    if (this.mouse_x >= this.stat_button_minus_locations[i].X && this.mouse_x <= this.stat_button_minus_locations[i].X + 14 &&
                          this.mouse_y >= this.stat_button_minus_locations[i].Y && this.mouse_y <= this.stat_button_minus_locations[i].Y + 14)
                    {
                        // Only points spent during this visit can be taken back. Example: with 2
                        // spent on a stat and a pool of 1, a minus click leaves 1 spent and a pool
                        // of 2.
                        if (this.stat_points_spent[i] > 0)
                        {
                            this.stat_points_spent[i]--;
                            World.player.StatPointsToSpend += 1;
                        }
                    }
                    else if (this.mouse_x >= this.stat_button_plus_locations[i].X && this.mouse_x <= this.stat_button_plus_locations[i].X + 14
                          && this.mouse_y >= this.stat_button_plus_locations[i].Y && this.mouse_y <= this.stat_button_plus_locations[i].Y + 14)
                    {
                        // Plus spends from the player's live pool only while it is above zero.
                        // Because the pool itself is changed, the "Stat Points:" label updates
                        // immediately.
                        if (World.player.StatPointsToSpend > 0)
                        {
                            this.stat_points_spent[i]++;
                            World.player.StatPointsToSpend -= 1;
                        }
                    }
                }

                for (int i = 0; i < 38; i++)
                {
                    if (this.mouse_x >= this.skill_button_minus_locations[i].X && this.mouse_x <= this.skill_button_minus_locations[i].X + 14 &&
                        this.mouse_y >= this.skill_button_minus_locations[i].Y && this.mouse_y <= this.skill_button_minus_locations[i].Y + 14)
                    {
                        // Skill refunds follow the same rule: only the points this visit added are
                        // returned to the pool.
                        if (this.skill_points_spent[i] > 0)
                        {
                            this.skill_points_spent[i]--;
                            World.player.SkillPointsToSpend += 1;
                        }
                    }
                    else if (this.mouse_x >= this.skill_button_plus_locations[i].X && this.mouse_x <= this.skill_button_plus_locations[i].X + 14
                        && this.mouse_y >= this.skill_button_plus_locations[i].Y && this.mouse_y <= this.skill_button_plus_locations[i].Y + 14)
                    {
                        // Skill purchases stop when SkillPointsToSpend reaches zero.
                        if (World.player.SkillPointsToSpend > 0)
                        {
                            this.skill_points_spent[i]++;
                            World.player.SkillPointsToSpend -= 1;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Leaves without applying anything; the spent counters are dropped with the screen, so
        /// StatBase and SkillBase are untouched.
        /// </summary>
        public void OnCancel(PlayerIndex playerIndex)
        {
            // Both exits clear the pause flag and the level-up window flag before leaving.
            Global.paused = false;
            GUI.draw_level_up_window = false;

            // The pools were changed live during clicks, so they are reset to the snapshot taken
            // at construction.
            World.player.StatPointsToSpend = original_stat_points;
            World.player.SkillPointsToSpend = original_skill_points;
            ExitScreen();
        }


        /// <summary>
        /// Commits the pending points. The pools already reflect what was spent, so only the base
        /// values change here.
        /// </summary>
        public void OnAccept(PlayerIndex playerIndex)
        {
            Global.paused = false;
            GUI.draw_level_up_window = false;

            // Each counter is added to its base slot; indexes must match Global.StatNamesLong and
            // Global.SkillNames as shown in Draw.
            for (int i = 0; i < 7; i++)
                World.player.StatBase[i] += this.stat_points_spent[i];

            for (int i = 0; i < 38; i++)
                World.player.SkillBase[i] += this.skill_points_spent[i];

            // Recalculation runs after all bases are updated, so derived values and abilities see
            // the new totals.
            World.player.CalcStats();
            World.player.UpdateAbilities();
            ExitScreen();
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        #endregion

        #region Draw
        /// <summary>
        /// Draws the level up screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Make sure our entries are in the right place before we draw them.
            UpdateMenuEntryLocations();

            GraphicsDevice graphics = ScreenManager.GraphicsDevice;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = Graphics.fontLargeBold;

            spriteBatch.Begin();

            // Squaring TransitionPosition eases the motion. The value is 0 when the screen is
            // fully on and 1 when off, so the title and rows slide up by as much as 100 pixels.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            // Centred horizontally and 30 pixels from the top. Its Y is added to every row, so the
            // whole layout slides with the title.
            Vector2 position = new Vector2(graphics.Viewport.Width / 2, 30);

            // Half the measured size used as the origin centres the title on position.
            Vector2 titleOrigin = font.MeasureString(MenuTitle) / 2;
            Color titleColor = new Color(255, 255, 255) * TransitionAlpha;

            // For PC make title text 25% larger
            float titleScale = 1.25f;

            // GUI variables
            int y_size = 0;
            int y_size_height = 18;

            // A gray copy offset by (2, 2) is drawn first, so the white title on top shows a drop
            // shadow.
            position.Y -= transitionOffset * 100;
            spriteBatch.DrawString(font, MenuTitle, position + new Vector2(2, 2), Color.Gray * TransitionAlpha, 0, titleOrigin, titleScale, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, MenuTitle, position, titleColor, 0, titleOrigin, titleScale, SpriteEffects.None, 0);

            // The labels read the live pools, so they show what remains after the clicks so far.
            spriteBatch.DrawString(Graphics.fontLargeBold, "Stat Points: " + World.player.StatPointsToSpend, new Vector2(stat_location_x, this.stat_location_y + position.Y), Color.White * TransitionAlpha);
            spriteBatch.DrawString(Graphics.fontLargeBold, "Skill Points: " + World.player.SkillPointsToSpend, new Vector2(skill_location_x, skill_location_y + position.Y), Color.White * TransitionAlpha);

            // One row per stat, 18 pixels apart: name, previewed total, pending change, then minus
            // and plus icons.
            for (int i = 0; i < 7; i++)
            {
                spriteBatch.DrawString(Graphics.fontMedium, Global.StatNamesLong[i], new Vector2(stat_location_x, stat_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);
                // Shows base plus pending points, previewing the value Accept would store.
                spriteBatch.DrawString(Graphics.fontMedium, (World.player.StatBase[i] + stat_points_spent[i]).ToString(), new Vector2(stat_location_x + 100, stat_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);

                // Non-negative counters are prefixed with "+", so an unchanged row reads "+0".
                if (stat_points_spent[i] >= 0)
                    spriteBatch.DrawString(Graphics.fontMedium, "+" + stat_points_spent[i].ToString(), new Vector2(stat_location_x + 125, stat_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);
                else
                    spriteBatch.DrawString(Graphics.fontMedium, stat_points_spent[i].ToString(), new Vector2(stat_location_x + 125, stat_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);

                // The hover flag set in HandleInput picks the texture; the 14x14 source rectangle
                // matches the hit box size.
                if (!stat_button_minus_hover[i])
                    spriteBatch.Draw(Graphics.minus_button_small, new Vector2(stat_location_x + 190, stat_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);
                else
                    spriteBatch.Draw(Graphics.minus_button_small_hover, new Vector2(stat_location_x + 190, stat_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);

                if (!stat_button_plus_hover[i])
                    spriteBatch.Draw(Graphics.plus_button_small, new Vector2(stat_location_x + 210, stat_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);
                else
                    spriteBatch.Draw(Graphics.plus_button_small_hover, new Vector2(stat_location_x + 210, stat_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);

                // Row spacing of 18 matches the step used for the hit boxes in the constructor.
                y_size += y_size_height;
            }

            y_size = 0;
            // Left skill column, indices 0-18, with the value at +125 and the change at +150.
            for (int i = 0; i < 19; i++)
            {
                spriteBatch.DrawString(Graphics.fontMedium, Global.SkillNames[i], new Vector2(skill_location_x, skill_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontMedium, (World.player.SkillBase[i] + skill_points_spent[i]).ToString(), new Vector2(skill_location_x + 125, skill_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);

                if (skill_points_spent[i] >= 0)
                    spriteBatch.DrawString(Graphics.fontMedium, "+" + skill_points_spent[i].ToString(), new Vector2(skill_location_x + 150, skill_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);
                else
                    spriteBatch.DrawString(Graphics.fontMedium, skill_points_spent[i].ToString(), new Vector2(skill_location_x + 150, skill_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);

                if (!skill_button_minus_hover[i])
                    spriteBatch.Draw(Graphics.minus_button_small, new Vector2(skill_location_x + 190, skill_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);
                else
                    spriteBatch.Draw(Graphics.minus_button_small_hover, new Vector2(skill_location_x + 190, skill_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);

                if (!skill_button_plus_hover[i])
                    spriteBatch.Draw(Graphics.plus_button_small, new Vector2(skill_location_x + 210, skill_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);
                else
                    spriteBatch.Draw(Graphics.plus_button_small_hover, new Vector2(skill_location_x + 210, skill_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);

                y_size += y_size_height;
            }

            y_size = 0;
            // Right skill column, indices 19-37, drawn at the same offsets shifted 250 pixels
            // right.
            for (int i = 19; i < 38; i++)
            {
                spriteBatch.DrawString(Graphics.fontMedium, Global.SkillNames[i], new Vector2(skill_location_x + 250, skill_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontMedium, (World.player.SkillBase[i] + skill_points_spent[i]).ToString(), new Vector2(skill_location_x + 375, skill_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);

                if (skill_points_spent[i] >= 0)
                    spriteBatch.DrawString(Graphics.fontMedium, "+" + skill_points_spent[i].ToString(), new Vector2(skill_location_x + 400, skill_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);
                else
                    spriteBatch.DrawString(Graphics.fontMedium, skill_points_spent[i].ToString(), new Vector2(skill_location_x + 400, skill_location_y + 25 + y_size + position.Y), Color.White * TransitionAlpha);

                if (!skill_button_minus_hover[i])
                    spriteBatch.Draw(Graphics.minus_button_small, new Vector2(skill_location_x + 440, skill_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);
                else
                    spriteBatch.Draw(Graphics.minus_button_small_hover, new Vector2(skill_location_x + 440, skill_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);

                if (!skill_button_plus_hover[i])
                    spriteBatch.Draw(Graphics.plus_button_small, new Vector2(skill_location_x + 460, skill_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);
                else
                    spriteBatch.Draw(Graphics.plus_button_small_hover, new Vector2(skill_location_x + 460, skill_location_y + 25 + y_size + position.Y), new Rectangle(0, 0, 14, 14), Color.White * TransitionAlpha);

                y_size += y_size_height;
            }

            // Determine which buttons the mouse is over and change accordingly
            if (this.mouse_x >= this.accept_button_x && this.mouse_x <= this.accept_button_x + Graphics.menu_button.Width
                && this.mouse_y >= this.accept_button_y && this.mouse_y <= this.accept_button_y + Graphics.menu_button.Height)
            {
                spriteBatch.Draw(Graphics.menu_button, new Vector2(accept_button_x, accept_button_y), Color.White * TransitionAlpha);
                // Black text offset by one pixel is drawn first as a shadow; hovered buttons get
                // the bright texture and white text.
                spriteBatch.DrawString(Graphics.fontLargeBold, "Accept", new Vector2(accept_button_x + 31, accept_button_y + 6), Color.Black * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Accept", new Vector2(accept_button_x + 30, accept_button_y + 5), Color.White * TransitionAlpha);
            }
            else
            {
                // When not hovered, the dark texture and light gray text are used.
                spriteBatch.Draw(Graphics.menu_button_dark, new Vector2(accept_button_x, accept_button_y), Color.White * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Accept", new Vector2(accept_button_x + 31, accept_button_y + 6), Color.Black * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Accept", new Vector2(accept_button_x + 30, accept_button_y + 5), Color.LightGray * TransitionAlpha);
            }

            if (this.mouse_x >= this.cancel_button_x && this.mouse_x <= this.cancel_button_x + Graphics.menu_button.Width
                && this.mouse_y >= this.cancel_button_y && this.mouse_y <= this.cancel_button_y + Graphics.menu_button.Height)
            {
                spriteBatch.Draw(Graphics.menu_button, new Vector2(cancel_button_x, cancel_button_y), Color.White * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Cancel", new Vector2(cancel_button_x + 49, cancel_button_y + 6), Color.Black * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Cancel", new Vector2(cancel_button_x + 48, cancel_button_y + 5), Color.White * TransitionAlpha);
            }
            else
            {
                spriteBatch.Draw(Graphics.menu_button_dark, new Vector2(cancel_button_x, cancel_button_y), Color.White * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Cancel", new Vector2(cancel_button_x + 49, cancel_button_y + 6), Color.Black * TransitionAlpha);
                spriteBatch.DrawString(Graphics.fontLargeBold, "Cancel", new Vector2(cancel_button_x + 48, cancel_button_y + 5), Color.LightGray * TransitionAlpha);
            }

            // Draw the Mouse cursor
            spriteBatch.Draw(Graphics.mouse_cursor, new Vector2(mouse_x, mouse_y), new Rectangle(0, 0, 31, 31), Color.White);

            // Ends the batch started at the top of Draw.
            spriteBatch.End();
        }
        #endregion
    }
}
