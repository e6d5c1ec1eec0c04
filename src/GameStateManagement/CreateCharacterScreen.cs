/*
 * Runs the character creation screen: the player types a name, picks one of 40 races and one of
 * two sexes from a sprite grid, spends 8 stat points on seven base attributes and 10 skill points
 * across skills, and cycles hair and beard with keys. Every choice is written straight into
 * World.player. After any change, CalcStatStarts rebuilds stats and skills from the race tables
 * plus the spent-point arrays, and only then does CalcStartingEquipment rebuild the inventory from
 * the resulting skills. Draw records the hovered stat or skill row, and HandleInput reads that row
 * when a click adds or removes a point. Start bakes the values into the player, equips gear,
 * applies race traits and saves the choices to a text file that the Last button reads back in the
 * same line order.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Input.Touch;
using System.IO;

using Descension;

namespace GameStateManagement
{
    /// <summary>
    /// The fields hold the unspent point pools, the per-stat and per-skill spent counts, and fixed
    /// screen coordinates for each panel. The spent arrays are what CalcStatStarts turns into
    /// World.player values.
    /// </summary>
    class CreateCharacterScreen : MenuScreen
    {
        /// <summary>
        /// These are the screen's own keyboard snapshots, used only while the name is being typed.
        /// A key counts once, when it goes from up in oldKeyboardState to down in
        /// currentKeyboardState.
        /// </summary>
        KeyboardState currentKeyboardState;
        KeyboardState oldKeyboardState;

		/// <summary>
		/// These are the unspent pools. A left click moves one point from here into a spent array
		/// and a right click moves it back. The right-click path refuses to raise stat_points above
		/// 8 or skill_points above 10, so these starting values also act as the caps.
		/// </summary>
		int stat_points = 8;
		int skill_points = 10;
		/// <summary>
		/// Hair runs from 0 to 49 and beard from 0 to 14; the H/G and B/V keys cycle them. Index 0
		/// draws nothing in the preview, so the preview starts with hair style 1 and no beard.
		/// </summary>
		int selected_hair = 1;
		int selected_beard = 0;
		/// <summary>
		/// The pointer position is copied from the input state on every HandleInput call. Draw uses
		/// the same values for hover highlighting and button states, so the highlighted row is the
		/// one a click acts on.
		/// </summary>
		int mouse_x = 0;
		int mouse_y = 0;

		/// <summary>
		/// These are the top-left anchors of each panel in screen pixels. Rows in the stat and
		/// skill panels are 15 pixels high and race cells are 32 pixels square, so the hit tests
		/// divide the pointer's offset from these anchors by those sizes.
		/// </summary>
		int draw_stats_x = 10;
		int draw_stats_y = 80;

		int draw_skills_x = 365;
		int draw_skills_y = 95;

		int draw_races_x = 625;
		int draw_races_y = 66;

		/// <summary>
		/// This is the starting equipment list. Inventory row 0 is listed from this anchor and row
		/// 1 begins 256 pixels lower.
		/// </summary>
		int draw_inv_x = 1050;
		int draw_inv_y = 99;

		/// <summary>
		/// The character preview is drawn at double scale from this corner, so it covers 64 by 64
		/// pixels.
		/// </summary>
		int draw_player_x = 341;
		int draw_player_y = 2;

		/// <summary>
		/// These are the top-left corners of the three buttons. Their hit boxes take the width and
		/// height of the menu_button texture.
		/// </summary>
		int back_button_x = 25;
		int back_button_y = 720;
		int last_button_x = 1000;
		int last_button_y = 720;
		int start_button_x = 1200;
		int start_button_y = 720;

		/// <summary>
		/// This is the row under the pointer in the stat or skill panel, or -1 for none. Only
		/// DrawPlayerStats sets these, so a click in HandleInput acts on the row that was hovered
		/// when the last frame was drawn.
		/// </summary>
		int selected_stat = -1;
		int selected_skill = -1;

		/// <summary>
		/// These hold the points spent on each of the seven base attributes and on each of the 39
		/// skills. Together with the two pools, they are what the last-character file stores and
		/// what CalcStatStarts adds to the race's starting values.
		/// </summary>
		int [] stat_points_spent = new int[7];
		int [] skill_points_spent = new int[39];

		/// <summary>
		/// This is true while the name box has focus. In that mode HandleInput only edits the name
		/// and ignores clicks and hotkeys until Enter is pressed.
		/// </summary>
		bool inputing_name = false;
		int name_input_x = 85;
		int name_input_y = 6;

		/// <summary>
		/// Every new screen starts on race 0 with Sex 1 and no points spent. Stats are derived
		/// before equipment because CalcStartingEquipment reads the skill values that
		/// CalcStatStarts writes.
		/// </summary>
		public CreateCharacterScreen() : base("Create Character")
        {	
			// For a base width of exactly 1024, the Last and Start buttons move left to x 650 and
			// 850. Any other width keeps them at 1000 and 1200, and Back stays at x 25 either way.
			if(Graphics.base_screen_size.X == 1024)
			{
				last_button_x = 650;
				start_button_x = 850;
			}			
			
			// These defaults put the selection cursor on the first race cell, on its right-hand
			// half.
			World.player.Race = 0;
			World.player.Sex = 1;		
			
			CalcStatStarts();
			CalcStartingEquipment();
        }


        /// <summary>
        /// Restores the previous character by reading one value per line, in the order OnStart
        /// writes them: name, race, sex, hair, beard, unspent stat points, seven stat spends,
        /// unspent skill points and 39 skill spends. Values are assigned as they are read, so a
        /// line that fails to parse leaves the earlier fields already changed. The error is sent to
        /// ErrorLog instead of stopping the screen.
        /// </summary>
        void OnLast()
        {
			try	
			{
		    	using (TextReader tr = new StreamReader("Data/last_character.txt"))
		    	{
		        	World.player.Name = tr.ReadLine();
		        	// ReadLine returns null past the end of the file, and Convert.ToInt32 turns
		        	// null into 0. A short file therefore fills the remaining fields with zeros,
		        	// while text that is not a number throws FormatException and ends the load.
		        	World.player.Race =Convert.ToInt32(tr.ReadLine());   
		        	World.player.Sex = Convert.ToInt32(tr.ReadLine());   
		        	// Hair and beard also go into the screen's own counters. That way the H/G and
		        	// B/V keys keep cycling from the loaded values, and the preview, which reads
		        	// these counters, shows them.
		        	World.player.Hair = selected_hair = Convert.ToInt32(tr.ReadLine());   
		        	World.player.Beard = selected_beard = Convert.ToInt32(tr.ReadLine());   
		        	
					stat_points = Convert.ToInt32(tr.ReadLine());
			        for(int i = 0; i < 7; i++)
			        	stat_points_spent[i] = Convert.ToInt32(tr.ReadLine());
					
					skill_points = Convert.ToInt32(tr.ReadLine());
			        for(int i = 0; i < 39; i++)
			        	skill_points_spent[i] = Convert.ToInt32(tr.ReadLine());
			        	       			        
		    		tr.Close();
		        	// Recomputing after the load makes StatMax, Skill and the inventory match the
		        	// restored race and spends. The CalcStatStarts call also trims any skill total
		        	// above 3 and returns the excess to skill_points.
		        	CalcStatStarts();
					CalcStartingEquipment();
		    	}
			}
			catch(Exception ex)             
			{
				ErrorLog.AddError(new Message(System.DateTime.Now,"OnLast(): "+ex.Message),ex);
			}
        }

        
		/// <summary>
		/// Commits the character and starts play. After the gameplay screen is added, the steps run
		/// in this order: bake the chosen values into bases, equip gear from the first two
		/// inventory rows, default the name, recompute stats, scale the level table, grant race
		/// abilities, refresh the view if the world is ready, and save the choices for the Last
		/// button. The sender argument is not read.
		/// </summary>
		void OnStart(object sender)
        {
            // The gameplay screen is added first, so everything below edits the player while that
            // screen already exists. The Global.ready check further down depends on this order.
            ScreenManager.AddScreen(new GameplayScreen());
			
			// SetupPlayer moves StatMax and Skill into the base arrays, zeroes them and
			// recalculates. From here on, the player's bases hold the final creation values.
			SetupPlayer();
			
			// Every equipped slot is emptied first, so only the items moved below end up equipped.
			for(int i = 0; i < Global.EQUIPPED_ITEMS_HEIGHT; i++)
				for(int j = 0; j < Global.EQUIPPED_ITEMS_WIDTH; j++)	
					World.player.EquippedItem(j,i).Clear();

			// Moves the first weapon found in inventory rows 0 and 1 into equipped slot (0,0); it
			// is the same weapon the preview overlays. Setting i to 2 ends the row loop after this
			// pass, and setting j to 7 ends the column loop for row widths up to 8, so at most one
			// item is moved.
			for(int i = 0; i < 2; i++)
				for(int j = 0; j < Global.INVENTORY_WIDTH; j++)	
					if(World.player.InventoryItem(j,i).BaseItem > 0 && InventoryController.item_list[World.player.InventoryItem(j,i).BaseItem].Type == Global.TYPE_WEAPON) //weapon
					{
						World.player.EquippedItem(0,0,World.player.InventoryItem(j,i));
						World.player.InventoryItem(j,i).Clear();
						i=2;
						j=7;
					}
			// The same first-match scan repeats for each slot: the armor type goes into (3,0),
			// then types 2, 5 and 6 into (2,0), (5,0) and (6,0), in the order the preview overlays
			// them. Each moved item is cleared from the inventory, so no later scan can pick it
			// again.
			for(int i = 0; i < 2; i++)
				for(int j = 0; j < Global.INVENTORY_WIDTH; j++)	
					if(World.player.InventoryItem(j,i).BaseItem > 0 && InventoryController.item_list[World.player.InventoryItem(j,i).BaseItem].Type == Global.TYPE_ARMOR) //body
					{
						World.player.EquippedItem(3,0,World.player.InventoryItem(j,i));
						World.player.InventoryItem(j,i).Clear();
						i=2;
						j=7;
					}
			for(int i = 0; i < 2; i++)
				for(int j = 0; j < Global.INVENTORY_WIDTH; j++)	
					if(World.player.InventoryItem(j,i).BaseItem > 0 && InventoryController.item_list[World.player.InventoryItem(j,i).BaseItem].Type == 2) //head
					{
						World.player.EquippedItem(2,0,World.player.InventoryItem(j,i));
						World.player.InventoryItem(j,i).Clear();
						i=2;
						j=7;
					}
			for(int i = 0; i < 2; i++)
				for(int j = 0; j < Global.INVENTORY_WIDTH; j++)	
					if(World.player.InventoryItem(j,i).BaseItem > 0 && InventoryController.item_list[World.player.InventoryItem(j,i).BaseItem].Type == 5) //feet
					{
						World.player.EquippedItem(5,0,World.player.InventoryItem(j,i));
						World.player.InventoryItem(j,i).Clear();
						i=2;
						j=7;
					}
			for(int i = 0; i < 2; i++)
				for(int j = 0; j < Global.INVENTORY_WIDTH; j++)	
					if(World.player.InventoryItem(j,i).BaseItem > 0 && InventoryController.item_list[World.player.InventoryItem(j,i).BaseItem].Type == 6) //hands
					{
						World.player.EquippedItem(6,0,World.player.InventoryItem(j,i));
						World.player.InventoryItem(j,i).Clear();
						i=2;
						j=7;
					}
			
			// An empty name is replaced here, so the name used in play and saved below is never
			// empty.
			if(World.player.Name == "")
				World.player.Name = "Adventurer";
					
			World.player.CalcStats();
			
			// Race ExpMod is a percentage applied to each level threshold, and the result is
			// truncated to int. With ExpMod 120 a threshold of 1000 becomes 1200; with 80 it
			// becomes 800.
			float exp_per_level = (float)RaceList.races[World.player.Race].ExpMod / 100;
			for(int i = 0; i < Global.MAX_NUM_PLAYER_LEVELS; i++)
				World.player.LevelTable[i] = (int)(World.player.LevelTable[i] * exp_per_level);
			
			// These race indexes receive ability 11, and the next two lists grant 12 and 13 the
			// same way. Race 27 appears in both of those lists, so it gets both abilities.
			if(World.player.Race == 39 || World.player.Race == 37 || World.player.Race == 36 || World.player.Race == 29 || World.player.Race == 38 || World.player.Race == 35)
				World.player.AddAbility(11); //stonesense
					
			if(World.player.Race == 30 || World.player.Race == 17 || World.player.Race == 13 || World.player.Race == 12 || World.player.Race == 14 || World.player.Race == 16 || World.player.Race == 15 || World.player.Race == 19 || World.player.Race == 27)
				World.player.AddAbility(12); //waterfear

			if(World.player.Race == 23 || World.player.Race == 27 || World.player.Race == 25)
				World.player.AddAbility(13); //fireheal
				
			// These updates run after every AddAbility call, so all granted abilities are present
			// when they run.
			World.player.UpdateAbilities();
			World.player.UpdatePlayer();

			// A world thread that finished first lit the view with the light radius from before
			// these stats existed, so the view is lit again now.
			if(Global.ready)
			{
				GUI.UpdatePlayerFoV();
				GUI.UpdateMiniMap();
			}
			
			
			// Writes the choices in exactly the line order that OnLast reads, so changing either
			// side means changing both. It stores the screen's spent arrays and pools rather than
			// the player's final values, so Last rebuilds the character through CalcStatStarts. A
			// write failure is only logged; play has already started above.
			try	
			{
			    using (TextWriter tw = new StreamWriter("Data/last_character.txt"))
			    {
			    	tw.WriteLine(World.player.Name);
			        tw.WriteLine(World.player.Race);   
			        tw.WriteLine(World.player.Sex);   
			        tw.WriteLine(World.player.Hair);   
			        tw.WriteLine(World.player.Beard);   
			        	
					tw.WriteLine(stat_points);
			        for(int i = 0; i < 7; i++)
			        	tw.WriteLine(stat_points_spent[i]);
					
					tw.WriteLine(skill_points);
			        for(int i = 0; i < 39; i++)
			        	tw.WriteLine(skill_points_spent[i]);
			        	
			        	
			        tw.Close();
			    }
			}
			catch(Exception ex)             
			{
				ErrorLog.AddError(new Message(System.DateTime.Now,"OnStart(): "+ex.Message),ex);
			}	
        }

        
        /// <summary>
        /// Handles input for one frame. While the name box is active, only name typing is handled.
        /// Otherwise a new left click tests the buttons and then the panels, a new right click
        /// refunds a point, and the else-if chain acts on at most one hotkey per call.
        /// </summary>
        public override void HandleInput(InputState input)
        {
			
			mouse_x = input.CurrentMouseState.X;
			mouse_y = input.CurrentMouseState.Y;


			if(inputing_name)
			{
	    		// These snapshots only advance while the name box is active, with old holding the
	    		// previous frame's state.
	    		oldKeyboardState = currentKeyboardState;
	    		currentKeyboardState = Keyboard.GetState();
				
				bool shift_down = false;
				Keys[] pressedKeys = currentKeyboardState.GetPressedKeys();
				
				// Only the left Shift key switches to capitals.
				if(currentKeyboardState.IsKeyDown(Keys.LeftShift))
					shift_down = true;
				
				foreach (Keys key in pressedKeys)
 		   		{
					// Acting only on keys that were up in the previous snapshot means a held key
					// adds one character, not one per frame.
					if(oldKeyboardState.IsKeyUp(key))
					{
						if(key == Keys.Back)
						{
							// Backspace on an empty name does nothing, so Remove never receives a
							// negative index.
							if(World.player.Name.Length >= 1)
								World.player.Name = World.player.Name.Remove(World.player.Name.Length-1,1);
						}
						else if(key == Keys.Enter)
						{
							// Enter closes the box and keeps the name as typed. An empty name
							// becomes the default name at Start.
							inputing_name = false;
						}
 		       			else if(Graphics.fontMediumBold.MeasureString(World.player.Name).X < 200)
						{
							// Characters are appended only while the name, measured in
							// fontMediumBold, is under 200 pixels wide. One more character can
							// push it past 200, after which only Backspace and Enter have any
							// effect. Keys other than Space and A to Z, such as digits, are
							// ignored.
							if(key == Keys.Space )
							{
								World.player.Name = World.player.Name.Insert(World.player.Name.Length," ");
							}
							else if(key >= Keys.A && key <= Keys.Z )
							{
								// Keys.A to Keys.Z print as the capital letter, so ToLower gives
								// lowercase unless Shift is held.
								if(!shift_down)
									World.player.Name += key.ToString().ToLower();
								else
									World.player.Name += key.ToString();
							}
						}
					}
				}
			}
			else
			{
					// The button checks and the panel checks are two separate chains, so a single
					// click is tested against both. The buttons start at y 720, below the stat
					// panel (which ends at 185), the skill panel (665) and the race grid (706).
					if(input.IsNewLeftMouseClick())
					{
						if(mouse_x >= back_button_x && mouse_x <= back_button_x + Graphics.menu_button.Width && mouse_y >= back_button_y && mouse_y <= back_button_y + Graphics.menu_button.Height)
				        {
				          	OnCancel(PlayerIndex.One);
				        }
						else if(mouse_x >= last_button_x && mouse_x <= last_button_x + Graphics.menu_button.Width && mouse_y >= last_button_y && mouse_y <= last_button_y + Graphics.menu_button.Height)
				        {
				           	OnLast();
				        }
						else if(mouse_x >= start_button_x && mouse_x <= start_button_x + Graphics.menu_button.Width && mouse_y >= start_button_y && mouse_y <= start_button_y + Graphics.menu_button.Height)
				        {
				           	// The int 1 is passed as the sender, which OnStart does not read.
				           	OnStart(1);
				        }
						
						// Clicking the name box only turns typing on. Only Enter turns it off;
						// clicking elsewhere does not.
						if(mouse_x >= name_input_x && mouse_x <= name_input_x + Graphics.name_input_inactive.Width
						   && mouse_y >= name_input_y && mouse_y <= name_input_y + Graphics.name_input_inactive.Height)
						{
							if(!inputing_name)
								inputing_name = true;
						}
						else if(mouse_x >= 2 && mouse_x <= 338 && mouse_y >= draw_stats_y && mouse_y < draw_stats_y+105 )
						{
							// The click area spans x 2 to 338 and the seven 15-pixel rows from y
							// 80 to 184. DrawPlayerStats uses the same region to set
							// selected_stat, so the index here is the hovered row. Each click
							// spends one point while the pool is above zero, with no per-stat cap.
							if(selected_stat > -1 && selected_stat < 7)
							{
								if(stat_points > 0)
								{
									stat_points_spent[selected_stat]++;
									stat_points--;
									CalcStatStarts();
								}
							}
						}
						else if(mouse_x >= 341 && mouse_x <= 623 && mouse_y >= draw_skills_y && mouse_y < draw_skills_y + 570 )
						{
							// The skill region spans x 341 to 623 and 38 rows from y 95. The cap
							// of 3 matches the trim in CalcStatStarts, and Skill is checked before
							// the point is added, so a skill at 2 may rise to 3 but not to 4.
							// Equipment is rebuilt because starting gear depends on which skills
							// are above zero.
							if(selected_skill > -1 && selected_skill < 39)
							{
								if(skill_points > 0 && World.player.Skill[selected_skill] < 3) // skills cannot be raised above 3 by characters
								{
									skill_points_spent[selected_skill]++;
									skill_points--;
									CalcStatStarts();
									CalcStartingEquipment();
								}
							}
						}
						else if(input.CurrentMouseState.X > draw_races_x && input.CurrentMouseState.X < draw_races_x+64  && input.CurrentMouseState.Y > draw_races_y && input.CurrentMouseState.Y < 640 + draw_races_y)
						{
							// In the left race column, x 626 to 688 and y 67 to 705 map to Sex 0
							// or 1 and Race 0 to 19 by dividing the offset by the 32-pixel cell
							// size. For example, a click at (660, 130) gives Sex 35/32 = 1 and
							// Race 64/32 = 2. Spent points carry over across race changes; only
							// the base values change.
							World.player.Sex = (input.CurrentMouseState.X - draw_races_x)/32;
							World.player.Race = (input.CurrentMouseState.Y - draw_races_y)/32;
							CalcStatStarts();
							CalcStartingEquipment();
						}
						else if(input.CurrentMouseState.X > draw_races_x+200 && input.CurrentMouseState.X < draw_races_x+264 && input.CurrentMouseState.Y > draw_races_y && input.CurrentMouseState.Y < 640 + draw_races_y)
						{
							// The right column sits 200 pixels further right and holds races 20 to
							// 39, so 20 is added to the row index. A click at (850, 100) gives Sex
							// 25/32 = 0 and Race 34/32 + 20 = 21.
							World.player.Sex = (input.CurrentMouseState.X - (draw_races_x+200))/32;
							World.player.Race = (input.CurrentMouseState.Y - draw_races_y)/32 + 20;
							CalcStatStarts();
							CalcStartingEquipment();
						}	
					}
					else if(input.IsNewRightMouseClick())
					{
						// The right-click refund areas start at each panel's x anchor and are 245
						// pixels wide, narrower than the left-click areas, but they still use the
						// row chosen by the hover code. A refund needs at least one point spent on
						// that row and a pool below its starting size.
						if(mouse_x >= draw_stats_x && mouse_x <= draw_stats_x + 245 && mouse_y >= draw_stats_y && mouse_y < draw_stats_y+105 )
						{
							if(selected_stat > -1 && selected_stat < 7)
							{
								if(stat_points < 8 && stat_points_spent[selected_stat] > 0)
								{
									stat_points_spent[selected_stat]--;
									stat_points++;
									CalcStatStarts();
								}
							}
						}
						else if(mouse_x >= draw_skills_x && mouse_x <= draw_skills_x + 245 && mouse_y >= draw_skills_y && mouse_y < draw_skills_y + 570 )
						{
							if(selected_skill > -1 && selected_skill < 39)
							{
								// A skill refund also rebuilds the equipment, so bringing a
								// skill's total down to 0 removes the items it granted.
								if(skill_points < 10 && skill_points_spent[selected_skill] > 0)
								{
									skill_points_spent[selected_skill]--;
									skill_points++;
									CalcStatStarts();
									CalcStartingEquipment();
								}
							}
						}
					}
						

				// Hotkeys use the shared InputState's player-one snapshots and fire on the frame a
				// key goes down. Because this is an else-if chain, only the first matching key
				// among F12, H, G, B and V acts in a given frame.
				if(input.CurrentKeyboardStates[(int)PlayerIndex.One].IsKeyDown(Keys.F12) &&
						   input.LastKeyboardStates[(int)PlayerIndex.One].IsKeyUp(Keys.F12))
				{
					Graphics.graphics.ToggleFullScreen();
				}
				else if(input.CurrentKeyboardStates[(int)PlayerIndex.One].IsKeyDown(Keys.H) &&
						   input.LastKeyboardStates[(int)PlayerIndex.One].IsKeyUp(Keys.H))
				{
					// Hair wraps over 0 to 49 in both directions: H from 49 goes to 0, and G from
					// 0 goes to 49. The player's Hair is updated along with the counter.
					selected_hair++;
					if(selected_hair > 49)
						selected_hair = 0;
					
					World.player.Hair = selected_hair;
				}
				else if(input.CurrentKeyboardStates[(int)PlayerIndex.One].IsKeyDown(Keys.G) &&
						   input.LastKeyboardStates[(int)PlayerIndex.One].IsKeyUp(Keys.G))
				{
					selected_hair--;
					if(selected_hair < 0)
						selected_hair = 49;
					
					World.player.Hair = selected_hair;
				}
				else if(input.CurrentKeyboardStates[(int)PlayerIndex.One].IsKeyDown(Keys.B) &&
						   input.LastKeyboardStates[(int)PlayerIndex.One].IsKeyUp(Keys.B))
				{
					// Beards wrap the same way over 0 to 14, with B counting up and V counting
					// down.
					selected_beard++;
					if(selected_beard > 14)
						selected_beard = 0;
					
					World.player.Beard = selected_beard;
				}
				else if(input.CurrentKeyboardStates[(int)PlayerIndex.One].IsKeyDown(Keys.V) &&
						   input.LastKeyboardStates[(int)PlayerIndex.One].IsKeyUp(Keys.V))
				{
					selected_beard--;
					if(selected_beard < 0)
						selected_beard = 14;
					
					World.player.Beard = selected_beard;
				}	
			}
			
        }
		
		/// <summary>
		/// Draws the whole screen in one SpriteBatch pass, in painter's order: background, race
		/// text and selection cursor, the stat and skill panels, the race grid and preview, the
		/// inventory list, the buttons and finally the pointer on top. Everything except the
		/// pointer is multiplied by TransitionAlpha, so the screen fades along with screen
		/// transitions.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			GraphicsDevice graphics_device = ScreenManager.GraphicsDevice;
			SpriteBatch sb = ScreenManager.SpriteBatch;

			SpriteFont font_large = Graphics.fontLargeBold;

			ScreenManager.GraphicsDevice.Clear(Color.Black);
			
			sb.Begin();
			
				sb.Draw(Graphics.character_creator_background, Vector2.Zero, Color.White * TransitionAlpha);

			
				// Shows the raw pointer coordinates in the top-right corner.
				sb.DrawString(Graphics.fontSmall, "Mouse " + mouse_x + " " + mouse_y, new Vector2(1250,5), Color.White * TransitionAlpha);
				
				
				sb.DrawString(Graphics.fontMediumBold, "Race Description - " + RaceList.races[World.player.Race].Name, new Vector2(420,5), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, "This area will contain a description of the chosen race when I get around to writing them.", new Vector2(420,25), Color.White * TransitionAlpha);
				
				// Joins the race's hit location names with commas and ends the list with a full
				// stop; three names give "Body Parts: A, B, C." A race with no hit locations shows
				// just the label.
				string body_parts = "Body Parts: ";
				for(int i = 0; i < RaceList.races[World.player.Race].hit_locations.Count; i++)
				{
					body_parts += RaceList.races[World.player.Race].hit_locations[i].name;
					if(i != RaceList.races[World.player.Race].hit_locations.Count - 1)
						body_parts += ", ";
					else
						body_parts += ".";
				}
				sb.DrawString(Graphics.fontSmall, body_parts, new Vector2(420,45), Color.White * TransitionAlpha);
				
				Vector2 race_cursor;
				// The highlight covers the selected race cell. Races below 20 are in the left
				// column; the others are in the right column, 200 pixels over, at row Race - 20.
				// The +1 offsets keep the highlight inside the cell border, and Sex picks the left
				// or right 32-pixel half.
				if(World.player.Race < 20)
				{
					race_cursor = new Vector2(draw_races_x+1 + World.player.Sex * 32, draw_races_y + 1 + World.player.Race * 32);
					sb.Draw(Graphics.cursor, race_cursor, new Rectangle(110,2,32,32), Color.White * 0.5f * TransitionAlpha);
				}
				else
				{
					race_cursor = new Vector2(draw_races_x + 201 + World.player.Sex * 32, draw_races_y + 1 + (World.player.Race - 20) * 32);
					sb.Draw(Graphics.cursor, race_cursor, new Rectangle(110,2,32,32), Color.White * 0.5f * TransitionAlpha);
				}
				
				DrawPlayerStats(sb);
				DrawRaceSprites(sb);
				DrawPlayerInventory(sb);
		
				// Each button is drawn bright with white text when the pointer is over it, and
				// dark with light gray text otherwise, using the same rectangle test HandleInput
				// uses for clicks. The label is drawn twice, first in black one pixel down and
				// right, to give it a shadow.
				if(mouse_x >= back_button_x && mouse_x <= back_button_x + Graphics.menu_button.Width && mouse_y >= back_button_y && mouse_y <= back_button_y + Graphics.menu_button.Height)
		        {
					sb.Draw(Graphics.menu_button, new Vector2(back_button_x,back_button_y), Color.White * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Back", new Vector2(back_button_x+46, back_button_y+6), Color.Black * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Back", new Vector2(back_button_x+45, back_button_y+5), Color.White * TransitionAlpha);
		        }
				else
				{
					sb.Draw(Graphics.menu_button_dark, new Vector2(back_button_x,back_button_y), Color.White * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Back", new Vector2(back_button_x+46, back_button_y+6), Color.Black * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Back", new Vector2(back_button_x+45, back_button_y+5), Color.LightGray * TransitionAlpha);
				}
				
				if(mouse_x >= last_button_x && mouse_x <= last_button_x + Graphics.menu_button.Width && mouse_y >= last_button_y && mouse_y <= last_button_y + Graphics.menu_button.Height)
		        {
					sb.Draw(Graphics.menu_button, new Vector2(last_button_x,last_button_y), Color.White * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Last", new Vector2(last_button_x+41, last_button_y+6), Color.Black * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Last", new Vector2(last_button_x+40, last_button_y+5), Color.White * TransitionAlpha);
		        }
				else
				{
					sb.Draw(Graphics.menu_button_dark, new Vector2(last_button_x,last_button_y), Color.White * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Last", new Vector2(last_button_x+41, last_button_y+6), Color.Black * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Last", new Vector2(last_button_x+40, last_button_y+5), Color.LightGray * TransitionAlpha);
				}
						
				if(mouse_x >= start_button_x && mouse_x <= start_button_x + Graphics.menu_button.Width && mouse_y >= start_button_y && mouse_y <= start_button_y + Graphics.menu_button.Height)
		        {
					sb.Draw(Graphics.menu_button, new Vector2(start_button_x,start_button_y), Color.White * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Start", new Vector2(start_button_x+41, start_button_y+6), Color.Black * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Start", new Vector2(start_button_x+40, start_button_y+5), Color.White * TransitionAlpha);
		        }
				else
				{
					sb.Draw(Graphics.menu_button_dark, new Vector2(start_button_x,start_button_y), Color.White * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Start", new Vector2(start_button_x+41, start_button_y+6), Color.Black * TransitionAlpha);
					sb.DrawString(Graphics.fontLargeBold, "Start", new Vector2(start_button_x+40, start_button_y+5), Color.LightGray * TransitionAlpha);
				}
				
				// The pointer is drawn last and without TransitionAlpha, so it is always on top
				// and fully opaque.
				sb.Draw(Graphics.mouse_cursor, new Vector2(mouse_x,mouse_y), new Rectangle(0,0,31,31), Color.White);

			sb.End();
		}

		/// <summary>
		/// Draws the name box and the left and middle panels. It also sets selected_stat and
		/// selected_skill from the pointer, which HandleInput relies on for clicks. The variable my
		/// tracks the running y position for the rows below the base attributes.
		/// </summary>
		public void DrawPlayerStats(SpriteBatch sb)
		{
			int my = 50;
			int lh = 15;

			// The name box switches between its inactive and active textures with inputing_name
			// and is drawn at the texture's full size.
			if(!inputing_name)
				sb.Draw(Graphics.name_input_inactive, new Vector2(name_input_x,name_input_y), new Rectangle(0, 0, Graphics.name_input_inactive.Width, Graphics.name_input_inactive.Height), Color.White * TransitionAlpha);
			else
				sb.Draw(Graphics.name_input_active, new Vector2(name_input_x,name_input_y), new Rectangle(0, 0, Graphics.name_input_active.Width, Graphics.name_input_active.Height), Color.White * TransitionAlpha);

			sb.DrawString(Graphics.fontMediumBold, "Name", new Vector2(10,12), Color.White * TransitionAlpha);
			sb.DrawString(Graphics.fontMediumBold, World.player.Name, new Vector2(100,12), Color.White * TransitionAlpha);
			
			sb.DrawString(Graphics.fontMediumBold, "Race", new Vector2(10,38), Color.White * TransitionAlpha);
			// Global.Sexes is indexed by Sex, so Sex has to stay 0 or 1; that is what the
			// race-column clicks produce.
			sb.DrawString(Graphics.fontMedium, Global.Sexes[World.player.Sex]+"  "+RaceList.races[World.player.Race].Name, new Vector2(75,38), Color.White * TransitionAlpha);
			
			
			Color stat_color = Color.White;
			// The row is the offset divided by 15. With the pointer at y 112, (112 - 80) / 15 = 2,
			// so the third attribute is selected and the hover bar snaps to y 110. Hovering one
			// panel leaves the other panel's selection unchanged; both reset to -1 only when the
			// pointer is outside both panels.
			if(mouse_x >= 2 && mouse_x <= 338 && mouse_y >= draw_stats_y && mouse_y < draw_stats_y + lh*7 )
			{
				selected_stat = (mouse_y - draw_stats_y)/15;
				sb.Draw(Graphics.hover_bar, new Vector2(draw_stats_x-8, draw_stats_y + ((mouse_y - draw_stats_y)/15)*15), Color.White);
			}
			else if(mouse_x >= 341 && mouse_x <= 623 && mouse_y >= draw_skills_y && mouse_y < draw_skills_y + 38*lh )
			{
				// The skill hover bar is cropped to 283 by 15 pixels and drawn from x 342, so it
				// covers the skill click area.
				selected_skill = (mouse_y - draw_skills_y)/15;
				sb.Draw(Graphics.hover_bar, new Vector2(draw_skills_x-23, draw_skills_y + ((mouse_y - draw_skills_y)/15)*15), new Rectangle(0,0,283,15), Color.White);
			}
			else 
			{	
				selected_stat = -1;
				selected_skill = -1;
			}
			
			//box 1 = stats
			
			sb.DrawString(Graphics.fontMediumBold, "Base Attributes", new Vector2(10,62), Color.White * TransitionAlpha);
			sb.DrawString(Graphics.fontSmall, "Base + Points = Final", new Vector2(175,63), Color.White * TransitionAlpha);
			my += lh + 2;
			// Each base attribute row shows the race start, the points spent and their sum, in
			// columns 175, 225 and 275 pixels right of the panel edge.
			for(int i = 0; i < 7; i++)
			{
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[i], new Vector2(draw_stats_x,draw_stats_y - 1 + i*lh), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[i].ToString(), new Vector2(draw_stats_x+175,draw_stats_y - 1 + i*lh), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, stat_points_spent[i].ToString(), 			new Vector2(draw_stats_x+225,draw_stats_y - 1 + i*lh), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatMax[i].ToString(), 	new Vector2(draw_stats_x+275,draw_stats_y - 1 + i*lh), Color.White * TransitionAlpha);
				// After the loop, my is the last row's y, 80 + 6 * 15 = 170, and the labels below
				// are placed from there. Unspent points land at y 200, the derived heading at 228
				// and its first row at 247.
				my = draw_stats_y + i * lh;
			}

			my += lh*2;
			sb.DrawString(Graphics.fontSmallBold, "Unspent Stat Points", new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
			sb.DrawString(Graphics.fontSmallBold, stat_points.ToString(), new Vector2(draw_stats_x+225,my), Color.White * TransitionAlpha);
			
			my += lh*2;
			sb.DrawString(Graphics.fontMediumBold, "Derived Attributes", new Vector2(draw_stats_x,my-2), Color.White * TransitionAlpha);
			my += lh+2;
				// The Exp and Hunger modifiers are read straight from the race table, not from
				// StatBase.
				sb.DrawString(Graphics.fontSmall, "Exp Mod", new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].ExpMod.ToString()+"%", new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, "Hunger Mod", new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].HungerMod.ToString()+"/turn", new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				my += lh;
				
				// Each derived row prints StatBase. When the race's StatMod entry has a level
				// above 0, the row also prints amount/level, for example "1/5 levels". The rows
				// follow a fixed display order, not index order.
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[8], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[8].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[8].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[8].amount+"/"+RaceList.races[World.player.Race].StatMod[8].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[34], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[34].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[34].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[34].amount+"/"+RaceList.races[World.player.Race].StatMod[34].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[9], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[9].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[9].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[9].amount+"/"+RaceList.races[World.player.Race].StatMod[9].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[35], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[35].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[35].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[35].amount+"/"+RaceList.races[World.player.Race].StatMod[35].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[11], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[11].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[11].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[11].amount+"/"+RaceList.races[World.player.Race].StatMod[11].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);				
				my += lh;
				
				// Indexes 10 and 36 share one row, with 36 shown as a percentage. Only StatMod[10]
				// is checked for the per-level note.
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[10]+"/"+Global.StatNamesLong[36], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[10].ToString()+" / "+World.player.StatBase[36].ToString()+"%", new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[10].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[10].amount+"/"+RaceList.races[World.player.Race].StatMod[10].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);				
				my += lh;
				
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[17], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[17].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[17].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[17].amount+"/"+RaceList.races[World.player.Race].StatMod[17].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);				
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[16], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[16].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[16].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[16].amount+"/"+RaceList.races[World.player.Race].StatMod[16].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);				
				my += lh;
				// Damage shows StatBase[12] to StatBase[13] as a range and has no per-level note.
				sb.DrawString(Graphics.fontSmall, "Damage", new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[12].ToString()+"-"+World.player.StatBase[13].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				my += lh;
				
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[14], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[14].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[14].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[14].amount+"/"+RaceList.races[World.player.Race].StatMod[14].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);				
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[15], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[15].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[15].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[15].amount+"/"+RaceList.races[World.player.Race].StatMod[15].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);				
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[7], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[7].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[7].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[7].amount+"/"+RaceList.races[World.player.Race].StatMod[7].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;

				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[18], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[18].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[18].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[18].amount+"/"+RaceList.races[World.player.Race].StatMod[18].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[19], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[19].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[19].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[19].amount+"/"+RaceList.races[World.player.Race].StatMod[19].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[20], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[20].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[20].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[20].amount+"/"+RaceList.races[World.player.Race].StatMod[20].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[21], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[21].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[21].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[21].amount+"/"+RaceList.races[World.player.Race].StatMod[21].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[22], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[22].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[22].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[22].amount+"/"+RaceList.races[World.player.Race].StatMod[22].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[23], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[23].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[23].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[23].amount+"/"+RaceList.races[World.player.Race].StatMod[23].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[24], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[24].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[24].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[24].amount+"/"+RaceList.races[World.player.Race].StatMod[24].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[25], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[25].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[25].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[25].amount+"/"+RaceList.races[World.player.Race].StatMod[25].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[26], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[26].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[26].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[26].amount+"/"+RaceList.races[World.player.Race].StatMod[26].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[27], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[27].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[27].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[27].amount+"/"+RaceList.races[World.player.Race].StatMod[27].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[28], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[28].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[28].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[28].amount+"/"+RaceList.races[World.player.Race].StatMod[28].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[29], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[29].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[29].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[29].amount+"/"+RaceList.races[World.player.Race].StatMod[29].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[30], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[30].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[30].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[30].amount+"/"+RaceList.races[World.player.Race].StatMod[30].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[31], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[31].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[31].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[31].amount+"/"+RaceList.races[World.player.Race].StatMod[31].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[32], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[32].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[32].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[32].amount+"/"+RaceList.races[World.player.Race].StatMod[32].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;
				sb.DrawString(Graphics.fontSmall, Global.StatNamesLong[33], new Vector2(draw_stats_x,my), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, World.player.StatBase[33].ToString(), new Vector2(draw_stats_x+175,my), Color.White * TransitionAlpha);
				if(RaceList.races[World.player.Race].StatMod[33].level > 0)
					sb.DrawString(Graphics.fontSmall, RaceList.races[World.player.Race].StatMod[33].amount+"/"+RaceList.races[World.player.Race].StatMod[33].level+" levels", new Vector2(draw_stats_x+235,my), Color.White * TransitionAlpha);
				my += lh;

				sb.DrawString(Graphics.fontMediumBold, "Skills", new Vector2(365,75), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmall, "Base + Points = Final", new Vector2(480,76), Color.White * TransitionAlpha);
				// Skill rows cover indexes 0 to 37, matching the 38-row hover area. Names of
				// skills not marked in Global.SkillImplemented are drawn gray. Each number turns
				// lime green when it is above zero, so spent points and skills granted by the race
				// stand out.
				for(int i = 0; i < 38; i++)
				{
					if(Global.SkillImplemented[i])
						sb.DrawString(Graphics.fontSmall, Global.SkillNames[i], new Vector2(draw_skills_x,draw_skills_y - 1 + i*lh), Color.White * TransitionAlpha);
					else
						sb.DrawString(Graphics.fontSmall, Global.SkillNames[i], new Vector2(draw_skills_x,draw_skills_y - 1 + i*lh), Color.Gray * TransitionAlpha);
					
					if(World.player.SkillBase[i] > 0)
						stat_color = Color.LimeGreen;
					else
						stat_color = Color.White;
						
					sb.DrawString(Graphics.fontSmall, World.player.SkillBase[i].ToString(), new Vector2(draw_skills_x+125,draw_skills_y - 1 + i*lh), stat_color * TransitionAlpha);
					
					if(skill_points_spent[i] > 0)
						stat_color = Color.LimeGreen;
					else
						stat_color = Color.White;
						
					sb.DrawString(Graphics.fontSmall, skill_points_spent[i].ToString(), new Vector2(draw_skills_x+175,draw_skills_y - 1 + i*lh), stat_color * TransitionAlpha);
					
					if(World.player.Skill[i] > 0)
						stat_color = Color.LimeGreen;
					else
						stat_color = Color.White;
						
					sb.DrawString(Graphics.fontSmall, World.player.Skill[i].ToString(), new Vector2(draw_skills_x+225,draw_skills_y - 1 + i*lh), stat_color * TransitionAlpha);
					my = draw_skills_y + i*lh;
				}
				my += lh*3;
				// The skill pool label sits at a fixed y of 680, below the last skill row at 95 +
				// 37 * 15 = 650.
				sb.DrawString(Graphics.fontSmallBold, "Unspent Skill Points:", new Vector2(draw_skills_x,680), Color.White * TransitionAlpha);
				sb.DrawString(Graphics.fontSmallBold, skill_points.ToString(), new Vector2(draw_skills_x+175,680), Color.White * TransitionAlpha);
		}
		
		/// <summary>
		/// Draws the 40-race selection grid, then a large preview of the chosen character with the
		/// gear the Start button would equip, plus hair and beard.
		/// </summary>
		public void DrawRaceSprites(SpriteBatch sb)
		{
				for(int i = 0; i < 40; i++)
				{
					// Race i sits in column i / 20, with columns 200 pixels apart, and in row i %
					// 20, with rows 32 pixels apart. The second sex is drawn 32 pixels to its
					// right. For example, race 25 lands in column 1, row 5, at (825, 226).
					Vector2 race_pos = new Vector2(draw_races_x+i/20*200,draw_races_y+i%20*32);
					Vector2 race_pos_female = new Vector2(draw_races_x+i/20*200+32,draw_races_y+i%20*32);
					
					// In the player sheet each race takes a 64-pixel-wide cell holding both sexes
					// side by side, with 16 cells per sheet row. Race 18 reads from x 2 * 64 =
					// 128, y 1 * 32 = 32, and its second sex from x 160.
					Rectangle src = new Rectangle(i%16*64,i/16*32,32,32);
					Rectangle src2 = new Rectangle(i%16*64+32,i/16*32,32,32);
					
					
					// Each grid sprite is drawn border first, then wings and horns, with the body
					// on top. The large preview below places the horns above the body instead.
					sb.Draw(Graphics.race_border, race_pos, Color.White * TransitionAlpha);
					// A Wings or Horns value of -1 means none; any other value selects a 32-pixel
					// column of that sheet.
					if(RaceList.races[i].Wings > -1)
						sb.Draw(Graphics.wings, race_pos, new Rectangle(RaceList.races[i].Wings*32,0,32,32), Color.White * TransitionAlpha);
					if(RaceList.races[i].Horns > -1)
						sb.Draw(Graphics.horns, race_pos, new Rectangle(RaceList.races[i].Horns*32,0,32,32), Color.White * TransitionAlpha);
					sb.Draw(Graphics.player, race_pos, src, Color.White * TransitionAlpha);
					
					if(RaceList.races[i].Wings > -1)
						sb.Draw(Graphics.wings, race_pos_female, new Rectangle(RaceList.races[i].Wings*32,0,32,32), Color.White * TransitionAlpha);
					if(RaceList.races[i].Horns > -1)
						sb.Draw(Graphics.horns, race_pos_female, new Rectangle(RaceList.races[i].Horns*32,0,32,32), Color.White * TransitionAlpha);
					sb.Draw(Graphics.player, race_pos_female, src2, Color.White * TransitionAlpha);
					
					// The name color follows race Difficulty: 0 is green, 2 orange, 3 gray, and
					// any other value white.
					Color race_color = Color.White;
					if(RaceList.races[i].Difficulty == 0)
						race_color = Color.Green;
					else if(RaceList.races[i].Difficulty == 2)
						race_color = Color.Orange;
					else if(RaceList.races[i].Difficulty == 3)
						race_color = Color.Gray;
					
					sb.DrawString(Graphics.fontSmall, RaceList.races[i].Name, new Vector2(race_pos.X+70, race_pos.Y+10), race_color * TransitionAlpha);
				}
				
				
			// Four different grass tiles at native size fill the same 64 by 64 area that the
			// double-scale preview covers.
			sb.Draw(Graphics.tiles, new Vector2(draw_player_x, draw_player_y), new Rectangle(32*9,32*9,32,32), Color.White * TransitionAlpha); //grass tile 1
			sb.Draw(Graphics.tiles, new Vector2(draw_player_x+32, draw_player_y), new Rectangle(32*10,32*9,32,32), Color.White * TransitionAlpha); //grass tile 2
			sb.Draw(Graphics.tiles, new Vector2(draw_player_x, draw_player_y+32), new Rectangle(32*11,32*9,32,32), Color.White * TransitionAlpha); //grass tile 3
			sb.Draw(Graphics.tiles, new Vector2(draw_player_x+32, draw_player_y+32), new Rectangle(32*12,32*9,32,32), Color.White * TransitionAlpha); //grass tile 4
				
			if(RaceList.races[World.player.Race].Wings > -1)
				sb.Draw(Graphics.wings, new Vector2(draw_player_x, draw_player_y), new Rectangle(RaceList.races[World.player.Race].Wings*32,0,32,32), Color.White * TransitionAlpha, 0f, Vector2.Zero, 2, SpriteEffects.None, 1f);
			// Uses the same sheet lookup as the grid, with Sex choosing the left or right half of
			// the race's cell, and draws it at scale 2.
			sb.Draw(Graphics.player, new Vector2(draw_player_x, draw_player_y), new Rectangle(World.player.Race%16*64+World.player.Sex*32,World.player.Race/16*32,32,32), Color.White * TransitionAlpha, 0f, Vector2.Zero, 2, SpriteEffects.None, 1f);
			if(RaceList.races[World.player.Race].Horns > -1)
				sb.Draw(Graphics.horns, new Vector2(draw_player_x, draw_player_y), new Rectangle(RaceList.races[World.player.Race].Horns*32,0,32,32), Color.White * TransitionAlpha, 0f, Vector2.Zero, 2, SpriteEffects.None, 1f);
				
			// Overlays the same first weapon, armor, type 2, type 5 and type 6 items that OnStart
			// equips, found in the same scan order and tinted by material color. Weapons use
			// weapon_materials and the others armor_materials. The early exit uses the same i and
			// j assignments as OnStart, except that here j is the row.
			for(int j = 0; j < 2; j++)
				for(int i = 0; i < Global.INVENTORY_WIDTH; i++)
					if(World.player.InventoryItem(i,j).BaseItem > 0 && InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].Type == Global.TYPE_WEAPON) //weapon
					{
						sb.Draw(Graphics.items_small, new Vector2(draw_player_x, draw_player_y), InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].ImageSmall, InventoryController.weapon_materials[World.player.InventoryItem(i,j).Material].MatColor * TransitionAlpha, 0f, Vector2.Zero, 2, SpriteEffects.None, 1f);
						j=2; i=7;
					}
			for(int j = 0; j < 2; j++)
				for(int i = 0; i < Global.INVENTORY_WIDTH; i++)
					if(World.player.InventoryItem(i,j).BaseItem > 0 && InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].Type == Global.TYPE_ARMOR) //body
					{
						sb.Draw(Graphics.items_small, new Vector2(draw_player_x, draw_player_y), InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].ImageSmall, InventoryController.armor_materials[World.player.InventoryItem(i,j).Material].MatColor * TransitionAlpha, 0f, Vector2.Zero, 2, SpriteEffects.None, 1f);
						j=2; i=7;
					}
			for(int j = 0; j < 2; j++)
				for(int i = 0; i < Global.INVENTORY_WIDTH; i++)
					if(World.player.InventoryItem(i,j).BaseItem > 0 && InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].Type == 2) //head
					{
						sb.Draw(Graphics.items_small, new Vector2(draw_player_x, draw_player_y), InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].ImageSmall, InventoryController.armor_materials[World.player.InventoryItem(i,j).Material].MatColor * TransitionAlpha, 0f, Vector2.Zero, 2, SpriteEffects.None, 1f);
						j=2; i=7;
					}
			for(int j = 0; j < 2; j++)
				for(int i = 0; i < Global.INVENTORY_WIDTH; i++)
					if(World.player.InventoryItem(i,j).BaseItem > 0 && InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].Type == 5) //feet
					{
						sb.Draw(Graphics.items_small, new Vector2(draw_player_x, draw_player_y), InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].ImageSmall, InventoryController.armor_materials[World.player.InventoryItem(i,j).Material].MatColor * TransitionAlpha, 0f, Vector2.Zero, 2, SpriteEffects.None, 1f);
						j=2; i=7;
					}
			for(int j = 0; j < 2; j++)
				for(int i = 0; i < Global.INVENTORY_WIDTH; i++)
					if(World.player.InventoryItem(i,j).BaseItem > 0 && InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].Type == 6) //hands
					{
						sb.Draw(Graphics.items_small, new Vector2(draw_player_x, draw_player_y), InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].ImageSmall, InventoryController.armor_materials[World.player.InventoryItem(i,j).Material].MatColor * TransitionAlpha, 0f, Vector2.Zero, 2, SpriteEffects.None, 1f);
						j=2; i=7;
					}
			// The hair sheet holds 32 styles per row, so hair 40 reads from (40 % 32 * 32, 40 / 32
			// * 32) = (256, 32). Index 0, or a race whose Hair is -1, draws no hair. The beard
			// additionally requires Sex 1.
			if(selected_hair > 0 && RaceList.races[World.player.Race].Hair > -1)
				sb.Draw(Graphics.hair, new Vector2(draw_player_x, draw_player_y), new Rectangle(selected_hair%32*32,selected_hair/32*32,32,32), Color.White * TransitionAlpha, 0f, Vector2.Zero, 2, SpriteEffects.None, 1f);
			if(World.player.Sex == 1 && selected_beard > 0 && RaceList.races[World.player.Race].Beard > -1)
				sb.Draw(Graphics.beards, new Vector2(draw_player_x, draw_player_y), new Rectangle(selected_beard%32*32,selected_beard/32*32,32,32), Color.White * TransitionAlpha, 0f, Vector2.Zero, 2, SpriteEffects.None, 1f);

		}
		
		/// <summary>
		/// Lists inventory rows 0 and 1 as two stacked columns of 37-pixel entries, with row 1
		/// starting 256 pixels lower. An empty slot (BaseItem 0) leaves a gap at its position.
		/// </summary>
		public void DrawPlayerInventory(SpriteBatch sb)
		{
			Vector2 item_pos = Vector2.Zero;
			Color item_color = new Color();
			string item_name = "";
			sb.DrawString(Graphics.fontMediumBold, "Starting Equipment", new Vector2(draw_inv_x,draw_inv_y-25), Color.White * TransitionAlpha);
			for(int i = 0; i < Global.INVENTORY_WIDTH; i++)
			{
				item_pos.X = draw_inv_x;
				// Entries step down 37 pixels from 3 pixels below the anchor, so slot 2 of row 0
				// lands at y 99 + 74 + 3 = 176.
				item_pos.Y = draw_inv_y+37*i+3;
				
				if(World.player.InventoryItem(i,0).BaseItem > 0)
				{	
					// Weapons and ammo take their tint from weapon_materials and everything else
					// from armor_materials, so the Material index refers to a different table
					// depending on the item type.
					if(InventoryController.item_list[World.player.InventoryItem(i,0).BaseItem].Type == Global.TYPE_WEAPON || InventoryController.item_list[World.player.InventoryItem(i,0).BaseItem].Type == Global.TYPE_AMMO) // weapon or ammo
						item_color = InventoryController.weapon_materials[World.player.InventoryItem(i,0).Material].MatColor;
					else																		// equipment
						item_color = InventoryController.armor_materials[World.player.InventoryItem(i,0).Material].MatColor;
					
					// The label is the item name followed by " x " and the stack size, so a stack
					// of 25 ends in "x 25".
					item_name = World.player.InventoryItem(i,0).GetItemName(false) + " x " + World.player.InventoryItem(i,0).StackSize;
					
					sb.Draw(Graphics.items_large, item_pos, InventoryController.item_list[World.player.InventoryItem(i,0).BaseItem].ImageLarge, item_color * TransitionAlpha);
					
					sb.DrawString(Graphics.fontSmall, item_name, new Vector2(item_pos.X+50,item_pos.Y+10), Color.White * TransitionAlpha);
				}
			}
			
			for(int i = 0; i < Global.INVENTORY_WIDTH; i++)
			{
				item_pos.X = draw_inv_x;
				// The row 1 column starts at y 99 + 256 + 3 = 358.
				item_pos.Y = draw_inv_y+256+37*i+3;
				
				if(World.player.InventoryItem(i,1).BaseItem > 0)
				{	
					if(InventoryController.item_list[World.player.InventoryItem(i,1).BaseItem].Type == Global.TYPE_WEAPON || InventoryController.item_list[World.player.InventoryItem(i,1).BaseItem].Type == Global.TYPE_AMMO) // weapon or ammo
						item_color = InventoryController.weapon_materials[World.player.InventoryItem(i,1).Material].MatColor;
					else																		// equipment
						item_color = InventoryController.armor_materials[World.player.InventoryItem(i,1).Material].MatColor;
					
					item_name = World.player.InventoryItem(i,1).GetItemName(false) + " x " + World.player.InventoryItem(i,1).StackSize;
					
					sb.Draw(Graphics.items_large, item_pos, InventoryController.item_list[World.player.InventoryItem(i,1).BaseItem].ImageLarge, item_color * TransitionAlpha);
					
					sb.DrawString(Graphics.fontSmall, item_name, new Vector2(item_pos.X+50,item_pos.Y+10), Color.White * TransitionAlpha);
				}
			}

		}
		
		/// <summary>
		/// Rebuilds the starting inventory from scratch on every call, so changing race or skills
		/// both adds and removes gear. It reads World.player.Skill, so CalcStatStarts must run
		/// first. Four fixed items always fill row 0, columns 0 to 3; then each skill above zero
		/// adds its items to the next slot FindEmptyInventorySlot returns, so the order of the
		/// blocks sets the order the items appear in. Item numbers are indexes into
		/// InventoryController.item_list.
		/// </summary>
		public void CalcStartingEquipment()
		{
			Point tmp = Point.Zero;
			
			// Clears every slot of the full inventory, not just the two rows shown on screen.
			for(int i = 0; i < Global.INVENTORY_HEIGHT; i++)
				for(int j = 0; j < Global.INVENTORY_WIDTH; j++)
					World.player.InventoryItem(j,i).Clear();
			
			// The four fixed items use the full constructor and go into fixed slots, so the skill
			// items that follow are placed after them by FindEmptyInventorySlot.
			Item new_item = new Item(111,0,0,0,0,0,3,-1,-1,false);
			World.player.InventoryItem(0, 0, new_item);
			new_item = new Item(112,0,0,0,0,0,3,-1,-1,false);
			World.player.InventoryItem(1, 0, new_item);
			new_item = new Item(129,0,0,0,0,0,3,-1,-1,false);
			World.player.InventoryItem(2, 0, new_item);
			new_item = new Item(130,0,0,0,0,0,3,-1,-1,false);
			World.player.InventoryItem(3, 0, new_item);
			
			if(World.player.Skill[3] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				// Skill items are written field by field into the slot that was found. Material
				// names are dictionary keys and must match exactly, including the trailing space.
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bronze "];
			}
			if(World.player.Skill[4] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 13;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bronze "];
			}
			if(World.player.Skill[5] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 19;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Wood "];
			}
			if(World.player.Skill[6] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 26;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Leather "];
			}
			if(World.player.Skill[7] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 31;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Wood "];
			}
			if(World.player.Skill[8] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 34;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Stone "];
			}
			if(World.player.Skill[9] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 42;
				// This item comes as a stack of 25. The blocks for skills 11 and 10 each add a
				// second item stacked to 100.
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 25;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bronze "];
			}
			// Skill 11 is handled before skill 10, so when both are above zero its items take the
			// earlier slots.
			if(World.player.Skill[11] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 47;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bronze "];
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 55;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 100;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bronze "];
			}
			if(World.player.Skill[10] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 49;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Wood "];
			
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 54;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 100;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bronze "];
			}
			// Skill 12 decides between two gear sets. With it, the player gets item 56, plus 71
			// and 95 when the race's Leggings and Footgear flags allow. Without it, the player
			// gets a body item chosen by skill 22 (106 or 109), a leggings item chosen the same
			// way (107 or 110), and 95 for footgear.
			if(World.player.Skill[12] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 56;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				if(RaceList.races[World.player.Race].Leggings)
				{
					tmp = InventoryController.FindEmptyInventorySlot();
					World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 71;
					World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				}
				if(RaceList.races[World.player.Race].Footgear)
				{
					tmp = InventoryController.FindEmptyInventorySlot();
					World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 95;
					World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				}
			}
			else
			{
				if(World.player.Skill[22] > 0)
				{
					tmp = InventoryController.FindEmptyInventorySlot();
					World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 106;
					World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
					World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.armor_material_d["Gray "];
				}
				else
				{
					tmp = InventoryController.FindEmptyInventorySlot();
					World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 109;
					World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
					World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.armor_material_d["Gray "];
				}
				if(RaceList.races[World.player.Race].Leggings)
				{
					if(World.player.Skill[22] > 0)
					{
						tmp = InventoryController.FindEmptyInventorySlot();
						World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 107;
						World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
						World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.armor_material_d["Gray "];
					}
					else
					{
						tmp = InventoryController.FindEmptyInventorySlot();
						World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 110;
						World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
						World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.armor_material_d["Brown "];
					}
				}
				if(RaceList.races[World.player.Race].Footgear)
				{
						tmp = InventoryController.FindEmptyInventorySlot();
						World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 95;
						World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				}
			}
			// Skills 23 to 29 each add a bone-material item, followed by a second item that is
			// given no material here.
			if(World.player.Skill[13] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 65;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.armor_material_d["Wood "];
			}
			if(World.player.Skill[23] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 121;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bone "];
				tmp = InventoryController.FindEmptyInventorySlot();		
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 133;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
			}
			if(World.player.Skill[24] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 122;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bone "];
				tmp = InventoryController.FindEmptyInventorySlot();	
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 136;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
			}
			if(World.player.Skill[25] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 123;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bone "];
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 139;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
			}
			if(World.player.Skill[26] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 124;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bone "];
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 142;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
			}
			if(World.player.Skill[27] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 126;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bone "];
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 146;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
			}
			if(World.player.Skill[28] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 127;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bone "];
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 149;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
			}
			if(World.player.Skill[29] > 0)
			{
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 128;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
				World.player.InventoryItem(tmp.X, tmp.Y).Material = InventoryController.weapon_material_d["Bone "];
				tmp = InventoryController.FindEmptyInventorySlot();
				World.player.InventoryItem(tmp.X, tmp.Y).BaseItem = 152;
				World.player.InventoryItem(tmp.X, tmp.Y).StackSize = 1;
			}
		}

        
        /// <summary>
        /// Recomputes every creation stat from the race's StatStart and SkillStart tables plus the
        /// spent arrays, overwriting the World.player values each time, so it can run after any
        /// change to race or spends without stale values carrying over. It also enforces the skill
        /// cap of 3 by pulling excess spent points back into the pool.
        /// </summary>
        public void CalcStatStarts()
       {
			//Race Starting Stats
			for(int i = 0; i < 7; i++)
			{
				World.player.StatBase[i] = RaceList.races[World.player.Race].StatStart[i];
				// StatBase holds the race value and StatMax that value plus the spent points; a
				// race start of 12 with 3 spent gives StatMax 15.
				World.player.StatMax[i] = World.player.StatBase[i] + stat_points_spent[i];
			}
			
			for(int i = 0; i < 39; i++)
			{
				// Skill totals are rebuilt the same way for all 39 skills.
				World.player.SkillBase[i] = RaceList.races[World.player.Race].SkillStart[i];
				
				World.player.Skill[i] = World.player.SkillBase[i] + skill_points_spent[i];
			
				// A race change can lift a skill total above 3, and the excess goes back to the
				// pool. A race start of 2 with 3 spent gives 5, so extra is 2, Skill drops to 3,
				// spent drops to 1 and skill_points gains 2.
				if(World.player.Skill[i] > 3)
				{
					int extra = World.player.Skill[i] - 3;
					World.player.Skill[i] -= extra;
					skill_points += extra;
					skill_points_spent[i] -= extra;
				}
			}
			
			// Derived stats use the totals in StatMax with integer division. With StatMax[5] at
			// 15, index 7 gets 7 and index 36 gets 3, each plus the race's own StatStart entry.
			// Index 36 is then raised to at least 1.
			World.player.StatBase[7] = World.player.StatMax[5]/2 + RaceList.races[World.player.Race].StatStart[7];
			World.player.StatBase[8] = World.player.StatMax[1] + RaceList.races[World.player.Race].StatStart[8];
			World.player.StatBase[9] = World.player.StatMax[4] + RaceList.races[World.player.Race].StatStart[9];
			World.player.StatBase[10] = World.player.StatMax[5] + World.player.StatMax[2]/3 + RaceList.races[World.player.Race].StatStart[10];
			World.player.StatBase[14] = World.player.StatMax[0] + World.player.StatMax[2]/4 + RaceList.races[World.player.Race].StatStart[14];
			World.player.StatBase[16] = World.player.StatMax[4]/5 + 5 + RaceList.races[World.player.Race].StatStart[16];
			// Indexes 12 and 13 form a range from StatMax[0]: a value of 45 gives 2 and 4, before
			// the race starts and the additions below are applied.
			World.player.StatBase[12] = World.player.StatMax[0]/20 + RaceList.races[World.player.Race].StatStart[12];
			World.player.StatBase[13] = World.player.StatMax[0]/10 + RaceList.races[World.player.Race].StatStart[13];
			World.player.StatBase[11] = World.player.StatMax[2] + RaceList.races[World.player.Race].StatStart[11];
			World.player.StatBase[36] = World.player.StatMax[5]/5 + RaceList.races[World.player.Race].StatStart[36];
			if(World.player.StatBase[36] < 1)
				World.player.StatBase[36] = 1;
			
			// Indexes 18 to 33 are plain copies of the race values; spent points do not affect
			// them.
			World.player.StatBase[18] = RaceList.races[World.player.Race].StatStart[18];
			World.player.StatBase[19] = RaceList.races[World.player.Race].StatStart[19];
			World.player.StatBase[20] = RaceList.races[World.player.Race].StatStart[20];
			World.player.StatBase[21] = RaceList.races[World.player.Race].StatStart[21];
			World.player.StatBase[22] = RaceList.races[World.player.Race].StatStart[22];
			World.player.StatBase[23] = RaceList.races[World.player.Race].StatStart[23];
			World.player.StatBase[24] = RaceList.races[World.player.Race].StatStart[24];
			World.player.StatBase[25] = RaceList.races[World.player.Race].StatStart[25];
			World.player.StatBase[26] = RaceList.races[World.player.Race].StatStart[26];
			World.player.StatBase[27] = RaceList.races[World.player.Race].StatStart[27];
			World.player.StatBase[28] = RaceList.races[World.player.Race].StatStart[28];
			World.player.StatBase[29] = RaceList.races[World.player.Race].StatStart[29];
			World.player.StatBase[30] = RaceList.races[World.player.Race].StatStart[30];
			World.player.StatBase[31] = RaceList.races[World.player.Race].StatStart[31];
			World.player.StatBase[32] = RaceList.races[World.player.Race].StatStart[32];
			World.player.StatBase[33] = RaceList.races[World.player.Race].StatStart[33];
			// This must follow the StatStart copies of 26 to 33 above. The damage range gains the
			// sum of those eight values on top of the strength part set above.
			World.player.StatBase[12] += World.player.StatBase[26]+World.player.StatBase[27]+World.player.StatBase[28]+World.player.StatBase[29]+World.player.StatBase[30]+World.player.StatBase[31]+World.player.StatBase[32]+World.player.StatBase[33];
			World.player.StatBase[13] += World.player.StatBase[26]+World.player.StatBase[27]+World.player.StatBase[28]+World.player.StatBase[29]+World.player.StatBase[30]+World.player.StatBase[31]+World.player.StatBase[32]+World.player.StatBase[33];

			// These read StatBase[1] and StatBase[4], the race values without spent points, and
			// truncate the result: 30 * 0.05 = 1.5 gives 1, and any value below 20 gives 0.
			int hpmult = (int)(World.player.StatBase[1] * .05f);
			int mpmult = (int)(World.player.StatBase[4] * .05f);
			
			// The final values for indexes 34 and 35 add these truncated amounts to the race
			// start; StatBase[1] of 40 gives 2 plus StatStart[34].
			World.player.StatBase[34] = hpmult + RaceList.races[World.player.Race].StatStart[34];
			World.player.StatBase[35] = mpmult + RaceList.races[World.player.Race].StatStart[35];
		}

        /// <summary>
        /// Turns the creation preview into the real player. The values that were totals become
        /// bases, the total arrays are zeroed, and CalcStats runs on the result. OnStart calls it
        /// once, before gear is equipped.
        /// </summary>
        public void SetupPlayer()
        {
            World.player.Hair = selected_hair;
            World.player.Beard = selected_beard;

            // Base attributes become the creation totals (race start plus spent points), and
            // StatMax is cleared for CalcStats to fill.
            for(int i = 0; i < 7; i++)
            {
                World.player.StatBase[i] = World.player.StatMax[i];
                World.player.StatMax[i] = 0;
            }
            for(int i = 0; i < 39; i++)
            {
                // Skills likewise become bases holding the race start plus the spent points.
                World.player.SkillBase[i] = World.player.Skill[i];
                World.player.Skill[i] = 0;
            }
            World.player.CalcStats();

            // The current values for indexes 8 and 9 start at their maximum; they are read after
            // CalcStats has set StatMax.
            World.player.StatCur[8] = World.player.StatMax[8];
            World.player.StatCur[9] = World.player.StatMax[9];
            // Each of the race's hit locations is added as a new HitLocation. Its type, name and
            // hit chance are copied, and armor class and damage reduction start at 0, so later
            // armor changes on the player leave the race table unchanged.
            for(int i = 0; i < RaceList.races[World.player.Race].hit_locations.Count; i++)
            {
				HitLocation tmp = new HitLocation();
				tmp.type = RaceList.races[World.player.Race].hit_locations[i].type;
				tmp.name = RaceList.races[World.player.Race].hit_locations[i].name;
				tmp.hit_chance = RaceList.races[World.player.Race].hit_locations[i].hit_chance;
				tmp.armor_class = 0;
				tmp.damage_reduction = 0;
				
                World.player.hit_locations.Add(tmp);
            }


        }		
    }
}
