/*
 * A plain data record linking a tile in one map and region to a destination tile in another map
 * and region, together with a type code. Both constructors only assign fields; the parameterless
 * one sets every integer to -1 and both map names to empty strings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Descension
{
    public class Transition
    {
        public int region_x;
        public int region_y;
        public int to_region_x;
        public int to_region_y;
        public int location_x;
        public int location_y;
        public int transition_to_x;
        public int transition_to_y;
        public string map_name;
        public string transition_to_map;
        public int type;
        public Transition()
        {
            region_x = -1;
            region_y = -1;
            to_region_x = -1;
            to_region_y = -1;
            location_x = -1;
            location_y = -1;
            transition_to_x = -1;
            transition_to_y = -1;
            map_name = "";
            transition_to_map = "";
            type = -1;
        }
        /// <summary>
        /// The parameter order is source region, destination region, source tile, destination tile,
        /// source map, destination map and type, so tr_x and tr_y are the destination region while
        /// x and y are the source tile.
        /// </summary>
        public Transition(int r_x, int r_y, int tr_x, int tr_y, int x, int y, int to_x, int to_y, string map, string to_map, int t)
        {
            region_x = r_x;
            region_y = r_y;
            to_region_x = tr_x;
            to_region_y = tr_y;
            location_x = x;
            location_y = y;
            transition_to_x = to_x;
            transition_to_y = to_y;
            map_name = map;
            transition_to_map = to_map;
            type = t;
        }
    }   
}
