/*
 * Keeps the player's inventory as a fixed grid of item slots and draws it as a panel of 37-pixel
 * cells. Initialize must run before the setter, getter or Draw, since each reads or writes the
 * slot objects it creates. Draw looks up each slot's base item and material in
 * InventoryController's tables and checks the player's race in RaceList.
 */
using System;
using System.Collections.Generic;

namespace Descension
{
    // Storage and UI class for the players inventory.
    public static class StorageContainer
    {
        // The actual inventory List.
        private static Item[,] inventory = new Item[Global.STORAGE_CONTAINER_WIDTH, Global.STORAGE_CONTAINER_HEIGHT];

        // Prepares the player to start a new game.
        public static void Initialize()
        {
            // Fills every cell with a fresh Item, so later code can write into a slot without
            // checking it for null.
            for (int h = 0; h < Global.STORAGE_CONTAINER_HEIGHT; h++)
                for (int w = 0; w < Global.STORAGE_CONTAINER_WIDTH; w++)
                    inventory[w, h] = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);
        }

        // Inventory item modification function and fetch function
        public static void InventoryItem(int w, int h, Descension.Item item)
        {
            // Copies the fields into the slot's existing item instead of storing the passed item,
            // so the caller's object is never held by the grid.
            inventory[w, h].BaseItem = item.BaseItem;
            inventory[w, h].Material = item.Material;
            inventory[w, h].PlusEnc = item.PlusEnc;
            inventory[w, h].PostEnc = item.PostEnc;
            inventory[w, h].PreEnc = item.PreEnc;
            inventory[w, h].Rarity = item.Rarity;
            inventory[w, h].StackSize = item.StackSize;
            // Runs after every field is copied, so the calculation sees the new values.
            inventory[w, h].CalcValue();
        }
        public static Item InventoryItem(int w, int h)
        {
            return inventory[w, h];
        }

        // Draws the players inventory.
        public static void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch sb, int start_x, int start_y)
        {
            // The background panel goes down first so the slot images draw on top of it.
            sb.Draw(Graphics.storage_container, new Microsoft.Xna.Framework.Vector2(start_x, start_y), new Microsoft.Xna.Framework.Rectangle(0, 0, Graphics.storage_container.Width, Graphics.storage_container.Height), Microsoft.Xna.Framework.Color.White);

            Microsoft.Xna.Framework.Vector2 loc;

            for (int h = 0; h < Global.STORAGE_CONTAINER_HEIGHT; h++)
            {
                for (int w = 0; w < Global.STORAGE_CONTAINER_WIDTH; w++)
                {
                        // Cells sit 37 pixels apart, inset by 3; for example, the slot at w = 2
                        // starts at start_x + 77.
                        loc.X = start_x + 37 * w + 3;
                        loc.Y = start_y + 37 * h + 3;

                        Microsoft.Xna.Framework.Color c;

                        // The material index is read from the weapon material table for weapons
                        // and from the armor material table for every other type.
                        if (InventoryController.item_list[Descension.StorageContainer.InventoryItem(w, h).BaseItem].Type == Global.TYPE_WEAPON)
                            c = InventoryController.weapon_materials[Descension.StorageContainer.InventoryItem(w, h).Material].MatColor;
                        else
                            c = InventoryController.armor_materials[Descension.StorageContainer.InventoryItem(w, h).Material].MatColor;

                        // The not-allowed marker is drawn before the item image, so the item
                        // overlays it. It shows for helmets, leggings and footgear when the
                        // player's race has that flag unset.
                        if ((InventoryController.item_list[Descension.StorageContainer.InventoryItem(w, h).BaseItem].Type == Global.TYPE_HELMET && !Descension.RaceList.races[World.player.Race].Helmet) ||
                            (InventoryController.item_list[Descension.StorageContainer.InventoryItem(w, h).BaseItem].Type == Global.TYPE_LEGGINGS && !Descension.RaceList.races[World.player.Race].Leggings) ||
                            (InventoryController.item_list[Descension.StorageContainer.InventoryItem(w, h).BaseItem].Type == Global.TYPE_FOOTGEAR && !Descension.RaceList.races[World.player.Race].Footgear))
                        {
                            sb.Draw(Graphics.item_not_allowed, loc, new Microsoft.Xna.Framework.Rectangle(0, 0, 32, 32), Microsoft.Xna.Framework.Color.White);
                        }

                        // Only slots whose base item is above zero draw a border, tinted by the
                        // item's rarity, and the material-coloured image.
                        if (Descension.StorageContainer.InventoryItem(w, h).BaseItem > 0)
                        {
                            sb.Draw(Graphics.inventory_border, loc, new Microsoft.Xna.Framework.Rectangle(0, 0, 32, 32), Descension.Global.RarityColors[Descension.StorageContainer.InventoryItem(w, h).Rarity]);
                            sb.Draw(Graphics.items_large, loc, Descension.InventoryController.item_list[Descension.StorageContainer.InventoryItem(w, h).BaseItem].ImageLarge, c);

                        }

                        // Counts show only for stacks larger than one.
                        if (Descension.StorageContainer.InventoryItem(w, h).StackSize > 1)
                        {
                            // The black copy, offset by one pixel, is drawn first as a shadow
                            // under the silver text.
                            sb.DrawString(Graphics.fontSmallBold, string.Format("{0}", Descension.StorageContainer.InventoryItem(w, h).StackSize), new Microsoft.Xna.Framework.Vector2(loc.X + 1, loc.Y + 1), Microsoft.Xna.Framework.Color.Black);
                            sb.DrawString(Graphics.fontSmallBold, string.Format("{0}", Descension.StorageContainer.InventoryItem(w, h).StackSize), loc, Microsoft.Xna.Framework.Color.Silver);
                        }
                }
            }
        }
    }
}
