/*
 * Reads the mouse, keyboard and gamepad once per frame and turns presses, held keys, clicks, drags
 * and wheel turns into changes on the shared World, Map, GUI and ActionBar state. CheckInput is
 * the entry point. It snapshots every device, works out the wheel delta and the elapsed
 * milliseconds, runs the handlers, and only then copies the current snapshots into the previous
 * ones, so each handler compares the same pair and a press is seen once. Movement keys go through
 * CheckMapEdge, which swaps region maps at the map edge, into CheckMovement, which deals with
 * chests, containers, forges, fountains, traps, NPCs, monsters and automatic pickup before the
 * player moves. Mouse handlers turn pixel positions into 37-pixel window cells or map tiles. They
 * share GUI drag flags, drag_start and drag_end between the frame a button goes down and the frame
 * it comes up.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Descension
{
	/// <summary>
	/// All fields are static, so the game has a single input context. Until CheckInput has run
	/// once, the previous-frame snapshots are default states with every button released and every
	/// key up.
	/// </summary>
	static class GameInput
	{
		#region Global Variables

		/// <summary>
		/// Filled at the start of CheckInput. Handlers read this snapshot rather than polling the
		/// device, so within one frame they all see the same position and buttons. UpdateCursor is
		/// the exception: it polls Mouse.GetState directly.
		/// </summary>
		static MouseState mouse_current = new MouseState();	// Current Mouse State
		/// <summary>
		/// Becomes a copy of mouse_current at the end of CheckInput. Pressed now but Released here
		/// is a press edge, and the reverse is a release edge. The two ScrollWheelValue readings
		/// give change.
		/// </summary>
		static MouseState mouse_previous = new MouseState();	// Previous Mouse State
			
		/// <summary>
		/// Keyboard snapshot taken in CheckInput. Movement, hotkeys, LeftShift modifiers and the
		/// running-mode repeat all read it.
		/// </summary>
		static KeyboardState keyboard_current = new KeyboardState();	// Current Keyboard State
		/// <summary>
		/// Comparing IsKeyUp here with IsKeyDown on keyboard_current makes a key act once per
		/// press. Running mode instead checks only the current state and paces repeats with
		/// total_time.
		/// </summary>
		static KeyboardState keyboard_previous = new KeyboardState();	// Previous Keyboard State
			
		/// <summary>
		/// Snapshot of player one's gamepad, captured in CheckInput together with the mouse and
		/// keyboard.
		/// </summary>
		static GamePadState gamepad_current = new GamePadState();	// Current Gamepad State
		/// <summary>
		/// Rotated from gamepad_current at the end of CheckInput, like the other previous-frame
		/// snapshots.
		/// </summary>
		static GamePadState gamepad_previous = new GamePadState();	// Previous Gamepad State
			
		/// <summary>
		/// Set on a press edge in CheckForDrag to the Global.DRAG_TYPE of the window where the drag
		/// started. On release, drops onto the equipment grid from the inventory or from storage
		/// are accepted only when drag_start names that source.
		/// </summary>
		public static int drag_start = (int)Global.DRAG_TYPE.NONE;	// Start Position of Drag Action
		/// <summary>
		/// Set during release handling to the DRAG_TYPE of the area the pointer is over, or GROUND
		/// for the game view. If a release lands on no handled area, it keeps its earlier value.
		/// </summary>
		public static int drag_end = (int)Global.DRAG_TYPE.NONE;	// End Position of Drag Action

        /// <summary>
        /// Public access to the wheel delta. CheckInput overwrites the backing field at the start
        /// of every frame, so a value set from outside lasts only until the next call.
        /// </summary>
        public static float Change	// Mouse Wheel Scroll Value Difference
        {
            get { return change; }
            set { change = value; }
        }

        /// <summary>
        /// Read-only views of this frame's snapshots, so code outside the class can make the same
        /// edge comparisons.
        /// </summary>
        public static MouseState MouseCurrent
        {
            get { return mouse_current; }
        }

        public static MouseState MousePrevious
        {
            get { return mouse_previous; }
        }

        /// <summary>
        /// Keyboard counterparts of the mouse views above. Both hold the states as of the most
        /// recent CheckInput.
        /// </summary>
        public static KeyboardState KeyboardCurrent
        {
            get { return keyboard_current; }
        }

        public static KeyboardState KeyboardPrevious
        {
            get { return keyboard_previous; }
        }

		/// <summary>
		/// CheckInput adds each frame's elapsed milliseconds here. It is reset to 0 only when a
		/// running-mode step or wait fires, which limits a held key to one step per more-than-100
		/// ms. While walking mode is on it keeps growing, so the first held step after switching to
		/// running fires at once.
		/// </summary>
		static int total_time;	// Time Elapsed Since Last Call

		/// <summary>
		/// Previous wheel value minus current, so turning the wheel to lower ScrollWheelValue gives
		/// a positive number. For example, previous 240 and current 120 give 120. Only its sign is
		/// used.
		/// </summary>
		static float change; // Mouse Wheel Scroll Value Difference

		/// <summary>
		/// Map tile under the pointer, set by UpdateCursor from the viewport offset. It can fall
		/// outside the map when the pointer is past the map's edge, so users check bounds before
		/// indexing.
		/// </summary>
		static Point mouse_tile;	// Current Tile Mouse Pointer Resides At

		/// <summary>
		/// Screen pixel position of the hovered tile's top-left corner, snapped to the tile grid
		/// and moved 2 pixels up and left.
		/// </summary>
		static Point cursor;	// [x,y] Integers to Draw Mouse Cursor At

		/// <summary>
		/// Exposes the repeat timer. It reads 0 right after a running-mode step.
		/// </summary>
		public static int TotalTime	// Time Elapsed Since Last Call
		{
			get { return total_time; }
		}

		/// <summary>
		/// Both tile coordinates are only current after UpdateCursor has run this frame.
		/// UpdateMouseImage and the click handlers depend on that.
		/// </summary>
		public static int MouseTileX
		{
			get { return mouse_tile.X; }
		}

		public static int MouseTileY
		{
			get { return mouse_tile.Y; }
		}

		/// <summary>
		/// Snapped pointer position in pixels, as worked out in UpdateCursor.
		/// </summary>
		public static int CursorX
		{
			get { return cursor.X; }
		}

		public static int CursorY
		{
			get { return cursor.Y; }
		}

		/// <summary>
		/// Global.Distance between the player's tile and the hovered tile, refreshed by
		/// UpdateCursor. The dig, gather, cut and hammer cursors all need it to be at most 1,
		/// meaning the hovered tile is the player's own or a neighbour.
		/// </summary>
		static int distance;	// Distance from Player to Mouse Position

		/// <summary>
		/// Read-only access to the distance from the last UpdateCursor call.
		/// </summary>
		public static int Distance
		{
			get { return distance; }
		}

		#endregion

		#region Various Input Controllers

		/// <summary>
		/// Turns the pointer's pixel position into a map tile and back into a snapped screen point.
		/// The viewport's top-left tile is the player's location minus Map.offset. For example,
		/// with tile_width 32, offset_x 12, the player at x 50 and the pointer at pixel 100: 100/32
		/// = 3 screen tiles, plus 50 - 12 = 38, gives map tile 41. The cursor X is then (41 - 38) *
		/// 32 - 2 = 94.
		/// </summary>
		public static void UpdateCursor()
		{
			// Calculate Mouse Tile Position
			mouse_tile.X = (Mouse.GetState().X / Map.tile_width) + (World.player.LocationX - Map.offset_x);
			mouse_tile.Y = (Mouse.GetState().Y / Map.tile_height) + (World.player.LocationY - Map.offset_y);

			// Removes the viewport shift again and scales back to pixels, which snaps the cursor
			// to the tile's corner whatever pixel inside the tile the pointer is on.
			cursor.X = ((mouse_tile.X - (World.player.LocationX - Map.offset_x)) * Map.tile_width) - 2;
			cursor.Y = ((mouse_tile.Y - (World.player.LocationY - Map.offset_y)) * Map.tile_height) - 2;

			// Get Distance
			distance = Global.Distance(World.player.LocationX, World.player.LocationY, mouse_tile.X, mouse_tile.Y);
		}

		/// <summary>
		/// Picks GUI.mouse_cursor_image for the current game state and decides whether the creature
		/// tooltip is drawn. Throwing a potion overrides everything else. Otherwise, if no monster
		/// stands on the hovered tile, adjacent tiles get the dig, gather or cut cursor. Gather and
		/// cut also need LeftShift. Next come the forge and enchanting-table hammer. Failing all of
		/// these, the cursor follows the selected spell or ability, or the weapon in equipment slot
		/// (0, 0).
		/// </summary>
		public static void UpdateMouseImage()
		{
            if (World.player.ThrowPotion)
            {
                GUI.mouse_cursor_image = (int)Global.MOUSE_CURSOR.POTION_CURSOR;
            }
            else
            {
                // Becomes true when any monster, dead or alive, occupies the hovered tile. It then
                // blocks the dig, gather and cut cursors.
                bool same_tile = false;

                // Cleared before the scan so the tooltip goes away as soon as the pointer leaves a
                // living monster.
                GUI.draw_creature_tooltip = false;

                // Stops at the first monster on the hovered tile. A dead monster still counts as
                // occupying the tile, but gets no tooltip.
                for (int i = 0; i < Map.monsters.Count; i++)
                {
                    if (Map.monsters[i].LocationX == MouseTileX && Map.monsters[i].LocationY == MouseTileY)
                    {
                        same_tile = true;

                        if (!Map.monsters[i].Dead)
                        {
                            // Index into Map.monsters, which the GUI uses to find which creature's
                            // tooltip to draw.
                            GUI.creature_to_draw = i;
                            GUI.draw_creature_tooltip = true;
                        }

                        break;
                    }
                }

                // Either the base Tile or the Layer above it can make the tile diggable. Map.OnMap
                // is tested before the arrays are indexed. This test comes first and ignores
                // LeftShift, so a tile that is both diggable and gatherable always shows the pick.
                if (!same_tile && Map.OnMap(MouseTileX, MouseTileY) && ((Map.TileInfo(Map.Tile[MouseTileX, MouseTileY]).Diggable || Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).Diggable) && distance <= 1))
                {
                    GUI.mouse_cursor_image = (int)Global.MOUSE_CURSOR.PICK_CURSOR;
                }
                else if (!same_tile && Map.OnMap(MouseTileX, MouseTileY) && ((Map.TileInfo(Map.Tile[MouseTileX, MouseTileY]).Gatherable || Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).Gatherable) && distance <= 1) && keyboard_current.IsKeyDown(Keys.LeftShift))
                {
                    GUI.mouse_cursor_image = (int)Global.MOUSE_CURSOR.GATHER_CURSOR;
                }
                else if (!same_tile && Map.OnMap(MouseTileX, MouseTileY) && ((Map.TileInfo(Map.Tile[MouseTileX, MouseTileY]).Cuttable || Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).Cuttable) && distance <= 1) && keyboard_current.IsKeyDown(Keys.LeftShift))
                {
                    GUI.mouse_cursor_image = (int)Global.MOUSE_CURSOR.CUT_CURSOR;
                }
                else if (Map.OnMap(MouseTileX, MouseTileY) && Map.Layer[MouseTileX, MouseTileY] == Map.d["forge"] && distance <= 1)
                {
                    GUI.mouse_cursor_image = (int)Global.MOUSE_CURSOR.HAMMER_CURSOR;
                }
                else if (Map.OnMap(MouseTileX, MouseTileY) && Map.Layer[MouseTileX, MouseTileY] == Map.d["enchanting table"] && distance <= 1)
                {
                    GUI.mouse_cursor_image = (int)Global.MOUSE_CURSOR.HAMMER_CURSOR;
			    }
			    else
			    {
                    // With no spell and no ability selected (both -1), the Ranged flag of the item
                    // in equipment slot (0, 0), looked up in item_list, chooses between the sword
                    // and the arrow cursor.
                    if (World.player.CurrentSpell == -1 && World.player.CurrentAbility == -1)
                    {
                            if (!InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Ranged)
                                GUI.mouse_cursor_image = (int)Global.MOUSE_CURSOR.SWORD_CURSOR;
                            else if (InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Ranged)
                                GUI.mouse_cursor_image = (int)Global.MOUSE_CURSOR.ARROW_CURSOR;
                    }
                    else if (World.player.CurrentSpell > -1)
                    {
                            GUI.mouse_cursor_image = (int)Global.MOUSE_CURSOR.SPELL_CURSOR;
                    }
                    else if (World.player.CurrentAbility > -1)
                    {
                            GUI.mouse_cursor_image = (int)Global.MOUSE_CURSOR.FIST_CURSOR;
                    }
			      }

			}
		}

		/// <summary>
		/// Called when Space is pressed on the player's tile. A transition happens only if the
		/// Layer there is one of the listed entrance, gate, town or stairs tiles and
		/// World.transitions has an entry for this map name and these coordinates. Each transition
		/// saves the map being left, loads the target, updates the current and last region
		/// coordinates, puts the player and minions on the target tile, rebuilds the field of view
		/// and the minimap, and costs one move. Region coordinates of -1 mean a map outside the
		/// region grid, which makes CheckMapEdge stop swapping regions.
		/// </summary>
		public static bool CheckForTransition(int x, int y)
		{
			bool transition = false;

			// The Layer is compared against the Map.d entries for each of these names. A tile that
			// is not in the list never reaches the transitions scan, even if an entry exists for
			// it.
			if (Map.Layer[x, y] == Map.d["entrance 1"] || Map.Layer[x, y] == Map.d["entrance 2"] || Map.Layer[x, y] == Map.d["gate left open"] || Map.Layer[x, y] == Map.d["gate middle open"] || Map.Layer[x, y] == Map.d["gate right open"]
				|| Map.Layer[x, y] == Map.d["west gate left open"] || Map.Layer[x, y] == Map.d["west gate middle open"] || Map.Layer[x, y] == Map.d["west gate right open"] || Map.Layer[x, y] == Map.d["east gate left open"] || Map.Layer[x, y] == Map.d["east gate middle open"] || Map.Layer[x, y] == Map.d["east gate right open"] || Map.Layer[x, y] == Map.d["town"] || Map.Layer[x, y] == Map.d["stairs up 1"] || Map.Layer[x, y] == Map.d["stairs down 1"])
			{
				// Each entry is compared with the current Map.Name and the tile coordinates. The
				// loop keeps going after a match, and by then Map.Name and the player's position
				// reflect the map that was just loaded.
				for (int i = 0; i < World.transitions.Count; i++)
				{
					if (World.transitions.ElementAt(i).map_name == Map.Name && World.transitions.ElementAt(i).location_x == x && World.transitions.ElementAt(i).location_y == y)
					{
						// From a region into a cave: the region is saved under its grid
						// coordinates before the cave is loaded. last_region keeps the region the
						// player came from, and current_region becomes -1 so the map edges inside
						// the cave do not swap regions.
						if (World.transitions.ElementAt(i).type == (int)Global.TRANSITION_TYPE.REGION_TO_UNDERGROUND)	// Region to Cave
						{
							// The save must come first, while current_region still names the
							// region being left. After the load and the -1 assignment, that
							// information is gone.
							Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
							Map.LoadCaveData(World.transitions.ElementAt(i).transition_to_map);
							Map.last_region_x = Map.current_region_x;
							Map.last_region_y = Map.current_region_y;
							Map.current_region_x = -1;
							Map.current_region_y = -1;
						}
						else if (World.transitions.ElementAt(i).type == (int)Global.TRANSITION_TYPE.TOWN_TO_REGION)	// Town to Region
						{
							Map.SaveTownData(Map.Name);
							Map.LoadRegionData(World.transitions.ElementAt(i).transition_to_map);
							// last_region takes the values current_region held before they are
							// replaced on the next two lines.
							Map.last_region_x = Map.current_region_x;
							Map.last_region_y = Map.current_region_y;
							Map.current_region_x = World.transitions.ElementAt(i).to_region_x;
							Map.current_region_y = World.transitions.ElementAt(i).to_region_y;
						}
						else if (World.transitions.ElementAt(i).type == (int)Global.TRANSITION_TYPE.REGION_TO_TOWN)	// Region to Town
						{
							Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
							// Towns are loaded by LoadTown, not the cave loader, while the save
							// step before it is the same region save.
							Map.LoadTown(World.transitions.ElementAt(i).transition_to_map);
							Map.last_region_x = Map.current_region_x;
							Map.last_region_y = Map.current_region_y;
							Map.current_region_x = -1;
							Map.current_region_y = -1;
						}
						else if (World.transitions.ElementAt(i).type == (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_REGION)	// Cave to Region
						{
							Map.SaveCaveData(Map.Name);
							Map.LoadRegionData(World.transitions.ElementAt(i).transition_to_map);
							Map.last_region_x = -1;
							Map.last_region_y = -1;
							Map.current_region_x = World.transitions.ElementAt(i).to_region_x;
							Map.current_region_y = World.transitions.ElementAt(i).to_region_y;
						}
                        else if (World.transitions.ElementAt(i).type == (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_UNDERGROUND)	// Cave to Cave
						{
							Map.SaveCaveData(Map.Name);
							Map.LoadCaveData(World.transitions.ElementAt(i).transition_to_map);
							Map.last_region_x = -1;
							Map.last_region_y = -1;
							Map.current_region_x = -1;
							Map.current_region_y = -1;
						}
						// Remembers the tile the player stood on before the jump, whatever the
						// transition type.
						World.player.LastRegionLocationX = World.player.LocationX;
						World.player.LastRegionLocationY = World.player.LocationY;
						// The destination coordinates come from the transition entry, not from the
						// map just loaded.
						World.player.LocationX = World.transitions.ElementAt(i).transition_to_x;
						World.player.LocationY = World.transitions.ElementAt(i).transition_to_y;
						// Every minion is put on the player's tile. CheckMovement later moves a
						// minion off when the player steps onto it.
						for (int j = 0; j < World.player.minions.Count; j++)
						{
							World.player.minions.ElementAt(j).LocationX = World.player.LocationX;
							World.player.minions.ElementAt(j).LocationY = World.player.LocationY;
						}
						// The same refresh sequence a region swap uses in CheckMapEdge. The
						// minimap is reset and rebuilt as a whole because the entire map changed.
						GUI.UpdateFoVMap(true);
						GUI.UpdatePlayerFoV();
                        GUI.ResetMiniMap();
                        GUI.UpdateWholeMiniMap();
                        GUI.UpdateMiniMap();
						// Counts the transition as a move. The caller checks for the end of a turn
						// only for item pickups, not here.
						World.player.MovesTaken++;
						transition = true;
					}
				}
			}

			return transition;
		}

        /// <summary>
        /// Opens a chest tile. The four chest kinds give 1 item, or a count drawn by Global.Random
        /// over 1–2, 2–3 or 3–5, with a power modifier of 0, 2, 4 or 6. The items are placed on the
        /// chest's tile in Map.ground_items, the layer is cleared, and the call costs a move and
        /// refreshes the view. A true result tells CheckMovement the step was used up by the chest,
        /// so the player stays put.
        /// </summary>
        public static bool CheckForTreasureChest(int x, int y)
        {
            bool chest = false;

            if (Map.Layer[x, y] == Map.d["treasure chest 1"] || Map.Layer[x, y] == Map.d["treasure chest 2"] || Map.Layer[x, y] == Map.d["treasure chest 3"] || Map.Layer[x, y] == Map.d["treasure chest 4"])
            {
                // Placeholder value. Each pass of the loop below replaces it with a newly
                // generated item.
                Item item = new Item(0, 0, 0, 0, 0, 0, 0, 0, 0, false);
                int amount = 0;
                int power_mod = 0;

                // The four chest kinds are told apart by their Map.d entries. Tiers further down
                // this chain give more items and a higher power modifier.
                if (Map.Layer[x, y] == Map.d["treasure chest 1"])
                {
                    amount = 1;
                    power_mod = 0;
                }
                else if (Map.Layer[x, y] == Map.d["treasure chest 2"])
                {
                    amount = Global.Random(1, 2);
                    power_mod = 2;
                }
                else if (Map.Layer[x, y] == Map.d["treasure chest 3"])
                {
                    amount = Global.Random(2, 3);
                    power_mod = 4;
                }
                else if (Map.Layer[x, y] == Map.d["treasure chest 4"])
                {
                    amount = Global.Random(3, 5);
                    power_mod = 6;
                }

                for (int i = 0; i < amount; i++)
                {
                    // The modifier passed to the generator is the tier bonus plus StatCur[6] / 10
                    // in integer division. For example, a third-tier chest and StatCur[6] = 25
                    // give 4 + 2 = 6.
                    item = ItemGenerator.GenerateGroundItem(World.player.Level, x, y, power_mod + (World.player.StatCur[6] / 10));
                    Map.ground_items.Add(item);
                }

                // Setting the layer to -1 removes the chest, so bumping the tile again cannot open
                // it a second time.
                Map.Layer[x, y] = -1;
                World.player.MovesTaken++;
                // The view is refreshed because a layer object has disappeared, which can change
                // what is visible and walkable.
                GUI.UpdateFoVMap(true);
                GUI.UpdatePlayerFoV();
                GUI.ResetMiniMap();
                GUI.UpdateWholeMiniMap();
                GUI.UpdateMiniMap();
                chest = true;
            }

            return chest;
        }

		/// <summary>
		/// Bumping a storage chest opens the storage window and uses up the step. The window closes
		/// again on the next CheckMovement call, which clears draw_storage_window before the tile
		/// checks.
		/// </summary>
		public static bool CheckForStorageContainer(int x, int y)
		{
            bool container = false;

            if (Map.Layer[x, y] == Map.d["storage chest"])
			{
                container = true;

                GUI.draw_storage_window = true;
			}

            return container;
		}

		/// <summary>
		/// Bumping a forge always uses up the step. Crafting opens only while the enchanting window
		/// is closed, and CraftingScreen.Initialize runs only the first time.
		/// </summary>
		public static bool CheckForForge(int x, int y)
		{
			bool forge = false;

			if (Map.Layer[x, y] == Map.d["forge"])
			{
				forge = true;

                // While the enchanting window is showing, the crafting window is not opened, so
                // the two never show together.
                if (!GUI.draw_enchanting_window)
                {
                    if (!CraftingScreen.initialized)
                        CraftingScreen.Initialize();

                    GUI.draw_crafting_window = true;
                }
			}

			return forge;
		}

        /// <summary>
        /// Bumping the enchanting table always uses up the step. The screen is initialised on first
        /// use, and nothing changes while it is already open.
        /// </summary>
        public static bool CheckForEnchantingTable(int x, int y)
        {
            bool table = false;

            if (Map.Layer[x, y] == Map.d["enchanting table"])
            {
                table = true;

                if (!GUI.draw_enchanting_window)
                {
                    if (!EnchantingScreen.initialized)
                        EnchantingScreen.Initialize();

                    GUI.draw_enchanting_window = true;
                }
            }

            return table;
        }

		/// <summary>
		/// A fountain is emptied only if it actually restored something. A player already at full
		/// stats is still stopped by it, but the fountain stays full for later. Each fountain sets
		/// the stat straight to its maximum and does not add a fixed amount.
		/// </summary>
		public static bool CheckForFountain(int x, int y)
		{
			bool fountain = false;

			if (Map.Layer[x, y] == Map.d["energy fountain"])
			{
				fountain = true;

				// This branch refills StatCur[9], the one its message reports as energy, and only
				// when it is below StatMax[9].
				if (World.player.StatCur[9] < World.player.StatMax[9])
				{
					World.player.StatCur[9] = World.player.StatMax[9];
					Map.Layer[x, y] = Map.d["empty fountain"];
					MessageWindow.AddMessage("You drink from the fountain and your energy is restored.", Color.LightBlue);
				}
			}
			else if (Map.Layer[x, y] == Map.d["health fountain"])
			{
				fountain = true;

				// The health fountain refills index 8 the same way and leaves index 9 alone.
				if (World.player.StatCur[8] < World.player.StatMax[8])
				{
					World.player.StatCur[8] = World.player.StatMax[8];
					Map.Layer[x, y] = Map.d["empty fountain"];
					MessageWindow.AddMessage("You drink from the fountain and your health is restored.", Color.LightBlue);
				}
			}
			else if (Map.Layer[x, y] == Map.d["life fountain"])
			{
				fountain = true;

				// The life fountain refills both index 8 and index 9 and is emptied if either was
				// below its maximum. For example, with 8 full and 9 at half, only 9 is refilled,
				// yet the fountain still empties and prints the life message.
				bool health_restored = false;
				bool energy_restored = false;

				if (World.player.StatCur[8] < World.player.StatMax[8])
				{
					World.player.StatCur[8] = World.player.StatMax[8];
					health_restored = true;
				}
				if (World.player.StatCur[9] < World.player.StatMax[9])
				{
					World.player.StatCur[9] = World.player.StatMax[9];
					energy_restored = true;
				}
				// Both flags are false only when the player was already full on both stats. The
				// fountain then stays usable.
				if (health_restored || energy_restored)
				{
					Map.Layer[x, y] = Map.d["empty fountain"];
					MessageWindow.AddMessage("You drink from the fountain and your life is restored.", Color.LightBlue);
				}
			}

			return fountain;
		}

		/// <summary>
		/// Called after each step that completes in CheckMovement. It looks at the eight tiles
		/// around the player, not the player's own tile. A hidden trap there becomes Seen when
		/// StatCur[5] is at least the trap's PerToNotice. The break is inside the success branch,
		/// so at most one trap is revealed per step. Traps already seen, or not noticed, do not
		/// stop the scan.
		/// </summary>
		public static void CheckForTraps()
		{
			for (int i = 0; i < Map.traps.Count; i++)
			{
				// Each clause means the player is one tile from the trap on one side. For example,
				// LocX - 1 equal to the player's X with equal Y means the player is just west of
				// the trap.
				if (Map.traps[i].LocX - 1 == World.player.LocationX && Map.traps[i].LocY == World.player.LocationY ||	// West
					Map.traps[i].LocX - 1 == World.player.LocationX && Map.traps[i].LocY - 1 == World.player.LocationY ||	// Northwest
					Map.traps[i].LocX == World.player.LocationX && Map.traps[i].LocY - 1 == World.player.LocationY ||	// North
					Map.traps[i].LocX + 1 == World.player.LocationX && Map.traps[i].LocY - 1 == World.player.LocationY ||	// Northeast
					Map.traps[i].LocX + 1 == World.player.LocationX && Map.traps[i].LocY == World.player.LocationY ||	// East
					Map.traps[i].LocX + 1 == World.player.LocationX && Map.traps[i].LocY + 1 == World.player.LocationY ||	// Southeast
					Map.traps[i].LocX == World.player.LocationX && Map.traps[i].LocY + 1 == World.player.LocationY ||	// South
					Map.traps[i].LocX - 1 == World.player.LocationX && Map.traps[i].LocY + 1 == World.player.LocationY)	// Southwest
				{
                    // A trap already Seen is skipped, so its message never repeats.
                    if (World.player.StatCur[5] >= Map.traps[i].PerToNotice && !Map.traps[i].Seen)
					{
						MessageWindow.AddMessage(Map.traps[i].Name + " seen.", Color.Yellow);
						Map.traps[i].Seen = true;
						
						break; // Only one message per move.
					}
				}
			}
		}

		/// <summary>
		/// Springs the first trap found on (x, y). Damage is drawn between MinDamage and MaxDamage,
		/// adjusted for the player's resistance, subtracted from StatCur[8] and reported, and the
		/// trap is removed from Map.traps so it fires only once.
		/// </summary>
		public static bool CheckForTrap(int x, int y)
		{
			bool trap = false;

			for (int i = 0; i < Map.traps.Count; i++)
			{
                if (Map.traps[i].LocX == x && Map.traps[i].LocY == y)
				{
					// Damage is drawn from Global.Random with the trap's own minimum and maximum.
					int damage = Global.Random(Map.traps[i].MinDamage, Map.traps[i].MaxDamage);
					
					// damage is passed by ref, so ApplyResistance can change it in place before it
					// is subtracted.
					CombatController.ApplyResistance(ref damage, Map.traps[i].DamageType, World.player);
					
					// Index 8 is the same stat the health fountain refills.
					World.player.StatCur[8] -= damage;
					MessageWindow.AddMessage(Map.traps[i].Name + " sprung, " + damage + " damage taken.", Color.Red);
					// RemoveAt shifts later traps down. The break right after it keeps the loop
					// from reading the shifted list.
					Map.traps.RemoveAt(i);
					
					break; // One trap per move.
				}
			}

			return trap;
		}

		/// <summary>
		/// Opens a closed door or a three-part gate at (x, y). CheckMovement calls it for every
		/// attempted step, even into tiles that are not walkable, so walking into a closed door
		/// opens it and uses the move. Coordinates must lie between 1 and 254 on both axes. Opening
		/// a gate from any of its three parts opens all three, with the other two parts found from
		/// the clicked part's role.
		/// </summary>
		public static bool CheckForDoor(int x, int y)
		{
			bool door = false;

			// A plain door is one tile. It becomes the open door tile, and the view is updated in
			// place (UpdateFoVMap with false and an incremental minimap), unlike a map load.
			if (x >= 1 && y >= 1 && x < 255 && y < 255 && Map.Layer[x, y] == Map.d["door closed"])
			{
				// Opening costs a move and is followed by the usual view refresh.
				Map.Layer[x, y] = Map.d["door open"];

				World.player.MovesTaken++;
				GUI.UpdateFoVMap(false);
				GUI.UpdatePlayerFoV();
                GUI.UpdateMiniMap();

				door = true;
			}
			else if (x >= 1 && y >= 1 && x < 255 && y < 255 && Map.Layer[x, y] == Map.d["gate left closed"])
			{
				// Gates along x: the left part is at x, the middle at x + 1 and the right at x +
				// 2.
				Map.Layer[x, y] = Map.d["gate left open"];
				Map.Layer[x + 1, y] = Map.d["gate middle open"];
				Map.Layer[x + 2, y] = Map.d["gate right open"];

				World.player.MovesTaken++;
				GUI.UpdateFoVMap(false);
				GUI.UpdatePlayerFoV();
                GUI.UpdateMiniMap();

				door = true;
			}
			else if (x >= 1 && y >= 1 && x < 255 && y < 255 && Map.Layer[x, y] == Map.d["gate middle closed"])
			{
				// From the middle part, the left is at x - 1 and the right at x + 1.
				Map.Layer[x - 1, y] = Map.d["gate left open"];
				Map.Layer[x, y] = Map.d["gate middle open"];
				Map.Layer[x + 1, y] = Map.d["gate right open"];

				World.player.MovesTaken++;
				GUI.UpdateFoVMap(false);
				GUI.UpdatePlayerFoV();
                GUI.UpdateMiniMap();

				door = true;
			}
			else if (x >= 1 && y >= 1 && x < 255 && y < 255 && Map.Layer[x, y] == Map.d["gate right closed"])
			{
				// From the right part, the other two are at x - 2 and x - 1.
				Map.Layer[x - 2, y] = Map.d["gate left open"];
				Map.Layer[x - 1, y] = Map.d["gate middle open"];
				Map.Layer[x, y] = Map.d["gate right open"];

				World.player.MovesTaken++;
				door = true;
				GUI.UpdateFoVMap(false);
				GUI.UpdatePlayerFoV();
                GUI.UpdateMiniMap();
			}

			else if (x >= 1 && y >= 1 && x < 255 && y < 255 && Map.Layer[x, y] == Map.d["west gate left closed"])
			{
				// West gates run along y, with the left part at the largest y: the middle is at y
				// - 1 and the right at y - 2.
				Map.Layer[x, y] = Map.d["west gate left open"];
				Map.Layer[x, y - 1] = Map.d["west gate middle open"];
				Map.Layer[x, y - 2] = Map.d["west gate right open"];

				World.player.MovesTaken++;
				GUI.UpdateFoVMap(false);
				GUI.UpdatePlayerFoV();
                GUI.UpdateMiniMap();

				door = true;
			}
			else if (x >= 1 && y >= 1 && x < 255 && y < 255 && Map.Layer[x, y] == Map.d["west gate middle closed"])
			{
				// From a west gate's middle, the left is at y + 1 and the right at y - 1.
				Map.Layer[x, y + 1] = Map.d["west gate left open"];
				Map.Layer[x, y] = Map.d["west gate middle open"];
				Map.Layer[x, y - 1] = Map.d["west gate right open"];

				World.player.MovesTaken++;
				GUI.UpdateFoVMap(false);
				GUI.UpdatePlayerFoV();
                GUI.UpdateMiniMap();

				door = true;
			}
			else if (x >= 1 && y >= 1 && x < 255 && y < 255 && Map.Layer[x, y] == Map.d["west gate right closed"])
			{
				// From a west gate's right part, the left is at y + 2 and the middle at y + 1.
				Map.Layer[x, y + 2] = Map.d["west gate left open"];
				Map.Layer[x, y + 1] = Map.d["west gate middle open"];
				Map.Layer[x, y] = Map.d["west gate right open"];

				World.player.MovesTaken++;
				door = true;
				GUI.UpdateFoVMap(false);
				GUI.UpdatePlayerFoV();
                GUI.UpdateMiniMap();
			}

			else if (x >= 1 && y >= 1 && x < 255 && y < 255 && Map.Layer[x, y] == Map.d["east gate left closed"])
			{
				// East gates also run along y, but the left part has the smallest y: the middle is
				// at y + 1 and the right at y + 2.
				Map.Layer[x, y] = Map.d["east gate left open"];
				Map.Layer[x, y + 1] = Map.d["east gate middle open"];
				Map.Layer[x, y + 2] = Map.d["east gate right open"];

				World.player.MovesTaken++;
				GUI.UpdateFoVMap(false);
				GUI.UpdatePlayerFoV();
                GUI.UpdateMiniMap();

				door = true;
			}
			else if (x >= 1 && y >= 1 && x < 255 && y < 255 && Map.Layer[x, y] == Map.d["east gate middle closed"])
			{
				// From an east gate's middle, the left is at y - 1 and the right at y + 1.
				Map.Layer[x, y - 1] = Map.d["east gate left open"];
				Map.Layer[x, y] = Map.d["east gate middle open"];
				Map.Layer[x, y + 1] = Map.d["east gate right open"];

				World.player.MovesTaken++;
				GUI.UpdateFoVMap(false);
				GUI.UpdatePlayerFoV();
                GUI.UpdateMiniMap();

				door = true;
			}
			else if (x >= 1 && y >= 1 && x < 255 && y < 255 && Map.Layer[x, y] == Map.d["east gate right closed"])
			{
				// From an east gate's right part, the left is at y - 2 and the middle at y - 1.
				Map.Layer[x, y - 2] = Map.d["east gate left open"];
				Map.Layer[x, y - 1] = Map.d["east gate middle open"];
				Map.Layer[x, y] = Map.d["east gate right open"];

				World.player.MovesTaken++;
				door = true;
				GUI.UpdateFoVMap(false);
				GUI.UpdatePlayerFoV();
                GUI.UpdateMiniMap();
			}

			// true tells CheckMovement that a door or gate opened, which stops auto-movement.
			return door;
		}

		/// <summary>
		/// Handles an attempted step onto tile (x, y), which CheckMapEdge chooses next to the
		/// player. The steps run in order: the tile-interaction checks, any of which can use up the
		/// step; a move assumed to succeed; NPC and monster collisions that undo or redirect it;
		/// swapping places with a minion; automatic pickup; the overworld skill roll; and the view
		/// refresh. The door check, the camera offset and the end-of-turn check run on every call,
		/// even when the tile is not walkable.
		/// </summary>
		public static void CheckMovement(int x, int y)
		{
			// Only walkable tiles from 0 to 255 on both axes enter this block. GUI.fov.isWalkable
			// decides walkability. A target off the map edge, such as x = -1 from CheckMapEdge,
			// fails here.
			if (x >= 0 && y >= 0 && x <= 255 && y <= 255 && GUI.fov.isWalkable(x, y))
			{
				// Any step cancels a ground-item drag, because the ground window is rebuilt below
				// for whatever tile the player ends up on.
				GUI.drag_ground_item = false;

				bool attack = false;
				bool treasure_chest = false;
                bool storage_container = false;
                bool forge = false;
                bool table = false;
				bool fountain = false;
				bool trap = false;

				// Saved before anything can move the player. An NPC collision restores it, minions
				// are moved onto it, and the camera update at the end reads it.
				World.player.OldX = World.player.LocationX;
				World.player.OldY = World.player.LocationY;

                // Leaving a storage chest closes its window. CheckForStorageContainer reopens it
                // if the step bumps a chest again.
                if (GUI.draw_storage_window)
                    GUI.draw_storage_window = false;

                // All the checks run, even after one has succeeded. Each acts only when the Layer
                // holds its own kind of tile, so at most one of them normally matches.
                treasure_chest = CheckForTreasureChest(x, y);
                storage_container = CheckForStorageContainer(x, y);
				forge = CheckForForge(x, y);
                table = CheckForEnchantingTable(x, y);
				fountain = CheckForFountain(x, y);
				// A trap on the target tile is sprung here, before the player's position changes.
				trap = CheckForTrap(x, y);

				// Any interaction stops auto-movement, so a click-to-walk route does not carry on
				// past a chest, station, fountain or trap.
				if (attack || treasure_chest || storage_container || forge || table || fountain || trap)
					Global.player_auto_move = false;

				if (!attack && !treasure_chest && !storage_container && !forge && !table && !fountain && !trap)
				{
					// Assume Movement
					bool travel = true;
					// The player moves first, so the trap scan and the NPC, monster and minion
					// checks below all test the new tile.
					World.player.LocationX = x;
					World.player.LocationY = y;
					// Trap perception is checked from the new tile, even if an NPC then pushes the
					// player back.
					CheckForTraps();

					// Walking into an NPC greets it and puts the player back on the old tile. The
					// greeting still costs a move, and only the first NPC on the tile speaks.
					if (Map.npcs.Count > 0)
					{
						for (int i = 0; i < Map.npcs.Count; i++)
						{
                            if (Map.npcs.ElementAt(i).LocationX == World.player.LocationX && Map.npcs.ElementAt(i).LocationY == World.player.LocationY)
							{
								// The saved position is restored, so the camera update at the end
								// sees no movement from this step.
								World.player.LocationX = World.player.OldX;
								World.player.LocationY = World.player.OldY;
								MessageWindow.AddMessage(Map.npcs.ElementAt(i).Name + " greets you.", Color.White);
								World.player.MovesTaken++;
                                travel = false;

								break;
							}
						}
					}

					// A living monster on the tile is passed to PlayerDetermineAttackType with
					// false. If that returns false, travel is cancelled and auto-movement stops.
					// If it returns true, MovesTaken is lowered by one now, and the increment in
					// the travel block later cancels it out.
					if (Map.monsters.Count > 0)
					{
						for (int i = 0; i < Map.monsters.Count; i++)
                        {
                            if (!Map.monsters[i].Dead)
                            {
                                if (Map.monsters.ElementAt(i).LocationX == World.player.LocationX && Map.monsters.ElementAt(i).LocationY == World.player.LocationY)
                                {
                                    // Dead monsters were skipped by the test above, so corpses
                                    // never block movement.
                                    if (!CombatController.PlayerDetermineAttackType(Map.monsters[i], false))
                                    {
                                        travel = false;
                                        Global.player_auto_move = false;
                                    }
                                    else
                                    {
                                        World.player.MovesTaken--; // Undo the auto-move.
                                    }

                                    break;
                                }
                            }
						}
					}

					// A minion on the player's new tile is moved to the old tile, so the player
					// and the minion swap places rather than sharing a tile.
					for (int i = 0; i < World.player.minions.Count; i++)
					{
						if (World.player.minions.ElementAt(i).LocationX == World.player.LocationX && World.player.minions.ElementAt(i).LocationY == World.player.LocationY)
						{
							World.player.minions.ElementAt(i).LocationX = World.player.OldX;
							World.player.minions.ElementAt(i).LocationY = World.player.OldY;
						}
					}

					if (travel)
					{
						// Runs backwards because RemoveAt shifts later entries down. Starting from
						// the end keeps every index not yet visited valid.
						for (int i = Map.ground_items.Count - 1; i >= 0; i--)
						{
							if (Map.ground_items.ElementAt(i).X == World.player.LocationX && Map.ground_items.ElementAt(i).Y == World.player.LocationY)
							{
								// Only non-shop items of the currency, food, potion and component
								// types are picked up by walking over them. Other items, and
								// anything for sale, stay for Space, a right click or a drag.
								if (!Map.ground_items.ElementAt(i).shop_item && (InventoryController.item_list[Map.ground_items.ElementAt(i).BaseItem].Type == (int)Global.ITEM_TYPE.CURRENCY ||
                                    InventoryController.item_list[Map.ground_items.ElementAt(i).BaseItem].Type == (int)Global.ITEM_TYPE.FOOD ||
                                    InventoryController.item_list[Map.ground_items.ElementAt(i).BaseItem].Type == (int)Global.ITEM_TYPE.POTION ||
                                    InventoryController.item_list[Map.ground_items.ElementAt(i).BaseItem].Type == (int)Global.ITEM_TYPE.COMPONENT))
								{
									InventoryController.PickupItem(Map.ground_items.ElementAt(i));
									Map.ground_items.RemoveAt(i);
								}
							}
						}

                        // On overworld maps each step rolls Global.Random(1, 100) plus StatCur[3].
                        // A total above 90 adds a point to skill 16 and lets CheckSkill act on it.
                        // For example, StatCur[3] = 15 needs a roll of 76 or more.
                        if (Map.overworld)
                        {
                            if (Global.Random(1, 100) + World.player.StatCur[3] > 90)
                            {
                                World.player.SkillPoints[16]++;
                                World.player.CheckSkill(16);
                            }
                        }

						// A completed step costs a move. UpdateGroundInv then lists the items on
						// the new tile, and the view and minimap follow the player.
						World.player.MovesTaken++;
						GUI.UpdateGroundInv();
						GUI.UpdatePlayerFoV();
                        GUI.UpdateMiniMap();
					}
				}
			}

			// Runs for every call, whether the tile was walkable or not. If it opens a door or
			// gate, auto-movement stops.
			if (CheckForDoor(x, y) && Global.player_auto_move)
			{
				Global.player_auto_move = false;
			}

			// The drawing offset moves by the difference between the current position and
			// OldX/OldY. Those are refreshed only inside the walkable branch above.
			Graphics.x_offset += World.player.LocationX - World.player.OldX;
			Graphics.y_offset += World.player.LocationY - World.player.OldY;

			// Every call ends by letting TurnController decide whether the moves taken so far
			// finish the turn.
			TurnController.CheckForEndTurn();
		}

		/// <summary>
		/// Turns a direction, with x and y each -1, 0 or 1, into either a normal step through
		/// CheckMovement or a swap to the neighbouring region. A swap happens only when the player
		/// is on the map edge in a region on the 3-by-3 grid, coordinates 0 to 2. A swap saves the
		/// region, loads the map named "region" plus both grid digits, puts the player on the
		/// opposite edge (0 or 255), gathers the minions and rebuilds the view. It does not go
		/// through CheckMovement, so it costs no move. In caves and towns, where the region
		/// coordinates are -1, walking off the edge does nothing.
		/// </summary>
		public static void CheckMapEdge(int x, int y)
		{
            // West: at x = 0 with region x 0, the grid has no western neighbour. The step goes to
            // CheckMovement with x = -1, which fails its bounds check.
            if (x == -1 && y == 0)	// Westward
            {
                if (World.player.LocationX == 0)
                {
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_x == 0)
                            CheckMovement(World.player.LocationX - 1, World.player.LocationY);
                        else if (Map.current_region_x <= 2)
                        {
                            // The region is saved under its current grid coordinates before they
                            // are decremented. Reversing the order would write the old region's
                            // changes over the neighbour's file.
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_x--;
                            // For example, leaving region (1, 2) to the west loads "region02",
                            // because the two ToString results are simply joined.
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            // The player comes in on the far eastern column of the new region,
                            // keeping the same y.
                            World.player.LocationX = 255;
                            // Minions are gathered on the player's tile, as after a transition.
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            // A new map is on screen, so the field of view and the minimap are
                            // rebuilt as a whole.
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else
                {
                    CheckMovement(World.player.LocationX - 1, World.player.LocationY);
                }
            }
            else if (x == 0 && y == -1)	// Northward
            {
                // North: at y = 0 the swap goes to region y - 1 when y is 1 or 2. Region row 0 has
                // no northern neighbour, so the step is tried at y = -1 and fails.
                if (World.player.LocationY == 0)
                {
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_y == 0)
                            CheckMovement(World.player.LocationX, World.player.LocationY - 1);
                        else if (Map.current_region_y == 1 || Map.current_region_y == 2)
                        {
                            // The region is saved before the row is decremented, then the player
                            // enters at y = 255.
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_y--;
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            World.player.LocationY = 255;
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else
                {
                    CheckMovement(World.player.LocationX, World.player.LocationY - 1);
                }
            }
            else if (x == 0 && y == 1)	// Southward
            {
                // South: at y = 255, rows 0 and 1 swap to the row below and the player enters at y
                // = 0. Row 2 has nothing below it.
                if (World.player.LocationY == 255)
                {
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_y == 2)
                            CheckMovement(World.player.LocationX, World.player.LocationY + 1);
                        else if (Map.current_region_y == 0 || Map.current_region_y == 1)
                        {
                            // The region is saved before the row is incremented, so the region
                            // being left keeps its changes.
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_y++;
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            World.player.LocationY = 0;
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else
                {
                    CheckMovement(World.player.LocationX, World.player.LocationY + 1);
                }
            }
            else if (x == 1 && y == 0)	// Eastward
            {
                // East: at x = 255, columns 0 and 1 swap to the column on the right and the player
                // enters at x = 0. Column 2 is the eastern edge of the grid.
                if (World.player.LocationX == 255)
                {
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_x == 2)
                            CheckMovement(World.player.LocationX + 1, World.player.LocationY);
                        else if (Map.current_region_x == 0 || Map.current_region_x == 1)
                        {
                            // The region is saved before the column is incremented, then the
                            // player enters at x = 0.
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_x++;
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            World.player.LocationX = 0;
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else
                {
                    CheckMovement(World.player.LocationX + 1, World.player.LocationY);
                }
            }
            else if (x == -1 && y == -1)	// Northwest
            {
                // Diagonals test the x edge first. At x = 0 a north-west move becomes a purely
                // westward swap, or a westward step that fails, and y stays the same. Only at y =
                // 0 does it become a northward swap. Anywhere else it is a normal diagonal step.
                if (World.player.LocationX == 0)
                {
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_x == 0)
                            CheckMovement(World.player.LocationX - 1, World.player.LocationY);
                        else if (Map.current_region_x <= 2)
                        {
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_x--;
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            World.player.LocationX = 255;
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else if (World.player.LocationY == 0)
                {
                    // North-west at y = 0 but not x = 0: handled exactly like a northward move, so
                    // the player's x does not change.
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_y == 0)
                            CheckMovement(World.player.LocationX, World.player.LocationY - 1);
                        else if (Map.current_region_y == 1 || Map.current_region_y == 2)
                        {
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_y--;
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            World.player.LocationY = 255;
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else
                {
                    // Not on either edge, so the diagonal is tried directly. CheckMovement decides
                    // whether the tile is walkable.
                    CheckMovement(World.player.LocationX + x, World.player.LocationY + y);
                }
            }
            else if (x == 1 && y == -1)	// Northeast
            {
                // North-east at x = 255 becomes an eastward swap or step, so y does not change.
                if (World.player.LocationX == 255)
                {
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_x == 2)
                            CheckMovement(World.player.LocationX + 1, World.player.LocationY);
                        else if (Map.current_region_x == 0 || Map.current_region_x == 1)
                        {
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_x++;
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            World.player.LocationX = 0;
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else if (World.player.LocationY == 0)
                {
                    // North-east at y = 0 but not x = 255 is handled as a northward move.
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_y == 0)
                            CheckMovement(World.player.LocationX, World.player.LocationY - 1);
                        else if (Map.current_region_y == 1 || Map.current_region_y == 2)
                        {
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_y--;
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            World.player.LocationY = 255;
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else
                {
                    CheckMovement(World.player.LocationX + x, World.player.LocationY + y);
                }
            }
            else if (x == -1 && y == 1)	// Southwest
            {
                // South-west at x = 0 becomes a westward swap or step. Only at y = 255 does it
                // become a southward swap.
                if (World.player.LocationX == 0)
                {
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_x == 0)
                            CheckMovement(World.player.LocationX - 1, World.player.LocationY);
                        else if (Map.current_region_x <= 2)
                        {
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_x--;
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            World.player.LocationX = 255;
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else if (World.player.LocationY == 255)
                {
                    // South-west at y = 255 but not x = 0 is handled as a southward move.
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_y == 2)
                            CheckMovement(World.player.LocationX, World.player.LocationY + 1);
                        else if (Map.current_region_y == 0 || Map.current_region_y == 1)
                        {
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_y++;
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            World.player.LocationY = 0;
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else
                {
                    CheckMovement(World.player.LocationX + x, World.player.LocationY + y);
                }
            }
            else if (x == 1 && y == 1)	// Southeast
            {
                // South-east at x = 255 becomes an eastward swap or step, so y does not change.
                if (World.player.LocationX == 255)
                {
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_x == 2)
                            CheckMovement(World.player.LocationX + 1, World.player.LocationY);
                        else if (Map.current_region_x == 0 || Map.current_region_x == 1)
                        {
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_x++;
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            World.player.LocationX = 0;
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else if (World.player.LocationY == 255)
                {
                    // South-east at y = 255 but not x = 255 is handled as a southward move.
                    if (Map.current_region_x > -1 && Map.current_region_y > -1)
                    {
                        if (Map.current_region_y == 2)
                            CheckMovement(World.player.LocationX, World.player.LocationY + 1);
                        else if (Map.current_region_y == 0 || Map.current_region_y == 1)
                        {
                            Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                            Map.current_region_y++;
                            Map.LoadRegionData("region" + Map.current_region_x.ToString() + Map.current_region_y.ToString());
                            World.player.LocationY = 0;
                            for (int i = 0; i < World.player.minions.Count; i++)
                            {
                                World.player.minions.ElementAt(i).LocationX = World.player.LocationX;
                                World.player.minions.ElementAt(i).LocationY = World.player.LocationY;
                            }
                            GUI.UpdateFoVMap(true);
                            GUI.UpdatePlayerFoV();
                            GUI.ResetMiniMap();
                            GUI.UpdateWholeMiniMap();
                            GUI.UpdateMiniMap();
                        }
                    }
                }
                else
                {
                    CheckMovement(World.player.LocationX + x, World.player.LocationY + y);
                }
            }
		}

		/// <summary>
		/// Maps keys to directions: W and X go north and south, A and D west and east, Q, E, Z and
		/// C diagonally, and S waits. The numpad digits follow the same layout. In walking mode a
		/// key acts once per press. In running mode it acts while held, at most once per frame and
		/// only after more than 100 ms have built up in total_time. The branches form an else-if
		/// chain, so at most one direction is handled per frame, in the order listed.
		/// </summary>
		public static void CheckForMovementKeypress()
		{
            if (!World.player.IsRunning)
            {
                // A press is a key that is down now but was up in the previous snapshot. Holding
                // it does nothing more until it is released and pressed again.
                if (keyboard_current.IsKeyDown(Keys.S) && keyboard_previous.IsKeyUp(Keys.S) ||
                    keyboard_current.IsKeyDown(Keys.NumPad5) && keyboard_previous.IsKeyUp(Keys.NumPad5))
                {
                    // Waiting ends the turn without moving the player.
                    TurnController.EndTurn();
                }
                else if (keyboard_current.IsKeyDown(Keys.W) && keyboard_previous.IsKeyUp(Keys.W) ||
                    keyboard_current.IsKeyDown(Keys.NumPad8) && keyboard_previous.IsKeyUp(Keys.NumPad8))
                {
                    CheckMapEdge(0, -1);
                }
                else if (keyboard_current.IsKeyDown(Keys.X) && keyboard_previous.IsKeyUp(Keys.X) ||
                    keyboard_current.IsKeyDown(Keys.NumPad2) && keyboard_previous.IsKeyUp(Keys.NumPad2))
                {
                    CheckMapEdge(0, 1);
                }
                else if (keyboard_current.IsKeyDown(Keys.A) && keyboard_previous.IsKeyUp(Keys.A) ||
                    keyboard_current.IsKeyDown(Keys.NumPad4) && keyboard_previous.IsKeyUp(Keys.NumPad4))
                {
                    CheckMapEdge(-1, 0);
                }
                else if (keyboard_current.IsKeyDown(Keys.D) && keyboard_previous.IsKeyUp(Keys.D) ||
                    keyboard_current.IsKeyDown(Keys.NumPad6) && keyboard_previous.IsKeyUp(Keys.NumPad6))
                {
                    CheckMapEdge(1, 0);
                }
                else if (keyboard_current.IsKeyDown(Keys.Q) && keyboard_previous.IsKeyUp(Keys.Q) ||
                    keyboard_current.IsKeyDown(Keys.NumPad7) && keyboard_previous.IsKeyUp(Keys.NumPad7))
                {
                    CheckMapEdge(-1, -1);
                }
                else if (keyboard_current.IsKeyDown(Keys.E) && keyboard_previous.IsKeyUp(Keys.E) ||
                    keyboard_current.IsKeyDown(Keys.NumPad9) && keyboard_previous.IsKeyUp(Keys.NumPad9))
                {
                    CheckMapEdge(1, -1);
                }
                else if (keyboard_current.IsKeyDown(Keys.Z) && keyboard_previous.IsKeyUp(Keys.Z) ||
                    keyboard_current.IsKeyDown(Keys.NumPad1) && keyboard_previous.IsKeyUp(Keys.NumPad1))
                {
                    CheckMapEdge(-1, 1);
                }
                else if (keyboard_current.IsKeyDown(Keys.C) && keyboard_previous.IsKeyUp(Keys.C) ||
                    keyboard_current.IsKeyDown(Keys.NumPad3) && keyboard_previous.IsKeyUp(Keys.NumPad3))
                {
                    CheckMapEdge(1, 1);
                }
            }
            else
            {
                // Running mode reads only keyboard_current, so held keys repeat. The arrow keys
                // work here but not in walking mode. For example, with 16 ms frames total_time
                // reads 96 after six frames and 112 after seven, so a held key steps every seventh
                // frame.
                if (keyboard_current.IsKeyDown(Keys.S) || keyboard_current.IsKeyDown(Keys.NumPad5))
                {
                    // While the timer is at 100 or less, the held key is ignored this frame, but
                    // time keeps building up in CheckInput.
                    if (total_time > 100)
                    {
                        TurnController.EndTurn();
                        // Resetting to 0 rather than subtracting 100 drops the overshoot, so the
                        // real step interval depends on the frame time.
                        total_time = 0;
                    }
                }
                else if (keyboard_current.IsKeyDown(Keys.W) || keyboard_current.IsKeyDown(Keys.Up) || keyboard_current.IsKeyDown(Keys.NumPad8))
                {
                    if (total_time > 100)
                    {
                        CheckMapEdge(0, -1);
                        total_time = 0;
                    }
                }
                else if (keyboard_current.IsKeyDown(Keys.X) || keyboard_current.IsKeyDown(Keys.Down) || keyboard_current.IsKeyDown(Keys.NumPad2))
                {
                    if (total_time > 100)
                    {
                        CheckMapEdge(0, 1);
                        total_time = 0;
                    }
                }
                else if (keyboard_current.IsKeyDown(Keys.Q) || keyboard_current.IsKeyDown(Keys.NumPad7))
                {
                    if (total_time > 100)
                    {
                        CheckMapEdge(-1, -1);
                        total_time = 0;
                    }
                }
                else if (keyboard_current.IsKeyDown(Keys.E) || keyboard_current.IsKeyDown(Keys.NumPad9))
                {
                    if (total_time > 100)
                    {
                        CheckMapEdge(1, -1);
                        total_time = 0;
                    }
                }
                else if (keyboard_current.IsKeyDown(Keys.A) || keyboard_current.IsKeyDown(Keys.Left) || keyboard_current.IsKeyDown(Keys.NumPad4))
                {
                    if (total_time > 100)
                    {
                        CheckMapEdge(-1, 0);
                        total_time = 0;
                    }
                }
                else if (keyboard_current.IsKeyDown(Keys.D) || keyboard_current.IsKeyDown(Keys.Right) || keyboard_current.IsKeyDown(Keys.NumPad6))
                {
                    if (total_time > 100)
                    {
                        CheckMapEdge(1, 0);
                        total_time = 0;
                    }
                }
                else if (keyboard_current.IsKeyDown(Keys.Z) || keyboard_current.IsKeyDown(Keys.NumPad1))
                {
                    if (total_time > 100)
                    {
                        CheckMapEdge(-1, 1);
                        total_time = 0;
                    }
                }
                else if (keyboard_current.IsKeyDown(Keys.C) || keyboard_current.IsKeyDown(Keys.NumPad3))
                {
                    if (total_time > 100)
                    {
                        CheckMapEdge(1, 1);
                        total_time = 0;
                    }
                }
            }
		}

		/// <summary>
		/// Handles one newly pressed key per frame, in this priority: F11, tilde, Tab, Space,
		/// CapsLock, M, N, L, R, then the digits 1 to 0. If two such keys go down in the same
		/// frame, only the first is handled, and the other's press edge is gone by the next frame.
		/// CheckInput calls this even while the crafting or enchanting window is open.
		/// </summary>
		public static void CheckForNonMovementKeypress()
		{
			// Press [F11] to Toggle Fullscreen
			if (keyboard_current.IsKeyDown(Keys.F11) && keyboard_previous.IsKeyUp(Keys.F11))
			{
				// Switches between windowed and fullscreen through the graphics device manager
				// held by Graphics.
				Graphics.graphics.ToggleFullScreen();
			}

            // Press [`] to Toggle Debug Info
            else if (keyboard_current.IsKeyDown(Keys.OemTilde) && keyboard_previous.IsKeyUp(Keys.OemTilde))
            {
                // Toggles the flag the GUI uses for the debug overlay.
                GUI.draw_debug_info = !GUI.draw_debug_info;
            }

			// Press [Tab] to Toggle Right-Side Panel
			else if (keyboard_current.IsKeyDown(Keys.Tab) && keyboard_previous.IsKeyUp(Keys.Tab))
			{
                // Tab cycles STATS1, STATS2, SKILLS1, SKILLS2 and back to STATS1. Any other
                // draw_mode value is left unchanged.
                if (GUI.draw_mode == (int)Global.GUI_DRAW_MODE.STATS1)
                    GUI.draw_mode = (int)Global.GUI_DRAW_MODE.STATS2;
                else if (GUI.draw_mode == (int)Global.GUI_DRAW_MODE.STATS2)
                    GUI.draw_mode = (int)Global.GUI_DRAW_MODE.SKILLS1;
                else if (GUI.draw_mode == (int)Global.GUI_DRAW_MODE.SKILLS1)
                    GUI.draw_mode = (int)Global.GUI_DRAW_MODE.SKILLS2;
                else if (GUI.draw_mode == (int)Global.GUI_DRAW_MODE.SKILLS2)
                    GUI.draw_mode = (int)Global.GUI_DRAW_MODE.STATS1;
			}

			// Press [SpaceBar] to Pick-Up/Purchase Item or Transition Levels
			else if (keyboard_current.IsKeyDown(Keys.Space) && keyboard_previous.IsKeyUp(Keys.Space))
			{
				// Space first tries a transition on the player's tile. Only if none happens are
				// ground items considered.
				bool transition = CheckForTransition(World.player.LocationX, World.player.LocationY);

				if (!transition)
				{
					// Scans backwards, so removing an item does not disturb indices not yet
					// visited. The first item on the tile that is bought or picked up ends the
					// scan, so each press takes at most one item.
					for (int i = Map.ground_items.Count - 1; i >= 0; i--)
					{
						if (Map.ground_items.ElementAt(i).X == World.player.LocationX && Map.ground_items.ElementAt(i).Y == World.player.LocationY)
						{
							// Items for sale go through BuyItem and are not removed from
							// Map.ground_items here. Free items go through PickupItem and are
							// removed on success.
							if (Map.ground_items.ElementAt(i).shop_item)
							{
								if (InventoryController.BuyItem(Map.ground_items.ElementAt(i)))
								{
									World.player.MovesTaken++;
									// A purchase costs a move, then the turn controller checks
									// whether the turn is over.
									TurnController.CheckForEndTurn();

									break;
								}
							}
							else
							{
								if (InventoryController.PickupItem(Map.ground_items.ElementAt(i)))
								{
									Map.ground_items.RemoveAt(i);
									World.player.MovesTaken++;
									TurnController.CheckForEndTurn();

									break;
								}
							}
						}
					}

					// The ground window is rebuilt even if nothing was taken, so it always matches
					// the tile.
					GUI.UpdateGroundInv();
				}
			}

			// Press [CapsLock] to Toggle Running Mode
			else if (keyboard_current.IsKeyDown(Keys.CapsLock) && keyboard_previous.IsKeyUp(Keys.CapsLock))
			{
                // Switches CheckForMovementKeypress between one step per press and held-key
                // repeat.
                World.player.IsRunning = !World.player.IsRunning;
			}

			// Press [M] to Toggle World Map
			else if (keyboard_current.IsKeyDown(Keys.M) && keyboard_previous.IsKeyUp(Keys.M))
			{
				// Toggles the world map. N and L act only while it is showing.
				GUI.draw_world_map = !GUI.draw_world_map;
			}

			// Press [N] to Toggle Moisture Map When World Map Active
			else if (keyboard_current.IsKeyDown(Keys.N) && keyboard_previous.IsKeyUp(Keys.N))
			{
				// With the world map hidden, N does nothing.
				if (GUI.draw_world_map)
					GUI.draw_moisture_map = !GUI.draw_moisture_map;
			}

			// Press [L] to Toggle Layer Map When World Map Active
			else if (keyboard_current.IsKeyDown(Keys.L) && keyboard_previous.IsKeyUp(Keys.L))
			{
				// The layer overlay also needs the world map to be showing.
				if (GUI.draw_world_map)
					GUI.draw_layer_map = !GUI.draw_layer_map;
			}

			// Press [R] to Rest
			else if (keyboard_current.IsKeyDown(Keys.R) && keyboard_previous.IsKeyUp(Keys.R))
			{
				// World.player.Rest does the work, including any turn handling.
				World.player.Rest();
			}

			// Press [1 - 0] to Use Action Bar Item
			else if (keyboard_current.IsKeyDown(Keys.D1) && keyboard_previous.IsKeyUp(Keys.D1))
			{
				// Digit keys 1 to 9 and 0 map to slots 0 to 9. Holding LeftShift, read from the
				// current state only, uses bar 2 instead of bar 1. A spell slot is selected
				// through ActionBar.SetSpell and an ability slot through SetAbility, while an item
				// slot is used at once through UseItem. A slot of any other type does nothing.
				if (keyboard_current.IsKeyDown(Keys.LeftShift))
				{
					// The first argument of each ActionBar call is the bar number, 2 here, and the
					// second is the slot index.
					if (ActionBar.action_bar2[0].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar2[0].type > -1)
					{
						ActionBar.SetSpell(2, 0);
					}
					else if (ActionBar.action_bar2[0].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar2[0].type > -1)
					{
						ActionBar.SetAbility(2, 0);
					}
					else if (ActionBar.action_bar2[0].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar2[0].type > -1)
					{
						ActionBar.UseItem(2, 0);
					}
				}
				else // Normal Bar
				{
					// Without Shift, the same dispatch runs on action_bar1 and passes bar number
					// 1.
					if (ActionBar.action_bar1[0].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar1[0].type > -1)
					{
						ActionBar.SetSpell(1, 0);
					}
					else if (ActionBar.action_bar1[0].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar1[0].type > -1)
					{
						ActionBar.SetAbility(1, 0);
					}
					else if (ActionBar.action_bar1[0].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar1[0].type > -1)
					{
						ActionBar.UseItem(1, 0);
					}
				}
			}
			else if (keyboard_current.IsKeyDown(Keys.D2) && keyboard_previous.IsKeyUp(Keys.D2))
			{
				// Key 2 uses slot index 1 on the bar chosen by LeftShift, with the same spell,
				// ability or item dispatch.
				if (keyboard_current.IsKeyDown(Keys.LeftShift))
				{
					if (ActionBar.action_bar2[1].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar2[1].type > -1)
					{
						ActionBar.SetSpell(2, 1);
					}
					else if (ActionBar.action_bar2[1].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar2[1].type > -1)
					{
						ActionBar.SetAbility(2, 1);
					}
					else if (ActionBar.action_bar2[1].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar2[1].type > -1)
					{
						ActionBar.UseItem(2, 1);
					}
				}
				else // Normal Bar
				{
					if (ActionBar.action_bar1[1].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar1[1].type > -1)
					{
						ActionBar.SetSpell(1, 1);
					}
					else if (ActionBar.action_bar1[1].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar1[1].type > -1)
					{
						ActionBar.SetAbility(1, 1);
					}
					else if (ActionBar.action_bar1[1].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar1[1].type > -1)
					{
						ActionBar.UseItem(1, 1);
					}
				}
			}
			else if (keyboard_current.IsKeyDown(Keys.D3) && keyboard_previous.IsKeyUp(Keys.D3))
			{
				// Key 3 uses slot index 2.
				if (keyboard_current.IsKeyDown(Keys.LeftShift))
				{
					if (ActionBar.action_bar2[2].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar2[2].type > -1)
					{
						ActionBar.SetSpell(2, 2);
					}
					else if (ActionBar.action_bar2[2].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar2[2].type > -1)
					{
						ActionBar.SetAbility(2, 2);
					}
					else if (ActionBar.action_bar2[2].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar2[2].type > -1)
					{
						ActionBar.UseItem(2, 2);
					}
				}
				else // Normal Bar
				{
					if (ActionBar.action_bar1[2].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar1[2].type > -1)
					{
						ActionBar.SetSpell(1, 2);
					}
					else if (ActionBar.action_bar1[2].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar1[2].type > -1)
					{
						ActionBar.SetAbility(1, 2);
					}
					else if (ActionBar.action_bar1[2].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar1[2].type > -1)
					{
						ActionBar.UseItem(1, 2);
					}
				}
			}
			else if (keyboard_current.IsKeyDown(Keys.D4) && keyboard_previous.IsKeyUp(Keys.D4))
			{
				// Key 4 uses slot index 3.
				if (keyboard_current.IsKeyDown(Keys.LeftShift))
				{
					if (ActionBar.action_bar2[3].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar2[3].type > -1)
					{
						ActionBar.SetSpell(2, 3);
					}
					else if (ActionBar.action_bar2[3].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar2[3].type > -1)
					{
						ActionBar.SetAbility(2, 3);
					}
					else if (ActionBar.action_bar2[3].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar2[3].type > -1)
					{
						ActionBar.UseItem(2, 3);
					}
				}
				else // Normal Bar
				{
					if (ActionBar.action_bar1[3].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar1[3].type > -1)
					{
						ActionBar.SetSpell(1, 3);
					}
					else if (ActionBar.action_bar1[3].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar1[3].type > -1)
					{
						ActionBar.SetAbility(1, 3);
					}
					else if (ActionBar.action_bar1[3].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar1[3].type > -1)
					{
						ActionBar.UseItem(1, 3);
					}
				}
			}
			else if (keyboard_current.IsKeyDown(Keys.D5) && keyboard_previous.IsKeyUp(Keys.D5))
			{
				// Key 5 uses slot index 4.
				if (keyboard_current.IsKeyDown(Keys.LeftShift))
				{
					if (ActionBar.action_bar2[4].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar2[4].type > -1)
					{
						ActionBar.SetSpell(2, 4);
					}
					else if (ActionBar.action_bar2[4].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar2[4].type > -1)
					{
						ActionBar.SetAbility(2, 4);
					}
					else if (ActionBar.action_bar2[4].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar2[4].type > -1)
					{
						ActionBar.UseItem(2, 4);
					}
				}
				else // Normal Bar
				{
					if (ActionBar.action_bar1[4].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar1[4].type > -1)
					{
						ActionBar.SetSpell(1, 4);
					}
					else if (ActionBar.action_bar1[4].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar1[4].type > -1)
					{
						ActionBar.SetAbility(1, 4);
					}
					else if (ActionBar.action_bar1[4].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar1[4].type > -1)
					{
						ActionBar.UseItem(1, 4);
					}
				}
			}
			else if (keyboard_current.IsKeyDown(Keys.D6) && keyboard_previous.IsKeyUp(Keys.D6))
			{
				// Key 6 uses slot index 5.
				if (keyboard_current.IsKeyDown(Keys.LeftShift))
				{
					if (ActionBar.action_bar2[5].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar2[5].type > -1)
					{
						ActionBar.SetSpell(2, 5);
					}
					else if (ActionBar.action_bar2[5].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar2[5].type > -1)
					{
						ActionBar.SetAbility(2, 5);
					}
					else if (ActionBar.action_bar2[5].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar2[5].type > -1)
					{
						ActionBar.UseItem(2, 5);
					}
				}
				else // Normal Bar
				{
					if (ActionBar.action_bar1[5].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar1[5].type > -1)
					{
						ActionBar.SetSpell(1, 5);
					}
					else if (ActionBar.action_bar1[5].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar1[5].type > -1)
					{
						ActionBar.SetAbility(1, 5);
					}
					else if (ActionBar.action_bar1[5].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar1[5].type > -1)
					{
						ActionBar.UseItem(1, 5);
					}
				}
			}
			else if (keyboard_current.IsKeyDown(Keys.D7) && keyboard_previous.IsKeyUp(Keys.D7))
			{
				// Key 7 uses slot index 6.
				if (keyboard_current.IsKeyDown(Keys.LeftShift))
				{
					if (ActionBar.action_bar2[6].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar2[6].type > -1)
					{
						ActionBar.SetSpell(2, 6);
					}
					else if (ActionBar.action_bar2[6].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar2[6].type > -1)
					{
						ActionBar.SetAbility(2, 6);
					}
					else if (ActionBar.action_bar2[6].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar2[6].type > -1)
					{
						ActionBar.UseItem(2, 6);
					}
				}
				else // Normal Bar
				{
					if (ActionBar.action_bar1[6].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar1[6].type > -1)
					{
						ActionBar.SetSpell(1, 6);
					}
					else if (ActionBar.action_bar1[6].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar1[6].type > -1)
					{
						ActionBar.SetAbility(1, 6);
					}
					else if (ActionBar.action_bar1[6].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar1[6].type > -1)
					{
						ActionBar.UseItem(1, 6);
					}
				}
			}
			else if (keyboard_current.IsKeyDown(Keys.D8) && keyboard_previous.IsKeyUp(Keys.D8))
			{
				// Key 8 uses slot index 7.
				if (keyboard_current.IsKeyDown(Keys.LeftShift))
				{
					if (ActionBar.action_bar2[7].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar2[7].type > -1)
					{
						ActionBar.SetSpell(2, 7);
					}
					else if (ActionBar.action_bar2[7].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar2[7].type > -1)
					{
						ActionBar.SetAbility(2, 7);
					}
					else if (ActionBar.action_bar2[7].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar2[7].type > -1)
					{
						ActionBar.UseItem(2, 7);
					}
				}
				else // Normal Bar
				{
					if (ActionBar.action_bar1[7].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar1[7].type > -1)
					{
						ActionBar.SetSpell(1, 7);
					}
					else if (ActionBar.action_bar1[7].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar1[7].type > -1)
					{
						ActionBar.SetAbility(1, 7);
					}
					else if (ActionBar.action_bar1[7].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar1[7].type > -1)
					{
						ActionBar.UseItem(1, 7);
					}
				}
			}
			else if (keyboard_current.IsKeyDown(Keys.D9) && keyboard_previous.IsKeyUp(Keys.D9))
			{
				// Key 9 uses slot index 8.
				if (keyboard_current.IsKeyDown(Keys.LeftShift))
				{
					if (ActionBar.action_bar2[8].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar2[8].type > -1)
					{
						ActionBar.SetSpell(2, 8);
					}
					else if (ActionBar.action_bar2[8].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar2[8].type > -1)
					{
						ActionBar.SetAbility(2, 8);
					}
					else if (ActionBar.action_bar2[8].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar2[8].type > -1)
					{
						ActionBar.UseItem(2, 8);
					}
				}
				else // Normal Bar
				{
					if (ActionBar.action_bar1[8].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar1[8].type > -1)
					{
						ActionBar.SetSpell(1, 8);
					}
					else if (ActionBar.action_bar1[8].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar1[8].type > -1)
					{
						ActionBar.SetAbility(1, 8);
					}
					else if (ActionBar.action_bar1[8].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar1[8].type > -1)
					{
						ActionBar.UseItem(1, 8);
					}
				}
			}
			else if (keyboard_current.IsKeyDown(Keys.D0) && keyboard_previous.IsKeyUp(Keys.D0))
			{
				// Key 0 comes after 9 on the keyboard row, so it uses the last slot, index 9.
				if (keyboard_current.IsKeyDown(Keys.LeftShift))
				{
					if (ActionBar.action_bar2[9].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar2[9].type > -1)
					{
						ActionBar.SetSpell(2, 9);
					}
					else if (ActionBar.action_bar2[9].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar2[9].type > -1)
					{
						ActionBar.SetAbility(2, 9);
					}
					else if (ActionBar.action_bar2[9].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar2[9].type > -1)
					{
						ActionBar.UseItem(2, 9);
					}
				}
				else // Normal Bar
				{
					if (ActionBar.action_bar1[9].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar1[9].type > -1)
					{
						ActionBar.SetSpell(1, 9);
					}
					else if (ActionBar.action_bar1[9].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar1[9].type > -1)
					{
						ActionBar.SetAbility(1, 9);
					}
					else if (ActionBar.action_bar1[9].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar1[9].type > -1)
					{
						ActionBar.UseItem(1, 9);
					}
				}
			}
		}

		/// <summary>
		/// Runs every frame, and its blocks respond to different edges. Shift plus a new press
		/// sells an item from the inventory or the equipment grid when a shopkeeper NPC is within
		/// distance 1. A release, a button going from Pressed to Released, handles the side-panel
		/// buttons, tile actions in the game view, a context-menu choice, the action-bar and
		/// ground-window areas, the level-up button and finally click-to-move. gt is passed to
		/// SpellController.CastSpell.
		/// </summary>
		public static void CheckForLeftMouseClick(GameTime gt)
		{
			// Selling needs LeftShift, a press edge and the items inventory mode. A Shift-click on
			// an empty cell, or with no shopkeeper nearby, is ignored here.
			if (keyboard_current.IsKeyDown(Keys.LeftShift) && mouse_current.LeftButton == ButtonState.Pressed && mouse_previous.LeftButton == ButtonState.Released)
			{
				// Selling works only while the inventory window shows items, not spells or
				// abilities.
				if (GUI.inventory_mode == Global.INV_MODE_ITEMS)
				{
					bool sell = false;
					int tile_x, tile_y, sell_value;

					// The strict comparisons leave out the window's border pixels. A point inside
					// maps to a 37-pixel cell. For example, INVENTORY_X + 80 gives column 80 / 37
					// = 2.
					if (mouse_current.X > Global.INVENTORY_X && mouse_current.X < Global.INVENTORY_X + Graphics.inventory.Width - 1 &&
						mouse_current.Y > Global.INVENTORY_Y && mouse_current.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1)
					{
						// Row and column of the clicked cell. InventoryItem is then looked up by
						// these two numbers.
						tile_x = (mouse_current.X - Global.INVENTORY_X) / 37;
						tile_y = (mouse_current.Y - Global.INVENTORY_Y) / 37;

						if (World.player.InventoryItem(tile_x, tile_y).BaseItem > 0)
						{
							// Any shopkeeper within distance 1 of the player allows selling. The
							// loop has no break, so extra shopkeepers simply set the flag again.
							if (Map.npcs.Count > 0)
							{
								for (int i = 0; i < Map.npcs.Count; i++)
								{
                                    if (Map.npcs.ElementAt(i).Type == (int)Global.NPC_TYPE.SHOPKEEPER)
                                    {
                                        if (Global.Distance(Map.npcs.ElementAt(i).LocationX, Map.npcs.ElementAt(i).LocationY, World.player.LocationX, World.player.LocationY) <= 1)
                                        {
                                            sell = true;
                                        }
                                    }
								}
							}

							if (sell)
							{
                                // The sale pays half the unit Value, rounded up, times the stack.
                                // For example, Value 7 and StackSize 3 give ceil(3.5) = 4, so 4 ×
                                // 3 = 12 gold.
                                sell_value = (int)Math.Ceiling((World.player.InventoryItem(tile_x, tile_y).Value / 2.0)) * World.player.InventoryItem(tile_x, tile_y).StackSize;
                                MessageWindow.AddMessage(InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Name + " sold for " + sell_value.ToString() + " gold.", Color.Gold);
								World.player.Gold += sell_value;
								// The cell is emptied by zeroing its stack and then running
								// CheckInventory, the same pattern the transfers and drops below
								// use.
								World.player.InventoryItem(tile_x, tile_y).StackSize = 0;
								InventoryController.CheckInventory();

								// Returning skips the equipment sale check below in the same
								// frame.
								return;
							}
						}
					}
				}
			}

			// The same sale for the equipment grid. It is reached only when the inventory sale did
			// not return.
			if (keyboard_current.IsKeyDown(Keys.LeftShift) && mouse_current.LeftButton == ButtonState.Pressed && mouse_previous.LeftButton == ButtonState.Released)
			{
				if (GUI.inventory_mode == Global.INV_MODE_ITEMS)
				{
					bool sell = false;
					int tile_x, tile_y, sell_value;

					if (mouse_current.X > Global.EQUIPPED_ITEMS_X && mouse_current.X < Global.EQUIPPED_ITEMS_X + Graphics.equipped_items.Width - 1 &&
						mouse_current.Y > Global.EQUIPPED_ITEMS_Y && mouse_current.Y < Global.EQUIPPED_ITEMS_Y + Graphics.equipped_items.Height - 1)
					{
						tile_x = (mouse_current.X - Global.EQUIPPED_ITEMS_X) / 37;
						tile_y = (mouse_current.Y - Global.EQUIPPED_ITEMS_Y) / 37;

						// Only an occupied equipment cell, with BaseItem above 0, can be sold.
						if (World.player.EquippedItem(tile_x, tile_y).BaseItem > 0)
						{
							if (Map.npcs.Count > 0)
							{
								for (int i = 0; i < Map.npcs.Count; i++)
								{
                                    if (Map.npcs.ElementAt(i).Type == (int)Global.NPC_TYPE.SHOPKEEPER)
                                    {
                                        if (Global.Distance(Map.npcs.ElementAt(i).LocationX, Map.npcs.ElementAt(i).LocationY, World.player.LocationX, World.player.LocationY) <= 1)
                                        {
                                            sell = true;
                                        }
                                    }
								}
							}

							if (sell)
							{
								sell_value = (int)Math.Ceiling((World.player.EquippedItem(tile_x, tile_y).Value / 2.0)) * World.player.EquippedItem(tile_x, tile_y).StackSize;
								MessageWindow.AddMessage(InventoryController.item_list[World.player.EquippedItem(tile_x, tile_y).BaseItem].Name + " sold for " + sell_value.ToString() + " gold.", Color.Gold);
								World.player.Gold += sell_value;
								World.player.EquippedItem(tile_x, tile_y).StackSize = 0;
								// After equipment is sold, the equipped items are checked and the
								// player's stats worked out again, since the gear has changed.
								InventoryController.CheckEquippedItems();
                                World.player.CalcStats();

								return;
							}

						}
					}
				}
			}

			// Everything below reacts to the button coming up, not going down.
			if (mouse_current.LeftButton == ButtonState.Released && mouse_previous.LeftButton == ButtonState.Pressed)
			{
				// Not dragging an item around
                if (!GUI.draw_menu)
                {
                    // The panel buttons are tested only while no context menu is open, so a menu
                    // choice is never taken as a button. Each button sets the inventory mode or
                    // the right-panel draw mode, clears move_player so the release is not also a
                    // walk command, and returns. These tests include the edge pixels and take
                    // their size from the selected-button textures.
                    if (mouse_current.X >= Global.INVENTORY_BUTTON_X && mouse_current.X <= Global.INVENTORY_BUTTON_X + Graphics.inv_button_selected.Width && mouse_current.Y >= Global.INVENTORY_BUTTON_Y && mouse_current.Y <= Global.INVENTORY_BUTTON_Y + Graphics.inv_button_selected.Height)
                    {
                        GUI.inventory_mode = Global.INV_MODE_ITEMS;
                        Global.move_player = false;
                        return;
                    }
                    else if (MouseCurrent.X >= Global.SPELLBOOK_BUTTON_X && MouseCurrent.X <= Global.SPELLBOOK_BUTTON_X + Graphics.inv_button_selected.Width && MouseCurrent.Y >= Global.SPELLBOOK_BUTTON_Y && MouseCurrent.Y <= Global.SPELLBOOK_BUTTON_Y + Graphics.inv_button_selected.Height)
                    {
                        GUI.inventory_mode = Global.INV_MODE_SPELLS;
                        Global.move_player = false;
                        return;
                    }
                    else if (MouseCurrent.X >= Global.ABILITIES_BUTTON_X && MouseCurrent.X <= Global.ABILITIES_BUTTON_X + Graphics.inv_button_selected.Width && MouseCurrent.Y >= Global.ABILITIES_BUTTON_Y && MouseCurrent.Y <= Global.ABILITIES_BUTTON_Y + Graphics.inv_button_selected.Height)
                    {
                        GUI.inventory_mode = Global.INV_MODE_ABILITIES;
                        Global.move_player = false;
                        return;
                    }
                    else if (MouseCurrent.X >= Global.STAT1_BUTTON_X && MouseCurrent.X <= Global.STAT1_BUTTON_X + Graphics.stat_button_selected.Width && MouseCurrent.Y >= Global.STAT1_BUTTON_Y && MouseCurrent.Y <= Global.STAT1_BUTTON_Y + Graphics.stat_button_selected.Height)
                    {
                        GUI.draw_mode = (int)Global.GUI_DRAW_MODE.STATS1;
                        Global.move_player = false;
                        return;
                    }
                    else if (MouseCurrent.X >= Global.STAT2_BUTTON_X && MouseCurrent.X <= Global.STAT2_BUTTON_X + Graphics.stat_button_selected.Width && MouseCurrent.Y >= Global.STAT2_BUTTON_Y && MouseCurrent.Y <= Global.STAT2_BUTTON_Y + Graphics.stat_button_selected.Height)
                    {
                        GUI.draw_mode = (int)Global.GUI_DRAW_MODE.STATS2;
                        Global.move_player = false;
                        return;
                    }
                    else if (MouseCurrent.X >= Global.SKILL1_BUTTON_X && MouseCurrent.X <= Global.SKILL1_BUTTON_X + Graphics.stat_button_selected.Width && MouseCurrent.Y >= Global.SKILL1_BUTTON_Y && MouseCurrent.Y <= Global.SKILL1_BUTTON_Y + Graphics.stat_button_selected.Height)
                    {
                        GUI.draw_mode = (int)Global.GUI_DRAW_MODE.SKILLS1;
                        Global.move_player = false;
                        return;
                    }
                    else if (MouseCurrent.X >= Global.SKILL2_BUTTON_X && MouseCurrent.X <= Global.SKILL2_BUTTON_X + Graphics.stat_button_selected.Width && MouseCurrent.Y >= Global.SKILL2_BUTTON_Y && MouseCurrent.Y <= Global.SKILL2_BUTTON_Y + Graphics.stat_button_selected.Height)
                    {
                        GUI.draw_mode = (int)Global.GUI_DRAW_MODE.SKILLS2;
                        Global.move_player = false;
                        return;
                    }
                }

				// Tile actions need the pointer inside the game view and a tile strictly between 0
				// and 255 on both axes. The outermost ring of tiles is never a click target, and a
				// release that ends a drag is a drop for CheckForDrag, not a click on the tile.
				if (mouse_current.X < Global.GAME_SCREEN_WIDTH && mouse_tile.X > 0 && mouse_tile.Y > 0 && mouse_tile.X < 255 && mouse_tile.Y < 255
					&& !GUI.drag_inv_item && !GUI.drag_sto_item && !GUI.drag_equip_item && !GUI.drag_action_bar1 && !GUI.drag_action_bar2)
				{
					// A level-up, crafting or enchanting window takes game-view clicks completely.
					// The method returns before the menu, action-bar and walking code further
					// down.
					if (GUI.draw_level_up_window || GUI.draw_crafting_window || GUI.draw_enchanting_window)
						return;

					// With a potion waiting to be thrown, selection_cursor_mode 0 throws it at
					// CurrentTarget. Any other mode turns the click into a walk towards the
					// hovered tile.
					if (World.player.ThrowPotion)
					{
                        // When PlayerThrowPotion returns false, nothing is changed and the throw
                        // stays armed.
                        if (GUI.selection_cursor_mode == 0)
                        {
						    if (CombatController.PlayerThrowPotion(World.player.CurrentTarget, true))
						    {
							    // One potion leaves the slot saved when Throw was chosen from the
							    // menu. CheckInventory then handles a stack that reaches 0.
							    World.player.InventoryItem(World.player.potion_slot.X, World.player.potion_slot.Y).StackSize--;
							    InventoryController.CheckInventory();
							    // potion_slot is set to (-1, -1), the throw flag is cleared and
							    // the cursor recomputed before the move is counted.
							    World.player.potion_slot.X = -1;
							    World.player.potion_slot.Y = -1;
                                World.player.ThrowPotion = false;
                                UpdateMouseImage();
							    World.player.MovesTaken++;
							    TurnController.CheckForEndTurn();

							    return;
						    }
                        }
                        else
                        {
                            Global.move_player = true;
                        }
					}
					else
					{
						// The pick needs skill 30 to be at least the tile's SkillReq. Digging the
						// layer object drops its DugItem on the hovered tile and clears the layer.
						// Digging the base tile replaces it, as the next block shows. Afterwards
						// the skill is exercised and the turn ends, even if nothing was dug.
						if (GUI.mouse_cursor_image == (int)Global.MOUSE_CURSOR.PICK_CURSOR)
						{
							// Map.InMap is tested before the Layer array is indexed.
							if (Map.InMap(MouseTileX, MouseTileY) && Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).Diggable && World.player.Skill[30] >= Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).SkillReq) // First Layer
							{
								Map.ground_items.Add(new Item(Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).DugItem, 0, 0, 0, 0, 0, 1, MouseTileX, MouseTileY, false));
								Map.Layer[MouseTileX, MouseTileY] = -1;
							}
							// Layer and base tile are tested separately, so one click can dig
							// both.
							if (Map.InMap(MouseTileX, MouseTileY) && Map.TileInfo(Map.Tile[MouseTileX, MouseTileY]).Diggable && World.player.Skill[30] >= Map.TileInfo(Map.Tile[MouseTileX, MouseTileY]).SkillReq) // Tile Group
							{
								// The hovered base tile becomes a random variant of the group of
								// the tile the player stands on: the Map.d entry for that tile's
								// Name plus a value from 0 to GroupSize - 1.
								Map.Tile[MouseTileX, MouseTileY] = Map.d[Map.TileInfo(Map.Tile[World.player.LocationX, World.player.LocationY]).Name] + Global.Random(0, Map.TileInfo(Map.Tile[World.player.LocationX, World.player.LocationY]).GroupSize - 1);
							}

							// The skill gets its use and the turn ends directly through EndTurn,
							// not through CheckForEndTurn.
							World.player.SkillUsed(30, 1);
							GUI.UpdateFoVMap(false);
							GUI.UpdatePlayerFoV();
							GUI.UpdateGroundInv();
							TurnController.EndTurn();
						}
						else if (GUI.mouse_cursor_image == (int)Global.MOUSE_CURSOR.GATHER_CURSOR)
						{
							// Gathering needs skill 31 to be at least SkillReq. A gatherable layer
							// object drops its DugItem on the tile and is cleared.
							if (Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).Gatherable && World.player.Skill[31] >= Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).SkillReq) // First Layer
							{
								Map.ground_items.Add(new Item(Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).DugItem, 0, 0, 0, 0, 0, 1, MouseTileX, MouseTileY, false));
								Map.Layer[MouseTileX, MouseTileY] = -1;
							}
							// A gatherable base tile is set to tile number 2 rather than to a
							// variant from a group.
							if (Map.TileInfo(Map.Tile[MouseTileX, MouseTileY]).Gatherable && World.player.Skill[31] >= Map.TileInfo(Map.Tile[MouseTileX, MouseTileY]).SkillReq) // Tile Group
							{
                                // The layer and the base tile are handled one after the other, so
                                // both can change on one click.
                                Map.Tile[MouseTileX, MouseTileY] = 2;
							}

							// As with digging, the skill is exercised and the turn ends whatever
							// was gathered.
							World.player.SkillUsed(31, 1);
							GUI.UpdateFoVMap(false);
							GUI.UpdatePlayerFoV();
							GUI.UpdateGroundInv();
							TurnController.EndTurn();
						}
						else if (GUI.mouse_cursor_image == (int)Global.MOUSE_CURSOR.CUT_CURSOR)
						{
							// Cutting follows the gathering pattern, with skill 32 and the
							// Cuttable flag.
							if (Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).Cuttable && World.player.Skill[32] >= Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).SkillReq) // First Layer
							{
								Map.ground_items.Add(new Item(Map.TileInfo(Map.Layer[MouseTileX, MouseTileY]).DugItem, 0, 0, 0, 0, 0, 1, MouseTileX, MouseTileY, false));
								Map.Layer[MouseTileX, MouseTileY] = -1;
							}
							if (Map.TileInfo(Map.Tile[MouseTileX, MouseTileY]).Cuttable && World.player.Skill[32] >= Map.TileInfo(Map.Tile[MouseTileX, MouseTileY]).SkillReq) // Tile Group
							{
                                // A cuttable base tile also becomes tile number 2.
                                Map.Tile[MouseTileX, MouseTileY] = 2;
							}

							World.player.SkillUsed(32, 1);
							GUI.UpdateFoVMap(false);
							GUI.UpdatePlayerFoV();
							GUI.UpdateGroundInv();
							TurnController.EndTurn();
						}
						else if (GUI.mouse_cursor_image == (int)Global.MOUSE_CURSOR.HAMMER_CURSOR)
						{
							// No Action
						}
						else if (GUI.mouse_cursor_image == (int)Global.MOUSE_CURSOR.SWORD_CURSOR || GUI.mouse_cursor_image == (int)Global.MOUSE_CURSOR.ARROW_CURSOR)
						{
                            // In selection mode 0 the click attacks the monster at CurrentTarget
                            // through PlayerDetermineAttackType with true, then returns.
                            // Otherwise, clicking the player's own tile ends the turn, and any
                            // other tile sets move_player for the walk at the end of the method.
                            if (GUI.selection_cursor_mode == 0)
                            {
                                CombatController.PlayerDetermineAttackType(Map.monsters[World.player.CurrentTarget], true);
                                return;
                            }
                            else
                            {
                                // Clicking the player's own tile counts as waiting.
                                if (World.player.LocationX == mouse_tile.X && World.player.LocationY == mouse_tile.Y)
                                    TurnController.EndTurn();
                                else
                                    Global.move_player = true;
                            }
						}
						else if (GUI.mouse_cursor_image == (int)Global.MOUSE_CURSOR.SPELL_CURSOR)
						{
                            // A selected spell in selection mode 0 is cast at the hovered tile,
                            // and the frame's GameTime is passed on. Without one, the click waits
                            // or walks like the weapon cursor.
                            if (World.player.CurrentSpell > -1 && GUI.selection_cursor_mode == 0)
                            {
                                SpellController.CastSpell(mouse_tile.X, mouse_tile.Y, gt);
                                return;
                            }
                            else
                            {
                                if (World.player.LocationX == mouse_tile.X && World.player.LocationY == mouse_tile.Y)
                                    TurnController.EndTurn();
                                else
                                    Global.move_player = true;
                            }
						}
						else if (GUI.mouse_cursor_image == (int)Global.MOUSE_CURSOR.FIST_CURSOR)
						{
							// A selected ability in selection mode 0 is used at the hovered tile,
							// and UpdatePlayer runs right after. Outside targeting, a click on any
							// monster does nothing: no walk and no wait.
							if (World.player.CurrentAbility > -1 && GUI.selection_cursor_mode == 0)
							{
                                AbilityController.UseAbility(World.player, World.player.CurrentAbility, mouse_tile.X, mouse_tile.Y);
                                World.player.UpdatePlayer();
                                return;
							}
							else
							{
								// Set when any monster, dead or alive, stands on the hovered tile.
								bool monster = false;

								for (int i = 0; i < Map.monsters.Count; i++)
								{
                                    if (Map.monsters[i].LocationX == mouse_tile.X && Map.monsters[i].LocationY == mouse_tile.Y)
									{
										monster = true;
									}
								}

								if (!monster)
								{
									if (World.player.LocationX == mouse_tile.X && World.player.LocationY == mouse_tile.Y)
										TurnController.EndTurn();
									else
										Global.move_player = true;
								}
							}
						}
					}
				}

				// An open context menu closes on any release. Entries are 15 pixels tall, start 10
				// pixels below menu_y and are 100 pixels wide. For example, with menu_y 200 and
				// the pointer at y 238, entry 1 matches because 225 < 238 < 240.
				if (GUI.draw_menu)
				{
					GUI.draw_menu = false;
					// Closing the menu also cancels any walk, so choosing an entry over the game
					// view does not move the player.
					Global.move_player = false;

					// menu_actions holds the entries in the order the right-click handler added
					// them, so index i is the i-th row drawn.
					for (int i = 0; i < GUI.menu_actions.Count; i++)
					{
						if (GUI.menu_y + 10 + (i * 15) < mouse_current.Y && GUI.menu_y + 10 + ((i + 1) * 15) > mouse_current.Y &&
							mouse_current.X >= GUI.menu_x && mouse_current.X <= GUI.menu_x + 100)
						{
							// Set by the right click that opened the menu. It routes the choice to
							// the player's inventory or to the storage container.
							if (GUI.menu_inv_or_storage == Global.MENU_INVENTORY)
							{
								if (GUI.inventory_mode == Global.INV_MODE_ITEMS)
								{
									// Equip first checks race flags. A race with Helmet, Leggings
									// or Footgear set to false cannot equip that kind of item, and
									// the choice ends with a message.
									if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Equip)
									{
										if (InventoryController.item_list[World.player.InventoryItem(GUI.sel_inv_slot.X, GUI.sel_inv_slot.Y).BaseItem].Type == Global.TYPE_HELMET && RaceList.races[World.player.Race].Helmet == false ||
											InventoryController.item_list[World.player.InventoryItem(GUI.sel_inv_slot.X, GUI.sel_inv_slot.Y).BaseItem].Type == Global.TYPE_LEGGINGS && RaceList.races[World.player.Race].Leggings == false ||
											InventoryController.item_list[World.player.InventoryItem(GUI.sel_inv_slot.X, GUI.sel_inv_slot.Y).BaseItem].Type == Global.TYPE_FOOTGEAR && RaceList.races[World.player.Race].Footgear == false)
										{
											MessageWindow.AddMessage("Cannot equip due to race restriction.", Color.Red);
											return;
										}
										
										// Equipping is followed by an inventory check, a stats
										// update and one move.
										InventoryController.EquipItem(World.player.InventoryItem(GUI.sel_inv_slot.X, GUI.sel_inv_slot.Y), GUI.sel_inv_slot);
										InventoryController.CheckInventory();
										World.player.CalcStats();
										World.player.MovesTaken++;
										TurnController.CheckForEndTurn();

										return;
									}
									else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Drop)
									{
										// Drop puts the item from the selected cell on the ground.
										// true marks the player's inventory as the source.
										InventoryController.DropItem(World.player.InventoryItem(GUI.sel_inv_slot.X, GUI.sel_inv_slot.Y), GUI.sel_inv_slot, true);

										InventoryController.CheckInventory();
										World.player.MovesTaken++;
										TurnController.CheckForEndTurn();

										return;
									}
									else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Destroy)
									{
										// Destroy removes the item in the selected cell for good
										// and costs a move.
										InventoryController.DestroyItem(GUI.sel_inv_slot, true);
										InventoryController.CheckInventory();
										World.player.MovesTaken++;
										TurnController.CheckForEndTurn();

										return;
									}
									else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Transfer)
									{
										// Moving an item from the inventory to storage works only
										// while the storage window is open. Otherwise the Transfer
										// choice does nothing.
										if (GUI.draw_storage_window)
										{
											// A result of (-1, -1) means the container has no
											// empty cell.
											Point tile = InventoryController.FindEmptyStorageInventorySlot();

											if (tile.X != -1 && tile.Y != -1)
											{
												// The item goes into the free storage cell, then the
												// source stack is zeroed and CheckInventory clears
												// the inventory cell.
												InventoryController.AddItemToStorageInventory(tile.X, tile.Y, World.player.InventoryItem(GUI.sel_inv_slot.X, GUI.sel_inv_slot.Y));
												World.player.InventoryItem(GUI.sel_inv_slot.X, GUI.sel_inv_slot.Y).StackSize = 0;
												InventoryController.CheckInventory();
												World.player.MovesTaken++;
												TurnController.CheckForEndTurn();
											}
											else
											{
												MessageWindow.AddMessage("Cannot transfer, storage container is full.", Color.Red);
											}

											return;
										}
									}

									else // Item Typing
									{
										// Unequip acts on sel_equip_slot. A right click on the
										// equipment grid sets menu_inv_or_storage to
										// MENU_INVENTORY, which sends this choice here.
										if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Unequip)
										{
											InventoryController.UnequipItem(World.player.EquippedItem(GUI.sel_equip_slot.X, GUI.sel_equip_slot.Y), GUI.sel_equip_slot);
											World.player.CalcStats();
											World.player.MovesTaken++;
											TurnController.CheckForEndTurn();

											return;
										}
										else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Eat)
										{
											// Eating, quaffing and scribing pass true to show the
											// item comes from the player's inventory. The storage
											// versions below pass false.
											InventoryController.EatFood(World.player.InventoryItem(GUI.sel_inv_slot.X, GUI.sel_inv_slot.Y), GUI.sel_inv_slot, true);
											InventoryController.CheckInventory();
											World.player.MovesTaken++;
											TurnController.CheckForEndTurn();

											return;
										}
										else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Quaff)
										{
											// Quaffing uses the selected potion and costs one
											// move.
											InventoryController.QuaffPotion(World.player.InventoryItem(GUI.sel_inv_slot.X, GUI.sel_inv_slot.Y), GUI.sel_inv_slot, true);
											InventoryController.CheckInventory();
											World.player.MovesTaken++;
											TurnController.CheckForEndTurn();

											return;
										}
										else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Throw)
										{
											// Throw costs no move yet. It records the potion's
											// base item and cell, switches to the potion cursor
											// and waits for a left click in the game view, which
											// makes the throw and spends the move.
											World.player.PotionToThrow = World.player.InventoryItem(GUI.sel_inv_slot.X, GUI.sel_inv_slot.Y).BaseItem;
											World.player.ThrowPotion = true;
											World.player.potion_slot = GUI.sel_inv_slot;
											UpdateMouseImage();

											return;
										}
										else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Scribe)
										{
											// A scroll costs a move only when ScribeScroll reports
											// success.
											if (InventoryController.ScribeScroll(World.player.InventoryItem(GUI.sel_inv_slot.X, GUI.sel_inv_slot.Y), GUI.sel_inv_slot, true))
											{
												InventoryController.CheckInventory();
												World.player.MovesTaken++;
												TurnController.CheckForEndTurn();
											}

											return;
										}
									}
								}
							}
							else if (GUI.menu_inv_or_storage == Global.MENU_STORAGE)
							{
								// Equipping straight from storage applies the same race rules,
								// then runs the storage check instead of the inventory check.
								if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Equip)
								{
									if (InventoryController.item_list[StorageContainer.InventoryItem(GUI.sel_sto_slot.X, GUI.sel_sto_slot.Y).BaseItem].Type == Global.TYPE_HELMET && RaceList.races[World.player.Race].Helmet == false ||
										InventoryController.item_list[StorageContainer.InventoryItem(GUI.sel_sto_slot.X, GUI.sel_sto_slot.Y).BaseItem].Type == Global.TYPE_LEGGINGS && RaceList.races[World.player.Race].Leggings == false ||
										InventoryController.item_list[StorageContainer.InventoryItem(GUI.sel_sto_slot.X, GUI.sel_sto_slot.Y).BaseItem].Type == Global.TYPE_FOOTGEAR && RaceList.races[World.player.Race].Footgear == false)
									{
										MessageWindow.AddMessage("Cannot equip due to race restriction.", Color.Red);
										return;
									}

									// Storage-to-equipment goes through its own
									// InventoryController call and is followed by a stats update.
									InventoryController.EquipStoredItem(StorageContainer.InventoryItem(GUI.sel_sto_slot.X, GUI.sel_sto_slot.Y), GUI.sel_sto_slot);
									InventoryController.CheckStorageInventory();
									World.player.CalcStats();
									World.player.MovesTaken++;
									TurnController.CheckForEndTurn();

									return;
								}
								else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Drop)
								{
									// Drop from storage passes false, so the item is taken from
									// the container rather than from the player's inventory.
									InventoryController.DropItem(StorageContainer.InventoryItem(GUI.sel_sto_slot.X, GUI.sel_sto_slot.Y), GUI.sel_sto_slot, false);

									InventoryController.CheckStorageInventory();
									World.player.MovesTaken++;
									TurnController.CheckForEndTurn();

									return;
								}
								else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Destroy)
								{
									// Destroy with false removes the selected storage item.
									InventoryController.DestroyItem(GUI.sel_sto_slot, false);
									InventoryController.CheckStorageInventory();
									World.player.MovesTaken++;
									TurnController.CheckForEndTurn();

									return;
								}
								else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Transfer)
								{
									// A result of (-1, -1) from FindEmptyInventorySlot means the
									// player's inventory is full and nothing moves.
									Point tile = InventoryController.FindEmptyInventorySlot();

									if (tile.X != -1 && tile.Y != -1)
									{
										// The storage item goes into the free inventory cell, then
										// its storage stack is zeroed and cleared by
										// CheckStorageInventory.
										InventoryController.AddItemToInventory(tile.X, tile.Y, StorageContainer.InventoryItem(GUI.sel_sto_slot.X, GUI.sel_sto_slot.Y));
										StorageContainer.InventoryItem(GUI.sel_sto_slot.X, GUI.sel_sto_slot.Y).StackSize = 0;
										InventoryController.CheckStorageInventory();
										World.player.MovesTaken++;
										TurnController.CheckForEndTurn();
									}
									else
									{
										MessageWindow.AddMessage("Cannot transfer, inventory is full.", Color.Red);
									}

									return;
								}

								else // Item Typing
								{
									// Food, potions and scrolls can be used straight from storage
									// without moving them to the inventory first.
									if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Eat)
									{
										InventoryController.EatFood(StorageContainer.InventoryItem(GUI.sel_sto_slot.X, GUI.sel_sto_slot.Y), GUI.sel_sto_slot, false);
										InventoryController.CheckStorageInventory();
										World.player.MovesTaken++;
										TurnController.CheckForEndTurn();

										return;
									}
									else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Quaff)
									{
										InventoryController.QuaffPotion(StorageContainer.InventoryItem(GUI.sel_sto_slot.X, GUI.sel_sto_slot.Y), GUI.sel_sto_slot, false);
										InventoryController.CheckStorageInventory();
										World.player.MovesTaken++;
										TurnController.CheckForEndTurn();

										return;
									}
									else if (GUI.menu_actions[i] == (int)Global.MENU_ACTIONS.Scribe)
									{
										if (InventoryController.ScribeScroll(StorageContainer.InventoryItem(GUI.sel_sto_slot.X, GUI.sel_sto_slot.Y), GUI.sel_sto_slot, false))
										{
											InventoryController.CheckStorageInventory();
											World.player.MovesTaken++;
											TurnController.CheckForEndTurn();
										}
										
										return;
									}
								}
							}
						}
					}
				}

				// Closes a menu that stayed open because the release hit no entry.
				if (GUI.draw_menu)
				{
					GUI.draw_menu = false;
				}



				// A release over either action bar or the ground window clears move_player, so a
				// click there never turns into a walk.
				if (mouse_current.X > ActionBar.action_bar1_loc.X && mouse_current.X < ActionBar.action_bar1_loc.X + Graphics.action_bar.Width - 1 &&
					mouse_current.Y > ActionBar.action_bar1_loc.Y && mouse_current.Y < ActionBar.action_bar1_loc.Y + Graphics.action_bar.Height - 1)
				{
					// Remain Undecided
					Global.move_player = false;
				}
				else if (mouse_current.X > ActionBar.action_bar2_loc.X && mouse_current.X < ActionBar.action_bar2_loc.X + Graphics.action_bar.Width - 1 &&
						 mouse_current.Y > ActionBar.action_bar2_loc.Y && mouse_current.Y < ActionBar.action_bar2_loc.Y + Graphics.action_bar.Height - 1)
				{
					// Remain Undecided
					Global.move_player = false;
				}
				else if (mouse_current.X > Global.GROUND_INV_X && mouse_current.X < Global.GROUND_INV_X + Graphics.ground_inv.Width - 1 &&
						 mouse_current.Y > Global.GROUND_INV_Y && mouse_current.Y < Global.GROUND_INV_Y + Graphics.ground_inv.Height - 1)
				{
					// Remain Undecided
					Global.move_player = false;
				}

                // The level-up button is tested before the walk, so a click on it opens the window
                // and the walk is skipped.
                if (mouse_current.X > GUI.plus_button_x && mouse_current.X < GUI.plus_button_x + Graphics.plus_button.Width - 1 && mouse_current.Y > GUI.plus_button_y && mouse_current.Y < GUI.plus_button_y + Graphics.plus_button.Height - 1)
                {
                    GUI.draw_level_up_window = true; // Open Level-Up Window
                }
				else if ((!Global.paused) && Global.move_player && mouse_current.X < Global.GAME_SCREEN_WIDTH)
				{
					
					// move_player is used up here. It is cleared, the hovered tile becomes the
					// target, and World.player.MoveTo takes over the route.
					Global.move_player = false;

                    Global.player_move_to_x = mouse_tile.X;
                    Global.player_move_to_y = mouse_tile.Y;

					// Auto-movement from this call is what the interaction checks in CheckMovement
					// stop.
					World.player.MoveTo();

				}
			}
		}

		/// <summary>
		/// Has two halves. A press edge picks up a source: equipment, storage, an inventory item, a
		/// spell, an ability, a ground item or an action-bar slot. It records drag_start and the
		/// source slot in GUI. A release edge drops the source according to the area under the
		/// pointer. Pick-up tests run in order and return on the first that grabs something, so
		/// where areas overlap the earlier test wins.
		/// </summary>
		public static void CheckForDrag()
		{
			// Runs right after CheckForLeftMouseClick every frame, so any move_player that handler
			// left set is cleared here.
			Global.move_player = false; // Dragging an item around...move_player = false

			// Press edge: only one source is picked up per press. An empty cell updates drag_start
			// and the slot but sets no drag flag.
			if (mouse_current.LeftButton == ButtonState.Pressed && mouse_previous.LeftButton == ButtonState.Released)
			{
				/////////////
                // [Mouse->] Items Inv Window to Equipped Items Window
                /////////////
				if ((GUI.inventory_mode == Global.INV_MODE_ITEMS || GUI.inventory_mode == Global.INV_MODE_SPELLS || GUI.inventory_mode == Global.INV_MODE_ABILITIES) && GUI.drag_equip_item == false)
				{
					if (mouse_current.X > Global.EQUIPPED_ITEMS_X && mouse_current.X < Global.EQUIPPED_ITEMS_X + Graphics.equipped_items.Width - 1 &&
						mouse_current.Y > Global.EQUIPPED_ITEMS_Y && mouse_current.Y < Global.EQUIPPED_ITEMS_Y + Graphics.equipped_items.Height - 1)
					{
						if (!GUI.draw_menu)
						{
							// Equipment cells are 37 pixels. The cell's column and row are stored
							// for the drop.
							GUI.drag_equip_slot.X = (mouse_current.X - Global.EQUIPPED_ITEMS_X) / 37;
							GUI.drag_equip_slot.Y = (mouse_current.Y - Global.EQUIPPED_ITEMS_Y) / 37;
							drag_start = (int)Global.DRAG_TYPE.EQUIP;

							// Only an occupied cell, with BaseItem above 0, starts the drag.
							if (World.player.EquippedItem(GUI.drag_equip_slot.X, GUI.drag_equip_slot.Y).BaseItem > 0)
							{
								GUI.drag_equip_item = true; GUI.drag_spell = false;
								return;
							}
						}
					}
				}

                /////////////
                // [Mouse->] Storage Container Window to Storage Container Window
                /////////////
                if (GUI.drag_sto_item == false)
                {
                    // Storage cells can be dragged only while the storage window is open and no
                    // menu is showing.
                    if (mouse_current.X > Global.STORAGE_CONTAINER_X && mouse_current.X < Global.STORAGE_CONTAINER_X + Graphics.storage_container.Width - 1 &&
                        mouse_current.Y > Global.STORAGE_CONTAINER_Y && mouse_current.Y < Global.STORAGE_CONTAINER_Y + Graphics.storage_container.Height - 1)
                    {
                        if (!GUI.draw_menu && GUI.draw_storage_window)
                        {
                            GUI.drag_sto_slot.X = (mouse_current.X - Global.STORAGE_CONTAINER_X) / 37;
                            GUI.drag_sto_slot.Y = (mouse_current.Y - Global.STORAGE_CONTAINER_Y) / 37;
                            drag_start = (int)Global.DRAG_TYPE.STORAGE;

                            if (StorageContainer.InventoryItem(GUI.drag_sto_slot.X, GUI.drag_sto_slot.Y).BaseItem > 0)
                            {
                                GUI.drag_sto_item = true; GUI.drag_spell = false;
                                return;
                            }
                        }
                    }
                }

                /////////////
                // [Mouse->] Items Inv Window to Items Inv Window
                /////////////
                if (GUI.inventory_mode == Global.INV_MODE_ITEMS && GUI.drag_inv_item == false)
				{
					// Inventory items can be dragged only in the items mode.
					if (mouse_current.X > Global.INVENTORY_X && mouse_current.X < Global.INVENTORY_X + Graphics.inventory.Width - 1 &&
						mouse_current.Y > Global.INVENTORY_Y && mouse_current.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1)
					{
						if (!GUI.draw_menu)
						{
							GUI.drag_inv_slot.X = (mouse_current.X - Global.INVENTORY_X) / 37;
							GUI.drag_inv_slot.Y = (mouse_current.Y - Global.INVENTORY_Y) / 37;
							drag_start = (int)Global.DRAG_TYPE.INVENTORY;

							if (World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y).BaseItem > 0)
							{
								GUI.drag_inv_item = true; GUI.drag_spell = false;
								return;
							}
						}
					}
				}

                /////////////
                // [Mouse->] Spells Inv Window to Spells Inv window
                /////////////
				if (GUI.inventory_mode == Global.INV_MODE_SPELLS && GUI.drag_spell == false)
				{
					// In spells mode the same window lists spells rather than items.
					if (mouse_current.X > Global.INVENTORY_X && mouse_current.X < Global.INVENTORY_X + Graphics.inventory.Width - 1 &&
						mouse_current.Y > Global.INVENTORY_Y && mouse_current.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1)
					{
						if (!GUI.draw_menu)
						{
							// Spells are laid out row by row: slot = row × INVENTORY_WIDTH +
							// column. For example, with INVENTORY_WIDTH 5, row 2 and column 1 give
							// spell slot 11.
							GUI.drag_spell_slot = (((mouse_current.Y - Global.INVENTORY_Y) / 37) * Global.INVENTORY_WIDTH) + ((mouse_current.X - Global.INVENTORY_X) / 37);
							drag_start = (int)Global.DRAG_TYPE.SPELL;

							// A cell beyond the end of the spell list starts no drag.
							if (World.player.spells.Count > GUI.drag_spell_slot)
							{
								GUI.drag_inv_item = false; GUI.drag_spell = true;
								return;
							}
						}
					}
				}

                /////////////
                // [Mouse->] Abilities Inv Window to Abilities Inv window
                /////////////
                if (GUI.inventory_mode == Global.INV_MODE_ABILITIES && GUI.drag_ability == false)
				{
					// Ability drags mirror spell drags and use the same row-by-row slot number.
					if (mouse_current.X > Global.INVENTORY_X && mouse_current.X < Global.INVENTORY_X + Graphics.inventory.Width - 1 &&
						mouse_current.Y > Global.INVENTORY_Y && mouse_current.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1)
					{
						if (!GUI.draw_menu)
						{
							// The slot is the row times INVENTORY_WIDTH plus the column. A cell
							// beyond the player's abilities starts nothing.
							GUI.drag_ability_slot = (((mouse_current.Y - Global.INVENTORY_Y) / 37) * Global.INVENTORY_WIDTH) + ((mouse_current.X - Global.INVENTORY_X) / 37);
							drag_start = (int)Global.DRAG_TYPE.ABILITY;

							if (World.player.abilities.Count > GUI.drag_ability_slot)
							{
								GUI.drag_ability = true;
								return;
							}
						}
					}
				}

                /////////////
                // [Mouse->] Ground Inv Window to Items Inv Window
                /////////////
				if ((GUI.inventory_mode == Global.INV_MODE_ITEMS || GUI.inventory_mode == Global.INV_MODE_SPELLS || GUI.inventory_mode == Global.INV_MODE_ABILITIES) &&
					GUI.drag_ground_item == false)
				{
					// Ground items can be dragged in all three inventory modes.
					if (mouse_current.X > Global.GROUND_INV_X && mouse_current.X < Global.GROUND_INV_X + Graphics.ground_inv.Width - 1 &&
						mouse_current.Y > Global.GROUND_INV_Y && mouse_current.Y < Global.GROUND_INV_Y + Graphics.ground_inv.Height - 1)
					{
						if (!GUI.draw_menu)
						{
							drag_start = (int)Global.DRAG_TYPE.GROUND_INV;

							// Cells of the ground window are numbered row by row using
							// GROUND_INV_WIDTH.
							int tile_x = (mouse_current.X - Global.GROUND_INV_X) / 37;
							int tile_y = (mouse_current.Y - Global.GROUND_INV_Y) / 37;
							// GUI.ground_inventory holds indices into Map.ground_items. A cell
							// past its end holds nothing.
							if (tile_x + (tile_y * Global.GROUND_INV_WIDTH) < GUI.ground_inventory.Count)
							{
								GUI.drag_ground_item = true;
								GUI.drag_ground_slot = tile_x + (tile_y * Global.GROUND_INV_WIDTH);
								return;
							}
						}
					}
				}

                /////////////
                // [Mouse->] Action Bar 1 to Action Bar 1 & 2
                /////////////
				if (GUI.drag_action_bar1 == false)
				{
					// The action bars have a single row, so only the x position picks the slot.
					if (mouse_current.X > ActionBar.action_bar1_loc.X && mouse_current.X < ActionBar.action_bar1_loc.X + Graphics.action_bar.Width - 1 &&
						mouse_current.Y > ActionBar.action_bar1_loc.Y && mouse_current.Y < ActionBar.action_bar1_loc.Y + Graphics.action_bar.Height - 1)
					{
						if (!GUI.draw_menu)
						{
							drag_start = (int)Global.DRAG_TYPE.ACTION_BAR1;

							// A bar slot whose index is -1 is empty and starts no drag.
							int tile_x = (mouse_current.X - (int)ActionBar.action_bar1_loc.X) / 37;
							if (ActionBar.action_bar1[tile_x].index > -1)
							{
								GUI.drag_action_bar1 = true; GUI.drag_action_bar1_slot = tile_x;
								return;
							}
						}
					}
				}

                /////////////
                // [Mouse->] Action Bar 2 to Action Bar 1 & 2
                /////////////
                if (GUI.drag_action_bar2 == false)
				{
					// Last pick-up test. Nothing follows it, so it has no return.
					if (mouse_current.X > ActionBar.action_bar2_loc.X && mouse_current.X < ActionBar.action_bar2_loc.X + Graphics.action_bar.Width - 1 &&
						mouse_current.Y > ActionBar.action_bar2_loc.Y && mouse_current.Y < ActionBar.action_bar2_loc.Y + Graphics.action_bar.Height - 1)
					{
						if (!GUI.draw_menu)
						{
							drag_start = (int)Global.DRAG_TYPE.ACTION_BAR2;

							// Slot 0 starts at action_bar2_loc.X, and each slot is 37 pixels wide.
							int tile_x = (mouse_current.X - (int)ActionBar.action_bar2_loc.X) / 37;
							if (ActionBar.action_bar2[tile_x].index > -1)
							{
								GUI.drag_action_bar2 = true; GUI.drag_action_bar2_slot = tile_x;
							}
						}
					}
				}
			}
			else if (mouse_current.LeftButton == ButtonState.Released && mouse_previous.LeftButton == ButtonState.Pressed)
			{
                /////////////
                // From Action Bar 1
                /////////////
                if (!GUI.draw_menu && GUI.drag_action_bar1 == true)
				{
					// A bar-1 drag ends here wherever the button comes up. Dropping on an empty
					// slot moves the entry, dropping on a full slot swaps all four fields, and
					// dropping anywhere else clears the source slot.
					GUI.drag_action_bar1 = false;

					if (mouse_current.X > ActionBar.action_bar1_loc.X && mouse_current.X < ActionBar.action_bar1_loc.X + Graphics.action_bar.Width - 1 &&
					    mouse_current.Y > ActionBar.action_bar1_loc.Y && mouse_current.Y < ActionBar.action_bar1_loc.Y + Graphics.action_bar.Height - 1) // Action Bar 1
					{
						drag_end = (int)Global.DRAG_TYPE.ACTION_BAR1;

						int tile_x = (mouse_current.X - (int)ActionBar.action_bar1_loc.X) / 37;

						// An index of -1 marks an empty target slot, so the entry can simply move.
						if (ActionBar.action_bar1[tile_x].index == -1)
						{
                            ActionBar.action_bar1[tile_x].type = ActionBar.action_bar1[GUI.drag_action_bar1_slot].type;
							ActionBar.action_bar1[tile_x].index = ActionBar.action_bar1[GUI.drag_action_bar1_slot].index;
							ActionBar.action_bar1[tile_x].inv_x = ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_x;
							ActionBar.action_bar1[tile_x].inv_y = ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_y;

							ActionBar.action_bar1[GUI.drag_action_bar1_slot].type = (int)Global.ACTION_TYPE.NONE;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].index = -1;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_x = -1;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_y = -1;
						}
						else
						{
							// The target's four fields are held in temporaries so the two slots
							// can swap.
							int temp_index = ActionBar.action_bar1[tile_x].index;
							int temp_type = ActionBar.action_bar1[tile_x].type;
							int temp_inv_x = ActionBar.action_bar1[tile_x].inv_x;
							int temp_inv_y = ActionBar.action_bar1[tile_x].inv_y;

							ActionBar.action_bar1[tile_x].type = ActionBar.action_bar1[GUI.drag_action_bar1_slot].type;
							ActionBar.action_bar1[tile_x].index = ActionBar.action_bar1[GUI.drag_action_bar1_slot].index;
							ActionBar.action_bar1[tile_x].inv_x = ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_x;
							ActionBar.action_bar1[tile_x].inv_y = ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_y;

							ActionBar.action_bar1[GUI.drag_action_bar1_slot].type = temp_type;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].index = temp_index;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_x = temp_inv_x;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_y = temp_inv_y;
						}
					}
					else if (mouse_current.X > ActionBar.action_bar2_loc.X && mouse_current.X < ActionBar.action_bar2_loc.X + Graphics.action_bar.Width - 1 &&
					         mouse_current.Y > ActionBar.action_bar2_loc.Y && mouse_current.Y < ActionBar.action_bar2_loc.Y + Graphics.action_bar.Height - 1) // Action Bar 2
					{
						// Dropping onto bar 2 follows the same move-or-swap rule across the two
						// bars.
						drag_end = (int)Global.DRAG_TYPE.ACTION_BAR2;

						int tile_x = (mouse_current.X - (int)ActionBar.action_bar2_loc.X) / 37;

						// An empty bar-2 slot takes the entry, and the bar-1 source is reset to
						// NONE and -1.
						if (ActionBar.action_bar2[tile_x].index == -1)
						{
							ActionBar.action_bar2[tile_x].type = ActionBar.action_bar1[GUI.drag_action_bar1_slot].type;
							ActionBar.action_bar2[tile_x].index = ActionBar.action_bar1[GUI.drag_action_bar1_slot].index;
							ActionBar.action_bar2[tile_x].inv_x = ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_x;
							ActionBar.action_bar2[tile_x].inv_y = ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_y;

							ActionBar.action_bar1[GUI.drag_action_bar1_slot].type = (int)Global.ACTION_TYPE.NONE;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].index = -1;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_x = -1;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_y = -1;
						}
						else
						{
							// If bar 2's slot is already used, its entry goes back to the bar-1
							// slot the drag came from.
							int temp_index = ActionBar.action_bar2[tile_x].index;
                            int temp_type = ActionBar.action_bar2[tile_x].type;
							int temp_inv_x = ActionBar.action_bar2[tile_x].inv_x;
							int temp_inv_y = ActionBar.action_bar2[tile_x].inv_y;

                            ActionBar.action_bar2[tile_x].type = ActionBar.action_bar1[GUI.drag_action_bar1_slot].type;
							ActionBar.action_bar2[tile_x].index = ActionBar.action_bar1[GUI.drag_action_bar1_slot].index;
							ActionBar.action_bar2[tile_x].inv_x = ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_x;
							ActionBar.action_bar2[tile_x].inv_y = ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_y;

							ActionBar.action_bar1[GUI.drag_action_bar1_slot].type = temp_type;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].index = temp_index;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_x = temp_inv_x;
							ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_y = temp_inv_y;
						}
					}
                    else
					{
						// Dropping outside both bars removes the entry from bar 1.
						drag_end = (int)Global.DRAG_TYPE.GROUND;

						ActionBar.action_bar1[GUI.drag_action_bar1_slot].type = (int)Global.ACTION_TYPE.NONE;
						ActionBar.action_bar1[GUI.drag_action_bar1_slot].index = -1;
						ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_x = -1;
						ActionBar.action_bar1[GUI.drag_action_bar1_slot].inv_y = -1;
					}
				}
                /////////////
                // From Action Bar 2
                /////////////
				else if (!GUI.draw_menu && GUI.drag_action_bar2 == true)
				{
					// A bar-2 drag follows the same rules as a bar-1 drag, with the source read
					// from action_bar2.
					GUI.drag_action_bar2 = false;

					if (mouse_current.X > ActionBar.action_bar1_loc.X && mouse_current.X < ActionBar.action_bar1_loc.X + Graphics.action_bar.Width - 1 &&
						mouse_current.Y > ActionBar.action_bar1_loc.Y && mouse_current.Y < ActionBar.action_bar1_loc.Y + Graphics.action_bar.Height - 1) // Action Bar 1
					{
						drag_end = (int)Global.DRAG_TYPE.ACTION_BAR1;

						int tile_x = (mouse_current.X - (int)ActionBar.action_bar1_loc.X) / 37;

						// An empty bar-1 slot takes the entry, and the bar-2 source is cleared.
						if (ActionBar.action_bar1[tile_x].index == -1)
						{
                            ActionBar.action_bar1[tile_x].type = ActionBar.action_bar2[GUI.drag_action_bar2_slot].type;
							ActionBar.action_bar1[tile_x].index = ActionBar.action_bar2[GUI.drag_action_bar2_slot].index;
							ActionBar.action_bar1[tile_x].inv_x = ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_x;
							ActionBar.action_bar1[tile_x].inv_y = ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_y;

							ActionBar.action_bar2[GUI.drag_action_bar2_slot].type = (int)Global.ACTION_TYPE.NONE;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].index = -1;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_x = -1;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_y = -1;
						}
						else
						{
							int temp_index = ActionBar.action_bar1[tile_x].index;
							int temp_type = ActionBar.action_bar1[tile_x].type;
							int temp_inv_x = ActionBar.action_bar1[tile_x].inv_x;
							int temp_inv_y = ActionBar.action_bar1[tile_x].inv_y;

                            ActionBar.action_bar1[tile_x].type = ActionBar.action_bar2[GUI.drag_action_bar2_slot].type;
							ActionBar.action_bar1[tile_x].index = ActionBar.action_bar2[GUI.drag_action_bar2_slot].index;
							ActionBar.action_bar1[tile_x].inv_x = ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_x;
							ActionBar.action_bar1[tile_x].inv_y = ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_y;

                            ActionBar.action_bar2[GUI.drag_action_bar2_slot].type = temp_type;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].index = temp_index;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_x = temp_inv_x;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_y = temp_inv_y;
						}
					}
					else if (mouse_current.X > ActionBar.action_bar2_loc.X && mouse_current.X < ActionBar.action_bar2_loc.X + Graphics.action_bar.Width - 1 &&
							 mouse_current.Y > ActionBar.action_bar2_loc.Y && mouse_current.Y < ActionBar.action_bar2_loc.Y + Graphics.action_bar.Height - 1) // Action Bar 2
					{
						drag_end = (int)Global.DRAG_TYPE.ACTION_BAR2;

						int tile_x = (mouse_current.X - (int)ActionBar.action_bar2_loc.X) / 37;

						// Dropping within bar 2 moves or swaps between its own slots.
						if (ActionBar.action_bar2[tile_x].index == -1)
						{
                            ActionBar.action_bar2[tile_x].type = ActionBar.action_bar2[GUI.drag_action_bar2_slot].type;
							ActionBar.action_bar2[tile_x].index = ActionBar.action_bar2[GUI.drag_action_bar2_slot].index;
							ActionBar.action_bar2[tile_x].inv_x = ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_x;
							ActionBar.action_bar2[tile_x].inv_y = ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_y;

							ActionBar.action_bar2[GUI.drag_action_bar2_slot].type = (int)Global.ACTION_TYPE.NONE;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].index = -1;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_x = -1;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_y = -1;
						}
						else
						{
							int temp_index = ActionBar.action_bar2[tile_x].index;
							int temp_type = ActionBar.action_bar2[tile_x].type;
							int temp_inv_x = ActionBar.action_bar2[tile_x].inv_x;
							int temp_inv_y = ActionBar.action_bar2[tile_x].inv_y;

                            ActionBar.action_bar2[tile_x].type = ActionBar.action_bar2[GUI.drag_action_bar2_slot].type;
							ActionBar.action_bar2[tile_x].index = ActionBar.action_bar2[GUI.drag_action_bar2_slot].index;
							ActionBar.action_bar2[tile_x].inv_x = ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_x;
							ActionBar.action_bar2[tile_x].inv_y = ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_y;

							ActionBar.action_bar2[GUI.drag_action_bar2_slot].type = temp_type;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].index = temp_index;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_x = temp_inv_x;
							ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_y = temp_inv_y;
						}
					} 
					else
					{
						// Dropping outside both bars removes the entry from bar 2.
						drag_end = (int)Global.DRAG_TYPE.GROUND;

						ActionBar.action_bar2[GUI.drag_action_bar2_slot].type = (int)Global.ACTION_TYPE.NONE;
						ActionBar.action_bar2[GUI.drag_action_bar2_slot].index = -1;
						ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_x = -1;
						ActionBar.action_bar2[GUI.drag_action_bar2_slot].inv_y = -1;
					}
				}
				else
				{
                    /////////////
                    // From Equipped Items Inv Window
                    /////////////
				    if (!GUI.draw_menu && GUI.drag_equip_item == true)
				    {
					    // An equipped item can go to the inventory, to the open storage window or
					    // onto the game view. Each route finishes with CheckEquippedItems and
					    // CalcStats, and none changes MovesTaken.
					    GUI.drag_equip_item = false;

                        // The inventory window is tested first, so the item goes back through
                        // UnequipItem.
                        if (mouse_current.X > Global.INVENTORY_X && mouse_current.X < Global.INVENTORY_X + Graphics.inventory.Width - 1 &&
                             mouse_current.Y > Global.INVENTORY_Y && mouse_current.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1)
                        {
                            drag_end = (int)Global.DRAG_TYPE.INVENTORY;

                            Point tile = new Point();
                            tile.X = (mouse_current.X - Global.INVENTORY_X) / 37;
                            tile.Y = (mouse_current.Y - Global.INVENTORY_Y) / 37;

						    if (World.player.EquippedItem(GUI.drag_equip_slot.X, GUI.drag_equip_slot.Y).BaseItem > 0)
						    {
							    // Move item from equip bar into inventory
							    InventoryController.UnequipItem(World.player.EquippedItem(GUI.drag_equip_slot.X, GUI.drag_equip_slot.Y), GUI.drag_equip_slot);
							    // After unequipping, the equipped items are checked and stats
							    // worked out again.
							    InventoryController.CheckEquippedItems();
							    World.player.CalcStats();
						    }

						    return;
                        }
                        else if (mouse_current.X > Global.STORAGE_CONTAINER_X && mouse_current.X < Global.STORAGE_CONTAINER_X + Graphics.storage_container.Width - 1 &&
                            mouse_current.Y > Global.STORAGE_CONTAINER_Y && mouse_current.Y < Global.STORAGE_CONTAINER_Y + Graphics.storage_container.Height - 1)
                        {
                            // The storage drop happens only while the window is open. Otherwise
                            // the release falls through and the drag simply ends.
                            if (GUI.draw_storage_window)
                            {
                                drag_end = (int)Global.DRAG_TYPE.STORAGE;

                                Point tile = new Point();
                                tile.X = (mouse_current.X - Global.STORAGE_CONTAINER_X) / 37;
                                tile.Y = (mouse_current.Y - Global.STORAGE_CONTAINER_Y) / 37;

                                if (World.player.EquippedItem(GUI.drag_equip_slot.X, GUI.drag_equip_slot.Y).BaseItem > 0)
                                {
                                    // Move item from equip bar into storage container
                                    InventoryController.UnequipItemToStorage(World.player.EquippedItem(GUI.drag_equip_slot.X, GUI.drag_equip_slot.Y), GUI.drag_equip_slot);
                                    InventoryController.CheckEquippedItems();
                                    World.player.CalcStats();
                                }

                                return;
                            }
                        }
					    else if (mouse_current.X < Global.GAME_SCREEN_WIDTH)
					    {
						    // Anywhere else in the game view drops the equipped item on the ground
						    // through DropEquipedItem.
						    drag_end = (int)Global.DRAG_TYPE.GROUND;

						    if (World.player.EquippedItem(GUI.drag_equip_slot.X, GUI.drag_equip_slot.Y).BaseItem > 0)
						    {
							    // Move item from equip bar into game window
							    InventoryController.DropEquipedItem(World.player.EquippedItem(GUI.drag_equip_slot.X, GUI.drag_equip_slot.Y), GUI.drag_equip_slot);
							    InventoryController.CheckEquippedItems();
							    World.player.CalcStats();
						    }

						    return;
					    }
				    }
                    /////////////
                    // From Storage Container Window
                    /////////////
                    else if (!GUI.draw_menu && GUI.drag_sto_item == true)
                    {
                        // A storage item can move within storage, into the inventory, onto the
                        // equipment grid or onto the ground. All of these need the storage window
                        // open.
                        GUI.drag_sto_item = false;

                        if (mouse_current.X > Global.STORAGE_CONTAINER_X && mouse_current.X < Global.STORAGE_CONTAINER_X + Graphics.storage_container.Width - 1 &&
                             mouse_current.Y > Global.STORAGE_CONTAINER_Y && mouse_current.Y < Global.STORAGE_CONTAINER_Y + Graphics.storage_container.Height - 1)
                        {
                            // Moves within the container require the window to be showing.
                            if (GUI.draw_storage_window)
                            {
                                drag_end = 2;

                                Point tile = new Point();
                                tile.X = (mouse_current.X - Global.STORAGE_CONTAINER_X) / 37;
                                tile.Y = (mouse_current.Y - Global.STORAGE_CONTAINER_Y) / 37;

                                // An empty target cell, with BaseItem 0, gets the dragged item
                                // through the three-argument InventoryItem call. The source stack
                                // is then zeroed and cleared.
                                if (StorageContainer.InventoryItem(tile.X, tile.Y).BaseItem == 0)
                                {
                                    StorageContainer.InventoryItem(tile.X, tile.Y, StorageContainer.InventoryItem(GUI.drag_sto_slot.X, GUI.drag_sto_slot.Y));
                                    StorageContainer.InventoryItem(GUI.drag_sto_slot.X, GUI.drag_sto_slot.Y).StackSize = 0;
                                    InventoryController.CheckStorageInventory();
                                }
                                else
                                {
                                    // A full target cell swaps its contents with the dragged cell.
                                    InventoryController.SwapItemsInStorageInventory(tile, GUI.drag_sto_slot);
                                }

                                return;
                            }
                        }
                        else if (mouse_current.X > Global.INVENTORY_X && mouse_current.X < Global.INVENTORY_X + Graphics.inventory.Width - 1 &&
                            mouse_current.Y > Global.INVENTORY_Y && mouse_current.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1)
                        {
                            if (GUI.draw_storage_window)
                            {
                                drag_end = (int)Global.DRAG_TYPE.INVENTORY;

                                Point tile = new Point();
                                tile.X = (mouse_current.X - Global.INVENTORY_X) / 37;
                                tile.Y = (mouse_current.Y - Global.INVENTORY_Y) / 37;

                                // An empty inventory cell takes the storage item outright. An
                                // occupied one swaps with it through SwapItemsStorageToPlayer.
                                if (World.player.InventoryItem(tile.X, tile.Y).BaseItem == 0)
                                {
                                    World.player.InventoryItem(tile.X, tile.Y, StorageContainer.InventoryItem(GUI.drag_sto_slot.X, GUI.drag_sto_slot.Y));
                                    StorageContainer.InventoryItem(GUI.drag_sto_slot.X, GUI.drag_sto_slot.Y).StackSize = 0;
                                    InventoryController.CheckStorageInventory();
                                }
                                else
                                {
                                    InventoryController.SwapItemsStorageToPlayer(GUI.drag_sto_slot, tile);
                                }

                                return;
                            }
                        }
                        else if (mouse_current.X > Global.EQUIPPED_ITEMS_X && mouse_current.X < Global.EQUIPPED_ITEMS_X + Graphics.equipped_items.Width - 1 &&
                             mouse_current.Y > Global.EQUIPPED_ITEMS_Y && mouse_current.Y < Global.EQUIPPED_ITEMS_Y + Graphics.equipped_items.Height - 1)
                        {
                            // Dropping onto the equipment grid equips only when the drag began in
                            // storage. Race rules are checked first.
                            if (GUI.draw_storage_window && drag_start == (int)Global.DRAG_TYPE.STORAGE)
                            {
                                drag_end = (int)Global.DRAG_TYPE.EQUIP;

                                if (InventoryController.item_list[StorageContainer.InventoryItem(GUI.drag_sto_slot.X, GUI.drag_sto_slot.Y).BaseItem].Type == Global.TYPE_HELMET && RaceList.races[World.player.Race].Helmet == false ||
											    InventoryController.item_list[StorageContainer.InventoryItem(GUI.drag_sto_slot.X, GUI.drag_sto_slot.Y).BaseItem].Type == Global.TYPE_LEGGINGS && RaceList.races[World.player.Race].Leggings == false ||
											    InventoryController.item_list[StorageContainer.InventoryItem(GUI.drag_sto_slot.X, GUI.drag_sto_slot.Y).BaseItem].Type == Global.TYPE_FOOTGEAR && RaceList.races[World.player.Race].Footgear == false)
											    {
												    MessageWindow.AddMessage("Cannot equip due to race restriction.", Color.Red);
												    return;
											    }

                                // Equipping a stored item costs a move. A false result only prints
                                // a message, and the item stays in storage.
                                if (InventoryController.EquipStoredItem(StorageContainer.InventoryItem(GUI.drag_sto_slot.X, GUI.drag_sto_slot.Y), GUI.drag_sto_slot))
                                {
                                    InventoryController.CheckStorageInventory();
                                    World.player.MovesTaken++;
                                    TurnController.CheckForEndTurn();
                                    World.player.CalcStats();
                                }
                                else
                                {
                                    MessageWindow.AddMessage("ERROR.", Color.Red);
                                }

                                return;
                            }
                        }
                        else if (mouse_current.X < Global.GAME_SCREEN_WIDTH)
                        {
                            // Dropping a storage item on the game view puts it on the ground and
                            // costs a move.
                            if (GUI.draw_storage_window)
                            {
                                drag_end = (int)Global.DRAG_TYPE.GROUND;

                                // Move item from storage container into game window
                                InventoryController.DropItem(StorageContainer.InventoryItem(GUI.drag_sto_slot.X, GUI.drag_sto_slot.Y), GUI.drag_sto_slot, false);
                                InventoryController.CheckStorageInventory();
                                World.player.MovesTaken++;
                                TurnController.CheckForEndTurn();

                                return;
                            }
                        }

                        // When the release hit none of the handled areas, the stored source cell
                        // goes back to (0, 0).
                        GUI.drag_sto_slot.X = 0;
                        GUI.drag_sto_slot.Y = 0;
                    }

                    /////////////
                    // From Items Inv & Ground Inv Windows
                    /////////////
                    else if (!GUI.draw_menu && GUI.drag_inv_item == true)
				    {
					    // An inventory item can move within the inventory, into storage, onto the
					    // equipment grid, onto either action bar or onto the ground.
					    GUI.drag_inv_item = false;

					    if (mouse_current.X > Global.INVENTORY_X && mouse_current.X < Global.INVENTORY_X + Graphics.inventory.Width - 1 &&
						    mouse_current.Y > Global.INVENTORY_Y && mouse_current.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1) // Items Inv Window
					    {
						    // Dropped on the inventory, the item moves to an empty cell or swaps
						    // with an occupied one.
						    drag_end = (int)Global.DRAG_TYPE.INVENTORY;

						    Point tile = new Point();
						    tile.X = (mouse_current.X - Global.INVENTORY_X) / 37;
						    tile.Y = (mouse_current.Y - Global.INVENTORY_Y) / 37;

						    // BaseItem 0 marks an empty target cell. The item is placed there,
						    // then the source stack is zeroed and cleared by CheckInventory.
						    if (World.player.InventoryItem(tile.X, tile.Y).BaseItem == 0)
						    {
							    World.player.InventoryItem(tile.X, tile.Y, World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y));
							    World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y).StackSize = 0;
							    InventoryController.CheckInventory();
						    }
						    else
						    {
							    InventoryController.SwapItemsInInventory(tile, GUI.drag_inv_slot);
						    }

						    return;
					    }
                        else if (mouse_current.X > Global.STORAGE_CONTAINER_X && mouse_current.X < Global.STORAGE_CONTAINER_X + Graphics.storage_container.Width - 1 &&
                            mouse_current.Y > Global.STORAGE_CONTAINER_Y && mouse_current.Y < Global.STORAGE_CONTAINER_Y + Graphics.storage_container.Height - 1) // Storage Container Window
                        {
                            // Moving into storage needs the window open. An occupied storage cell
                            // swaps with the inventory cell.
                            if (GUI.draw_storage_window)
                            {
                                drag_end = (int)Global.DRAG_TYPE.STORAGE;

                                Point tile = new Point();
                                tile.X = (mouse_current.X - Global.STORAGE_CONTAINER_X) / 37;
                                tile.Y = (mouse_current.Y - Global.STORAGE_CONTAINER_Y) / 37;

                                if (StorageContainer.InventoryItem(tile.X, tile.Y).BaseItem == 0)
                                {
                                    StorageContainer.InventoryItem(tile.X, tile.Y, World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y));
                                    World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y).StackSize = 0;
                                    InventoryController.CheckInventory();
                                }
                                else
                                {
                                    InventoryController.SwapItemsStorageToPlayer(tile, GUI.drag_inv_slot);
                                }

                                return;
                            }
                        }
					    else if (mouse_current.X > Global.EQUIPPED_ITEMS_X && mouse_current.X < Global.EQUIPPED_ITEMS_X + Graphics.equipped_items.Width - 1 &&
						     mouse_current.Y > Global.EQUIPPED_ITEMS_Y && mouse_current.Y < Global.EQUIPPED_ITEMS_Y + Graphics.equipped_items.Height - 1) // Equipped Inv Window
					    {
						    // Dropping onto equipment works only for drags that began in the
						    // inventory. Race rules are checked before EquipItem.
						    if (drag_start == (int)Global.DRAG_TYPE.INVENTORY)
						    {
							    drag_end = (int)Global.DRAG_TYPE.EQUIP;

							    if (InventoryController.item_list[World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y).BaseItem].Type == Global.TYPE_HELMET && RaceList.races[World.player.Race].Helmet == false ||
											    InventoryController.item_list[World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y).BaseItem].Type == Global.TYPE_LEGGINGS && RaceList.races[World.player.Race].Leggings == false ||
											    InventoryController.item_list[World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y).BaseItem].Type == Global.TYPE_FOOTGEAR && RaceList.races[World.player.Race].Footgear == false)
											    {
												    MessageWindow.AddMessage("Cannot equip due to race restriction.", Color.Red);
												    return;
											    }
											
							    // A successful equip costs a move and updates stats. If EquipItem
							    // returns false, the item stays where it was.
							    if (InventoryController.EquipItem(World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y), GUI.drag_inv_slot))
							    {
								    InventoryController.CheckInventory();
								    World.player.MovesTaken++;
								    TurnController.CheckForEndTurn();
								    World.player.CalcStats();

								    return;
							    }
						    }
					    }
					    else if (mouse_current.X > ActionBar.action_bar1_loc.X && mouse_current.X < ActionBar.action_bar1_loc.X + Graphics.action_bar.Width &&
						    mouse_current.Y > ActionBar.action_bar1_loc.Y && mouse_current.Y < ActionBar.action_bar1_loc.Y + Graphics.action_bar.Height) // Action Bar 1
					    {
						    // Dropping on a bar slot links the slot to the item by base item and
						    // inventory cell. The item itself stays in the inventory, and any
						    // earlier entry in that slot is overwritten.
						    drag_end = (int)Global.DRAG_TYPE.ACTION_BAR1;

						    int tile_x = (mouse_current.X - (int)ActionBar.action_bar1_loc.X) / 37;

						    // The slot records the inventory cell so the bar can find the item
						    // later.
						    ActionBar.action_bar1[tile_x].type = (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM;
						    ActionBar.action_bar1[tile_x].index = World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y).BaseItem;
						    ActionBar.action_bar1[tile_x].inv_x = GUI.drag_inv_slot.X;
						    ActionBar.action_bar1[tile_x].inv_y = GUI.drag_inv_slot.Y;

						    return;
					    }
					    else if (mouse_current.X > ActionBar.action_bar2_loc.X && mouse_current.X < ActionBar.action_bar2_loc.X + Graphics.action_bar.Width &&
							     mouse_current.Y > ActionBar.action_bar2_loc.Y && mouse_current.Y < ActionBar.action_bar2_loc.Y + Graphics.action_bar.Height) // Action Bar 2
					    {
						    drag_end = (int)Global.DRAG_TYPE.ACTION_BAR2;

						    int tile_x = (mouse_current.X - (int)ActionBar.action_bar2_loc.X) / 37;

						    ActionBar.action_bar2[tile_x].type = (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM;
						    ActionBar.action_bar2[tile_x].index = World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y).BaseItem;
						    ActionBar.action_bar2[tile_x].inv_x = GUI.drag_inv_slot.X;
						    ActionBar.action_bar2[tile_x].inv_y = GUI.drag_inv_slot.Y;

						    return;
					    }
					    else if (mouse_current.X < Global.GAME_SCREEN_WIDTH) // Application Window
					    {
						    // Dropping on the game view drops the item at the player's feet, true
						    // marking the inventory as the source, and costs a move.
						    drag_end = (int)Global.DRAG_TYPE.GROUND;

						    InventoryController.DropItem(World.player.InventoryItem(GUI.drag_inv_slot.X, GUI.drag_inv_slot.Y), GUI.drag_inv_slot, true);
						    InventoryController.CheckInventory();
						    World.player.MovesTaken++;
						    TurnController.CheckForEndTurn();

						    return;
					    }

					    // When the release hit no handled area, the stored source cell goes back
					    // to (0, 0).
					    GUI.drag_inv_slot.X = 0;
					    GUI.drag_inv_slot.Y = 0;
				    }
				    else if (!GUI.draw_menu && GUI.drag_ground_item == true)
				    {
					    // A ground item can be dropped into the inventory, the storage window or
					    // the equipment grid.
					    GUI.drag_ground_item = false;

					    if (mouse_current.X > Global.INVENTORY_X && mouse_current.X < Global.INVENTORY_X + Graphics.inventory.Width - 1 &&
						    mouse_current.Y > Global.INVENTORY_Y && mouse_current.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1) // Items Inv Window
					    {
						    drag_end = (int)Global.DRAG_TYPE.INVENTORY;
						    Point tile = new Point();
						    tile.X = (mouse_current.X - Global.INVENTORY_X) / 37;
						    tile.Y = (mouse_current.Y - Global.INVENTORY_Y) / 37;

						    // Into the inventory: free items are picked up and removed from
						    // Map.ground_items, while shop items go through BuyItem and are not
						    // removed here. A success in either case costs a move.
						    if (Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).shop_item == false)
						    {
							    // The ground window is rebuilt after a pickup so its indices match
							    // the shortened list.
							    if (InventoryController.PickupItem(Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot))))
							    {
								    Map.ground_items.RemoveAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot));
								    GUI.UpdateGroundInv();
								    World.player.MovesTaken++;
								    TurnController.CheckForEndTurn();
							    }
						    }
						    else
						    {
							    if (InventoryController.BuyItem(Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot))))
							    {
								    World.player.MovesTaken++;
								    TurnController.CheckForEndTurn();
							    }
						    }

						    return;
					    }
                        // Only items not for sale can go straight into storage. A shop item
                        // dropped there does nothing.
                        if (mouse_current.X > Global.STORAGE_CONTAINER_X && mouse_current.X < Global.STORAGE_CONTAINER_X + Graphics.storage_container.Width - 1 &&
                            mouse_current.Y > Global.STORAGE_CONTAINER_Y && mouse_current.Y < Global.STORAGE_CONTAINER_Y + Graphics.storage_container.Height - 1) // Storage Container Window
                        {
                            if (GUI.draw_storage_window)
                            {
                                drag_end = (int)Global.DRAG_TYPE.STORAGE;
                                Point tile = new Point();
                                tile.X = (mouse_current.X - Global.STORAGE_CONTAINER_X) / 37;
                                tile.Y = (mouse_current.Y - Global.STORAGE_CONTAINER_Y) / 37;

                                // PickupItemToStorage does the move. Only on success is the item
                                // removed from the ground and the window rebuilt.
                                if (Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).shop_item == false)
                                {
                                    if (InventoryController.PickupItemToStorage(Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot))))
                                    {
                                        Map.ground_items.RemoveAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot));
                                        GUI.UpdateGroundInv();
                                        World.player.MovesTaken++;
                                        TurnController.CheckForEndTurn();
                                    }
                                }
                            }

                            return;
                        }
					    else if (mouse_current.X > Global.EQUIPPED_ITEMS_X && mouse_current.X < Global.EQUIPPED_ITEMS_X + Graphics.equipped_items.Width - 1 &&
						     mouse_current.Y > Global.EQUIPPED_ITEMS_Y && mouse_current.Y < Global.EQUIPPED_ITEMS_Y + Graphics.equipped_items.Height - 1) // Equipped Inv Window
					    {
						    // Dragging a ground item onto the equipment grid equips it directly,
						    // after paying for it if it is for sale.
						    drag_end = (int)Global.DRAG_TYPE.EQUIP;

						    bool buy = false;
						    // Builds a copy of the ground item at position (-1, -1) to equip,
						    // taking base item, material, enchantments, rarity and stack size from
						    // the original.
						    Item tempItem = new Item(Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).BaseItem,
							    Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).Material,
							    Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).PlusEnc,
							    Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).PreEnc,
							    Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).PostEnc,
							    Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).Rarity,
							    Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).StackSize, -1, -1, false);

						    // A shop item costs Value × StackSize. For example, 30 × 2 = 60 gold.
						    // Gold is taken only if the player has enough.
						    if (Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).shop_item) // Buying Item
						    {
							    // The price is worked out from the ground entry, not from the
							    // copy.
							    int item_cost = Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).Value * Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).StackSize;

							    if (World.player.Gold >= item_cost)
							    {
								    buy = true;
								    World.player.Gold -= item_cost;
								    MessageWindow.AddMessage(InventoryController.item_list[tempItem.BaseItem].Name + " bought for " + item_cost.ToString() + " gold.", Global.RarityColors[tempItem.Rarity]);
							    }
							    else
							    {
								    buy = false;
								    MessageWindow.AddMessage("Cannot buy item, not enough gold.", Color.Red);
							    }
						    }

						    // Equipping goes ahead for a free item or a paid-for shop item. Race
						    // rules are checked before EquipGroundItem.
						    if (Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).shop_item == false || buy)
						    {
							    if (InventoryController.item_list[tempItem.BaseItem].Type == Global.TYPE_HELMET && RaceList.races[World.player.Race].Helmet == false ||
														    InventoryController.item_list[tempItem.BaseItem].Type == Global.TYPE_LEGGINGS && RaceList.races[World.player.Race].Leggings == false ||
														    InventoryController.item_list[tempItem.BaseItem].Type == Global.TYPE_FOOTGEAR && RaceList.races[World.player.Race].Footgear == false)
														    {
															    MessageWindow.AddMessage("Cannot equip due to race restriction.", Color.Red);
															    return;
														    }
											
							    // A free item is removed from the ground only when equipping
							    // succeeds. A shop item stays listed.
							    if (InventoryController.EquipGroundItem(tempItem))
							    {
								    // Equipping costs a move and updates stats, whichever way the
								    // item was obtained.
								    if (Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot)).shop_item == false)
								    {
									    Map.ground_items.RemoveAt(GUI.ground_inventory.ElementAt(GUI.drag_ground_slot));
									    GUI.UpdateGroundInv();
								    }
								    World.player.MovesTaken++;
								    TurnController.CheckForEndTurn();
								    World.player.CalcStats();
							    }

							    return;
						    }
					    }
				    }

                    /////////////
                    // From Spell Inv Window
                    /////////////
				    if (GUI.inventory_mode == Global.INV_MODE_SPELLS)
				    {
					    // A spell dropped on a bar becomes a spell button with no inventory cell,
					    // shown by -1 and -1. Dropped on the inventory grid, it swaps places in
					    // World.player.spells with the spell at the target slot, if there is one.
					    if (!GUI.draw_menu && GUI.drag_spell == true)
					    {
						    GUI.drag_spell = false;

						    // These hit tests include the bar's edge pixels, and the ones for the
						    // inventory window do as well.
						    if (mouse_current.X >= ActionBar.action_bar1_loc.X && mouse_current.X <= ActionBar.action_bar1_loc.X + Graphics.action_bar.Width &&
							    mouse_current.Y >= ActionBar.action_bar1_loc.Y && mouse_current.Y <= ActionBar.action_bar1_loc.Y + Graphics.action_bar.Height) // Action Bar 1
						    {
							    drag_end = (int)Global.DRAG_TYPE.ACTION_BAR1;

							    int tile_x = (mouse_current.X - (int)ActionBar.action_bar1_loc.X) / 37;

                                // Any earlier entry in the target bar slot is overwritten.
                                ActionBar.action_bar1[tile_x].type = (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL;
                                ActionBar.action_bar1[tile_x].index = World.player.spells[GUI.drag_spell_slot];
							    ActionBar.action_bar1[tile_x].inv_x = -1;
							    ActionBar.action_bar1[tile_x].inv_y = -1;
						    }
						    else if (mouse_current.X >= ActionBar.action_bar2_loc.X && mouse_current.X <= ActionBar.action_bar2_loc.X + Graphics.action_bar.Width &&
							    mouse_current.Y >= ActionBar.action_bar2_loc.Y && mouse_current.Y <= ActionBar.action_bar2_loc.Y + Graphics.action_bar.Height) // Action Bar 2
						    {
							    drag_end = (int)Global.DRAG_TYPE.ACTION_BAR2;

							    int tile_x = (mouse_current.X - (int)ActionBar.action_bar1_loc.X) / 37;

                                ActionBar.action_bar2[tile_x].type = (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL;
                                ActionBar.action_bar2[tile_x].index = World.player.spells[GUI.drag_spell_slot];
							    ActionBar.action_bar2[tile_x].inv_x = -1;
							    ActionBar.action_bar2[tile_x].inv_y = -1;
						    }
						    else if (mouse_current.X >= Global.INVENTORY_X && mouse_current.X <= Global.INVENTORY_X + Graphics.inventory.Width &&
							    mouse_current.Y >= Global.INVENTORY_Y && mouse_current.Y <= Global.INVENTORY_Y + Graphics.inventory.Height) // Items Inv Window
						    {
							    // Dropping back onto the spell grid reorders the list.
							    drag_end = (int)Global.DRAG_TYPE.SPELL;

							    int tile_x = (mouse_current.X - Global.INVENTORY_X) / 37;
							    int tile_y = (mouse_current.Y - Global.INVENTORY_Y) / 37;
							    int slot = (tile_y * Global.INVENTORY_WIDTH) + tile_x;

							    // A target slot past the end of the list leaves the order
							    // unchanged.
							    if (slot < World.player.spells.Count)
							    {
								    int temp_spell = World.player.spells[slot];
								    World.player.spells[slot] = World.player.spells[GUI.drag_spell_slot];
								    World.player.spells[GUI.drag_spell_slot] = temp_spell;
							    }
						    }
					    }
				    }
                    /////////////
                    // From Abilities Inv Window
                    /////////////
                    else if (GUI.inventory_mode == Global.INV_MODE_ABILITIES)
				    {
					    // Abilities follow the spell rules, except that passive abilities cannot
					    // be placed on a bar.
					    if (!GUI.draw_menu && GUI.drag_ability == true)
					    {
						    GUI.drag_ability = false;

						    if (mouse_current.X >= ActionBar.action_bar1_loc.X && mouse_current.X <= ActionBar.action_bar1_loc.X + Graphics.action_bar.Width &&
							    mouse_current.Y >= ActionBar.action_bar1_loc.Y && mouse_current.Y <= ActionBar.action_bar1_loc.Y + Graphics.action_bar.Height) // Action Bar 1
						    {
							    drag_end = (int)Global.DRAG_TYPE.ACTION_BAR1;

							    // A passive ability dropped on a bar does nothing.
							    if (AbilityController.ability_list[World.player.abilities[GUI.drag_ability_slot]].Passive == false)
							    {
								    int tile_x = (mouse_current.X - (int)ActionBar.action_bar1_loc.X) / 37;

                                    ActionBar.action_bar1[tile_x].type = (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY;
                                    ActionBar.action_bar1[tile_x].index = World.player.abilities[GUI.drag_ability_slot];
								    ActionBar.action_bar1[tile_x].inv_x = -1;
								    ActionBar.action_bar1[tile_x].inv_y = -1;
							    }
						    }
						    else if (mouse_current.X >= ActionBar.action_bar2_loc.X && mouse_current.X <= ActionBar.action_bar2_loc.X + Graphics.action_bar.Width &&
							    mouse_current.Y >= ActionBar.action_bar2_loc.Y && mouse_current.Y <= ActionBar.action_bar2_loc.Y + Graphics.action_bar.Height) // Action Bar 2
						    {
							    drag_end = (int)Global.DRAG_TYPE.ACTION_BAR2;

							    if (AbilityController.ability_list[World.player.abilities[GUI.drag_ability_slot]].Passive == false)
							    {
								    int tile_x = (mouse_current.X - (int)ActionBar.action_bar1_loc.X) / 37;

                                    ActionBar.action_bar2[tile_x].type = (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY;
                                    ActionBar.action_bar2[tile_x].index = World.player.abilities[GUI.drag_ability_slot];
								    ActionBar.action_bar2[tile_x].inv_x = -1;
								    ActionBar.action_bar2[tile_x].inv_y = -1;
							    }
						    }
						    else if (mouse_current.X >= Global.INVENTORY_X && mouse_current.X <= Global.INVENTORY_X + Graphics.inventory.Width &&
							    mouse_current.Y >= Global.INVENTORY_Y && mouse_current.Y <= Global.INVENTORY_Y + Graphics.inventory.Height) // Items Inv Window
						    {
							    // Dropping on the ability grid swaps two entries in
							    // World.player.abilities when the target slot exists.
							    drag_end = (int)Global.DRAG_TYPE.ABILITY;

							    int tile_x = (mouse_current.X - Global.INVENTORY_X) / 37;
							    int tile_y = (mouse_current.Y - Global.INVENTORY_Y) / 37;
							    int slot = (tile_y * Global.INVENTORY_WIDTH) + tile_x;

							    if (slot < World.player.abilities.Count)
							    {
								    int temp_ability = World.player.abilities[slot];
								    World.player.abilities[slot] = World.player.abilities[GUI.drag_ability_slot];
								    World.player.abilities[GUI.drag_ability_slot] = temp_ability;
							    }
						    }
					    }
				    }
				}
			}
		}

		/// <summary>
		/// On a new right-button press, any open menu closes. Over an action bar it selects a spell
		/// or ability or uses an item at once. In the game view, left of INVENTORY_X, it cancels an
		/// armed throw and any selected spell or ability, and buys or picks up a ground-window
		/// item. Over the inventory, storage or equipment grid it opens a context menu whose
		/// entries depend on the item's type.
		/// </summary>
		public static void CheckForRightMouseClick()
		{
			// Acts on the press, unlike most left-button handling, which waits for the release.
			if (mouse_current.RightButton == ButtonState.Pressed && mouse_previous.RightButton == ButtonState.Released)
			{
				// A new right click always closes the current menu. The grid blocks below may open
				// a new one.
				if (GUI.draw_menu)
					GUI.draw_menu = false;

				// Action Bar 1
				if (mouse_current.X > ActionBar.action_bar1_loc.X && mouse_current.X < ActionBar.action_bar1_loc.X + Graphics.action_bar.Width - 1 &&
					mouse_current.Y > ActionBar.action_bar1_loc.Y && mouse_current.Y < ActionBar.action_bar1_loc.Y + Graphics.action_bar.Height - 1)
				{
					if (!GUI.drag_action_bar1)
					{
						// The single-row bar gives the slot from x alone, 37 pixels per slot.
						int slot = (mouse_current.X - (int)ActionBar.action_bar1_loc.X) / 37;

						// Choosing a spell clears any current ability, marks the slot active and
						// updates the cursor.
						if (ActionBar.action_bar1[slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar1[slot].type > -1)
						{
							World.player.CurrentSpell = ActionBar.action_bar1[slot].index;
							World.player.CurrentAbility = -1;
							ActionBar.active_bar = 1;
							ActionBar.active_button = slot;
							UpdateMouseImage();

							return;
						}
						else if (ActionBar.action_bar1[slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar1[slot].type > -1)
						{
							// Abilities with Skill 38 are chosen without a weapon check. Skill 3
							// to 11 needs the weapon in equipment slot (0, 0) to have the same
							// Skill. Any other Skill value is chosen freely.
							if (AbilityController.ability_list[ActionBar.action_bar1[slot].index].Skill == 38)
							{
								World.player.CurrentAbility = ActionBar.action_bar1[slot].index;
								World.player.CurrentSpell = -1;
								ActionBar.active_bar = 1;
								ActionBar.active_button = slot;
								UpdateMouseImage();

								return;
							}
							else if (AbilityController.ability_list[ActionBar.action_bar1[slot].index].Skill >= 3 && AbilityController.ability_list[ActionBar.action_bar1[slot].index].Skill <= 11)
							{
								// The weapon's Skill comes from item_list for the equipped item's
								// BaseItem.
								if (InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Skill == AbilityController.ability_list[ActionBar.action_bar1[slot].index].Skill)
								{
									World.player.CurrentAbility = ActionBar.action_bar1[slot].index;
									World.player.CurrentSpell = -1;
									ActionBar.active_bar = 1;
									ActionBar.active_button = slot;
									UpdateMouseImage();

									return;
								}
								else
								{
									MessageWindow.AddMessage("Cannot use, wrong weapon type equipped.", Color.Red);
									return;
								}
							}
							else
							{
								// Abilities whose Skill is outside both special cases are always
								// chosen.
								World.player.CurrentAbility = ActionBar.action_bar1[slot].index;
								World.player.CurrentSpell = -1;
								ActionBar.active_bar = 1;
								ActionBar.active_button = slot;
								UpdateMouseImage();

								return;
							}
						}
						else if (ActionBar.action_bar1[slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar1[slot].type > -1)
						{
							// An item button is used at once, without being selected first.
							ActionBar.UseItem(1, slot);

							return;
						}
					}
				}

				// Action Bar 2
				else if (mouse_current.X > ActionBar.action_bar2_loc.X && mouse_current.X < ActionBar.action_bar2_loc.X + Graphics.action_bar.Width - 1 &&
					mouse_current.Y > ActionBar.action_bar2_loc.Y && mouse_current.Y < ActionBar.action_bar2_loc.Y + Graphics.action_bar.Height - 1)
				{
					if (!GUI.drag_action_bar2)
					{
						// Bar 2 uses the same selection rules, and active_bar is set to 2.
						int slot = (mouse_current.X - (int)ActionBar.action_bar2_loc.X) / 37;

						if (ActionBar.action_bar2[slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL && ActionBar.action_bar2[slot].type > -1)
						{
							World.player.CurrentSpell = ActionBar.action_bar2[slot].index;
							ActionBar.active_bar = 2;
							ActionBar.active_button = slot;
							UpdateMouseImage();

							return;
						}
						else if (ActionBar.action_bar2[slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY && ActionBar.action_bar2[slot].type > -1)
						{
							// The same Skill 38 case as bar 1.
							if (AbilityController.ability_list[ActionBar.action_bar2[slot].index].Skill == 38)
							{
								World.player.CurrentAbility = ActionBar.action_bar2[slot].index;
								World.player.CurrentSpell = -1;
								ActionBar.active_bar = 2;
								ActionBar.active_button = slot;
								UpdateMouseImage();

								return;
							}
                            else if (AbilityController.ability_list[ActionBar.action_bar2[slot].index].Skill >= 3 && AbilityController.ability_list[ActionBar.action_bar2[slot].index].Skill <= 11)
							{
                                // The same weapon-Skill match for bar 2.
                                if (InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Skill == AbilityController.ability_list[ActionBar.action_bar2[slot].index].Skill)
								{
									World.player.CurrentAbility = ActionBar.action_bar2[slot].index;
									World.player.CurrentSpell = -1;
									ActionBar.active_bar = 2;
									ActionBar.active_button = slot;
									UpdateMouseImage();

									return;
								}
								else
								{
									MessageWindow.AddMessage("Cannot use, wrong weapon type equipped.", Color.Red);
									return;
								}
							}
							else
							{
								World.player.CurrentAbility = ActionBar.action_bar2[slot].index;
								World.player.CurrentSpell = -1;
								ActionBar.active_bar = 2;
								ActionBar.active_button = slot;
								UpdateMouseImage();

								return;
							}
						}
						else if (ActionBar.action_bar2[slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && ActionBar.action_bar2[slot].type > -1)
						{
							// Uses the bar-2 item straight away.
							ActionBar.UseItem(2, slot);

							return;
						}
					}
				}

				// Everything left of INVENTORY_X counts as the game view here.
				if (mouse_current.X < Global.INVENTORY_X) // Clicked in Application Window
				{
					// A right click in the game view cancels an armed throw, leaving the potion in
					// its cell.
					if (World.player.ThrowPotion)
					{
						World.player.ThrowPotion = false;
						UpdateMouseImage();
					}

					// Any selected spell or ability is cleared, along with the highlighted bar
					// button.
					if (World.player.CurrentSpell > -1)
					{
						ActionBar.active_bar = -1;
						ActionBar.active_button = -1;
						World.player.CurrentSpell = -1;
						UpdateMouseImage();
					}
					// Checked separately from the spell, so both selections are cleared if both
					// were set.
					if (World.player.CurrentAbility > -1)
					{
						ActionBar.active_bar = -1;
						ActionBar.active_button = -1;
						World.player.CurrentAbility = -1;
						UpdateMouseImage();
					}

					// The ground window lies within this area. Its cells are numbered row by row
					// with GROUND_INV_WIDTH, the same as for left-button drags.
					if (GUI.draw_ground_inv && MouseCurrent.X >= Global.GROUND_INV_X && MouseCurrent.Y >= Global.GROUND_INV_Y && MouseCurrent.X < Global.GROUND_INV_X + Graphics.ground_inv.Width - 1 && MouseCurrent.Y < Global.GROUND_INV_Y + Graphics.ground_inv.Height - 1)
					{
						int tile_x = (MouseCurrent.X - Global.GROUND_INV_X) / 37;
						int tile_y = (MouseCurrent.Y - Global.GROUND_INV_Y) / 37;
						// A cell past the end of GUI.ground_inventory holds nothing.
						if (tile_x + (tile_y * Global.GROUND_INV_WIDTH) < GUI.ground_inventory.Count)
						{
							// Items for sale are bought and not removed here. Free items are
							// picked up and removed. Both cost a move on success.
							if (Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(tile_x + (tile_y * Global.GROUND_INV_WIDTH))).shop_item)
							{
								if (InventoryController.BuyItem(Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(tile_x + (tile_y * Global.GROUND_INV_WIDTH)))))
								{
									World.player.MovesTaken++;
									TurnController.CheckForEndTurn();
								}
							}
							else
							{
								if (InventoryController.PickupItem(Map.ground_items.ElementAt(GUI.ground_inventory.ElementAt(tile_x + (tile_y * Global.GROUND_INV_WIDTH)))))
								{
									Map.ground_items.RemoveAt(GUI.ground_inventory.ElementAt(tile_x + (tile_y * Global.GROUND_INV_WIDTH)));
									World.player.MovesTaken++;
									TurnController.CheckForEndTurn();
								}
							}
						}
						// Rebuilt whenever the ground window is clicked, so indices stay in step
						// with Map.ground_items.
						GUI.UpdateGroundInv();
					}
				}

				// Clicked in Items Inventory
				if (GUI.inventory_mode == Global.INV_MODE_ITEMS)
				{
					// Any item drag still marked in progress is cancelled before a menu can open.
					GUI.drag_inv_item = false; GUI.drag_spell = false;
					if (mouse_current.X > Global.INVENTORY_X && mouse_current.X < Global.INVENTORY_X + Graphics.inventory.Width - 1 &&
						mouse_current.Y > Global.INVENTORY_Y && mouse_current.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1)
					{
						// Marks the menu as belonging to the player's inventory, which the
						// left-click handler uses to pick its actions.
						GUI.menu_inv_or_storage = Global.MENU_INVENTORY;

						int tile_x = (mouse_current.X - Global.INVENTORY_X) / 37;
						int tile_y = (mouse_current.Y - Global.INVENTORY_Y) / 37;

						// Right-clicking an empty cell opens no menu.
						if (World.player.InventoryItem(tile_x, tile_y).BaseItem > 0)
						{
							// The menu opens to the left of the pointer, one item_menu width away,
							// level with it.
							GUI.menu_x = mouse_current.X - Graphics.item_menu.Width;
							GUI.menu_y = mouse_current.Y;

							// The entries depend on the item type from item_list: food, potions,
							// scrolls, usable items, plain items, and equipment types.
							if (InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.FOOD) // Food
							{
								// Each type clears the list before adding, so entries from the
								// previous menu do not stay behind.
								GUI.menu_actions.Clear();
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Eat);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
							}
							else if (InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.POTION) // Potions
							{
								// Potions get Quaff and Throw, and are the only type that can be
								// thrown.
								GUI.menu_actions.Clear();
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Quaff);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Throw);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
							}
							else if (InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.SCROLL) // Scrolls
							{
								// Scrolls get Scribe, which the left-click handler passes to
								// ScribeScroll.
								GUI.menu_actions.Clear();
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Scribe);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
							}
							else if (InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.USABLE)
							{
								// Usable items get a Use entry first.
								GUI.menu_actions.Clear();
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Use);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
							}
							else if (InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.COMPONENT || InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.OTHER || InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.QUEST)
							{
								// Components, other items and quest items can only be dropped,
								// destroyed, inspected or transferred.
								GUI.menu_actions.Clear();
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
							}
							else if (InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_AMMO || InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_ARMOR ||
									InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_BELT || InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_CLOAK ||
									InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_FOOTGEAR || InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_GLOVES ||
									InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_HELMET || InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_LEGGINGS ||
									InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_NECK || InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_RING ||
									InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_SHIELD || InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_WEAPON ||
									InventoryController.item_list[World.player.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_ARM) // Weapons & Armor
							{
								// All wearable types, including ammo, get Equip first. The race
								// check happens only when Equip is chosen.
								GUI.menu_actions.Clear();
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Equip);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
								GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
							}

							// The selected cell is stored for the left-click handler, which acts
							// on sel_inv_slot when an entry is chosen.
							GUI.draw_menu = true;
							GUI.sel_inv_slot.X = tile_x;
							GUI.sel_inv_slot.Y = tile_y;
						}
					}
				}

                // Clicked in Storage Container Inventory
                if (GUI.draw_storage_window)
                {
                    // Storage menus are offered only while the storage window is open.
                    GUI.drag_sto_item = false; GUI.drag_spell = false;
                    if (mouse_current.X > Global.STORAGE_CONTAINER_X && mouse_current.X < Global.STORAGE_CONTAINER_X + Graphics.storage_container.Width - 1 &&
                        mouse_current.Y > Global.STORAGE_CONTAINER_Y && mouse_current.Y < Global.STORAGE_CONTAINER_Y + Graphics.storage_container.Height - 1)
                    {
                        // Marks the menu as coming from storage, so the left-click handler uses
                        // the storage item actions.
                        GUI.menu_inv_or_storage = Global.MENU_STORAGE;

                        int tile_x = (mouse_current.X - Global.STORAGE_CONTAINER_X) / 37;
                        int tile_y = (mouse_current.Y - Global.STORAGE_CONTAINER_Y) / 37;

                        // An empty storage cell opens no menu.
                        if (StorageContainer.InventoryItem(tile_x, tile_y).BaseItem > 0)
                        {
                            GUI.menu_x = mouse_current.X - Graphics.item_menu.Width;
                            GUI.menu_y = mouse_current.Y;

                            if (InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.FOOD) // Food
                            {
                                GUI.menu_actions.Clear();
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Eat);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
                            }
                            else if (InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.POTION) // Potions
                            {
                                GUI.menu_actions.Clear();
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Quaff);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Throw);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
                            }
                            else if (InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.SCROLL) // Scrolls
                            {
                                GUI.menu_actions.Clear();
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Scribe);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
                            }
                            else if (InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.USABLE)
                            {
                                GUI.menu_actions.Clear();
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Use);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
                            }
                            else if (InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.COMPONENT || InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.OTHER || InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == (int)Global.ITEM_TYPE.QUEST)
                            {
                                GUI.menu_actions.Clear();
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
                            }
                            else if (InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_AMMO || InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_ARMOR ||
                                    InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_BELT || InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_CLOAK ||
                                    InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_FOOTGEAR || InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_GLOVES ||
                                    InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_HELMET || InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_LEGGINGS ||
                                    InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_NECK || InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_RING ||
                                    InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_SHIELD || InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_WEAPON ||
                                    InventoryController.item_list[StorageContainer.InventoryItem(tile_x, tile_y).BaseItem].Type == Global.TYPE_ARM) // Weapons & Armor
                            {
                                GUI.menu_actions.Clear();
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Equip);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Drop);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Destroy);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
                                GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
                            }

                            // sel_sto_slot tells the storage actions which container cell to use.
                            GUI.draw_menu = true;
                            GUI.sel_sto_slot.X = tile_x;
                            GUI.sel_sto_slot.Y = tile_y;
                        }
                    }
                }

                // Clicked in Equipment Inventory
				if (mouse_current.X > Global.EQUIPPED_ITEMS_X && mouse_current.X < Global.EQUIPPED_ITEMS_X + Graphics.equipped_items.Width - 1 &&
					mouse_current.Y > Global.EQUIPPED_ITEMS_Y && mouse_current.Y < Global.EQUIPPED_ITEMS_Y + Graphics.equipped_items.Height - 1)
				{
					// The equipment grid uses the same 37-pixel cells. The cell is stored in
					// sel_equip_slot, not in the inventory selection.
					int tile_x = (mouse_current.X - Global.EQUIPPED_ITEMS_X) / 37;
					int tile_y = (mouse_current.Y - Global.EQUIPPED_ITEMS_Y) / 37;

					// Only an occupied equipment slot opens a menu.
					if (World.player.EquippedItem(tile_x, tile_y).BaseItem > 0)
					{
						// Placed to the left of the pointer, like the other item menus.
						GUI.menu_x = mouse_current.X - Graphics.item_menu.Width;
						GUI.menu_y = mouse_current.Y;

						// Equipped items only get unequip (1), 8 and 9, handled with the inventory's.
						GUI.menu_inv_or_storage = Global.MENU_INVENTORY;
						GUI.menu_actions.Clear();
						GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Unequip);
						GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Inspect);
						GUI.menu_actions.Add((int)Global.MENU_ACTIONS.Transfer);
						GUI.draw_menu = true;
						GUI.sel_equip_slot.X = tile_x;
						GUI.sel_equip_slot.Y = tile_y;
					}
				}
			}
		}		

		/// <summary>
		/// Over the message box, whose top is at y 568 and left at x 0, a wheel turn moves the
		/// message offset by one per frame. The offset is kept between 0 and MAX_NUM_MESSAGES minus
		/// the number of messages shown. PageUp jumps to 0 and PageDown to the highest offset.
		/// Elsewhere in the game view, unless the game is paused, the wheel changes Map.zoom_level
		/// within 0 to 2. Only the sign of change matters, so a fast turn still moves one step per
		/// frame.
		/// </summary>
		public static void CheckForMouseWheel()
		{
			// The box's width and height come from the message_box texture. Strict comparisons
			// leave out its border.
			if (mouse_current.X > 0 && mouse_current.X < Graphics.message_box.Width - 1 && mouse_current.Y > 568 && mouse_current.Y < 568 + Graphics.message_box.Height - 1)
			{
				// A positive change, meaning the wheel value fell, raises the offset only while it
				// is below the highest value.
				if (change > 0 && MessageWindow.Offset() < Global.MAX_NUM_MESSAGES - MessageWindow.NumMessagesDisplayed())
				{
					MessageWindow.Offset(MessageWindow.Offset() + 1);
				}
				else if (change < 0 && MessageWindow.Offset() > 0)
				{
					// A negative change lowers the offset down to 0.
					MessageWindow.Offset(MessageWindow.Offset() - 1);
				}

				// The page keys are read from Keyboard.GetState while held, not as press edges,
				// and only while the pointer is over the message box.
				if (Keyboard.GetState().IsKeyDown(Keys.PageUp))
				{
					MessageWindow.Offset(0);
				}
				else if (Keyboard.GetState().IsKeyDown(Keys.PageDown))
				{
					MessageWindow.Offset(Global.MAX_NUM_MESSAGES - MessageWindow.NumMessagesDisplayed());
				}
			}
			else if (mouse_current.X > 0 && mouse_current.X < Global.GAME_SCREEN_WIDTH)
			{
				// Zoom is frozen while the game is paused.
				if (!Global.paused)
				{
					// Zooming goes up one level per frame with a positive change and stops at 2.
					if (change > 0)
					{
						Map.zoom_level++;
						if (Map.zoom_level > 2)
							Map.zoom_level = 2;
					}
					else if (change < 0)
					{
						// A negative change lowers the zoom down to 0.
						Map.zoom_level--;
						if (Map.zoom_level < 0)
							Map.zoom_level = 0;
					}
				}
			}
		}

		/// <summary>
		/// Must be called once per frame with that frame's GameTime. Device capture, the wheel
		/// delta and the timer always run. The handlers run only when Global.ready is true.
		/// Previous states are updated even when not ready, so no stale press edge fires once ready
		/// becomes true.
		/// </summary>
		public static void CheckInput(GameTime time)
		{
			// All three devices are read together at the start, so every handler below sees one
			// consistent frame.
			mouse_current = Mouse.GetState();
			keyboard_current = Keyboard.GetState();
			// The gamepad is read for player one only.
			gamepad_current = GamePad.GetState(PlayerIndex.One);

			// Worked out before any handler runs, so both the wheel handler and outside readers of
			// Change see this frame's delta.
			change = mouse_previous.ScrollWheelValue - mouse_current.ScrollWheelValue;
			// Elapsed time is truncated to whole milliseconds before it is added.
			int elapsed = (int)time.ElapsedGameTime.TotalMilliseconds;
			total_time += elapsed;
			// Without Global.ready no handler runs, but the snapshots below still rotate.
			if (Global.ready)
			{
                // An open crafting or enchanting window takes the movement keys and the wheel.
                // Hotkeys and mouse clicks still reach the handlers after this block.
                if (GUI.draw_crafting_window)
				{
					CraftingScreen.CheckInput();
				} 
				else if (GUI.draw_enchanting_window)
				{
					EnchantingScreen.CheckInput();
				}
				else
				{
					CheckForMovementKeypress();
					CheckForMouseWheel();
				}

				// Runs whichever window is open, so F11, Tab and the number keys still work over
				// the crafting screens.
				CheckForNonMovementKeypress();
				// Must run before CheckForDrag. On a release frame the drag flags are still set
				// here, which keeps a drop from counting as a tile click. CheckForDrag then clears
				// the flags.
				CheckForLeftMouseClick(time);
				// Also clears move_player every frame, so a walk command never carries over to a
				// later frame.
				CheckForDrag();
				// Right clicks come last, so a menu they open is first seen by the left-click
				// handler on a later frame.
				CheckForRightMouseClick();
			}

			// Updated only after every handler, so all of them compared the same previous state
			// this frame.
			mouse_previous = mouse_current;
			keyboard_previous = keyboard_current;
			gamepad_previous = gamepad_current;
		}

		#endregion
	}
}
