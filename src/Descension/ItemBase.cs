/*
 * Holds the definition data for an item: name and info text, icon rectangles, weight and value,
 * integer type, skill and material codes, ranged, stackable and wand flags, eleven stat values, an
 * effect type with five arguments and a trigger chance, and a ten-entry loot table. ActionBar
 * reads Type, Skill and ImageLarge from entries of InventoryController.item_list to decide how a
 * slot is used and drawn. Clear returns an instance to the constructor's defaults without
 * allocating new stat or effect argument arrays.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;


namespace Descension
{
    public class ItemBase
    {
        private string name;
        private string info;
        private int index;
        private Rectangle image_l;
        private Rectangle image_s;
        private int weight;
        private int value;
        private int type;
        private int skill;
        private int material_type;
        private bool ranged;
        private bool stackable;
        private bool wand;
        /// <summary>
        /// Eleven stat values, all zero by default; the Stat property hands out this same array.
        /// </summary>
        private int[] stat = new int[11];
        /// <summary>
        /// Starts at -1, and each of the five effect_args starts at -1 as well.
        /// </summary>
        private int effect_type;
        private int[] effect_args;
        private int trigger_chance;

        /// <summary>
        /// Ten entries, each a fresh LootTableEntry after construction and after Clear.
        /// </summary>
        public LootTableEntry[] loot_table = new LootTableEntry[10];

        #region Getters/Setters
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Info
        {
            get { return info; }
            set { info = value; }
        }
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public Rectangle ImageLarge
        {
            get { return image_l; }
            // value.X and value.Y are tile coordinates on a 32-pixel grid, not pixels, and value's
            // width and height are ignored; e.g. (3, 2, w, h) is stored as (96, 64, 32, 32). The
            // getter returns pixels, so reading ImageLarge and assigning it back multiplies the
            // position by 32 again.
            set { image_l.X = value.X * 32; image_l.Y = value.Y * 32; image_l.Width = 32; image_l.Height = 32; }
        }
        public int ImageLargeX
        {
            get { return image_l.X; }
            // Unlike ImageLarge, ImageLargeX and ImageLargeY set the pixel position directly with
            // no scaling.
            set { image_l.X = value; }
        }
        public int ImageLargeY
        {
            get { return image_l.Y; }
            set { image_l.Y = value; }
        }

        public Rectangle ImageSmall
        {
            get { return image_s; }
            // Same tile-to-pixel rule as ImageLarge: value.X and value.Y are multiplied by 32 and
            // the size is forced to 32 by 32.
            set { image_s.X = value.X * 32; image_s.Y = value.Y * 32; image_s.Width = 32; image_s.Height = 32;}
        }
        public int ImageSmallX
        {
            get { return image_s.X; }
            // Unlike ImageSmall, ImageSmallX and ImageSmallY store pixel positions unscaled.
            set { image_s.X = value; }
        }
        public int ImageSmallY
        {
            get { return image_s.Y; }
            set { image_s.Y = value; }
        }

        public int Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        public int Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        // 0 - 1h melee
        // 1 - 2h melee
        // 2 - shield
        // 3 - helmet
        // 4 - shoulders
        // 5 - chest 
        // 6 - legs
        // 7 - gloves
        // 8 - boots
        // 9 - belt
        // 10 - ring
        // 11 - necklace
        // 12 - arrow
        // 13 - food
        // 14 - drink
        // 15 - gem
        // 16 - object

        public int Skill
        {
            get { return skill; }
            set { skill = value; }
        }
        //0 - NONE
        //1 - swords
        //2 - axes
        //3 - maces
        //4 - staves
        //5 - daggers
        //6 - short bows
        //7 - crossbows
        //8 - longbows
        //9 - throw
        //10 - sling
        //11 - cast

        //note for Ranged weapons, Damage is added to arrows when shot for damage calcs
        
        public int MaterialType
        {
            get { return material_type; }
            set { material_type = value; }
        }

        public bool Ranged
        {
            get { return ranged; }
            set { ranged = value; }
        }

        public bool Stackable
        {
            get { return stackable; }
            set { stackable = value; }
        }

        public bool Wand
        {
            get { return wand; }
            set { wand = value; }
        }

        public int[] Stat
        {
            get { return stat; }
            set { stat = value; }
        }

        public int EffectType
        {
            get {return effect_type;}
            set {effect_type = value;}
        }

        public int[] EffectArg
        {
            get {return effect_args;}
            set {effect_args = value;}
        }

        public int TriggerChance
        {
            get { return trigger_chance; }
            set { trigger_chance = value; }
        }

        #endregion

        //    ItemBase refers to an item type
        public ItemBase()
        {
            name = Global.EMPTY_STRING;
            info = Global.EMPTY_STRING;
            index = 0;
            // Both icons default to the 32-by-32 tile at the sheet origin, so even a blank item
            // has a valid source rectangle.
            image_l = new Rectangle(0, 0, 32, 32);
            image_s = new Rectangle(0, 0, 32, 32);
            weight = 0;
            value = 0;
            type = 0;
            skill = 0;
            material_type = 0;
            ranged = false;
            stackable = false;
            wand = false;
            effect_type = -1;
            trigger_chance = 0;
            effect_args = new int[5];
            for (int i = 0; i < 5; i++) effect_args[i] = -1;
            for (int i = 0; i < 11; i++)
            {
                stat[i] = 0;
            }
            for (int i = 0; i < 10; i++)
            {
                loot_table[i] = new LootTableEntry();
            }
        }
        public void Clear()
        {
            name = Global.EMPTY_STRING;
            info = Global.EMPTY_STRING;
            index = 0;
            image_l = new Rectangle(0, 0, 32, 32);
            image_s = new Rectangle(0, 0, 32, 32);
            weight = 0;
            value = 0;
            type = 0;
            skill = 0;
            material_type = 0;
            ranged = false;
            stackable = false;
            wand = false;
            effect_type = -1;
            trigger_chance = 0;
            // effect_args and stat are reset in place, so any array previously handed out through
            // EffectArg or Stat sees the reset values, while the loot table entries are replaced
            // with new objects.
            for (int i = 0; i < 5; i++) effect_args[i] = -1;
            for (int i = 0; i < 11; i++)
            {
                stat[i] = 0;
            }
            for (int i = 0; i < 10; i++)
            {
                loot_table[i] = new LootTableEntry();
            }
        }

    }
}
