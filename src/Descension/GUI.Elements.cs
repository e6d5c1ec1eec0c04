/*
 * Draws the side panel to the right of the game screen: a background strip, a location title with
 * a minimap (or a storage container view in their place), the equipped items box, a tabbed
 * inventory, spellbook or abilities panel, four stat and skill tabs, the message window, the
 * action bar and optionally the ground inventory. Which tab looks selected comes from the shared
 * static fields inventory_mode and draw_mode, and hover highlights come from the mouse position in
 * GameInput. While draw_menu is set, no hover highlights are drawn. The SpriteBatch passed in must
 * already be begun, because XNA rejects Draw calls outside Begin and End.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Descension
{
    public static partial class GUI
    {
        /// <summary>
        /// This function draws all of the GUI elements
        /// </summary>
        public static void DrawGUIElements(SpriteBatch sb, bool fs)
        {
            // The 260 by 768 background strip starts exactly at GAME_SCREEN_WIDTH. It is the first
            // thing sent to the batch, so every later element is laid over it when the batch keeps
            // submission order.
            sb.Draw(Graphics.background, new Vector2(Global.GAME_SCREEN_WIDTH, 0), new Rectangle(0, 0, 260, 768), Color.White);

            // The title and minimap share their space with the storage container. When
            // draw_storage_window is set, DrawStorageWindow near the end writes its own title at
            // the same (GAME_SCREEN_WIDTH + 4, 5) position instead.
            if (!draw_storage_window)
            {
                // The region name or map name is used as a composite format string with
                // GameInput.Distance as argument {0}. A name without a placeholder shows
                // unchanged. A name with a malformed brace or an index above {0} makes
                // String.Format throw a FormatException.
                if (Map.overworld)
                    sb.DrawString(Graphics.fontTiny, String.Format(World.region_names[Map.current_region_x, Map.current_region_y], GameInput.Distance), new Vector2(Global.GAME_SCREEN_WIDTH + 4, 5), Color.White);
                else
                    sb.DrawString(Graphics.fontTiny, String.Format(Map.Name, GameInput.Distance), new Vector2(Global.GAME_SCREEN_WIDTH + 4, 5), Color.White);

                // The minimap's top left corner is at (GAME_SCREEN_WIDTH + 2, 22), and 256 by 256
                // pixels are copied from the texture. The transition markers drawn near the end
                // are placed relative to this area.
                sb.Draw(Graphics.mini_map, new Vector2(Global.GAME_SCREEN_WIDTH + 2, 22), new Rectangle(0, 0, 256, 256), Color.White);
            }

            //Draw the equipped items box
            sb.Draw(Graphics.equipped_items, new Vector2(Global.EQUIPPED_ITEMS_X, Global.EQUIPPED_ITEMS_Y), new Rectangle(0, 0, 260, 75), Color.White);

            //Draw the Inventory
            if (inventory_mode == Global.INV_MODE_ITEMS)
            {
                // Each of the three modes draws its own 260 by 186 background at the same
                // INVENTORY_X, INVENTORY_Y spot, then all three tab buttons. If inventory_mode
                // matches none of the three constants, no panel and no tabs are drawn.
                sb.Draw(Graphics.inventory, new Vector2(Global.INVENTORY_X, Global.INVENTORY_Y), new Rectangle(0, 0, 260, 186), Color.White);
                // The active tab is drawn with the selected texture. Its label uses the bold font
                // with an x offset of 8, while the same label in the other modes uses the regular
                // font with an offset of 12 or 13.
                sb.Draw(Graphics.inv_button_selected, new Vector2(Global.INVENTORY_BUTTON_X, Global.INVENTORY_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                sb.DrawString(Graphics.fontTinyBold, "Inventory", new Vector2(Global.INVENTORY_BUTTON_X + 8, Global.INVENTORY_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.inv_button_not_selected, new Vector2(Global.SPELLBOOK_BUTTON_X, Global.SPELLBOOK_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Spellbook", new Vector2(Global.SPELLBOOK_BUTTON_X + 13, Global.SPELLBOOK_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.inv_button_not_selected, new Vector2(Global.ABILITIES_BUTTON_X, Global.ABILITIES_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Abilities", new Vector2(Global.ABILITIES_BUTTON_X + 12, Global.ABILITIES_BUTTON_Y + 1), Color.Black);
            }
            else if (inventory_mode == Global.INV_MODE_SPELLS)
            {
                // Same layout as the items branch, but the spellbook background is used and the
                // Spellbook tab is the one marked selected.
                sb.Draw(Graphics.spellbook, new Vector2(Global.INVENTORY_X, Global.INVENTORY_Y), new Rectangle(0, 0, 260, 186), Color.White);
                sb.Draw(Graphics.inv_button_not_selected, new Vector2(Global.INVENTORY_BUTTON_X, Global.INVENTORY_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Inventory", new Vector2(Global.INVENTORY_BUTTON_X + 12, Global.INVENTORY_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.inv_button_selected, new Vector2(Global.SPELLBOOK_BUTTON_X, Global.SPELLBOOK_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                sb.DrawString(Graphics.fontTinyBold, "Spellbook", new Vector2(Global.SPELLBOOK_BUTTON_X + 8, Global.SPELLBOOK_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.inv_button_not_selected, new Vector2(Global.ABILITIES_BUTTON_X, Global.ABILITIES_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Abilities", new Vector2(Global.ABILITIES_BUTTON_X + 12, Global.ABILITIES_BUTTON_Y + 1), Color.Black);
            }
            else if (inventory_mode == Global.INV_MODE_ABILITIES)
            {
                // Same layout again, with the abilities background and the Abilities tab marked
                // selected.
                sb.Draw(Graphics.abilities_background, new Vector2(Global.INVENTORY_X, Global.INVENTORY_Y), new Rectangle(0, 0, 260, 186), Color.White);
                sb.Draw(Graphics.inv_button_not_selected, new Vector2(Global.INVENTORY_BUTTON_X, Global.INVENTORY_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Inventory", new Vector2(Global.INVENTORY_BUTTON_X + 12, Global.INVENTORY_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.inv_button_not_selected, new Vector2(Global.SPELLBOOK_BUTTON_X, Global.SPELLBOOK_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Spellbook", new Vector2(Global.SPELLBOOK_BUTTON_X + 13, Global.SPELLBOOK_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.inv_button_selected, new Vector2(Global.ABILITIES_BUTTON_X, Global.ABILITIES_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                sb.DrawString(Graphics.fontTinyBold, "Abilities", new Vector2(Global.ABILITIES_BUTTON_X + 8, Global.ABILITIES_BUTTON_Y + 1), Color.Black);
            }

            //choose what button is highlighted
            if (!draw_menu)
            {
                // The hit test uses the Width and Height of the inv_button_selected texture, not
                // the 78 by 14 source rectangle used for drawing, and both edges are inclusive.
                // For a button at X = 100 with a texture 78 wide, cursor X values from 100 to 178
                // count as over it. The else-if chain draws at most one highlight, so overlapping
                // rectangles favour the Inventory button, then Spellbook.
                if (GameInput.MouseCurrent.X >= Global.INVENTORY_BUTTON_X && GameInput.MouseCurrent.X <= Global.INVENTORY_BUTTON_X + Graphics.inv_button_selected.Width && GameInput.MouseCurrent.Y >= Global.INVENTORY_BUTTON_Y && GameInput.MouseCurrent.Y <= Global.INVENTORY_BUTTON_Y + Graphics.inv_button_selected.Height)
                {
                    // The hover texture is drawn on top of whatever tab was just drawn in that
                    // slot, selected or not. This works because it comes after the tab in the
                    // batch.
                    sb.Draw(Graphics.inv_button_hover, new Vector2(Global.INVENTORY_BUTTON_X, Global.INVENTORY_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                }
                else if (GameInput.MouseCurrent.X >= Global.SPELLBOOK_BUTTON_X && GameInput.MouseCurrent.X <= Global.SPELLBOOK_BUTTON_X + Graphics.inv_button_selected.Width && GameInput.MouseCurrent.Y >= Global.SPELLBOOK_BUTTON_Y && GameInput.MouseCurrent.Y <= Global.SPELLBOOK_BUTTON_Y + Graphics.inv_button_selected.Height)
                {
                    sb.Draw(Graphics.inv_button_hover, new Vector2(Global.SPELLBOOK_BUTTON_X, Global.SPELLBOOK_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                }
                else if (GameInput.MouseCurrent.X >= Global.ABILITIES_BUTTON_X && GameInput.MouseCurrent.X <= Global.ABILITIES_BUTTON_X + Graphics.inv_button_selected.Width && GameInput.MouseCurrent.Y >= Global.ABILITIES_BUTTON_Y && GameInput.MouseCurrent.Y <= Global.ABILITIES_BUTTON_Y + Graphics.inv_button_selected.Height)
                {
                    sb.Draw(Graphics.inv_button_hover, new Vector2(Global.ABILITIES_BUTTON_X, Global.ABILITIES_BUTTON_Y), new Rectangle(0, 0, 78, 14), Color.White);
                }
            }

            //Draw the Stats
            if (draw_mode == (int)Global.GUI_DRAW_MODE.STATS1)
            {
                // The stat and skill tabs follow the same pattern as the inventory tabs. The tab
                // matching draw_mode gets the selected texture and the bold label, and the other
                // three get the plain texture. A draw_mode outside the four GUI_DRAW_MODE values
                // leaves all four tabs undrawn, although hover highlights can still appear over
                // their empty slots.
                sb.Draw(Graphics.stat_button_selected, new Vector2(Global.STAT1_BUTTON_X, Global.STAT1_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                // The bold label moves one pixel left compared with the same label in the other
                // modes (9 instead of 10 for Stats, 7 instead of 8 for Skills).
                sb.DrawString(Graphics.fontTinyBold, "Stats 1", new Vector2(Global.STAT1_BUTTON_X + 9, Global.STAT1_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.STAT2_BUTTON_X, Global.STAT2_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Stats 2", new Vector2(Global.STAT2_BUTTON_X + 10, Global.STAT2_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.SKILL1_BUTTON_X, Global.SKILL1_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Skills 1", new Vector2(Global.SKILL1_BUTTON_X + 8, Global.SKILL1_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.SKILL2_BUTTON_X, Global.SKILL2_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Skills 2", new Vector2(Global.SKILL2_BUTTON_X + 8, Global.SKILL2_BUTTON_Y + 1), Color.Black);
            }
            else if (draw_mode == (int)Global.GUI_DRAW_MODE.STATS2)
            {
                // Stats 2 is selected here, so Stats 1 falls back to the plain font at offset 10.
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.STAT1_BUTTON_X, Global.STAT1_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Stats 1", new Vector2(Global.STAT1_BUTTON_X + 10, Global.STAT1_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_selected, new Vector2(Global.STAT2_BUTTON_X, Global.STAT2_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTinyBold, "Stats 2", new Vector2(Global.STAT2_BUTTON_X + 9, Global.STAT2_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.SKILL1_BUTTON_X, Global.SKILL1_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Skills 1", new Vector2(Global.SKILL1_BUTTON_X + 8, Global.SKILL1_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.SKILL2_BUTTON_X, Global.SKILL2_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Skills 2", new Vector2(Global.SKILL2_BUTTON_X + 8, Global.SKILL2_BUTTON_Y + 1), Color.Black);
            }
            else if (draw_mode == (int)Global.GUI_DRAW_MODE.SKILLS1)
            {
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.STAT1_BUTTON_X, Global.STAT1_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Stats 1", new Vector2(Global.STAT1_BUTTON_X + 10, Global.STAT1_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.STAT2_BUTTON_X, Global.STAT2_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Stats 2", new Vector2(Global.STAT2_BUTTON_X + 10, Global.STAT2_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_selected, new Vector2(Global.SKILL1_BUTTON_X, Global.SKILL1_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTinyBold, "Skills 1", new Vector2(Global.SKILL1_BUTTON_X + 7, Global.SKILL1_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.SKILL2_BUTTON_X, Global.SKILL2_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Skills 2", new Vector2(Global.SKILL2_BUTTON_X + 8, Global.SKILL2_BUTTON_Y + 1), Color.Black);
            }
            else if (draw_mode == (int)Global.GUI_DRAW_MODE.SKILLS2)
            {
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.STAT1_BUTTON_X, Global.STAT1_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Stats 1", new Vector2(Global.STAT1_BUTTON_X + 10, Global.STAT1_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.STAT2_BUTTON_X, Global.STAT2_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Stats 2", new Vector2(Global.STAT2_BUTTON_X + 10, Global.STAT2_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_not_selected, new Vector2(Global.SKILL1_BUTTON_X, Global.SKILL1_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTiny, "Skills 1", new Vector2(Global.SKILL1_BUTTON_X + 8, Global.SKILL1_BUTTON_Y + 1), Color.Black);
                sb.Draw(Graphics.stat_button_selected, new Vector2(Global.SKILL2_BUTTON_X, Global.SKILL2_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                sb.DrawString(Graphics.fontTinyBold, "Skills 2", new Vector2(Global.SKILL2_BUTTON_X + 7, Global.SKILL2_BUTTON_Y + 1), Color.Black);
            }

            //choose what button is highlighted
            if (!draw_menu)
            {
                // This hover test works like the inventory one, but against the
                // stat_button_selected texture's size and with four candidates checked in the
                // order Stats 1, Stats 2, Skills 1, Skills 2. Only the first match gets
                // highlighted.
                if (GameInput.MouseCurrent.X >= Global.STAT1_BUTTON_X && GameInput.MouseCurrent.X <= Global.STAT1_BUTTON_X + Graphics.stat_button_selected.Width && GameInput.MouseCurrent.Y >= Global.STAT1_BUTTON_Y && GameInput.MouseCurrent.Y <= Global.STAT1_BUTTON_Y + Graphics.stat_button_selected.Height)
                {
                    sb.Draw(Graphics.stat_button_hover, new Vector2(Global.STAT1_BUTTON_X, Global.STAT1_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                }
                else if (GameInput.MouseCurrent.X >= Global.STAT2_BUTTON_X && GameInput.MouseCurrent.X <= Global.STAT2_BUTTON_X + Graphics.stat_button_selected.Width && GameInput.MouseCurrent.Y >= Global.STAT2_BUTTON_Y && GameInput.MouseCurrent.Y <= Global.STAT2_BUTTON_Y + Graphics.stat_button_selected.Height)
                {
                    sb.Draw(Graphics.stat_button_hover, new Vector2(Global.STAT2_BUTTON_X, Global.STAT2_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                }
                else if (GameInput.MouseCurrent.X >= Global.SKILL1_BUTTON_X && GameInput.MouseCurrent.X <= Global.SKILL1_BUTTON_X + Graphics.stat_button_selected.Width && GameInput.MouseCurrent.Y >= Global.SKILL1_BUTTON_Y && GameInput.MouseCurrent.Y <= Global.SKILL1_BUTTON_Y + Graphics.stat_button_selected.Height)
                {
                    sb.Draw(Graphics.stat_button_hover, new Vector2(Global.SKILL1_BUTTON_X, Global.SKILL1_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                }
                else if (GameInput.MouseCurrent.X >= Global.SKILL2_BUTTON_X && GameInput.MouseCurrent.X <= Global.SKILL2_BUTTON_X + Graphics.stat_button_selected.Width && GameInput.MouseCurrent.Y >= Global.SKILL2_BUTTON_Y && GameInput.MouseCurrent.Y <= Global.SKILL2_BUTTON_Y + Graphics.stat_button_selected.Height)
                {
                    sb.Draw(Graphics.stat_button_hover, new Vector2(Global.SKILL2_BUTTON_X, Global.SKILL2_BUTTON_Y), new Rectangle(0, 0, 62, 14), Color.White);
                }
            }

            //Draw the Message window
            MessageWindow.Draw(sb, fs);

            //Draw the Action bar
            ActionBar.Draw(sb);

            //Draw the Inventory pane
            if (draw_ground_inv)
                DrawGroundInv(sb, fs);

            // By this point the message window, the action bar and, when draw_ground_inv is set,
            // the ground inventory have been sent to the batch, so the storage window or minimap
            // markers are drawn over them wherever they overlap. The fs flag is only passed
            // through to MessageWindow.Draw and DrawGroundInv.
            if (draw_storage_window)
            {
                // With the storage window open, the minimap transition markers below are skipped
                // entirely, matching the skipped minimap image at the top.
                DrawStorageWindow(sb);
            }
            else
            {
                //Draw the Minimap tiles
                for (int i = 0; i < World.transitions.Count; i++)
                {
                    // Only transitions whose map_name equals the current Map.Name get a marker,
                    // and every entry in World.transitions is checked each frame. Duplicate
                    // entries at the same location are each drawn, one over another.
                    if (World.transitions[i].map_name == Map.Name)
                    {
                        // Each marker is a 3 by 3 cell of mini_map_tiles chosen by where the
                        // transition leads. The cell at x 0 is for transitions into underground
                        // maps, x 3 for transitions into towns, and x 6 for transitions back to a
                        // region. A transition type outside these seven values draws no marker.
                        // Positions are offset from (GAME_SCREEN_WIDTH, 22), so a transition at
                        // location (10, 5) is drawn at (GAME_SCREEN_WIDTH + 10, 27), two pixels
                        // further left than the minimap's own x offset.
                        if (World.transitions[i].type == (int)Global.TRANSITION_TYPE.REGION_TO_UNDERGROUND || World.transitions[i].type == (int)Global.TRANSITION_TYPE.TOWN_TO_UNDERGROUND || World.transitions[i].type == (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_UNDERGROUND)
                            sb.Draw(Graphics.mini_map_tiles, new Vector2(Global.GAME_SCREEN_WIDTH + World.transitions[i].location_x, 22 + World.transitions[i].location_y), new Rectangle(0, 0, 3, 3), Color.White);
                        else if (World.transitions[i].type == (int)Global.TRANSITION_TYPE.REGION_TO_TOWN || World.transitions[i].type == (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_TOWN)
                            sb.Draw(Graphics.mini_map_tiles, new Vector2(Global.GAME_SCREEN_WIDTH + World.transitions[i].location_x, 22 + World.transitions[i].location_y), new Rectangle(3, 0, 3, 3), Color.White);
                        else if (World.transitions[i].type == (int)Global.TRANSITION_TYPE.TOWN_TO_REGION || World.transitions[i].type == (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_REGION)
                            sb.Draw(Graphics.mini_map_tiles, new Vector2(Global.GAME_SCREEN_WIDTH + World.transitions[i].location_x, 22 + World.transitions[i].location_y), new Rectangle(6, 0, 3, 3), Color.White);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the storage view that replaces the title and minimap area. DrawGUIElements calls
        /// it only while draw_storage_window is set. It needs the same already-begun SpriteBatch.
        /// </summary>
        public static void DrawStorageWindow(SpriteBatch sb)
        {
            // The fixed caption goes at the same position the region or map title uses, so the two
            // never appear together.
            sb.DrawString(Graphics.fontTiny, "Storage Container", new Vector2(Global.GAME_SCREEN_WIDTH + 4, 5), Color.White);
            // The container contents are drawn by StorageContainer.Draw at the fixed
            // STORAGE_CONTAINER_X, STORAGE_CONTAINER_Y position. This method only supplies the
            // batch and that position.
            StorageContainer.Draw(sb, Global.STORAGE_CONTAINER_X, Global.STORAGE_CONTAINER_Y);
        }
    }
}
