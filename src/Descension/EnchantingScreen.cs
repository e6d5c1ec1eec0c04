/*
 * Runs the enchanting window. Initialize lays out fixed positions, builds the buttons and opens on
 * the pre category. CheckInput runs each frame: it reads the keyboard and mouse, switches
 * categories, picks a cell in the item grid, moves through the list with the scroll wheel and
 * applies an enchantment. Draw renders the title, background, buttons, enchant list, detail panel
 * and item grid. The state is shared: UpdateEnchantmentsShown fills enchantments_shown for the
 * current category. SelectEnchantment then sets selected_enchantment from
 * selected_enchantment_index and rebuilds bonus_strings and enchantable_items, so it must run
 * after every change to the list or the index. EnchantItem writes the chosen enchant into a player
 * item and takes the components out of the inventory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.IO.IsolatedStorage;
using ProjectMercury;


namespace Descension
{
    /// <summary>
    /// All state is static and is never reset when the window closes, so the selection, scroll
    /// position and lists carry over to the next time it opens. Initialize sets the initialized
    /// flag, but this class never reads it.
    /// </summary>
    public static class EnchantingScreen
    {
        //Variables

        private static int enchantment_list_offset = 0;
        /// <summary>
        /// Holds PLUS_ENCHANT, PRE_ENCHANT or POST_ENCHANT. CheckInput assigns the clicked button's
        /// index here directly, so the order of category_buttons must match these constants.
        /// </summary>
        private static int selected_category = 0;

        private static string title = "Enchanting Screen";
        public static bool initialized = false;

        /// <summary>
        /// Vertical drawing cursor shared by every draw method; each one resets it to its own
        /// starting y before use.
        /// </summary>
        private static int draw_y = 0;
        /// <summary>
        /// Height in pixels of one row in the enchant list and of one line in the bonus column.
        /// </summary>
        private static int space = 16;

        //Mouse values
        private static int mouse_x = 0;
        private static int mouse_y = 0;

        //Recipe font colors
        private static Color sel_craft_color = Color.White;
        private static Color sel_comp_color = Color.White;
        private static Color sel_skill_color = Color.White;

        /// <summary>
        /// List-row colours, recomputed for each row as it is drawn, using the same green/red and
        /// white/gray rules as the detail panel.
        /// </summary>
        private static Color list_comp_color = Color.White;
        private static Color list_skill_color = Color.White;
        private static Color list_name_color = Color.White;

        //Enchantment Categories
        private const int PLUS_ENCHANT = 0;
        private const int PRE_ENCHANT = 1;
        private const int POST_ENCHANT = 2;

        //GUI
        private static Enchant selected_enchantment;
        /// <summary>
        /// Position within enchantments_shown, not within the source array. EnchantItem stores this
        /// value plus one for pre and post enchants.
        /// </summary>
        private static int selected_enchantment_index;

        /// <summary>
        /// Top-left of the enchant list. The column headers are drawn 20 pixels above this y.
        /// </summary>
        private static int enchantments_start_x;
        private static int enchantments_start_y;

        /// <summary>
        /// Column x offsets measured from enchantments_start_x, for name, skill, type and
        /// components.
        /// </summary>
        private static int enchantment_name_offset;
        private static int enchantment_skill_offset;
        private static int enchantment_item_type_offset;
        private static int enchantment_requires_offset;
        /// <summary>
        /// The entries of the current category whose name is not blank, in the same order as the
        /// source array.
        /// </summary>
        private static List<Enchant> enchantments_shown = new List<Enchant>();

        /// <summary>
        /// Top-left of the detail panel for the selected enchant.
        /// </summary>
        private static int selected_enchantment_start_x;
        private static int selected_enchantment_start_y;

        /// <summary>
        /// Origin of the item grid: 7 columns of 37-pixel cells. The same numbers are used by the
        /// click test, the hover test and drawing.
        /// </summary>
        private static int item_to_enchant_start_x;
        private static int item_to_enchant_start_y;
        /// <summary>
        /// Index into enchantable_items, or -1 when UpdateEnchantableItems finds no fitting item.
        /// </summary>
        private static int selected_item_to_enchant;

        //Values for buttons
        private static List<Button> category_buttons = new List<Button>();

        //button to close screen
        private static Button done = new Button();

        //button to enchant
        private static Button enchant = new Button();

        //Bonus Strings
        private static List<string> bonus_strings = new List<string>();

        //Values for items to enchant.
        private static List<ItemToEnchant> enchantable_items = new List<ItemToEnchant>();

        //Window location
        private static Point window_loc;

        /// <summary>
        /// Reads texture sizes from Graphics and entries from InventoryController and World.player,
        /// so it must run after those are loaded and before the first CheckInput or Draw. Each call
        /// adds three more buttons to category_buttons.
        /// </summary>
        public static void Initialize() 
        {

            initialized = true;

            window_loc = Point.Zero;
            enchantments_start_x = window_loc.X;
            enchantments_start_y = window_loc.Y + 50;

            enchantment_name_offset = 10;
            enchantment_skill_offset = 120;
            enchantment_item_type_offset = 160;
            enchantment_requires_offset = 275;

            selected_enchantment_start_x = window_loc.X + 24;
            selected_enchantment_start_y = window_loc.Y + 225;


            item_to_enchant_start_x = window_loc.X + 400;
            item_to_enchant_start_y = window_loc.Y + 250;

            // The default category must agree with category_buttons[1].Selected set at the end of
            // this method.
            selected_category = PRE_ENCHANT;
            // The list has to be filled before SelectEnchantment, which reads from it.
            UpdateEnchantmentsShown();
            selected_enchantment_index = 0;

            // The first pre enchant is selected with its bonus text and fitting items, as a click on
            // it does.
            SelectEnchantment();

            // This runs after SelectEnchantment, so it replaces the -1 that UpdateEnchantableItems
            // sets when no item fits. EnchantItem still checks the index against
            // enchantable_items.Count.
            selected_item_to_enchant = 0;

            //Buttons for main screen.

            if (Global.SCREEN_WIDTH == 1366)
            {
                enchant = new Button(new Rectangle(475, 500, Graphics.menu_button.Width, Graphics.menu_button.Height), "Enchant", Graphics.menu_button, Graphics.menu_button_dark, Graphics.menu_button, Graphics.fontLargeBold);
                done = new Button(new Rectangle(625, 500, Graphics.menu_button.Width, Graphics.menu_button.Height), "Done", Graphics.menu_button, Graphics.menu_button_dark, Graphics.menu_button, Graphics.fontLargeBold);
            }
            else if (Global.SCREEN_WIDTH == 1024)
            {
                enchant = new Button(new Rectangle(475, 500, Graphics.menu_button.Width, Graphics.menu_button.Height), "Enchant", Graphics.menu_button, Graphics.menu_button_dark, Graphics.menu_button, Graphics.fontLargeBold);
                done = new Button(new Rectangle(625, 500, Graphics.menu_button.Width, Graphics.menu_button.Height), "Done", Graphics.menu_button, Graphics.menu_button_dark, Graphics.menu_button, Graphics.fontLargeBold);
            }

            // DrawGUIElements sets Enabled again on each frame that has both an enchant and an
            // item selected.
            enchant.Enabled = true;

            //Buttons for category selection.
            //Item type
            int small_button_width = Graphics.large_button_selected.Width;
            int small_button_height = Graphics.large_button_selected.Height;
            Texture2D selected = Graphics.large_button_selected;
            Texture2D not_selected = Graphics.large_button_not_selected;
            Texture2D hover = Graphics.large_button_hover;
            category_buttons.Add(new Button(new Rectangle(150, 5, small_button_width, small_button_height), "Plus Enchants", selected, not_selected, hover, Graphics.fontSmallBold));
            category_buttons.Add(new Button(new Rectangle(275, 5, small_button_width, small_button_height), "Pre Enchants", selected, not_selected, hover, Graphics.fontSmallBold));
            category_buttons.Add(new Button(new Rectangle(400, 5, small_button_width, small_button_height), "Post Enchants", selected, not_selected, hover, Graphics.fontSmallBold));

            // Index 1 is the Pre button, which matches the default selected_category.
            category_buttons[1].Selected = true;
        }

        /// <summary>
        /// Call once per frame while the window is open. It updates hover states first, then treats
        /// a left-button release as a click; the scroll wheel is read only on frames without a
        /// release.
        /// </summary>
        public static void CheckInput() 
        {
            // Set on every call. Nothing in this class clears it, and OnCancel does not clear it
            // either.
            Global.paused = true;

            mouse_x = GameInput.MouseCurrent.X;
            mouse_y = GameInput.MouseCurrent.Y;

            #region KEYBOARD
            // Comparing with the previous keyboard state makes a held key act only once, on the
            // frame it goes down.
            if (GameInput.KeyboardCurrent.IsKeyDown(Keys.F12) && GameInput.KeyboardPrevious.IsKeyUp(Keys.F12))
            {
                Graphics.graphics.ToggleFullScreen();
            }
            else if (GameInput.KeyboardCurrent.IsKeyDown(Keys.Escape) && GameInput.KeyboardPrevious.IsKeyUp(Keys.Escape))
            {
                OnCancel(PlayerIndex.One);
            }
            #endregion

            #region MOUSE

            //handling GUI over buttons.
            if (mouse_x >= enchant.Source.X && mouse_x <= enchant.Source.X + enchant.Source.Width &&
            mouse_y >= enchant.Source.Y && mouse_y <= enchant.Source.Y + enchant.Source.Height)
            {
                enchant.Hover = true;
                enchant.Selected = true;
            }
            else
            {
                enchant.Hover = false;
                enchant.Selected = false;
            }

            if (mouse_x >= done.Source.X && mouse_x <= done.Source.X + done.Source.Width &&
            mouse_y >= done.Source.Y && mouse_y <= done.Source.Y + done.Source.Height)
            {
                done.Hover = true;
                done.Selected = true;
            }
            else
            {
                done.Hover = false;
                done.Selected = false;
            }            

            // Category buttons only get Hover here. Their Selected state comes from clicks and
            // from the loop at the end of this method.
            for (int i = 0; i < category_buttons.Count; i++)
            {
                if (mouse_x >= category_buttons[i].Source.X && mouse_x <= category_buttons[i].Source.X + category_buttons[i].Source.Width
                    && mouse_y >= category_buttons[i].Source.Y && mouse_y <= category_buttons[i].Source.Y + category_buttons[i].Source.Height)
                {
                    category_buttons[i].Hover = true;
                }
                else
                {
                    category_buttons[i].Hover = false;
                }
            }


            //Left mouse button click
            if (GameInput.MouseCurrent.LeftButton == ButtonState.Released &&
                GameInput.MousePrevious.LeftButton == ButtonState.Pressed)
            {
                // Enchant and done exclude each other, but the category and grid checks below
                // still run for the same click.
                if (mouse_x >= enchant.Source.X && mouse_x <= enchant.Source.X + enchant.Source.Width &&
                    mouse_y >= enchant.Source.Y && mouse_y <= enchant.Source.Y + enchant.Source.Height)                     
                {
                    EnchantItem();
                }                
                else if (mouse_x >= done.Source.X && mouse_x <= done.Source.X + done.Source.Width &&
                    mouse_y >= done.Source.Y && mouse_y <= done.Source.Y + done.Source.Height)
                {
                    OnCancel(PlayerIndex.One);
                }

                // Clicking a category resets the selection and scroll to the top, then refills the
                // list for the new category.
                for (int i = 0; i < category_buttons.Count; i++)
                {
                    if (mouse_x >= category_buttons[i].Source.X && mouse_x <= category_buttons[i].Source.X + category_buttons[i].Source.Width
                        && mouse_y >= category_buttons[i].Source.Y && mouse_y <= category_buttons[i].Source.Y + category_buttons[i].Source.Height)
                    {
                        category_buttons[i].Selected = true;
                        selected_category = i;

                        // This runs before the list is refilled, so it takes the first entry of
                        // the previous category. The lines below replace it in both branches.
                        if (enchantments_shown.Count > 0)
                            selected_enchantment = enchantments_shown[0];

                        selected_enchantment_index = 0;
                        enchantment_list_offset = 0;

                        UpdateEnchantmentsShown();

                        // For an empty category selected_enchantment becomes null, which hides the
                        // detail panel and the enchant button.
                        if (enchantments_shown.Count > 0)
                            SelectEnchantment();
                        else
                            selected_enchantment = null;
                    }
                }

                // Hit test for the 7 by 7 grid of 37-pixel cells; the bounds are exclusive on
                // every edge.
                if (GameInput.MouseCurrent.X > item_to_enchant_start_x && GameInput.MouseCurrent.X < item_to_enchant_start_x + (7 * 37) &&
                    GameInput.MouseCurrent.Y > item_to_enchant_start_y && GameInput.MouseCurrent.Y < item_to_enchant_start_y + (7 * 37))
                {
                    if (enchantable_items.Count > 0)
                    {
                        // Example: a click 80 pixels right of and 40 pixels below the grid origin
                        // gives wMod = 80 / 37 = 2 and hMod = 40 / 37 = 1, so new_index = 1 * 7 +
                        // 2 = 9.
                        int wMod = (GameInput.MouseCurrent.X - item_to_enchant_start_x) / 37;
                        int hMod = (GameInput.MouseCurrent.Y - item_to_enchant_start_y) / 37;

                        int new_index = (hMod * 7) + wMod;

                        // A cell with no item behind it leaves the previous selection unchanged.
                        if (new_index < enchantable_items.Count)
                            selected_item_to_enchant = new_index;
                    }
                }

            }
            else if (GameInput.Change < 0)
            {

                ScrollUp(1);

            }
            else if (GameInput.Change > 0)
            {

                ScrollDown(1);

            }

            // Clears Selected on every category button except selected_category, so after a click
            // only the clicked button stays marked.
            for (int i = 0; i < category_buttons.Count; i++)
            {
                if (!(selected_category == i))
                    category_buttons[i].Selected = false;
            }
            #endregion

        }

        /// <summary>
        /// Only clears the GUI flag that shows this window; playerIndex is not used and
        /// Global.paused is left as CheckInput set it.
        /// </summary>
        public static void OnCancel(PlayerIndex playerIndex)
        {
            GUI.draw_enchanting_window = false;
        }

        public static void OnAccept(PlayerIndex playerIndex)
        {

        }

        /// <summary>
        /// Draws, in order, the title, the window background, the buttons, the enchant list, the
        /// detail panel, the item grid and finally the cursor.
        /// </summary>
        public static void Draw(SpriteBatch sb)
        {
            SpriteFont font = Graphics.fontLargeBold;

            // The title is centred horizontally. Its origin is half the measured string, so
            // scaling by 1.25 grows it around its centre.
            Vector2 TitleLocation = new Vector2(Graphics.graphics.GraphicsDevice.Viewport.Width / 2, 30);
            Vector2 TitleOrigin = font.MeasureString(title) / 2;

            float TitleScale = 1.25f;

            // A gray copy offset 2 pixels down and right is drawn before the white title to give
            // it a shadow.
            sb.DrawString(font, title,
                new Vector2(TitleLocation.X + 2, TitleLocation.Y + 2),
                Color.Gray, 0, TitleOrigin, TitleScale,
                SpriteEffects.None, 0);
            sb.DrawString(font, title,
                TitleLocation,
                Color.White, 0, TitleOrigin, TitleScale,
                SpriteEffects.None, 0);

            // The whole crafting_window texture is drawn at window_loc as the panel background.
            sb.Draw(Graphics.crafting_window, new Vector2(window_loc.X, window_loc.Y), new Rectangle(0, 0, Graphics.crafting_window.Width, Graphics.crafting_window.Height), Color.White);

            DrawGUIElements(sb);

            DrawEnchantmentList(sb);
            DrawSelectedRecipe(sb);
            DrawItemToEnchant(sb);

            // A 31 by 31 region from the top-left of the cursor texture, drawn at the last mouse
            // position read by CheckInput.
            sb.Draw(Graphics.mouse_cursor, new Vector2(mouse_x, mouse_y), new Rectangle(0, 0, 31, 31), Color.White);
        }

        /// <summary>
        /// Draws the column headers, the highlight bar and border, then up to ten rows starting at
        /// enchantment_list_offset, with each row's component list laid out to the right.
        /// </summary>
        private static void DrawEnchantmentList(SpriteBatch sb)
        {
            sb.DrawString(Graphics.fontMediumBold, "Enchantment", new Vector2(enchantments_start_x + enchantment_name_offset, enchantments_start_y - 20), Color.White);
            sb.DrawString(Graphics.fontMediumBold, "Skill", new Vector2(enchantments_start_x + enchantment_skill_offset, enchantments_start_y - 20), Color.White);
            sb.DrawString(Graphics.fontMediumBold, "Type", new Vector2(enchantments_start_x + enchantment_item_type_offset, enchantments_start_y - 20), Color.White);
            sb.DrawString(Graphics.fontMediumBold, "Components", new Vector2(enchantments_start_x + enchantment_requires_offset, enchantments_start_y - 20), Color.White);

            draw_y = enchantments_start_y;

            // Draw selection background.
            sb.Draw(Graphics.crafting_window_selection, new Vector2(enchantments_start_x + 3, (draw_y + 1) + (selected_enchantment_index * space) - (enchantment_list_offset * space)), new Rectangle(0, 0, Graphics.crafting_window_selection.Width, Graphics.crafting_window_selection.Height), Color.White);

            // Draw top layer image.
            sb.Draw(Graphics.recipe_list_border, new Vector2(enchantments_start_x + 3, enchantments_start_y - 1), new Rectangle(0, 0, Graphics.recipe_list_border.Width, Graphics.recipe_list_border.Height), Color.White);

            // Draw the items. Only draw the first 10 items.
            // Enchantment index is offset by the enchantment_list_offset so each enchant shown is the one actually selected.
            for (int i = 0; i < 10; i++)
            {
                // A row with no entry behind it is skipped, and draw_y does not advance for it.
                if ((i + enchantment_list_offset) >= 0 && (i + enchantment_list_offset) < enchantments_shown.Count)
                {
                    // Name and type turn green only when CanCastEnchant passes, which needs both
                    // the skill and every component. The skill column turns gray when the skill is
                    // below the requirement.
                    if (CanCastEnchant(enchantments_shown[i + enchantment_list_offset]))
                        list_name_color = Color.Green;
                    else
                        list_name_color = Color.Red;

                    if (World.player.Skill[(int)Skills.Enchanting] >= enchantments_shown[i + enchantment_list_offset].SkillRequired)
                        list_skill_color = Color.White;
                    else
                        list_skill_color = Color.Gray;

                    // Draw the item name
                    sb.DrawString(Graphics.fontTiny, enchantments_shown[i + enchantment_list_offset].Name, new Vector2(enchantments_start_x + enchantment_name_offset, draw_y + 3), list_name_color);

                    //Draw the skill required
                    sb.DrawString(Graphics.fontTiny, enchantments_shown[i + enchantment_list_offset].SkillRequired.ToString(), new Vector2(enchantments_start_x + enchantment_skill_offset + 15, draw_y + 3), list_skill_color);

                    //Draw the item type
                    sb.DrawString(Graphics.fontTiny, Global.EnchantTypeNames[enchantments_shown[i + enchantment_list_offset].Type], new Vector2(enchantments_start_x + enchantment_item_type_offset, draw_y + 3), list_name_color);

                    // Draw each component.
                    int list_comp_offset = enchantments_start_x + enchantment_requires_offset;
                    // add_offset holds the width of the previous component string plus 3 pixels
                    // and is added before every string after the first. Example: if the first
                    // string measures 40 pixels, the second starts 43 pixels to its right.
                    int add_offset = 0;

                    for (int j = 0; j < enchantments_shown[i + enchantment_list_offset].Component.Count; j++)
                    {
                        // Each component is coloured on its own, green when the inventory holds
                        // its required count.
                        if (HasComponent(enchantments_shown[i + enchantment_list_offset], j, enchantments_shown[i + enchantment_list_offset].Number[j]))
                            list_comp_color = Color.Green;
                        else
                            list_comp_color = Color.Red;

                        if (j > 0)
                            list_comp_offset += add_offset;

                        // Component[j] is an index into InventoryController.item_list and
                        // Number[j] is its required count; the two lists are read in parallel.
                        string recipe_comp_string = InventoryController.item_list[enchantments_shown[i + enchantment_list_offset].Component[j]].Name + " x" + enchantments_shown[i + enchantment_list_offset].Number[j];

                        add_offset = (int)Graphics.fontTiny.MeasureString(recipe_comp_string).X + 3;

                        sb.DrawString(Graphics.fontTiny, recipe_comp_string, new Vector2(list_comp_offset, draw_y + 3), list_comp_color);
                    }

                    draw_y += space;
                }
            }
        }

        /// <summary>
        /// Draws the detail panel: name, skill requirement, a component column with icons, and the
        /// bonus column 200 pixels to the right. Nothing is drawn when selected_enchantment is
        /// null.
        /// </summary>
        private static void DrawSelectedRecipe(SpriteBatch sb)
        {
            if (selected_enchantment != null)
            {
                if (CanCastEnchant(selected_enchantment))
                    sel_craft_color = Color.Green;
                else
                    sel_craft_color = Color.Red;

                if (World.player.Skill[(int)Skills.Enchanting] >= selected_enchantment.SkillRequired)
                    sel_skill_color = Color.White;
                else
                    sel_skill_color = Color.Gray;

                //Draw the item name.
                sb.DrawString(Graphics.fontMediumBold, selected_enchantment.Name, new Vector2(selected_enchantment_start_x, selected_enchantment_start_y), sel_craft_color);

                //Draw the skill requirement.
                sb.DrawString(Graphics.fontSmallBold, "Skill Required - ", new Vector2(selected_enchantment_start_x, selected_enchantment_start_y + 25), Color.White);

                // The label is measured so the value text starts right where the label ends.
                int skill_name_width = (int)Graphics.fontSmallBold.MeasureString("Skill Required - ").X;
                // Shows the Enchanting skill name, the player's current skill and the required
                // skill as current/required.
                sb.DrawString(Graphics.fontSmallBold, Global.SkillNames[(int)Skills.Enchanting] + " - " + World.player.Skill[(int)Skills.Enchanting] + "/" + selected_enchantment.SkillRequired, new Vector2(selected_enchantment_start_x + skill_name_width, selected_enchantment_start_y + 25), sel_skill_color);

                //Draw the "Components" and "Bonuses"
                sb.DrawString(Graphics.fontSmallBold, "Components", new Vector2(selected_enchantment_start_x, selected_enchantment_start_y + 50), Color.White);
                sb.DrawString(Graphics.fontSmallBold, "Bonuses", new Vector2(selected_enchantment_start_x + 200, selected_enchantment_start_y + 50), Color.White);

                //Draw components
                draw_y = selected_enchantment_start_y + 75;
                for (int i = 0; i < selected_enchantment.Component.Count; i++)
                {
                    if (HasComponent(selected_enchantment, i, selected_enchantment.Number[i]))
                        sel_comp_color = Color.Green;
                    else
                        sel_comp_color = Color.Red;

                    sb.Draw(Graphics.items_large, new Vector2(selected_enchantment_start_x, draw_y), InventoryController.item_list[selected_enchantment.Component[i]].ImageLarge, Color.White);
                    sb.DrawString(Graphics.fontSmall, InventoryController.item_list[selected_enchantment.Component[i]].Name + " x" + selected_enchantment.Number[i], new Vector2(selected_enchantment_start_x + 40, draw_y + 7), sel_comp_color);

                    draw_y += 34;
                }


                //Draw strings
                draw_y = selected_enchantment_start_y + 50 + space;
                for (int i = 0; i < bonus_strings.Count; i++)
                {
                    sb.DrawString(Graphics.fontSmall, bonus_strings[i], new Vector2(selected_enchantment_start_x + 200, draw_y), Color.White);
                    draw_y += space;
                }
            }

        }

        /// <summary>
        /// Draws each fitting item in a 7-wide grid of 37-pixel cells: a slot background, then the
        /// icon inset 3 pixels and tinted by its material. Weapons and shields take their tint from
        /// weapon_materials, and every other type from armor_materials.
        /// </summary>
        private static void DrawItemToEnchant(SpriteBatch sb) 
        {
            draw_y = item_to_enchant_start_y;

            Vector2 location = Vector2.Zero;

            //Drawing Items
            for (int i = 0; i < enchantable_items.Count; i++)
            {
                // Example: i = 9 gives column 9 % 7 = 2 and row 9 / 7 = 1, so the cell is 74
                // pixels right of and 37 pixels below the grid origin.
                location.X = item_to_enchant_start_x + (((i) % 7) * 37);
                location.Y = draw_y + ((i / 7) * 37);

                sb.Draw(Graphics.inv_slot, location, Color.White);

                if ((InventoryController.item_list[enchantable_items[i].item.BaseItem].Type == (int)ItemTypes.Weapon ||
                    InventoryController.item_list[enchantable_items[i].item.BaseItem].Type == (int)ItemTypes.Shield))
                    sb.Draw(Graphics.items_large, new Vector2(location.X + 3, location.Y + 3), InventoryController.item_list[enchantable_items[i].item.BaseItem].ImageLarge, InventoryController.weapon_materials[enchantable_items[i].item.Material].MatColor);
                else
                    sb.Draw(Graphics.items_large, new Vector2(location.X + 3, location.Y + 3), InventoryController.item_list[enchantable_items[i].item.BaseItem].ImageLarge, InventoryController.armor_materials[enchantable_items[i].item.Material].MatColor);

                // Works out the cell under the mouse the same way CheckInput does. When that cell
                // is item i, it writes the cell coordinates, the index and the item name 25 pixels
                // above the grid.
                if (GameInput.MouseCurrent.X > item_to_enchant_start_x && GameInput.MouseCurrent.X < item_to_enchant_start_x + (7 * 37) &&
                GameInput.MouseCurrent.Y > item_to_enchant_start_y && GameInput.MouseCurrent.Y < item_to_enchant_start_y + (7 * 37))
                {
                    int wMod = (GameInput.MouseCurrent.X - item_to_enchant_start_x) / 37;
                    int hMod = (GameInput.MouseCurrent.Y - item_to_enchant_start_y) / 37;

                    int new_index = (hMod * 7) + wMod;

                    if (new_index == i)
                    {
                        sb.DrawString(Graphics.fontSmallBold, "w:" + wMod + " h:" + hMod + " index: " + new_index, new Vector2(item_to_enchant_start_x, item_to_enchant_start_y - 25), Color.White);
                        sb.DrawString(Graphics.fontSmallBold, enchantable_items[i].item.GetItemName(false), new Vector2(item_to_enchant_start_x + 150, item_to_enchant_start_y - 25), Color.White);
                    }
                }

                // Draw selection	
                if (selected_item_to_enchant > -1)
                {
                    int x = item_to_enchant_start_x + ((selected_item_to_enchant % 7) * 37);
                    int y = item_to_enchant_start_y + ((selected_item_to_enchant / 7) * 37);
                    sb.Draw(Graphics.inv_slot_selected, new Vector2(x, y), Color.White);
                }
            }
        }

        //Draws all the gui elements.
        private static void DrawGUIElements(SpriteBatch sb)
        {
            for (int i = 0; i < category_buttons.Count; i++)
            {
                category_buttons[i].Draw(sb);
            }

            if (selected_item_to_enchant != -1 && selected_enchantment != null)
            {
                // CanCastEnchant reads selected_enchantment's fields, so this is skipped when no
                // enchantment is selected.
                if (CanCastEnchant(selected_enchantment))
                {
                    enchant.Draw(sb);
                    enchant.Enabled = true;
                }
                else
                {
                    enchant.Enabled = false;
                }
            }

            done.Draw(sb);
        }

        //Check whether the player has the required components for a recipe
        public static bool CanCastEnchant(Enchant enchantment)
        {
            bool enchantable = true;
            bool[] has_component = new bool[enchantment.Component.Count];
            for (int i = 0; i < has_component.Length; i++)
            {
                has_component[i] = false;
            }

            if (World.player.Skill[(int)Skills.Enchanting] >= enchantment.SkillRequired)
            {
                for (int i = 0; i < enchantment.Component.Count; i++)
                {
                    // Each component is checked on its own with HasItems. When the same item
                    // appears twice, each entry is compared to the whole inventory rather than to
                    // a combined total.
                    has_component[i] = InventoryController.HasItems(enchantment.Component[i], enchantment.Number[i]);
                }
            }

            for (int i = 0; i < has_component.Length; i++)
            {
                if (!has_component[i])
                    enchantable = false;
            }

            return enchantable;
        }

        //Checks whether the player has a certain number of a component.
        public static bool HasComponent(Enchant enchantment, int comp, int num)
        {
            return InventoryController.HasItems(enchantment.Component[comp], num);
        }

        /// <summary>
        /// Clears the list and refills it from the source array of the current category, skipping
        /// entries whose Name equals Global.EMPTY_STRING or the empty string. The source order is
        /// kept. Any other category value leaves the list empty.
        /// </summary>
        private static void UpdateEnchantmentsShown()
        {
            enchantments_shown.Clear();

            if (selected_category == PLUS_ENCHANT)
            {
                for (int i = 0; i < Global.ENCHANTS_PLUS_SIZE; i++)
                {
                    if (InventoryController.enchants_plus[i].Name != Global.EMPTY_STRING && InventoryController.enchants_plus[i].Name != "")
                    {
                        enchantments_shown.Add(InventoryController.enchants_plus[i]);
                    }
                }
            }
            else if (selected_category == PRE_ENCHANT)
            {
                for (int i = 0; i < Global.ENCHANTS_PRE_SIZE; i++)
                {
                    if (InventoryController.enchants_pre[i].Name != Global.EMPTY_STRING && InventoryController.enchants_pre[i].Name != "")
                    {
                        enchantments_shown.Add(InventoryController.enchants_pre[i]);
                    }
                }
            }
            else if (selected_category == POST_ENCHANT)
            {
                for (int i = 0; i < Global.ENCHANTS_POST_SIZE; i++)
                {
                    if (InventoryController.enchants_post[i].Name != Global.EMPTY_STRING && InventoryController.enchants_post[i].Name != "")
                    {
                        enchantments_shown.Add(InventoryController.enchants_post[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Used after every change to the index or the list. It sets selected_enchantment and
        /// rebuilds the bonus lines and the fitting items. With an empty list it changes nothing,
        /// so the previous selection stays.
        /// </summary>
        private static void SelectEnchantment()
        {
            if (enchantments_shown.Count > 0 && selected_enchantment_index >= 0 && selected_enchantment_index <= enchantments_shown.Count)
            {
                selected_enchantment = enchantments_shown[selected_enchantment_index];

                UpdateBonusStrings(selected_enchantment);
                UpdateEnchantableItems(selected_enchantment);
            }
        }

        //Creates a format for user viewing.
        private static void UpdateBonusStrings(Enchant enchantment)
        {
            string bonus = "";
            bonus_strings.Clear();
            for (int i = 0; i < 6; i++)
            {
                if (enchantment.BonusType[i] > -1)
                {
                    if (enchantment.BonusType[i] == (int)Global.BONUS_TYPE.STAT)
                    {
                        bonus = Global.StatNamesLong[enchantment.Bonus[i]];
                        if (enchantment.Amount[i] > 0)
                            bonus = bonus + " +";
                        else
                            bonus = bonus + " ";
                        bonus = bonus + enchantment.Amount[i];
                    }
                    else if (enchantment.BonusType[i] == (int)Global.BONUS_TYPE.SKILL)
                    {
                        bonus = Global.SkillNames[enchantment.Bonus[i]];
                        if (enchantment.Amount[i] > 0)
                            bonus = bonus + " +";
                        else
                            bonus = bonus + " ";
                        bonus = bonus + enchantment.Amount[i];
                    }
                    else if (enchantment.BonusType[i] == (int)Global.BONUS_TYPE.LIGHT)
                    {
                        bonus = Global.LightNames[enchantment.Bonus[i]] + " Light";
                    }

                    bonus_strings.Add(bonus);
                }
            }

        }

        //Find what items the player has equipped or in their backpack that fit the
        //requirements of the enchantment.
        private static void UpdateEnchantableItems(Enchant enchantment)
        {
            enchantable_items.Clear();

            for (int j = 0; j < Global.INVENTORY_HEIGHT; j++)
            {
                for (int x = 0; x < Global.INVENTORY_WIDTH; x++)
                {
                    // A BaseItem of 0 marks an empty slot, which is skipped.
                    if (World.player.InventoryItem(x, j).BaseItem > 0)
                    {
                        // Physical accepts every type numerically from Weapon through Ring, and
                        // Armor every type from Helmet through Ring. These range checks depend on
                        // the numeric order of ItemTypes.
                        if (enchantment.Type == (int)PrefixTypes.Physical)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type >= (int)ItemTypes.Weapon && InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type <= (int)ItemTypes.Ring)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Weapon)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Weapon)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.MeleeWeapon)
                        {
                            // Weapons are split by the Ranged flag. Bow also needs the item's
                            // Skill to be Archery, and Wand needs the Wand flag.
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Weapon && InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Ranged == false)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.RangedWeapon)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Weapon && InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Ranged == true)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Bow)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Weapon && InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Ranged == true && InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Skill == (int)Skills.Archery)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Wand)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Weapon && InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Ranged == true && InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Wand == true)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Shield)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Shield)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Armor)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type >= (int)ItemTypes.Helmet && InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type <= (int)ItemTypes.Ring)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Jewelry)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Amulet || InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Ring)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Cloak)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Cloak)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Robe)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Robe)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Boots)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Boots)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Plate)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Plate)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Gloves)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Gloves)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Leather)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Leather)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Mail)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Mail)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Amulet)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Amulet)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Ring)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Ring)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Helmet)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Helmet)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Book)
                        {
                            if (InventoryController.item_list[World.player.InventoryItem(x, j).BaseItem].Type == (int)ItemTypes.Book)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.InventoryItem(x, j), false, new Point(x, j)));
                            }
                        }
                    }
                }
            }

            //Check Equipped Items
            for (int j = 0; j < Global.EQUIPPED_ITEMS_HEIGHT; j++)
            {
                for (int x = 0; x < Global.EQUIPPED_ITEMS_WIDTH; x++)
                {
                    if (World.player.EquippedItem(x, j).BaseItem > 0)
                    {
                        if (enchantment.Type == (int)PrefixTypes.Physical)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type >= (int)ItemTypes.Weapon && InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type <= (int)ItemTypes.Ring)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Weapon)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Weapon)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.MeleeWeapon)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Weapon && InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Ranged == false)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.RangedWeapon)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Weapon && InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Ranged == true)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Bow)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Weapon && InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Ranged == true && InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Skill == (int)Skills.Archery)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Wand)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Weapon && InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Ranged == true && InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Wand == true)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Shield)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Shield)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Armor)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type >= (int)ItemTypes.Helmet && InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type <= (int)ItemTypes.Ring)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Jewelry)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Amulet || InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Ring)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Cloak)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Cloak)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Robe)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Robe)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Boots)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Boots)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Plate)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Plate)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Gloves)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Gloves)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Leather)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Leather)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Mail)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Mail)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Amulet)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Amulet)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Ring)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Ring)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Helmet)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Helmet)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                        else if (enchantment.Type == (int)PrefixTypes.Book)
                        {
                            if (InventoryController.item_list[World.player.EquippedItem(x, j).BaseItem].Type == (int)ItemTypes.Book)
                            {
                                enchantable_items.Add(new ItemToEnchant(World.player.EquippedItem(x, j), true, new Point(x, j)));
                            }
                        }
                    }
                }
            }

            // When items are found, selected_item_to_enchant keeps whatever value it had;
            // CheckInput and EnchantItem both compare it with Count before using it.
            if (enchantable_items.Count == 0)
                selected_item_to_enchant = -1;

        }

        /// <summary>
        /// Each iteration moves the selection down one, clamped to the last entry, and then
        /// refreshes it through SelectEnchantment. The view scrolls only once the index reaches row
        /// 9 and is not yet the last entry, and the offset is capped at Count - 10 so ten rows stay
        /// filled. Example with 15 entries: index 9, offset 0 becomes index 10, offset 1, still
        /// highlighted on row 9. With an empty list the index clamps to -1.
        /// </summary>
        private static void ScrollDown(int iterations)
        {
            for (int i = 0; i < iterations; i++)
            {
                if (selected_enchantment_index >= 9)
                { // Only scroll down the list if we aren't at the bottom or top.
                    // Only want to scroll down if we are at the end of the list.
                    if (selected_enchantment_index < enchantments_shown.Count - 1)
                    {
                        enchantment_list_offset++;

                        // Locks the offset down.
                        if (enchantment_list_offset > enchantments_shown.Count - 10)
                            enchantment_list_offset = enchantments_shown.Count - 10;
                    }
                }

                selected_enchantment_index++;

                // Keeps the index at the end of the list.
                if (selected_enchantment_index > enchantments_shown.Count - 1)
                {
                    selected_enchantment_index = enchantments_shown.Count - 1;
                }
            }

            SelectEnchantment();
        }

        /// <summary>
        /// Each iteration moves the selection up one; at the top both the index and the offset
        /// return to 0. The offset goes down only while the index is at most Count - 10. Example
        /// with 15 entries: index 5, offset 5 becomes index 4, offset 4, while index 14, offset 5
        /// becomes index 13 with the offset unchanged.
        /// </summary>
        private static void ScrollUp(int iterations)
        {
            // Scroll up by one.
            for (int i = 0; i < iterations; i++)
            {
                if (selected_enchantment_index <= enchantments_shown.Count - 10)
                { // Only scroll up the list if we aren't at the Top or top.
                    enchantment_list_offset--;

                    // Locks the offset up.
                    if (enchantment_list_offset < 0)
                        enchantment_list_offset = 0;
                }

                selected_enchantment_index--;

                // Keeps the index at the start of the list.
                if (selected_enchantment_index < 0)
                {
                    selected_enchantment_index = 0;
                    enchantment_list_offset = 0;
                }
            }

            SelectEnchantment();
        }

        /// <summary>
        /// Only when an item and an enchant are selected, the index is in range and the enchant can
        /// be cast, it writes the enchant id into the item in its original slot, recalculates
        /// rarity and value, and removes the components. CheckInventory runs on every call.
        /// </summary>
        private static void EnchantItem()
        {
            //Add Enchantment to Item.
            if (selected_item_to_enchant > -1 && selected_enchantment != null && enchantable_items.Count > 0 &&
                selected_item_to_enchant < enchantable_items.Count && CanCastEnchant(selected_enchantment))
            {
                // The equipped flag recorded by UpdateEnchantableItems decides whether the slot
                // refers to the equipped grid or the inventory grid.
                if (enchantable_items[selected_item_to_enchant].equipped)
                {
                    if (selected_category == PLUS_ENCHANT)
                    {
                        // The stored value is the enchant's index in
                        // InventoryController.enchants_plus, not its position in
                        // enchantments_shown, which skips the blank "no plus" entries.
                        World.player.EquippedItem(enchantable_items[selected_item_to_enchant].slot.X, enchantable_items[selected_item_to_enchant].slot.Y).PlusEnc = Array.IndexOf(InventoryController.enchants_plus, selected_enchantment);
                    }
                    else if (selected_category == PRE_ENCHANT)
                    {
                        // Pre and post enchants store the shown-list position plus one, which
                        // skips their blank entry 0.
                        World.player.EquippedItem(enchantable_items[selected_item_to_enchant].slot.X, enchantable_items[selected_item_to_enchant].slot.Y).PreEnc = selected_enchantment_index + 1;
                    }
                    else if (selected_category == POST_ENCHANT)
                    {
                        World.player.EquippedItem(enchantable_items[selected_item_to_enchant].slot.X, enchantable_items[selected_item_to_enchant].slot.Y).PostEnc = selected_enchantment_index + 1;
                    }

                    // Rarity and value are recalculated after the enchant field is set.
                    World.player.EquippedItem(enchantable_items[selected_item_to_enchant].slot.X, enchantable_items[selected_item_to_enchant].slot.Y).CalcRarity();
                    World.player.EquippedItem(enchantable_items[selected_item_to_enchant].slot.X, enchantable_items[selected_item_to_enchant].slot.Y).CalcValue();
                }
                else
                {
                    // Inventory items follow the same id rules as equipped ones: the source-array
                    // index for plus enchants, and the list position plus one for pre and post.
                    if (selected_category == PLUS_ENCHANT)
                    {
                        World.player.InventoryItem(enchantable_items[selected_item_to_enchant].slot.X, enchantable_items[selected_item_to_enchant].slot.Y).PlusEnc = Array.IndexOf(InventoryController.enchants_plus, selected_enchantment);
                    }
                    else if (selected_category == PRE_ENCHANT)
                    {
                        World.player.InventoryItem(enchantable_items[selected_item_to_enchant].slot.X, enchantable_items[selected_item_to_enchant].slot.Y).PreEnc = selected_enchantment_index + 1;
                    }
                    else if (selected_category == POST_ENCHANT)
                    {
                        World.player.InventoryItem(enchantable_items[selected_item_to_enchant].slot.X, enchantable_items[selected_item_to_enchant].slot.Y).PostEnc = selected_enchantment_index + 1;
                    }

                    World.player.InventoryItem(enchantable_items[selected_item_to_enchant].slot.X, enchantable_items[selected_item_to_enchant].slot.Y).CalcRarity();
                    World.player.InventoryItem(enchantable_items[selected_item_to_enchant].slot.X, enchantable_items[selected_item_to_enchant].slot.Y).CalcValue();
                }

                //Remove components

                for (int i = 0; i < selected_enchantment.Component.Count; i++)
                {
                    // The removed flag stops later stacks from being charged once one has paid.
                    // The scan runs column by column (x outer), so the first qualifying stack in
                    // that order pays. If no single stack holds enough, nothing is taken for that
                    // component.
                    bool removed = false;
                    for (int x = 0; x < Global.INVENTORY_WIDTH; x++)
                    {
                        for (int j = 0; j < Global.INVENTORY_HEIGHT; j++)
                        {
                            // The stack must hold at least the required count to be drawn from.
                            // The first matching stack that qualifies pays the full Number[i].
                            if (!removed && World.player.InventoryItem(x, j).BaseItem == selected_enchantment.Component[i] && World.player.InventoryItem(x, j).StackSize >= selected_enchantment.Number[i])
                            {
                                // A stack can drop to 0 here; CheckInventory is called after all
                                // the components are processed.
                                World.player.InventoryItem(x, j).StackSize -= selected_enchantment.Number[i];
                                removed = true;
                            }
                        }

                    }
                }
            }

            // Runs even when the guard above fails, so every click on the enchant button reaches
            // it.
            InventoryController.CheckInventory();
        }
    }
}
