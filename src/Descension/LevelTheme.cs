/*
 * Describes one level range of a map, holding its name and neighbouring map names, wall, floor and
 * liquid tile names, and type codes. It also holds the level count, start and end transition
 * types, a start position and a size. One constructor copies each argument into its field, and the
 * parameterless one blanks the fields.
 */
namespace Descension
{
    public class LevelTheme
    {
        public string map_name;
        public string prev_map;
        public string next_map;
        public string wall;
        public string floor;
        public string liquid;
        public int underground_type;
        public int map_type;
        public int num_levels;
        public int start_transition_type;
        public int end_transition_type;
        public int start_x;
        public int start_y;
        public int size_x;
        public int size_y;
        public bool has_liquid;

        /// <summary>
        /// The argument order matters: sx and sy become start_x and start_y, while x and y become
        /// size_x and size_y. The string liquid_type fills liquid, and the bool liquid fills
        /// has_liquid.
        /// </summary>
        public LevelTheme(string name, string prev, string next, string wall, string floor, string liquid_type, int u_type, int type, int levels, int start, int end, int sx, int sy, int x, int y, bool liquid)
        {
            map_name = name;
            prev_map = prev;
            next_map = next;
            this.wall = wall;
            this.floor = floor;
            this.liquid = liquid_type;
            underground_type = u_type;
            map_type = type;
            num_levels = levels;
            start_transition_type = start;
            end_transition_type = end;
            start_x = sx;
            start_y = sy;
            size_x = x;
            size_y = y;
            has_liquid = liquid;
        }

        /// <summary>
        /// This constructor never assigns underground_type, so it keeps the int default of 0.
        /// </summary>
        public LevelTheme()
        {
            map_name = "";
            prev_map = "";
            next_map = "";
            wall = "";
            floor = "";
            liquid = "";
            map_type = 0;
            num_levels = 0;
            start_transition_type = 0;
            end_transition_type = 0;
            start_x = 0;
            start_y = 0;
            size_x = 0;
            size_y = 0;
            has_liquid = false;
        }
    }
}
