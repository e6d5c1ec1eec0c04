/*
 * Runs an in-game crafting window as one static class. Initialize fills recipes_shown with the
 * Components recipes, picks the first one and builds the ten category buttons and the quantity
 * buttons; it must run before CheckInput or Draw, since both read those fields and
 * selected_recipe. Each frame CheckInput reads keyboard and mouse to change category, move the
 * selection in a ten-row list, set num_to_craft, pick a material stack or craft, and Draw renders
 * the window, that list and the selected recipe's details. The methods share state through the
 * static fields: the selection index, the top-row offset, the batch count, and the material
 * choices rebuilt by LoadMaterialChoices. CreateItem removes ingredients, builds the item with
 * skill-based random enchant values, stores it and ends one turn per unit made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

namespace Descension
{
    public static class CraftingScreen
    {
        /// <summary>
        /// Index in recipes_shown of the entry drawn in the top row of the ten-row list; the
        /// highlight row on screen is selected_recipe_index minus this value.
        /// </summary>
        static int recipe_list_offset = 0;
        /// <summary>
        /// Index of the chosen category button. UpdateRecipesShown keeps recipes whose Category
        /// equals this index, so the position of each button in category_buttons is tied to the
        /// numeric value of its CRAFTING_CATEGORIES member.
        /// </summary>
        static int selected_category = 0;
        /// <summary>
        /// The layout starting values here are replaced in Initialize by positions computed from
        /// window_loc.
        /// </summary>
        static int recipes_start_x = 300;
        static int recipes_start_y = 125;
        /// <summary>
        /// Column offsets that DrawRecipeList adds to recipes_start_x to place the name, skill,
        /// ingredient and result columns.
        /// </summary>
        static int recipe_name_offset = 10;
        static int recipe_skill_offset = 150;
        static int recipe_requires_offset = 250;
        static int recipe_creates_offset = 550;
        /// <summary>
        /// Top-left corner of the detail area for the selected recipe; the quantity buttons at the
        /// 1366 width are placed relative to its x.
        /// </summary>
        static int selected_recipe_start_x = 325;
        static int selected_recipe_start_y = 300;
        /// <summary>
        /// Top-left of the strip of material slots; CheckInput uses the same corner to turn a click
        /// into a slot index.
        /// </summary>
        static int material_choices_x = 700;
        static int material_choices_y = 350;
        /// <summary>
        /// Batch size used by the detail view, the craft checks and CreateItem. The minus buttons
        /// keep it at 1 or more, and scrolling, clicking a row or changing category sets it back to
        /// 1.
        /// </summary>
        static int num_to_craft = 1;
        /// <summary>
        /// Running y cursor shared by DrawRecipeList and DrawSelectedRecipe; each sets it to its
        /// own start before drawing.
        /// </summary>
        static int draw_y = 0;
        /// <summary>
        /// Row height in pixels of the recipe list, used both to place rows and to map a mouse y
        /// back to a row.
        /// </summary>
        static int space = 16;
        /// <summary>
        /// Mouse position cached by CheckInput and reused by Draw for the cursor.
        /// </summary>
        static int mouse_x = 0;
        static int mouse_y = 0;
        /// <summary>
        /// Scratch colours recomputed during each draw and not read between frames.
        /// </summary>
        static Color sel_craft_color = Color.White;
        static Color sel_comp_color = Color.White;
        static Color sel_skill_color = Color.White;
        static Color sel_name_color = Color.White;
        static Color list_comp_color = Color.White;
        static Color list_skill_color = Color.White;
        static Color list_name_color = Color.White;
        /// <summary>
        /// Recipe shown in the detail area. It is set to null when the chosen category has no
        /// recipes, and the draw and click paths test for that.
        /// </summary>
        static Recipe selected_recipe;
        /// <summary>
        /// Index into recipes_shown, not into CraftingController.Recipes.
        /// </summary>
        static int selected_recipe_index;
        /// <summary>
        /// Named recipes of the current category, in CraftingController.Recipes order; rebuilt by
        /// UpdateRecipesShown.
        /// </summary>
        static List<Recipe> recipes_shown = new List<Recipe>();
        /// <summary>
        /// Set to true at the start of Initialize; nothing in this class reads it.
        /// </summary>
        public static bool initialized = false;
        /// <summary>
        /// The ten category buttons, five per row, in the order their index is compared with
        /// Recipe.Category.
        /// </summary>
        static List<Button> category_buttons = new List<Button>();
        /// <summary>
        /// Inventory stacks offered as the material ingredient of the selected recipe, filled by
        /// LoadMaterialChoices and indexed by selected_material.
        /// </summary>
        static List<MaterialChoice> material_choices = new List<MaterialChoice>();
        /// <summary>
        /// Index into material_choices. LoadMaterialChoices clamps it to the last entry, which
        /// gives -1 when the list is empty; the draws and CanCraftSelectedRecipe test Count &gt; 0
        /// before using it.
        /// </summary>
        static int selected_material = 0;
        /// <summary>
        /// The buttons start as default objects so the fields hold something when Initialize does
        /// not rebuild them for the current screen width.
        /// </summary>
        static Button craft = new Button();
        static Button done = new Button();
        static Button num_minus_one = new Button();
        static Button num_add_one = new Button();
        static Button num_minus_5 = new Button();
        static Button num_add_5 = new Button();
        static Button num_1 = new Button();
        static Button num_max = new Button();
        /// <summary>
        /// Origin of the window; Initialize sets it to Point.Zero and computes every other position
        /// from it.
        /// </summary>
        static Point window_loc;

        public static void Initialize()
        {
            // The flag is set before any work, so it is already true if the recipes_shown[0] read
            // below throws.
            initialized = true;

            //load the appropriate recipes into the recipes_shown list
            for (int j = 0; j < CraftingController.Recipes.Count; j++)
            {
                // Skips recipes with an empty name and keeps the Components category, matching
                // category_buttons[0], which is marked selected at the end.
                if (CraftingController.Recipes[j].Name != Global.EMPTY_STRING && CraftingController.Recipes[j].Category == (int)Global.CRAFTING_CATEGORIES.Components)
                {
                    recipes_shown.Add(CraftingController.Recipes[j]);
                }
            }

            selected_recipe_index = 0;
            // List indexing throws ArgumentOutOfRangeException here if no named Components recipe
            // exists. Initialize does not call LoadMaterialChoices, so material_choices stays as
            // it was until a scroll, click or craft reloads it.
            selected_recipe = recipes_shown[0];

            // With the origin at zero, each position below is just the constant added to it, e.g.
            // recipes_start_y becomes 80.
            window_loc = Point.Zero;

            // The list starts 80 pixels below the window top, leaving room above for the two rows
            // of category buttons at y 10 and 35.
            recipes_start_x = window_loc.X;
            recipes_start_y = window_loc.Y + 80;

            recipe_name_offset = window_loc.X + 10;
            recipe_skill_offset = window_loc.X + 150;
            recipe_requires_offset = window_loc.X + 250;
            recipe_creates_offset = window_loc.X + 550;
            selected_recipe_start_x = window_loc.X + 25;
            selected_recipe_start_y = window_loc.Y + 250;

            // The material strip sits to the right of the detail area, at x 450 and y 300 from the
            // origin.
            material_choices_x = window_loc.X + 450;
            material_choices_y = window_loc.Y + 300;

            // Exact width matches: at 1366 all eight buttons are rebuilt, at 1024 only Craft and
            // Done are, and at any other width every button keeps its default object. With
            // selected_recipe_start_x at 25, the minus-one button lands at x 185 and Craft at x
            // 475.
            if (Global.SCREEN_WIDTH == 1366)
            {
                num_minus_one = new Button(new Rectangle(selected_recipe_start_x + 160, 507, Graphics.minus_button_small.Width, Graphics.minus_button_small.Height), "", Graphics.minus_button_small, Graphics.minus_button_small, Graphics.minus_button_small_hover, Graphics.fontLargeBold);
                num_add_one = new Button(new Rectangle(selected_recipe_start_x + 187, 507, Graphics.plus_button_small.Width, Graphics.plus_button_small.Height), "", Graphics.plus_button_small, Graphics.plus_button_small, Graphics.plus_button_small_hover, Graphics.fontLargeBold);
                num_minus_5 = new Button(new Rectangle(selected_recipe_start_x + 235, 507, Graphics.minus_button_small.Width, Graphics.minus_button_small.Height), "", Graphics.minus_button_small, Graphics.minus_button_small, Graphics.minus_button_small_hover, Graphics.fontLargeBold);
                num_add_5 = new Button(new Rectangle(selected_recipe_start_x + 263, 507, Graphics.plus_button_small.Width, Graphics.plus_button_small.Height), "", Graphics.plus_button_small, Graphics.plus_button_small, Graphics.plus_button_small_hover, Graphics.fontLargeBold);
                num_1 = new Button(new Rectangle(selected_recipe_start_x + 325, 504, Graphics.one_button_small.Width, Graphics.one_button_small.Height), "", Graphics.one_button_small, Graphics.one_button_small, Graphics.one_button_small_hover, Graphics.fontLargeBold);
                num_max = new Button(new Rectangle(selected_recipe_start_x + 350, 504, Graphics.max_button_small.Width, Graphics.max_button_small.Height), "", Graphics.max_button_small, Graphics.max_button_small, Graphics.max_button_small_hover, Graphics.fontLargeBold);
                craft = new Button(new Rectangle(selected_recipe_start_x + 450, 500, Graphics.menu_button.Width, Graphics.menu_button.Height), "Craft", Graphics.menu_button, Graphics.menu_button_dark, Graphics.menu_button, Graphics.fontLargeBold);
                done = new Button(new Rectangle(selected_recipe_start_x + 600, 500, Graphics.menu_button.Width, Graphics.menu_button.Height), "Done", Graphics.menu_button, Graphics.menu_button_dark, Graphics.menu_button, Graphics.fontLargeBold);
            }
            else if (Global.SCREEN_WIDTH == 1024)
            {
                // At 1024 Craft and Done use fixed x values 450 and 600 rather than the detail
                // area's x, and Craft is labelled "Craft 1".
                craft = new Button(new Rectangle(450, 500, Graphics.menu_button.Width, Graphics.menu_button.Height), "Craft 1", Graphics.menu_button, Graphics.menu_button_dark, Graphics.menu_button, Graphics.fontLargeBold);
                done = new Button(new Rectangle(600, 500, Graphics.menu_button.Width, Graphics.menu_button.Height), "Done", Graphics.menu_button, Graphics.menu_button_dark, Graphics.menu_button, Graphics.fontLargeBold);
            }

            // Every category button takes the size of the large selected texture.
            int button_width = Graphics.large_button_selected.Width;
            int button_height = Graphics.large_button_selected.Height;

            Texture2D selected = Graphics.large_button_selected;
            Texture2D unselected = Graphics.large_button_not_selected;
            Texture2D hover = Graphics.large_button_hover;

            // Buttons go left to right at x 40, 190, 340, 490 and 640 in two rows at y 10 and 35;
            // their order sets the index that is matched against Recipe.Category.
            category_buttons.Add(new Button(new Rectangle(window_loc.X + 40, window_loc.Y + 10, button_width, button_height), Global.CRAFTING_CATEGORIES.Components.ToString(), selected, unselected, hover, Graphics.fontSmallBold));
            category_buttons.Add(new Button(new Rectangle(window_loc.X + 190, window_loc.Y + 10, button_width, button_height), Global.CRAFTING_CATEGORIES.Weapons.ToString(), selected, unselected, hover, Graphics.fontSmallBold));
            category_buttons.Add(new Button(new Rectangle(window_loc.X + 340, window_loc.Y + 10, button_width, button_height), Global.CRAFTING_CATEGORIES.Ammo.ToString(), selected, unselected, hover, Graphics.fontSmallBold));
            category_buttons.Add(new Button(new Rectangle(window_loc.X + 490, window_loc.Y + 10, button_width, button_height), Global.CRAFTING_CATEGORIES.Armor.ToString(), selected, unselected, hover, Graphics.fontSmallBold));
            category_buttons.Add(new Button(new Rectangle(window_loc.X + 640, window_loc.Y + 10, button_width, button_height), Global.CRAFTING_CATEGORIES.Shield.ToString(), selected, unselected, hover, Graphics.fontSmallBold));
            category_buttons.Add(new Button(new Rectangle(window_loc.X + 40, window_loc.Y + 35, button_width, button_height), Global.CRAFTING_CATEGORIES.Jewelry.ToString(), selected, unselected, hover, Graphics.fontSmallBold));
            category_buttons.Add(new Button(new Rectangle(window_loc.X + 190, window_loc.Y + 35, button_width, button_height), Global.CRAFTING_CATEGORIES.Potions.ToString(), selected, unselected, hover, Graphics.fontSmallBold));
            category_buttons.Add(new Button(new Rectangle(window_loc.X + 340, window_loc.Y + 35, button_width, button_height), Global.CRAFTING_CATEGORIES.Food.ToString(), selected, unselected, hover, Graphics.fontSmallBold));
            category_buttons.Add(new Button(new Rectangle(window_loc.X + 490, window_loc.Y + 35, button_width, button_height), Global.CRAFTING_CATEGORIES.Scrolls.ToString(), selected, unselected, hover, Graphics.fontSmallBold));
            category_buttons.Add(new Button(new Rectangle(window_loc.X + 640, window_loc.Y + 35, button_width, button_height), Global.CRAFTING_CATEGORIES.Building.ToString(), selected, unselected, hover, Graphics.fontSmallBold));
            // Marks Components as chosen to match the list loaded above; selected_category is
            // still at its initial 0.
            category_buttons[0].Selected = true;
        }

        public static void CheckInput()
        {
            //mouse input
            mouse_x = GameInput.MouseCurrent.X;
            // The cached position feeds every hit test below and the cursor drawn by Draw.
            mouse_y = GameInput.MouseCurrent.Y;

            // Each key acts on the frame it goes down (down now, up last frame), so holding it
            // does not repeat. The else-if chain handles at most one of these keys per frame, with
            // F12 tested first.
            if (GameInput.KeyboardCurrent.IsKeyDown(Keys.F12) && GameInput.KeyboardPrevious.IsKeyUp(Keys.F12))
            {
                // F12 switches between full screen and windowed through the shared graphics
                // object.
                Graphics.graphics.ToggleFullScreen();
            }
            else if (GameInput.KeyboardCurrent.IsKeyDown(Keys.Escape) && GameInput.KeyboardPrevious.IsKeyUp(Keys.Escape))
            {
                //go back to game
                OnCancel(PlayerIndex.One);
            }
            else if (GameInput.KeyboardCurrent.IsKeyDown(Keys.Down) && GameInput.KeyboardPrevious.IsKeyUp(Keys.Down))
            {
                // The arrow keys move the selection one row through the same scrolling code as the
                // mouse wheel.
                ScrollDown(1);
            }
            else if (GameInput.KeyboardCurrent.IsKeyDown(Keys.Up) && GameInput.KeyboardPrevious.IsKeyUp(Keys.Up))
            {
                ScrollUp(1);
            }

            //determine if user is hovering the mouse over Craft
            if (mouse_x >= craft.Source.X && mouse_x <= craft.Source.X + craft.Source.Width && mouse_y >= craft.Source.Y && mouse_y <= craft.Source.Y + craft.Source.Height)
            {
                // The hover tests use <= on both edges, so a button w pixels wide accepts w + 1 x
                // values. Hovering also sets Selected, which these buttons appear to use for their
                // highlighted look.
                craft.Hover = true;
                craft.Selected = true;
            }
            else
            {
                craft.Hover = false;
                craft.Selected = false;
            }
            //determine if user is hovering the mouse over Done
            if (mouse_x >= done.Source.X && mouse_x <= done.Source.X + done.Source.Width && mouse_y >= done.Source.Y && mouse_y <= done.Source.Y + done.Source.Height)
            {
                done.Hover = true;
                done.Selected = true;
            }
            else
            {
                done.Hover = false;
                done.Selected = false;
            }
            //determine if user is hovering the mouse over 1
            if (mouse_x >= num_1.Source.X && mouse_x <= num_1.Source.X + num_1.Source.Width && mouse_y >= num_1.Source.Y && mouse_y <= num_1.Source.Y + num_1.Source.Height)
            {
                num_1.Hover = true;
                num_1.Selected = true;
            }
            else
            {
                num_1.Hover = false;
                num_1.Selected = false;
            }
            if (mouse_x >= num_minus_5.Source.X && mouse_x <= num_minus_5.Source.X + num_minus_5.Source.Width && mouse_y >= num_minus_5.Source.Y && mouse_y <= num_minus_5.Source.Y + num_minus_5.Source.Height)
            {
                num_minus_5.Hover = true;
                num_minus_5.Selected = true;
            }
            else
            {
                num_minus_5.Hover = false;
                num_minus_5.Selected = false;
            }
            if (mouse_x >= num_minus_one.Source.X && mouse_x <= num_minus_one.Source.X + num_minus_one.Source.Width && mouse_y >= num_minus_one.Source.Y && mouse_y <= num_minus_one.Source.Y + num_minus_one.Source.Height)
            {
                num_minus_one.Hover = true;
                num_minus_one.Selected = true;
            }
            else
            {
                num_minus_one.Hover = false;
                num_minus_one.Selected = false;
            }
            if (mouse_x >= num_add_one.Source.X && mouse_x <= num_add_one.Source.X + num_add_one.Source.Width && mouse_y >= num_add_one.Source.Y && mouse_y <= num_add_one.Source.Y + num_add_one.Source.Height)
            {
                num_add_one.Hover = true;
                num_add_one.Selected = true;
            }
            else
            {
                num_add_one.Hover = false;
                num_add_one.Selected = false;
            }
            if (mouse_x >= num_add_5.Source.X && mouse_x <= num_add_5.Source.X + num_add_5.Source.Width && mouse_y >= num_add_5.Source.Y && mouse_y <= num_add_5.Source.Y + num_add_5.Source.Height)
            {
                num_add_5.Hover = true;
                num_add_5.Selected = true;
            }
            else
            {
                num_add_5.Hover = false;
                num_add_5.Selected = false;
            }
            if (mouse_x >= num_max.Source.X && mouse_x <= num_max.Source.X + num_max.Source.Width && mouse_y >= num_max.Source.Y && mouse_y <= num_max.Source.Y + num_max.Source.Height)
            {
                num_max.Hover = true;
                num_max.Selected = true;
            }
            else
            {
                num_max.Hover = false;
                num_max.Selected = false;
            }

            //check all the category buttons
            for (int i = 0; i < category_buttons.Count; i++)
            {
                // Category buttons only get Hover here; their Selected state is set by a click and
                // cleared by the loop at the end of this method.
                if (mouse_x >= category_buttons[i].Source.X && mouse_x <= category_buttons[i].Source.X + category_buttons[i].Source.Width && mouse_y >= category_buttons[i].Source.Y && mouse_y <= category_buttons[i].Source.Y + category_buttons[i].Source.Height)
                {
                    category_buttons[i].Hover = true;
                }
                else
                {
                    category_buttons[i].Hover = false;
                }
            }

            //mouse releases
            if (GameInput.MouseCurrent.LeftButton == ButtonState.Released && GameInput.MousePrevious.LeftButton == ButtonState.Pressed)
            {
                // A click counts when the left button is released this frame after being pressed
                // in the previous one. The else-if chain lets at most one of these controls act
                // per click, tested in this order.
                if (mouse_x >= craft.Source.X && mouse_x <= craft.Source.X + craft.Source.Width && mouse_y >= craft.Source.Y && mouse_y <= craft.Source.Y + craft.Source.Height)
                {
                    // A full inventory blocks the craft with a red message before any ingredient
                    // is touched.
                    if (InventoryController.IsFull())
                    {
                        MessageWindow.AddMessage("Cannot craft item, inventory is full.", Color.Red);
                    }
                    else
                    {
                        // craft.Enabled is written by DrawGUIElements, so the click follows the
                        // craftability worked out when the last frame was drawn.
                        if (craft.Enabled && selected_recipe != null)
                            CreateItem(selected_recipe, num_to_craft);
                    }
                }
                else if (mouse_x >= done.Source.X && mouse_x <= done.Source.X + done.Source.Width && mouse_y >= done.Source.Y && mouse_y <= done.Source.Y + done.Source.Height)
                {
                    OnCancel(PlayerIndex.One);
                }
                else if (mouse_x >= num_1.Source.X && mouse_x <= num_1.Source.X + num_1.Source.Width && mouse_y >= num_1.Source.Y && mouse_y <= num_1.Source.Y + num_1.Source.Height)
                {
                    // The "1" button sets the batch back to a single unit.
                    num_to_craft = 1;
                }
                else if (mouse_x >= num_minus_5.Source.X && mouse_x <= num_minus_5.Source.X + num_minus_5.Source.Width && mouse_y >= num_minus_5.Source.Y && mouse_y <= num_minus_5.Source.Y + num_minus_5.Source.Height)
                {
                    // Subtracts five and clamps at 1, e.g. 3 becomes -2 and then 1.
                    num_to_craft -= 5;
                    if (num_to_craft < 1) num_to_craft = 1;
                }
                else if (mouse_x >= num_minus_one.Source.X && mouse_x <= num_minus_one.Source.X + num_minus_one.Source.Width && mouse_y >= num_minus_one.Source.Y && mouse_y <= num_minus_one.Source.Y + num_minus_one.Source.Height)
                {
                    // Lowers by one but never below 1.
                    if (num_to_craft > 1) num_to_craft--;
                }
                else if (mouse_x >= num_add_one.Source.X && mouse_x <= num_add_one.Source.X + num_add_one.Source.Width && mouse_y >= num_add_one.Source.Y && mouse_y <= num_add_one.Source.Y + num_add_one.Source.Height)
                {
                    // The add buttons have no upper limit; the craft checks decide whether the
                    // batch can be made.
                    num_to_craft += 1;
                }
                else if (mouse_x >= num_add_5.Source.X && mouse_x <= num_add_5.Source.X + num_add_5.Source.Width && mouse_y >= num_add_5.Source.Y && mouse_y <= num_add_5.Source.Y + num_add_5.Source.Height)
                {
                    num_to_craft += 5;
                }
                else if (mouse_x >= num_max.Source.X && mouse_x <= num_max.Source.X + num_max.Source.Width && mouse_y >= num_max.Source.Y && mouse_y <= num_max.Source.Y + num_max.Source.Height)
                {
                    // Max tries batch sizes 1, 2, 3 and up, keeping the last one
                    // CanCraftSelectedRecipe accepts and stopping at the first it rejects. With
                    // one ingredient needing 2 per unit and 7 held, sizes 1 to 3 pass and 4 needs
                    // 8, so num_to_craft becomes 3. If size 1 already fails, num_to_craft keeps
                    // its value.
                    int j = 1;

                    while (selected_recipe != null)
                    {
                        if (CanCraftSelectedRecipe(selected_recipe, j))
                        {
                            num_to_craft = j;
                        }
                        else
                        {
                            break;
                        }
                        j++;
                    }
                }
                else if (mouse_x >= recipes_start_x && mouse_x <= recipes_start_x + Graphics.crafting_window.Width
                    && mouse_y >= recipes_start_y && mouse_y <= recipes_start_y + (10 * space - 1))
                {
                    //determine new index in list
                    int clicked_row = (GameInput.MouseCurrent.Y - recipes_start_y) / space;

                    // The list area spans ten rows of space pixels, and the row is the pixel
                    // distance below recipes_start_y divided by space, e.g. 37 pixels down gives
                    // row 2. The batch goes back to 1 before the selection moves.
                    num_to_craft = 1;

                    // The click becomes a scroll of the index difference, so the offset and
                    // selection change through ScrollDown and ScrollUp. With the selection at 3,
                    // offset 0 and row 6 clicked, difference is -3 and ScrollDown(3) runs.
                    if (clicked_row < recipes_shown.Count)
                    {
                        int new_index = clicked_row + recipe_list_offset;

                        int difference = selected_recipe_index - new_index;

                        if (difference < 0)
                        {
                            ScrollDown(difference * -1);
                        }
                        else if (difference > 0)
                        {
                            ScrollUp(difference);
                        }
                    }
                }
                else if (mouse_x > material_choices_x && mouse_x < material_choices_x + Graphics.inv_slot.Width * material_choices.Count
                    && mouse_y > material_choices_y && mouse_y < material_choices_y + Graphics.inv_slot.Height)
                {
                    // Slot index is the x distance into the strip divided by the slot width, e.g.
                    // 45 pixels in with 40-pixel slots picks slot 1. The bounds here are strict,
                    // unlike the button tests.
                    selected_material = (mouse_x - material_choices_x) / Graphics.inv_slot.Width;
                }

                // This loop runs on each release after the chain above, so a category button is
                // tested even when another control already handled the click.
                for (int i = 0; i < category_buttons.Count; i++)
                {
                    if (mouse_x >= category_buttons[i].Source.X && mouse_x <= category_buttons[i].Source.X + category_buttons[i].Source.Width && mouse_y >= category_buttons[i].Source.Y && mouse_y <= category_buttons[i].Source.Y + category_buttons[i].Source.Height)
                    {
                        // The order matters: the batch, category, index and offset are reset
                        // first, then the list is rebuilt for the new category, and SelectRecipe
                        // picks its first entry and reloads material choices. The read at the next
                        // lines uses the list from before the rebuild and is replaced by
                        // SelectRecipe.
                        num_to_craft = 1;
                        category_buttons[i].Selected = true;
                        selected_category = i;
                        if (recipes_shown.Count > 0)
                            selected_recipe = recipes_shown[0];
                        selected_recipe_index = 0;
                        recipe_list_offset = 0;
                        UpdateRecipesShown();
                        // A category with no recipes leaves selected_recipe null, which hides the
                        // detail view and the Craft button.
                        if (recipes_shown.Count > 0)
                            SelectRecipe();
                        else
                            selected_recipe = null;
                    }
                }
            }
            else if (GameInput.Change < 0)
            {
                // The wheel scrolls one row per frame: negative Change moves up, positive moves
                // down. It is ignored on a frame where a click was released.
                ScrollUp(1);
            }
            else if (GameInput.Change > 0)
            {
                ScrollDown(1);
            }

            //deselect all categories not selected

            for (int i = 0; i < category_buttons.Count; i++)
            {
                // Clears Selected on every category button except the chosen one, so exactly that
                // button stays lit after a click on another.
                if (selected_category != i)
                {
                    category_buttons[i].Selected = false;
                }
            }
        }

        public static void OnCancel(PlayerIndex playerIndex)
        {
            // Closing just clears the GUI flag; the selection, category and batch count remain for
            // when the window is drawn again.
            GUI.draw_crafting_window = false;
        }

        public static void OnAccept(PlayerIndex playerIndex)
        {
            // Crafts one unit of the selected recipe without the Enabled and full-inventory checks
            // of a Craft click; CreateItem still stops at a full inventory.
            CreateItem(selected_recipe, 1);
        }

        public static void Draw(SpriteBatch sb)
        {
            SpriteFont font = Graphics.fontLargeBold;

            // Drawing order puts the window background first and the cursor last. DrawGUIElements
            // runs before the list and details and also sets craft.Enabled, which the next
            // CheckInput reads.
            sb.Draw(Graphics.crafting_window, new Vector2(window_loc.X, window_loc.Y), new Rectangle(0, 0, Graphics.crafting_window.Width, Graphics.crafting_window.Height), Color.White);
            // Draws category buttons, the material strip, the quantity controls and Craft/Done.
            DrawGUIElements(sb);
            DrawRecipeList(sb);
            DrawSelectedRecipe(sb);

            //draw cursor
            sb.Draw(Graphics.mouse_cursor, new Vector2(mouse_x, mouse_y), new Rectangle(0, 0, 31, 31), Color.White);
        }

        private static void DrawRecipeList(SpriteBatch sb)
        {
            //draw heading
            sb.DrawString(Graphics.fontMediumBold, "Recipe", new Vector2(recipes_start_x + recipe_name_offset, recipes_start_y - 20), Color.White);
            sb.DrawString(Graphics.fontMediumBold, "Skill", new Vector2(recipes_start_x + recipe_skill_offset, recipes_start_y - 20), Color.White);
            sb.DrawString(Graphics.fontMediumBold, "Ingredients", new Vector2(recipes_start_x + recipe_requires_offset, recipes_start_y - 20), Color.White);
            sb.DrawString(Graphics.fontMediumBold, "Item Created", new Vector2(recipes_start_x + recipe_creates_offset, recipes_start_y - 20), Color.White);

            // Row drawing starts at the top of the list.
            draw_y = recipes_start_y;

            //draw selected recipe highlight
            sb.Draw(Graphics.crafting_window_selection, new Vector2(recipes_start_x + 3, draw_y + 1 + (selected_recipe_index * space) - (recipe_list_offset * space)), new Rectangle(0, 0, Graphics.crafting_window_selection.Width, Graphics.crafting_window_selection.Height), Color.White);
            sb.Draw(Graphics.recipe_list_border, new Vector2(recipes_start_x + 3, recipes_start_y - 1), new Rectangle(0, 0, Graphics.recipe_list_border.Width, Graphics.recipe_list_border.Height), Color.White);

            // Ten rows are visible. A row is drawn only when its index into recipes_shown is in
            // range, and draw_y advances only for drawn rows.
            for (int i = 0; i < 10; i++)
            {
                if (i + recipe_list_offset >= 0 && i + recipe_list_offset < recipes_shown.Count)
                {
                    // The name turns green when one unit can be made, as judged by
                    // CanCraftRecipeInList.
                    if (CanCraftRecipeInList(recipes_shown[i + recipe_list_offset]))
                        list_name_color = Color.Green;
                    else
                        list_name_color = Color.Red;

                    // Skill text is white when the player's level in the used skill reaches the
                    // requirement and gray otherwise.
                    if (World.player.Skill[recipes_shown[i + recipe_list_offset].SkillUsed] >= recipes_shown[i + recipe_list_offset].SkillRequired)
                        list_skill_color = Color.White;
                    else
                        list_skill_color = Color.Gray;

                    sb.DrawString(Graphics.fontTiny, recipes_shown[i + recipe_list_offset].Name, new Vector2(recipes_start_x + recipe_name_offset, draw_y + 3), list_name_color);
                    // Shows the short skill name and the required level, e.g. a name followed by "
                    // - 25".
                    sb.DrawString(Graphics.fontTiny, Global.SkillNamesShort[recipes_shown[i + recipe_list_offset].SkillUsed] + " - " + recipes_shown[i + recipe_list_offset].SkillRequired, new Vector2(recipes_start_x + recipe_skill_offset, draw_y + 3), list_skill_color);

                    // Ingredient labels run left to right: each starts at the previous label's x
                    // plus that label's measured width plus 3 pixels.
                    int off_x = recipes_start_x + recipe_requires_offset;
                    int width = 0;
                    //draw requirements
                    for (int j = 0; j < recipes_shown[i + recipe_list_offset].Component.Count; j++)
                    {
                        // Material ingredients are checked against any stack of that material
                        // type; item ingredients go through HasComponent with the per-unit count.
                        if (recipes_shown[i + recipe_list_offset].Material[j])
                        {
                            if (InventoryController.HasItemOfMaterialType(recipes_shown[i + recipe_list_offset].Component[j], recipes_shown[i + recipe_list_offset].Number[j]))
                                list_comp_color = Color.Green;
                            else
                                list_comp_color = Color.Red;
                        }
                        else
                        {
                            if (HasComponent(recipes_shown[i + recipe_list_offset], j, recipes_shown[i + recipe_list_offset].Number[j]))
                                list_comp_color = Color.Green;
                            else
                                list_comp_color = Color.Red;
                        }

                        // width still holds the previous label's size here, so the shift happens
                        // before the new label is measured.
                        if (j > 0)
                            off_x = off_x + width;

                        string ingredient_label = "";
                        // For item ingredients Component[j] is an index into item_list. For
                        // material ingredients it indexes MaterialTypeNames, and only values 0 to
                        // 8 get a label; others leave an empty label 3 pixels wide.
                        if (!recipes_shown[i + recipe_list_offset].Material[j])
                            ingredient_label = InventoryController.item_list[recipes_shown[i + recipe_list_offset].Component[j]].Name + " x" + recipes_shown[i + recipe_list_offset].Number[j];
                        else
                        {
                            if (recipes_shown[i + recipe_list_offset].Component[j] > -1 && recipes_shown[i + recipe_list_offset].Component[j] < 9 && i + recipe_list_offset < recipes_shown.Count)
                                ingredient_label = Global.MaterialTypeNames[recipes_shown[i + recipe_list_offset].Component[j]] + " x" + recipes_shown[i + recipe_list_offset].Number[j];
                        }
                        // The measurement is stored for the next label's position.
                        width = (int)Graphics.fontTiny.MeasureString(ingredient_label).X + 3;
                        sb.DrawString(Graphics.fontTiny, ingredient_label, new Vector2(off_x, draw_y + 3), list_comp_color);
                    }

                    // The last column shows the created item and the count one craft makes.
                    sb.DrawString(Graphics.fontTiny, GetCreated(recipes_shown[i + recipe_list_offset]), new Vector2(recipes_start_x + recipe_creates_offset, draw_y + 3), Color.White);
                    // Moves down one row for the next drawn recipe.
                    draw_y += space;
                }
            }
        }

        private static void DrawSelectedRecipe(SpriteBatch sb)
        {
            // Nothing in the detail area is drawn when no recipe is selected.
            if (selected_recipe != null)
            {
                // The name colour covers the whole batch of num_to_craft, unlike the list, which
                // checks one unit.
                if (CanCraftSelectedRecipe(selected_recipe, num_to_craft))
                    sel_craft_color = Color.Green;
                else
                    sel_craft_color = Color.Red;

                // Same skill test as the list; it only changes the colour of the skill line.
                if (World.player.Skill[selected_recipe.SkillUsed] >= selected_recipe.SkillRequired)
                    sel_skill_color = Color.White;
                else
                    sel_skill_color = Color.Gray;

                sb.DrawString(Graphics.fontMediumBold, selected_recipe.Name, new Vector2(selected_recipe_start_x, selected_recipe_start_y), sel_craft_color);
                sb.DrawString(Graphics.fontSmallBold, "Skill Required - ", new Vector2(selected_recipe_start_x, selected_recipe_start_y + 25), Color.White);
                // The prefix width is measured so the skill value starts right after the label.
                int skill_off = (int)Graphics.fontSmallBold.MeasureString("Skill Required - ").X;
                // Shows the full skill name and the player's level over the requirement, e.g.
                // 12/25.
                sb.DrawString(Graphics.fontSmallBold, Global.SkillNames[selected_recipe.SkillUsed] + " - " + World.player.Skill[selected_recipe.SkillUsed] + "/" + selected_recipe.SkillRequired, new Vector2(selected_recipe_start_x + skill_off, selected_recipe_start_y + 25), sel_skill_color);
                sb.DrawString(Graphics.fontSmallBold, "Ingredients", new Vector2(selected_recipe_start_x, selected_recipe_start_y + 50), Color.White);
                sb.DrawString(Graphics.fontSmallBold, "Item Created", new Vector2(selected_recipe_start_x + 200, selected_recipe_start_y + 50), Color.White);

                // Ingredient rows start 75 pixels below the detail title and are 34 pixels apart.
                draw_y = selected_recipe_start_y + 75;

                for (int i = 0; i < selected_recipe.Component.Count; i++)
                {
                    // HasComponent gets num_to_craft as the count. Item rows keep the colour it
                    // gives, and material rows replace it with their own stack test.
                    if (HasComponent(selected_recipe, i, num_to_craft))
                        sel_comp_color = Color.Green;
                    else
                        sel_comp_color = Color.Red;

                    // Item rows show the amount for the whole batch: 2 per unit with a batch of 3
                    // reads x6.
                    if (!selected_recipe.Material[i])
                    {
                        sb.Draw(Graphics.items_large, new Vector2(selected_recipe_start_x, draw_y), InventoryController.item_list[selected_recipe.Component[i]].ImageLarge, Color.White);
                        sb.DrawString(Graphics.fontSmall, InventoryController.item_list[selected_recipe.Component[i]].Name + " x" + (selected_recipe.Number[i] * num_to_craft), new Vector2(selected_recipe_start_x + 40, draw_y + 7), sel_comp_color);
                    }
                    else
                    {
                        // Material rows show the chosen stack's image and name, tested against
                        // Number times num_to_craft. With no choices the row draws nothing but its
                        // 34 pixels are still skipped.
                        if (material_choices.Count > 0)
                        {
                            sb.Draw(Graphics.items_large, new Vector2(selected_recipe_start_x, draw_y), InventoryController.item_list[material_choices[selected_material].Item].ImageLarge, Color.White);

                            if (material_choices[selected_material].StackSize >= selected_recipe.Number[i] * num_to_craft)
                                sel_comp_color = Color.Green;
                            else
                                sel_comp_color = Color.Red;

                            sb.DrawString(Graphics.fontSmall, InventoryController.item_list[material_choices[selected_material].Item].Name + " x" + (selected_recipe.Number[i] * num_to_craft), new Vector2(selected_recipe_start_x + 40, draw_y + 7), sel_comp_color);
                        }
                    }
                    draw_y += 34;
                }

                // Resets to the first row so the created item is drawn beside the ingredients, 200
                // pixels to the right.
                draw_y = selected_recipe_start_y + 75;
                sb.Draw(Graphics.items_large, new Vector2(selected_recipe_start_x + 200, draw_y), InventoryController.item_list[selected_recipe.ItemCreated].ImageLarge, Color.White);
                // The created count is NumItemsCreated times the batch size.
                sb.DrawString(Graphics.fontSmall, InventoryController.item_list[selected_recipe.ItemCreated].Name + " x" + (selected_recipe.NumItemsCreated * num_to_craft), new Vector2(selected_recipe_start_x + 40 + 200, draw_y + 7), Color.White);
            }
        }

        private static void LoadMaterialChoices()
        {
            // The list is rebuilt from scratch. The scan runs row by row and then across, so the
            // strip shows slots in that order.
            material_choices.Clear();

            for (int y = 0; y < Global.INVENTORY_HEIGHT; y++)
            {
                for (int x = 0; x < Global.INVENTORY_WIDTH; x++)
                {
                    // The created item's material type decides the offer: a metallic or mixed
                    // non-loot result offers metallic loot stacks, leather offers leather loot and
                    // wood offers wood loot.
                    if (World.player.InventoryItem(x, y).BaseItem != 0 && InventoryController.item_list[selected_recipe.ItemCreated].Type != (int)Global.ITEM_TYPE.Loot &&
                    InventoryController.item_list[selected_recipe.ItemCreated].MaterialType == (int)Global.ITEM_MATERIAL_TYPE.Metallic || InventoryController.item_list[selected_recipe.ItemCreated].MaterialType == (int)Global.ITEM_MATERIAL_TYPE.Mixed)
                    {
                        if (InventoryController.item_list[World.player.InventoryItem(x, y).BaseItem].Type == (int)Global.ITEM_TYPE.Loot &&
                            InventoryController.item_list[World.player.InventoryItem(x, y).BaseItem].MaterialType == (int)Global.ITEM_MATERIAL_TYPE.Metallic)
                        {
                            // Each choice records the item id, its stack size at scan time and its
                            // slot. CreateItem subtracts from that slot, and it calls this method
                            // again after each unit so the recorded sizes follow the inventory.
                            material_choices.Add(new MaterialChoice(World.player.InventoryItem(x, y).BaseItem, World.player.InventoryItem(x, y).StackSize, x, y));
                        }
                    }
                    else if (World.player.InventoryItem(x, y).BaseItem != 0 && InventoryController.item_list[selected_recipe.ItemCreated].Type != (int)Global.ITEM_TYPE.Loot &&
                    InventoryController.item_list[selected_recipe.ItemCreated].MaterialType == (int)Global.ITEM_MATERIAL_TYPE.Leather)
                    {
                        if (InventoryController.item_list[World.player.InventoryItem(x, y).BaseItem].Type == (int)Global.ITEM_TYPE.Loot &&
                            InventoryController.item_list[World.player.InventoryItem(x, y).BaseItem].MaterialType == (int)Global.ITEM_MATERIAL_TYPE.Leather)
                        {
                            material_choices.Add(new MaterialChoice(World.player.InventoryItem(x, y).BaseItem, World.player.InventoryItem(x, y).StackSize, x, y));
                        }
                    }
                    else if (World.player.InventoryItem(x, y).BaseItem != 0 && InventoryController.item_list[selected_recipe.ItemCreated].Type != (int)Global.ITEM_TYPE.Loot &&
                    InventoryController.item_list[selected_recipe.ItemCreated].MaterialType == (int)Global.ITEM_MATERIAL_TYPE.Wood)
                    {
                        if (InventoryController.item_list[World.player.InventoryItem(x, y).BaseItem].Type == (int)Global.ITEM_TYPE.Loot &&
                            InventoryController.item_list[World.player.InventoryItem(x, y).BaseItem].MaterialType == (int)Global.ITEM_MATERIAL_TYPE.Wood)
                        {
                            material_choices.Add(new MaterialChoice(World.player.InventoryItem(x, y).BaseItem, World.player.InventoryItem(x, y).StackSize, x, y));
                        }
                    }
                }
            }

            //check selected material
            if (selected_material >= material_choices.Count)
                selected_material = material_choices.Count - 1;
        }

        private static void DrawGUIElements(SpriteBatch sb)
        {
            // Slots are drawn left to right from the strip origin, one slot width apart.
            int inv_x = material_choices_x;
            int inv_y = material_choices_y;

            for (int i = 0; i < category_buttons.Count; i++)
            {
                category_buttons[i].Draw(sb);
            }

            for (int j = 0; j < material_choices.Count; j++)
            {
                sb.Draw(Graphics.inv_slot, new Vector2(inv_x, inv_y), Color.White);
                sb.Draw(Graphics.items_large, new Vector2(inv_x + 2, inv_y + 2), InventoryController.item_list[material_choices[j].Item].ImageLarge, Color.White);
                //draw the amount in the top of the slot
                sb.DrawString(Graphics.fontMediumBold, material_choices[j].StackSize.ToString(), new Vector2(inv_x + 3, inv_y + 2), Color.Black);
                sb.DrawString(Graphics.fontMediumBold, material_choices[j].StackSize.ToString(), new Vector2(inv_x + 2, inv_y + 1), Color.White);

                inv_x += Graphics.inv_slot.Width;
            }

            // With any choices present, the chosen stack's name is shown 25 pixels above the strip
            // and a frame is drawn over slot selected_material.
            if (material_choices.Count > 0)
            {
                sb.DrawString(Graphics.fontSmallBold, InventoryController.item_list[material_choices[selected_material].Item].Name, new Vector2(material_choices_x, material_choices_y - 25), Color.White);
                sb.Draw(Graphics.inv_slot_selected, new Vector2(material_choices_x + (selected_material * Graphics.inv_slot_selected.Width), material_choices_y), Color.White);
            }

            // The count label and the static one and five images are aligned to the Craft button's
            // y plus 5.
            sb.DrawString(Graphics.fontSmallBold, "Number to Craft: " + num_to_craft, new Vector2(selected_recipe_start_x, craft.Source.Y + 5), Color.White);
            sb.Draw(Graphics.one_button_small, new Vector2(selected_recipe_start_x + 175, craft.Source.Y + 5), Color.White);
            sb.Draw(Graphics.five_button_small, new Vector2(selected_recipe_start_x + 250, craft.Source.Y + 5), Color.White);
            num_1.Draw(sb);
            num_minus_one.Draw(sb);
            num_add_one.Draw(sb);
            num_minus_5.Draw(sb);
            num_add_5.Draw(sb);
            num_max.Draw(sb);

            // Craft is drawn only when the current batch can be made, and Enabled is updated each
            // frame for CheckInput. With no recipe selected Enabled keeps its last value, and the
            // Craft click tests for null as well.
            if (selected_recipe != null)
            {
                if (CanCraftSelectedRecipe(selected_recipe, num_to_craft))
                {
                    craft.Draw(sb);
                    craft.Enabled = true;
                }
                else
                {
                    craft.Enabled = false;
                }
            }
            // Done is drawn whatever the recipe state.
            done.Draw(sb);
        }

        /// <summary>
        /// Builds "Name xN, Name xN." for the recipe at index in the full CraftingController list,
        /// looking up every Component in item_list. A recipe with no components yields an empty
        /// string.
        /// </summary>
        public static string GetRequirements(int index)
        {
            string description = "";

            for (int i = 0; i < CraftingController.Recipes[index].Component.Count; i++)
            {
                description += InventoryController.item_list[CraftingController.Recipes[index].Component[i]].Name + " x" + CraftingController.Recipes[index].Number[i];
                if (i < CraftingController.Recipes[index].Component.Count - 1)
                    description += ", ";
                else
                    description += ".";
            }

            return description;
        }

        /// <summary>
        /// Same text as the index overload, built from a Recipe object.
        /// </summary>
        public static string GetRequirements(Recipe recipe)
        {
            string description = "";

            for (int i = 0; i < recipe.Component.Count; i++)
            {
                description += InventoryController.item_list[recipe.Component[i]].Name + " x" + recipe.Number[i];
                if (i < recipe.Component.Count - 1)
                    description += ", ";
                else
                    description += ".";
            }

            return description;
        }

        /// <summary>
        /// Returns the created item's name and the count one craft makes, e.g. "Name x2", for the
        /// recipe at index in the full list.
        /// </summary>
        public static string GetCreated(int index)
        {
            return InventoryController.item_list[CraftingController.Recipes[index].ItemCreated].Name + " x" + CraftingController.Recipes[index].NumItemsCreated;
        }

        /// <summary>
        /// Same text as the index overload, built from a Recipe object.
        /// </summary>
        public static string GetCreated(Recipe recipe)
        {
            return InventoryController.item_list[recipe.ItemCreated].Name + " x" + recipe.NumItemsCreated;
        }

        public static bool CanCraftSelectedRecipe(Recipe recipe, int num)
        {
            // Returns true only when every ingredient passes for num units. Each flag starts
            // false, so a skill below the requirement fails every ingredient, and so does a
            // material ingredient while material_choices is empty. A recipe with no components
            // passes.
            bool can_create = true;
            bool[] has_component = new bool[recipe.Component.Count];

            for (int i = 0; i < has_component.Length; i++)
            {
                has_component[i] = false;
            }

            if (World.player.Skill[recipe.SkillUsed] >= recipe.SkillRequired)
            {
                //loop through recipes to check the components are in inventory
                for (int i = 0; i < recipe.Component.Count; i++)
                {
                    if (!recipe.Material[i])
                    {
                        // Item ingredients need num times the per-unit count, e.g. 3 units of 2
                        // asks HasItems for 6.
                        has_component[i] = InventoryController.HasItems(recipe.Component[i], num * recipe.Number[i]);
                    }
                    else
                    {
                        if (material_choices.Count > 0)
                        {
                            // Material ingredients are judged on the one chosen stack, not on the
                            // whole inventory.
                            has_component[i] = material_choices[selected_material].StackSize >= num * recipe.Number[i];
                        }
                    }
                }
            }

            // Any false flag makes the result false.
            for (int i = 0; i < has_component.Length; i++)
            {
                if (!has_component[i])
                    can_create = false;
            }

            return can_create;
        }

        //check whether there are enough items to craft 1 recipe item
        public static bool CanCraftRecipeInList(Recipe recipe)
        {
            // Same structure as CanCraftSelectedRecipe, but for one unit and with material
            // ingredients checked against any stack of that material type rather than the chosen
            // choice.
            bool can_create = true;
            bool[] has_component = new bool[recipe.Component.Count];

            for (int i = 0; i < has_component.Length; i++)
            {
                has_component[i] = false;
            }

            if (World.player.Skill[recipe.SkillUsed] >= recipe.SkillRequired)
            {
                //loop through recipes to check the components are in inventory
                for (int i = 0; i < recipe.Component.Count; i++)
                {
                    if (!recipe.Material[i])
                    {
                        // One unit's amount of each item ingredient.
                        has_component[i] = InventoryController.HasItems(recipe.Component[i], recipe.Number[i]);
                    }
                    else
                    {
                        // Material ingredients pass if the inventory has the per-unit amount of
                        // that material type.
                        has_component[i] = InventoryController.HasItemOfMaterialType(recipe.Component[i], recipe.Number[i]);
                    }
                }
            }

            // The recipe passes only when every flag is true.
            for (int i = 0; i < has_component.Length; i++)
            {
                if (!has_component[i])
                    can_create = false;
            }

            return can_create;
        }

        public static bool HasComponent(Recipe recipe, int comp, int num)
        {
            // Passes num to HasItems as given, without multiplying by the recipe's per-unit
            // Number; callers choose the amount.
            return InventoryController.HasItems(recipe.Component[comp], num);
        }

        public static void CreateItem(Recipe recipe, int num_created)
        {
            // Makes num_created units one at a time; each unit removes its ingredients, adds its
            // item, reloads material choices, raises the skill and ends a turn.
            for (int j = 0; j < num_created; j++)
            {
                // A full inventory stops the batch before this unit's ingredients are removed, as
                // it stops the Craft button.
                if (InventoryController.IsFull())
                {
                    // On an early stop num_created is set to the units actually made, so the
                    // summary message reports that count.
                    num_created = j;
                    break;
                }

                for (int i = 0; i < recipe.Component.Count; i++)
                {
                    if (!recipe.Material[i])
                    {
                        //find it in inventory and remove a certain amount
                        bool removed = false;
                        // Searches column by column and takes the whole per-unit amount from the
                        // first stack holding at least that much; the removed flag stops after one
                        // stack, and smaller stacks are not combined.
                        for (int k = 0; k < Global.INVENTORY_WIDTH; k++)
                        {
                            for (int l = 0; l < Global.INVENTORY_HEIGHT; l++)
                            {
                                if (!removed && World.player.InventoryItem(k, l).BaseItem == recipe.Component[i] && World.player.InventoryItem(k, l).StackSize >= recipe.Number[i])
                                {
                                    World.player.InventoryItem(k, l).StackSize -= recipe.Number[i];
                                    removed = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Material ingredients come from the chosen stack's slot, one per-unit
                        // amount each pass.
                        World.player.InventoryItem(material_choices[selected_material].InvX, material_choices[selected_material].InvY).StackSize -= recipe.Number[i];
                    }
                }

                // Runs after removal and before the new item is placed, so the slot searches below
                // see the inventory after the ingredients are gone.
                InventoryController.CheckInventory();

                // Material, plus, prefix and suffix values of the new item; 0 where no roll or
                // lookup sets them.
                int c_mat = 0;
                int c_pre = 0;
                int c_post = 0;
                int c_plus = 0;

                // Weapons get their material from GetBaseMaterial with the weapon table. The plus
                // bonus is granted when a roll from Global.Random(1, 100) is at or below the skill
                // level, and each enchant slot needs a separate roll strictly below it.
                if (recipe.Category == (int)Global.CRAFTING_CATEGORIES.Weapons)
                {
                    c_mat = GetBaseMaterial(recipe, true);
                    if (Global.Random(1, 100) <= World.player.Skill[recipe.SkillUsed])
                        c_plus = (int)Global.ENCH_RNG.Common;
                    if (Global.Random(1, 100) < World.player.Skill[recipe.SkillUsed])
                    {
                        // Ranged weapons make the enchant roll but get no prefix or suffix.
                        if (!InventoryController.item_list[recipe.ItemCreated].Ranged)
                        {
                            c_pre = ItemGenerator.melee_weapon_pre_enchants_uncommon[Global.Random(0, ItemGenerator.melee_weapon_pre_enchants_uncommon.Count - 1)];
                        }
                    }

                    if (Global.Random(1, 100) < World.player.Skill[recipe.SkillUsed])
                    {
                        if (!InventoryController.item_list[recipe.ItemCreated].Ranged)
                        {
                            c_post = ItemGenerator.melee_weapon_post_enchants_uncommon[Global.Random(0, ItemGenerator.melee_weapon_post_enchants_uncommon.Count - 1)];
                        }
                    }
                }
                else if (recipe.Category == (int)Global.CRAFTING_CATEGORIES.Ammo)
                {
                    // Ammo gets material, plus and prefix only; there is no suffix roll.
                    c_mat = GetBaseMaterial(recipe, true);
                    if (Global.Random(1, 100) <= World.player.Skill[recipe.SkillUsed])
                        c_plus = (int)Global.ENCH_RNG.Common;
                    if (Global.Random(1, 100) < World.player.Skill[recipe.SkillUsed])
                    {
                        c_pre = ItemGenerator.ammo_pre_enchants_uncommon[Global.Random(0, ItemGenerator.ammo_pre_enchants_uncommon.Count - 1)];
                    }
                }
                else if (recipe.Category == (int)Global.CRAFTING_CATEGORIES.Armor)
                {
                    // Armor uses the armor material table. Its prefix and suffix are granted only
                    // when the created item's Type is TYPE_ARMOR.
                    c_mat = GetBaseMaterial(recipe, false);
                    if (Global.Random(1, 100) <= World.player.Skill[recipe.SkillUsed])
                        c_plus = (int)Global.ENCH_RNG.Common;

                    if (Global.Random(1, 100) < World.player.Skill[recipe.SkillUsed])
                    {
                        if (InventoryController.item_list[recipe.ItemCreated].Type == Global.TYPE_ARMOR)
                        {
                            c_pre = ItemGenerator.armor_pre_enchants_uncommon[Global.Random(0, ItemGenerator.armor_pre_enchants_uncommon.Count - 1)];
                        }
                    }

                    if (Global.Random(1, 100) < World.player.Skill[recipe.SkillUsed])
                    {
                        if (InventoryController.item_list[recipe.ItemCreated].Type == Global.TYPE_ARMOR)
                        {
                            c_post = ItemGenerator.armor_post_enchants_uncommon[Global.Random(0, ItemGenerator.armor_post_enchants_uncommon.Count - 1)];
                        }
                    }
                }
                else if (recipe.Category == (int)Global.CRAFTING_CATEGORIES.Shield)
                {
                    // Shields get material, plus, prefix and suffix, each rolled separately
                    // against the skill.
                    c_mat = GetBaseMaterial(recipe, false);
                    if (Global.Random(1, 100) <= World.player.Skill[recipe.SkillUsed])
                        c_plus = (int)Global.ENCH_RNG.Common;
                    if (Global.Random(1, 100) < World.player.Skill[recipe.SkillUsed])
                    {
                        c_pre = ItemGenerator.shield_pre_enchants_uncommon[Global.Random(0, ItemGenerator.shield_pre_enchants_uncommon.Count - 1)];
                    }
                    if (Global.Random(1, 100) < World.player.Skill[recipe.SkillUsed])
                    {
                        c_post = ItemGenerator.shield_post_enchants_uncommon[Global.Random(0, ItemGenerator.shield_post_enchants_uncommon.Count - 1)];
                    }
                }

                // c_mat, c_plus, c_pre and c_post stay 0 for categories not handled above, such as
                // Potions or Food. Those items are created plain, with NumItemsCreated as the
                // stack size.
                Item item = new Item(recipe.ItemCreated, c_mat, c_plus, c_pre, c_post, 0, recipe.NumItemsCreated, -1, -1, false);

                //add to inventory
                //first, check to see if it already is in inventory; if so, add to stack
                Point p = InventoryController.FindSameInventorySlot(item);

                // Judging by this test, FindSameInventorySlot returns (-1, -1) when no matching
                // stack exists; the item then goes into an empty slot, otherwise its count is
                // added to the matching stack.
                if (p.X == -1 && p.Y == -1)
                {
                    p = InventoryController.FindEmptyInventorySlot();
                    World.player.InventoryItem(p.X, p.Y, item);
                }
                else
                {
                    // The existing stack grows by NumItemsCreated, the same size the new Item
                    // would have had.
                    World.player.InventoryItem(p.X, p.Y).StackSize += recipe.NumItemsCreated;
                }

                // Reloading after each unit refreshes the recorded stack sizes and clamps
                // selected_material before the next unit removes material.
                LoadMaterialChoices();

                // Each unit adds a random 1 to 5 to the used skill, so later units in a batch roll
                // against the raised level.
                World.player.SkillUsed(recipe.SkillUsed, Global.Random(1, 5));

                // Each unit ends a turn, so a batch of five ends five turns.
                TurnController.EndTurn();
            }

            // One summary message is posted after the loop and reports the count made, not one
            // message per unit.
            MessageWindow.AddMessage(InventoryController.item_list[recipe.ItemCreated].Name + " x" + num_created + " created.", Color.Orange);
        }

        /// <summary>
        /// This looks up the recipe whose Name equals the chosen material item's name and returns
        /// its WeaponMaterial or ArmorMaterial. It returns 0 when no recipe name matches or there
        /// are no material choices.
        /// </summary>
        private static int GetBaseMaterial(Recipe recipe, bool weapon)
        {
            // The two-argument String.Compare is culture-aware and case-sensitive, and 0 means the
            // names are equal. The loop stops at the first matching recipe and does not run at all
            // when material_choices is empty.
            int mat = 0;

            for (int i = 0; material_choices.Count > 0 && i < CraftingController.Recipes.Count; i++)
            {
                if (String.Compare(CraftingController.Recipes[i].Name, InventoryController.item_list[material_choices[selected_material].Item].Name) == 0)
                {
                    if (weapon)
                        mat = CraftingController.Recipes[i].WeaponMaterial;
                    else
                        mat = CraftingController.Recipes[i].ArmorMaterial;
                    break;
                }
            }

            return mat;
        }

        private static void UpdateRecipesShown()
        {
            // Rebuilds the list in CraftingController order, keeping named recipes whose Category
            // equals selected_category.
            recipes_shown.Clear();

            for (int i = 0; i < CraftingController.Recipes.Count; i++)
            {
                if (CraftingController.Recipes[i].Name != Global.EMPTY_STRING && CraftingController.Recipes[i].Category == selected_category)
                {
                    recipes_shown.Add(CraftingController.Recipes[i]);
                }
            }
        }

        static void SelectRecipe()
        {
            // Sets the selection from the index and resets selected_material to 0 before reloading
            // choices, so a newly selected recipe starts on the first matching stack.
            if (recipes_shown.Count > 0 && selected_recipe_index >= 0 && selected_recipe_index <= recipes_shown.Count)
            {
                selected_material = 0;
                selected_recipe = recipes_shown[selected_recipe_index];
                LoadMaterialChoices();
            }
        }

        static void ScrollDown(int iterations)
        {
            // Scrolling resets the batch to 1 before moving.
            num_to_craft = 1;

            for (int i = 0; i < iterations; i++)
            {
                // The offset moves only once the selection has reached row 9, keeping the
                // highlight on the bottom row, and it is capped at Count - 10. With 15 recipes,
                // index 9 and offset 0, one step gives offset 1 and index 10, still on row 9; the
                // offset stops at 5.
                if (selected_recipe_index >= 9 && selected_recipe_index < recipes_shown.Count - 1)
                {
                    recipe_list_offset++;
                    if (recipe_list_offset > recipes_shown.Count - 10)
                        recipe_list_offset = recipes_shown.Count - 10;
                }

                selected_recipe_index++;

                // The index is capped at the last recipe, so scrolling past the end leaves it
                // there.
                if (selected_recipe_index > recipes_shown.Count - 1)
                {
                    selected_recipe_index = recipes_shown.Count - 1;
                }
            }

            // Moving the index changes the recipe, so the choice and its material stacks are
            // reloaded.
            SelectRecipe();
        }

        static void ScrollUp(int iterations)
        {
            // Scrolling resets the batch to 1 before moving.
            num_to_craft = 1;

            for (int i = 0; i < iterations; i++)
            {
                // The offset drops while the index is at or below Count - 10, and it stops at 0.
                // With 15 recipes, index 5 and offset 5, one step gives offset 4 and index 4. With
                // fewer than ten recipes the test fails for any index of 0 or more, so the offset
                // is left alone.
                if (selected_recipe_index <= recipes_shown.Count - 10)
                {
                    recipe_list_offset--;
                    if (recipe_list_offset < 0)
                        recipe_list_offset = 0;
                }

                selected_recipe_index--;

                // Going above the first recipe pins both the index and the offset at 0.
                if (selected_recipe_index < 0)
                {
                    selected_recipe_index = 0;
                    recipe_list_offset = 0;
                }
            }

            // Reloads the selected recipe and its material choices after the move.
            SelectRecipe();
        }
    }
}
