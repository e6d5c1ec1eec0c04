/*
 * Describes one kind of map tile: whether it blocks movement or sight, whether it is liquid, and
 * the damage it deals. It also holds a Source rectangle computed from grid cell coordinates, a
 * mini-map colour, dig, gather and cut data, a required skill and health values. The parameterless
 * constructor sets neutral defaults, and the other constructor takes grid coordinates and a cell
 * size and stores them as pixel offsets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Descension
{
    public class Tile
    {
        private string name;
        private string dictionary_name;
        private bool solid;
        private bool block_los;
        private bool liquid;
        private int damage;
        /// <summary>
        /// Rectangle is a struct, so the constructors can set source.X and its other members
        /// directly. The Source getter returns a copy, so callers change it by assigning a whole
        /// new Rectangle.
        /// </summary>
        private Rectangle source;
        private Color mini_map_color;
        private int group_size;
        private int dug_tile;
        private bool diggable;
        private bool gatherable;
        private bool cuttable;
        private int skillReq;
        private int dug_item;
        private int cur_health;
        private int max_health;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string DictionaryName
        {
            get { return dictionary_name; }
            set { dictionary_name = value; }
        }
        public bool Solid
        {
            get { return solid; }
            set { solid = value; }
        }
        public bool BlockLos
        {
            get { return block_los; }
            set { block_los = value; }
        }
        public bool Liquid
        {
            get { return liquid; }
            set { liquid = value; }
        }
        public int Damage
        {
            get { return damage; }
            set { damage = value; }
        }
        public Rectangle Source
        {
            get { return source; }
            set { source = value; }
        }
        public Color MiniMapColor
        {
            get { return mini_map_color; }
            set { mini_map_color = value; }
        }
        public int GroupSize
        {
            get { return group_size; }
            set { group_size = value; }
        }
        public int DugTile
        {
            get { return dug_tile; }
            set { dug_tile = value; }
        }
        public bool Diggable
        {
            get { return diggable; }
            set { diggable = value; }
        }
        public bool Gatherable
        {
            get { return gatherable; }
            set { gatherable = value; }
        }
        public bool Cuttable
        {
            get { return cuttable; }
            set { cuttable = value; }
        }
        public int SkillReq
        {
            get { return skillReq; }
            set { skillReq = value; }
        }
        public int DugItem
        {
            get { return dug_item; }
            set { dug_item = value; }
        }
        public int CurHealth
        {
            get { return cur_health; }
            set { cur_health = value; }
        }
        public int MaxHealth
        {
            get { return max_health; }
            set { max_health = value; }
        }

        public Tile()
        {
            name = Global.EMPTY_STRING;
            dictionary_name = "";
            solid = false;
            block_los = false;
            liquid = false;
            damage = 0;
            mini_map_color = Color.White;
            group_size = 0;
            // Both DugTile and DugItem default to -1 here, while the second constructor takes both
            // from its arguments.
            dug_tile = -1;
            diggable = false;
            gatherable = false;
            cuttable = false;
            skillReq = 1;
            dug_item = -1;
            cur_health = 0;
            max_health = 0;
            source.X = 0;
            source.Y = 0;
            source.Width = 0;
            source.Height = 0;
        }

        /// <summary>
        /// This constructor never sets dictionary_name, gatherable, cuttable or skillReq. They keep
        /// the language defaults of null, false, false and 0, unlike the 1 and the string set by
        /// the parameterless constructor.
        /// </summary>
        public Tile(string n, bool sol, bool los, bool liq, int dmg, int x, int y, int w, int h, Color c, int g, int d, bool dig, int item, int max)
        {
            name = n;
            solid = sol;
            block_los = los;
            liquid = liq;
            damage = dmg;
            mini_map_color = c;
            group_size = g;
            dug_tile = d;
            diggable = dig;
            dug_item = item;
            max_health = max;
            // A new tile starts at full health, with CurHealth equal to MaxHealth.
            cur_health = max_health;
            // Grid coordinates are scaled by the cell size. For example, x=3, y=2, w=32 and h=32
            // give X=96, Y=64, Width=32 and Height=32.
            source.X = x * w;
            source.Y = y * h;
            source.Width = w;
            source.Height = h;
        }
    }
}
