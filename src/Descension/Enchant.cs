/*
 * Holds the data for one enchantment: a name, type, rarity, value and required skill, six bonus
 * slots, and two public lists, Component and Number. The six bonus slots are spread across three
 * arrays that share one index. The constructor sets the defaults, and every other member is a
 * plain get/set accessor with no checks.
 */
using System;
using System.Collections.Generic;

namespace Descension
{
    public class Enchant
    {
        private string _name;
        private int _type;
        private int _rarity;
        private int _value;
        private int _skill_required;
        /// <summary>
        /// Slot a of this array goes with slot a of _bonus and _amount, so the three arrays must be
        /// read and written at the same index.
        /// </summary>
        private int[] _bonus_type = new int[6];
        private int[] _bonus = new int[6];
        private int[] _amount = new int[6];

        public List<int> Component;
        public List<int> Number;

        public Enchant()
        {
            Component = new List<int>();
            Number = new List<int>();
            _name = Global.EMPTY_STRING;
            _type = 0;
            _rarity = 0;
            _value = 0;
            _skill_required = 1;
            // The loop stops at 6 to match the initial array sizes, so every slot starts with
            // BonusType 0, Bonus -1 and Amount 0.
            for (int a = 0; a < 6; a++)
            {
                _bonus_type[a] = 0;
                _bonus[a] = -1;
                _amount[a] = 0;
            }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public int Rarity
        {
            get { return _rarity; }
            set { _rarity = value; }
        }
        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }
        public int SkillRequired
        {
            get { return _skill_required; }
            set { _skill_required = value; }
        }
        /// <summary>
        /// The getter returns the array itself, so writing through it changes this Enchant. The
        /// setter accepts an array of any length, which can break the six-slot pairing with the
        /// other two arrays.
        /// </summary>
        public int[] BonusType
        {
            get { return _bonus_type; }
            set { _bonus_type = value; }
        }
        public int[] Bonus
        {
            get { return _bonus; }
            set { _bonus = value; }
        }
        public int[] Amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
    }
}
