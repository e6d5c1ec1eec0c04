/*
 * Drives the game's item handling end to end without a window: each test resets the shared static
 * game state, fakes the texture sizes the input code measures panels with, and then plays mouse
 * and key frames through GameInput's handlers by writing its private current and previous input
 * states. Clicks, drags and key presses are built from single frames, so each handler sees a press
 * on one frame and a release on the next, as in play. Assertions then read the player's inventory,
 * equipment, storage, ground items, gold and action bars. The last two tests check item names,
 * values and item table indexes directly.
 */
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Descension;

namespace Descension.Tests
{
    /// <summary>
    /// Items: the item menu, the storage chest, drag and drop, ground items, the shop and the
    /// action bar driven through GameInput's mouse and key handlers, the crafting and enchanting
    /// screens, then the item rules they rest on. The panels are at the 1366-wide layout:
    /// equipment (1106,277), inventory (1106,366), storage (1106,18), ground window (900,692),
    /// 37 px cells.
    /// </summary>
    public class ItemTests
    {
        /// <summary>
        /// Reaches the private static fields of GameInput and EnchantingScreen that the tests set
        /// or read by reflection.
        /// </summary>
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static;

        // Cell centres of the panels.
        static Point Inv(int x, int y) { return new Point(1124 + 37 * x, 384 + 37 * y); }
        /// <summary>
        /// Panel origin plus 18, half of a 37 px cell, gives the cell centre: Equip(0,0) is (1124,
        /// 295) for the panel at (1106, 277).
        /// </summary>
        static Point Equip(int x, int y) { return new Point(1124 + 37 * x, 295 + 37 * y); }
        /// <summary>
        /// Storage panel at (1106, 18): Store(2, 2) is (1198, 110).
        /// </summary>
        static Point Store(int x, int y) { return new Point(1124 + 37 * x, 36 + 37 * y); }
        /// <summary>
        /// The ground window is a single row, so only x moves: Ground(1) is (955, 710).
        /// </summary>
        static Point Ground(int i) { return new Point(918 + 37 * i, 710); }

