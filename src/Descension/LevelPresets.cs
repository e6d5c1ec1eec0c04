/*
 * Holds wall, floor and liquid names, a liquid flag and a type.
 */
namespace Descension
{
    public class LevelPresets
    {
        public string wall;
        public string floor;
        public string liquid;
        public bool has_liquid;
        public int type;

        public LevelPresets()
        { }
    }
}
