/*
 * Keeps the game's item definitions, enchantment lists and weapon and armor material tables in
 * static arrays, fills them from line-per-field text files in Initialize, and provides the
 * operations that move item instances between the ground, the player's inventory grid, a storage
 * container grid and the player's equipment slots. Slots are addressed by a Point whose X is the
 * column and Y the row; a slot whose BaseItem is 0 counts as empty, and the search helpers return
 * (-1, -1) when nothing is found. Most operations take an item out of its slot by setting its
 * StackSize to 0 and leave the reset to CheckInventory, CheckStorageInventory or
 * CheckEquippedItems, which Clear every zero-stack slot. Every lookup indexes item_list, the
 * enchant arrays and the material arrays with ids stored on an Item, so Initialize must run before
 * any other method here. Player-facing outcomes go to MessageWindow, loader failures go to
 * ErrorLog, and exceptions during pickup are shown in a message box.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using ProjectMercury;

namespace Descension
{
    /// <summary>
    /// All state is static, so every caller shares one set of tables, and the arrays hold null
    /// elements until Initialize fills them.
    /// </summary>
    public static class InventoryController
    {
        /// <summary>
        /// Indexed by Item.BaseItem, so any BaseItem stored on an Item must be below
        /// ITEM_LIST_SIZE; entry 0 is what an empty slot points at, since BaseItem 0 is the empty
        /// marker throughout this class.
        /// </summary>
        public static ItemBase[] item_list = new ItemBase[Global.ITEM_LIST_SIZE];

        // Enchant Lists
        public static Enchant[] enchants_plus = new Enchant[Global.ENCHANTS_PLUS_SIZE];
        /// <summary>
        /// Indexed by Item.PreEnc; enchants_plus and enchants_post are indexed the same way by
        /// PlusEnc and PostEnc, and WriteItemList concatenates their Name fields around the base
        /// item name.
        /// </summary>
        public static Enchant[] enchants_pre = new Enchant[Global.ENCHANTS_PRE_SIZE];
        /// <summary>
        /// Filled by LoadEnchantList from Data/post_enchants.txt; its names are appended after the
        /// base item name when WriteItemList builds a full name.
        /// </summary>
        public static Enchant[] enchants_post = new Enchant[Global.ENCHANTS_POST_SIZE];
        /// <summary>
        /// Indexed by Item.Material for items of weapon type; WriteItemList picks this list only
        /// when the base item's Type equals Global.TYPE_WEAPON.
        /// </summary>
        public static Material[] weapon_materials = new Material[Global.MATERIAL_LIST_SIZE];
        /// <summary>
        /// Indexed by Item.Material for every non-weapon item, including shields, when
        /// WriteItemList builds names.
        /// </summary>
        public static Material[] armor_materials = new Material[Global.MATERIAL_LIST_SIZE];

        // dictionaries for material and enchants. used to find consistent Ids.
        public static Dictionary<string, int> weapon_material_d = new Dictionary<string, int>();
        /// <summary>
        /// Like weapon_material_d, maps a material Name to its array index; Initialize adds an
        /// entry only for materials whose Name differs from Global.EMPTY_STRING.
        /// </summary>
        public static Dictionary<string, int> armor_material_d = new Dictionary<string, int>();

        // Variables used to know how many enchants are loaded.
        public static int num_plus_enchants = 0;
        public static int num_pre_enchants = 0;
        public static int num_post_enchants = 0;

        // Item Controller
        public static void Initialize()
        {
            // Every element is allocated before the loaders run, because LoadItems and the other
            // loaders assign fields on existing objects rather than creating them; without this
            // the first assignment would throw and the loader's catch would log it and stop.
            for (int i = 0; i < Global.ITEM_LIST_SIZE; ++i)
            {
                item_list[i] = new ItemBase();
                // Clear runs on each fresh item definition so entries left unread by a short or
                // failed load still hold their reset values.
                item_list[i].Clear();
            }

            // The three enchant arrays get their own loops because each has its own size constant;
            // LoadEnchantList later writes at most list_size entries into whichever array it is
            // given.
            for (int i = 0; i < Global.ENCHANTS_PLUS_SIZE; ++i)
            {
                enchants_plus[i] = new Enchant();
            }
            for (int i = 0; i < Global.ENCHANTS_PRE_SIZE; ++i)
            {
                enchants_pre[i] = new Enchant();
            }
            for (int i = 0; i < Global.ENCHANTS_POST_SIZE; ++i)
            {
                enchants_post[i] = new Enchant();
            }

            // Both material arrays share MATERIAL_LIST_SIZE, so one loop allocates matching
            // entries in each.
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; ++i)
            {
                weapon_materials[i] = new Material();
                armor_materials[i] = new Material();
            }

            // Each loader opens its own file and catches its own exceptions, so one missing or
            // malformed file leaves that table partly at defaults while the others still load.
            LoadItems();
            LoadEnchantList(enchants_plus, Global.ENCHANTS_PLUS_SIZE, "Data/plus_enchants.txt");
            LoadEnchantList(enchants_pre, Global.ENCHANTS_PRE_SIZE, "Data/pre_enchants.txt");
            LoadEnchantList(enchants_post, Global.ENCHANTS_POST_SIZE, "Data/post_enchants.txt");
            LoadWeaponMaterials();
            LoadArmorMaterials();

            // The name dictionaries are built only after both material loaders have run, since
            // they read the loaded Name fields; Dictionary.Add throws on a duplicate name, and
            // calling Initialize a second time would hit that on every name because the
            // dictionaries are never emptied.
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; ++i)
            {
                // Materials whose Name equals Global.EMPTY_STRING are left out of the dictionary,
                // so lookups by name see only named materials.
                if (weapon_materials[i].Name != Global.EMPTY_STRING)
                    weapon_material_d.Add(weapon_materials[i].Name, i);
                if (armor_materials[i].Name != Global.EMPTY_STRING)
                    armor_material_d.Add(armor_materials[i].Name, i);
            }

            // Init any inventorys
            StorageContainer.Initialize();
        }
        /// <summary>
        /// Removes the item in inv_slot of either the player inventory (player true) or the storage
        /// container (player false) and, depending on the player's surroundings, either sells it or
        /// places a copy on the ground at the player's tile. Refusal on a shop tile returns before
        /// the slot is touched; otherwise the slot's StackSize is zeroed and the ground inventory
        /// view refreshed.
        /// </summary>
        public static void DropItem(Item item, Point inv_slot, bool player)
        {
            // The ground copy is built from item's fields with the player's current location and
            // item's own stack size, so the dropped stack keeps its count.
            Item new_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, World.player.LocationX, World.player.LocationY, false);
            // is_sellable starts false and drop_valid true; the two scans below can only flip them
            // once each.
            bool is_sellable = false;
            bool drop_valid = true;

            // check if the player is standing on a shop tile where it would be invalid to drop an item
            for (int i = 0; i < Map.ground_items.Count; ++i)
            {
                // Any ground item flagged shop_item on the player's tile blocks the drop; the loop
                // does not stop at the first match, but further matches only set the same flag
                // again.
                if (Map.ground_items.ElementAt<Item>(i).shop_item && Map.ground_items.ElementAt<Item>(i).X == World.player.LocationX && Map.ground_items.ElementAt<Item>(i).Y == World.player.LocationY)
                {
                    drop_valid = false;
                }
            }

            // Returning here leaves the source slot untouched, so a refused drop keeps the item
            // where it was.
            if (!drop_valid)
            {
                MessageWindow.AddMessage("Cannot drop item here.", Color.Red);
                return;
            }

            // check if there are any shopkeepers within 1 tile away then sell the item
            if (Map.npcs.Count > 0)
            {
                // A single shopkeeper within range is enough to turn the drop into a sale; the
                // loop keeps scanning but the flag only ever becomes true.
                for (int i = 0; i < Map.npcs.Count; ++i)
                {
                    // Only NPCs whose Type equals the SHOPKEEPER enum value are considered.
                    if (Map.npcs.ElementAt<NPC>(i).Type == (int)Global.NPC_TYPE.SHOPKEEPER)
                    {
                        // Global.Distance between the shopkeeper and the player must be at most 1
                        // for the item to sell instead of dropping.
                        if (Global.Distance(Map.npcs.ElementAt<NPC>(i).LocationX, Map.npcs.ElementAt<NPC>(i).LocationY, World.player.LocationX, World.player.LocationY) <= 1)
                        {
                            is_sellable = true;
                        }
                    }
                }
            }

            // if sellable then sell else drop as normal
            if (is_sellable)
            {
                // Sale price is half the item's Value rounded up, times the stack size read from
                // the source slot; the 2d forces floating division so the ceiling applies.
                // Example: Value 7 gives 7 / 2d = 3.5, ceiling 4; with 3 in the slot the player
                // gets 12 gold. A Value of 0 yields 0 gold.
                int gold = (int)Math.Ceiling(item.Value / 2d) * (player ? World.player.InventoryItem(inv_slot.X, inv_slot.Y) : StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y)).StackSize;
                MessageWindow.AddMessage(item_list[item.BaseItem].Name + " sold for " + gold.ToString() + " gold.", Color.Gold);
                // Gold is credited here, and the sold item is not added to the ground list, so it
                // leaves the game entirely.
                World.player.Gold += gold;
            }
            else
            {
                // The copy made above goes onto the ground, not the inventory object itself, so
                // zeroing the slot below does not affect what lies on the map.
                Map.ground_items.Add(new_item);
                MessageWindow.AddMessage(item_list[item.BaseItem].Name + " dropped.", Global.RarityColors[item.Rarity]);
            }

            // Both the sold and the dropped path reach here; the slot keeps its BaseItem until
            // CheckInventory or CheckStorageInventory Clears zero-stack slots.
            if (player)
                World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
            else
                StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;

            // Refreshes the ground item view so a newly dropped item appears at once.
            GUI.UpdateGroundInv();
        }
        /// <summary>
        /// Same shop-tile refusal, shopkeeper sale and ground drop as DropItem, but the source is
        /// the player's equipment slot at equip_slot. The slot's StackSize is zeroed and is only
        /// reset when CheckEquippedItems next runs; this method does not call it.
        /// </summary>
        public static void DropEquipedItem(Item item, Point equip_slot)
        {
            // Ground copy at the player's tile carrying the equipped item's enchantments, rarity
            // and stack size.
            Item new_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, World.player.LocationX, World.player.LocationY, false);
            bool is_sellable = false;
            // As in DropItem, drop_valid only turns false when a shop item shares the player's
            // tile.
            bool drop_valid = true;

            // check if the player is standing on a shop tile where it would be invalid to drop an item
            for (int i = 0; i < Map.ground_items.Count; ++i)
            {
                // Any shop_item on the player's tile blocks dropping or selling the equipped item.
                if (Map.ground_items.ElementAt<Item>(i).shop_item && Map.ground_items.ElementAt<Item>(i).X == World.player.LocationX && Map.ground_items.ElementAt<Item>(i).Y == World.player.LocationY)
                {
                    drop_valid = false;
                }
            }

            // Returning here leaves the equipped item in place.
            if (!drop_valid)
            {
                MessageWindow.AddMessage("Cannot drop item here.", Color.Red);
                return;
            }

            // check if there are any shopkeepers within 1 tile away then sell the item
            if (Map.npcs.Count > 0)
            {
                // One shopkeeper at distance 1 or less is enough to sell.
                for (int i = 0; i < Map.npcs.Count; ++i)
                {
                    if (Map.npcs.ElementAt<NPC>(i).Type == (int)Global.NPC_TYPE.SHOPKEEPER)
                    {
                        if (Global.Distance(Map.npcs.ElementAt<NPC>(i).LocationX, Map.npcs.ElementAt<NPC>(i).LocationY, World.player.LocationX, World.player.LocationY) <= 1)
                        {
                            is_sellable = true;
                        }
                    }
                }
            }

            // if sellable then sell else drop as normal
            if (is_sellable)
            {
                // Price per unit is ceiling(Value / 2), times the equipped slot's stack size; for
                // ammo with Value 3 and 20 in the slot that is 2 * 20 = 40 gold.
                int gold = (int)Math.Ceiling(item.Value / 2d) * World.player.EquippedItem(equip_slot.X, equip_slot.Y).StackSize;
                MessageWindow.AddMessage(item_list[item.BaseItem].Name + " sold for " + gold.ToString() + " gold.", Color.Gold);
                World.player.Gold += gold;
            }
            else
            {
                // Unsold equipment lands on the map as a ground item at the player's position.
                Map.ground_items.Add(new_item);
                MessageWindow.AddMessage(item_list[item.BaseItem].Name + " dropped.", Global.RarityColors[item.Rarity]);
            }

            // Zeroing the stack marks the equipment slot for clearing by CheckEquippedItems.
            World.player.EquippedItem(equip_slot.X, equip_slot.Y).StackSize = 0;

            // Keeps the ground inventory view in step with Map.ground_items.
            GUI.UpdateGroundInv();
        }
        /// <summary>
        /// Moves a ground item into the player's possession and returns whether it was taken; it
        /// never removes anything from Map.ground_items, so the caller decides what to do with the
        /// ground copy from the return value. Checks run in order: currency, then an existing
        /// matching stack, then the first empty slot.
        /// </summary>
        public static bool PickupItem(Item item)
        {
            try
            {
                // Computed before the currency test, so even currency gets a slot search; for
                // non-stackable items it returns (-1, -1) and the merge branch is skipped.
                Point same_slot = FindSameInventorySlot(item);
                
                // if type gold add gold and remove from ground items, else create new item and put it into player inventory
                if (item_list[item.BaseItem].Type == (int)Global.ITEM_TYPE.CURRENCY)
                {
                    // Currency never occupies a slot: its StackSize is the amount of gold, so it
                    // can be picked up with a full inventory.
                    World.player.Gold += item.StackSize;
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " picked up.", Global.RarityColors[item.Rarity]);
                    return true;
                } 
                else if (same_slot.X > -1 && same_slot.Y > -1)
                {
                    Item add_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize + World.player.InventoryItem(same_slot.X, same_slot.Y).StackSize, -1, -1, false);
                    // Merges by adding the ground stack to the matching slot; no upper limit on
                    // stack size is applied here, so 5 in the slot plus 3 on the ground gives 8.
                    World.player.InventoryItem(same_slot.X, same_slot.Y).StackSize += item.StackSize;
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " picked up.", Global.RarityColors[item.Rarity]);
                    return true;
                } 
                else
                {
                    // Reached for non-stackable items and for stackable items with no matching
                    // slot.
                    Point inv_slot = FindEmptyInventorySlot();
                    if (inv_slot.X > -1 && inv_slot.Y > -1)
                    {
                        Item new_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                        // A fresh Item with location (-1, -1) is stored, so the inventory entry
                        // and the ground object stay separate objects.
                        World.player.InventoryItem(inv_slot.X, inv_slot.Y, new_item);
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " picked up.", Global.RarityColors[item.Rarity]);
                        return true;
                    } 
                    else
                    {
                        // A full inventory returns false without changing anything.
                        MessageWindow.AddMessage("Cannot pickup item, Inventory is full.", Color.Red);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, for example a BaseItem outside item_list, is shown in a Windows
                // Forms message box and reported to the caller as a failed pickup.
                MessageBox.Show("Pickup Item: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Same decision order as PickupItem, but non-currency items go into the storage container;
        /// currency still goes straight to the player's gold. The ground list is not touched here
        /// either.
        /// </summary>
        public static bool PickupItemToStorage(Item item)
        {
            try
            {
                // Matches only stackable items with the same base, material and all three
                // enchantments, searching the storage grid.
                Point same_slot = FindSameStorageInventorySlot(item);

                // if type gold add gold and remove from ground items, else create new item and put it into player inventory
                if (item_list[item.BaseItem].Type == (int)Global.ITEM_TYPE.CURRENCY)
                {
                    // Gold bypasses the container, so currency is accepted even when the container
                    // is full.
                    World.player.Gold += item.StackSize;
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " picked up.", Global.RarityColors[item.Rarity]);
                    return true;
                }
                else if (same_slot.X > -1 && same_slot.Y > -1)
                {
                    // Adds the ground stack onto the existing storage stack in place.
                    StorageContainer.InventoryItem(same_slot.X, same_slot.Y).StackSize += item.StackSize;
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " picked up.", Global.RarityColors[item.Rarity]);
                    return true;
                }
                else
                {
                    // Only reached when no matching stack was found or the item is not stackable.
                    Point inv_slot = FindEmptyStorageInventorySlot();
                    if (inv_slot.X > -1 && inv_slot.Y > -1)
                    {
                        Item new_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                        // The container gets a new Item copy, not the ground object.
                        StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y, new_item);
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " picked up.", Global.RarityColors[item.Rarity]);
                        return true;
                    }
                    else
                    {
                        // A full container returns false with no state changed.
                        MessageWindow.AddMessage("Cannot pickup item, storage container is full.", Color.Red);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown in a message box with the same "Pickup Item" prefix as
                // PickupItem and treated as failure.
                MessageBox.Show("Pickup Item: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Buys a whole stack from a shop into the player's inventory, merging into a matching
        /// stackable slot when one exists, otherwise using the first empty slot. Gold is only
        /// deducted after the item has been placed, so a full inventory or too little gold leaves
        /// everything unchanged. The method does not remove the shop item; that is left to the
        /// caller based on the return value.
        /// </summary>
        public static bool BuyItem(Item item)
        {
            // Looked up before the gold check; (-1, -1) for non-stackable items or when no
            // matching stack exists.
            Point same_slot = FindSameInventorySlot(item);

            // check if the player has enough gold to buy the item, else buy item and detract gold
            if (World.player.Gold >= item.Value * item.StackSize)
            {
                // The merge path never needs an empty slot, so stackables can be bought into a
                // full inventory as long as a matching stack exists.
                if (same_slot.X > -1 && same_slot.Y > -1)
                {
                    World.player.InventoryItem(same_slot.X, same_slot.Y).StackSize += item.StackSize;
                    int gold = item.Value * item.StackSize;
                    World.player.Gold -= gold;
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " bought for " + gold.ToString() + " gold.", Global.RarityColors[item.Rarity]);
                    return true;
                }
                else
                {
                    // Non-stackable or unmatched items need an empty slot; if none exists the
                    // purchase fails before any gold is taken.
                    Point inv_slot = FindEmptyInventorySlot();
                    if (inv_slot.X > -1 && inv_slot.Y > -1)
                    {
                        Item new_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                        // A new Item copy with location (-1, -1) is stored so the inventory does
                        // not share the shop's object.
                        World.player.InventoryItem(inv_slot.X, inv_slot.Y, new_item);
                        int gold = item.Value * item.StackSize;
                        World.player.Gold -= gold;
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " bought for " + gold.ToString() + " gold.", Global.RarityColors[item.Rarity]);
                        return true;
                    }
                    else
                    {
                        MessageWindow.AddMessage("Cannot buy item, Inventory is full.", Color.Red);
                        return false;
                    }
                }
            }
            else
            {
                MessageWindow.AddMessage("Cannot buy item, not enough gold.", Color.Red);
                return false;
            }
        }
        /// <summary>
        /// Moves the equipped item into the first empty player inventory slot and Clears the
        /// equipment slot; with a full inventory it only posts a message and the item stays
        /// equipped.
        /// </summary>
        public static void UnequipItem(Item item, Point equip_slot)
        {
            Point inv_slot = FindEmptyInventorySlot();
            if (inv_slot.X > -1 && inv_slot.Y > -1)
            {
                // The item is stored first and the equipment slot cleared afterwards; the
                // inventory write comes before Clear in this order.
                World.player.InventoryItem(inv_slot.X, inv_slot.Y, item);
                MessageWindow.AddMessage(item_list[item.BaseItem].Name + " unequipped.", Global.RarityColors[item.Rarity]);
                World.player.EquippedItem(equip_slot.X, equip_slot.Y).Clear();
                // Re-running the equipment checks after a slot changes lets dependent rules react;
                // CheckEquippedItems itself calls UnequipItem, so the two can nest.
                CheckEquippedItems();
                // Refreshes the cursor image, which depends on what is equipped.
                GameInput.UpdateMouseImage();
            }
            else
            {
                MessageWindow.AddMessage("Cannot unequip, inventory is full.", Color.Red);
            }
        }
        /// <summary>
        /// Same as UnequipItem, but the target is the first empty slot in the storage container.
        /// </summary>
        public static void UnequipItemToStorage(Item item, Point equip_slot)
        {
            Point inv_slot = FindEmptyStorageInventorySlot();
            if (inv_slot.X > -1 && inv_slot.Y > -1)
            {
                // The passed item is written into the storage slot found above before the
                // equipment slot is Cleared.
                StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y, item);
                MessageWindow.AddMessage(item_list[item.BaseItem].Name + " unequipped.", Global.RarityColors[item.Rarity]);
                World.player.EquippedItem(equip_slot.X, equip_slot.Y).Clear();
                // Re-applies equipment rules after the slot change.
                CheckEquippedItems();
                GameInput.UpdateMouseImage();
            }
            else
            {
                MessageWindow.AddMessage("Cannot unequip, storage container is full.", Color.Red);
            }
        }
        /// <summary>
        /// Destroys the whole stack in inv_slot of the player inventory (player true) or the
        /// storage container (player false) by zeroing its StackSize.
        /// </summary>
        public static void DestroyItem(Point inv_slot, bool player) 
        {
            if (player)
            {
                // Setting StackSize to 0 first does not spoil the message below, because BaseItem
                // and Rarity stay intact until the slot is Cleared.
                World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                MessageWindow.AddMessage(item_list[World.player.InventoryItem(inv_slot.X, inv_slot.Y).BaseItem].Name + " destroyed.", Global.RarityColors[World.player.InventoryItem(inv_slot.X, inv_slot.Y).Rarity]);
            }
            else
            {
                // Storage variant; the zero-stack slot is reset later by CheckStorageInventory.
                StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                MessageWindow.AddMessage(item_list[StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).BaseItem].Name + " destroyed.", Global.RarityColors[StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).Rarity]);
            }
        }
        /// <summary>
        /// Equips the item found in the player inventory at inv_slot, choosing a branch by the base
        /// item's Type: rings, ammo, any other type numerically below Global.TYPE_RING, or refusal
        /// for everything else. The inventory slot is either emptied by setting StackSize 0 or
        /// refilled with the item that was displaced from the equipment slot, so no free slot is
        /// needed. Returns true on every path except the two refusals.
        /// </summary>
        public static bool EquipItem(Item item, Point inv_slot)
        {
            // Type decides both the branch and, via TypeToSlot, the target slot.
            int slot_type = item_list[item.BaseItem].Type;
            // For rings this yields Global.SLOT_RINGL; unmatched types get the default Point (0,
            // 0), but those types fall into the refusal branch before it is used.
            Point equip_slot = TypeToSlot(slot_type);
            Item swap_item;

            // Rings use two equipment slots, (5, 1) and (6, 1); the first empty one is filled, and
            // only when both are occupied is an existing ring swapped out.
            if (slot_type == Global.TYPE_RING)
            {
                // BaseItem 0 marks an empty equipment slot, the same convention as the inventory.
                if (World.player.EquippedItem(5, 1).BaseItem == 0)
                {
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    World.player.EquippedItem(5, 1, item);
                    World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                    return true;
                }
                else if (World.player.EquippedItem(5, 1).BaseItem > 0 && World.player.EquippedItem(6, 1).BaseItem == 0)
                {
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    World.player.EquippedItem(6, 1, item);
                    World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                    return true;
                }
                else
                {
                    // swap_item is copied from the incoming item before the inventory slot is
                    // overwritten, because the write on the next lines replaces what sits in
                    // inv_slot.
                    swap_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    // The ring currently at equip_slot is written into the inventory slot the new
                    // ring came from.
                    World.player.InventoryItem(inv_slot.X, inv_slot.Y, World.player.EquippedItem(equip_slot.X, equip_slot.Y));
                    World.player.EquippedItem(5, 1, swap_item);
                    // The displaced ring's stack size is set to the stack size of the ring now
                    // equipped at (5, 1).
                    World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = World.player.EquippedItem(5, 1).StackSize;
                    return true;
                }                
            }
            else if (slot_type == Global.TYPE_AMMO)
            {
                // Ammo is accepted only when the equipped item at (0, 0) names this ammo's
                // BaseItem in its Stat[7]; with nothing at (0, 0), item_list[0].Stat[7] is
                // compared.
                if (item_list[World.player.EquippedItem(0, 0).BaseItem].Stat[7] == item.BaseItem)
                {
                    // Empty ammo slot: the whole stack moves across and the inventory slot is
                    // zeroed.
                    if (World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem == 0)
                    {
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                        World.player.EquippedItem(equip_slot.X, equip_slot.Y, item);
                        World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                        return true;
                    }
                    else if (item.BaseItem == World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem && item.Material == World.player.EquippedItem(equip_slot.X, equip_slot.Y).Material && item.PlusEnc == World.player.EquippedItem(equip_slot.X, equip_slot.Y).PlusEnc && item.PreEnc == World.player.EquippedItem(equip_slot.X, equip_slot.Y).PreEnc && item.PostEnc == World.player.EquippedItem(equip_slot.X, equip_slot.Y).PostEnc)
                    {
                        // Reached only when base item, material and all three enchantments match
                        // the equipped ammo; rarity is not compared. Stacks merge, so 20 equipped
                        // plus 15 from the inventory gives 35.
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                        World.player.EquippedItem(equip_slot.X, equip_slot.Y).StackSize += item.StackSize;
                        World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                        return true;
                    } else 
                    {
                        // Different ammo of the same accepted type is swapped: the incoming stack
                        // is copied before the inventory slot is overwritten.
                        swap_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                        // The equipped ammo's count is saved before its slot is replaced, then
                        // restored on the displaced item in the inventory.
                        int temp_stack = World.player.EquippedItem(equip_slot.X, equip_slot.Y).StackSize;
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                        World.player.InventoryItem(inv_slot.X, inv_slot.Y, World.player.EquippedItem(equip_slot.X, equip_slot.Y));
                        World.player.EquippedItem(equip_slot.X, equip_slot.Y, swap_item);
                        // Without this line the displaced ammo would carry whatever stack size the
                        // inventory write left, not its own count.
                        World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = temp_stack;
                        return true;
                    }
                }
                else
                {
                    // Ammo that the equipped item at (0, 0) does not name cannot be equipped at
                    // all, even into an empty slot.
                    MessageWindow.AddMessage("Cannot equip " + item_list[item.BaseItem].Name, Color.Red);
                    return false;
                }
                
            }
            else if (slot_type < Global.TYPE_RING)
            {
                // Ordinary equipment: an empty target slot takes the item directly; otherwise the
                // old item is swapped into the inventory slot.
                if (World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem == 0)
                {
                    // Changing what sits in (0, 0), the slot the ammo test reads, resets
                    // CurrentAbility to -1.
                    if (equip_slot.X == 0 && equip_slot.Y == 0)
                        World.player.CurrentAbility = -1;
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    World.player.EquippedItem(equip_slot.X, equip_slot.Y, item);
                    World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                    // Called after the change so that, for example, ammo no longer named by the
                    // new item at (0, 0) is unequipped.
                    CheckEquippedItems();
                    GameInput.UpdateMouseImage();
                    return true;
                } 
                else
                {
                    // The incoming item is copied before the inventory slot receives the displaced
                    // equipment.
                    swap_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                    int temp_stack = 0;
                    if (equip_slot.X == 0 && equip_slot.Y == 0)
                        World.player.CurrentAbility = -1;
                    // When the new item's Skill is 9 and the displaced one's is not, the displaced
                    // item is put back with a stack of 1; in every other case it keeps its own
                    // stack size. Example: replacing a Skill 4 item holding 40 with a Skill 9 item
                    // puts the old item back with StackSize 1.
                    if (item_list[swap_item.BaseItem].Skill == 9 && item_list[World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem].Skill != 9)
                    {
                        temp_stack = 1;
                    }
                    else
                    {
                        temp_stack = World.player.EquippedItem(equip_slot.X, equip_slot.Y).StackSize;
                    }
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    // The equipped item moves to inv_slot first, then the copy is equipped, then
                    // the saved stack is applied; reordering would lose one of the two items.
                    World.player.InventoryItem(inv_slot.X, inv_slot.Y, World.player.EquippedItem(equip_slot.X, equip_slot.Y));
                    World.player.EquippedItem(equip_slot.X, equip_slot.Y, swap_item);
                    World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = temp_stack;
                    // Re-validates shield and ammo rules against the newly equipped item.
                    CheckEquippedItems();
                    GameInput.UpdateMouseImage();
                    return true;
                }
                
            }
            else
            {
                // Types not handled above, including TYPE_RING and above apart from TYPE_AMMO, are
                // refused without changing state.
                MessageWindow.AddMessage("Cannot equip " + item_list[item.BaseItem].Name + ".", Color.Red);
                return false;
            }
        }
        /// <summary>
        /// Same branching, swap and stack rules as EquipItem, but the source slot and the
        /// destination for any displaced item are in the storage container rather than the player
        /// inventory.
        /// </summary>
        public static bool EquipStoredItem(Item item, Point inv_slot)
        {
            // Type selects ring, ammo, ordinary equipment or refusal, exactly as in EquipItem.
            int slot_type = item_list[item.BaseItem].Type;
            Point equip_slot = TypeToSlot(slot_type);
            Item swap_item;

            // Fills (5, 1), then (6, 1), and swaps only when both ring slots are occupied.
            if (slot_type == Global.TYPE_RING)
            {
                if (World.player.EquippedItem(5, 1).BaseItem == 0)
                {
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    World.player.EquippedItem(5, 1, item);
                    // Emptying the storage slot by zeroing its stack; CheckStorageInventory resets
                    // it later.
                    StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                    return true;
                }
                else if (World.player.EquippedItem(5, 1).BaseItem > 0 && World.player.EquippedItem(6, 1).BaseItem == 0)
                {
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    World.player.EquippedItem(6, 1, item);
                    StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                    return true;
                }
                else
                {
                    // Copy taken before the storage slot is overwritten by the displaced ring.
                    swap_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    // The ring from equip_slot lands in the storage slot the new ring came from.
                    StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y, World.player.EquippedItem(equip_slot.X, equip_slot.Y));
                    World.player.EquippedItem(5, 1, swap_item);
                    StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = World.player.EquippedItem(5, 1).StackSize;
                    return true;
                }
            }
            else if (slot_type == Global.TYPE_AMMO)
            {
                // Same compatibility test as EquipItem: Stat[7] of the item at (0, 0) must equal
                // this ammo's BaseItem.
                if (item_list[World.player.EquippedItem(0, 0).BaseItem].Stat[7] == item.BaseItem)
                {
                    if (World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem == 0)
                    {
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                        World.player.EquippedItem(equip_slot.X, equip_slot.Y, item);
                        StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                        return true;
                    }
                    else if (item.BaseItem == World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem && item.Material == World.player.EquippedItem(equip_slot.X, equip_slot.Y).Material && item.PlusEnc == World.player.EquippedItem(equip_slot.X, equip_slot.Y).PlusEnc && item.PreEnc == World.player.EquippedItem(equip_slot.X, equip_slot.Y).PreEnc && item.PostEnc == World.player.EquippedItem(equip_slot.X, equip_slot.Y).PostEnc)
                    {
                        // Identical base, material and enchantments merge into the equipped stack.
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                        World.player.EquippedItem(equip_slot.X, equip_slot.Y).StackSize += item.StackSize;
                        StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                        return true;
                    }
                    else
                    {
                        swap_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                        // Preserves the equipped ammo count so the displaced stack in storage
                        // keeps it.
                        int temp_stack = World.player.EquippedItem(equip_slot.X, equip_slot.Y).StackSize;
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                        StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y, World.player.EquippedItem(equip_slot.X, equip_slot.Y));
                        World.player.EquippedItem(equip_slot.X, equip_slot.Y, swap_item);
                        StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = temp_stack;
                        return true;
                    }
                }
                else
                {
                    MessageWindow.AddMessage("Cannot equip " + item_list[item.BaseItem].Name, Color.Red);
                    return false;
                }

            }
            else if (slot_type < Global.TYPE_RING)
            {
                // Ordinary equipment; an empty slot takes the item, otherwise the old item goes to
                // the storage slot.
                if (World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem == 0)
                {
                    // Replacing the item at (0, 0) resets CurrentAbility to -1, as in EquipItem.
                    if (equip_slot.X == 0 && equip_slot.Y == 0)
                        World.player.CurrentAbility = -1;
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    World.player.EquippedItem(equip_slot.X, equip_slot.Y, item);
                    StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                    CheckEquippedItems();
                    GameInput.UpdateMouseImage();
                    return true;
                }
                else
                {
                    swap_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                    int temp_stack = 0;
                    if (equip_slot.X == 0 && equip_slot.Y == 0)
                        World.player.CurrentAbility = -1;
                    // Same Skill 9 rule: the displaced item returns with a stack of 1 only when
                    // the new item has Skill 9 and the old one does not.
                    if (item_list[swap_item.BaseItem].Skill == 9 && item_list[World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem].Skill != 9)
                    {
                        temp_stack = 1;
                    }
                    else
                    {
                        temp_stack = World.player.EquippedItem(equip_slot.X, equip_slot.Y).StackSize;
                    }
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    // Displaced equipment goes into storage before the copy is equipped.
                    StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y, World.player.EquippedItem(equip_slot.X, equip_slot.Y));
                    World.player.EquippedItem(equip_slot.X, equip_slot.Y, swap_item);
                    StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = temp_stack;
                    // Re-applies the shield and ammo rules after the change.
                    CheckEquippedItems();
                    GameInput.UpdateMouseImage();
                    return true;
                }
            }
            else
            {
                // Unsupported types are refused with no change.
                MessageWindow.AddMessage("Cannot equip " + item_list[item.BaseItem].Name + ".", Color.Red);
                return false;
            }
        }
        /// <summary>
        /// Equips an item straight from the ground; there is no source slot to empty, so displaced
        /// equipment goes to the first empty player inventory slot instead. When that inventory is
        /// full, the swap paths return false with no message and nothing changes. Unlike EquipItem,
        /// this path leaves CurrentAbility unchanged. The caller handles the ground list based on
        /// the return value.
        /// </summary>
        public static bool EquipGroundItem(Item item)
        {
            int slot_type = item_list[item.BaseItem].Type;
            Point equip_slot = TypeToSlot(slot_type);
            Item swap_item;

            // Same two-slot ring handling as the other equip methods.
            if (slot_type == Global.TYPE_RING)
            {
                if (World.player.EquippedItem(5, 1).BaseItem == 0)
                {
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    // The ground item object itself is equipped here, not a copy.
                    World.player.EquippedItem(5, 1, item);
                    return true;
                }
                else if (World.player.EquippedItem(5, 1).BaseItem > 0 && World.player.EquippedItem(6, 1).BaseItem == 0)
                {
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    World.player.EquippedItem(6, 1, item);
                    return true;
                }
                else
                {
                    // When both ring slots are full, the ring in (5,1) is moved to a free
                    // inventory slot. Without one this returns false and shows no message.
                    swap_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                    // The displaced ring needs a free inventory slot because there is no source
                    // slot to swap into.
                    Point new_inv_slot = FindEmptyInventorySlot();
                    if (new_inv_slot.X > -1 && new_inv_slot.Y > -1)
                    {
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                        World.player.InventoryItem(new_inv_slot.X, new_inv_slot.Y, World.player.EquippedItem(5, 1));
                        World.player.EquippedItem(5, 1, swap_item);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }                
            }
            else if (slot_type == Global.TYPE_AMMO)
            {
                // Ammo compatibility is checked against Stat[7] of the item at (0, 0) as in the
                // other equip methods.
                if (item_list[World.player.EquippedItem(0, 0).BaseItem].Stat[7] == item.BaseItem)
                {
                    if (World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem == 0)
                    {
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                        World.player.EquippedItem(equip_slot.X, equip_slot.Y, item);
                        return true;
                    }
                    else if (item.BaseItem == World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem && item.Material == World.player.EquippedItem(equip_slot.X, equip_slot.Y).Material && item.PlusEnc == World.player.EquippedItem(equip_slot.X, equip_slot.Y).PlusEnc && item.PreEnc == World.player.EquippedItem(equip_slot.X, equip_slot.Y).PreEnc && item.PostEnc == World.player.EquippedItem(equip_slot.X, equip_slot.Y).PostEnc)
                    {
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                        // Matching ammo from the ground merges into the equipped stack.
                        World.player.EquippedItem(equip_slot.X, equip_slot.Y).StackSize += item.StackSize;
                        return true;
                    }
                    else
                    {
                        swap_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                        // A different ammo stack can only replace the equipped one if the old
                        // stack has somewhere to go.
                        Point new_inv_slot = FindEmptyInventorySlot();
                        if (new_inv_slot.X > -1 && new_inv_slot.Y > -1)
                        {
                            MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                            World.player.InventoryItem(new_inv_slot.X, new_inv_slot.Y, World.player.EquippedItem(equip_slot.X, equip_slot.Y));
                            World.player.EquippedItem(equip_slot.X, equip_slot.Y, swap_item);
                            return true;
                        }
                        else
                        {
                            // Full inventory: nothing is swapped and false is returned silently.
                            return false;
                        }
                    }
                }
                else
                {
                    MessageWindow.AddMessage("Cannot equip " + item_list[item.BaseItem].Name, Color.Red);
                    return false;
                }

            }
            else if (slot_type < Global.TYPE_RING)
            {
                // Ordinary equipment into an empty slot needs no inventory space.
                if (World.player.EquippedItem(equip_slot.X, equip_slot.Y).BaseItem == 0)
                {
                    MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                    World.player.EquippedItem(equip_slot.X, equip_slot.Y, item);
                    CheckEquippedItems();
                    GameInput.UpdateMouseImage();
                    return true;
                }
                else
                {
                    swap_item = new Item(item.BaseItem, item.Material, item.PlusEnc, item.PreEnc, item.PostEnc, item.Rarity, item.StackSize, -1, -1, false);
                    // Swapping needs a free inventory slot for the old item.
                    Point new_inv_slot = FindEmptyInventorySlot();
                    if (new_inv_slot.X > -1 && new_inv_slot.Y > -1)
                    {
                        MessageWindow.AddMessage(item_list[item.BaseItem].Name + " equipped.", Global.RarityColors[item.Rarity]);
                        // The old item keeps its own stack size here; the Skill 9 stack rule of
                        // EquipItem is not applied on this path.
                        World.player.InventoryItem(new_inv_slot.X, new_inv_slot.Y, World.player.EquippedItem(equip_slot.X, equip_slot.Y));
                        World.player.EquippedItem(equip_slot.X, equip_slot.Y, swap_item);
                        CheckEquippedItems();
                        GameInput.UpdateMouseImage();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Unsupported types are refused with a message.
                MessageWindow.AddMessage("Cannot equip " + item_list[item.BaseItem].Name + ".", Color.Red);
                return false;
            }
        }
        /// <summary>
        /// Learns the spell named by the scroll's Stat[5] and consumes the scroll from the player
        /// inventory (player true) or storage (player false), returning true only when the spell
        /// was newly added. It refuses when the player's skill is too low and when the spell is
        /// already known; in both cases the scroll is kept.
        /// </summary>
        public static bool ScribeScroll(Item item, Point inv_slot, bool player)
        {
            // Stat[5] of the scroll's definition is the index into SpellController.spell_list.
            int spell_index = item_list[item.BaseItem].Stat[5];
            Point slot = new Point(-1, -1);
            bool found = false;
            bool scribed = false;

            // check if player has skill level to scribe scroll
            if (World.player.Skill[SpellController.spell_list[item_list[item.BaseItem].Stat[5]].School + 23] < SpellController.spell_list[item_list[item.BaseItem].Stat[5]].SkillLevel)
            {
                MessageWindow.AddMessage("Cannot scribe " + SpellController.spell_list[item_list[item.BaseItem].Stat[5]].Name + ", skill level too low.", Color.Red);
                scribed = false;
                return scribed;
            }

            // Linear scan of the known spell indices; it does not stop early, but extra matches
            // only set found again.
            for (int i = 0; i < World.player.spells.Count; ++i)
            {
                if (World.player.spells[i] == spell_index)
                {
                    found = true;
                }
            }

            if (!found)
            {
                // The spell index is appended, so the spellbook order is the order spells were
                // scribed.
                World.player.spells.Add(spell_index);
                scribed = true;

                // The scroll is consumed only on success, by zeroing its stack in whichever
                // container it came from.
                if (player)
                    World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;
                else
                    StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize = 0;

                MessageWindow.AddMessage("You have scribed " + SpellController.spell_list[item_list[item.BaseItem].Stat[5]].Name + " into your spellbook.", Color.Purple);
            }
            else
            {
                // A duplicate spell leaves the scroll in place and scribed stays false.
                MessageWindow.AddMessage(item_list[item.BaseItem].Name + " is already in your spellbook.", Color.Red);
            }

            return scribed;
        }
        /// <summary>
        /// Exchanges the contents of a storage slot and a player inventory slot field by field
        /// through a temporary Item, so both slot objects stay where they are and only the seven
        /// copied fields move; other fields of Item are left as they were.
        /// </summary>
        public static void SwapItemsStorageToPlayer(Point storage, Point player)
        {
            // Temporary holder; its constructor arguments are overwritten before use.
            Item swap_item = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);

            swap_item.BaseItem = StorageContainer.InventoryItem(storage.X, storage.Y).BaseItem;
            swap_item.Material = StorageContainer.InventoryItem(storage.X, storage.Y).Material;
            swap_item.PlusEnc = StorageContainer.InventoryItem(storage.X, storage.Y).PlusEnc;
            swap_item.PostEnc = StorageContainer.InventoryItem(storage.X, storage.Y).PostEnc;
            swap_item.PreEnc = StorageContainer.InventoryItem(storage.X, storage.Y).PreEnc;
            swap_item.Rarity = StorageContainer.InventoryItem(storage.X, storage.Y).Rarity;
            swap_item.StackSize = StorageContainer.InventoryItem(storage.X, storage.Y).StackSize;

            // Storage slot takes the player slot's fields; the original storage values survive
            // only in swap_item.
            StorageContainer.InventoryItem(storage.X, storage.Y).BaseItem = World.player.InventoryItem(player.X, player.Y).BaseItem;
            StorageContainer.InventoryItem(storage.X, storage.Y).Material = World.player.InventoryItem(player.X, player.Y).Material;
            StorageContainer.InventoryItem(storage.X, storage.Y).PlusEnc = World.player.InventoryItem(player.X, player.Y).PlusEnc;
            StorageContainer.InventoryItem(storage.X, storage.Y).PostEnc = World.player.InventoryItem(player.X, player.Y).PostEnc;
            StorageContainer.InventoryItem(storage.X, storage.Y).PreEnc = World.player.InventoryItem(player.X, player.Y).PreEnc;
            StorageContainer.InventoryItem(storage.X, storage.Y).Rarity = World.player.InventoryItem(player.X, player.Y).Rarity;
            StorageContainer.InventoryItem(storage.X, storage.Y).StackSize = World.player.InventoryItem(player.X, player.Y).StackSize;

            // Player slot receives the saved storage values, completing the exchange.
            World.player.InventoryItem(player.X, player.Y).BaseItem = swap_item.BaseItem;
            World.player.InventoryItem(player.X, player.Y).Material = swap_item.Material;
            World.player.InventoryItem(player.X, player.Y).PlusEnc = swap_item.PlusEnc;
            World.player.InventoryItem(player.X, player.Y).PostEnc = swap_item.PostEnc;
            World.player.InventoryItem(player.X, player.Y).PreEnc = swap_item.PreEnc;
            World.player.InventoryItem(player.X, player.Y).Rarity = swap_item.Rarity;
            World.player.InventoryItem(player.X, player.Y).StackSize = swap_item.StackSize;
        }
        /// <summary>
        /// Mirror of SwapItemsStorageToPlayer with the arguments in the other order; the end result
        /// is the same exchange of the seven copied fields.
        /// </summary>
        public static void SwapItemsPlayerToStorage(Point player, Point storage)
        {
            // Temporary copy of the player slot so its values survive being overwritten.
            Item swap_item = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);

            swap_item.BaseItem = World.player.InventoryItem(player.X, player.Y).BaseItem;
            swap_item.Material = World.player.InventoryItem(player.X, player.Y).Material;
            swap_item.PlusEnc = World.player.InventoryItem(player.X, player.Y).PlusEnc;
            swap_item.PostEnc = World.player.InventoryItem(player.X, player.Y).PostEnc;
            swap_item.PreEnc = World.player.InventoryItem(player.X, player.Y).PreEnc;
            swap_item.Rarity = World.player.InventoryItem(player.X, player.Y).Rarity;
            swap_item.StackSize = World.player.InventoryItem(player.X, player.Y).StackSize;

            // Player slot takes the storage slot's fields.
            World.player.InventoryItem(player.X, player.Y).BaseItem = StorageContainer.InventoryItem(storage.X, storage.Y).BaseItem;
            World.player.InventoryItem(player.X, player.Y).Material = StorageContainer.InventoryItem(storage.X, storage.Y).Material;
            World.player.InventoryItem(player.X, player.Y).PlusEnc = StorageContainer.InventoryItem(storage.X, storage.Y).PlusEnc;
            World.player.InventoryItem(player.X, player.Y).PostEnc = StorageContainer.InventoryItem(storage.X, storage.Y).PostEnc;
            World.player.InventoryItem(player.X, player.Y).PreEnc = StorageContainer.InventoryItem(storage.X, storage.Y).PreEnc;
            World.player.InventoryItem(player.X, player.Y).Rarity = StorageContainer.InventoryItem(storage.X, storage.Y).Rarity;
            World.player.InventoryItem(player.X, player.Y).StackSize = StorageContainer.InventoryItem(storage.X, storage.Y).StackSize;

            // Storage slot receives the saved player values.
            StorageContainer.InventoryItem(storage.X, storage.Y).BaseItem = swap_item.BaseItem;
            StorageContainer.InventoryItem(storage.X, storage.Y).Material = swap_item.Material;
            StorageContainer.InventoryItem(storage.X, storage.Y).PlusEnc = swap_item.PlusEnc;
            StorageContainer.InventoryItem(storage.X, storage.Y).PostEnc = swap_item.PostEnc;
            StorageContainer.InventoryItem(storage.X, storage.Y).PreEnc = swap_item.PreEnc;
            StorageContainer.InventoryItem(storage.X, storage.Y).Rarity = swap_item.Rarity;
            StorageContainer.InventoryItem(storage.X, storage.Y).StackSize = swap_item.StackSize;
        }
        /// <summary>
        /// Exchanges two player inventory slots field by field through a temporary copy; passing
        /// the same slot twice leaves it unchanged because the saved values are written straight
        /// back.
        /// </summary>
        public static void SwapItemsInInventory(Point slot1, Point slot2)
        {
            Item swap_item = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);

            // Slot 1 is saved before being overwritten by slot 2.
            swap_item.BaseItem = World.player.InventoryItem(slot1.X, slot1.Y).BaseItem;
            swap_item.Material = World.player.InventoryItem(slot1.X, slot1.Y).Material;
            swap_item.PlusEnc = World.player.InventoryItem(slot1.X, slot1.Y).PlusEnc;
            swap_item.PostEnc = World.player.InventoryItem(slot1.X, slot1.Y).PostEnc;
            swap_item.PreEnc = World.player.InventoryItem(slot1.X, slot1.Y).PreEnc;
            swap_item.Rarity = World.player.InventoryItem(slot1.X, slot1.Y).Rarity;
            swap_item.StackSize = World.player.InventoryItem(slot1.X, slot1.Y).StackSize;

            // Slot 1 now holds slot 2's contents.
            World.player.InventoryItem(slot1.X, slot1.Y).BaseItem = World.player.InventoryItem(slot2.X, slot2.Y).BaseItem;
            World.player.InventoryItem(slot1.X, slot1.Y).Material = World.player.InventoryItem(slot2.X, slot2.Y).Material;
            World.player.InventoryItem(slot1.X, slot1.Y).PlusEnc = World.player.InventoryItem(slot2.X, slot2.Y).PlusEnc;
            World.player.InventoryItem(slot1.X, slot1.Y).PostEnc = World.player.InventoryItem(slot2.X, slot2.Y).PostEnc;
            World.player.InventoryItem(slot1.X, slot1.Y).PreEnc = World.player.InventoryItem(slot2.X, slot2.Y).PreEnc;
            World.player.InventoryItem(slot1.X, slot1.Y).Rarity = World.player.InventoryItem(slot2.X, slot2.Y).Rarity;
            World.player.InventoryItem(slot1.X, slot1.Y).StackSize = World.player.InventoryItem(slot2.X, slot2.Y).StackSize;

            // Slot 2 receives slot 1's saved contents.
            World.player.InventoryItem(slot2.X, slot2.Y).BaseItem = swap_item.BaseItem;
            World.player.InventoryItem(slot2.X, slot2.Y).Material = swap_item.Material;
            World.player.InventoryItem(slot2.X, slot2.Y).PlusEnc = swap_item.PlusEnc;
            World.player.InventoryItem(slot2.X, slot2.Y).PostEnc = swap_item.PostEnc;
            World.player.InventoryItem(slot2.X, slot2.Y).PreEnc = swap_item.PreEnc;
            World.player.InventoryItem(slot2.X, slot2.Y).Rarity = swap_item.Rarity;
            World.player.InventoryItem(slot2.X, slot2.Y).StackSize = swap_item.StackSize;
        }
        /// <summary>
        /// Applies three equipment rules in order: Clear every equipment slot whose StackSize is 0,
        /// unequip the item at (2, 0) when the item at (0, 0) has Stat[4] equal to
        /// Global.TYPE_SHIELD, and unequip the item at (1, 0) when it is not the BaseItem named by
        /// Stat[7] of the item at (0, 0). Clearing comes first so zeroed slots are already empty
        /// for the later tests. The unequips go through UnequipItem and so fail with a message if
        /// the inventory is full.
        /// </summary>
        public static void CheckEquippedItems() // stack size 0, empty items, unequipping items
        {
            for (int h = 0; h < Global.EQUIPPED_ITEMS_HEIGHT; ++h)
            {
                for (int w = 0; w < Global.EQUIPPED_ITEMS_WIDTH; ++w)
                {
                    // A zero stack marks an equipment slot that a drop, equip or similar step has
                    // emptied.
                    if (World.player.EquippedItem(w, h).StackSize == 0)
                    {
                        World.player.EquippedItem(w, h).Clear();
                    }
                }
            }

            // Stat[4] of the item at (0, 0) is compared with the TYPE_SHIELD constant; when they
            // match, anything at (2, 0) is moved out.
            if (item_list[World.player.EquippedItem(0, 0).BaseItem].Stat[4] == Global.TYPE_SHIELD)
            {
                // Only an occupied (2, 0) is unequipped, so the rule is a no-op when that slot is
                // empty.
                if (World.player.EquippedItem(2, 0).BaseItem > 0)
                    UnequipItem(World.player.EquippedItem(2, 0), new Point(2, 0));
            }

            // Both slots must be occupied before comparing; example: if the item at (0, 0) has
            // Stat[7] = 15, an item with BaseItem 15 at (1, 0) stays and any other is unequipped.
            if (World.player.EquippedItem(0, 0).BaseItem > 0 && World.player.EquippedItem(1, 0).BaseItem > 0 && item_list[World.player.EquippedItem(0, 0).BaseItem].Stat[7] != World.player.EquippedItem(1, 0).BaseItem)
            {
                UnequipItem(World.player.EquippedItem(1, 0), new Point(1, 0));
            }
        }
        /// <summary>
        /// Clears every player inventory slot whose StackSize is 0. Until this runs, such a slot
        /// still holds its BaseItem, so FindEmptyInventorySlot does not treat it as empty.
        /// </summary>
        public static void CheckInventory() // stack size 0, empty items
        {
            for (int h = 0; h < Global.INVENTORY_HEIGHT; ++h)
            {
                for (int w = 0; w < Global.INVENTORY_WIDTH; ++w)
                {
                    // Zero-stack slots come from drops, sales, destroys, equips, scribing and
                    // consumption, all of which zero or decrement StackSize rather than clearing.
                    if (World.player.InventoryItem(w, h).StackSize == 0)
                    {
                        World.player.InventoryItem(w, h).Clear();
                    }
                }
            }
        }
        /// <summary>
        /// Storage counterpart of CheckInventory, clearing each zero-stack container slot.
        /// </summary>
        public static void CheckStorageInventory() // stack size 0, empty items
        {
            for (int h = 0; h < Global.STORAGE_CONTAINER_HEIGHT; ++h)
            {
                for (int w = 0; w < Global.STORAGE_CONTAINER_WIDTH; ++w)
                {
                    // Same zero-stack test applied to the container grid.
                    if (StorageContainer.InventoryItem(w, h).StackSize == 0)
                    {
                        StorageContainer.InventoryItem(w, h).Clear();
                    }
                }
            }
        }
        /// <summary>
        /// Writes item into slot (w, h) directly, with no emptiness or bounds check, so whatever
        /// was there is replaced.
        /// </summary>
        public static void AddItemToInventory(int w, int h, Item item) 
        {
            // The player's two-argument-plus-item InventoryItem overload is the setter used
            // throughout this class.
            World.player.InventoryItem(w, h, item);
        }
        /// <summary>
        /// Returns the first player inventory slot, scanning row by row, holding the same base
        /// item, material and all three enchantments as item, or (-1, -1). Rarity and stack size
        /// are not compared, and a non-stackable item never matches because the Stackable test is
        /// part of the condition.
        /// </summary>
        public static Point FindSameInventorySlot(Item item) 
        {
            Point same_slot = new Point(-1, -1);

            // checks if the item is stackable and if it is, then returns the position of it if it already exists in the player inventory, else returns -1
            for (int h = 0; h < Global.INVENTORY_HEIGHT; ++h) 
            {
                for (int w = 0; w < Global.INVENTORY_WIDTH; ++w) 
                {
                    // Stackable comes from the definition in item_list, so it is the same for
                    // every slot tested.
                    if (item_list[item.BaseItem].Stackable && World.player.InventoryItem(w, h).BaseItem == item.BaseItem && World.player.InventoryItem(w, h).Material == item.Material && World.player.InventoryItem(w, h).PlusEnc == item.PlusEnc && World.player.InventoryItem(w, h).PostEnc == item.PostEnc && World.player.InventoryItem(w, h).PreEnc == item.PreEnc) 
                    {
                        same_slot.X = w;
                        same_slot.Y = h;
                        // Setting w and h to 7 and 5 ends both loops once those values reach the
                        // loop bounds, so the first match in scan order is the one returned.
                        w = 7;
                        h = 5;
                    }
                }
            }

            return same_slot;
        }
        /// <summary>
        /// Storage version of FindSameInventorySlot, matching base, material and enchantments in
        /// the container grid and returning (-1, -1) when nothing stackable matches.
        /// </summary>
        public static Point FindSameStorageInventorySlot(Item item) 
        {
            Point same_slot = new Point(-1, -1);

            // checks if the item is stackable and if it is, then returns the position of it if it already exists in the storage inventory, else returns -1
            for (int h = 0; h < Global.STORAGE_CONTAINER_HEIGHT; ++h) 
            {
                for (int w = 0; w < Global.STORAGE_CONTAINER_WIDTH; ++w) 
                {
                    if (item_list[item.BaseItem].Stackable && StorageContainer.InventoryItem(w, h).BaseItem == item.BaseItem && StorageContainer.InventoryItem(w, h).Material == item.Material && StorageContainer.InventoryItem(w, h).PlusEnc == item.PlusEnc && StorageContainer.InventoryItem(w, h).PostEnc == item.PostEnc && StorageContainer.InventoryItem(w, h).PreEnc == item.PreEnc) 
                    {
                        same_slot.X = w;
                        same_slot.Y = h;
                        // Assigning 7 to both counters ends the scan once they reach the
                        // container's width and height bounds.
                        w = 7;
                        h = 7;
                    }
                }
            }
            return same_slot;
        }
        /// <summary>
        /// True when some single player slot holds base_item with at least num_items; stacks in
        /// separate slots are not added together. Example: two slots of 3 each and num_items 5
        /// gives false.
        /// </summary>
        public static bool HasItems(int base_item, int num_items) 
        {
            bool has = false;
            for (int h = 0; h < Global.INVENTORY_HEIGHT; ++h) 
            {
                for (int w = 0; w < Global.INVENTORY_WIDTH; ++w) 
                {
                    // The loop keeps scanning after a hit; later hits only set has again.
                    if (World.player.InventoryItem(w, h).BaseItem == base_item && World.player.InventoryItem(w, h).StackSize >= num_items) 
                        has = true;
                }
            }
            return has;
        }
        /// <summary>
        /// Defined entirely through FindEmptyInventorySlot, so a zero-stack slot not yet Cleared
        /// still counts as occupied.
        /// </summary>
        public static bool IsFull() // checks for an empty slot and returns true if there is none, else return false
        {
            bool full = false;
            Point empty_slot = FindEmptyInventorySlot();
            // Both coordinates are -1 only when no empty slot was found.
            if (empty_slot.X == -1 && empty_slot.Y == -1) full = true;
            return full;
        }
        /// <summary>
        /// True when some single component-type item in the player inventory has an accepted
        /// MaterialType and a stack of at least num_items. mat_type 2 accepts MaterialType 2;
        /// mat_type 3 accepts 2 or 1; mat_type 4 and 5 accept only themselves; any other mat_type
        /// never matches.
        /// </summary>
        public static bool HasItemOfMaterialType(int mat_type, int num_items) 
        {
            bool has = false;

            for (int h = 0; h < Global.INVENTORY_HEIGHT; ++h)
            {
                for (int w = 0; w < Global.INVENTORY_WIDTH; ++w)
                {
                    // Only items whose definition Type is the COMPONENT enum value are considered.
                    if (item_list[World.player.InventoryItem(w,h).BaseItem].Type == (int)Global.ITEM_TYPE.COMPONENT)
                    {
                        if (mat_type == 2)
                        {
                            if (item_list[World.player.InventoryItem(w, h).BaseItem].MaterialType == 2 && World.player.InventoryItem(w, h).StackSize >= num_items)
                            {
                                has = true;
                                // Setting both counters to 7 ends the scan once they reach the
                                // loop bounds.
                                h = 7;
                                w = 7;
                            }
                        }
                        else if (mat_type == 3)
                        {
                            // mat_type 3 is the one case that accepts two MaterialType values.
                            if (item_list[World.player.InventoryItem(w, h).BaseItem].MaterialType == 2 && World.player.InventoryItem(w, h).StackSize >= num_items)
                            {
                                has = true;
                                h = 7;
                                w = 7;
                            }
                            else if (item_list[World.player.InventoryItem(w, h).BaseItem].MaterialType == 1 && World.player.InventoryItem(w, h).StackSize >= num_items)
                            {
                                has = true;
                                h = 7;
                                w = 7;
                            }
                        }
                        else if (mat_type == 4)
                        {
                            if (item_list[World.player.InventoryItem(w, h).BaseItem].MaterialType == 4 && World.player.InventoryItem(w, h).StackSize >= num_items)
                            {
                                has = true;
                                h = 7;
                                w = 7;
                            }
                        }
                        else if (mat_type == 5)
                        {
                            if (item_list[World.player.InventoryItem(w, h).BaseItem].MaterialType == 5 && World.player.InventoryItem(w, h).StackSize >= num_items)
                            {
                                has = true;
                                h = 7;
                                w = 7;
                            }
                        }
                    }
                }
            }

            return has;
        }
        /// <summary>
        /// Returns the first slot, row by row, whose BaseItem is 0, or (-1, -1) when every slot is
        /// occupied.
        /// </summary>
        public static Point FindEmptyInventorySlot()
        { 
            Point slot = new Point(-1, -1);

            // find and return the first slot in the player inventory that is empty
            for (int h = 0; h < Global.INVENTORY_HEIGHT; ++h)
            { 
                for (int w = 0; w < Global.INVENTORY_WIDTH; ++w)
                { 
                    // Emptiness is judged by BaseItem alone, so a slot zeroed but not yet Cleared
                    // is skipped.
                    if (World.player.InventoryItem(w, h).BaseItem == 0)
                    {
                        slot.X = w;
                        slot.Y = h;
                        // Assigning 7 and 5 stops both loops once these reach the loop bounds,
                        // keeping the first empty slot found.
                        w = 7;
                        h = 5;
                    }
                }
            }

            return slot;
        }
        /// <summary>
        /// Storage counterpart of FindEmptyInventorySlot, returning the first container slot with
        /// BaseItem 0 or (-1, -1).
        /// </summary>
        public static Point FindEmptyStorageInventorySlot()
        {
            Point slot = new Point(-1, -1);

            // find and return the first slot in the storage inventory that is empty
            for (int h = 0; h < Global.STORAGE_CONTAINER_HEIGHT; ++h)
            {
                for (int w = 0; w < Global.STORAGE_CONTAINER_WIDTH; ++w)
                {
                    if (StorageContainer.InventoryItem(w, h).BaseItem == 0)
                    {
                        slot.X = w;
                        slot.Y = h;
                        // Assigning 7 to both counters ends the scan once they reach the
                        // container's loop bounds.
                        w = 7;
                        h = 7;
                    }
                }
            }

            return slot;
        }
        /// <summary>
        /// Writes item into storage slot (w, h) as long as the container has an empty slot
        /// somewhere; the empty slot that was found is not the one written.
        /// </summary>
        public static void AddItemToStorageInventory(int w, int h, Item item)
        {
            // Used only as a test for whether any storage slot is free.
            Point inv_slot = FindEmptyStorageInventorySlot();
            if (inv_slot.X > -1 && inv_slot.Y > -1)
            {
                StorageContainer.InventoryItem(w, h, item);
            }
            else
            {
                MessageWindow.AddMessage("Cannot unequip, storage container is full.", Color.Red);
            }
        }
        public static void SwapItemsInStorageInventory(Point slot1, Point slot2)
        {
            // create a temp item that is equal to the item in the first swap slot
            Item swap_item = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);

            // copy the current slots item to the temp item
            swap_item.BaseItem = StorageContainer.InventoryItem(slot1.X, slot1.Y).BaseItem;
            // Seven fields are copied; fields not listed here are not exchanged.
            swap_item.Material = StorageContainer.InventoryItem(slot1.X, slot1.Y).Material;
            swap_item.PlusEnc = StorageContainer.InventoryItem(slot1.X, slot1.Y).PlusEnc;
            swap_item.PostEnc = StorageContainer.InventoryItem(slot1.X, slot1.Y).PostEnc;
            swap_item.PreEnc = StorageContainer.InventoryItem(slot1.X, slot1.Y).PreEnc;
            swap_item.Rarity = StorageContainer.InventoryItem(slot1.X, slot1.Y).Rarity;
            swap_item.StackSize = StorageContainer.InventoryItem(slot1.X, slot1.Y).StackSize;

            // replace the slot1 with the item from the second swap slot
            StorageContainer.InventoryItem(slot1.X, slot1.Y).BaseItem = StorageContainer.InventoryItem(slot2.X, slot2.Y).BaseItem;
            StorageContainer.InventoryItem(slot1.X, slot1.Y).Material = StorageContainer.InventoryItem(slot2.X, slot2.Y).Material;
            StorageContainer.InventoryItem(slot1.X, slot1.Y).PlusEnc = StorageContainer.InventoryItem(slot2.X, slot2.Y).PlusEnc;
            StorageContainer.InventoryItem(slot1.X, slot1.Y).PostEnc = StorageContainer.InventoryItem(slot2.X, slot2.Y).PostEnc;
            StorageContainer.InventoryItem(slot1.X, slot1.Y).PreEnc = StorageContainer.InventoryItem(slot2.X, slot2.Y).PreEnc;
            StorageContainer.InventoryItem(slot1.X, slot1.Y).Rarity = StorageContainer.InventoryItem(slot2.X, slot2.Y).Rarity;
            StorageContainer.InventoryItem(slot1.X, slot1.Y).StackSize = StorageContainer.InventoryItem(slot2.X, slot2.Y).StackSize;

            // replace the slot 2 with the item from the first swap slot now in the temp item
            StorageContainer.InventoryItem(slot2.X, slot2.Y).BaseItem = swap_item.BaseItem;
            StorageContainer.InventoryItem(slot2.X, slot2.Y).Material = swap_item.Material;
            StorageContainer.InventoryItem(slot2.X, slot2.Y).PlusEnc = swap_item.PlusEnc;
            StorageContainer.InventoryItem(slot2.X, slot2.Y).PostEnc = swap_item.PostEnc;
            StorageContainer.InventoryItem(slot2.X, slot2.Y).PreEnc = swap_item.PreEnc;
            StorageContainer.InventoryItem(slot2.X, slot2.Y).Rarity = swap_item.Rarity;
            StorageContainer.InventoryItem(slot2.X, slot2.Y).StackSize = swap_item.StackSize;
        }
        // returns the slot in the equip list where the item is meant to be equipped
        public static Point TypeToSlot(int type) 
        {
            // A default Point is (0, 0), which is what any type not listed in the switch gets.
            Point slot = new Point();

            // C# case labels must be constants, so the Global.TYPE_* values used here are
            // compile-time constants.
            switch (type)
            {
                case Global.TYPE_AMMO:
                    slot = Global.SLOT_AMMO;
                    break;
                case Global.TYPE_ARMOR:
                    slot = Global.SLOT_ARMOR;
                    break;
                case Global.TYPE_BELT:
                    slot = Global.SLOT_BELT;
                    break;
                case Global.TYPE_CLOAK:
                    slot = Global.SLOT_CLOAK;
                    break;
                case Global.TYPE_FOOTGEAR:
                    slot = Global.SLOT_FOOTGEAR;
                    break;
                case Global.TYPE_GLOVES:
                    slot = Global.SLOT_GLOVES;
                    break;
                case Global.TYPE_HELMET:
                    slot = Global.SLOT_HELMET;
                    break;
                case Global.TYPE_LEGGINGS:
                    slot = Global.SLOT_LEGGINGS;
                    break;
                case Global.TYPE_NECK:
                    slot = Global.SLOT_NECK;
                    break;
                case Global.TYPE_RING:
                    // Rings always map to the first ring slot; the equip methods choose the second
                    // ring slot themselves.
                    slot = Global.SLOT_RINGL;
                    break;
                case Global.TYPE_SHIELD:
                    slot = Global.SLOT_SHIELD;
                    break;
                case Global.TYPE_WEAPON:
                    slot = Global.SLOT_WEAPON;
                    break;
                case Global.TYPE_ARM:
                    slot = Global.SLOT_ARM;
                    break;
            }

            return slot;
        }
        /// <summary>
        /// Applies a consumable from the player inventory (player true) or storage (player false),
        /// choosing by Stat[3]: 0 changes the stat indexed by Stat[0], 4 adds a flying effect, and
        /// 2 removes poison-over-time effects. Any other Stat[3] value does nothing and consumes
        /// nothing. One unit is used per successful application by decrementing StackSize.
        /// </summary>
        public static void QuaffPotion(Item item, Point inv_slot, bool player)
        {
            int temp_stat = 0;
            int item_value = 0;
            int item_current = 0;

            // Stat[0] names the stat index into StatCur and StatMax, Stat[1] and Stat[2] bound the
            // amount.
            if (item_list[item.BaseItem].Stat[3] == 0)
            {
                // find stat to restore, compare current stat value to maximum value, apply item effect and reduce inventory item
                if (item_list[item.BaseItem].Stat[1] > 0 && item_list[item.BaseItem].Stat[2] > 0)
                {
                    // When both bounds are positive the potion restores; if the stat is already at
                    // its maximum, nothing is consumed.
                    if (World.player.StatCur[item_list[item.BaseItem].Stat[0]] < World.player.StatMax[item_list[item.BaseItem].Stat[0]])
                    {
                        temp_stat = World.player.StatCur[item_list[item.BaseItem].Stat[0]];
                        // The roll uses Stat[1] and Stat[2] as Global.Random's first and second
                        // arguments.
                        item_value = Global.Random(item_list[item.BaseItem].Stat[1], item_list[item.BaseItem].Stat[2]);
                        World.player.StatCur[item_list[item.BaseItem].Stat[0]] += item_value;
                        // The result is clamped to the maximum. Example: current 40, maximum 50,
                        // roll 15 gives 55, clamped to 50, and the message reports an increase of
                        // 10.
                        if (World.player.StatCur[item_list[item.BaseItem].Stat[0]] > World.player.StatMax[item_list[item.BaseItem].Stat[0]])
                            World.player.StatCur[item_list[item.BaseItem].Stat[0]] = World.player.StatMax[item_list[item.BaseItem].Stat[0]];
                        // item_current minus temp_stat is the amount actually gained after
                        // clamping, which is what the message and floating text show.
                        item_current = World.player.StatCur[item_list[item.BaseItem].Stat[0]];
                        MessageWindow.AddMessage(Global.StatNamesLong[item_list[item.BaseItem].Stat[0]] + " increased by " + (item_current - temp_stat).ToString(), Color.Green);
                        if (player) World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize -= 1; else StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize -= 1;

                        // Floating text appears only for a positive gain: blue when Stat[0] is 9,
                        // light green otherwise, at x = Map.offset_x * Map.tile_width and y = 352.
                        if (item_current - temp_stat > 0)
                        {
                            if (item_list[item.BaseItem].Stat[0] == 9)
                                BattleTextController.AddText(new BattleText("+" + (item_current - temp_stat).ToString(), 0, Color.Blue, Map.offset_x * Map.tile_width, 352, DateTime.Now));
                            else
                                BattleTextController.AddText(new BattleText("+" + (item_current - temp_stat).ToString(), 0, Color.LightGreen, Map.offset_x * Map.tile_width, 352, DateTime.Now));
                        }
                    } 
                    else 
                    {
                        MessageWindow.AddMessage(Global.StatNamesLong[item_list[item.BaseItem].Stat[0]] + " already at maximum.", Color.Red);
                    }
                } 
                else 
                {
                    // When either bound is not positive, the roll uses Stat[2] and Stat[1] in the
                    // reverse argument order, the value is added to the stat without clamping, and
                    // the message calls it a decrease. This branch always consumes one unit.
                    item_value = Global.Random(item_list[item.BaseItem].Stat[2], item_list[item.BaseItem].Stat[1]);
                    World.player.StatCur[item_list[item.BaseItem].Stat[0]] += item_value;
                    MessageWindow.AddMessage(Global.StatNamesLong[item_list[item.BaseItem].Stat[0]] + " decreased by " + item_value.ToString(), Color.Red);
                    if (player) World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize -= 1; else StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize -= 1;
                }
            } 
            else if (item_list[item.BaseItem].Stat[3] == 4) 
            {
                // A FLY effect lasting Stat[4] turns starts on the next turn; Spell is set to the
                // player's CurrentAbility and the amounts to 0.
                Effect new_effect = new Effect();
                new_effect.Spell = World.player.CurrentAbility;
                new_effect.EffectIndex = 0;
                new_effect.MinAmount = 0;
                new_effect.MaxAmount = 0;
                new_effect.EffectType = (int)Global.EFFECT.FLY;
                new_effect.Duration = item_list[item.BaseItem].Stat[4];
                new_effect.FirstTurn = TurnController.TurnNumber + 1;
                new_effect.DamageType = -1;
                // Additive application is left to the player's AddEffectAdditive.
                World.player.AddEffectAdditive(new_effect);
                if (player) World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize -= 1; else StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize -= 1;
            } 
            else if (item_list[item.BaseItem].Stat[3] == 2) 
            {
                // Removes every POISON_DOT effect from the player's list.
                for (int i = 0; i < World.player.effects.Count; ++i)
                {
                    if (World.player.effects[i].EffectType == (int)Global.EFFECT.POISON_DOT)
                    {
                        World.player.effects.RemoveAt(i);
                        // RemoveAt shifts later effects down by one, so the index steps back to
                        // examine the effect that moved into position i; without it, two poison
                        // effects in a row would leave the second.
                        --i;
                    }
                }
                // The antidote is consumed even when no poison effect was present.
                if (player) World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize -= 1; else StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize -= 1;
            }
        }
        /// <summary>
        /// Eats one unit of food when HungerState is below 7, raising HungerState by Stat[2] up to
        /// 7, resetting HungerPoints to the value for the resulting state, and adding HP and energy
        /// regeneration effects from Stat[0] and Stat[1]. At state 7 nothing is consumed and a
        /// refusal is shown. CalcHungerState runs afterwards on both paths.
        /// </summary>
        public static void EatFood(Item item, Point inv_slot, bool player)
        {
            if (World.player.HungerState < 7)
            {
                // Eating counts as a move taken by the player.
                World.player.MovesTaken++;
                if (player)
                {
                    World.player.InventoryItem(inv_slot.X, inv_slot.Y).StackSize -= 1;
                    // The name is read after the decrement, which is fine because BaseItem and
                    // Rarity are unchanged until the slot is Cleared.
                    MessageWindow.AddMessage("You have eaten " + item_list[World.player.InventoryItem(inv_slot.X, inv_slot.Y).BaseItem].Name + ".", Global.RarityColors[World.player.InventoryItem(inv_slot.X, inv_slot.Y).Rarity]);
                }
                else
                {
                    StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).StackSize -= 1;
                    MessageWindow.AddMessage("You have eaten " + item_list[StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).BaseItem].Name + ".", Global.RarityColors[StorageContainer.InventoryItem(inv_slot.X, inv_slot.Y).Rarity]);
                }
                // Example: state 5 plus Stat[2] of 4 gives 9, clamped to 7 below, which then sets
                // HungerPoints to 12000.
                World.player.HungerState += item_list[item.BaseItem].Stat[2];

                if (World.player.HungerState > 7)
                {
                    World.player.HungerState = 7;
                }

                // correct the hunger points to correct values for corrected hunger states if we eat anything less than upper range of state
                if (World.player.HungerState == 0) 
                {
                    World.player.HungerPoints = 900;
                } 
                else if (World.player.HungerState == 1) 
                {
                    World.player.HungerPoints = 1250;
                } 
                else if (World.player.HungerState == 2) 
                {
                    World.player.HungerPoints = 1750;
                } 
                else if (World.player.HungerState == 3) 
                {
                    World.player.HungerPoints = 2250;
                } 
                else if (World.player.HungerState == 4) 
                {
                    World.player.HungerPoints = 4750;
                } 
                else if (World.player.HungerState == 5) 
                {
                    World.player.HungerPoints = 8000;
                } 
                else if (World.player.HungerState == 6) 
                {
                    World.player.HungerPoints = 10000;
                } 
                else if (World.player.HungerState == 7) 
                {
                    World.player.HungerPoints = 12000;
                }

                // A positive Stat[0] adds an HP_REGEN_MOD effect with minimum and maximum both
                // equal to Stat[0], lasting 26 turns from the next turn.
                if (item_list[item.BaseItem].Stat[0] > 0)
                {
                    Effect new_effect = new Effect();
                    new_effect.Spell = -1;
                    new_effect.EffectIndex = 47;
                    new_effect.EffectType = (int)Global.EFFECT.HP_REGEN_MOD;
                    new_effect.MinAmount = item_list[item.BaseItem].Stat[0];
                    new_effect.MaxAmount = item_list[item.BaseItem].Stat[0];
                    new_effect.Duration = 26;
                    new_effect.FirstTurn = TurnController.TurnNumber + 1;
                    new_effect.DamageType = -1;
                    World.player.AddEffectAdditive(new_effect);
                }
                // A positive Stat[1] adds an EN_REGEN_MOD effect built the same way, also lasting
                // 26 turns.
                if (item_list[item.BaseItem].Stat[1] > 0)
                {
                    Effect new_effect = new Effect();
                    new_effect.Spell = -1;
                    new_effect.EffectIndex = 48;
                    new_effect.EffectType = (int)Global.EFFECT.EN_REGEN_MOD;
                    new_effect.MinAmount = item_list[item.BaseItem].Stat[1];
                    new_effect.MaxAmount = item_list[item.BaseItem].Stat[1];
                    new_effect.Duration = 26;
                    new_effect.FirstTurn = TurnController.TurnNumber + 1;
                    new_effect.DamageType = -1;
                    World.player.AddEffectAdditive(new_effect);
                }
            }
            else
            {
                MessageWindow.AddMessage("You cannot eat anymore.", Color.Red);
            }

            // Runs whether or not anything was eaten, so the player's hunger state is recalculated
            // after every call.
            World.player.CalcHungerState();
        }
        /// <summary>
        /// Overwrites Data/item_list.txt with one numbered line per item currently in
        /// Map.ground_items, not per definition in item_list. Each line is the item's full name
        /// assembled from the plus and pre enchant names, the material name and the base name, and
        /// the post enchant name.
        /// </summary>
        public static void WriteItemList() 
        {
            TextWriter write = new StreamWriter("Data/item_list.txt");
            string item_log = "";

            for (int i = 0; i < Map.ground_items.Count; ++i)
            {
                // Numbering starts at 1, so the first ground item is written as "1. ".
                item_log = (i + 1).ToString() + ". ";
                // Weapons use weapon_materials and put the material name directly before the base
                // name.
                if (item_list[Map.ground_items.ElementAt<Item>(i).BaseItem].Type == Global.TYPE_WEAPON)
                {
                    item_log += enchants_plus[Map.ground_items.ElementAt<Item>(i).PlusEnc].Name + enchants_pre[Map.ground_items.ElementAt<Item>(i).PreEnc].Name + weapon_materials[Map.ground_items.ElementAt<Item>(i).Material].Name + item_list[Map.ground_items.ElementAt<Item>(i).BaseItem].Name + enchants_post[Map.ground_items.ElementAt<Item>(i).PostEnc].Name;
                }
                else if (item_list[Map.ground_items.ElementAt<Item>(i).BaseItem].Type == Global.TYPE_SHIELD)
                {
                    // Shields take their material from armor_materials and place it inside the
                    // base name rather than in front of it.
                    item_log += enchants_plus[Map.ground_items.ElementAt<Item>(i).PlusEnc].Name + enchants_pre[Map.ground_items.ElementAt<Item>(i).PreEnc].Name;
                    string temp_name = item_list[Map.ground_items.ElementAt<Item>(i).BaseItem].Name.TrimStart().TrimEnd();
                    // After trimming, every space in the base name is followed by the material
                    // name. Example: base "Round Shield" with material "Oak " gives "Round Oak
                    // Shield".
                    temp_name = temp_name.Replace(" ", " " + armor_materials[Map.ground_items.ElementAt<Item>(i).Material].Name);
                    item_log += temp_name + enchants_post[Map.ground_items.ElementAt<Item>(i).PostEnc].Name;
                }
                else
                {
                    // Every other type uses armor_materials with the material name directly before
                    // the base name.
                    item_log += enchants_plus[Map.ground_items.ElementAt<Item>(i).PlusEnc].Name + enchants_pre[Map.ground_items.ElementAt<Item>(i).PreEnc].Name + armor_materials[Map.ground_items.ElementAt<Item>(i).Material].Name + item_list[Map.ground_items.ElementAt<Item>(i).BaseItem].Name + enchants_post[Map.ground_items.ElementAt<Item>(i).PostEnc].Name;
                }
                write.WriteLine(item_log);
            }
            // Close flushes the buffered writer, so lines reach the file only once this runs.
            write.Close();
        }
        /// <summary>
        /// Reads ITEM_LIST_SIZE records from Data/items.txt, one field per line in a fixed order:
        /// name, info, large image X and Y, small image X and Y, 11 scalar fields, 5 effect
        /// arguments, 11 stats, 10 loot table pairs and one separator line, 54 lines per item. A
        /// parse error stops the load; items already read keep their values, the rest keep their
        /// Clear defaults, and the error is logged.
        /// </summary>
        public static void LoadItems() 
        {
            try
            {
                TextReader load = new StreamReader("Data/items.txt");
                // Rectangle is a struct, so assigning it to ImageLarge copies it and reusing
                // image_rect for ImageSmall does not alter ImageLarge; both images are 32 by 32.
                Rectangle image_rect = new Rectangle(0, 0, 32, 32);

                for (int i = 0; i < Global.ITEM_LIST_SIZE; ++i)
                {
                    item_list[i].Name = load.ReadLine();
                    item_list[i].Info = load.ReadLine();
                    // If the file ends early, ReadLine returns null and Convert.ToInt32 and
                    // Convert.ToBoolean turn null into 0 and false, so the remaining entries load
                    // as zeros instead of throwing.
                    image_rect.X = Convert.ToInt32(load.ReadLine());
                    image_rect.Y = Convert.ToInt32(load.ReadLine());
                    item_list[i].ImageLarge = image_rect;
                    image_rect.X = Convert.ToInt32(load.ReadLine());
                    image_rect.Y = Convert.ToInt32(load.ReadLine());
                    item_list[i].ImageSmall = image_rect;
                    item_list[i].Index = Convert.ToInt32(load.ReadLine());
                    item_list[i].MaterialType = Convert.ToInt32(load.ReadLine());
                    // Convert.ToBoolean accepts "True" or "False" in any letter case; any other
                    // text throws FormatException, which ends the load.
                    item_list[i].Ranged = Convert.ToBoolean(load.ReadLine());
                    item_list[i].Skill = Convert.ToInt32(load.ReadLine());
                    item_list[i].Stackable = Convert.ToBoolean(load.ReadLine());
                    item_list[i].Wand = Convert.ToBoolean(load.ReadLine());
                    item_list[i].Type = Convert.ToInt32(load.ReadLine());
                    item_list[i].Weight = Convert.ToInt32(load.ReadLine());
                    item_list[i].Value = Convert.ToInt32(load.ReadLine());
                    item_list[i].EffectType = Convert.ToInt32(load.ReadLine());
                    item_list[i].TriggerChance = Convert.ToInt32(load.ReadLine());
                    for (int e = 0; e < 5; ++e) item_list[i].EffectArg[e] = Convert.ToInt32(load.ReadLine());
                    // Eleven stats per item; elsewhere in this class Stat[0] to Stat[5] and
                    // Stat[7] drive potions, food, shield rules, scrolls and ammo matching.
                    for (int s = 0; s < 11; ++s) item_list[i].Stat[s] = Convert.ToInt32(load.ReadLine());
                    for (int j = 0; j < 10; ++j) // read loot table entries
                    {
                        // Each loot table entry takes two lines: an existence flag and an entry
                        // count.
                        item_list[i].loot_table[j].Exists = Convert.ToBoolean(load.ReadLine());
                        item_list[i].loot_table[j].Entries = Convert.ToInt32(load.ReadLine());
                    }

                    // The separator line between records is echoed to the console rather than
                    // parsed.
                    Console.WriteLine(load.ReadLine());
                }
                load.Close();
            }
            catch (Exception ex)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadItems: "), ex);
            }
        }
        /// <summary>
        /// Reads list_size enchant records from path into list. Each record is name, type, rarity,
        /// value and required skill, then 6 triples of bonus type, bonus and amount, then a
        /// component count followed by that many component and number pairs, then a separator line.
        /// Records are therefore variable length, and a parse error stops the load with the error
        /// logged.
        /// </summary>
        public static void LoadEnchantList(Enchant[] list, int list_size, string path) 
        {
            try
            {
                TextReader load = new StreamReader(path);

                for (int i = 0; i < list_size; ++i)
                {
                    list[i].Name = load.ReadLine();
                    list[i].Type = Convert.ToInt32(load.ReadLine());
                    list[i].Rarity = Convert.ToInt32(load.ReadLine());
                    list[i].Value = Convert.ToInt32(load.ReadLine());
                    list[i].SkillRequired = Convert.ToInt32(load.ReadLine());

                    // Exactly 6 bonus triples are read for every enchant, 18 lines in all.
                    for (int j = 0; j < 6; ++j)
                    {
                        list[i].BonusType[j] = Convert.ToInt32(load.ReadLine());
                        list[i].Bonus[j] = Convert.ToInt32(load.ReadLine());
                        list[i].Amount[j] = Convert.ToInt32(load.ReadLine());
                    }

                    // This count decides how many of the following lines belong to this record; a
                    // wrong count shifts every later record out of step.
                    int num_components = Convert.ToInt32(load.ReadLine());

                    for (int j = 0; j < num_components; ++j)
                    {
                        // Components are appended to the existing lists, so loading into the same
                        // Enchant twice would repeat them.
                        list[i].Component.Add(Convert.ToInt32(load.ReadLine()));
                        list[i].Number.Add(Convert.ToInt32(load.ReadLine()));
                    }

                    // Separator between records, echoed to the console.
                    Console.WriteLine(load.ReadLine());
                }
                load.Close();
            }
            catch (Exception ex)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadEnchantList: "), ex);
            }
        }
        /// <summary>
        /// Reads MATERIAL_LIST_SIZE records from Data/weapon_materials.txt, 16 lines each: name,
        /// type, rarity, value, weight, the A, R, G and B colour bytes, 6 stat modifiers and a
        /// separator. A parse error stops the load and is logged.
        /// </summary>
        public static void LoadWeaponMaterials() 
        {
            try
            {
                TextReader load = new StreamReader("Data/weapon_materials.txt");
                Rectangle image_rect = new Rectangle(0, 0, 32, 32);
                // Color is a struct, so assigning temp to MatColor copies it and reusing temp for
                // the next record leaves earlier materials unchanged.
                Color temp = new Color();

                for (int i = 0; i < Global.MATERIAL_LIST_SIZE; ++i)
                {
                    weapon_materials[i].Name = load.ReadLine();
                    weapon_materials[i].Type = Convert.ToInt32(load.ReadLine());
                    weapon_materials[i].Rarity = Convert.ToInt32(load.ReadLine());
                    weapon_materials[i].Value = Convert.ToInt32(load.ReadLine());
                    weapon_materials[i].Weight = Convert.ToInt32(load.ReadLine());
                    
                    // Convert.ToByte throws OverflowException for values outside 0 to 255, which
                    // ends the load through the catch below.
                    temp.A = Convert.ToByte(load.ReadLine());
                    temp.R = Convert.ToByte(load.ReadLine());
                    temp.G = Convert.ToByte(load.ReadLine());
                    temp.B = Convert.ToByte(load.ReadLine());
                    weapon_materials[i].MatColor = temp;

                    // Six stat modifiers per material.
                    for (int j = 0; j < 6; ++j) weapon_materials[i].StatMod[j] = Convert.ToInt32(load.ReadLine());

                    // The separator line is read and discarded.
                    load.ReadLine();
                }
                load.Close();
            }
            catch (Exception ex)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadWeaponMaterials: "), ex);
            }
        }
        /// <summary>
        /// Same 16-line record format as LoadWeaponMaterials, read from Data/armor_materials.txt
        /// into armor_materials, with parse errors logged and ending the load.
        /// </summary>
        public static void LoadArmorMaterials() 
        {
            try
            {
                TextReader load = new StreamReader("Data/armor_materials.txt");
                Rectangle image_rect = new Rectangle(0, 0, 32, 32);
                // Reused struct for the colour; each assignment to MatColor copies it.
                Color temp = new Color();

                for (int i = 0; i < Global.MATERIAL_LIST_SIZE; ++i)
                {
                    armor_materials[i].Name = load.ReadLine();
                    armor_materials[i].Type = Convert.ToInt32(load.ReadLine());
                    armor_materials[i].Rarity = Convert.ToInt32(load.ReadLine());
                    armor_materials[i].Value = Convert.ToInt32(load.ReadLine());
                    armor_materials[i].Weight = Convert.ToInt32(load.ReadLine());

                    // Colour bytes are read in A, R, G, B order, matching the weapon file layout.
                    temp.A = Convert.ToByte(load.ReadLine());
                    temp.R = Convert.ToByte(load.ReadLine());
                    temp.G = Convert.ToByte(load.ReadLine());
                    temp.B = Convert.ToByte(load.ReadLine());
                    armor_materials[i].MatColor = temp;

                    for (int j = 0; j < 6; ++j) armor_materials[i].StatMod[j] = Convert.ToInt32(load.ReadLine());

                    // Discards the separator line that ends each armor material record.
                    load.ReadLine();
                }
                load.Close();
            }
            catch (Exception ex)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadArmorMaterials: "), ex);
            }
        }
    }
}
