/*
 * Plain data holders with no logic beyond setting fields. Effect records one effect's spell,
 * index, type, amount range, first turn, duration and damage type. EffectList pairs an effect id
 * with five integer arguments. EffectTemplate keeps three five-slot arrays of flags and strings.
 * -1 marks an unset integer throughout.
 */
namespace Descension
{
    public class Effect
    {
        //fields
        private int spell;
        private int effect_index;
        private int effect_type;
        private int min_amount;
        private int max_amount;
        private int first_turn;
        private int duration;
        private int damage_type;

        //constructors
        public void Clear()
        {
            // Writes the same -1 values as the parameterless constructor, so a cleared Effect
            // cannot be told apart from a new one.
            spell = -1;
            effect_index = -1;
            effect_type = -1;
            min_amount = -1;
            max_amount = -1;
            first_turn = -1;
            duration = -1;
            damage_type = -1;
        }
        public Effect()
        {
            spell = -1;
            effect_index = -1;
            effect_type = -1;
            min_amount = -1;
            max_amount = -1;
            first_turn = -1;
            duration = -1;
            damage_type = -1;
        }
        public Effect(int s, int index, int eff, int min_amt, int max_amt, int turn, int dur, int dmg_type)
        {
            // Values are stored as given with no range check, so MinAmount may exceed MaxAmount.
            spell = s;
            effect_index = index;
            effect_type = eff;
            min_amount = min_amt;
            max_amount = max_amt;
            first_turn = turn;
            duration = dur;
            damage_type = dmg_type;
        }

        //properties
        public int Spell { get { return spell; } set { spell = value; } }
        public int EffectIndex { get { return effect_index; } set { effect_index = value; } }
        public int EffectType { get { return effect_type; } set { effect_type = value; } }
        public int MinAmount { get { return min_amount; } set { min_amount = value; } }
        public int MaxAmount { get { return max_amount; } set { max_amount = value; } }
        public int FirstTurn { get { return first_turn; } set { first_turn = value; } }
        public int Duration { get { return duration; } set { duration = value; } }
        public int DamageType { get { return damage_type; } set { damage_type = value; } }
    }

    public class EffectList
    {
        //fields
        private int effect;
        /// <summary>
        /// Starts with five slots, all -1. The Args setter swaps in the caller's array itself,
        /// which may have another length.
        /// </summary>
        private int[] args = new int[5];

        //constructors
        public EffectList()
        {
            effect = -1;
            for (int i = 0; i < 5; i++)
                args[i] = -1;
        }

        //properties
        public int Effect { get { return effect; } set { effect = value; } }
        public int[] Args { get { return args; } set { args = value; } }
    }

    public class EffectTemplate
    {
        //fields
        bool[] text = new bool[5];
        bool[] combo = new bool[5];
        string[] info = new string[5];

        //constructors
        public EffectTemplate() 
        {
            // text, combo and info are parallel arrays that share slot indices 0 to 4, with every
            // slot starting false, false and "".
            for (int i = 0; i < 5; i++)
            {
                text[i] = false;
                combo[i] = false;
                info[i] = "";
            }
        }

        //properties
        public bool[] Text { get { return text; } set { text = value; } }
        /// <summary>
        /// These getters return the live arrays, so writes through them change the template
        /// directly.
        /// </summary>
        public bool[] Combo { get { return combo; } set { combo = value; } }
        public string[] Info { get { return info; } set { info = value; } }


    }
}
