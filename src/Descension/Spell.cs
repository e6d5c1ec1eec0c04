/*
 * Stores a spell's settings as plain get/set properties over private fields, plus an array of
 * EffectList slots that starts with five entries. The constructor sets every field to zero or
 * empty.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Descension
{
    public class Spell
    {
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string name;

        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        private int index;

        public Rectangle ImageLarge
        {
            get { return image_l; }
            set { image_l = value; }
        }
        private Rectangle image_l;

        public Rectangle ImageSmall
        {
            get { return image_s; }
            set { image_s = value; }
        }
        private Rectangle image_s;

        public int Energy
        {
            get { return energy; }
            set { energy = value; }
        }
        private int energy;

        public int SkillLevel
        {
            get { return skill_level; }
            set { skill_level = value; }
        }
        private int skill_level;

        public int School
        {
            get { return school; }
            set { school = value; }
        }
        private int school;

        public int Area
        {
            get { return area; }
            set { area = value; }
        }
        private int area;

        public int Target
        {
            get { return target; }
            set { target = value; }
        }
        private int target;

        public int Range
        {
            get { return range; }
            set { range = value; }
        }
        private int range;

        // These are the effects associated with this spell
        public int NumEffects
        {
            get { return num_effects; }
            set { num_effects = value; }
        }
        /// <summary>
        /// NumEffects is a separate count; nothing here ties it to the length of the effects array.
        /// </summary>
        private int num_effects;


        public EffectList[] Effects
        {
            get { return effects; }
            set { effects = value; }
        }

        /// <summary>
        /// The array is created with five slots, and the constructor fills each one, so a new Spell
        /// has no null entries. The Effects setter can replace the whole array with one of another
        /// length.
        /// </summary>
        private EffectList[] effects = new EffectList[5];

        public Spell()
        {
            Name = Global.EMPTY_STRING;
            index = 0;
            // Both image rectangles start at position 0,0 with zero width and height.
            image_l = new Rectangle(0, 0, 0, 0);
            image_s = new Rectangle(0, 0, 0, 0);
            energy = 0;
            skill_level = 0;
            school = 0;
            area = 0;
            target = 0;
            range = 0;
            num_effects = 0;
            for (int i = 0; i < 5; i++)
                 effects[i] = new EffectList();
        }
    }

}
