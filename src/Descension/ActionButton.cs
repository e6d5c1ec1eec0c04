/*
 * Two rows of ten hotkey slots, each pointing at a spell, an ability or an inventory cell,
 * together with the static code that positions, triggers and draws them. ActionButton is the slot
 * record; ActionBar holds both rows, their screen positions, and which bar and button are
 * currently active. Initialize must run before UseItem, SetSpell, SetAbility or Draw, because it
 * computes the positions and fills every slot with an empty ActionButton. Triggering an item slot
 * acts on the player's inventory and empties the slot once the stack there is used up. Choosing a
 * spell or ability slot sets the player's current selection and marks that slot, which Draw then
 * outlines in yellow.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Descension
{
    public class ActionButton
    {
        /// <summary>
        /// Holds a Global.ACTION_TYPE value stored as an int; Draw picks the spell, item or ability
        /// branch from it.
        /// </summary>
        public int type;
        /// <summary>
        /// Spell or ability list index; -1 marks an empty slot, and Draw skips any slot whose index
        /// is not above -1, item slots included.
        /// </summary>
        public int index;
        /// <summary>
        /// inv_x and inv_y name the inventory cell an item slot reads from; Draw shows an item only
        /// when both are above -1.
        /// </summary>
        public int inv_x;
        public int inv_y;

        public ActionButton()
        {
            type = (int)Global.ACTION_TYPE.NONE;
            index = -1;
            inv_x = -1;
            inv_y = -1;
        }

        /// <summary>
        /// Restores exactly the constructor's empty state, so an emptied slot cannot be told apart
        /// from a new one.
        /// </summary>
        public void Clear()
        {
            type = (int)Global.ACTION_TYPE.NONE;
            index = -1;
            inv_x = -1;
            inv_y = -1;
        }
    }

    public static class ActionBar
    {
        /// <summary>
        /// Top-left pixel positions of the two bars, set by Initialize and used as the origin for
        /// every slot drawn on that bar.
        /// </summary>
        public static Vector2 action_bar1_loc = new Vector2();
        public static Vector2 action_bar2_loc = new Vector2();

        public static ActionButton[] action_bar1 = new ActionButton[10];
        public static ActionButton[] action_bar2 = new ActionButton[10];

        /// <summary>
        /// active_bar is 1 or 2 and active_button is 0 to 9 once a spell or ability is chosen; both
        /// start at -1, so no highlight is drawn until then.
        /// </summary>
        public static int active_bar = -1;
        public static int active_button = -1;

        public static void Initialize()
        {
            // Only widths 1366 and 1024 set positions; at any other width both locations stay at
            // (0, 0). Bar 1 sits two bar heights above the bottom and bar 2 one height above it,
            // so bar 2 ends at the screen edge; e.g. with height 768 and a 40-pixel bar image, bar
            // 1 is at y = 688 and bar 2 at y = 728.
            if (Global.SCREEN_WIDTH == 1366)
            {
                action_bar1_loc.X = Graphics.message_box_border.Width;
                action_bar1_loc.Y = Global.SCREEN_HEIGHT - (Graphics.action_bar.Height * 2);
                action_bar2_loc.X = Graphics.message_box_border.Width;
                action_bar2_loc.Y = Global.SCREEN_HEIGHT - (Graphics.action_bar.Height);
            }
            else if (Global.SCREEN_WIDTH == 1024)
            {
                action_bar1_loc.X = Graphics.message_box_border_small.Width;
                action_bar1_loc.Y = Global.SCREEN_HEIGHT - (Graphics.action_bar.Height * 2);
                action_bar2_loc.X = Graphics.message_box_border_small.Width;
                action_bar2_loc.Y = Global.SCREEN_HEIGHT - (Graphics.action_bar.Height);
            }

            // The arrays start with null entries, so this fill is what lets the other methods read
            // any slot's fields.
            for (int i = 0; i < 10; i++)
            {
                action_bar1[i] = new ActionButton();
                action_bar2[i] = new ActionButton();
            }
        }

        /// <summary>
        /// Reads the item in the slot's inventory cell, looks up its base item's Type in item_list
        /// and dispatches: potions are quaffed, food is eaten, and types from TYPE_WEAPON to
        /// TYPE_RING inclusive are equipped. A bar value other than 1 or 2, or any other item type,
        /// does nothing. The slot's inv_x and inv_y must address a real inventory cell, since they
        /// go straight to InventoryItem.
        /// </summary>
        public static void UseItem(int bar, int button)
        {
            if (bar == 1)
            {
                //Potions
                if (InventoryController.item_list[World.player.InventoryItem(action_bar1[button].inv_x, action_bar1[button].inv_y).BaseItem].Type == (int)Global.ITEM_TYPE.POTION)
                {
                    InventoryController.QuaffPotion(World.player.InventoryItem(action_bar1[button].inv_x, action_bar1[button].inv_y), new Point(action_bar1[button].inv_x, action_bar1[button].inv_y), true);
                    InventoryController.CheckInventory();
                    // The stack is read again from the same cell after the use and CheckInventory,
                    // so the test sees what is left; at zero or below the slot is cleared and no
                    // longer points at a spent stack.
                    if (World.player.InventoryItem(action_bar1[button].inv_x, action_bar1[button].inv_y).StackSize <= 0)
                    {
                        action_bar1[button].Clear();
                    }
                }
                //Food
                else if (InventoryController.item_list[World.player.InventoryItem(action_bar1[button].inv_x, action_bar1[button].inv_y).BaseItem].Type == (int)Global.ITEM_TYPE.FOOD)
                {
                    InventoryController.EatFood(World.player.InventoryItem(action_bar1[button].inv_x, action_bar1[button].inv_y), new Point(action_bar1[button].inv_x, action_bar1[button].inv_y), true);
                    InventoryController.CheckInventory();
                    if (World.player.InventoryItem(action_bar1[button].inv_x, action_bar1[button].inv_y).StackSize <= 0)
                    {
                        action_bar1[button].Clear();
                    }
                }
                //Equippable Items
                else if (InventoryController.item_list[World.player.InventoryItem(action_bar1[button].inv_x, action_bar1[button].inv_y).BaseItem].Type >= Global.TYPE_WEAPON 
                    && InventoryController.item_list[World.player.InventoryItem(action_bar1[button].inv_x, action_bar1[button].inv_y).BaseItem].Type <= Global.TYPE_RING)
                {
                    InventoryController.EquipItem(World.player.InventoryItem(action_bar1[button].inv_x, action_bar1[button].inv_y), new Point(action_bar1[button].inv_x, action_bar1[button].inv_y));
                    InventoryController.CheckInventory();
                    // Stats are recalculated right after the equipment change, before the slot's
                    // stack is checked.
                    World.player.CalcStats();
                    if (World.player.InventoryItem(action_bar1[button].inv_x, action_bar1[button].inv_y).StackSize <= 0)
                    {
                        action_bar1[button].Clear();
                    }
                }
            }
            else if (bar == 2)
            {
                //Potions
                if (InventoryController.item_list[World.player.InventoryItem(action_bar2[button].inv_x, action_bar2[button].inv_y).BaseItem].Type == (int)Global.ITEM_TYPE.POTION)
                {
                    InventoryController.QuaffPotion(World.player.InventoryItem(action_bar2[button].inv_x, action_bar2[button].inv_y), new Point(action_bar2[button].inv_x, action_bar2[button].inv_y), true);
                    InventoryController.CheckInventory();
                    if (World.player.InventoryItem(action_bar2[button].inv_x, action_bar2[button].inv_y).StackSize <= 0)
                    {
                        action_bar2[button].Clear();
                    }
                }
                //Food
                else if (InventoryController.item_list[World.player.InventoryItem(action_bar2[button].inv_x, action_bar2[button].inv_y).BaseItem].Type == (int)Global.ITEM_TYPE.FOOD)
                {
                    InventoryController.EatFood(World.player.InventoryItem(action_bar2[button].inv_x, action_bar2[button].inv_y), new Point(action_bar2[button].inv_x, action_bar2[button].inv_y), true);
                    InventoryController.CheckInventory();
                    World.player.UpdatePlayer();
                    if (World.player.InventoryItem(action_bar2[button].inv_x, action_bar2[button].inv_y).StackSize <= 0)
                    {
                        action_bar2[button].Clear();
                    }
                }
                //Equippable Items
                else if (InventoryController.item_list[World.player.InventoryItem(action_bar2[button].inv_x, action_bar2[button].inv_y).BaseItem].Type >= Global.TYPE_WEAPON 
                    && InventoryController.item_list[World.player.InventoryItem(action_bar2[button].inv_x, action_bar2[button].inv_y).BaseItem].Type <= Global.TYPE_RING)
                {
                    InventoryController.EquipItem(World.player.InventoryItem(action_bar2[button].inv_x, action_bar2[button].inv_y), new Point(action_bar2[button].inv_x, action_bar2[button].inv_y));
                    InventoryController.CheckInventory();
                    World.player.CalcStats();
                    if (World.player.InventoryItem(action_bar2[button].inv_x, action_bar2[button].inv_y).StackSize <= 0)
                    {
                        action_bar2[button].Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Makes the slot's index the player's current spell and sets the current ability to -1, so
        /// only one of the two is selected at a time. It then records the bar and button for Draw's
        /// highlight and refreshes the mouse image.
        /// </summary>
        public static void SetSpell(int bar, int button)
        {
            // If bar is neither 1 nor 2, index stays 0, and spell 0 is selected with no slot
            // lookup.
            int index = 0;

            if (bar == 1)
                index = action_bar1[button].index;
            else if (bar == 2)
                index = action_bar2[button].index;

            World.player.CurrentSpell = index;
            World.player.CurrentAbility = -1;
            active_bar = bar;
            active_button = button;
            GameInput.UpdateMouseImage();
        }

        /// <summary>
        /// Selects an ability the way SetSpell selects a spell, but first applies a weapon gate.
        /// Skill 38 is accepted at once, Skill 3 to 11 inclusive needs the base item at equipped
        /// position (0, 0) to have the same Skill, and any other Skill is accepted. On a mismatch
        /// the current spell, ability and highlight are left unchanged and a red message is shown
        /// instead.
        /// </summary>
        public static void SetAbility(int bar, int button)
        {
            int index = 0;

            if (bar == 1)
                index = action_bar1[button].index;
            else if (bar == 2)
                index = action_bar2[button].index;

            if (AbilityController.ability_list[index].Skill == 38)//Soul Attack Special
            {
                World.player.CurrentAbility = index;
                World.player.CurrentSpell = -1;
                active_bar = bar;
                active_button = button;
                GameInput.UpdateMouseImage();
            }
            else
            {
                if (AbilityController.ability_list[index].Skill >= 3 && AbilityController.ability_list[index].Skill <= 11)
                {
                    // E.g. an ability with Skill 5 is selected when the equipped base item's Skill
                    // is 5, and the message appears when that item's Skill is 2.
                    if (InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Skill == AbilityController.ability_list[index].Skill)
                    {
                        World.player.CurrentAbility = index;
                        World.player.CurrentSpell = -1;
                        active_bar = bar;
                        active_button = button;
                        GameInput.UpdateMouseImage();
                    }
                    else
                    {
                        MessageWindow.AddMessage("Cannot use, wrong weapon type equipped.", Color.Red);
                    }
                }
                else
                {
                    World.player.CurrentAbility = index;
                    World.player.CurrentSpell = -1;
                    active_bar = bar;
                    active_button = button;
                    GameInput.UpdateMouseImage();
                }
            }
        }

        /// <summary>
        /// Draws both bar backgrounds, then for each column i from 0 to 9 draws bar 1's slot
        /// followed by bar 2's slot. A slot sits at its bar location plus i * 37 pixels across,
        /// inset by 3 pixels; e.g. bar 1 slot 4 is drawn at x = action_bar1_loc.X + 151, y =
        /// action_bar1_loc.Y + 3.
        /// </summary>
        public static void Draw(SpriteBatch sb)
        {
            sb.Draw(Graphics.action_bar, action_bar1_loc, Color.White);
            sb.Draw(Graphics.action_bar, action_bar2_loc, Color.White);

            for (int i = 0; i < 10; i++)
            {
                if (action_bar1[i].index > -1)
                {

                    // The yellow border for the active slot is drawn before that slot's icon.
                    if (active_bar == 1 && active_button == i)
                        sb.Draw(Graphics.inventory_border, new Vector2(action_bar1_loc.X + (active_button * 37) + 3, action_bar1_loc.Y + 3), Color.Yellow);

                    //Spells
                    if (action_bar1[i].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL)
                    {
                        // The spell's ImageLarge rectangle is the source region within the spells
                        // sheet.
                        sb.Draw(Graphics.spells, new Vector2(action_bar1_loc.X + (i * 37) + 3, action_bar1_loc.Y + 3), SpellController.spell_list[action_bar1[i].index].ImageLarge, Color.White);
                    }
                    //Items
                    else if (action_bar1[i].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && action_bar1[i].inv_x > -1 && action_bar1[i].inv_y > -1)
                    {
                        // The icon comes from the base item's ImageLarge within the items_large
                        // sheet, and the stack size is re-read from the inventory on each draw.
                        sb.Draw(Graphics.items_large, new Vector2(action_bar1_loc.X + (i * 37) + 3, action_bar1_loc.Y + 3), InventoryController.item_list[World.player.InventoryItem(action_bar1[i].inv_x, action_bar1[i].inv_y).BaseItem].ImageLarge, Color.White);
                        // The count is drawn twice, black one pixel down and right and then silver
                        // at the slot corner, so the silver text has a dark shadow.
                        sb.DrawString(Graphics.fontSmallBold, World.player.InventoryItem(action_bar1[i].inv_x, action_bar1[i].inv_y).StackSize.ToString(), new Vector2(action_bar1_loc.X + (i * 37) + 4, action_bar1_loc.Y + 4), Color.Black);
                        sb.DrawString(Graphics.fontSmallBold, World.player.InventoryItem(action_bar1[i].inv_x, action_bar1[i].inv_y).StackSize.ToString(), new Vector2(action_bar1_loc.X + (i * 37) + 3, action_bar1_loc.Y + 3), Color.Silver);
                    }
                    //Abilities
                    else if (action_bar1[i].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY)
                    {
                        // The ability's ImageLarge rectangle is the source region within the
                        // abilities sheet.
                        sb.Draw(Graphics.abilities, new Vector2(action_bar1_loc.X + (i * 37) + 3, action_bar1_loc.Y + 3), AbilityController.ability_list[action_bar1[i].index].ImageLarge, Color.White);
                    }
                    

                    
                }
                // Bar 2 follows the same rules as bar 1, using its own location and slots.
                if (action_bar2[i].index > -1)
                {
                    if (active_bar == 2 && active_button == i)
                        sb.Draw(Graphics.inventory_border, new Vector2(action_bar2_loc.X + (active_button * 37) + 3, action_bar2_loc.Y + 3), Color.Yellow);

                    //Spells
                    if (action_bar2[i].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_SPELL)
                    {
                        sb.Draw(Graphics.spells, new Vector2(action_bar2_loc.X + (i * 37) + 3, action_bar2_loc.Y + 3), SpellController.spell_list[action_bar2[i].index].ImageLarge, Color.White);
                    }
                    //Items
                    else if (action_bar2[i].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ITEM && action_bar2[i].inv_x > -1 && action_bar2[i].inv_y > -1)
                    {
                        sb.Draw(Graphics.items_large, new Vector2(action_bar2_loc.X + (i * 37) + 3, action_bar2_loc.Y + 3), InventoryController.item_list[World.player.InventoryItem(action_bar2[i].inv_x, action_bar2[i].inv_y).BaseItem].ImageLarge, Color.White);
                        sb.DrawString(Graphics.fontSmallBold, World.player.InventoryItem(action_bar2[i].inv_x, action_bar2[i].inv_y).StackSize.ToString(), new Vector2(action_bar2_loc.X + (i * 37) + 4, action_bar2_loc.Y + 4), Color.Black);
                        sb.DrawString(Graphics.fontSmallBold, World.player.InventoryItem(action_bar2[i].inv_x, action_bar2[i].inv_y).StackSize.ToString(), new Vector2(action_bar2_loc.X + (i * 37) + 3, action_bar2_loc.Y + 3), Color.Silver);
                    }
                    //Abilities
                    else if (action_bar2[i].type == (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY)
                    {
                        sb.Draw(Graphics.abilities, new Vector2(action_bar2_loc.X + (i * 37) + 3, action_bar2_loc.Y + 3), AbilityController.ability_list[action_bar2[i].index].ImageLarge, Color.White);
                    }

                }
            }
        }
    }
}
