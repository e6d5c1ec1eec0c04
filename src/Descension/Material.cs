/*
 * Holds one material's display and item data: name, value, weight, type, colour, rarity and a
 * table of stat modifiers, all exposed as plain read/write properties with no checks.
 */
using System;
using Microsoft.Xna.Framework;

namespace Descension
{
    public class Material
    {
        #region Fields

        private String name;
        private int value;
        private int weight;
        private int type;
        private Color color;
        private int rarity;

        #endregion

        #region properties

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public int Weight
        {
            get { return weight; }
            set { weight = value; }
        }

        public int Type
        {
            get { return type; }
            set { type = value; }
        }

        public Color MatColor
        {
            get { return color; }
            set { color = value; }
        }

        public int Rarity
        {
            get { return rarity; }
            set { rarity = value; }
        }

        /// <summary>
        /// Starts as six entries; the setter swaps in whatever array it is given, of any length,
        /// and the getter hands out the stored array itself.
        /// </summary>
        private int[] stat_mod = new int[6];
        public int[] StatMod
        {
            get { return stat_mod; }
            set { stat_mod = value; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Zeroes the numbers, sets the name to the shared empty string and the colour to white;
        /// the loop clears the six-entry array set up by the field initializer.
        /// </summary>
        public Material()
        {
            value = 0;
            weight = 0;
            type = 0;
            name = Global.EMPTY_STRING;
            color = Color.White;
            rarity = 0;

            for (int s = 0; s < 6; s++)
                stat_mod[s] = 0;
        }

        #endregion
    }
}
