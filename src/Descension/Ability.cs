/*
 * Holds the data for one ability: its name and index, large and small icon rectangles, energy,
 * skill values, area, target and range numbers, passive and skill-based flags, and five effect
 * lists, all read and written through plain get/set properties. The constructor leaves an inert
 * default: zero-sized icon rectangles, passive set, skill-based cleared, every lastAttack flag
 * false and all five effect slots allocated. ActionBar reads ability_list entries built from this
 * type for Skill when a slot is selected and for ImageLarge when the bar is drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;


namespace Descension
{
    public class Ability
    {
        private string _name;
        private int _index;
        private Rectangle _image_l;
        private Rectangle _image_s;
        private int _energy;
        private int _skill_level;
        private int _skill;
        private int _area;
        private int _target;
        private int _range;
        private int _num_effects;
        private bool _passive;
        private bool _skill_based;
        /// <summary>
        /// Fixed at five slots, while NumEffects is a separate count that the constructor sets to 0
        /// even though all five slots are allocated.
        /// </summary>
        private EffectList[] _effects = new EffectList[5];

        /// <summary>
        /// Five public flags with no wrapping property; the constructor sets each one to false.
        /// </summary>
        public bool[] lastAttack = new bool[5];

        #region Getters and Setters for Data Manipulation
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public Rectangle ImageLarge
        {
            get { return _image_l; }
            set { _image_l = value; }
        }

        public Rectangle ImageSmall
        {
            get { return _image_s; }
            set { _image_s = value; }
        }

        public int Energy
        {
            get { return _energy; }
            set { _energy = value; }
        }

        public int SkillLevel
        {
            get { return _skill_level; }
            set { _skill_level = value; }
        }

        public int Skill
        {
            get { return _skill; }
            set { _skill = value; }
        }

        public int Area
        {
            get { return _area; }
            set { _area = value; }
        }

        public int Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public int Range
        {
            get { return _range; }
            set { _range = value; }
        }

        public int NumEffects
        {
            get { return _num_effects; }
            set { _num_effects = value; }
        }

        public bool Passive
        {
            get { return _passive; }
            set { _passive = value; }
        }

        public bool SkillBased
        {
            get { return _skill_based; }
            set { _skill_based = value; }
        }

        public EffectList[] Effects
        {
            get { return _effects; }
            set { _effects = value; }
        }


        #endregion

        /// <summary>
        /// Empty constructor, sets all members to blank values or invalid values,
        /// e.g. an index of zero.
        /// </summary>
        public Ability()
        {
            Name = Global.EMPTY_STRING;
            _index = 0;
            _image_l = new Rectangle(0, 0, 0, 0);
            _image_s = new Rectangle(0, 0, 0, 0);
            _energy = 0;
            _skill_level = 0;
            // Defaults to 38, the same Skill value ActionBar.SetAbility accepts at once, before
            // any check of the equipped item.
            _skill = 38;
            _area = 0;
            _target = 0;
            _range = 0;
            _num_effects = 0;
            _passive = true;
            _skill_based = false;

            lastAttack[0] = false;
            lastAttack[1] = false;
            lastAttack[2] = false;
            lastAttack[3] = false;
            lastAttack[4] = false;

            // Filling every slot means Effects[0] through Effects[4] are non-null on a new Ability
            // until the Effects setter replaces the array.
            for (int i = 0; i < 5; i++)
                _effects[i] = new EffectList();
        }
    }
}
