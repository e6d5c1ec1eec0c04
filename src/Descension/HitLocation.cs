/*
 * A plain record for one hit location, with every value in a public field. The constructor gives
 * skill a default of 38 and zeroes the rest.
 */
namespace Descension
{
    public class HitLocation
    {
        public string name;
        public int armor_class;
        public int damage_reduction;
        public int type;
        public int hit_chance;
        public int skill;

        public HitLocation()
        {
            name = "";
            armor_class = 0;
            damage_reduction = 0;
            type = 0;
            hit_chance = 0;
            skill = 38;
        }
    }
}