        /// <summary>
        /// The input handlers read the panel sizes from the loaded textures. Without a graphics
        /// device each texture is stood in by an empty one of its PNG's size.
        /// </summary>
        internal static void SizeTextures()
        {
            // Every public static Texture2D field on Graphics is a candidate.
            foreach (FieldInfo f in typeof(Graphics).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // Fields already set are skipped, so a second call, as every SetUp makes, changes
                // nothing.
                if (f.FieldType != typeof(Texture2D) || f.GetValue(null) != null)
                    continue;
                // 32 by 32 is kept when no PNG of the field's name exists in any of the three
                // folders.
                int w = 32, h = 32;
                // Each folder is checked and a later match overwrites an earlier one, so a
                // Backgrounds PNG wins over a GUI one of the same name.
                foreach (string dir in new[] { "GUI", "Tiles", "Backgrounds" })
                {
                    // The path is relative, so it depends on the test's working directory holding
                    // the Content folder.
                    string png = "Content/Textures/" + dir + "/" + f.Name + ".png";
                    if (File.Exists(png))
                    {
                        // A PNG starts with an 8-byte signature and then the IHDR chunk, whose
                        // width and height are big-endian 32-bit values at offsets 16 and 20.
                        byte[] b = File.ReadAllBytes(png);
                        // Byte 16 is the most significant: bytes 0,0,1,0 give a width of 256.
                        w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                        h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                    }
                }
                // Skipping the constructor means no GraphicsDevice is needed, but the object holds
                // only the size fields set below.
                Texture2D t = (Texture2D)RuntimeHelpers.GetUninitializedObject(typeof(Texture2D));
                // The size fields may be declared on a base class, so the loop climbs the whole
                // type chain.
                for (System.Type ty = typeof(Texture2D); ty != null; ty = ty.BaseType)
                    foreach (FieldInfo g in ty.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
                    {
                        // Only int fields are taken, so a width or height kept in another type is
                        // left untouched.
                        if (g.FieldType != typeof(int)) continue;
                        // Matching on the lowered name catches both "width" and a field named,
                        // say, "Width" or "_width".
                        string n = g.Name.ToLower();
                        // A name holding both words gets the width, since that test comes first.
                        if (n.Contains("width")) g.SetValue(t, w);
                        else if (n.Contains("height")) g.SetValue(t, h);
                    }
                // From here on the field is non-null and later SizeTextures calls leave it alone.
                f.SetValue(null, t);
            }
        }

        /// <summary>
        /// All game state is static and shared by the tests, so each test calls this first to start
        /// from the same empty world.
        /// </summary>
        static void SetUp()
        {
            Startup.Run();
            SizeTextures();
            // Resets the message window so messages from one test's actions start afresh in the
            // next.
            MessageWindow.is_initialized = false;
            // Map.Initialize runs once per process; the "forge" key is taken as proof the tile
            // tables are already loaded.
            if (!Map.d.ContainsKey("forge"))
                Map.Initialize();
            // A fresh 256 by 256 map of tile 0 with no layer objects, since -1 marks an empty
            // layer cell.
            Map.Tile = new int[256, 256];
            Map.Layer = new int[256, 256];
            for (int x = 0; x < 256; x++)
                for (int y = 0; y < 256; y++)
                    Map.Layer[x, y] = -1;
            // Explored is reset so earlier tests' exploration does not leak in.
            Map.Explored = new int[256, 256];
            Map.ground_items.Clear();
            Map.monsters.Clear();
            Map.npcs.Clear();
            World.transitions.Clear();
            // The player stands at (100, 100), the tile every ground item and chest position in
            // the tests is measured from.
            World.player.Initialize(100, 100);
            World.player.Race = 0;
            // A large move budget, presumably so actions that spend moves are not refused during a
            // test.
            World.player.MaxMoves = 1000;
            // Clears the 7 by 5 inventory, the 7 by 2 equipment grid and the 7 by 7 chest grid in
            // one pass over the seven columns.
            for (int x = 0; x < 7; x++)
            {
                for (int y = 0; y < 5; y++) World.player.InventoryItem(x, y).Clear();
                for (int y = 0; y < 2; y++) World.player.EquippedItem(x, y).Clear();
                for (int y = 0; y < 7; y++) StorageContainer.InventoryItem(x, y).Clear();
            }
            // All 39 skills start at 0; tests that need a skill set it themselves.
            for (int i = 0; i < 39; i++) World.player.Skill[i] = 0;
            for (int i = 0; i < 10; i++)
            {
                // Fresh buttons empty both 10-slot bars, so no binding from another test remains.
                ActionBar.action_bar1[i] = new ActionButton();
                ActionBar.action_bar2[i] = new ActionButton();
            }
            // Bar 1 spans y 688 to 725 and bar 2 starts at 728; drops at y 708 and 748 land 20 px
            // into each bar.
            ActionBar.action_bar1_loc = new Vector2(500, 688);
            ActionBar.action_bar2_loc = new Vector2(500, 728);
            // Every menu and drag flag is cleared so a window or drag left open by a failing test
            // cannot steer the next one.
            GUI.inventory_mode = Global.INV_MODE_ITEMS;
            GUI.draw_menu = GUI.draw_storage_window = GUI.draw_crafting_window = GUI.draw_enchanting_window = false;
            GUI.drag_inv_item = GUI.drag_equip_item = GUI.drag_sto_item = GUI.drag_ground_item = false;
            // Refreshes the ground window list from the now empty ground items.
            GUI.UpdateGroundInv();
            // An idle frame writes released buttons and no keys into the previous states, so the
            // first press of a test is seen as new.
            Frame(0, 0, false, false);
        }

        /// <summary>
        /// The item is built with its value arguments at 0 and position -1,-1, which marks it as
        /// carried rather than on the map.
        /// </summary>
        static Item Give(int x, int y, int base_item, int material, int stack)
        {
            World.player.InventoryItem(x, y, new Item(base_item, material, 0, 0, 0, 0, stack, -1, -1, false));
            // The cell is read back so callers get the item as the player holds it.
            return World.player.InventoryItem(x, y);
        }

        /// <summary>
        /// One frame of GameInput.CheckInput with the given mouse and keys, in its order.
        /// </summary>
        static void Frame(int x, int y, bool left, bool right, params Keys[] keys)
        {
            // The handlers read these private fields instead of polling devices, so writing them
            // fakes one frame of input.
            FieldInfo mc = typeof(GameInput).GetField("mouse_current", Hidden);
            FieldInfo kc = typeof(GameInput).GetField("keyboard_current", Hidden);
            // Only the left and right buttons are ever pressed; scroll value 0 here is separate
            // from GameInput.Change, which the enchanting test sets before a frame.
            mc.SetValue(null, new MouseState(x, y, 0, left ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released,
                right ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, ButtonState.Released));
            // Any number of keys can be held at once, such as LeftShift during a click.
            kc.SetValue(null, new KeyboardState(keys));
            // Only one open screen's own handler runs, and it runs before the general handlers, so
            // a click on the crafting or enchanting screen is seen there first.
            if (GUI.draw_crafting_window)
                CraftingScreen.CheckInput();
            else if (GUI.draw_enchanting_window)
                EnchantingScreen.CheckInput();
            // Keys, left click, drag and right click are handled in this order each frame; a
            // drag's release is judged after the click handler has seen the same frame.
            GameInput.CheckForNonMovementKeypress();
            GameInput.CheckForLeftMouseClick(new GameTime());
            GameInput.CheckForDrag();
            GameInput.CheckForRightMouseClick();
            // Copying current to previous after the handlers is what lets the next frame tell a
            // press from a hold; skipping it would make every frame look like a fresh press.
            typeof(GameInput).GetField("mouse_previous", Hidden).SetValue(null, mc.GetValue(null));
            typeof(GameInput).GetField("keyboard_previous", Hidden).SetValue(null, kc.GetValue(null));
            // Change carries the wheel movement for one frame only, so it is zeroed to keep a
            // scroll from repeating.
            GameInput.Change = 0;
        }

        /// <summary>
        /// Press and release at the same point, each as its own frame.
        /// </summary>
        static void Click(Point p, params Keys[] keys) { Frame(p.X, p.Y, true, false, keys); Frame(p.X, p.Y, false, false, keys); }
        static void RightClick(Point p) { Frame(p.X, p.Y, false, true); Frame(p.X, p.Y, false, false); }
        /// <summary>
        /// The second frame moves the held button to the target, so the drag handler sees motion
        /// before the release on the third frame.
        /// </summary>
        static void Drag(Point from, Point to) { Frame(from.X, from.Y, true, false); Frame(to.X, to.Y, true, false); Frame(to.X, to.Y, false, false); }
        /// <summary>
        /// The key goes down on one frame and up on the next, at (0, 0) where no panel is.
        /// </summary>
        static void Key(Keys k) { Frame(0, 0, false, false, k); Frame(0, 0, false, false); }

        /// <summary>
        /// Right-clicks an item, then left-clicks the menu row that holds the given action.
        /// </summary>
        static void Menu(Point cell, int action)
        {
            // The asserts stop the test at once if the menu did not open or lacks the action,
            // rather than clicking an empty spot.
            RightClick(cell);
            Assert.True(GUI.draw_menu);
            // Rows are in menu_actions order; the row index picks the height.
            int row = GUI.menu_actions.IndexOf(action);
            Assert.True(row >= 0);
            // Rows are 15 px high starting 17 px below the menu top: row 2 is clicked at menu_y +
            // 47, 50 px in from its left edge.
            Click(new Point(GUI.menu_x + 50, GUI.menu_y + 17 + row * 15));
        }

        [Fact]
        public void ItemMenuEquipsEatsQuaffsScribesDropsAndDestroys()
        {
            SetUp();
            Player p = World.player;
            // Stacks of 2 and 1 let the test see a single use take one from a stack.
            Give(0, 0, 111, 0, 2);                                  // Bread
            Give(1, 0, 129, 0, 1);                                  // Healing Potion
            Give(2, 0, 136, 0, 1);                                  // Scroll of Spark
            // Bronze is looked up by name, with the trailing space the material table uses.
            Give(3, 0, 2, InventoryController.weapon_material_d["Bronze "], 1);
            Give(4, 0, 112, 0, 1);                                  // Cheese
            Give(5, 0, 164, 0, 1);                                  // Apple
            Give(6, 0, 132, 0, 1);                                  // Antidote
            // StatCur[8] is set far below its maximum so the potion's rise can be seen.
            p.StatMax[8] = 30;
            p.StatCur[8] = 1;

            RightClick(Inv(0, 0));
            // The bread's menu lists actions 2, 6, 7, 8 and 9 in that order, so its first row is
            // action 2.
            Assert.Equal(new[] { 2, 6, 7, 8, 9 }, GUI.menu_actions.ToArray());
            int hunger = p.HungerPoints;
            // Row 0 of the menu, at menu_y + 17.
            Click(new Point(GUI.menu_x + 50, GUI.menu_y + 17));
            Assert.Equal(1, p.InventoryItem(0, 0).StackSize);
            Assert.True(p.HungerPoints > hunger);

            Menu(Inv(1, 0), 3);
            Assert.True(p.StatCur[8] > 1);
            // A used-up single item leaves BaseItem 0, the empty cell.
            Assert.Equal(0, p.InventoryItem(1, 0).BaseItem);

            Menu(Inv(6, 0), 3);
            Assert.Equal(0, p.InventoryItem(6, 0).BaseItem);

            Menu(Inv(2, 0), 4);
            Assert.Contains(1, p.spells);
            Assert.Equal(0, p.InventoryItem(2, 0).BaseItem);

            // Action 0 equips; the sword goes to EquippedItem(0, 0) whatever its inventory cell.
            Menu(Inv(3, 0), 0);
            Assert.Equal(2, p.EquippedItem(0, 0).BaseItem);
            Assert.Equal(0, p.InventoryItem(3, 0).BaseItem);
            // Unequipping puts the sword in the first free cell, (1, 0), emptied when the potion
            // was drunk.
            Menu(Equip(0, 0), 1);
            Assert.Equal(0, p.EquippedItem(0, 0).BaseItem);
            Assert.Equal(2, p.InventoryItem(1, 0).BaseItem);

            // Action 6 drops the cheese on the player's tile, (100, 100).
            Menu(Inv(4, 0), 6);
            Assert.Contains(Map.ground_items, i => i.BaseItem == 112 && i.X == 100 && i.Y == 100);
            // Action 7 destroys: the apple leaves the pack and does not appear on the ground.
            Menu(Inv(5, 0), 7);
            Assert.Equal(0, p.InventoryItem(5, 0).BaseItem);
            Assert.DoesNotContain(Map.ground_items, i => i.BaseItem == 164);
        }

        [Fact]
        public void StorageChestOpensOnBumpAndTakesItemsInAndOut()
        {
            SetUp();
            // The chest sits one tile east of the player.
            Map.Layer[101, 100] = Map.d["storage chest"];
            // A tile holding no chest opens nothing and returns false.
            Assert.False(GameInput.CheckForStorageContainer(102, 100));
            Assert.True(GameInput.CheckForStorageContainer(101, 100));
            Assert.True(GUI.draw_storage_window);

            Give(0, 0, 19, InventoryController.weapon_material_d["Wood "], 1);
            Give(1, 0, 129, 0, 3);
            // A drag into the chest puts the item in the cell it was dropped on, (2, 2).
            Drag(Inv(0, 0), Store(2, 2));
            Assert.Equal(19, StorageContainer.InventoryItem(2, 2).BaseItem);
            Assert.Equal(0, World.player.InventoryItem(0, 0).BaseItem);
            // Action 9 moves the whole stack of 3 to the first free chest cell, (0, 0).
            Menu(Inv(1, 0), 9);
            Assert.Equal(129, StorageContainer.InventoryItem(0, 0).BaseItem);
            Assert.Equal(3, StorageContainer.InventoryItem(0, 0).StackSize);

            Menu(Store(0, 0), 9);
            Assert.Equal(129, World.player.InventoryItem(0, 0).BaseItem);
            // Equipment drops ignore the cell: the wooden item lands in slot (0, 0) though it was
            // dropped on (3, 1).
            Drag(Store(2, 2), Equip(3, 1));
            Assert.Equal(19, World.player.EquippedItem(0, 0).BaseItem);
            // Dropped on chest cell (6, 6), the item goes to (0, 0), the first free cell, since
            // the potion left it.
            Drag(Equip(0, 0), Store(6, 6));
            Assert.Equal(19, StorageContainer.InventoryItem(0, 0).BaseItem);
            Assert.Equal(0, World.player.EquippedItem(0, 0).BaseItem);
        }

        /// <summary>
        /// The storage menu's state must not carry over and make the equipment menu act on the
        /// chest.
        /// </summary>
        [Fact]
        public void UnequipFromTheEquipmentMenuAfterAStorageMenu()
        {
            SetUp();
            Map.Layer[101, 100] = Map.d["storage chest"];
            Assert.True(GameInput.CheckForStorageContainer(101, 100));
            // Items are placed directly so the menus are the only input in this test.
            StorageContainer.InventoryItem(0, 0, new Item(129, 0, 0, 0, 0, 0, 1, -1, -1, false));
            World.player.EquippedItem(0, 0, new Item(2, InventoryController.weapon_material_d["Bronze "], 0, 0, 0, 0, 1, -1, -1, false));

            Menu(Store(0, 0), 9);
            Menu(Equip(0, 0), 1);

            Assert.Equal(0, World.player.EquippedItem(0, 0).BaseItem);
            // The potion fills inventory (0, 0), so the unequipped sword takes (1, 0).
            Assert.Equal(2, World.player.InventoryItem(1, 0).BaseItem);
        }

        [Fact]
        public void DragAndDropFollowsTheEquipRules()
        {
            SetUp();
            Player p = World.player;
            Give(0, 0, 49, InventoryController.weapon_material_d["Wood "], 1);     // Long Bow, two-handed, ammo 54
            Give(1, 0, 65, InventoryController.armor_material_d["Wood "], 1);      // Round Shield
            Give(2, 0, 55, 0, 20);                                                // Bolts, not the bow's ammo
            Give(3, 0, 54, 0, 20);                                                // Heavy Arrows
            Give(4, 0, 111, 0, 1);                                                // Bread
            // Two items of base 104 are used below to fill the two slots that items of that kind
            // take, (5, 1) and (6, 1).
            Give(5, 0, 104, 0, 1);
            Give(6, 0, 104, 0, 1);

            // The drop cell does not matter: the item type picks the slot.
            Drag(Inv(1, 0), Equip(6, 1));
            Assert.Equal(65, p.EquippedItem(2, 0).BaseItem);
            Drag(Inv(0, 0), Equip(4, 0));
            Assert.Equal(49, p.EquippedItem(0, 0).BaseItem);
            Assert.Equal(0, p.EquippedItem(2, 0).BaseItem);              // two hands: the shield comes off
            Assert.Equal(65, p.InventoryItem(1, 0).BaseItem);

            // Bolts are refused by a bow whose ammo is 54 and stay in the pack.
            Drag(Inv(2, 0), Equip(1, 0));
            Assert.Equal(0, p.EquippedItem(1, 0).BaseItem);
            Assert.Equal(55, p.InventoryItem(2, 0).BaseItem);
            Drag(Inv(3, 0), Equip(1, 0));
            Assert.Equal(54, p.EquippedItem(1, 0).BaseItem);
            // Bread cannot be equipped, so the drop leaves it where it was.
            Drag(Inv(4, 0), Equip(0, 1));
            Assert.Equal(111, p.InventoryItem(4, 0).BaseItem);

            Drag(Inv(5, 0), Equip(0, 0));
            Drag(Inv(6, 0), Equip(0, 0));
            Assert.Equal(104, p.EquippedItem(5, 1).BaseItem);
            Assert.Equal(104, p.EquippedItem(6, 1).BaseItem);

            // Unequipping by drag ignores the target cell (6, 4) and fills the first free cell,
            // (0, 0), left by the bow.
            Drag(Equip(0, 0), Inv(6, 4));
            Assert.Equal(49, p.InventoryItem(0, 0).BaseItem);         // first free cell
            Assert.Equal(0, p.EquippedItem(0, 0).BaseItem);

            // (518, 708) is 18 px into bar 1's first button and 20 px down from the bar's top at
            // 688.
            Drag(Inv(4, 0), new Point(518, 708));
            // An item button records type 1 and the base item number, not the cell.
            Assert.Equal(1, ActionBar.action_bar1[0].type);
            Assert.Equal(111, ActionBar.action_bar1[0].index);

            // A third ring from the ground takes the first ring's place, which goes to the pack.
            Map.ground_items.Add(new Item(104, 0, 0, 0, 0, 0, 1, 100, 100, false));
            // The ground window list must be rebuilt after the direct add, or the drag would find
            // no item at Ground(0).
            GUI.UpdateGroundInv();
            Drag(Ground(0), Equip(5, 1));
            Assert.Empty(Map.ground_items);
            // The pushed-out ring takes (3, 0), the first free cell after the heavy arrows were
            // equipped.
            Assert.Equal(104, p.InventoryItem(3, 0).BaseItem);
        }

        [Fact]
        public void ReleasingADropOverTheMapIsNoMoveOrderButAClickIs()
        {
            SetUp();
            // Grass everywhere and a fresh field-of-view map give the map click a place it can
            // walk to.
            for (int x = 0; x < 256; x++)
                for (int y = 0; y < 256; y++)
                    Map.Tile[x, y] = Map.d["grass"];
            GUI.fov = new libtcod.TCODMap(256, 256);
            GUI.UpdateFoVMap(true);
            GUI.mouse_cursor_image = 0;
            GUI.selection_cursor_mode = 1;
            Global.player_auto_move = Global.paused = false;
            // The tile under the mouse, 11 tiles east of the player, is set directly since no
            // camera turns screen points into tiles here.
            typeof(GameInput).GetField("mouse_tile", Hidden).SetValue(null, new Point(111, 100));
            Give(0, 0, 111, 0, 1);                                    // Bread

            // Releasing a dragged item over the map at (900, 370) drops it on the player's tile.
            Drag(Inv(0, 0), new Point(900, 370));
            Assert.Contains(Map.ground_items, i => i.BaseItem == 111 && i.X == 100 && i.Y == 100);
            // The release that ends a drag must not also count as a move order.
            Assert.False(Global.player_auto_move);

            // A plain click on the same point does start auto-move.
            Click(new Point(900, 370));
            Assert.True(Global.player_auto_move);
            // Cleared again because the flag is static and would carry into other tests.
            Global.player_auto_move = false;
        }

        [Fact]
        public void GroundItemsArePickedUpWithSpaceRightClickAndDrag()
        {
            SetUp();
            Player p = World.player;
            Map.ground_items.Add(new Item(112, 0, 0, 0, 0, 0, 2, 100, 100, false));
            Map.ground_items.Add(new Item(185, 0, 0, 0, 0, 0, 7, 100, 100, false));
            Map.ground_items.Add(new Item(129, 0, 0, 0, 0, 0, 1, 100, 100, false));
            // This apple is one tile east, so only the three items on the player's tile appear in
            // the ground window.
            Map.ground_items.Add(new Item(164, 0, 0, 0, 0, 0, 1, 101, 100, false));
            GUI.UpdateGroundInv();
            Assert.True(GUI.draw_ground_inv);
            Assert.Equal(3, GUI.ground_inventory.Count);

            // Space picks up one ground item: the potion, per the assert, lands in (0, 0).
            Key(Keys.Space);
            Assert.Equal(129, p.InventoryItem(0, 0).BaseItem);
            // Right-clicking the ground item of base 185 with stack 7 adds 7 to Gold instead of
            // filling a cell.
            RightClick(Ground(0));
            Assert.Equal(7, p.Gold);
            // The cheese drag ignores the cell (3, 3) and fills the first free cell, (1, 0).
            Drag(Ground(0), Inv(3, 3));
            Assert.Equal(112, p.InventoryItem(1, 0).BaseItem);        // first free cell
            Assert.Equal(2, p.InventoryItem(1, 0).StackSize);
            // The window closes once no items are left on the player's tile; the apple on (101,
            // 100) remains.
            Assert.False(GUI.draw_ground_inv);
            Assert.Single(Map.ground_items);
        }

        [Fact]
        public void ShopItemsAreBoughtLikeAPickupAndSoldNextToAShopkeeper()
        {
            SetUp();
            Player p = World.player;
            // The last argument marks the bow as shop stock, and its third argument gives it
            // PlusEnc 1.
            Item bow = new Item(49, InventoryController.weapon_material_d["Wood "], 1, 0, 0, 0, 1, 100, 100, true);
            Map.ground_items.Add(bow);
            GUI.UpdateGroundInv();

            // With 0 gold the buy is refused and the cell stays empty.
            RightClick(Ground(0));
            Assert.Equal(0, p.InventoryItem(0, 0).BaseItem);          // no gold

            // Gold is set to the price plus 5 so exactly 5 should remain.
            p.Gold = bow.Value + 5;
            Key(Keys.Space);
            Assert.Equal(49, p.InventoryItem(0, 0).BaseItem);
            Assert.Equal(1, p.InventoryItem(0, 0).PlusEnc);
            Assert.Equal(5, p.Gold);
            // Buying copies the item; the shop's ground entry stays.
            Assert.Single(Map.ground_items);                          // the shop keeps its copy

            // Shift-click sells, but only with a shopkeeper close by.
            Click(Inv(0, 0), Keys.LeftShift);
            Assert.Equal(49, p.InventoryItem(0, 0).BaseItem);          // no shopkeeper near
            // The shopkeeper stands diagonally next to the player at (101, 101).
            Map.npcs.Add(new NPC { Name = "Shopkeeper", LocationX = 101, LocationY = 101, Type = 0 });
            Click(Inv(0, 0), Keys.LeftShift);
            Assert.Equal(0, p.InventoryItem(0, 0).BaseItem);
            // The sale pays half the value rounded up by integer division: a value of 41 pays (41
            // + 1) / 2 = 21.
            Assert.Equal(5 + (bow.Value + 1) / 2, p.Gold);
        }

        [Fact]
        public void ActionBarUsesTheItemInTheCellItPointsTo()
        {
            SetUp();
            Player p = World.player;
            Give(2, 1, 130, 0, 2);                                    // Energy Potion
            p.StatMax[9] = 30;
            p.StatCur[9] = 1;
            // x = 500 + 37 * 3 + 18 is the centre of button 3, and y 748 is 20 px into bar 2 at
            // 728.
            Drag(Inv(2, 1), new Point(500 + 37 * 3 + 18, 748));
            // The button remembers the inventory cell the item came from.
            Assert.Equal(2, ActionBar.action_bar2[3].inv_x);

            // Right-clicking the button uses the item in that cell, so the stack drops from 2 to
            // 1.
            RightClick(new Point(500 + 37 * 3 + 18, 748));
            Assert.True(p.StatCur[9] > 1);
            Assert.Equal(1, p.InventoryItem(2, 1).StackSize);

            // A weapon ability right-clicked on bar 1 disarms the spell that was armed.
            p.EquippedItem(0, 0).BaseItem = 49;                       // bow, for Aimed Shot
            // Ability 6 is bound straight into bar 1's first button, skipping a drag.
            ActionBar.action_bar1[0] = new ActionButton { type = (int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY, index = 6 };
            // A spell armed beforehand lets the test see it disarmed.
            p.CurrentSpell = 0;
            // (518, 708) hits bar 1's first button, as in the item drop above.
            RightClick(new Point(500 + 18, 708));
            Assert.Equal(6, p.CurrentAbility);
            Assert.Equal(-1, p.CurrentSpell);
        }

        [Fact]
        public void AbilityOnTheSecondPanelRowDragsToTheActionBar()
        {
            SetUp();
            Player p = World.player;
            // Eight abilities: cells 0 to 6 fill the first row of the 7-wide panel, so ability 0
            // sits at (0, 1).
            for (int i = 0; i < 8; i++)
                p.abilities.Add(i < 7 ? 11 : 0);                    // passives, then Power Strike
            GUI.inventory_mode = Global.INV_MODE_ABILITIES;
            // In ability mode the panel cell maps to an ability index: row 1, column 0 is the
            // eighth ability.
            Drag(Inv(0, 1), new Point(500 + 37 * 3 + 18, 748));
            // Restored before asserting so a failure does not leave ability mode set.
            GUI.inventory_mode = Global.INV_MODE_ITEMS;
            // The button stores the ability's id, 0, not its position in the list.
            Assert.Equal(0, ActionBar.action_bar2[3].index);
            Assert.Equal((int)Global.ACTION_TYPE.ACTION_BUTTON_ABILITY, ActionBar.action_bar2[3].type);
        }

        [Fact]
        public void ForgeCraftsFromTheChosenMaterialAndRefusesWithoutIt()
        {
            SetUp();
            Player p = World.player;
            Map.Layer[101, 100] = Map.d["forge"];
            // The forge check opens the crafting window, which makes Frame route input to
            // CraftingScreen first.
            Assert.True(GameInput.CheckForForge(101, 100));
            Assert.True(GUI.draw_crafting_window);

            Recipe plank = CraftingController.Recipes.Find(r => r.Name == "Plank");
            Recipe shield = CraftingController.Recipes.Find(r => r.ItemCreated == 65);
            // No logs yet, so the plank recipe cannot be made.
            Assert.False(CraftingScreen.CanCraftSelectedRecipe(plank, 1));
            Give(0, 0, 178, 0, 3);                                    // Logs
            Assert.True(CraftingScreen.CanCraftSelectedRecipe(plank, 1));
            // One plank craft takes one log (3 to 2) and yields a stack of 2 planks of base 184 in
            // the first free cell.
            CraftingScreen.CreateItem(plank, 1);
            Assert.Equal(2, p.InventoryItem(0, 0).StackSize);
            Assert.Equal(184, p.InventoryItem(1, 0).BaseItem);
            Assert.Equal(2, p.InventoryItem(1, 0).StackSize);

            // Shield category (button 4), then the second material slot: Plank after Log. Only the
            // chosen stack pays, so a larger one elsewhere does not count.
            Give(5, 0, 184, 0, 10);
            // (700, 22) is the shield category button; (504, 318) is the second material slot.
            Click(new Point(700, 22));
            Click(new Point(450 + 36 + 18, 318));
            Assert.True(CraftingScreen.CanCraftSelectedRecipe(shield, 1));
            // Making 2 is refused even with 10 planks at (5, 0), since only the chosen stack
            // counts.
            Assert.False(CraftingScreen.CanCraftSelectedRecipe(shield, 2));
            CraftingScreen.CreateItem(shield, 1);
            Item made = p.InventoryItem(1, 0);
            Assert.Equal(65, made.BaseItem);
            Assert.Equal(InventoryController.armor_material_d["Wood "], made.Material);
            Assert.Equal("Round Wood Shield", made.GetItemName(false).Trim());
            // Crafting grants skill points to skill 32.
            Assert.True(p.SkillPoints[32] > 0);

            // One free cell for two shields: the second is not made and costs nothing.
            for (int i = 0; i < 34; i++)
                if (p.InventoryItem(i % 7, i / 7).BaseItem == 0) Give(i % 7, i / 7, 104, 0, 1);
            // Only the first shield fits; the asserts show one shield's cost taken from the
            // 10-plank stack, leaving 8.
            CraftingScreen.CreateItem(shield, 2);
            Assert.Equal(65, p.InventoryItem(6, 4).BaseItem);
            Assert.Equal(8, p.InventoryItem(5, 0).StackSize);

            // A skill below the recipe's need refuses it even with materials at hand.
            p.Skill[plank.SkillUsed] = -1;
            Assert.False(CraftingScreen.CanCraftSelectedRecipe(plank, 1));
            // (689, 520) is the close button of the crafting window.
            Click(new Point(689, 520));
            Assert.False(GUI.draw_crafting_window);
        }

        [Fact]
        public void EnchantingTableStoresTheChosenEnchantAndNamesTheItem()
        {
            SetUp();
            Player p = World.player;
            // Skill 2 is enough for "+1 " but not for "+2 ".
            p.Skill[(int)Global.SKILLS.ENCHANTING] = 2;
            Give(0, 0, 177, 0, 5);                                    // Gemstones
            Give(1, 0, 80, 0, 1);                                     // Helm
            Give(2, 0, 2, InventoryController.weapon_material_d["Bronze "], 1);
            // The second gem stack must stay at 5, showing payment comes from the first stack
            // only.
            Give(3, 0, 177, 0, 5);                                    // a second stack, never drawn from
            Map.Layer[101, 100] = Map.d["enchanting table"];
            Assert.True(GameInput.CheckForEnchantingTable(101, 100));
            Assert.True(GUI.draw_enchanting_window);
            // The first opening shows the first pre enchant's bonuses and the items it fits.
            foreach (string list in new[] { "bonus_strings", "enchantable_items" })
                Assert.NotEmpty((System.Collections.IList)typeof(EnchantingScreen).GetField(list, Hidden).GetValue(null));

            // Plus Enchants, scroll to the shown "+1 " for armor, pick the first fitting item.
            Click(new Point(209, 17));
            // Each frame carries one wheel step of 120; two steps down reach the armor "+1 ".
            for (int i = 0; i < 2; i++)
            {
                GameInput.Change = 120;
                Frame(300, 150, false, false);
            }
            // (418, 268) picks the first item the enchant fits, and (539, 520) casts it.
            Click(new Point(418, 268));
            Click(new Point(539, 520));
            Assert.Equal(12, p.InventoryItem(1, 0).PlusEnc);
            Assert.Equal("+1 Helm", p.InventoryItem(1, 0).GetItemName(false).Trim());
            // One gem is spent from the (0, 0) stack: 5 to 4.
            Assert.Equal(4, p.InventoryItem(0, 0).StackSize);

            // Back to the top: the weapon "+1 ".
            GameInput.Change = -120;
            Frame(300, 150, false, false);
            GameInput.Change = -120;
            Frame(300, 150, false, false);
            Click(new Point(418, 268));
            Click(new Point(539, 520));
            Assert.Equal(1, p.InventoryItem(2, 0).PlusEnc);
            Assert.Equal("+1 Bronze Short Sword", p.InventoryItem(2, 0).GetItemName(false).Trim());
            // The second stack is untouched while the first has gems left.
            Assert.Equal(5, p.InventoryItem(3, 0).StackSize);

            // "+2 " needs skill 3: refused with every component at hand.
            GameInput.Change = 120;
            Frame(300, 150, false, false);
            // The refused cast changes nothing: the sword keeps PlusEnc 1 and the gem stack stays
            // at 3.
            Click(new Point(539, 520));
            Assert.Equal(1, p.InventoryItem(2, 0).PlusEnc);
            Assert.Equal(3, p.InventoryItem(0, 0).StackSize);
            Assert.False(EnchantingScreen.CanCastEnchant(InventoryController.enchants_plus[2]));
            p.Skill[(int)Global.SKILLS.ENCHANTING] = 3;
            Assert.True(EnchantingScreen.CanCastEnchant(InventoryController.enchants_plus[2]));

            // Escape closes the enchanting window through the key handler.
            Key(Keys.Escape);
            Assert.False(GUI.draw_enchanting_window);
        }

        [Fact]
        public void ItemNamesJoinPlusPrefixMaterialBaseAndSuffix()
        {
            // Only item tables are needed here, so SetUp's world reset is skipped.
            Startup.Run();
            Item sword = new Item(2, InventoryController.weapon_material_d["Bronze "], 1, 1, 1, 0, 1, -1, -1, false);
            // The name joins plus, prefix, material, base and suffix in that order.
            Assert.Equal("+1 Sharp Bronze Short Sword of Striking", sword.GetItemName(false));
            Item shield = new Item(65, InventoryController.armor_material_d["Wood "], 11, 6, 8, 0, 1, -1, -1, false);
            Assert.Equal("Sturdy Round Wood Shield of Blocking", shield.GetItemName(false));
            // Adding enchants raises Value over the same plain sword.
            Assert.True(sword.Value > new Item(2, InventoryController.weapon_material_d["Bronze "], 0, 0, 0, 0, 1, -1, -1, false).Value);
        }

        [Fact]
        public void StartingEquipmentAndStockIndexesMeanWhatTheCodeNamesThem()
        {
            Startup.Run();
            // These indexes are the ones other code uses for a mace and a thrown weapon.
            ItemBase mace = InventoryController.item_list[19];
            ItemBase thrown = InventoryController.item_list[42];
            Assert.Equal((int)Global.SKILLS.MACE, mace.Skill);
            Assert.False(mace.Ranged);
            Assert.Equal((int)Global.SKILLS.THROWN, thrown.Skill);
            Assert.True(thrown.Stackable && thrown.Ranged);
            // Stat[7] holds the ammo base item: the bow at 49 uses 54 and item 47 uses 55.
            Assert.Equal(54, InventoryController.item_list[49].Stat[7]);
            Assert.Equal(55, InventoryController.item_list[47].Stat[7]);
            // Any monster weapon that needs ammo must come with that ammo in its ammo list.
            foreach (Creature c in CreatureController.monster_info)
                foreach (Item w in c.weapon_list)
                    if (InventoryController.item_list[w.BaseItem].Stat[7] > 0)
                        Assert.Contains(c.ammo_list, a => a.BaseItem == InventoryController.item_list[w.BaseItem].Stat[7]);
        }
    }
}
