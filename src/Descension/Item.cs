/*
 * Represents one inventory item as integer indices into the InventoryController lookup tables: a
 * base item, a material and three enchantments. The constructor stores those indices, then runs
 * CalcRarity and CalcValue, so rarity and value come from the tables rather than from the caller.
 * GetItemName reads the same indices to build a display name. The base item's Type decides whether
 * the material index refers to the weapon or the armor material table. Each lookup indexes its
 * table directly, so every index must be in range for that table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Descension
{
    public class Item
    {
        /// <summary>
        /// Index into InventoryController.item_list; the Type and Skill of that entry steer the
        /// value, rarity and naming rules below.
        /// </summary>
        private int base_item;
        private int material;
        private int plus_enc;
        private int pre_enc;
        private int post_enc;
        private int stack_size;
        private int rarity;
        private int value;
        private int x;
        private int y;
        /// <summary>
        /// Reachable both as this public field and through the ShopItem property; both read and
        /// write the same storage.
        /// </summary>
        public bool shop_item;

        /// <summary>
        /// Equipment columns by name; the weapon sits in column 0 (Global.SLOT_WEAPON).
        /// </summary>
        public static class EquipSlot
        {
            public const int Weapon = 0;
        }

        public int BaseItem
        {
            get { return base_item; }
            set { base_item = value; }
        }
        public int Material
        {
            get { return material; }
            set { material = value; }
        }
        public int PlusEnc
        {
            get { return plus_enc; }
            set { plus_enc = value; }
        }
        public int PreEnc
        {
            get { return pre_enc; }
            set { pre_enc = value; }
        }
        public int PostEnc
        {
            get { return post_enc; }
            set { post_enc = value; }
        }
        public int StackSize
        {
            get { return stack_size; }
            set { stack_size = value; }
        }
        public int Rarity
        {
            get { return rarity; }
            set { rarity = value; }
        }
        public int Value
        {
            // Normally filled by CalcValue; the setter writes through this.value because the
            // parameter named value hides the field.
            get { return value; }
            set { this.value = value; }
        }
        public bool ShopItem
        {
            get { return shop_item; }
            set { shop_item = value; }
        }
        public int X
        {
            get { return x; }
            set { x = value; }
        }
        public int Y
        {
            get { return y; }
            set { y = value; }
        }

        /// <summary>
        /// Adds the base item's value to the values of all three enchantments and of the material.
        /// It integer-divides the sum by 10 for ammo or for base items whose Skill is 9, then
        /// raises anything below 1 to 1. Example: an ammo total of 25 becomes 2, and a total of 7
        /// becomes 0 and is then clamped to 1.
        /// </summary>
        public void CalcValue()
        {
            value = InventoryController.item_list[base_item].Value + InventoryController.enchants_plus[plus_enc].Value + InventoryController.enchants_pre[pre_enc].Value + InventoryController.enchants_post[post_enc].Value;
            if (InventoryController.item_list[base_item].Type == Global.TYPE_WEAPON || InventoryController.item_list[base_item].Type == Global.TYPE_AMMO)
            {
                value += InventoryController.weapon_materials[material].Value;
            }
            else
            {
                value += InventoryController.armor_materials[material].Value;
            }

            // Ammo is hugely cheaper -- cheapest items deemed worth 1
            if (InventoryController.item_list[base_item].Type == Global.TYPE_AMMO || InventoryController.item_list[base_item].Skill == 9)
            {
                value /= 10;
            }

            if (value < 1) value = 1;
        }
        /// <summary>
        /// Takes the highest rarity among the material and the three enchantments, starting from 0,
        /// so negative table rarities never push it below 0. The base item's own entry is not
        /// consulted. Example: material 2 with enchantments 0, 3 and 1 gives 3.
        /// </summary>
        public void CalcRarity()
        {
            rarity = 0;
            if (InventoryController.item_list[base_item].Type == Global.TYPE_WEAPON || InventoryController.item_list[base_item].Type == Global.TYPE_AMMO)
            {
                if (InventoryController.weapon_materials[material].Rarity > rarity) rarity = InventoryController.weapon_materials[material].Rarity;
            }
            else
            {
                if (InventoryController.armor_materials[material].Rarity > rarity) rarity = InventoryController.armor_materials[material].Rarity;
            }
            if (InventoryController.enchants_plus[plus_enc].Rarity > rarity) rarity = InventoryController.enchants_plus[plus_enc].Rarity;
            if (InventoryController.enchants_pre[pre_enc].Rarity > rarity) rarity = InventoryController.enchants_pre[pre_enc].Rarity;
            if (InventoryController.enchants_post[post_enc].Rarity > rarity) rarity = InventoryController.enchants_post[post_enc].Rarity;
        }

        /// <summary>
        /// The rare argument is stored but then replaced by CalcRarity's result. CalcValue does not
        /// read rarity, so the order of the two calls does not change either result.
        /// </summary>
        public Item(int bas, int mat, int plus, int pre, int post, int rare, int stack, int xx, int yy, bool shop)
        {
            base_item = bas;
            material = mat;
            plus_enc = plus;
            pre_enc = pre;
            post_enc = post;
            rarity = rare;
            stack_size = stack;
            x = xx;
            y = yy;
            shop_item = shop;
            CalcRarity();
            CalcValue();
        }
        /// <summary>
        /// Zeroes the indices, rarity, stack size and value, but leaves X, Y and the shop flag as
        /// they were; the zeroed indices then point at entry 0 of every table.
        /// </summary>
        public void Clear()
        {
            base_item = 0;
            material = 0;
            plus_enc = 0;
            pre_enc = 0;
            post_enc = 0;
            rarity = 0;
            stack_size = 0;
            value = 0;
        }
        /// <summary>
        /// Joins the parts directly, with no separator added, in this order: plus enchantment,
        /// prefix enchantment, material, base name, suffix enchantment. The plus part is left out
        /// when PlusEnc is 0 or 11.
        /// </summary>
        public string GetItemName(bool cut)
        {
            string temp_name = "";
            if (InventoryController.item_list[BaseItem].Type == Global.TYPE_WEAPON || InventoryController.item_list[BaseItem].Type == Global.TYPE_AMMO)
            {
                if (PlusEnc == 0 || PlusEnc == 11)
                {
                    temp_name = InventoryController.enchants_pre[PreEnc].Name + InventoryController.weapon_materials[Material].Name + InventoryController.item_list[BaseItem].Name + InventoryController.enchants_post[PostEnc].Name;
                }
                else
                {
                    temp_name = InventoryController.enchants_plus[PlusEnc].Name + InventoryController.enchants_pre[PreEnc].Name + InventoryController.weapon_materials[Material].Name + InventoryController.item_list[BaseItem].Name + InventoryController.enchants_post[PostEnc].Name;
                }
            }
            else if (InventoryController.item_list[BaseItem].Type == Global.TYPE_SHIELD)
            {
                if (PlusEnc == 0 || PlusEnc == 11)
                {
                    temp_name = InventoryController.enchants_pre[PreEnc].Name;
                    // For shields, the base name is trimmed and the armor material name is
                    // inserted after every space in it. With a two-word base name, the material
                    // therefore lands between the two words instead of in front of the whole name.
                    String temp = InventoryController.item_list[BaseItem].Name.TrimStart().TrimEnd();
                    temp = temp.Replace(" ", " " + InventoryController.armor_materials[this.Material].Name);
                    temp_name = temp_name + temp + InventoryController.enchants_post[PostEnc].Name;
                }
                else
                {
                    temp_name = InventoryController.enchants_plus[PlusEnc].Name + InventoryController.enchants_pre[PreEnc].Name;
                    String temp = InventoryController.item_list[BaseItem].Name.TrimStart().TrimEnd();
                    temp = temp.Replace(" ", " " + InventoryController.armor_materials[this.Material].Name);
                    temp_name = temp_name + temp + InventoryController.enchants_post[PostEnc].Name;
                }
            }
            else
            {
                if (PlusEnc == 0 || PlusEnc == 11)
                {
                    temp_name = InventoryController.enchants_pre[PreEnc].Name + InventoryController.armor_materials[Material].Name + InventoryController.item_list[BaseItem].Name + InventoryController.enchants_post[PostEnc].Name;
                }
                else
                {
                    temp_name = InventoryController.enchants_plus[PlusEnc].Name + InventoryController.enchants_pre[PreEnc].Name + InventoryController.armor_materials[Material].Name + InventoryController.item_list[BaseItem].Name + InventoryController.enchants_post[PostEnc].Name;
                }
            }
            // When cut is set and the name is longer than 38 characters, the first space found at
            // positions 29 through 37 becomes a newline. Only one break is made, and if no space
            // falls in that range the name is returned unchanged. Example: a 45-character name
            // with spaces at 27 and 33 breaks at 33.
            if (cut)
            {
                if (temp_name.Length > 38)
                {
                    for (int i = 29; i < 38; i++)
                    {
                        if (temp_name.ElementAt(i) == ' ')
                        {
                            temp_name = temp_name.Remove(i, 1);
                            temp_name = temp_name.Insert(i, "\n");
                            break;
                        }
                    }
                }
            }
            return temp_name;
        }
    }
}
