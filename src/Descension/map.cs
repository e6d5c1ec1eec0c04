/*
 * Holds the one map currently in play as shared static state: three 256 by 256 grids (base tile
 * id, overlay id with -1 meaning none, and an explored value that sets fog opacity), plus the
 * lists of items, monsters, spawners, doorways, NPCs and traps on it. Initialize must run first,
 * because LoadTileInfo fills tile_info and the name-to-id dictionary d that nearly every other
 * method looks ids up in. Each loader reads a line-per-value text file in exactly the order its
 * matching saver writes it. SaveInitialRegion builds a new overworld region from the World colour
 * maps and writes it in region format. Draw renders a player-centred window of the grids, then
 * fog, light and the entities on top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Windows.Forms;

namespace Descension
{
    public static class Map
    {
        /// <summary>
        /// Set from the first line of whichever map file was last loaded, for example "region02"
        /// for a region.
        /// </summary>
        static string name = "";
        /// <summary>
        /// Indexed by tile id; every id stored in tiles or layer must be below
        /// Global.TILE_LIST_SIZE to be looked up here.
        /// </summary>
        static Tile[] tile_info = new Tile[Global.TILE_LIST_SIZE];
        /// <summary>
        /// Base tile id for each cell, indexed [x, y]; every save and load loop walks it with y
        /// outer and x inner, so files are stored row by row.
        /// </summary>
        static int[,] tiles = new int[256, 256];
        /// <summary>
        /// Overlay id for each cell, drawn over the base tile; -1 means no overlay, and Draw and
        /// the generators test for it with &gt; -1 or == -1.
        /// </summary>
        static int[,] layer = new int[256, 256];
        /// <summary>
        /// Per-cell value that Draw copies into the fog alpha and compares with Global.EXPLORED;
        /// SaveInitialRegion starts every cell at Global.UNEXPLORED.
        /// </summary>
        static int[,] explored = new int[256, 256];

        /// <summary>
        /// These lists are public and are replaced wholesale by each loader, which clears them
        /// before refilling, so other code sees only the current map's contents.
        /// </summary>
        public static List<Item> ground_items = new List<Item>();
        public static List<Creature> monsters = new List<Creature>();
        public static List<Spawner> monster_spawners = new List<Spawner>();
        public static List<Doorway> doorways = new List<Doorway>();
        public static List<NPC> npcs = new List<NPC>();
        public static List<Trap> traps = new List<Trap>();

        /// <summary>
        /// Filled only by FindPlayerStart and the PlayerStart setter; the town and cave files store
        /// the separate player_start_x and player_start_y fields instead.
        /// </summary>
        static Point player_start;
        /// <summary>
        /// Negative ids resolve to the "undefined" entry, so looking up a -1 empty overlay is safe;
        /// there is no upper bound check, so an id at or above TILE_LIST_SIZE throws.
        /// </summary>
        public static Tile TileInfo(int i) { if (i > -1) return tile_info[i]; else return tile_info[d["undefined"]]; }

        /// <summary>
        /// Maps each tile's DictionaryName to its index, for example d["grass"] is the first id of
        /// the grass group; Dictionary.Add throws on a repeated name, which is why Initialize
        /// clears it before reloading.
        /// </summary>
        public static Dictionary<string, int> d = new Dictionary<string, int>();

        public static string floor_string = "";
        public static string wall_string = "";
        public static string liquid_string = "";

        public static int current_theme = 0;

        /// <summary>
        /// Set to 0 by the region and town loaders and read from the file by LoadCaveData;
        /// SaveCaveData writes it back.
        /// </summary>
        public static int current_level = 0;
        /// <summary>
        /// Written to and read from town and cave files only; region files do not carry a start
        /// position.
        /// </summary>
        public static int player_start_x = 0;
        public static int player_start_y = 0;
        /// <summary>
        /// True only after LoadRegionData; the cave and town loaders set it false.
        /// </summary>
        public static bool overworld = false;

        // map types
        // 0 - town
        // 1 - underground
        // 2 - overworld
        public static int map_type = 0;

        /// <summary>
        /// Draw supports 0, 1 and 2 here; any other value leaves the metrics from the previous
        /// frame in place.
        /// </summary>
        public static int zoom_level = 0;
        public static int tile_width = 0;
        public static int tile_height = 0;
        /// <summary>
        /// Number of tile columns and rows Draw covers on screen.
        /// </summary>
        public static int num_tiles_x = 0;
        public static int num_tiles_y = 0;
        /// <summary>
        /// Screen column and row, counted in tiles, where the player's cell is drawn; Draw
        /// subtracts them from the player position to find the map cell shown in the top-left
        /// corner.
        /// </summary>
        public static int offset_x = 0;
        public static int offset_y = 0;
        /// <summary>
        /// Scale passed to every sprite draw so 32-pixel source tiles fill tile_width; 24/32 gives
        /// 0.75 and 16/32 gives 0.5.
        /// </summary>
        public static float tile_scale = 0.0f;

        public static int current_region_x = 0;
        /// <summary>
        /// Defaults to region (0, 2), the region that SaveInitialRegion treats as the start, where
        /// it places the dungeon entrances and chooses World.starting_town.
        /// </summary>
        public static int current_region_y = 2;
        public static int last_region_x = -1;
        public static int last_region_y = -1;

        public static string Name { get { return name; } set { name = value; } }
        /// <summary>
        /// The setter swaps the whole array; every loop in this class assumes 256 by 256, so a
        /// replacement must have that size.
        /// </summary>
        public static int[,] Tile { get { return tiles; } set { tiles = value; } }
        public static int[,] Layer { get { return layer; } set { layer = value; } }
        public static int[,] Explored { get { return explored; } set { explored = value; } }
        /// <summary>
        /// The setter copies X and Y into the stored point rather than replacing it; the stored
        /// value is what FindPlayerStart also writes.
        /// </summary>
        public static Point PlayerStart { get { return player_start; } set { player_start.X = value.X; player_start.Y = value.Y; } }

        /// <summary>
        /// True for every valid array index, 0 to 255 on both axes; for example OnMap(255, 0) is
        /// true and OnMap(256, 0) is false.
        /// </summary>
        public static bool OnMap(int x, int y)
        {
            if (x >= 0 && y >= 0 && x <= 255 && y <= 255) return true;
            else return false;
        }

        /// <summary>
        /// Excludes the outer one-cell border, so for any cell that passes, the neighbours at x ± 1
        /// and y ± 1 are still valid indices; InMap(255, 10) is false while OnMap(255, 10) is true.
        /// </summary>
        public static bool InMap(int x, int y)
        {
            if (x >= 1 && y >= 1 && x <= 254 && y <= 254) return true;
            else return false;
        }

        /// <summary>
        /// Clearing d before LoadTileInfo is required because LoadTileInfo adds every name again,
        /// and a second Add of the same key would throw.
        /// </summary>
        public static void Initialize()
        {
            d.Clear();

            LoadTileInfo();

            // These match the zoom level 0 settings Draw applies every frame, so the viewport
            // metrics are valid before the first Draw runs.
            tile_width = 32;
            tile_height = 32;
            num_tiles_x = 35;
            num_tiles_y = 24;
            tile_scale = 1.0f;
            offset_x = 17;
            offset_y = 11;
        }

        /// <summary>
        /// Writes the live map to "Data/Maps/Regions/region" plus the two coordinates joined with
        /// no separator, so region (0, 2) goes to region02.dat. The layout is: a name line, three
        /// 65536-line grids, spawner positions, monsters and ground items, each list prefixed by
        /// its count. LoadRegionData reads exactly this order. NPCs, traps and the shop flag on
        /// items are not written.
        /// </summary>
        public static void SaveRegionData(int region_x, int region_y)
        {
            // save a region map

            string fname = "Data/Maps/Regions/region" + region_x.ToString() + region_y.ToString() + ".dat";
            // The single-argument StreamWriter constructor creates the file or overwrites an
            // existing one, so each save replaces the whole region file.
            System.IO.TextWriter tw = new System.IO.StreamWriter(fname);
            // This header becomes Map.Name when the file is loaded back.
            tw.WriteLine("region" + region_x.ToString() + region_y.ToString());

            // tiles
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(Tile[x, y]);
                }
            }

            // layers
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    // Same row-by-row order as the tile grid, starting right after its 65536
                    // lines.
                    tw.WriteLine(Layer[x, y]);
                }
            }

            // explore flags
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    // Explored values are written as plain integers and restored without change.
                    tw.WriteLine(Explored[x, y]);
                }
            }

            // spawners

            tw.WriteLine(monster_spawners.Count);
            // The count line written just above tells the loader how many coordinate pairs follow;
            // each spawner takes two lines, X then Y.
            for (int i = 0; i < monster_spawners.Count; i++)
            {
                tw.WriteLine(monster_spawners.ElementAt(i).LocationX);
                tw.WriteLine(monster_spawners.ElementAt(i).LocationY);
            }

            // monsters
            
            tw.WriteLine(monsters.Count);
            for (int i = 0; i < monsters.Count; i++)
            {
                // Creature.Write owns the per-monster layout, and LoadRegionData hands the same
                // reader position to Creature.Read, so the two must stay in step.
                monsters.ElementAt(i).Write(tw);
            }

            // ground items
            
            tw.WriteLine(ground_items.Count);
            for (int i = 0; i < ground_items.Count; i++)
            {
                // Ten lines per item in this fixed order: BaseItem, Material, PlusEnc, PostEnc,
                // PreEnc, Rarity, StackSize, Value, X, Y. The region and cave loaders read them
                // back in the same order.
                tw.WriteLine(ground_items.ElementAt(i).BaseItem);
                tw.WriteLine(ground_items.ElementAt(i).Material);
                tw.WriteLine(ground_items.ElementAt(i).PlusEnc);
                tw.WriteLine(ground_items.ElementAt(i).PostEnc);
                tw.WriteLine(ground_items.ElementAt(i).PreEnc);
                tw.WriteLine(ground_items.ElementAt(i).Rarity);
                tw.WriteLine(ground_items.ElementAt(i).StackSize);
                tw.WriteLine(ground_items.ElementAt(i).Value);
                tw.WriteLine(ground_items.ElementAt(i).X);
                tw.WriteLine(ground_items.ElementAt(i).Y);
            }

            // Close flushes the writer's buffer; lines are not reliably on disk until this call.
            tw.Close();

        }

        /// <summary>
        /// Takes the file stem, such as "region02", and switches the game into overworld mode,
        /// setting overworld, current_level and map_type before any reading starts.
        /// </summary>
        public static void LoadRegionData(string region)
        {
            overworld = true;
            current_level = 0;
            map_type = (int)Global.MAP_TYPE.OVERWORLD;

            // load a region

            string fname = "Data/Maps/Regions/" + region + ".dat";
            // The path is built from the argument with no check; StreamReader throws if the file
            // does not exist, and in that case none of the lists below are cleared.
            System.IO.TextReader tr = new System.IO.StreamReader(fname);
            // The header line becomes the map name, so a file written by SaveRegionData(0, 2)
            // loads with the name "region02".
            Name = tr.ReadLine();

            // tiles
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    // Convert.ToInt32 returns 0 for a null string, so a file that ends early fills
                    // the remaining cells with id 0 instead of throwing; a non-numeric line throws
                    // FormatException.
                    tiles[x, y] = Convert.ToInt32(tr.ReadLine());
                }
            }

            // layers
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    layer[x, y] = Convert.ToInt32(tr.ReadLine());
                }
            }

            // explore flags
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    explored[x, y] = Convert.ToInt32(tr.ReadLine());
                }
            }

            // Cleared before reading so spawners from the previous map do not carry over.
            monster_spawners.Clear();
            int count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                // Created at (0, 0) and then given the saved coordinates.
                Spawner s = new Spawner(0, 0);
                s.LocationX = Convert.ToInt32(tr.ReadLine());
                s.LocationY = Convert.ToInt32(tr.ReadLine());
                monster_spawners.Add(s);
            }

            // npcs
            npcs.Clear();

            // Regions keep no NPC list in their files, so the NPC list cleared just above stays
            // empty; monsters are rebuilt from the file using Creature.Read.
            monsters.Clear();
            count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                Creature c = new Creature();
                c.Read(tr);
                monsters.Add(c);
            }

            ground_items.Clear();
            count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                // Built with placeholder arguments and then given every saved field; anything the
                // file does not carry keeps whatever this constructor sets.
                Item it = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);
                it.BaseItem = Convert.ToInt32(tr.ReadLine());
                it.Material = Convert.ToInt32(tr.ReadLine());
                it.PlusEnc = Convert.ToInt32(tr.ReadLine());
                it.PostEnc = Convert.ToInt32(tr.ReadLine());
                it.PreEnc = Convert.ToInt32(tr.ReadLine());
                it.Rarity = Convert.ToInt32(tr.ReadLine());
                it.StackSize = Convert.ToInt32(tr.ReadLine());
                it.Value = Convert.ToInt32(tr.ReadLine());
                it.X = Convert.ToInt32(tr.ReadLine());
                it.Y = Convert.ToInt32(tr.ReadLine());
                ground_items.Add(it);
            }

            // Region files hold no traps, so the trap list is only emptied.
            traps.Clear();

            tr.Close();

        }

        /// <summary>
        /// Writes the live map to Data/Maps/Towns/&lt;town&gt;.dat. The layout is: the town name,
        /// the start X and Y, three grids, NPCs at eight lines each, and ground items at eleven
        /// lines each. It must match LoadTown line for line. Spawners, monsters and traps are not
        /// saved for towns.
        /// </summary>
        public static void SaveTownData(string town)
        {
            string fname = "Data/Maps/Towns/" + town + ".dat";
            System.IO.TextWriter tw = new System.IO.StreamWriter(fname);

            // The argument is written as the header, so the name stored in the file always matches
            // the file name.
            tw.WriteLine(town);
            tw.WriteLine(player_start_x);
            tw.WriteLine(player_start_y);

            // tiles
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(tiles[x, y]);
                }
            }

            // layers
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(layer[x, y]);
                }
            }

            // explore flags
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(explored[x, y]);
                }
            }

            // npcs
            tw.WriteLine(npcs.Count);
            for (int i = 0; i < npcs.Count; i++)
            {
                // Each NPC record is eight lines: Name, X, Y, Type, then the source rectangle's X,
                // Y, Width and Height.
                tw.WriteLine(npcs.ElementAt(i).Name);
                tw.WriteLine(npcs.ElementAt(i).LocationX);
                tw.WriteLine(npcs.ElementAt(i).LocationY);
                tw.WriteLine(npcs.ElementAt(i).Type);
                // The sprite rectangle is stored as four separate integers, and LoadTown rebuilds
                // it field by field.
                tw.WriteLine(npcs.ElementAt(i).source.X);
                tw.WriteLine(npcs.ElementAt(i).source.Y);
                tw.WriteLine(npcs.ElementAt(i).source.Width);
                tw.WriteLine(npcs.ElementAt(i).source.Height);
            }

            // ground items
            tw.WriteLine(ground_items.Count);
            for (int i = 0; i < ground_items.Count; i++)
            {
                tw.WriteLine(ground_items.ElementAt(i).BaseItem);
                tw.WriteLine(ground_items.ElementAt(i).Material);
                tw.WriteLine(ground_items.ElementAt(i).PlusEnc);
                tw.WriteLine(ground_items.ElementAt(i).PostEnc);
                tw.WriteLine(ground_items.ElementAt(i).PreEnc);
                tw.WriteLine(ground_items.ElementAt(i).Rarity);
                // Town items carry the shop flag between Rarity and StackSize, giving eleven lines
                // per item instead of the ten used in region and cave files. WriteLine on a bool
                // produces "True" or "False", which Convert.ToBoolean parses back.
                tw.WriteLine(ground_items.ElementAt(i).shop_item);
                tw.WriteLine(ground_items.ElementAt(i).StackSize);
                tw.WriteLine(ground_items.ElementAt(i).Value);
                tw.WriteLine(ground_items.ElementAt(i).X);
                tw.WriteLine(ground_items.ElementAt(i).Y);
            }
            
            tw.Close();
        }

        /// <summary>
        /// Writes the live map to Data/Maps/Underground/&lt;cave&gt;.dat. The layout is: name,
        /// current_level, start X and Y, three grids, spawners, monsters, traps, then ground items.
        /// LoadCaveData reads them in this same order. NPCs are not saved.
        /// </summary>
        public static void SaveCaveData(string cave)
        {
            // save a cave map

            string fname = "Data/Maps/Underground/" + cave + ".dat";
            System.IO.TextWriter tw = new System.IO.StreamWriter(fname);

            tw.WriteLine(cave);
            // Saving the level number lets LoadCaveData restore current_level; the region and town
            // loaders set it to 0 instead.
            tw.WriteLine(current_level);
            tw.WriteLine(player_start_x);
            tw.WriteLine(player_start_y);

            // tiles
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(tiles[x, y]);
                }
            }

            // layers
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(layer[x, y]);
                }
            }

            // explore flags
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(explored[x, y]);
                }
            }

            // spawners

            tw.WriteLine(monster_spawners.Count);
            for (int i = 0; i < monster_spawners.Count; i++)
            {
                tw.WriteLine(monster_spawners.ElementAt(i).LocationX);
                tw.WriteLine(monster_spawners.ElementAt(i).LocationY);
            }

            // monsters

            tw.WriteLine(monsters.Count);
            for (int i = 0; i < monsters.Count; i++)
            {
                monsters.ElementAt(i).Write(tw);
            }

            // traps

            tw.WriteLine(traps.Count);
            for (int i = 0; i < traps.Count; i++)
            {
                // Trap.Write decides how many lines each trap takes, and LoadCaveData passes the
                // reader to Trap.Read at the same point in the file.
                traps[i].Write(tw);
            }

            // ground items

            tw.WriteLine(ground_items.Count);
            for (int i = 0; i < ground_items.Count; i++)
            {
                // Same ten-field item layout as region files, with no shop flag.
                tw.WriteLine(ground_items.ElementAt(i).BaseItem);
                tw.WriteLine(ground_items.ElementAt(i).Material);
                tw.WriteLine(ground_items.ElementAt(i).PlusEnc);
                tw.WriteLine(ground_items.ElementAt(i).PostEnc);
                tw.WriteLine(ground_items.ElementAt(i).PreEnc);
                tw.WriteLine(ground_items.ElementAt(i).Rarity);
                tw.WriteLine(ground_items.ElementAt(i).StackSize);
                tw.WriteLine(ground_items.ElementAt(i).Value);
                tw.WriteLine(ground_items.ElementAt(i).X);
                tw.WriteLine(ground_items.ElementAt(i).Y);
            }
            
            tw.Close();
        }

        /// <summary>
        /// Reads a file written by SaveCaveData and switches to underground mode; every list is
        /// cleared and rebuilt, with NPCs left empty.
        /// </summary>
        public static void LoadCaveData(string cave)
        {
            // load a cave
            overworld = false;
            map_type = (int)Global.MAP_TYPE.UNDERGROUND;

            string fname = "Data/Maps/Underground/" + cave + ".dat";
            System.IO.TextReader tr = new System.IO.StreamReader(fname);
            Name = tr.ReadLine();
            // The level and start position come from the file, unlike in the region loader, which
            // resets current_level to 0 and reads no start position.
            current_level = Convert.ToInt32(tr.ReadLine());
            player_start_x = Convert.ToInt32(tr.ReadLine());
            player_start_y = Convert.ToInt32(tr.ReadLine());

            // tiles
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tiles[x, y] = Convert.ToInt32(tr.ReadLine());
                }
            }

            // layers
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    layer[x, y] = Convert.ToInt32(tr.ReadLine());
                }
            }

            // explore flags
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    explored[x, y] = Convert.ToInt32(tr.ReadLine());
                }
            }

            // Spawners are cleared only after the three grids have been read, so if reading throws
            // partway through, the grids hold new data while the lists still hold the old map's
            // contents.
            monster_spawners.Clear();
            int count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                Spawner s = new Spawner(0, 0);
                s.LocationX = Convert.ToInt32(tr.ReadLine());
                s.LocationY = Convert.ToInt32(tr.ReadLine());
                monster_spawners.Add(s);
            }

            // npcs
            npcs.Clear();

            monsters.Clear();
            // Monsters come before traps in the file, matching the order in SaveCaveData.
            count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                Creature c = new Creature();
                c.Read(tr);
                monsters.Add(c);
            }

            // Trap records sit between the monsters and the ground items; reading them in any
            // other position would shift every following line.
            traps.Clear();
            count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                // A default Trap is created and then fills itself from the reader.
                Trap t = new Trap();
                t.Read(tr);
                traps.Add(t);
            }

            ground_items.Clear();
            count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                // Ten fields per item, with no shop flag, matching SaveCaveData.
                Item it = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);
                it.BaseItem = Convert.ToInt32(tr.ReadLine());
                it.Material = Convert.ToInt32(tr.ReadLine());
                it.PlusEnc = Convert.ToInt32(tr.ReadLine());
                it.PostEnc = Convert.ToInt32(tr.ReadLine());
                it.PreEnc = Convert.ToInt32(tr.ReadLine());
                it.Rarity = Convert.ToInt32(tr.ReadLine());
                it.StackSize = Convert.ToInt32(tr.ReadLine());
                it.Value = Convert.ToInt32(tr.ReadLine());
                it.X = Convert.ToInt32(tr.ReadLine());
                it.Y = Convert.ToInt32(tr.ReadLine());
                ground_items.Add(it);
            }

            tr.Close();
        }

        

        /// <summary>
        /// Reads a file written by SaveTownData and switches to town mode, with current_level
        /// forced to 0. Monsters and spawners are cleared and never refilled, because town files
        /// hold none.
        /// </summary>
        public static void LoadTown(string town)
        {
            // load a town
            overworld = false;
            current_level = 0;
            map_type = (int)Global.MAP_TYPE.TOWN;

            string fname = "Data/Maps/Towns/" + town + ".dat";
            System.IO.TextReader tr = new System.IO.StreamReader(fname);
            Name = tr.ReadLine();
            // Only the integer start fields are set here; the PlayerStart point is left unchanged.
            player_start_x = Convert.ToInt32(tr.ReadLine());
            player_start_y = Convert.ToInt32(tr.ReadLine());

            // tiles
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tiles[x, y] = Convert.ToInt32(tr.ReadLine());
                }
            }

            // layers
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    layer[x, y] = Convert.ToInt32(tr.ReadLine());
                }
            }

            // explore flags
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    explored[x, y] = Convert.ToInt32(tr.ReadLine());
                }
            }

            // All four lists are emptied before the NPC and item sections are read, so no content
            // from the previous map remains.
            npcs.Clear();
            monsters.Clear();
            monster_spawners.Clear();
            ground_items.Clear();

            // npcs
            int count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                NPC n = new NPC();
                // The NPC is created with defaults and its eight saved fields are then assigned in
                // the order SaveTownData wrote them.
                n.Name = tr.ReadLine();
                n.LocationX = Convert.ToInt32(tr.ReadLine());
                n.LocationY = Convert.ToInt32(tr.ReadLine());
                n.Type = Convert.ToInt32(tr.ReadLine());
                // The source rectangle selects this NPC's sprite within Graphics.creatures when
                // Draw renders it.
                n.source.X = Convert.ToInt32(tr.ReadLine());
                n.source.Y = Convert.ToInt32(tr.ReadLine());
                n.source.Width = Convert.ToInt32(tr.ReadLine());
                n.source.Height = Convert.ToInt32(tr.ReadLine());
                npcs.Add(n);
            }

            // ground items
            count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                Item it = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);
                it.BaseItem = Convert.ToInt32(tr.ReadLine());
                it.Material = Convert.ToInt32(tr.ReadLine());
                it.PlusEnc = Convert.ToInt32(tr.ReadLine());
                it.PostEnc = Convert.ToInt32(tr.ReadLine());
                it.PreEnc = Convert.ToInt32(tr.ReadLine());
                it.Rarity = Convert.ToInt32(tr.ReadLine());
                // The shop flag is the seventh of eleven item lines; it decides whether Draw shows
                // a gold price under the item.
                it.shop_item = Convert.ToBoolean(tr.ReadLine());
                it.StackSize = Convert.ToInt32(tr.ReadLine());
                it.Value = Convert.ToInt32(tr.ReadLine());
                it.X = Convert.ToInt32(tr.ReadLine());
                it.Y = Convert.ToInt32(tr.ReadLine());
                ground_items.Add(it);
            }

            // Town files carry no traps, so the trap list is only emptied.
            traps.Clear();

            tr.Close();
        }

        /// <summary>
        /// Generates a new overworld region into the live grids and writes it to the region file.
        /// First it clears the grids. Then it turns World.world_data and World.layer_data colours
        /// into tiles and overlays and scatters features, plants, entrances, towns, chests and
        /// spawners. The grids stay filled afterwards, but the spawner, NPC and monster lists are
        /// emptied at the end. Transitions for entrances and towns are added to World.transitions.
        /// </summary>
        public static void SaveInitialRegion(int region_x, int region_y)
        {
            // save a region map

            string fname = "Data/Maps/Regions/region" + region_x.ToString() + region_y.ToString() + ".dat";
            
            // Resetting every cell first means a cell whose colour matches no case below keeps the
            // "undefined" tile and an empty overlay, rather than leftovers from the previous map.
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    layer[x, y] = -1;
                    tiles[x, y] = d["undefined"];
                }
            }

            // terrain
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    // The world maps are flat arrays Global.WORLD_WIDTH wide. For region (0, 2),
                    // local cell (10, 5) is world column 10 and world row 5 + 512 = 517, so its
                    // index is 10 + 517 * WORLD_WIDTH.
                    if (World.world_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_GRASS)
                    {
                        // Tile variants are stored as consecutive ids starting at the named one,
                        // so adding an offset below GroupSize picks a random variant from the
                        // grass group.
                        tiles[x, y] = d["grass"] + Global.Random(0, tile_info[d["grass"]].GroupSize - 1);
                    }
                    else if (World.world_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_SHALLOW_WATER)
                    {
                        // All three water depths put a beach tile underneath and the water in the
                        // overlay, so these cells have a beach base like the coast.
                        tiles[x, y] = d["beach"] + Global.Random(0, tile_info[d["beach"]].GroupSize - 1);
                        layer[x, y] = d["shallow water 1"] + Global.Random(0, tile_info[d["shallow water 1"]].GroupSize - 1);
                    }
                    else if (World.world_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_WATER)
                    {
                        tiles[x, y] = d["beach"] + Global.Random(0, tile_info[d["beach"]].GroupSize - 1);
                        layer[x, y] = d["water 1"] + Global.Random(0, tile_info[d["water 1"]].GroupSize - 1);
                    }
                    else if (World.world_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_DEEP_WATER)
                    {
                        tiles[x, y] = d["beach"] + Global.Random(0, tile_info[d["beach"]].GroupSize - 1);
                        layer[x, y] = d["deep water 1"] + Global.Random(0, tile_info[d["deep water 1"]].GroupSize - 1);
                    }
                    else if (World.world_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_BEACH)
                    {
                        tiles[x, y] = d["beach"] + Global.Random(0, tile_info[d["beach"]].GroupSize - 1);
                    }
                    else if (World.world_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_SAND)
                    {
                        tiles[x, y] = d["sand"] + Global.Random(0, tile_info[d["sand"]].GroupSize - 1);
                    }
                    else if (World.world_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_DRY_GRASS)
                    {
                        tiles[x, y] = d["dry grass"] + Global.Random(0, tile_info[d["dry grass"]].GroupSize - 1);
                    }
                    else if (World.world_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_DARK_GRASS)
                    {
                        tiles[x, y] = d["dark grass"] + Global.Random(0, tile_info[d["dark grass"]].GroupSize - 1);
                    }
                    else if (World.world_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_TUNDRA)
                    {
                        tiles[x, y] = d["tundra"] + Global.Random(0, tile_info[d["tundra"]].GroupSize - 1);
                    }
                    else if (World.world_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_SNOW)
                    {
                        tiles[x, y] = d["snow"] + Global.Random(0, tile_info[d["snow"]].GroupSize - 1);
                    }
                }
            }

            // layer
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    // This pass runs after the terrain pass, so any tree, mountain or volcano
                    // colour here replaces a water overlay set above. Cells with none of these
                    // colours keep their water overlay or -1.
                    if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_SNOW_TREE)
                    {
                        layer[x, y] = d["tree snow"] + Global.Random(0, tile_info[d["tree snow"]].GroupSize - 1);
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_EV_TREE)
                    {
                        layer[x, y] = d["tree evergreen"] + Global.Random(0, tile_info[d["tree evergreen"]].GroupSize - 1);
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_TEMP_TREE)
                    {
                        // Temperate tree cells choose at random between evergreen and deciduous,
                        // and tropical cells between jungle and deciduous; either way the variant
                        // within the chosen group is random too.
                        if (Global.Random(0, 100) > 50)
                            layer[x, y] = d["tree evergreen"] + Global.Random(0, tile_info[d["tree evergreen"]].GroupSize - 1);
                        else
                            layer[x, y] = d["tree dec"] + Global.Random(0, tile_info[d["tree dec"]].GroupSize - 1);
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_TROP_TREE)
                    {
                        if (Global.Random(0, 100) > 50)
                            layer[x, y] = d["tree jungle"] + Global.Random(0, tile_info[d["tree jungle"]].GroupSize - 1);
                        else
                            layer[x, y] = d["tree dec"] + Global.Random(0, tile_info[d["tree dec"]].GroupSize - 1);
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_DEC_TREE)
                    {
                        layer[x, y] = d["tree dec"] + Global.Random(0, tile_info[d["tree dec"]].GroupSize - 1);
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_JUNG_TREE)
                    {
                        layer[x, y] = d["tree jungle"] + Global.Random(0, tile_info[d["tree jungle"]].GroupSize - 1);
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_PALM_TREE)
                    {
                        layer[x, y] = d["tree palm"] + Global.Random(0, tile_info[d["tree palm"]].GroupSize - 1);
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_CACTUS)
                    {
                        layer[x, y] = d["tree cactus"] + Global.Random(0, tile_info[d["tree cactus"]].GroupSize - 1);
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Global.COLOR_DEAD_TREE)
                    {
                        layer[x, y] = d["tree dead"] + Global.Random(0, tile_info[d["tree dead"]].GroupSize - 1);
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Color.Gray)
                    {
                        // Mountains and volcanoes use the single named id, with no random variant.
                        layer[x, y] = d["mountain low"];
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Color.DarkGray)
                    {
                        layer[x, y] = d["mountain medium"];
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Color.LightGray)
                    {
                        layer[x, y] = d["mountain high"];
                    }
                    else if (World.layer_data[x + (region_x * 256) + ((y + (region_y * 256)) * Global.WORLD_WIDTH)] == Color.White)
                    {
                        layer[x, y] = d["volcano"];
                    }
                }
            }

            // items or features
            
            int count = 0;
            // Counts only accepted placements, so the loop keeps drawing positions until 125 cells
            // strictly between World.coast_height and 7.0 on the height map have been hit. It
            // needs at least one such cell in the region to end. A draw can land on a cell already
            // used and overwrite it, and that placement still counts.
            while (count < 125)
            {
                int x = Global.Random(1, 255);
                int y = Global.Random(1, 255);
                // not while in deep water or high mountains
                if ((World.world_height_map.getValue(x + (region_x * 256), y + (region_y * 256)) > World.coast_height)
                    && (World.world_height_map.getValue(x + (region_x * 256), y + (region_y * 256)) < 7.0))
                {
                    count++;
                    
                    // A random value outside 0 to 3 matches no case, so it leaves the cell as it
                    // was while still counting as one of the 125.
                    switch (Global.Random(0, 4))
                    {
                        case 0:
                            layer[x, y] = d["ruin"];
                            break;
                        case 1:
                            layer[x, y] = d["rock outcrop"];
                            break;
                        case 2:
                            layer[x, y] = d["menhir"];
                            break;
                        case 3:
                            layer[x, y] = d["obelisk"];
                            break;
                    }
                    
                }
            }
            
            count = 0;
            // Same height band and counting rule as the features loop, placing 350 plants; four of
            // the seven cases are herbs.
            while (count < 350)
            {
                int x = Global.Random(1, 255);
                int y = Global.Random(1, 255);
                if ((World.world_height_map.getValue(x + (region_x * 256), y + (region_y * 256)) > World.coast_height)
                    && (World.world_height_map.getValue(x + (region_x * 256), y + (region_y * 256)) < 7.0))
                {
                    count++;
                    switch (Global.Random(0, 6))
                    {
                        case 0:
                            layer[x, y] = d["herb"];
                            break;
                        case 1:
                            layer[x, y] = d["herb"];
                            break;
                        case 2:
                            layer[x, y] = d["herb"];
                            break;
                        case 3:
                            layer[x, y] = d["herb"];
                            break;
                        case 4:
                            layer[x, y] = d["red flower"];
                            break;
                        case 5:
                            layer[x, y] = d["blue flower"];
                            break;
                        case 6:
                            layer[x, y] = d["yellow flower"];
                            break;
                    }
                }
            }

            // place entrances
            if (region_x == 0 && region_y == 2)
            {
                // Entrances are placed only in region (0, 2). The loop places six of them in the
                // central 100 to 155 square, on any cell above coast height, and the counter
                // doubles as the index into MapGenerator.map_themes, so theme i gets the i-th
                // entrance.
                int count_1 = 0;

                while (count_1 < 6)
                {
                    int x = Global.Random(100, 155);
                    int y = Global.Random(100, 155);
                    // not in deep water
                    if ((World.world_height_map.getValue(x + (region_x * 256), y + (region_y * 256)) > World.coast_height))
                    {

                        // The theme's first level decides the icon: a cave underground type gets
                        // "entrance 2", and every other type gets "entrance 1".
                        if (MapGenerator.map_themes[count_1].level_data[0].underground_type == (int)Global.UNDERGROUND_TYPE.CAVE)
                            layer[x, y] = d["entrance 2"];
                        else
                            layer[x, y] = d["entrance 1"];

                        Transition t = new Transition();
                        t.location_x = x;
                        t.location_y = y;
                        // Entering places the player at (5, 5) on the theme's first level map,
                        // which is named by level_data[0].map_name.
                        t.transition_to_x = 5;
                        t.transition_to_y = 5;
                        t.transition_to_map = MapGenerator.map_themes[count_1].level_data[0].map_name;
                        // The source map name uses the same joined-coordinate form as the file
                        // name, for example "region02".
                        t.map_name = "region" + region_x.ToString() + region_y.ToString();
                        t.region_x = region_x;
                        t.region_y = region_y;
                        t.to_region_x = -1;
                        t.to_region_y = -1;
                        t.type = (int)Global.TRANSITION_TYPE.REGION_TO_UNDERGROUND;
                        World.transitions.Add(t);

                        count_1++;

                    }
                }
            }
            // towns

            int num_towns = Global.Random(1, 3);
            // num_towns comes from Global.Random(1, 3) on the line above. The loop below places
            // towns on random cells within 25 to 225 in the same height band as the features, and
            // exits once towns_sofar equals num_towns.
            int towns_sofar = 0;

            while (true)
            {
                int x = Global.Random(25, 225);
                int y = Global.Random(25, 225);
                // not while in deep water or high mountains
                if ((World.world_height_map.getValue(x + (region_x * 256), y + (region_y * 256)) > World.coast_height)
                    && (World.world_height_map.getValue(x + (region_x * 256), y + (region_y * 256)) < 7.0))
                {
                    layer[x, y] = d["town"];

                    // add town transition
                    Transition t = new Transition();
                    t.map_name = "region" + region_x.ToString() + region_y.ToString();
                    t.transition_to_map = MapGenerator.GenerateTownName();
                    t.region_x = region_x;
                    t.region_y = region_y;
                    t.to_region_x = -1;
                    t.to_region_y = -1;
                    t.location_x = x;
                    t.location_y = y;
                    // Every town transition sets the arrival point to town cell (128, 65).
                    t.transition_to_x = 128;
                    t.transition_to_y = 65;
                    t.type = (int)Global.TRANSITION_TYPE.REGION_TO_TOWN;
                    World.transitions.Add(t);

                    // The first inland town placed in region (0, 2) becomes the world's starting
                    // town.
                    if (region_x == 0 && region_y == 2 && towns_sofar == 0)
                        World.starting_town = t.transition_to_map;

                    towns_sofar++;
                    
                    if (towns_sofar == num_towns)
                    {
                        break;
                    }

                }
            }

            // coastal town

            int num_coastal_towns = Global.Random(1, 3);
            // Coastal towns follow the same counting scheme, but a cell is accepted by its base
            // tile rather than by height.
            int coastal_towns_sofar = 0;

            while (true)
            {
                int x = Global.Random(25, 225);
                int y = Global.Random(25, 225);
                // on the beach
                if (tiles[x,y] >= d["beach"] && tiles[x,y] < d["beach"] + TileInfo(d["beach"]).GroupSize)
                {
                    layer[x, y] = d["town"];

                    // add town transition
                    Transition t = new Transition();
                    t.map_name = "region" + region_x.ToString() + region_y.ToString();
                    t.transition_to_map = MapGenerator.GenerateCoastalTownName();
                    t.region_x = region_x;
                    t.region_y = region_y;
                    t.to_region_x = -1;
                    t.to_region_y = -1;
                    t.location_x = x;
                    t.location_y = y;
                    t.transition_to_x = 128;
                    t.transition_to_y = 65;
                    t.type = (int)Global.TRANSITION_TYPE.REGION_TO_TOWN;
                    World.transitions.Add(t); if (region_x == 0 && region_y == 2 && towns_sofar == 0)
                        World.starting_town = t.transition_to_map;

                    coastal_towns_sofar++;

                    if (coastal_towns_sofar == num_coastal_towns)
                    {
                        break;
                    }
                }
            }


            // treasures

            int num_chests = 50;
            // Chests need a base tile that is neither solid nor liquid and an empty overlay;
            // water, trees and features all set an overlay, so those cells are never chosen.
            int chests_sofar = 0;

            // Exits only after 50 accepted cells, so a region with no free open cell inside 10 to
            // 245 would never leave this loop.
            while (true)
            {
                int x = Global.Random(10, 245);
                int y = Global.Random(10, 245);
                if (!tile_info[tiles[x,y]].Solid && !tile_info[tiles[x,y]].Liquid && layer[x,y] == -1)
                {
                    layer[x, y] = d["treasure chest 1"];
                    chests_sofar++;
                }

                if (chests_sofar == num_chests)
                {
                    break;
                }
            }

            num_chests = 10;
            // The second pass places 10 chests of the second kind under the same rules, and it
            // cannot reuse cells taken by the first pass because those now have an overlay.
            chests_sofar = 0;

            while (true)
            {
                int x = Global.Random(10, 245);
                int y = Global.Random(10, 245);
                if (!tile_info[tiles[x, y]].Solid && !tile_info[tiles[x, y]].Liquid && layer[x, y] == -1)
                {
                    layer[x, y] = d["treasure chest 2"];
                    chests_sofar++;
                }

                if (chests_sofar == num_chests)
                {
                    break;
                }
            }

            // monsters           

            for (int i = 0; i < 250; i++)
            {
                // This is 250 attempts, not 250 spawners. A spawner is added only where the base
                // tile is open and the overlay exists and is not liquid, so a cell with no overlay
                // never gets one.
                int x = Global.Random(5, 245);
                int y = Global.Random(5, 245);
                if (!tile_info[tiles[x, y]].Solid && !tile_info[tiles[x, y]].Liquid && layer[x, y] > -1 && !tile_info[layer[x,y]].Liquid)
                {
                    monster_spawners.Add(new Spawner(x, y));
                }
            }

            // explored
          
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    // Every cell of a new region starts unexplored, so it is fully fogged until
                    // the player reveals it.
                    explored[x, y] = Global.UNEXPLORED;
                }
            }

            // save

            System.IO.TextWriter tw = new System.IO.StreamWriter(fname);
            // From here on the file has the same layout as SaveRegionData, beginning with the
            // "regionXY" header.
            tw.WriteLine("region" + region_x.ToString() + region_y.ToString());


            // tiles
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(tiles[x, y]);
                }
            }

            // layers
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(layer[x, y]);
                }
            }

            // explore flags
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(explored[x, y]);
                }
            }

            // spawners

            tw.WriteLine(monster_spawners.Count);
            for (int i = 0; i < monster_spawners.Count; i++)
            {
                tw.WriteLine(monster_spawners.ElementAt(i).LocationX);
                tw.WriteLine(monster_spawners.ElementAt(i).LocationY);
            }
            // The spawners are already in the file, so the in-memory list is emptied; they come
            // back when LoadRegionData reads the region.
            monster_spawners.Clear();

            // monsters

            tw.WriteLine(monsters.Count);
            for (int i = 0; i < monsters.Count; i++)
            {
                monsters.ElementAt(i).Write(tw);
            }


            // npcs and monsters
            npcs.Clear();
            // NPCs and monsters are cleared after the monster section is written, so the live map
            // has no creatures once generation finishes.
            monsters.Clear();

            tw.Close();

        }

        /// <summary>
        /// Picks random cells within 5 to 245 until it finds one with an open, non-liquid base and
        /// no overlay, then stores it in the PlayerStart point. If no such cell exists, it never
        /// returns.
        /// </summary>
        public static void FindPlayerStart()
        {
            while (true)
            {
                int x = Global.Random(5, 245);
                int y = Global.Random(5, 245);
                if (!tile_info[tiles[x, y]].Solid && !tile_info[tiles[x, y]].Liquid && layer[x, y] == -1)
                {
                    player_start.X = x;
                    player_start.Y = y;
                    break;
                }
            }
        }

        /// <summary>
        /// Draws one frame in layers. First, for each on-screen cell: base tile, overlay, fog and
        /// player light. Then the selection cursor, ground items, monsters, the player's minions,
        /// NPCs and seen traps. Each screen cell (x, y) shows map cell (x + player X - offset_x, y
        /// + player Y - offset_y). At zoom 0 with the player at (100, 50), screen cell (0, 0) is
        /// map cell (83, 39), and the player's own cell sits at pixel (17 * 32, 11 * 32) = (544,
        /// 352).
        /// </summary>
        public static void Draw(SpriteBatch sb)
        {
            int x_ind = 0;
            int y_ind = 0;

            // The zoom settings are reapplied every frame, so changing zoom_level takes effect on
            // the next Draw. The grid covers 1120, 1200 or 1120 pixels across, for 35 × 32, 50 ×
            // 24 and 70 × 16.
            if (zoom_level == 0)
            {
                tile_width = 32;
                tile_height = 32;
                num_tiles_x = 35;
                num_tiles_y = 24;
                tile_scale = 1.0f;
                offset_x = 17;
                offset_y = 11;
            }
            else if (zoom_level == 1)
            {
                tile_width = 24;
                tile_height = 24;
                num_tiles_x = 50;
                num_tiles_y = 36;
                tile_scale = 0.75f;
                offset_x = 23;
                offset_y = 15;
            }
            else if (zoom_level == 2)
            {
                tile_width = 16;
                tile_height = 16;
                num_tiles_x = 70;
                num_tiles_y = 48;
                tile_scale = 0.5f;
                offset_x = 34;
                offset_y = 22;
            }

            // Its alpha is replaced below for each cell, so only the black colour matters here.
            Color cf = new Color(0,0,0,255);
            for (int y = 0; y < num_tiles_y; y++)
            {
                for (int x = 0; x < num_tiles_x; x++)
                {
                    // Screen-to-map conversion; near the map edge this goes below 0 or above 255,
                    // and the bounds test below then skips the cell, drawing nothing there.
                    x_ind = x + (World.player.LocationX - offset_x);
                    y_ind = y + (World.player.LocationY - offset_y);

                    if (x_ind >= 0 && y_ind >= 0 && x_ind <= 255 && y_ind <= 255)
                    {
                        // draw
                        sb.Draw(Graphics.tiles, new Vector2(x * tile_width, y * tile_height),
                            TileInfo(Tile[x_ind, y_ind]).Source, Color.White, 0, Vector2.Zero, tile_scale,
                            SpriteEffects.None, 1);

                        // liquid check
                        if (Layer[x_ind, y_ind] > -1)
                        {

                            // On the player's own cell a liquid overlay is drawn from only the top
                            // 16 rows of its 32-pixel source, so its lower half is left out there;
                            // on every other cell the full overlay is drawn.
                            if (TileInfo(Layer[x_ind, y_ind]).Liquid && World.player.LocationX == x_ind && World.player.LocationY == y_ind)
                            {
                                Rectangle r = TileInfo(Layer[x_ind, y_ind]).Source;
                                r.Height = 16;
                                sb.Draw(Graphics.tiles, new Vector2(x * tile_width, y * tile_height),
                                r, Color.White, 0, Vector2.Zero, tile_scale,
                                SpriteEffects.None, 1);
                            }
                            else
                            {
                                sb.Draw(Graphics.tiles, new Vector2(x * tile_width, y * tile_height),
                                TileInfo(Layer[x_ind, y_ind]).Source, Color.White, 0, Vector2.Zero, tile_scale,
                                SpriteEffects.None, 1);
                            }
                        }

                        // fog
                        cf = new Color(0, 0, 0, 255);
                        // The cell's explored value becomes the fog opacity directly, with higher
                        // values giving darker fog. The cast keeps only the low eight bits, so
                        // values should stay within 0 to 255.
                        cf.A = (Byte)Explored[x_ind, y_ind];

                        sb.Draw(Graphics.tiles, new Vector2(x * tile_width, y * tile_height),
                            TileInfo(d["fog"]).Source, cf, 0, Vector2.Zero, tile_scale,
                            SpriteEffects.None, 1);

                        // player light

                        if (Explored[x_ind, y_ind] < Global.EXPLORED)
                        {
                            Color c = World.player.light_color;
                            // The two coordinates passed first are x_ind and y_ind worked out
                            // again, so this is the distance from the cell to the player.
                            int distance = Global.Distance(x + (World.player.LocationX - offset_x), y + (World.player.LocationY - offset_y),
                                    World.player.LocationX, World.player.LocationY);
                            float bright = 0;
                            if (distance < 5)
                            {
                                // Brightness is (StatCur[7] - distance) / 30 plus a small random
                                // jitter. With StatCur[7] = 6, a cell 2 away gets 4 * 0.1 / 3 ≈
                                // 0.133. Cells farther away than StatCur[7] get a negative base
                                // value, and cells within 5 jitter four times as much as those
                                // beyond.
                                bright = (-distance + World.player.StatCur[7]) * 0.1f / 3.0f + Global.Random(-1, 1) * 0.01f;
                            }
                            else
                            {
                                bright = (-distance + World.player.StatCur[7]) * 0.1f / 3.0f + Global.Random(-1, 1) * 0.0025f;
                            }

                            sb.Draw(Graphics.tiles, new Vector2(x * tile_width, y * tile_height),
                                TileInfo(d["fog"]).Source, c * bright * World.player.light_intensity);
                        }
                    }
                }
            }
            // The cursor is drawn after the tiles but before any entity, so items and creatures
            // appear over it; it is hidden while paused.
            if (!Global.paused)
                GUI.DrawSelectionCursor(sb);

            // ground items
            try
            {
                // Any exception while drawing items shows a message box and skips the rest of the
                // items for that frame; the drawing below still runs.
                for (int i = 0; i < ground_items.Count; i++)
                {
                    // Items are culled against a fixed 1366 by 768 pixel area at every zoom level,
                    // using the same screen formula as the tiles.
                    if ((ground_items.ElementAt(i).X - World.player.LocationX + offset_x) * tile_width >= 0 &&
                        (ground_items.ElementAt(i).Y - World.player.LocationY + offset_y) * tile_height >= 0 &&
                        (ground_items.ElementAt(i).X - World.player.LocationX + offset_x) * tile_width < 1366 &&
                        (ground_items.ElementAt(i).Y - World.player.LocationY + offset_y) * tile_height < 768)
                    {
                        // The explored grid is indexed with the item's own X and Y, so every item
                        // position must lie within 0 to 255.
                        if (explored[ground_items.ElementAt(i).X, ground_items.ElementAt(i).Y] < Global.EXPLORED)
                        {
                            Color c;
                            // The item's Material indexes the weapon material table when its base
                            // type is a weapon, and the armor material table otherwise; that
                            // material's colour tints the icon.
                            if (InventoryController.item_list[ground_items.ElementAt(i).BaseItem].Type == Global.TYPE_WEAPON)
                                c = InventoryController.weapon_materials[ground_items.ElementAt(i).Material].MatColor;
                            else
                                c = InventoryController.armor_materials[ground_items.ElementAt(i).Material].MatColor;

                            // A 32-pixel border tinted by rarity goes under the icon, so Rarity
                            // must be a valid index into Global.RarityColors.
                            sb.Draw(Graphics.inventory_border,
                                new Vector2((ground_items.ElementAt(i).X - World.player.LocationX + offset_x) * tile_width,
                                    (ground_items.ElementAt(i).Y - World.player.LocationY + offset_y) * tile_height),
                                    new Rectangle(0, 0, 32, 32), Global.RarityColors[ground_items.ElementAt(i).Rarity], 0,
                                    Vector2.Zero, tile_scale, SpriteEffects.None, 1);

                            sb.Draw(Graphics.items_large,
                                new Vector2((ground_items.ElementAt(i).X - World.player.LocationX + offset_x) * tile_width,
                                    (ground_items.ElementAt(i).Y - World.player.LocationY + offset_y) * tile_height),
                                InventoryController.item_list[ground_items.ElementAt(i).BaseItem].ImageLarge,
                                c, 0, Vector2.Zero, tile_scale, SpriteEffects.None, 1);

                            // The stack size is always drawn in the cell's top-left corner.
                            sb.DrawString(Graphics.fontTiny, string.Format("{0}", ground_items.ElementAt(i).StackSize),
                                            new Vector2((ground_items.ElementAt(i).X - World.player.LocationX + offset_x) * tile_width,
                                                (ground_items.ElementAt(i).Y - World.player.LocationY + offset_y) * tile_height),
                                                Color.White);

                            if (ground_items.ElementAt(i).shop_item)
                            {
                                // Shop items also show a total price 20 pixels lower, equal to
                                // Value times StackSize; for example Value 15 with a stack of 3
                                // shows "45g".
                                sb.DrawString(Graphics.fontTiny, string.Format("{0}g", ground_items.ElementAt(i).Value * ground_items.ElementAt(i).StackSize),
                                                new Vector2((ground_items.ElementAt(i).X - World.player.LocationX + offset_x) * tile_width,
                                                    (ground_items.ElementAt(i).Y - World.player.LocationY + offset_y) * tile_height + 20),
                                                    Color.Gold);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Map.DrawGroundItems : " + e.Message);
            }

            // monsters

            for (int i = 0; i < monsters.Count; i++)
            {
                // Monsters use the same fixed-size culling and explored test as items; living ones
                // are drawn through their own Draw, while dead ones use a fixed 40 by 40 frame at
                // (0, 800) on the creatures sheet.
                if ((monsters.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width >= 0 &&
                        (monsters.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height >= 0 &&
                        (monsters.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width < 1366 &&
                        (monsters.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height < 768)
                {
                    if (explored[monsters.ElementAt(i).LocationX, monsters.ElementAt(i).LocationY] < Global.EXPLORED)
                    {
                        if (!monsters[i].Dead)
                        {
                            // The sprite is shifted 2 pixels left and 8 up from the cell corner,
                            // and the bars and effect icons below are placed relative to this
                            // position.
                            Vector2 pos = new Vector2((monsters.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width - 2,
                                                            (monsters.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height - 8);
                            monsters[i].Draw(sb, pos, tile_scale);

                            // hp/mp bars

                            int bar_pos = 0;

                            // The bar offset shrinks with the tile size so the bars stay just
                            // under the scaled sprite: 34, 26 or 17 pixels.
                            if (zoom_level == 0)
                            {
                                bar_pos = 34;
                            }
                            else if (zoom_level == 1)
                            {
                                bar_pos = 26;
                            }
                            else if (zoom_level == 2)
                            {
                                bar_pos = 17;
                            }

                            // The red bar shows StatCur[8] against StatMax[8], and the blue bar, 3
                            // pixels lower, shows StatCur[9] against StatMax[9].
                            GUI.DrawBarSmall
                                (sb, Graphics.bar_back,
                                monsters[i].StatCur[8], monsters[i].StatMax[8],
                                (int)pos.X, (int)pos.Y + bar_pos, Color.Red, Color.DarkRed);

                            GUI.DrawBarSmall
                                (sb, Graphics.bar_back,
                                monsters[i].StatCur[9], monsters[i].StatMax[9],
                                (int)pos.X, (int)pos.Y + bar_pos + 3, Color.Blue, Color.DarkBlue);

                            // effects
                            for (int j = 0; j < monsters[i].effects.Count; j++)
                            {

                                // Effect icons sit on a sheet 20 columns wide with 16-pixel cells:
                                // type 23 is column 3 and row 1, source (48, 16). At scale 0.5
                                // each icon is 8 pixels wide, so the j * 8 step lines them up edge
                                // to edge.
                                sb.Draw(Graphics.spell_icons,
                                    new Vector2((monsters.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width - 2 + (j * 8),
                                                                (monsters.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height - 8 + 30),
                                                                new Rectangle(
                                                                 monsters[i].effects.ElementAt(j).EffectType % 20 * 16,
                                                                 monsters[i].effects.ElementAt(j).EffectType / 20 * 16, 16, 16),
                                    Color.White, 0.0f, Vector2.Zero, 0.5f,
                                    SpriteEffects.None, 1);
                            }
                        }
                        else
                        {
                            // dead

                            sb.Draw(Graphics.creatures,
                                    new Vector2((monsters.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width - 2,
                                                (monsters.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height - 8),
                                    new Rectangle(0, 800, 40, 40),
                                    Color.White, 0.0f, Vector2.Zero, tile_scale,
                                    SpriteEffects.None, 1);
                        }
                    }
                }
            }

            // companions
            for (int i = 0; i < World.player.minions.Count; i++)
            {
                // The player's minions are culled and hidden by fog like monsters, but drawn
                // straight from their Source rectangle on the creatures sheet.
                if ((World.player.minions.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width >= 0 &&
                        (World.player.minions.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height >= 0 &&
                        (World.player.minions.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width < 1366 &&
                        (World.player.minions.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height < 768)
                {
                    if (explored[World.player.minions.ElementAt(i).LocationX, World.player.minions.ElementAt(i).LocationY] < Global.EXPLORED)
                    {
                        sb.Draw(Graphics.creatures,
                            new Vector2((World.player.minions.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width - 2,
                                        (World.player.minions.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height - 8),
                                        World.player.minions.ElementAt(i).Source, Color.White, 0.0f, Vector2.Zero,
                                        tile_scale,
                                        SpriteEffects.None, 1);
                        for (int j = 0; j < World.player.minions.ElementAt(i).effects.Count; j++)
                        {

                            sb.Draw(Graphics.spell_icons,
                                new Vector2((World.player.minions.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width - 2 + (j * 8),
                                                            (World.player.minions.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height - 8 + 30),
                                                            new Rectangle(
                                                             World.player.minions.ElementAt(i).effects.ElementAt(j).EffectType % 20 * 16,
                                                             World.player.minions.ElementAt(i).effects.ElementAt(j).EffectType / 20 * 16, 16, 16),
                                Color.White, 0.0f, Vector2.Zero, 0.5f,
                                SpriteEffects.None, 1);
                        }

                        // Instead of bars, minions get a cyan StatCur[8]/StatMax[8] label drawn
                        // over the sprite's top-left corner.
                        sb.DrawString(Graphics.fontTiny, string.Format("{0}/{1}",
                                                World.player.minions.ElementAt(i).StatCur[8].ToString(),
                                                World.player.minions.ElementAt(i).StatMax[8].ToString()),
                                                new Vector2((World.player.minions.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width - 2,
                                                            (World.player.minions.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height - 8),
                                                            Color.Cyan);
                    }
                }
            }

            // npcs

            for (int i = 0; i < npcs.Count; i++)
            {
                // NPCs need the same on-screen and explored tests, and their saved source
                // rectangle selects the sprite.
                if ((npcs.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width >= 0 &&
                        (npcs.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height >= 0 &&
                        (npcs.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width < 1366 &&
                        (npcs.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height < 768)
                {
                    if (explored[npcs.ElementAt(i).LocationX, npcs.ElementAt(i).LocationY] < Global.EXPLORED)
                    {
                        sb.Draw(Graphics.creatures,
                            new Vector2((npcs.ElementAt(i).LocationX - World.player.LocationX + offset_x) * tile_width - 2,
                                        (npcs.ElementAt(i).LocationY - World.player.LocationY + offset_y) * tile_height - 8),
                                        npcs.ElementAt(i).source, Color.White, 0.0f, Vector2.Zero,
                                        tile_scale,
                                        SpriteEffects.None, 1);
                    }
                }
            }

            // traps
            for (int i = 0; i < traps.Count; i++)
            {
                // A trap is drawn only once its Seen flag is set, and then only inside the window
                // and on a cell that passes the explored test.
                if (traps[i].Seen)
                {
                    if ((traps[i].LocX - World.player.LocationX + offset_x) * tile_width >= 0 &&
                        (traps[i].LocY - World.player.LocationY + offset_y) * tile_height >= 0 &&
                        (traps[i].LocX - World.player.LocationX + offset_x) * tile_width < 1366 &&
                        (traps[i].LocY - World.player.LocationY + offset_y) * tile_height < 768)
                    {
                        if (explored[traps[i].LocX, traps[i].LocY] < Global.EXPLORED)
                        {
                            sb.Draw(Graphics.tiles,
                                new Vector2((traps[i].LocX - World.player.LocationX + offset_x) * tile_width,
                                    (traps[i].LocY - World.player.LocationY + offset_y) * tile_height),
                                    traps[i].Source,
                                    Color.White, 0.0f, Vector2.Zero, tile_scale,
                                    SpriteEffects.None, 1);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills tile_info from Data/tiles.txt and then registers every named tile in d. Each tile
        /// is 20 lines: name, dictionary name, damage, three flags, skill requirement, dug item,
        /// dug tile, group size, sheet column and row, three more flags, A, R, G and B colour
        /// bytes, and one separator line that is skipped.
        /// </summary>
        public static void LoadTileInfo()
        {
            // Every slot gets a fresh Tile before reading, so if the file is short or malformed,
            // the slots after the failure still hold default Tiles rather than null.
            for (int i = 0; i < Global.TILE_LIST_SIZE; i++)
            {
                tile_info[i] = new Tile();
            }

            // Read and parse errors are logged rather than thrown, so the game goes on with
            // whatever entries were read before the failure.
            try
            {
                using (System.IO.TextReader tr = new System.IO.StreamReader("Data/tiles.txt"))
                {
                    for (int i = 0; i < Global.TILE_LIST_SIZE; i++)
                    {
                        tile_info[i].Name = tr.ReadLine();
                        tile_info[i].DictionaryName = tr.ReadLine();
                        tile_info[i].Damage = Convert.ToInt32(tr.ReadLine());
                        tile_info[i].Cuttable = Convert.ToBoolean(tr.ReadLine());
                        tile_info[i].Diggable = Convert.ToBoolean(tr.ReadLine());
                        tile_info[i].Gatherable = Convert.ToBoolean(tr.ReadLine());
                        tile_info[i].SkillReq = Convert.ToInt32(tr.ReadLine());
                        tile_info[i].DugItem = Convert.ToInt32(tr.ReadLine());
                        tile_info[i].DugTile = Convert.ToInt32(tr.ReadLine());
                        tile_info[i].GroupSize = Convert.ToInt32(tr.ReadLine());
                        Rectangle r;
                        r = new Rectangle();
                        // The file gives sheet cells rather than pixels, so column 3 and row 2
                        // become source rectangle (96, 64, 32, 32).
                        r.X = Convert.ToInt32(tr.ReadLine()) * 32; r.Y = Convert.ToInt32(tr.ReadLine()) * 32;
                        r.Width = 32; r.Height = 32;
                        tile_info[i].Source = r;
                        tile_info[i].BlockLos = Convert.ToBoolean(tr.ReadLine());
                        tile_info[i].Liquid = Convert.ToBoolean(tr.ReadLine());
                        tile_info[i].Solid = Convert.ToBoolean(tr.ReadLine());
                        Color c;
                        c = new Color();
                        // The colour bytes are stored in A, R, G, B order; Convert.ToByte throws
                        // on a value outside 0 to 255.
                        c.A = Convert.ToByte(tr.ReadLine()); c.R = Convert.ToByte(tr.ReadLine());
                        c.G = Convert.ToByte(tr.ReadLine()); c.B = Convert.ToByte(tr.ReadLine());
                        tile_info[i].MiniMapColor = c;
                        // Consumes the separator line between tile records; without it every later
                        // field would be read one line off.
                        tr.ReadLine();
                    }
                    tr.Close();
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "TileList.Load(): " + e.Message), e);
            }

            // This runs after the try block, so names read before a failure are still registered.
            // Tiles with an empty DictionaryName cannot be looked up by name, and a name used
            // twice makes Add throw here.
            for (int i = 0; i < Global.TILE_LIST_SIZE; i++)
            {
                if (tile_info[i].DictionaryName != "")
                    d.Add(tile_info[i].DictionaryName, i);
            }
        }

    }
}
