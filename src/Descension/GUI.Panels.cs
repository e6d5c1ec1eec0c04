/*
 * Draws the parts of the GUI that show player state: a debug strip, four slot grids (inventory,
 * spellbook, abilities, equipped items) and two tooltip panels for an inventory item or a spell.
 * Every method draws through the SpriteBatch it is given, so callers must have called Begin on it
 * first. The data comes from World.player together with the item, spell, ability, race and
 * creature tables, and is indexed by the ids the player stores. The inventory, spellbook and
 * ability grids share one origin and one 37-pixel cell pitch, so they overlap on screen. The two
 * tooltips are placed directly to the left of that area. DrawDebugInfo is the only method that
 * changes state: it updates the frame-rate fields of GUI, which persist between calls.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Descension
{
	public static partial class GUI
	{	
		/// <summary>
		/// Counts frames to get frames per second. Each call adds the frame's elapsed seconds and
		/// one frame. Once a full second has built up, fps takes the count. For example, at 16.7 ms
		/// per frame the 60th call brings frame_time to about 1.002, so fps becomes 60 and 0.002 s
		/// is carried into the next second.
		/// </summary>
		public static void DrawDebugInfo(SpriteBatch sb, GameTime gt)
		{
			// Dividing milliseconds by 1000 gives seconds, so the threshold below is one second.
			frame_time += (float)gt.ElapsedGameTime.TotalMilliseconds / 1000;
			num_frames++;
			
			if(frame_time >= 1)
			{
				fps = num_frames;
				num_frames = 0;
				// Subtracting one keeps the leftover fraction, so later windows do not drift.
				// After one frame longer than two seconds, frame_time is still at least 1 on the
				// next call, and fps is set to 1.
				frame_time--;
			}			
			
			Color header_color = Color.White;
			// Only the alpha of the white tint is lowered, to 200 out of 255. The colour channels
			// stay at full strength.
			header_color.A = 200;
			sb.Draw(Graphics.debug_bar, new Vector2(206, 0), header_color);
		
			sb.DrawString(Graphics.fontSmallBold, string.Format("Fps: {0}", fps), new Vector2(210, 5), Color.White);
			// The text rows use fixed x positions. A value wide enough to reach the next column's
			// x will overlap that column's text.
			sb.DrawString(Graphics.fontSmallBold, string.Format("Player Loc: {0},{1}", World.player.LocationX, World.player.LocationY), new Vector2(290, 5), Color.White);
			sb.DrawString(Graphics.fontSmallBold, string.Format("Mouse Tile: {0},{1}", GameInput.MouseTileX, GameInput.MouseTileY), new Vector2(460, 5), Color.White);

			// Map.Tile is indexed only when Map.OnMap accepts the mouse tile. When the cursor is
			// off the map, the Diggable field is simply left out.
			if(Map.OnMap(GameInput.MouseTileX, GameInput.MouseTileY))
				sb.DrawString(Graphics.fontSmallBold, string.Format("Diggable: {0}", Map.TileInfo(Map.Tile[GameInput.MouseTileX, GameInput.MouseTileY]).Diggable), new Vector2(620, 5), Color.White);
			
			sb.DrawString(Graphics.fontSmallBold, string.Format("Cursor: {0}", mouse_cursor_image), new Vector2(800, 5), Color.White);
			
			sb.DrawString(Graphics.fontSmallBold, string.Format("Target: {0}", World.player.CurrentTarget), new Vector2(210, 20), Color.White);
			sb.DrawString(Graphics.fontSmallBold, string.Format("Spell: {0}", World.player.CurrentSpell), new Vector2(310, 20), Color.White);
			sb.DrawString(Graphics.fontSmallBold, string.Format("Ability: {0}", World.player.CurrentAbility), new Vector2(410, 20), Color.White);
			
			sb.DrawString(Graphics.fontSmallBold, "Zoom level: " + Map.zoom_level, new Vector2(210, 35), Color.White);
			
			// When enabled, the world image is drawn at (256, 0) after all the text, and the
			// vegetation layer is drawn over it.
			if(draw_world_map)
			{
				sb.Draw(Graphics.world_image, new Vector2(256, 0), Color.White);
				sb.Draw(Graphics.vegetation_image, new Vector2(256, 0), Color.White);
			}
		}
		
		/// <summary>
		/// Draws every inventory cell in row-major order. A cell's top-left corner is the origin
		/// plus 37 pixels per column or row, plus 3. For example, column 2 starts at INVENTORY_X +
		/// 77. This leaves a 32-pixel icon with a 5-pixel gap before the next cell.
		/// </summary>
		public static void DrawPlayerInventory(SpriteBatch sb)
		{
			int x = Global.INVENTORY_X;
			int y = Global.INVENTORY_Y;
			
			for (int j=0; j<Global.INVENTORY_HEIGHT; j++)
			{
				for (int i=0; i<Global.INVENTORY_WIDTH; i++)
				{
					Vector2 position;
					position.X = x + 37 * i + 3;
					position.Y = y + 37 * j + 3;
					
					Color matcolor;
					// The material tint is looked up for every cell, including empty ones with
					// BaseItem 0. Weapons take their colour from weapon_materials and every other
					// type from armor_materials.
					if(InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].Type == Global.TYPE_WEAPON)
						matcolor = InventoryController.weapon_materials[World.player.InventoryItem(i,j).Material].MatColor;
					else
						matcolor = InventoryController.armor_materials[World.player.InventoryItem(i,j).Material].MatColor;

					// A cell is flagged when it holds a helmet, leggings or footgear and the
					// player's race has the matching flag turned off. Any other item type always
					// counts as usable.
					bool can_use = !(InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].Type == Global.TYPE_HELMET && !RaceList.races[World.player.Race].Helmet) && !(InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].Type == Global.TYPE_LEGGINGS && !RaceList.races[World.player.Race].Leggings) && !(InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].Type == Global.TYPE_FOOTGEAR && !RaceList.races[World.player.Race].Footgear);
					if(!can_use)
					{
						// The not-allowed mark is drawn before the border and icon, so the item is
						// drawn over it.
						sb.Draw(Graphics.item_not_allowed, position, new Rectangle(0, 0, 32, 32), Color.White);
					}					
					
					// A BaseItem above zero marks an occupied slot. Only occupied slots get a
					// rarity-coloured border and a material-tinted icon.
					if(World.player.InventoryItem(i,j).BaseItem > 0)
					{
						sb.Draw(Graphics.inventory_border, position, new Rectangle(0, 0, 32, 32), Global.RarityColors[World.player.InventoryItem(i,j).Rarity]);
						sb.Draw(Graphics.items_large, position, InventoryController.item_list[World.player.InventoryItem(i,j).BaseItem].ImageLarge, matcolor);
					}
					
					if(World.player.InventoryItem(i,j).StackSize > 1)
					{
						// A black copy one pixel down and to the right, drawn first, gives the
						// silver stack count a drop shadow.
						sb.DrawString(Graphics.fontSmallBold, string.Format("{0}", World.player.InventoryItem(i,j).StackSize), new Vector2(position.X + 1, position.Y + 1), Color.Black);
						sb.DrawString(Graphics.fontSmallBold, string.Format("{0}", World.player.InventoryItem(i,j).StackSize), position, Color.Silver);
					}
				}
			}
		}

		/// <summary>
		/// Lays the player's spells out over the same grid. The cell at column i, row j shows the
		/// spell at index j * INVENTORY_WIDTH + i. For example, with a width of 5, cell (1, 2)
		/// shows spell 11.
		/// </summary>
		public static void DrawPlayerSpellbook(SpriteBatch sb)
		{
			int x = Global.INVENTORY_X;
			int y = Global.INVENTORY_Y;
			
			int temp_num = 0;
			
			for (int j=0; j<Global.INVENTORY_HEIGHT; j++)
			{
				for (int i=0; i<Global.INVENTORY_WIDTH; i++)
				{
					Vector2 position;
					position.X = x + 37 * i + 3;
					position.Y = y + 37 * j + 3;
					
					temp_num = j * Global.INVENTORY_WIDTH + i;
					
					// Cells past the end of the spell list stay blank. Spells beyond the grid's
					// capacity are never reached by the loops.
					if(World.player.spells.Count > temp_num) 
					{
						sb.Draw(Graphics.spells, position, SpellController.spell_list[World.player.spells[temp_num]].ImageLarge, Color.White);
					}
				}
			}
		}

		/// <summary>
		/// Uses the same grid and row-major numbering as the spellbook, with the player's abilities
		/// list and the ability icon sheet.
		/// </summary>
		public static void DrawPlayerAbilities(SpriteBatch sb)
		{
			int x = Global.INVENTORY_X;
			int y = Global.INVENTORY_Y;
			
			int temp_num = 0;
			
			for (int j=0; j<Global.INVENTORY_HEIGHT; j++)
			{
				for (int i=0; i<Global.INVENTORY_WIDTH; i++)
				{
					Vector2 position;
					position.X = x + 37 * i + 3;
					position.Y = y + 37 * j + 3;
					
					temp_num = j * Global.INVENTORY_WIDTH + i;
					
					if(World.player.abilities.Count > temp_num) 
					{
						sb.Draw(Graphics.abilities, position, AbilityController.ability_list[World.player.abilities[temp_num]].ImageLarge, Color.White);
					}
				}
			}
		}




		/// <summary>
		/// Draws the equipped-item grid at its own origin, with the same 37-pixel pitch.
		/// </summary>
		public static void DrawPlayerEquippedItems(SpriteBatch sb)
		{
			int x = Global.EQUIPPED_ITEMS_X;
			int y = Global.EQUIPPED_ITEMS_Y;
			
			for (int j=0; j<Global.EQUIPPED_ITEMS_HEIGHT; j++)
			{
				for (int i=0; i<Global.EQUIPPED_ITEMS_WIDTH; i++)
				{
					// Here the restriction depends on the slot, not on the item. Row 0, columns 4,
					// 5 and 6 are checked against the race's Helmet, Leggings and Footgear flags,
					// in that order. The mark is drawn even when the slot is empty.
					bool can_use = !(i == 4 && j == 0 && !RaceList.races[World.player.Race].Helmet) && !(i == 5 && j == 0 && !RaceList.races[World.player.Race].Leggings) && !(i == 6 && j == 0 && !RaceList.races[World.player.Race].Footgear);
					if(!can_use)
					{
						sb.Draw(Graphics.item_not_allowed, new Vector2(x + 37 * i + 3, y + 37 * j + 3), new Rectangle(0, 0, 32, 32), Color.White);
					}					
				
					if(World.player.EquippedItem(i,j).BaseItem > 0) 
					{
						// Unlike the inventory, the material tint is looked up only for occupied
						// slots.
						Color matcolor;
						if(InventoryController.item_list[World.player.EquippedItem(i,j).BaseItem].Type == Global.TYPE_WEAPON)
							matcolor = InventoryController.weapon_materials[World.player.EquippedItem(i,j).Material].MatColor;
						else
							matcolor = InventoryController.armor_materials[World.player.EquippedItem(i,j).Material].MatColor;

						sb.Draw(Graphics.inventory_border, new Vector2(x + 37 * i + 3, y + 37 * j + 3), new Rectangle(0, 0, 32, 32), Global.RarityColors[World.player.EquippedItem(i,j).Rarity]);
						sb.Draw(Graphics.items_large, new Vector2(x + 37 * i + 3, y + 37 * j + 3), InventoryController.item_list[World.player.EquippedItem(i,j).BaseItem].ImageLarge, matcolor);
						
						if(World.player.EquippedItem(i,j).StackSize > 1)
						{
							// The shadow copy sits at +4 against the +3 of the main text, a
							// one-pixel offset.
							sb.DrawString(Graphics.fontSmallBold, World.player.EquippedItem(i,j).StackSize.ToString(), new Vector2(x + 37 * i + 4, y + 37 * j + 4), Color.Black);
							sb.DrawString(Graphics.fontSmallBold, World.player.EquippedItem(i,j).StackSize.ToString(), new Vector2(x + 37 * i + 3, y + 37 * j + 3), Color.Silver);
						}
					}	
				}
			}
		}
		
		/// <summary>
		/// Shows a panel for the inventory item at grid column w and row h. The panel's right edge
		/// touches INVENTORY_X and its top lines up with the inventory. Text starts 5 pixels inside
		/// the panel, and each line is 13 pixels below the last.
		/// </summary>
		public static void DrawInventoryItem(SpriteBatch sb, int w, int h)
		{
			int x = (Global.INVENTORY_X - Graphics.item_tooltip.Width);
			int y = Global.INVENTORY_Y;
			int offset_y = 13;
			
			int sb_x = x + 5;
			int sb_y = y + 5;
			
			int base_item = World.player.InventoryItem(w,h).BaseItem;
			
			sb.Draw(Graphics.item_tooltip, new Vector2(x, y), new Rectangle(0, 0, Graphics.item_tooltip.Width, Graphics.item_tooltip.Height), Color.White);

			sb.DrawString(Graphics.fontSmall, "Inventory Item", new Vector2(sb_x, sb_y), Color.White);

			sb_y += offset_y;
			
			// CalcValue runs on the item before DrawItemStats, so whatever it computes is current
			// when the stats are drawn. Because this happens in a draw call, it runs on every
			// frame the panel is visible.
			World.player.InventoryItem(w,h).CalcValue();
			// The stat block starts 5 pixels below the header line. It is given the item's base id
			// and type, along with the item itself.
			DrawItemStats(sb, sb_x, sb_y + 5, offset_y, base_item, InventoryController.item_list[base_item].Type, World.player.InventoryItem(w,h));
		}
			
		/// <summary>
		/// Shows details for World.player.spells[index] in the same panel position as the item
		/// panel. Each row draws a bold label at sb_x and its value 75 pixels to the right, then
		/// moves down 13 pixels.
		/// </summary>
		public static void DrawSpellInfo(SpriteBatch sb, int index)
		{
			int x = (Global.INVENTORY_X - Graphics.item_tooltip.Width);
			int y = Global.INVENTORY_Y;
			int offset_y = 13;
			
			int sb_x = x + 5;
			int sb_y = y + 5;
			
			sb.Draw(Graphics.item_tooltip, new Vector2(x, y), new Rectangle(0, 0, Graphics.item_tooltip.Width, Graphics.item_tooltip.Height), Color.White);

			
			sb.DrawString(Graphics.fontSmallBold, "Name", new Vector2(sb_x, sb_y), Color.White);
			sb.DrawString(Graphics.fontSmall, SpellController.spell_list[World.player.spells[index]].Name, new Vector2(sb_x + 75, sb_y), Color.White);
			
			sb_y += offset_y;

			sb.DrawString(Graphics.fontSmallBold, "School", new Vector2(sb_x, sb_y), Color.White);
			// The stored school number is cast to the Global.SCHOOL enum, so the panel shows the
			// enum member's name.
			sb.DrawString(Graphics.fontSmall, ((Global.SCHOOL)SpellController.spell_list[World.player.spells[index]].School).ToString(), new Vector2(sb_x + 75, sb_y), Color.White);

			sb_y += offset_y;
			
			sb.DrawString(Graphics.fontSmallBold, "Level", new Vector2(sb_x, sb_y), Color.White);
			sb.DrawString(Graphics.fontSmall, SpellController.spell_list[World.player.spells[index]].SkillLevel.ToString(), new Vector2(sb_x + 75, sb_y), Color.White);
			
			sb_y += offset_y;
			
			sb.DrawString(Graphics.fontSmallBold, "Energy", new Vector2(sb_x, sb_y), Color.White);
			sb.DrawString(Graphics.fontSmall, SpellController.spell_list[World.player.spells[index]].Energy.ToString(), new Vector2(sb_x + 75, sb_y), Color.White);

			sb_y += offset_y;
			
			sb.DrawString(Graphics.fontSmallBold, "Target", new Vector2(sb_x, sb_y), Color.White);
			sb.DrawString(Graphics.fontSmall, Global.SpellTargetNames[SpellController.spell_list[World.player.spells[index]].Target], new Vector2(sb_x + 75, sb_y), Color.White);	
			
			sb_y += offset_y;			

			sb.DrawString(Graphics.fontSmallBold, "Range", new Vector2(sb_x, sb_y), Color.White);
			sb.DrawString(Graphics.fontSmall, SpellController.spell_list[World.player.spells[index]].Range.ToString(), new Vector2(sb_x + 75, sb_y), Color.White);
			

			// Moving down twice leaves one empty row between Range and the Effects heading.
			sb_y += offset_y;			
			
			sb_y += offset_y;

			sb.DrawString(Graphics.fontSmallBold, "Effects", new Vector2(sb_x, sb_y), Color.White);
			
			sb_y += offset_y;
			
			string text;
			// Looks at each of the five effect slots. The checks are separate ifs, but each effect
			// holds only one Effect value, so a slot matches at most one branch and adds at most
			// one line. A slot that matches no branch adds no line.
			for (int i=0; i<5; i++)
			{
				// For heals, Args[1] and Args[2] give the minimum and maximum amounts shown before
				// the intelligence bonus.
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_HEAL)
				{					
					// The intelligence bonus uses integer division. With INT 25 it shows +2 for
					// /10, +1 for /20 and +5 for /5.
					text = "Heals " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1].ToString() + "-" + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[2].ToString() + " +" + (World.player.StatCur[(int)Global.STATS.INT] / 10) + "  damage.";
					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_T_HEAL)
				{					
					// The over-time heal uses the same range. Its bonus is INT / 20, and Args[3]
					// gives the number of turns.
					text = "Heals " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1].ToString() + "-" + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[2].ToString() + " +" + (World.player.StatCur[(int)Global.STATS.INT] / 20) + "  damage for " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[3].ToString() + " turns.";
					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_BOLT)
				{				
					// For bolts, Args[0] indexes DamageTypeNames to name the damage type, and
					// Args[1]–Args[2] give the damage range.
					text = "Causes " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1].ToString() + "-" + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[2].ToString() + " +" + (World.player.StatCur[(int)Global.STATS.INT] / 10) + " " + Global.DamageTypeNames[SpellController.spell_list[World.player.spells[index]].Effects[i].Args[0]] + " damage.";					
					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_T_BOLT)
				{				
					// The over-time bolt uses the same layout as the bolt, with an INT / 20 bonus
					// and Args[3] turns.
					text = "Causes " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1].ToString() + "-" + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[2].ToString() + " +" + (World.player.StatCur[(int)Global.STATS.INT] / 20) + "  " + Global.DamageTypeNames[SpellController.spell_list[World.player.spells[index]].Effects[i].Args[0]] + " damage for " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[3].ToString() + " turns.";					
					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_BUFF)
				{				
					// For buffs, Args[3] picks the stat name, Args[1] is the amount raised, and
					// Args[2] is the base duration. INT / 5 is added to the duration, so with INT
					// 25 a base of 10 shows as "10 +5 turns".
					text = "Raises " + Global.StatNamesLong[SpellController.spell_list[World.player.spells[index]].Effects[i].Args[3]] + " by " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1].ToString() + " for " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[2].ToString() + " +" + (World.player.StatCur[(int)Global.STATS.INT] / 5) + "  turns.";		
					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_T_DEBUFF)
				{				
					// The debuff reads its arguments in the same layout as the buff.
					text = "Lowers " + Global.StatNamesLong[SpellController.spell_list[World.player.spells[index]].Effects[i].Args[3]] + " by " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1].ToString() + " for " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[2].ToString() + " +" + (World.player.StatCur[(int)Global.STATS.INT] / 5) + "  turns.";						

					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_STUN)
				{					
					// Stun reads its duration range from Args[0] and Args[1], unlike the damage
					// effects, and adds an INT / 20 bonus.
					text = "Stuns the target for  " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[0] + "-" + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1]  + " +" + (World.player.StatCur[(int)Global.STATS.INT] / 20) + "  turns.";

					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_ROOT)
				{					
					// Root uses the same argument layout and bonus as stun.
					text = "Roots the target for  " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[0] + "-" + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1]  + " +" + (World.player.StatCur[(int)Global.STATS.INT] / 20) + "  turns.";

					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_KNOCK)
				{					
					// Knockback shows its Args[0]–Args[1] distance with no intelligence bonus.
					text = "Knocks the target back  " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[0] + "-" + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1]  + " squares.";

					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_BLINK)
				{					
					// Blink takes its distance from the spell's Range, not from the effect's
					// arguments.
					text = "Teleports the target up to " + SpellController.spell_list[World.player.spells[index]].Range  + " squares.";
					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_SUMMON)
				{
					// Args[0] indexes monster_info to get the creature's name, and Args[1]–Args[2]
					// give the duration.
					text = "Summons a " + CreatureController.monster_info[SpellController.spell_list[World.player.spells[index]].Effects[i].Args[0]].Name + " for " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1] + "-" + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[2] + " turns.";

					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				// A throwaway Item is built from Args[0], Args[3], Args[2] and Args[4], only so
				// that its name can be read. Args[1] is the number created. A count above one adds
				// a trailing "s". A count of zero or less leaves the text empty, yet an empty line
				// is still drawn and sb_y still moves down.
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_CREATE)
				{
					text = "";
					if(SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1] > 1)
					{
						text = "Summons " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1] + " " + new Item(SpellController.spell_list[World.player.spells[index]].Effects[i].Args[0], SpellController.spell_list[World.player.spells[index]].Effects[i].Args[3], 0, SpellController.spell_list[World.player.spells[index]].Effects[i].Args[2], SpellController.spell_list[World.player.spells[index]].Effects[i].Args[4], 0, 0, -1, -1, false).GetItemName(false) + "s.";

					}
					else if (SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1] == 1)
					{
						text = "Summons a" + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1] + " " + new Item(SpellController.spell_list[World.player.spells[index]].Effects[i].Args[0], SpellController.spell_list[World.player.spells[index]].Effects[i].Args[3], 0, SpellController.spell_list[World.player.spells[index]].Effects[i].Args[2], SpellController.spell_list[World.player.spells[index]].Effects[i].Args[4], 0, 0, -1, -1, false).GetItemName(false) + ".";
					}
					
					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
				if(SpellController.spell_list[World.player.spells[index]].Effects[i].Effect == (int)Global.SpellEffects.SPELL_FLY)
				{					
					// Flight shows its Args[0]–Args[1] duration with the same INT / 5 bonus as
					// buffs.
					text = "Allows the player to fly for " + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[0] + "-" + SpellController.spell_list[World.player.spells[index]].Effects[i].Args[1] + " +" + (World.player.StatCur[(int)Global.STATS.INT] / 5) + "  turns.";

					sb.DrawString(Graphics.fontSmall, text, new Vector2(sb_x, sb_y), Color.White);
					sb_y += offset_y;
				}
			}			
		}		
	}
}
