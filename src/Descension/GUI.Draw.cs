/*
 * Renders the in-game interface each frame in a fixed order. It refreshes the cursor, draws debug
 * text, the static panels and the player card and stats, then picks at most one hover tooltip from
 * a chain of screen regions. After that come the equipment, the inventory, spell or ability panel,
 * the item menu, battle text, the mouse cursor, the icon of whatever is being dragged, any
 * crafting or enchanting window and a creature tooltip. Hover and drag code turn pixel positions
 * into grid cells by dividing by the tile size plus a one-pixel gap. State lives in static fields
 * shared across the GUI partial class, such as the drag flags and slots, inventory_mode and
 * draw_menu.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Descension
{
    public static partial class GUI
    {
        /// <summary>
        /// The gt argument reaches only the debug overlay and fs only DrawGUIElements; everything
        /// else reads static GUI, World, Map and ActionBar state.
        /// </summary>
        public static void Draw(SpriteBatch sb, GameTime gt, bool fs)
        {
            // Update GUI data
            GameInput.UpdateCursor();

            // Both cursor updates run before any hit test or drawing, so every region check below
            // and the cursor sprite drawn near the end work from the same refreshed state.
            GameInput.UpdateMouseImage();

            // The debug overlay is hidden whenever the game is paused, even if draw_debug_info is
            // set.
            if (!Global.paused && draw_debug_info)
                DrawDebugInfo(sb, gt);

            DrawGUIElements(sb, fs);

            DrawPlayerCard(sb);

            DrawPlayerStats(sb);

            // Draw items tooltip
            // Draw the equipped items first

            // Equipped item
            if (draw_menu == false && GameInput.MouseCurrent.X >= Global.EQUIPPED_ITEMS_X && GameInput.MouseCurrent.Y >= Global.EQUIPPED_ITEMS_Y
                && GameInput.MouseCurrent.X < Global.EQUIPPED_ITEMS_X + Graphics.equipped_items.Width - 1
                && GameInput.MouseCurrent.Y < Global.EQUIPPED_ITEMS_Y + Graphics.equipped_items.Height - 1)
            {
                // The hover checks form one else-if chain, so at most one tooltip group is drawn
                // per frame. The priority is equipped slots, then the item, spell or ability grid
                // chosen by inventory_mode, then ground items, then action bar 1. The first four
                // are skipped while the item menu is open. Each bound stops one pixel short of the
                // panel texture's width and height.
                int slot_x = (GameInput.MouseCurrent.X - Global.EQUIPPED_ITEMS_X) / (Global.ITEM_TILE_SIZE + 1);
                // A slot is one tile plus a one-pixel gap wide, so integer division maps a pixel
                // offset to a cell. With a tile size of 32, an offset of 70 gives 70 / 33 = 2, the
                // third slot.
                int slot_y = (GameInput.MouseCurrent.Y - Global.EQUIPPED_ITEMS_Y) / (Global.ITEM_TILE_SIZE + 1);

                // A BaseItem of zero is treated as an empty slot, so no tooltip is drawn for it.
                if (World.player.EquippedItem(slot_x, slot_y).BaseItem > 0)
                {
                    // The tooltip is placed so that its bottom-right corner touches the inventory
                    // panel's top-left corner.
                    DrawEquippedItem(sb, Global.INVENTORY_X - Graphics.item_tooltip.Width, Global.INVENTORY_Y - Graphics.item_tooltip.Height, slot_x, slot_y);
                }
            }

            // Single Inventory Items
            else if (inventory_mode == Global.INV_MODE_ITEMS && draw_menu == false && GameInput.MouseCurrent.X >= Global.INVENTORY_X && GameInput.MouseCurrent.Y >= Global.INVENTORY_Y
                && GameInput.MouseCurrent.X < Global.INVENTORY_X + Graphics.inventory.Width - 1
                && GameInput.MouseCurrent.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1)
            {
                // Inventory Items
                int slot_x = (GameInput.MouseCurrent.X - Global.INVENTORY_X) / (Global.ITEM_TILE_SIZE + 1);
                int slot_y = (GameInput.MouseCurrent.Y - Global.INVENTORY_Y) / (Global.ITEM_TILE_SIZE + 1);

                // The hovered inventory cell uses the same emptiness test as equipped slots:
                // BaseItem must be above zero.
                if (World.player.InventoryItem(slot_x, slot_y).BaseItem > 0)
                {
                    // The hovered item's own tooltip is drawn first; the branches below add a
                    // tooltip of the equipped item it would be compared with.
                    DrawInventoryItem(sb, slot_x, slot_y);

                    // TypeToSlot turns the hovered item's type into a cell of the equipment grid,
                    // used for the comparison tooltip in the non-two-handed branch.
                    Point equip_slot = InventoryController.TypeToSlot(InventoryController.item_list[World.player.InventoryItem(slot_x, slot_y).BaseItem].Type);

                    // A two-handed item is compared against whatever occupies the two hand slots
                    // in row 1 of the equipment grid, not against a single slot.
                    if (InventoryController.item_list[World.player.InventoryItem(slot_x, slot_y).BaseItem].Type == Global.ITEM_2H)
                    {
                        // Only the main hand is occupied, so only its tooltip is shown in the
                        // usual position.
                        if (World.player.EquippedItem(Global.INVENTORY_SLOT_MAINHAND, 1).BaseItem > 0 && World.player.EquippedItem(Global.INVENTORY_SLOT_OFFHAND, 1).BaseItem == 0)
                        {
                            DrawEquippedItem(sb, Global.INVENTORY_X - Graphics.item_tooltip.Width, Global.INVENTORY_Y - Graphics.item_tooltip.Height,
                                Global.INVENTORY_SLOT_MAINHAND, 1);
                        }
                        else if (World.player.EquippedItem(Global.INVENTORY_SLOT_MAINHAND, 1).BaseItem == 0 && World.player.EquippedItem(Global.INVENTORY_SLOT_OFFHAND, 1).BaseItem > 0)
                        {
                            DrawEquippedItem(sb, Global.INVENTORY_X - Graphics.item_tooltip.Width, Global.INVENTORY_Y - Graphics.item_tooltip.Height,
                                Global.INVENTORY_SLOT_OFFHAND, 1);
                        }
                        else if (World.player.EquippedItem(Global.INVENTORY_SLOT_MAINHAND, 1).BaseItem > 0 && World.player.EquippedItem(Global.INVENTORY_SLOT_OFFHAND, 1).BaseItem > 0)
                        {
                            // With both hands occupied, the main-hand tooltip is moved one more
                            // tooltip width to the left so both sit side by side. If neither hand
                            // is occupied, no comparison is drawn.
                            DrawEquippedItem(sb, Global.INVENTORY_X - Graphics.item_tooltip.Width * 2, Global.INVENTORY_Y - Graphics.item_tooltip.Height,
                                Global.INVENTORY_SLOT_MAINHAND, 1);
                            DrawEquippedItem(sb, Global.INVENTORY_X - Graphics.item_tooltip.Width, Global.INVENTORY_Y - Graphics.item_tooltip.Height,
                                Global.INVENTORY_SLOT_OFFHAND, 1);
                        }
                    }
                    else if (InventoryController.item_list[World.player.InventoryItem(slot_x, slot_y).BaseItem].Type < Global.TYPE_RING && World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem > 0)
                    {
                        // Only item types numerically below TYPE_RING get a comparison, and only
                        // when the mapped equipment slot is occupied.
                        DrawEquippedItem(sb, Global.INVENTORY_X - Graphics.item_tooltip.Width, Global.INVENTORY_Y - Graphics.item_tooltip.Height, equip_slot.X, equip_slot.Y);
                    }
                }
            }

            // Spell Inventory
            else if (inventory_mode == Global.INV_MODE_SPELLS && draw_menu == false && GameInput.MouseCurrent.X >= Global.INVENTORY_X && GameInput.MouseCurrent.Y >= Global.INVENTORY_Y
                && GameInput.MouseCurrent.X < Global.INVENTORY_X + Graphics.inventory.Width - 1
                && GameInput.MouseCurrent.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1)
            {
                // Inventory Items
                int slot_x = (GameInput.MouseCurrent.X - Global.INVENTORY_X) / (Global.ITEM_TILE_SIZE + 1);
                int slot_y = (GameInput.MouseCurrent.Y - Global.INVENTORY_Y) / (Global.ITEM_TILE_SIZE + 1);
                // Spell cells are numbered row by row. With an INVENTORY_WIDTH of 5, cell (2, 1)
                // is 1 * 5 + 2 = 7.
                int index = slot_y * Global.INVENTORY_WIDTH + slot_x;

                // Cells past the end of the spell list are empty, so hovering them draws nothing.
                if (World.player.spells.Count > index)
                {
                    DrawSpellInfo(sb, index);
                }
            }

            // Ability Inventory
            else if (inventory_mode == Global.INV_MODE_ABILITIES && draw_menu == false && GameInput.MouseCurrent.X >= Global.INVENTORY_X && GameInput.MouseCurrent.Y >= Global.INVENTORY_Y
                && GameInput.MouseCurrent.X < Global.INVENTORY_X + Graphics.inventory.Width - 1
                && GameInput.MouseCurrent.Y < Global.INVENTORY_Y + Graphics.inventory.Height - 1)
            {
                // Inventory Items
                int slot_x = (GameInput.MouseCurrent.X - Global.INVENTORY_X) / (Global.ITEM_TILE_SIZE + 1);
                int slot_y = (GameInput.MouseCurrent.Y - Global.INVENTORY_Y) / (Global.ITEM_TILE_SIZE + 1);
                int index = slot_y * Global.INVENTORY_WIDTH + slot_x;

                if (World.player.abilities.Count > index)
                {
                    // DrawAbilityInfo receives the ability id stored in the player's list, the
                    // same kind of value the action bar passes further down.
                    DrawAbilityInfo(sb, World.player.abilities[index]);
                }
            }

            // Ground Inventory
            else if (draw_ground_inv == true && GameInput.MouseCurrent.X >= Global.GROUND_INV_X && GameInput.MouseCurrent.Y >= Global.GROUND_INV_Y
                && GameInput.MouseCurrent.X < Global.GROUND_INV_X + Graphics.ground_inv.Width - 1
                && GameInput.MouseCurrent.Y < Global.GROUND_INV_Y + Graphics.ground_inv.Height - 1)
            {
                int slot_x = (GameInput.MouseCurrent.X - Global.GROUND_INV_X) / (Global.ITEM_TILE_SIZE + 1);
                int slot_y = (GameInput.MouseCurrent.Y - Global.GROUND_INV_Y) / (Global.ITEM_TILE_SIZE + 1);

                // The ground cell index selects an entry of ground_inventory, and that entry is
                // itself an index into Map.ground_items. Cells past ground_inventory's length are
                // empty.
                if (slot_x + Global.GROUND_INV_WIDTH * slot_y < ground_inventory.Count)
                {
                    // Hard Coded for right now
                    int x = Global.INVENTORY_X - Graphics.item_tooltip.Width;
                    // The ground-item tooltip sits left of the inventory with its top level with
                    // the inventory's top, not above it like the equipped-item tooltips.
                    int y = Global.INVENTORY_Y;
                    // Text lines are spaced a fixed 13 pixels apart and inset 5 pixels from the
                    // tooltip's corner.
                    int font_height = 13;
                    int text_x = x + 5;
                    int text_y = y + 5;

                    // Draw Item Box
                    sb.Draw(Graphics.item_tooltip, new Vector2(x, y), new Rectangle(0, 0, Graphics.item_tooltip.Width, Graphics.item_tooltip.Height), Color.White);

                    sb.DrawString(Graphics.fontSmall, "Ground Item", new Vector2(text_x, text_y), Color.White);
                    // Moves one line down past the header; the stats start 5 pixels lower still.
                    text_y += font_height;

                    try
                    {
                        // DrawItemStats gets the base item id, its type from item_list and the
                        // ground item itself. Each argument repeats the same two-level lookup
                        // through ground_inventory into Map.ground_items.
                        DrawItemStats(sb, text_x, text_y + 5, font_height,
                            Map.ground_items.ElementAt(ground_inventory.ElementAt(slot_x + Global.GROUND_INV_WIDTH * slot_y)).BaseItem,
                            InventoryController.item_list[Map.ground_items.ElementAt(ground_inventory.ElementAt(slot_x + Global.GROUND_INV_WIDTH * slot_y)).BaseItem].Type,
                            Map.ground_items.ElementAt(ground_inventory.ElementAt(slot_x + Global.GROUND_INV_WIDTH * slot_y)));

                        Point equip_slot = InventoryController.TypeToSlot(InventoryController.item_list[Map.ground_items.ElementAt(ground_inventory.ElementAt(slot_x + Global.GROUND_INV_WIDTH * slot_y)).BaseItem].Type);

                        // A comparison tooltip is added only for item types up to ITEM_2H whose
                        // mapped equipment slot holds an item.
                        if (InventoryController.item_list[Map.ground_items.ElementAt(ground_inventory.ElementAt(slot_x + Global.GROUND_INV_WIDTH * slot_y)).BaseItem].Type <= Global.ITEM_2H && World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem > 0)
                        {
                            DrawEquippedItem(sb, Global.INVENTORY_X - Graphics.item_tooltip.Width, Global.INVENTORY_Y - Graphics.item_tooltip.Height, equip_slot.X, equip_slot.Y);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed lookup shows a message box with the error, the ground item
                        // count and the looked-up index. The same text and the exception go to the
                        // error log, and the frame carries on drawing.
                        MessageBox.Show(e.Message + "Map.ground_items.Count: " + Map.ground_items.Count + ", Ground Item Index : " + ground_inventory.ElementAt(slot_x + Global.GROUND_INV_WIDTH * slot_y));
                        ErrorLog.AddError(new Message(System.DateTime.Now, (e.Message + "Map.ground_items.Count: " + Map.ground_items.Count + ", Ground Item Index : " + ground_inventory.ElementAt(slot_x + Global.GROUND_INV_WIDTH * slot_y))), e);
                    }
                }
            }

            // Action bar
            else if (GameInput.MouseCurrent.X >= ActionBar.action_bar1_loc.X && GameInput.MouseCurrent.Y >= ActionBar.action_bar1_loc.Y
                && GameInput.MouseCurrent.X < ActionBar.action_bar1_loc.X + Graphics.action_bar.Width - 1
                && GameInput.MouseCurrent.Y < ActionBar.action_bar1_loc.Y + Graphics.action_bar.Height - 1)
            {
                // The action bar is a single row, so only the horizontal cell is computed.
                int slot_x = (int)(GameInput.MouseCurrent.X - ActionBar.action_bar1_loc.X) / (Global.ITEM_TILE_SIZE + 1);

                // An index of -1 marks an empty button.
                if (ActionBar.action_bar1[slot_x].index > -1)
                {
                    // Only ability buttons get a tooltip here; spell and item buttons show nothing
                    // on hover.
                    if (ActionBar.action_bar1[slot_x].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY)
                    {
                        DrawAbilityInfo(sb, ActionBar.action_bar1[slot_x].index);
                    }
                }
            }

            // The equipment and inventory panels are drawn after the hover tooltips.
            DrawPlayerEquippedItems(sb);

            // Exactly one panel is drawn for each known inventory_mode; any other mode draws none.
            if (inventory_mode == Global.INV_MODE_ITEMS)
                DrawPlayerInventory(sb);
            else if (inventory_mode == Global.INV_MODE_SPELLS)
                DrawPlayerSpellbook(sb);
            else if (inventory_mode == Global.INV_MODE_ABILITIES)
                DrawPlayerAbilities(sb);

            if (draw_menu)
            {
                // The item menu is drawn after the panels. While it is open, the inventory and
                // equipment hover tooltips above are suppressed.
                DrawItemMenu(sb);
            }

            // Draw Battle Text
            BattleTextController.DrawText(sb);

            // The cursor image is a horizontal strip of square frames MOUSE_SIZE wide;
            // mouse_cursor_image picks the frame by multiplying its index by that width. The
            // cursor is hidden while paused.
            if (Global.paused == false)
                sb.Draw(Graphics.mouse_cursor, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), new Rectangle(mouse_cursor_image * Global.MOUSE_SIZE, 0, Global.MOUSE_SIZE, Global.MOUSE_SIZE), Color.White);

            // Draw mouse that has been dragged

            if (drag_equip_item) // Equipped Item
            {
                // The drag flags are checked in this order and only the first one set draws an
                // icon. An equipped-item drag also rewrites drag_equip_item_type every frame from
                // the item now in that slot.
                drag_equip_item_type = InventoryController.item_list[World.player.EquippedItem(drag_equip_slot.X, drag_equip_slot.Y).BaseItem].Type;

                sb.Draw(Graphics.items_large, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), InventoryController.item_list[World.player.EquippedItem(drag_equip_slot.X, drag_equip_slot.Y).BaseItem].ImageLarge, Color.White);
            }
            else if (drag_sto_item) // Storage Item
            {
                Point cursor;
                cursor = Point.Zero;
                // The dragged storage item's type is re-read from the container each frame and
                // stored in drag_sto_item_type.
                drag_sto_item_type = InventoryController.item_list[StorageContainer.InventoryItem(drag_sto_slot.X, drag_sto_slot.Y).BaseItem].Type;

                // Draw Valid Equipment slot that item can go to
                if (drag_sto_item_type <= Global.ITEM_2H)
                {
                    // Types up to ITEM_2H can be equipped, so drag_equip_slot is overwritten with
                    // the slot that type maps to, and that slot is highlighted.
                    drag_equip_slot = InventoryController.TypeToSlot(drag_sto_item_type);

                    // Converts the slot cell back to pixels: the grid origin plus one tile and gap
                    // per cell, plus the tile offset, pulled back 2 pixels.
                    cursor.X = Global.EQUIPPED_ITEMS_X + ((Global.ITEM_TILE_SIZE + 1) * drag_equip_slot.X) + Global.ITEM_TILE_OFFSET - 2;
                    cursor.Y = Global.EQUIPPED_ITEMS_Y + ((Global.ITEM_TILE_SIZE + 1) * drag_equip_slot.Y) + Global.ITEM_TILE_OFFSET - 2;

                    // Uses the second tile-sized frame of the cursor texture. Multiplying White by
                    // 0.25 scales all four channels, so the highlight is drawn at a quarter
                    // strength.
                    sb.Draw(Graphics.cursor, new Vector2(cursor.X, cursor.Y), new Rectangle(Global.ITEM_TILE_SIZE, 0, Global.ITEM_TILE_SIZE, Global.ITEM_TILE_SIZE), Color.White * 0.25f);
                    if (drag_sto_item_type == Global.ITEM_2H)
                    {
                        // A two-handed item also highlights the next cell to the right, one tile
                        // plus the gap over.
                        sb.Draw(Graphics.cursor, new Vector2(cursor.X + Global.ITEM_TILE_SIZE + 1, cursor.Y), new Rectangle(Global.ITEM_TILE_SIZE, 0, Global.ITEM_TILE_SIZE, Global.ITEM_TILE_SIZE), Color.White * 0.25f);
                    }
                }

                // The dragged icon is drawn with its top-left corner at the mouse point.
                sb.Draw(Graphics.items_large, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), InventoryController.item_list[StorageContainer.InventoryItem(drag_sto_slot.X, drag_sto_slot.Y).BaseItem].ImageLarge, Color.White);
            }
            else if (drag_inv_item) // Inventory Item
            {
                Point cursor;
                cursor = Point.Zero;

                // Follows the same steps as the storage drag, but reads the dragged item from the
                // player's inventory grid.
                drag_inv_item_type = InventoryController.item_list[World.player.InventoryItem(drag_inv_slot.X, drag_inv_slot.Y).BaseItem].Type;

                if (drag_inv_item_type <= Global.ITEM_2H)
                {
                    drag_equip_slot = InventoryController.TypeToSlot(drag_inv_item_type);

                    cursor.X = Global.EQUIPPED_ITEMS_X + ((Global.ITEM_TILE_SIZE + 1) * drag_equip_slot.X) + Global.ITEM_TILE_OFFSET - 2;
                    cursor.Y = Global.EQUIPPED_ITEMS_Y + ((Global.ITEM_TILE_SIZE + 1) * drag_equip_slot.Y) + Global.ITEM_TILE_OFFSET - 2;

                    sb.Draw(Graphics.cursor, new Vector2(cursor.X, cursor.Y), new Rectangle(Global.ITEM_TILE_SIZE, 0, Global.ITEM_TILE_SIZE, Global.ITEM_TILE_SIZE), Color.White * 0.25f);
                    if (drag_inv_item_type == Global.ITEM_2H)
                    {
                        sb.Draw(Graphics.cursor, new Vector2(cursor.X + Global.ITEM_TILE_SIZE + 1, cursor.Y), new Rectangle(Global.ITEM_TILE_SIZE, 0, Global.ITEM_TILE_SIZE, Global.ITEM_TILE_SIZE), Color.White * 0.25f);
                    }
                }

                sb.Draw(Graphics.items_large, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), InventoryController.item_list[World.player.InventoryItem(drag_inv_slot.X, drag_inv_slot.Y).BaseItem].ImageLarge, Color.White);
            }
            else if (drag_ground_item) // Ground Item
            {
                Point cursor;
                cursor = Point.Zero;

                try
                {
                    // drag_ground_slot indexes ground_inventory, which gives the index into
                    // Map.ground_items. Any failure in this block is logged without a message box.
                    drag_ground_item_type = InventoryController.item_list[Map.ground_items[ground_inventory[drag_ground_slot]].BaseItem].Type;

                    if (drag_ground_item_type <= Global.ITEM_2H)
                    {
                        drag_equip_slot = InventoryController.TypeToSlot(drag_ground_item_type);

                        cursor.X = Global.EQUIPPED_ITEMS_X + ((Global.ITEM_TILE_SIZE + 1) * drag_equip_slot.X) + Global.ITEM_TILE_OFFSET - 2;
                        cursor.Y = Global.EQUIPPED_ITEMS_Y + ((Global.ITEM_TILE_SIZE + 1) * drag_equip_slot.Y) + Global.ITEM_TILE_OFFSET - 2;

                        sb.Draw(Graphics.cursor, new Vector2(cursor.X, cursor.Y), new Rectangle(Global.ITEM_TILE_SIZE, 0, Global.ITEM_TILE_SIZE, Global.ITEM_TILE_SIZE), Color.White * 0.25f);
                    }

                    // This check sits outside the block above, but an ITEM_2H type also passes the
                    // <= ITEM_2H test, so cursor has already been set when it runs.
                    if (drag_ground_item_type == Global.ITEM_2H)
                    {
                        sb.Draw(Graphics.cursor, new Vector2(cursor.X + Global.ITEM_TILE_SIZE + 1, cursor.Y), new Rectangle(Global.ITEM_TILE_SIZE, 0, Global.ITEM_TILE_SIZE, Global.ITEM_TILE_SIZE), Color.White * 0.25f);
                    }

                    sb.Draw(Graphics.items_large, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), InventoryController.item_list[Map.ground_items.ElementAt(ground_inventory.ElementAt(drag_ground_slot)).BaseItem].ImageLarge, Color.White);
                }
                catch (Exception e)
                {
                    // Ground drag errors are logged with a GUI.Draw() prefix and the frame
                    // continues.
                    ErrorLog.AddError(new Message(DateTime.Now, "GUI.Draw(): " + e.Message), e);
                }
            }
            else if (drag_spell)
            {
                // The count check means a slot index past the end of the list draws no icon.
                if (World.player.spells.Count > drag_spell_slot)
                    sb.Draw(Graphics.spells, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), SpellController.spell_list[World.player.spells[drag_spell_slot]].ImageLarge, Color.White);
            }
            else if (drag_ability)
            {
                if (World.player.abilities.Count > drag_ability_slot)
                    sb.Draw(Graphics.abilities, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), AbilityController.ability_list[World.player.abilities[drag_ability_slot]].ImageLarge, Color.White);
            }
            else if (drag_action_bar1) // Action Bar 1
            {
                // Action bar buttons store a type together with either a spell or ability id, or
                // inventory coordinates. Item buttons resolve their icon through whatever item
                // currently sits at inv_x, inv_y.
                if (ActionBar.action_bar1[drag_action_bar1_slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL)
                    sb.Draw(Graphics.spells, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), SpellController.spell_list[ActionBar.action_bar1[drag_action_bar1_slot].index].ImageLarge, Color.White);
                else if (ActionBar.action_bar1[drag_action_bar1_slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY)
                    sb.Draw(Graphics.abilities, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), AbilityController.ability_list[ActionBar.action_bar1[drag_action_bar1_slot].index].ImageLarge, Color.White);
                else if (ActionBar.action_bar1[drag_action_bar1_slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM)
                    sb.Draw(Graphics.items_large, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y),
                        InventoryController.item_list[World.player.InventoryItem(ActionBar.action_bar1[drag_action_bar1_slot].inv_x, ActionBar.action_bar1[drag_action_bar1_slot].inv_y).BaseItem].ImageLarge, Color.White);
            }
            else if (drag_action_bar2) // Action Bar 2
            {
                // Action bar 2 resolves its dragged icon the same way as action bar 1.
                if (ActionBar.action_bar2[drag_action_bar2_slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL)
                    sb.Draw(Graphics.spells, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), SpellController.spell_list[ActionBar.action_bar2[drag_action_bar2_slot].index].ImageLarge, Color.White);
                else if (ActionBar.action_bar2[drag_action_bar2_slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY)
                    sb.Draw(Graphics.abilities, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), AbilityController.ability_list[ActionBar.action_bar2[drag_action_bar2_slot].index].ImageLarge, Color.White);
                else if (ActionBar.action_bar2[drag_action_bar2_slot].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM)
                    sb.Draw(Graphics.items_large, new Vector2(GameInput.MouseCurrent.X, GameInput.MouseCurrent.Y), InventoryController.item_list[World.player.InventoryItem(ActionBar.action_bar2[drag_action_bar2_slot].inv_x, ActionBar.action_bar2[drag_action_bar2_slot].inv_y).BaseItem].ImageLarge, Color.White);
            }

            // Only one crafting-style window is drawn, and enchanting wins if both flags are set.
            if (draw_enchanting_window)
            {
                EnchantingScreen.Draw(sb);
            }
            else if (draw_crafting_window)
            {
                CraftingScreen.Draw(sb);
            }

            // draw creature tooltips if creature mouseover
            if(draw_creature_tooltip)
                DrawCreatureTooltip(sb);

        }

        #region Ground Inventory

        /// <summary>
        /// Draws the ground inventory panel and the items lying on the player's current tile, in a
        /// grid of at most two rows. The fs argument is not read here.
        /// </summary>
        public static void DrawGroundInv(SpriteBatch sb, bool fs)
        {
            sb.Draw(Graphics.ground_inv, new Vector2(Global.GROUND_INV_X, Global.GROUND_INV_Y), new Rectangle(0, 0, Graphics.ground_inv.Width, Graphics.ground_inv.Height), Color.White);

            // draw_x and draw_y hold the top-left corner of the current row.
            int draw_x = Global.GROUND_INV_X;
            int draw_y = Global.GROUND_INV_Y;
            // drawn counts the items drawn so far, and column is the column of the current row.
            int drawn = 0;
            int column = 0;
            // loop through and count how many items are found, we can't have items stacked on each other in the inventory
            for (int i = (Map.ground_items.Count - 1); i >= 0; i--)
            {
                // Walks the list from last to first, so later entries fill the first cells. Only
                // items whose X and Y match the player's location are drawn.
                if (Map.ground_items.ElementAt(i).X == World.player.LocationX && Map.ground_items.ElementAt(i).Y == World.player.LocationY)
                {
                    // Past the fifth item, move to 2nd row
                    if (drawn > 4)
                    {
                        // From the sixth item on, drawing moves to the second row: x resets, y
                        // drops one tile plus the gap, and column becomes drawn minus
                        // GROUND_INV_WIDTH. For drawn = 5 and a width of 5, that is column 0.
                        draw_x = Global.GROUND_INV_X;
                        draw_y = Global.GROUND_INV_Y + Global.ITEM_TILE_SIZE + 1;
                        column = drawn - Global.GROUND_INV_WIDTH;
                    }

                    // At most ten items are drawn. The loop still walks the rest of the list, but
                    // further matches are not drawn.
                    if (drawn < 10)
                    {
                        // The border is tinted with the rarity colour indexed by the item's
                        // Rarity.
                        sb.Draw(Graphics.inventory_border, new Vector2(draw_x + column * (Global.ITEM_TILE_SIZE + 1) + Global.ITEM_TILE_OFFSET, draw_y + Global.ITEM_TILE_OFFSET), new Rectangle(0, 0, 32, 32), Global.RarityColors[Map.ground_items.ElementAt(i).Rarity]);
                        // Weapons and ammo take their tint from weapon_materials, every other type
                        // from armor_materials; both are indexed by the item's Material.
                        if (InventoryController.item_list[Map.ground_items.ElementAt(i).BaseItem].Type == Global.TYPE_WEAPON || InventoryController.item_list[Map.ground_items.ElementAt(i).BaseItem].Type == Global.TYPE_AMMO)
                        {
                            sb.Draw(Graphics.items_large, new Vector2(draw_x + column * (Global.ITEM_TILE_SIZE + 1) + Global.ITEM_TILE_OFFSET, draw_y + Global.ITEM_TILE_OFFSET), InventoryController.item_list[Map.ground_items.ElementAt(i).BaseItem].ImageLarge, InventoryController.weapon_materials[Map.ground_items.ElementAt(i).Material].MatColor);
                        }
                        else
                        {
                            sb.Draw(Graphics.items_large, new Vector2(draw_x + column * (Global.ITEM_TILE_SIZE + 1) + Global.ITEM_TILE_OFFSET, draw_y + Global.ITEM_TILE_OFFSET), InventoryController.item_list[Map.ground_items.ElementAt(i).BaseItem].ImageLarge, InventoryController.armor_materials[Map.ground_items.ElementAt(i).Material].MatColor);
                        }
                        // The stack size is written at the cell's top-left corner, over the icon.
                        sb.DrawString(Graphics.fontTiny, Map.ground_items.ElementAt(i).StackSize.ToString(), new Vector2(draw_x + column * (Global.ITEM_TILE_SIZE + 1) + Global.ITEM_TILE_OFFSET, draw_y + Global.ITEM_TILE_OFFSET), Color.White);

                        // Both counters advance only when an item is actually drawn, so unmatched
                        // items leave no gaps.
                        drawn++;
                        column++;
                    }
                }
            }
        }
        #endregion
    }
}
