/*
 * Builds the game's random content and saves it to text files. At startup, name lists and level
 * presets are loaded and six themes are built, each a chain of four linked underground levels.
 * Later calls generate one cave, hive or dungeon level at a time, or a walled town around crossing
 * roads with a gate. All state is static and shared with the Map and World classes: Map.Tile,
 * Map.Layer and Map.Explored, the NPC, item, spawner and trap lists, and World.transitions, which
 * links maps through stair and gate positions. Initialize must run before any generation, and
 * Map.current_theme and Map.current_level choose which theme level is built. Each level's
 * up-stairs completes the transition left by the down-stairs of the level above, so levels are
 * meant to be generated from the top down.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DungeonGenerator;
using System.Windows.Forms;

namespace Descension
{
    public static class MapGenerator
    {
        /// <summary>
        /// Plain-text summary that GenerateUndergroundMap adds to, one block per level with its
        /// name, size, origin and floor count. Nothing in this class clears it, so it grows with
        /// every level generated.
        /// </summary>
        public static string level_info = "";
        /// <summary>
        /// Size ranges for town buildings, indexed by the int value of a shop type. GenerateTown
        /// reads min_size_x, max_size_x, min_size_y and max_size_y from room_info[shop_type], so
        /// the four entries added in Initialize must line up with the SHOP_TYPE values drawn there.
        /// </summary>
        public static List<RoomInfo> room_info = new List<RoomInfo>();
        /// <summary>
        /// Fixed slots for level chains. Initialize fills indexes 0 to 5 and the other slots stay
        /// null, so Map.current_theme must point at a filled slot before any method reads
        /// map_themes[Map.current_theme].level_data.
        /// </summary>
        public static MapTheme[] map_themes = new MapTheme[50];
        /// <summary>
        /// Parsed presets from the preset file. Each preset's cave type and liquid are already
        /// rolled when it is stored, so every theme built from it shares them.
        /// </summary>
        public static List<LevelPresets> level_presets = new List<LevelPresets>();
        /// <summary>
        /// Prefix and suffix words shared by the cave, hive and dungeon name builders, one entry
        /// per line of their files.
        /// </summary>
        public static List<string> names_pre = new List<string>();        
        public static List<string> names_post = new List<string>();
        /// <summary>
        /// Reachability marks for the current cave. GenerateCave resets every cell to 0, FloodFill
        /// sets 1 on each floor or liquid tile reached from the up-stairs, and both the pass that
        /// walls off unreached floor and the cave PlaceStairsDown read the marks. The values only
        /// mean something between those steps of a single GenerateCave call.
        /// </summary>
        public static int[,] flag = new int[256, 256];        
        public static List<string> names_cave = new List<string>();
        public static List<string> names_hive = new List<string>();
        public static List<string> names_dungeon = new List<string>();
        public static List<string> names_town_pre1 = new List<string>();
        public static List<string> names_town_pre2 = new List<string>();
        public static List<string> names_town_post = new List<string>();
        public static List<string> names_town_coastal_post = new List<string>();
        /// <summary>
        /// Working grid for the cave automaton, later also holding the lakes. map2 receives each
        /// new generation before it is copied back, so a cell's new value never feeds into its
        /// neighbours' counts during the same pass.
        /// </summary>
        public static int[,] map1 = new int[256, 256];
        public static int[,] map2 = new int[256, 256];

        public static int current_region_x = -1, current_region_y = -1;

        /// <summary>
        /// Sets up the generator data in order: name lists first, because building a theme draws a
        /// map name from them; then presets; then six themes, each from a different preset; then
        /// the town room sizes. An error while reading the preset file is logged and leaves
        /// level_presets holding only the presets added before the error, and the theme step draws
        /// from that list.
        /// </summary>
        public static void Initialize()
        {
            LoadNameFiles();

            try
            {
                // File layout: a count line, then one line that is read and dropped, then four
                // lines per preset: floor tile name, wall tile name, a preset keyword, and a
                // separator line that is also dropped.
                TextReader tr = new StreamReader("Data/level_presets.txt");
                int num_presets = Convert.ToInt32(tr.ReadLine());
                int preset_type = 0;
                int liquid_type = 0;
                tr.ReadLine();
                for (int i = 0; i < num_presets; i++)
                {
                    bool is_magma = false;
                    LevelPresets preset = new LevelPresets();
                    preset.floor = tr.ReadLine();
                    preset.wall = tr.ReadLine();
                    // The keyword becomes a range of cave types to roll from, using the numbering
                    // listed in GetMapType. For example, CAVE_OR_HIVE (code 4) rolls 0 to 3, which
                    // covers both cave sizes and both hive sizes, while WATERY (code 5) rolls only
                    // 4 or 5. The roll happens once, so all four levels of a theme built from this
                    // preset share one layout type.
                    preset_type = GetPresetType(tr.ReadLine());
                    if (preset_type == 0) preset.type = Global.Random(0, 6);
                    else if (preset_type == 1) preset.type = Global.Random(0, 1);
                    else if (preset_type == 6) preset.type = Global.Random(0, 5);
                    else if (preset_type == 4) preset.type = Global.Random(0, 3);
                    else if (preset_type == 3) preset.type = (int)Global.CAVE_TYPE.DUNGEON;
                    else if (preset_type == 2) preset.type = Global.Random(2, 3);
                    else if (preset_type == 5) preset.type = Global.Random(4, 5);
                    else if (preset_type == 7)
                    {
                        is_magma = true;
                        preset.type = Global.Random(4, 5);
                    }

                    // Only the two watery cave types get a liquid. Every other type keeps
                    // has_liquid false and an empty liquid name, and GenerateCave reads that flag
                    // to decide whether to grow lakes.
                    preset.has_liquid = false;
                    preset.liquid = "";
                    if (preset.type == (int)Global.CAVE_TYPE.LARGE_WATERY_CAVE || preset.type == (int)Global.CAVE_TYPE.SMALL_WATERY_CAVE)
                    {
                        preset.has_liquid = true;
                        // One of five liquid tile names is chosen by a roll of 0 to 4. A magma
                        // preset replaces that choice with magma after the roll.
                        liquid_type = Global.Random(0, 4);
                        if (liquid_type == 0) preset.liquid = "deep water 1";
                        else if (liquid_type == 1) preset.liquid = "water 1";
                        else if (liquid_type == 2) preset.liquid = "shallow water 1";
                        else if (liquid_type == 3) preset.liquid = "deep toxic water 1";
                        else if (liquid_type == 4) preset.liquid = "shallow toxic water 1";

                        if (is_magma) preset.liquid = "magma 1";
                    }

                    level_presets.Add(preset);
                    // Reads past the separator line after each preset, so the next iteration
                    // starts on a floor name.
                    tr.ReadLine();
                }
                tr.Close();
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "Load Level Presets: " + e.Message), e);
            }

            // Writes 500 sample names to a scratch file. Each line is a cave, hive or dungeon
            // name, chosen by a roll of 1 to 3; the file is only written here.
            TextWriter tw = new StreamWriter("Data/Temp/cave_names.txt");
            for(int i=0; i<500; i++)
            {
                int rand = Global.Random(1, 3);
                if (rand == 1) tw.WriteLine(GenerateCaveName());
                else if (rand == 2) tw.WriteLine(GenerateHiveName());
                else if (rand == 3) tw.WriteLine(GenerateDungeonName());
            }
            tw.Close();

            // Chooses presets without replacement: each pick removes its index from
            // preset_choices, so no two of the six themes share a preset. This needs at least six
            // presets loaded.
            List<int> preset_choices = new List<int>();
            for (int i = 0; i < level_presets.Count; i++) preset_choices.Add(i);
            for(int i=0; i<6; i++)
            {
                int r = Global.Random(0, preset_choices.Count - 1);
                GenerateMapTheme(level_presets[preset_choices[r]], i);
                preset_choices.RemoveAt(r);
            }

            // Entries go in shop-type order, because GenerateTown indexes room_info by the shop
            // type value.
            room_info.Add(new RoomInfo(6, 8, 6, 8));
            room_info.Add(new RoomInfo(6, 10, 8, 10));
            room_info.Add(new RoomInfo(6, 10, 11, 13));
            room_info.Add(new RoomInfo(8, 10, 9, 10));
        }

        /// <summary>
        /// Maps a layout keyword to its cave type value. Any string not listed, including null,
        /// falls back to LARGE_CAVE.
        /// </summary>
        public static int GetMapType(string str)
        {
            int type = 0;

            /* 0:  Large Cave
             * 1:  Small Cave
             * 2:  Large Hive
             * 3:  Small Hive
             * 4:  Large Watery Cave
             * 5:  Small Watery Cave
             * 6:  Dungeon */
            if (str == "LARGE_CAVE") type = (int)Global.CAVE_TYPE.LARGE_CAVE;
            else if (str == "SMALL_CAVE") type = (int)Global.CAVE_TYPE.SMALL_CAVE;
            else if (str == "LARGE_HIVE") type = (int)Global.CAVE_TYPE.LARGE_HIVE;
            else if (str == "SMALL_HIVE") type = (int)Global.CAVE_TYPE.SMALL_HIVE;
            else if (str == "LARGE_WATERY_CAVE") type = (int)Global.CAVE_TYPE.LARGE_WATERY_CAVE;
            else if (str == "SMALL_WATERY_CAVE") type = (int)Global.CAVE_TYPE.SMALL_WATERY_CAVE;
            else if (str == "DUNGEON") type = (int)Global.CAVE_TYPE.DUNGEON;
            else type = (int)Global.CAVE_TYPE.LARGE_CAVE;

            return type;
        }

        /// <summary>
        /// Turns a preset keyword into the code that Initialize branches on. An unknown keyword
        /// becomes 0 (ANY), which rolls over all seven cave types.
        /// </summary>
        public static int GetPresetType(string str)
        {
            int type = 0;

            /* 0:  ANY
             * 1:  CAVE
             * 2:  HIVE
             * 3:  DUNGEON
             * 4:  CAVE OR HIVE
             * 5:  WATERY
             * 6:  CAVE HIVE OR WATERY
             */
            if (str == "ANY") type = 0;
            else if (str == "CAVE") type = 1;
            else if (str == "CAVE_HIVE_OR_WATERY") type = 6;
            else if (str == "CAVE_OR_HIVE") type = 4;
            else if (str == "DUNGEON") type = 3;
            else if (str == "HIVE") type = 2;
            else if (str == "WATERY") type = 5;
            else type = 0;

            return type;
        }

        /// <summary>
        /// Builds a cave name from three lists. When a roll of 1 to 100 is above 50, the name
        /// starts with 'The '. A roll of 1 to 3 then picks the form: prefix + cave word, cave word
        /// + suffix, or all three, with spaces between the parts. Each list used must have at least
        /// one entry for the index draw to have a range.
        /// </summary>
        public static string GenerateCaveName()
        {            
            string name = "";

            if(Global.Random(1,100) > 50) name = "The ";
            int r = Global.Random(1, 3);
            if(r == 1)
            {
                name += names_pre[Global.Random(0, names_pre.Count - 1)] + " " + names_cave[Global.Random(0, names_cave.Count - 1)];
            }
            else if(r == 2)
            {
                name += names_cave[Global.Random(0, names_cave.Count - 1)] + " " + names_post[Global.Random(0, names_post.Count - 1)];
            }
            else if(r == 3)
            {
                name += names_pre[Global.Random(0, names_pre.Count - 1)] + " " + names_cave[Global.Random(0, names_cave.Count - 1)] + " " + names_post[Global.Random(0, names_post.Count - 1)];
            }

            return name;
        }

        /// <summary>
        /// Same construction as GenerateCaveName, with the middle word taken from names_hive.
        /// </summary>
        public static string GenerateHiveName()
        {
            string name = "";

            if (Global.Random(1,100) > 50) name = "The ";
            int r = Global.Random(1, 3);
            if (r == 1)
            {
                name += names_pre[Global.Random(0, names_pre.Count - 1)] + " " + names_hive[Global.Random(0, names_hive.Count - 1)];
            }
            else if (r == 2)
            {
                name += names_hive[Global.Random(0, names_hive.Count - 1)] + " " + names_post[Global.Random(0, names_post.Count - 1)];
            }
            else if (r == 3)
            {
                name += names_pre[Global.Random(0, names_pre.Count - 1)] + " " + names_hive[Global.Random(0, names_hive.Count - 1)] + " " + names_post[Global.Random(0, names_post.Count - 1)];
            }

            return name;
        }

        /// <summary>
        /// Same construction as GenerateCaveName, with the middle word taken from names_dungeon.
        /// </summary>
        public static string GenerateDungeonName()
        {
            string name = "";

            if (Global.Random(1,100) > 50) name = "The ";
            int r = Global.Random(1, 3);
            if (r == 1)
            {
                name += names_pre[Global.Random(0, names_pre.Count - 1)] + " " + names_dungeon[Global.Random(0, names_dungeon.Count - 1)];
            }
            else if (r == 2)
            {
                name += names_dungeon[Global.Random(0, names_dungeon.Count - 1)] + " " + names_post[Global.Random(0, names_post.Count - 1)];
            }
            else if (r == 3)
            {
                name += names_pre[Global.Random(0, names_pre.Count - 1)] + " " + names_dungeon[Global.Random(0, names_dungeon.Count - 1)] + " " + names_post[Global.Random(0, names_post.Count - 1)];
            }

            return name;
        }

        /// <summary>
        /// Joins one word from each town prefix list with no space between them. Both words are
        /// redrawn until they differ when compared ignoring case, so a name never repeats one word
        /// twice. When a roll of 1 to 100 is above 75, a suffix follows after a space.
        /// </summary>
        public static string GenerateTownName()
        {
            string name = "";
            
            int r1 = 0, r2 = 0, r3 = 0;

            while (true)
            {
                r1 = Global.Random(0, names_town_pre1.Count - 1);
                r2 = Global.Random(0, names_town_pre2.Count - 1);
                if (String.Compare(names_town_pre1[r1].ToLower(), names_town_pre2[r2].ToLower()) != 0)
                {
                    break;
                }
            }

            name = names_town_pre1[r1] + names_town_pre2[r2];

            if (Global.Random(1, 100) > 75)
            {
                // The suffix draw ends once the suffix differs, ignoring case, from at least one
                // of the two joined words.
                while (true)
                {
                    r3 = Global.Random(0, names_town_post.Count - 1);
                    if (String.Compare(names_town_pre1[r1].ToLower(), names_town_post[r3].ToLower()) != 0 ||
                        String.Compare(names_town_pre2[r2].ToLower(), names_town_post[r3].ToLower()) != 0)
                    {
                        break;
                    }
                }
                name += " " + names_town_post[r3];
            }

            return name;
        }

        /// <summary>
        /// Same as GenerateTownName, except that the optional suffix comes from the coastal suffix
        /// list.
        /// </summary>
        public static string GenerateCoastalTownName()
        {
            string name = "";

            int r1 = 0, r2 = 0, r3 = 0;            

            while (true)
            {
                r1 = Global.Random(0, names_town_pre1.Count - 1);
                r2 = Global.Random(0, names_town_pre2.Count - 1);
                if (String.Compare(names_town_pre1[r1].ToLower(), names_town_pre2[r2].ToLower()) != 0)
                {
                    break;
                }
            }

            name = names_town_pre1[r1] + names_town_pre2[r2];

            if (Global.Random(1, 100) > 75)
            {
                while (true)
                {
                    r3 = Global.Random(0, names_town_coastal_post.Count - 1);
                    if (String.Compare(names_town_pre1[r1].ToLower(), names_town_coastal_post[r3].ToLower()) != 0 ||
                        String.Compare(names_town_pre2[r2].ToLower(), names_town_coastal_post[r3].ToLower()) != 0)                        
                    {
                        break;
                    }
                }    
                name += " " + names_town_coastal_post[r3];
            }

            return name;
        }

        /// <summary>
        /// A town-style name with no suffix. The first word is fixed, and only the second is
        /// redrawn until the two differ ignoring case, so names_town_pre2 must contain a word other
        /// than the first pick for the loop to end.
        /// </summary>
        public static string GenerateRegionName()
        {
            int r1 = Global.Random(0, names_town_pre1.Count - 1);
            int r2 = 0;

            while (true)
            {                
                r2 = Global.Random(0, names_town_pre2.Count - 1);
                if (names_town_pre1[r1].ToLower() != names_town_pre2[r2].ToLower())
                {
                    break;
                }
            }

            return names_town_pre1[r1] + names_town_pre2[r2];
        }

        /// <summary>
        /// Fills the 3 by 3 World.region_names grid, indexed [x, y]. Cell [0,0] is a Wastes region.
        /// The pairs [1,0] and [2,0], and [0,1] and [0,2], each share one base name, told apart by
        /// the compass words Eastern/Western and Northern/Southern. The other four cells get plain
        /// generated names. The grid is then written to a scratch file with y as the outer loop, so
        /// each group of three lines is one row.
        /// </summary>
        public static void GenerateRegionNames()
        {
            // Islands and Isles
            string temp = "";
            bool has_isle_island = false;

            // If Random(1) is greater than 50
            // Then add island/isle prefix
            World.region_names[0, 0] = GenerateRegionName() + " Wastes";

            if (Global.Random(1, 100) > 50)
            {
                if (Global.Random(1, 100) > 50)
                {
                    temp += "Isle of ";
                    has_isle_island = true;
                }
                else
                {
                    temp += "Island of ";
                    has_isle_island = true;
                }
            }

            temp = "";
            temp += GenerateRegionName();

            // If Random(2) is greater than 50
            // Then add isle/island suffix
            if (!has_isle_island)
            {
                if (Global.Random(1, 100) > 50)
                {
                    temp += " Isle";
                }
                else
                {
                    temp += " Island";
                }
            }

            // Both east and west cells use the same temp string, so they differ only in their
            // first word.
            World.region_names[1, 0] = "Eastern " + temp;
            World.region_names[2, 0] = "Western " + temp;

            temp = "";

            if (Global.Random(1, 100) > 50)
            {
                if (Global.Random(1, 100) > 50)
                {
                    temp += "Isle of ";
                    has_isle_island = true;
                }
                else
                {
                    temp += "Island of ";
                    has_isle_island = true;
                }
            }

            temp += GenerateRegionName();

            // If Random(2) is greater than 50
            // Then add isle/island suffix
            if (!has_isle_island)
            {
                if (Global.Random(1, 100) > 50)
                {
                    temp += " Isle";
                }
                else
                {
                    temp += " Island";
                }
            }

            // Insert(0, ...) puts the compass word in front of the shared base name and leaves
            // temp itself unchanged, so both cells start from the same text.
            World.region_names[0, 1] = temp.Insert(0, "Northern ");
            World.region_names[0, 2] = temp.Insert(0, "Southern ");
            World.region_names[1, 1] = GenerateRegionName();
            World.region_names[1, 2] = GenerateRegionName();
            World.region_names[2, 1] = GenerateRegionName();
            World.region_names[2, 2] = GenerateRegionName();

            // Output to file
            TextWriter tw = new StreamWriter("Data/Temp/region_names.txt");
            // Writes nine lines, y outer and x inner: the first three lines are [0,0], [1,0] and
            // [2,0].
            for (int y = 0; y < 3; y++)
            {
                for (int x = 0; x < 3; x++)
                {
                    tw.WriteLine(World.region_names[x, y]);
                }
            }
            tw.Close();
        }

        /// <summary>
        /// Turns one preset into a chain of four LevelTheme entries stored at map_themes[index].
        /// The map name depends on the type: cave names for caves, hive names for hives, either one
        /// at random for watery caves, and dungeon names for the dungeon type. Each level is named
        /// '&lt;map name&gt; level N', and prev_map and next_map refer to those exact names, so
        /// stair transitions made while generating one level can be matched by the next.
        /// </summary>
        public static void GenerateMapTheme(LevelPresets preset, int index)
        {
            string map_name = "";
            bool has_liquid = preset.has_liquid;
            string wall = preset.wall;
            string floor = preset.floor;
            string liquid = preset.liquid;  
            int map_type = preset.type;
            int num_levels = 0;

            map_themes[index] = new MapTheme();
            LevelTheme level_theme = new LevelTheme();

            if(map_type == (int)Global.CAVE_TYPE.LARGE_CAVE || map_type == (int)Global.CAVE_TYPE.SMALL_CAVE) map_name = GenerateCaveName();
            else if(map_type == (int)Global.CAVE_TYPE.LARGE_HIVE || map_type == (int)Global.CAVE_TYPE.SMALL_HIVE) map_name = GenerateHiveName();
            else if(map_type == (int)Global.CAVE_TYPE.LARGE_WATERY_CAVE || map_type == (int)Global.CAVE_TYPE.SMALL_WATERY_CAVE)
            {
                if(Global.Random(1,100) > 50) map_name = GenerateCaveName();
                else map_name = GenerateHiveName();
            }
            else if(map_type == (int)Global.CAVE_TYPE.DUNGEON) map_name = GenerateDungeonName();

            // Every level of the chain gets the same placement values, tiles, liquid and type.
            // GenerateUndergroundMap here draws its own random size and does not read size_x or
            // size_y.
            num_levels = 4;
            for(int level=1; level <= num_levels; level++)
            {
                level_theme = new LevelTheme();
                level_theme.map_name = map_name + " level " + level;
                level_theme.start_x = 64;
                level_theme.start_y = 64;
                level_theme.size_x = 128;
                level_theme.size_y = 128;
                level_theme.has_liquid = has_liquid;
                level_theme.wall = wall;
                level_theme.floor = floor;
                level_theme.liquid = liquid;
                level_theme.map_type = map_type;
                level_theme.num_levels = num_levels;
                // Every type except DUNGEON is marked as a cave underground type, which includes
                // hives and watery caves.
                if (map_type != (int)Global.CAVE_TYPE.DUNGEON) level_theme.underground_type = (int)Global.UNDERGROUND_TYPE.CAVE;
                else level_theme.underground_type = (int)Global.UNDERGROUND_TYPE.DUNGEON;

                // Level 1 leads back to the surface map 'region02' through an
                // UNDERGROUND_TO_REGION start. Because num_levels is fixed at 4, it always takes
                // the branch that links down to level 2.
                if(level == 1)
                {
                    level_theme.prev_map = "region02";
                    level_theme.start_transition_type = (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_REGION;
                    if(num_levels > 1)
                    {
                        level_theme.next_map = map_name + " level 2";
                        level_theme.end_transition_type = (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_UNDERGROUND;
                    }
                    else
                    {
                        level_theme.next_map = "none";
                        level_theme.end_transition_type = (int)Global.TRANSITION_TYPE.NONE;
                    }
                }
                else if(level == num_levels)
                {
                    // The last level links back up to the level above, and its next_map of 'none'
                    // tells both generators to skip the down-stairs. With four levels, level 4
                    // gets prev_map '<map name> level 3'.
                    level_theme.prev_map = map_name + " level " + (level-1);
                    level_theme.next_map = "none";
                    level_theme.start_transition_type = (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_UNDERGROUND;
                    level_theme.end_transition_type = (int)Global.TRANSITION_TYPE.NONE;
                }
                else
                {
                    // Middle levels link both ways by name: level 2 points to level 1 above and
                    // level 3 below.
                    level_theme.prev_map = map_name + " level " + (level-1);
                    level_theme.next_map = map_name + " level " + (level+1);
                    level_theme.start_transition_type = (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_UNDERGROUND;
                    level_theme.end_transition_type = (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_UNDERGROUND;
                }
                
                map_themes[index].level_data.Add(level_theme);
            }
        }

        /// <summary>
        /// Reads nine word lists, one entry per line. Each list has its own try block, so a missing
        /// file is logged and the other lists still load. Entries are appended and never cleared,
        /// so a second call would add every word again. Each name builder needs the lists it draws
        /// from to have at least one entry.
        /// </summary>
        public static void LoadNameFiles()
        {
            try
            {
                TextReader tr = new StreamReader("Data/Names/underground_names_pre.txt");                                

                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    names_pre.Add(line);
                }

                tr.Close();
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadNameFiles() - pre: " + e.Message), e); ;
            }

            try
            {
                TextReader tr = new StreamReader("Data/Names/underground_names_post.txt");

                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    names_post.Add(line);
                }

                tr.Close();
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadNameFiles() - post: " + e.Message), e); ;
            }

            try
            {
                TextReader tr = new StreamReader("Data/Names/underground_names_cave.txt");

                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    names_cave.Add(line);
                }

                tr.Close();
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadNameFiles() - cave: " + e.Message), e); ;
            }

            try
            {
                TextReader tr = new StreamReader("Data/Names/underground_names_hive.txt");

                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    names_hive.Add(line);
                }

                tr.Close();
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadNameFiles() - hive: " + e.Message), e); ;
            }

            try
            {
                TextReader tr = new StreamReader("Data/Names/underground_names_dungeon.txt");

                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    names_dungeon.Add(line);
                }

                tr.Close();
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadNameFiles() - dungeon: " + e.Message), e); ;
            }

            try
            {
                TextReader tr = new StreamReader("Data/Names/town_names_pre1.txt");

                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    names_town_pre1.Add(line);
                }

                tr.Close();
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadNameFiles() - town pre1: " + e.Message), e); ;
            }

            try
            {
                TextReader tr = new StreamReader("Data/Names/town_names_pre2.txt");

                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    names_town_pre2.Add(line);
                }

                tr.Close();
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadNameFiles() - town pre2: " + e.Message), e); ;
            }

            try
            {
                TextReader tr = new StreamReader("Data/Names/town_names_post.txt");

                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    names_town_post.Add(line);
                }

                tr.Close();
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadNameFiles() - town post: " + e.Message), e); ;
            }

            try
            {
                TextReader tr = new StreamReader("Data/Names/town_names_coastal_post.txt");

                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    names_town_coastal_post.Add(line);
                }

                tr.Close();
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "LoadNameFiles() - town post: " + e.Message), e); ;
            }
        }

        /// <summary>
        /// Builds, fills and saves the level chosen by Map.current_theme and Map.current_level,
        /// using cave_type to choose cave or dungeon generation. The result goes to
        /// Data/Maps/Underground/&lt;Map.Name&gt;.dat, so Map.Name and the wall, floor and liquid
        /// tile names on Map must be set for this level before the call.
        /// </summary>
        public static void GenerateUndergroundMap(int cave_type)
        {                        
            string path = "Data/Maps/Underground/" + Map.Name + ".dat";
            
            int i, j;

            // Empties every overlay cell to -1, which is the empty value that all the placement
            // loops below test for.
            for (i = 0; i < 256; i++)
            {
                for (j = 0; j < 256; j++)
                {
                    Map.Layer[i, j] = -1;
                }
            }

            // The level is a square of 64 to 128 tiles per side, centred on the 256 by 256 grid. A
            // size of 100 gives start_x = start_y = (256 - 100) / 2 = 78, so the square spans 78
            // to 177.
            int size = Global.Random(64, 128);

            int size_x = size;
            int size_y = size;
            int start_x = (256 - size_x) / 2;
            int start_y = (256 - size_y) / 2;

            int num_tiles_floor = 0;

            float spawner_density = 0f;

            // Caves get four times the spawner density of dungeons: 0.01 per open tile against
            // 0.0025.
            if (cave_type != (int)Global.CAVE_TYPE.DUNGEON)
            {
                spawner_density = 0.01f;
                // Regenerates until at least a third of the square is open: for size 100 that is
                // 10000 / 3 = 3333 tiles. GenerateCave returns the count early when it falls
                // short, before placing down-stairs, chests or anything else.
                do
                {
                    // GenerateCave adds an up-stairs transition named after this level on every
                    // attempt, so entries from a failed attempt are removed before the next one.
                    // The walk runs backwards so that RemoveAt does not shift entries that have
                    // not been checked yet.
                    for (int j2 = World.transitions.Count - 1; j2 > 0; j2--)
                    {
                        if (World.transitions[j2].map_name == map_themes[Map.current_theme].level_data[Map.current_level].map_name)
                        {
                            World.transitions.RemoveAt(j2);
                        }
                    }
                    // The arguments after the square are wall_prob, r1, r2, gen, gen2, has_liquid,
                    // num_pools and wg. Each watery type matches its plain counterpart except for
                    // lakes: the large one seeds 75 pools grown over 6 passes, the small one 50
                    // pools over 4 passes.
                    if (cave_type == (int)Global.CAVE_TYPE.LARGE_CAVE) num_tiles_floor = GenerateCave(start_x, start_y, size_x, size_y, 45, 5, 0, 5, 0, map_themes[Map.current_theme].level_data[Map.current_level].has_liquid, 100, 5);
                    else if (cave_type == (int)Global.CAVE_TYPE.SMALL_CAVE) num_tiles_floor = GenerateCave(start_x, start_y, size_x, size_y, 40, 5, 2, 7, 4, map_themes[Map.current_theme].level_data[Map.current_level].has_liquid, 100, 5);
                    else if (cave_type == (int)Global.CAVE_TYPE.LARGE_HIVE) num_tiles_floor = GenerateCave(start_x, start_y, size_x, size_y, 40, 5, 2, 5, 5, map_themes[Map.current_theme].level_data[Map.current_level].has_liquid, 100, 5);
                    else if (cave_type == (int)Global.CAVE_TYPE.SMALL_HIVE) num_tiles_floor = GenerateCave(start_x, start_y, size_x, size_y, 45, 5, 2, 5, 5, map_themes[Map.current_theme].level_data[Map.current_level].has_liquid, 100, 5);
                    else if (cave_type == (int)Global.CAVE_TYPE.LARGE_WATERY_CAVE) num_tiles_floor = GenerateCave(start_x, start_y, size_x, size_y, 45, 5, 0, 5, 0, map_themes[Map.current_theme].level_data[Map.current_level].has_liquid, 75, 6);
                    else if (cave_type == (int)Global.CAVE_TYPE.SMALL_WATERY_CAVE) num_tiles_floor = GenerateCave(start_x, start_y, size_x, size_y, 40, 5, 2, 7, 4, map_themes[Map.current_theme].level_data[Map.current_level].has_liquid, 50, 4);
                }
                while (num_tiles_floor < (size_x * size_y) / 3);
            }
            else
            {
                // Dungeons are built once, with no retry. The maze works on a half-size cell grid
                // because each cell is drawn two tiles apart. num_rooms is drawn from 3 up to size
                // / 3 plus a further 1 to 5, so size 96 allows at most 33 to 37 rooms.
                spawner_density = 0.0025f;
                num_tiles_floor = GenerateDungeon(start_x, start_y, size_x / 2, size_y / 2, Global.Random(3, size / 3 + Global.Random(1, 5)), 0, 3, 3, 6, 6);
            }

            Global.loading_string2 = "Writing Map Data";

            // Records the level name, its square and its open-tile count in the running summary,
            // followed by a blank line.
            level_info += Map.Name + Environment.NewLine;
            level_info += "Size X: " + size_x + Environment.NewLine;
            level_info += "Size Y: " + size_y + Environment.NewLine;
            level_info += "Start X: " + start_x + Environment.NewLine;
            level_info += "Start Y: " + start_y + Environment.NewLine;
            level_info += "Num Tiles: " + num_tiles_floor + Environment.NewLine;
            level_info += Environment.NewLine;

            // Spawners are rebuilt from scratch. Their count is the open tiles times the density,
            // truncated: 4000 open tiles gives 40 spawners in a cave and 10 in a dungeon.
            Map.monster_spawners.Clear();
            int visible_monster_count = (int)((float)num_tiles_floor * spawner_density);
            int visible_monster_count2 = 0;

            // The scan below finds the first up-stairs tile, row by row, so that spawners can be
            // kept more than 5 tiles from the entry. Setting j and i to their loop limits ends
            // both loops at once. If no up-stairs is found, stair_x and stair_y stay 0.
            int stair_x = 0;
            int stair_y = 0;

            // Find Stairs Location
            for (i = start_y; i < start_y + size_y; i++)
            {
                for (j = start_x; j < start_x + size_x; j++)
                {
                    if (Map.Layer[j, i] == Map.d["stairs up 1"])
                    {
                        stair_x = j;
                        stair_y = i;
                        j = start_x + size_x;
                        i = start_y + size_y;
                    }
                }
            }

            // Draws random cells from 5 to 245 across the whole grid until the target count is
            // placed. A cell qualifies when its tile is neither solid nor liquid, its overlay is
            // empty and not liquid, and it lies more than 5 tiles from the up-stairs.
            while (true)
            {
                i = Global.Random(5, 245);
                j = Global.Random(5, 245);
                if (!Map.TileInfo(Map.Tile[i, j]).Solid && !Map.TileInfo(Map.Tile[i, j]).Liquid
                    && !Map.TileInfo(Map.Layer[i, j]).Liquid && Map.Layer[i, j] == -1 &&
                    Global.Distance(i, j, stair_x, stair_y) > 5)
                {
                    Map.monster_spawners.Add(new Spawner(i, j));
                    visible_monster_count2++;
                }
                if (visible_monster_count2 == visible_monster_count)
                {
                    break;
                }
            }

            // Save layout, in order: name, one-based level number, player start x and y, then
            // three blocks of 65536 lines each for tiles, overlay and explored state, each written
            // with y outer and x inner. After that come the spawner count and coordinates, then
            // monsters and traps, each preceded by its count. A reader must follow the same order.
            TextWriter tw = new StreamWriter(path);
            tw.WriteLine(Map.Name);
            tw.WriteLine(Map.current_level + 1);            
            tw.WriteLine(Map.player_start_x.ToString());
            tw.WriteLine(Map.player_start_y.ToString());
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(Map.Tile[x, y]);
                }
            }
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(Map.Layer[x, y]);
                }
            }
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    tw.WriteLine(Map.Explored[x, y]);
                }
            }
            tw.WriteLine(Map.monster_spawners.Count);
            for (int k = 0; k < Map.monster_spawners.Count; k++)
            {
                tw.WriteLine(Map.monster_spawners.ElementAt(k).LocationX);
                tw.WriteLine(Map.monster_spawners.ElementAt(k).LocationY);
            }
            tw.WriteLine(Map.monsters.Count);
            for (int k = 0; k < Map.monsters.Count; k++)
            {
                Map.monsters.ElementAt(k).Write(tw);
            }
            tw.WriteLine(Map.traps.Count);
            for (int k = 0; k < Map.traps.Count; k++)
            {
                Map.traps[k].Write(tw);
            }
            tw.Close();
        }

        /// <summary>
        /// Runs the DungeonGenerator maze on a size_x by size_y cell grid and draws it onto the
        /// tile grid at double scale: cell (cx, cy) becomes tile (offset_x + 2*cx + 1, offset_y +
        /// 2*cy + 1). The even rows and columns between cells stay wall unless a room, passage or
        /// door opens them. Both stairs go on room positions, chests fill 5% of those positions,
        /// and the return value is the number of non-wall tiles.
        /// </summary>
        public static int GenerateDungeon(int start_x, int start_y, int size_x, int size_y, int num_rooms, int door_precentage, int min_room_size_x, int min_room_size_y, int max_room_size_x, int max_room_size_y)
        {
            Global.loading_string2 = "Generating Dungeon";

            Dungeon maze;

            DungeonGenerator.DungeonGenerator generator =
              new DungeonGenerator.DungeonGenerator(size_x, size_y,
                                                 20 + Global.Random(0, 30),
                                                 50 + Global.Random(0, 30),
                                                 80, new RoomGenerator(num_rooms, min_room_size_x, max_room_size_x, min_room_size_y, max_room_size_y));
            maze = generator.Generate();

            int offset_x = start_x;
            int offset_y = start_y;
            // Resets the whole grid to wall, with an empty overlay and unexplored state, so
            // nothing from an earlier level survives outside the drawn rooms and corridors.
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    Map.Tile[x, y] = Map.d[Map.wall_string];
                    Map.Layer[x, y] = -1;
                    Map.Explored[x, y] = Global.UNEXPLORED;
                }
            }

            // Create list containing all floor tiles of dungeon
            List<System.Drawing.Point> start_end_locations = new List<System.Drawing.Point>();

            // Fill all tiles with dungeon/corridor values
            Global.loading_string2 = "Fill tiles with corridor values for each room in dungeon";
            foreach (Room room in maze.Rooms)
            {
                // A room with Bounds.X = 2 and Right = 5 starts at tile 2*2 + 1 = 5 and stops
                // before 5*2 = 10, covering tiles 5 to 9 before the offset. The gap tiles between
                // its cells are filled as well, so the room is one open block.
                System.Drawing.Point roomLocation = new System.Drawing.Point(room.Bounds.Location.X * 2 + 1, room.Bounds.Location.Y * 2 + 1);
                System.Drawing.Point roomSize = new System.Drawing.Point(room.Bounds.Right * 2, room.Bounds.Bottom * 2);
                for (int x = roomLocation.X; x < roomSize.X; x++)
                {
                    for (int y = roomLocation.Y; y < roomSize.Y; y++)
                    {
                        Map.Tile[offset_x + x, offset_y + y] = Map.d[Map.floor_string];
                    }
                }
                // Loop for each cell in a room calculate its global dungeon coordinates and place in list
                foreach (System.Drawing.Point cellLocation in room.CellLocations)
                {
                    // Each position derived from a room cell is kept as a candidate spot for
                    // stairs and chests. Only room cells are stored, so stairs and chests never
                    // land in corridors.
                    start_end_locations.Add(new System.Drawing.Point(offset_x + room.Bounds.Location.X * 2 + 1 + cellLocation.X, offset_y + room.Bounds.Location.Y * 2 + 1 + cellLocation.Y));
                }
            }

            // Loop for each corridor cell and expand it
            Global.loading_string2 = "Loop for each corridor cell and expand it";
            // Each corridor cell opens its centre tile. Each side marked Empty also opens the gap
            // tile one step in that direction, and each Door side opens it and puts a closed door
            // on the overlay. Sides of any other kind keep the wall between cells.
            foreach (System.Drawing.Point corridorCellLocation in maze.CorridorCellLocations)
            {
                System.Drawing.Point location = new System.Drawing.Point(corridorCellLocation.X * 2 + 1, corridorCellLocation.Y * 2 + 1);
                Map.Tile[offset_x + location.X, offset_y + location.Y] = Map.d[Map.floor_string];
                // Depending on the connections of a corridor cell - creating a passageway on right locations
                if (maze[corridorCellLocation].NorthSide == SideType.Empty) Map.Tile[offset_x + location.X, offset_y + location.Y - 1] = Map.d[Map.floor_string];
                if (maze[corridorCellLocation].NorthSide == SideType.Door)
                {
                    Map.Tile[offset_x + location.X, offset_y + location.Y - 1] = Map.d[Map.floor_string];
                    Map.Layer[offset_x + location.X, offset_y + location.Y - 1] = Map.d["door closed"];
                }
                if (maze[corridorCellLocation].SouthSide == SideType.Empty) Map.Tile[offset_x + location.X, offset_y + location.Y + 1] = Map.d[Map.floor_string];
                if (maze[corridorCellLocation].SouthSide == SideType.Door)
                {
                    Map.Tile[offset_x + location.X, offset_y + location.Y + 1] = Map.d[Map.floor_string];
                    Map.Layer[offset_x + location.X, offset_y + location.Y + 1] = Map.d["door closed"];
                }
                if (maze[corridorCellLocation].WestSide == SideType.Empty) Map.Tile[offset_x + location.X - 1, offset_y + location.Y] = Map.d[Map.floor_string];
                if (maze[corridorCellLocation].WestSide == SideType.Door)
                {
                    Map.Tile[offset_x + location.X - 1, offset_y + location.Y] = Map.d[Map.floor_string];
                    Map.Layer[offset_x + location.X - 1, offset_y + location.Y] = Map.d["door closed"];
                }
                if (maze[corridorCellLocation].EastSide == SideType.Empty) Map.Tile[offset_x + location.X + 1, offset_y + location.Y] = Map.d[Map.floor_string];
                if (maze[corridorCellLocation].EastSide == SideType.Door)
                {
                    Map.Tile[offset_x + location.X + 1, offset_y + location.Y] = Map.d[Map.floor_string];
                    Map.Layer[offset_x + location.X + 1, offset_y + location.Y] = Map.d["door closed"];
                }
            }

            // Only a level entered from the surface gets region coordinates, (0, 2); deeper levels
            // pass -1 for both.
            int prev_region_x = -1;
            int prev_region_y = -1;

            if (map_themes[Map.current_theme].level_data[Map.current_level].start_transition_type == (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_REGION)
            {
                prev_region_x = 0;
                prev_region_y = 2;
            }
            else
            {
                prev_region_x = -1;
                prev_region_y = -1;
            }

            // The up-stairs are always placed. The down-stairs are placed only when next_map is
            // not 'none', so the deepest level has no way down.
            PlaceStairsUp(map_themes[Map.current_theme].level_data[Map.current_level].prev_map, map_themes[Map.current_theme].level_data[Map.current_level].next_map, map_themes[Map.current_theme].level_data[Map.current_level].start_transition_type, prev_region_x, prev_region_y, start_end_locations);
            if (map_themes[Map.current_theme].level_data[Map.current_level].next_map != "none")
            {
                PlaceStairsDown(map_themes[Map.current_theme].level_data[Map.current_level].prev_map, map_themes[Map.current_theme].level_data[Map.current_level].next_map, map_themes[Map.current_theme].level_data[Map.current_level].end_transition_type, prev_region_x, prev_region_y, start_end_locations);							
            }

            Global.loading_string2 = "Dungeon Generation Finished";           

            // Count the amount of floors in the entire map.
            int num_tiles = 0;
            // The count runs before RandomizeTiles because that pass shifts tile ids to their
            // variants, after which a wall would no longer equal the base wall id.
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    if (Map.Tile[x, y] != Map.d[Map.wall_string])
                        num_tiles++;
                }
            }

            RandomizeTiles();

            // Chests are 5% of the room positions, truncated: 200 positions give 10 chests and
            // fewer than 20 give none, in which case the guard skips the loop. A position already
            // holding stairs, a door or a chest fails the empty-overlay test and is drawn again.
            int visible_chest_count = (int)((float)(start_end_locations.Count) * 0.05f);
            int visible_chest_count2 = 0;

            if (visible_chest_count > 0)
            {
                while (true)
                {
                    int r = Global.Random(0, start_end_locations.Count - 1);
                    int i = start_end_locations[r].X;
                    int j = start_end_locations[r].Y;
                    if (Map.Layer[i, j] == -1)
                    {
                        // The chest number is drawn from 1 up to current_level + 1, so deeper
                        // levels widen the range of 'treasure chest N' tiles that can appear.
                        int chest_type = Global.Random(1, Map.current_level + 1);
                        Map.Layer[i, j] = Map.d["treasure chest " + chest_type.ToString()];
                        visible_chest_count2++;
                    }
                    if (visible_chest_count2 == visible_chest_count)
                    {
                        break;
                    }
                }
            }

            return num_tiles;
        }

        /// <summary>
        /// Builds one cave level inside the square with a cellular automaton. It then places the
        /// up-stairs, walls off floor that cannot be reached from them and, if enough stays open,
        /// adds the down-stairs, chests, fountains, deposits, mushrooms and traps. A cell becomes
        /// wall when its 3 by 3 block holds at least r1 non-floor cells, or, while gen2 is above 0,
        /// when far_walls is at most r2. The return value counts non-wall tiles in the square, with
        /// liquid counted as open.
        /// </summary>
        public static int GenerateCave(int start_x, int start_y, int size_x, int size_y, int wall_prob, int r1, int r2, int gen, int gen2, bool has_liquid, int num_pools, int wg)
        {
            int i, j;            
            // gen2 counts down together with generations. With gen = 7 and gen2 = 4, the far rule
            // applies in the first four passes and only the near rule in the last three. With gen2
            // = 0, as for large caves, the far rule never applies.
            int generations = gen;
            int num_open_tiles = 0;

            // Generate Blank Map
            for (j = 0; j < 256; j++)
            {
                for (i = 0; i < 256; i++)
                {
                    // Clears every working grid: flag to 0, overlay to -1, map1 to 0 and map2 to
                    // wall. Anything outside the worked square therefore reads as wall in map2.
                    flag[i, j] = 0;
                    Map.Layer[i, j] = -1;
                    map1[i, j] = 0;
                    map2[i, j] = Map.d[Map.wall_string];
                }
            }

            // Generate initial tile pattern
            for (j = start_y; j < start_y + size_y - 1; j++)
            {
                for (i = start_x; i < start_x + size_x - 1; i++)
                {
                    // Seeds the square randomly: a roll of 1 to 100 below wall_prob gives wall.
                    // The loops stop one short of start + size, so the square's last row and
                    // column stay 0 in map1, and the final copy walls them anyway.
                    map1[i, j] = (Global.Random(1, 100) < wall_prob ? Map.d[Map.wall_string] : Map.d[Map.floor_string]);
                }
            }

            // Generate final map
            for (; generations > 0; generations--, gen2--)
            {
                for (j = start_y; j < start_y + size_y - 1; j++)
                {
                    for (i = start_x; i < start_x + size_x - 1; i++)
                    {
                        // near_walls includes the cell itself, so with r1 = 5 a cell turns to wall
                        // when five or more of those nine cells are not floor. Cells outside the
                        // seeded area still hold 0 and count as non-floor.
                        int near_walls = 0, far_walls = 0;

                        for (int k = -1; k <= 1; k++)
                        {
                            for (int k2 = -1; k2 <= 1; k2++)
                            {
                                if (map1[i + k2, j + k] != Map.d[Map.floor_string])
                                    near_walls++;
                            }
                        }

                        for (int k = j - 2; k <= j + 2; k++)
                        {
                            for (int k2 = i - 2; k2 <= i + 2; k2++)
                            {
                                // The four corners of the 5 by 5 window are skipped, leaving 21
                                // cells. Indexes below 0 or past the square's far edge are also
                                // skipped.
                                if (Math.Abs(k - j) == 2 && Math.Abs(k2 - i) == 2)
                                    continue;

                                if (k < 0 || k2 < 0 || k >= start_y + size_y || k2 >= start_x + size_x)
                                    continue;

                                if (map1[k, k2] != Map.d[Map.floor_string])
                                    far_walls++;
                            }
                        }

                        // Either rule alone makes a wall. The second rule only applies while gen2
                        // is still positive, so it acts in the early generations.
                        if (near_walls >= r1 || (gen2 > 0 && far_walls <= r2))
                            map2[i, j] = Map.d[Map.wall_string];
                        else
                            map2[i, j] = Map.d[Map.floor_string];
                    }
                }
                // Copy new map to original array for next generation
                for (j = start_y; j < start_y + size_y - 1; j++)
                {
                    for (i = start_x; i < start_x + size_x - 1; i++)
                    {
                        // Copies the new generation back over the same area that was computed, so
                        // the next pass counts neighbours from a finished generation.
                        map1[i, j] = map2[i, j];
                    }
                }
            }

            // Lakes!
            if (has_liquid)
            {
                // Lake growth is capped at 15% of the square: 100 by 100 gives 1500. Spreading
                // stops only when num_liquid reaches that cap.
                int max_liquid_tiles = (int)((float)(size_x * size_y) * 0.15f);
                int num_liquid = 0;
                for (int a = 0; a < num_pools; a++)
                {
                    // Pools are seeded at random points at least 2 tiles in from the square's near
                    // edges. A seed replaces whatever the cell held, wall included.
                    int pool_x = Global.Random(start_x+2, start_x+size_x-2);
                    int pool_y = Global.Random(start_y+2, start_y+size_y-2);
                    map1[pool_x, pool_y] = Map.d[Map.liquid_string];
                    num_liquid++;
                }
                for (int a = 0; a < wg; a++) // wg is the number of times to loop through the map
                {
                    for (j = start_y; j < start_y + size_y - 1; j++)
                    {
                        for (i = start_x; i < start_x + size_x - 1; i++)
                        {
                            if (map1[i, j] == Map.d[Map.liquid_string])
                            {
                                if (num_liquid < max_liquid_tiles)
                                {                                    
                                    // Each of the four sides spreads on its own roll below 25. The
                                    // scan runs left to right and top to bottom, so liquid added
                                    // to the right or below is visited later in the same pass and
                                    // can spread again before the next pass.
                                    if (Global.Random(1, 100) < 25) map1[i + 1, j] = Map.d[Map.liquid_string];
                                    if (Global.Random(1, 100) < 25) map1[i, j + 1] = Map.d[Map.liquid_string];
                                    if (Global.Random(1, 100) < 25) map1[i, j - 1] = Map.d[Map.liquid_string];
                                    if (Global.Random(1, 100) < 25) map1[i - 1, j] = Map.d[Map.liquid_string];
                                }
                            }
                        }
                    }
                }
            }

            // Copy new map to map array
            for (j = 0; j < 256; j++)
            {
                for (i = 0; i < 256; i++)
                {
                    // Tiles outside the square, and its last row and column, are forced to wall,
                    // giving the cave a closed border. Every tile is also reset to unexplored.
                    if (i < start_x || j < start_y || i >= start_x + size_x - 1 || j >= start_y + size_y - 1)
                        Map.Tile[i, j] = Map.d[Map.wall_string];
                    else
                        Map.Tile[i, j] = map1[j, i];

                    Map.Explored[i, j] = Global.UNEXPLORED;
                }
            }

            int prev_region_x = 0;
            int prev_region_y = 0;

            // Only a level entered from the surface gets region coordinates, (0, 2); deeper levels
            // pass -1 for both.
            if (map_themes[Map.current_theme].level_data[Map.current_level].start_transition_type == (int)Global.TRANSITION_TYPE.UNDERGROUND_TO_REGION)
            {
                prev_region_x = 0;
                prev_region_y = 2;
            }
            else
            {
                prev_region_x = -1;
                prev_region_y = -1;
            }

            // The up-stairs position is also the flood fill seed, so reachability is measured from
            // where the player arrives.
            Point stair_up = PlaceStairsUp(map_themes[Map.current_theme].level_data[Map.current_level].prev_map, map_themes[Map.current_theme].level_data[Map.current_level].next_map, map_themes[Map.current_theme].level_data[Map.current_level].start_transition_type, prev_region_x, prev_region_y, start_x, start_y, size_x, size_y);

            // When has_liquid is true, lake tiles count as passable, so floor joined to the entry
            // only through liquid stays open.
            FloodFill(stair_up.X, stair_up.Y, has_liquid);

            // Fill in unconnected spaces
            for (j = start_y; j < start_y + size_y - 1; j++)
            {
                for (i = start_x; i < start_x + size_x - 1; i++)
                {
                    // Floor that the flood did not reach becomes wall, so every remaining floor
                    // tile connects to the entry. Unreached liquid is left unchanged.
                    if (Map.Tile[i, j] == Map.d[Map.floor_string] && flag[i, j] == 0)
                        Map.Tile[i, j] = Map.d[Map.wall_string];
                }
            }

            Global.loading_string2 = "Calculating open tiles";
            // Count the number of blocks that are not walls.
            for (j = start_y; j < start_y + size_y; j++)
            {
                for (i = start_x; i < start_x + size_x; i++)
                {
                    // This counts the full square including its walled last row and column, but
                    // only non-wall tiles add to the total, so liquid counts as open.
                    if (Map.Tile[i, j] != Map.d[Map.wall_string])
                        num_open_tiles++;
                }
            }

            // A cave under a third open is returned before anything is placed on it, and the caller
            // generates it again.
            if (num_open_tiles < (size_x * size_y) / 3)
                return num_open_tiles;

            // Place the end stairs only if there is a next map
            if (map_themes[Map.current_theme].level_data[Map.current_level].next_map != "none")
            {
                // The cave PlaceStairsDown keeps drawing until it finds a flagged tile that is not
                // solid and does not hold the up-stairs, so the exit lies on ground the flood
                // reached from the entry.
                PlaceStairsDown(map_themes[Map.current_theme].level_data[Map.current_level].prev_map, map_themes[Map.current_theme].level_data[Map.current_level].next_map, map_themes[Map.current_theme].level_data[Map.current_level].end_transition_type, start_x, start_y, size_x, size_y);
                Global.loading_string2 = "StairsDown complete";
            }            

            Global.loading_string2 = "Placing Chests";
            // Chests are 0.0075 per open tile, truncated: 4000 open tiles give 30. The draws cover
            // 10 to 245 on both axes, and only tiles that are neither solid nor liquid, with an
            // empty overlay, take a chest.
            int visible_chest_count = (int)((float)num_open_tiles * 0.0075f);
            int visible_chest_count2 = 0;

            while (true)
            {
                i = Global.Random(10, 245);
                j = Global.Random(10, 245);
                if (!Map.TileInfo(Map.Tile[i, j]).Solid && !Map.TileInfo(Map.Tile[i, j]).Liquid && Map.Layer[i,j] == -1)
                {
                    int chest_type = Global.Random(1, Map.current_level + 1);
                    Map.Layer[i, j] = Map.d["treasure chest " + chest_type.ToString()];
                    visible_chest_count2++;
                }

                if (visible_chest_count2 == visible_chest_count)
                {
                    break;
                }
            }

            Global.loading_string2 = "Placing Fountains";
            // Three kinds of fountain are each placed at most once: energy and health when a roll
            // of 1 to 100 is above 25, and life when it is above 50. Each keeps drawing random
            // cells until one dry, empty floor tile is found.
            int visible_fountain_count = 1;
            int visible_fountain_count2 = 0;

            if (Global.Random(1, 100) > 25)
            {
                while (true)
                {
                    i = Global.Random(10, 245);
                    j = Global.Random(10, 245);
                    if (!Map.TileInfo(Map.Tile[i, j]).Solid && !Map.TileInfo(Map.Tile[i, j]).Liquid && Map.Layer[i, j] == -1)
                    {
                        Map.Layer[i, j] = Map.d["energy fountain"];
                        visible_fountain_count2++;
                    }

                    if (visible_fountain_count2 == visible_fountain_count)
                    {
                        break;
                    }
                }
            }

            // The counters are reset so the next fountain kind gets its own single placement.
            visible_fountain_count = 1;
            visible_fountain_count2 = 0;

            if (Global.Random(1, 100) > 25)
            {
                while (true)
                {
                    i = Global.Random(10, 245);
                    j = Global.Random(10, 245);
                    if (!Map.TileInfo(Map.Tile[i, j]).Solid && !Map.TileInfo(Map.Tile[i, j]).Liquid && Map.Layer[i, j] == -1)
                    {
                        Map.Layer[i, j] = Map.d["health fountain"];
                        visible_fountain_count2++;
                    }

                    if (visible_fountain_count2 == visible_fountain_count)
                    {
                        break;
                    }
                }
            }

            visible_fountain_count = 1;
            visible_fountain_count2 = 0;

            if (Global.Random(1, 100) > 50)
            {
                while (true)
                {
                    i = Global.Random(10, 245);
                    j = Global.Random(10, 245);
                    if (!Map.TileInfo(Map.Tile[i, j]).Solid && !Map.TileInfo(Map.Tile[i, j]).Liquid && Map.Layer[i, j] == -1)
                    {
                        Map.Layer[i, j] = Map.d["life fountain"];
                        visible_fountain_count2++;
                    }

                    if (visible_fountain_count2 == visible_fountain_count)
                    {
                        break;
                    }
                }
            }

            // Metal/Gem Deposit Alg
            Global.loading_string2 = "Placing deposits";            
            // Deposits go only into solid rock, so they never compete for the floor tiles used by
            // chests and fountains.
            PlaceDeposits();

            /* Create Mushroom Forest! */
            Global.loading_string2 = "Placing mushrooms";
            // Mushrooms are tried only inside the central square from 100 to 150 on both axes. A
            // draw that hits a solid or liquid tile or a filled overlay is dropped, not retried,
            // so fewer than num_mushrooms can appear.
            int num_mushrooms = Global.Random(10, 30);
            int rand_x, rand_y;

            for (int a = 0; a < num_mushrooms; a++)
            {
                rand_x = Global.Random(100, 150);
                rand_y = Global.Random(100, 150);
                if (!Map.TileInfo(Map.Tile[rand_x, rand_y]).Solid
                        && !Map.TileInfo(Map.Tile[rand_x, rand_y]).Liquid
                        && Map.Layer[rand_x, rand_y] == -1)
                {
                    Map.Layer[rand_x, rand_y] = Map.d["mushroom"];
                }
            }

            /* Place Traps */
            Global.loading_string2 = "Placing traps";
            // The trap list is emptied first because it holds the current level's traps. Between 5
            // and 25 are then placed on dry floor with an empty overlay, and the loop retries
            // until that count is reached.
            Map.traps.Clear();
            int num_traps = Global.Random(5, 25);
            int num_traps2 = 0;
            while (true)
            {
                i = Global.Random(10, 245);
                j = Global.Random(10, 245);
                if (!Map.TileInfo(Map.Tile[i, j]).Solid && !Map.TileInfo(Map.Tile[i, j]).Liquid
                    && Map.Layer[i, j] == -1)
                {
                    // GenerateTrap only appends to Map.traps and leaves the overlay unchanged, so
                    // a later draw can land on the same tile.
                    GenerateTrap(i, j);
                    num_traps2++;
                }
                if (num_traps2 == num_traps)
                {
                    break;
                }
            }

            Global.loading_string2 = "Randomizing Tiles";
            // Runs last, after every comparison in this method against base wall, floor and liquid
            // ids, because it shifts tiles to their variant ids.
            RandomizeTiles();

            Global.loading_string2 = "Cave Generation complete";

            return num_open_tiles;
        }

        /// <summary>
        /// Picks one of seven trap kinds, cases 0 to 6, and appends it to Map.traps at (x, y). The
        /// kinds share all arguments except the name, the number following 1, 4, and the first
        /// value of the Rectangle; what each argument means is defined by the Trap constructor.
        /// </summary>
        public static void GenerateTrap(int x, int y)
        {
            /* A trap has 
             * -trigger radius, 
             * -timer, 
             * -trap type, 
             * -effect type, 
             * -effect magnitude, 
             * -invisible? 
             * -rarity */
            int r = Global.Random(0, 6);

            Trap trap = new Trap();
            switch (r)
            {
                // Pit Trap
                case 0:                    
                    trap = new Trap("Pit Trap", x, y, 1, 4, 0, 1, 10, new Rectangle(13, 30, 32, 32));
                    break;
                // Arrow Trap
                case 1:
                    trap = new Trap("Arrow Trap", x, y, 1, 4, 2, 1, 10, new Rectangle(14, 30, 32, 32));
                    break;
                // Acid Trap
                case 2:
                    trap = new Trap("Acid Trap", x, y, 1, 4, 7, 1, 10, new Rectangle(15, 30, 32, 32));
                    break;
                // Crossbow Trap
                case 3:
                    trap = new Trap("Crossbow Trap", x, y, 1, 4, 2, 1, 10, new Rectangle(17, 30, 32, 32));
                    break;
                // Blade Trap
                case 4:
                    trap = new Trap("Blade Trap", x, y, 1, 4, 1, 1, 10, new Rectangle(18, 30, 32, 32));
                    break;
                // Poison Trap
                case 5:
                    trap = new Trap("Poison Trap", x, y, 1, 4, 8, 1, 10, new Rectangle(19, 30, 32, 32));
                    break;
                // Fire Trap
                case 6:
                    trap = new Trap("Fire Trap", x, y, 1, 4, 4, 1, 10, new Rectangle(20, 30, 32, 32));
                    break;
            }

            Map.traps.Add(trap);
        }

        /// <summary>
        /// Returns a metal deposit tile id weighted by depth, keyed on Map.current_level from 0 to
        /// 3. Any other level returns 0. At level index 0 the roll is 1 to 16: a 5 gives coal, 10
        /// gives copper and 14 gives tin.
        /// </summary>
        public static int GetMetalType()
        {
            int deposit_type = 0;
            int rand = 0;

            switch (Map.current_level)
            {
                // Level 1: 50% Coal
                // 25% Copper
                // 25% Tin
                case 0:
                    rand = Global.Random(1, 16);
                    if (rand >= 1 && rand <= 8) deposit_type = Map.d["coal deposit"];
                    else if (rand >= 9 && rand <= 12) deposit_type = Map.d["copper deposit"];
                    else if (rand >= 13 && rand <= 16) deposit_type = Map.d["tin deposit"];
                    break;
                // Level 2: 45 - Coal
                // 22.5 - Copper
                // 22 Tin
                // 5 Iron
                // 5 Silver                    
                case 1:
                    // Level index 1 widens the roll to 18, so values 17 and 18 reach the branches
                    // beyond tin.
                    rand = Global.Random(1, 18);
                    if (rand >= 1 && rand <= 8) deposit_type = Map.d["coal deposit"];
                    else if (rand >= 9 && rand <= 12) deposit_type = Map.d["copper deposit"];
                    else if (rand >= 13 && rand <= 16) deposit_type = Map.d["tin deposit"];
                    else if (rand >= 17 && rand <= 18) deposit_type = Map.d["iron deposit"];
                    else if (rand >= 18 && rand <= 19) deposit_type = Map.d["silver deposit"];
                    break;
                // Level 3: 40% Coal
                // 20% Copper
                // 20% Tin
                // 5% Iron
                // 5% Silver
                // 5% Gold
                // 5% Arcanite
                case 2:
                    rand = Global.Random(1, 20);
                    if (rand >= 1 && rand <= 8) deposit_type = Map.d["coal deposit"];
                    else if (rand >= 9 && rand <= 12) deposit_type = Map.d["copper deposit"];
                    else if (rand >= 13 && rand <= 16) deposit_type = Map.d["tin deposit"];
                    else if (rand >= 17 && rand <= 18) deposit_type = Map.d["iron deposit"];
                    else if (rand >= 18 && rand <= 19) deposit_type = Map.d["silver deposit"];
                    else if (rand == 19) deposit_type = Map.d["gold deposit"];
                    else if (rand == 20) deposit_type = Map.d["arcanite deposit"];
                    break;
                // Level 4: 33% Coal
                // 15% Copper
                // 15% Tin
                // 5% Iron
                // 5% Silver
                // 5% Gold
                // 5% Arcanite
                // 5% Platinum
                case 3:
                    // Level index 3 widens the roll to 24, so coal's eight values fall to a third
                    // of the range, and the single value 24 gives platinum.
                    rand = Global.Random(1, 24);
                    if (rand >= 1 && rand <= 8) deposit_type = Map.d["coal deposit"];
                    else if (rand >= 9 && rand <= 12) deposit_type = Map.d["copper deposit"];
                    else if (rand >= 13 && rand <= 16) deposit_type = Map.d["tin deposit"];
                    else if (rand >= 17 && rand <= 18) deposit_type = Map.d["iron deposit"];
                    else if (rand >= 18 && rand <= 19) deposit_type = Map.d["silver deposit"];
                    else if (rand >= 20 && rand <= 21) deposit_type = Map.d["gold deposit"];
                    else if (rand >= 22 && rand <= 23) deposit_type = Map.d["arcanite deposit"];
                    else if (rand == 24) deposit_type = Map.d["platinum deposit"];
                    break;
            }

            return deposit_type;
        }

        /// <summary>
        /// Works like GetMetalType but with gem deposits. At level index 0 the roll is 1 to 14:
        /// mana crystal and plain crystal take five values each, about 36%, and bloodstone and
        /// topaz two each, about 14%. Other level indexes return 0.
        /// </summary>
        public static int GetGemType()
        {
            int deposit_type = 0;
            int rand = 0;

            switch (Map.current_level)
            {
                // Level 1: 35% Mana
                // 35% Energy
                // 15% Bloodstone
                // 15% Topaz
                case 0:
                    rand = Global.Random(1, 14);
                    if (rand >= 1 && rand <= 5) deposit_type = Map.d["mana crystal deposit"];
                    else if (rand >= 6 && rand <= 10) deposit_type = Map.d["crystal deposit"];
                    else if (rand >= 11 && rand <= 12) deposit_type = Map.d["bloodstone deposit"];
                    else if (rand >= 13 && rand <= 14) deposit_type = Map.d["topaz deposit"];
                    break;
                // Level 2: 
                case 1:
                    // Level index 1 rolls 1 to 18, adding moonstone on 15 and 16 and sunstone on
                    // 17 and 18.
                    rand = Global.Random(1, 18);
                    if (rand >= 1 && rand <= 5) deposit_type = Map.d["mana crystal deposit"];
                    else if (rand >= 6 && rand <= 10) deposit_type = Map.d["crystal deposit"];
                    else if (rand >= 11 && rand <= 12) deposit_type = Map.d["bloodstone deposit"];
                    else if (rand >= 13 && rand <= 14) deposit_type = Map.d["topaz deposit"];
                    else if (rand >= 15 && rand <= 16) deposit_type = Map.d["moonstone deposit"];
                    else if (rand >= 17 && rand <= 18) deposit_type = Map.d["sunstone deposit"];
                    break;
                // Level 3:
                case 2:
                    // Level index 2 rolls 1 to 19: mana and plain crystal fall to four values
                    // each, bloodstone rises to four, and amethyst takes the single value 19.
                    rand = Global.Random(1, 19);
                    if (rand >= 1 && rand <= 4) deposit_type = Map.d["mana crystal deposit"];
                    else if (rand >= 5 && rand <= 8) deposit_type = Map.d["crystal deposit"];
                    else if (rand >= 9 && rand <= 12) deposit_type = Map.d["bloodstone deposit"];
                    else if (rand >= 13 && rand <= 14) deposit_type = Map.d["topaz deposit"];
                    else if (rand >= 15 && rand <= 16) deposit_type = Map.d["moonstone deposit"];
                    else if (rand >= 17 && rand <= 18) deposit_type = Map.d["sunstone deposit"];
                    else if (rand == 19) deposit_type = Map.d["amethyst deposit"];
                    break;
                // Level 4:
                case 3:
                    // Level index 3 rolls 1 to 20, keeping the level 2 split and giving 20 to
                    // emerald.
                    rand = Global.Random(1, 20);
                    if (rand >= 1 && rand <= 4) deposit_type = Map.d["mana crystal deposit"];
                    else if (rand >= 5 && rand <= 8) deposit_type = Map.d["crystal deposit"];
                    else if (rand >= 9 && rand <= 12) deposit_type = Map.d["bloodstone deposit"];
                    else if (rand >= 13 && rand <= 14) deposit_type = Map.d["topaz deposit"];
                    else if (rand >= 15 && rand <= 16) deposit_type = Map.d["moonstone deposit"];
                    else if (rand >= 17 && rand <= 18) deposit_type = Map.d["sunstone deposit"];
                    else if (rand == 19) deposit_type = Map.d["amethyst deposit"];
                    else if (rand == 20) deposit_type = Map.d["emerald deposit"];
                    break;
            }

            return deposit_type;
        }

        /// <summary>
        /// Seeds 200 ore or gem clusters in solid rock. A seed is a random tile that is solid, not
        /// liquid, and has an empty overlay. A roll below 70 makes it metal with a radius of 1 to
        /// 4; otherwise it is a gem with a radius of 1 to 2. Every solid, empty cell in the square
        /// of that radius then takes the same deposit on a roll below 50, so a radius 2 seed can
        /// cover up to 25 cells.
        /// </summary>
        public static void PlaceDeposits()
        {
            int seed_x = 0, seed_y = 0, num_deposits = 0, radius = 0;
            int max_deposits = 200;
            
            while (true)
            {
                // Seeds come from 10 to 245 and the radius is at most 4, so every cluster cell
                // lies within 6 to 249, inside the 256 grid.
                seed_x = Global.Random(10, 245);
                seed_y = Global.Random(10, 245);
                if (Map.TileInfo(Map.Tile[seed_x, seed_y]).Solid && !Map.TileInfo(Map.Tile[seed_x, seed_y]).Liquid && Map.Layer[seed_x, seed_y] == -1)
                {
                    int fill_type = 0;
                    if (Global.Random(1, 100) < 70)
                    {
                        fill_type = GetMetalType();
                        radius = Global.Random(1, 4);
                    }
                    else
                    {
                        fill_type = GetGemType();
                        radius = Global.Random(1, 2);
                    }
                    Map.Layer[seed_x, seed_y] = fill_type;
                    num_deposits++;
                    for (int a = -radius; a <= radius; a++)
                    {
                        for (int b = -radius; b <= radius; b++)
                        {
                            if (Map.TileInfo(Map.Tile[seed_x + a, seed_y + b]).Solid && !Map.TileInfo(Map.Tile[seed_x + a, seed_y + b]).Liquid
                                && Map.Layer[seed_x + a, seed_y + b] == -1)
                            {
                                if (Global.Random(1, 100) < 50) Map.Layer[seed_x + a, seed_y + b] = fill_type;
                            }
                        }
                    }
                }
                // Only seeds count toward the 200; the cells added around them do not.
                if (num_deposits >= max_deposits) break;
            }
        }

        /// <summary>
        /// Marks a tile with flag = 1 and recurses into all eight neighbours, so diagonal steps
        /// join areas too. A tile is entered only if it is floor, or liquid when liquid is true,
        /// and not already marked. The mark is set before recursing, which stops any tile from
        /// being visited twice. Walls stop the spread, and GenerateCave leaves everything outside
        /// its square as wall.
        /// </summary>
        public static void FloodFill(int x, int y, bool liquid)
        {
            if ((Map.Tile[x, y] == Map.d[Map.floor_string] || (liquid && Map.Tile[x, y] == Map.d[Map.liquid_string])) && flag[x, y] != 1) flag[x, y] = 1;
            else return;
            FloodFill(x + 1, y, liquid);
            FloodFill(x - 1, y, liquid);
            FloodFill(x, y + 1, liquid);
            FloodFill(x, y - 1, liquid);
            FloodFill(x + 1, y + 1, liquid);
            FloodFill(x - 1, y - 1, liquid);
            FloodFill(x + 1, y - 1, liquid);
            FloodFill(x - 1, y + 1, liquid);
        }

        public static void RandomizeTiles()
        {
            // Randomize Tiles (Using Different versions of the same tile)
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    // Adds a random offset of 0 to GroupSize - 1 to each tile id to pick one of
                    // that tile's variants, which relies on variants having consecutive ids after
                    // the base. Running it again on the same grid would add a second offset on top
                    // of the first.
                    Map.Tile[x, y] += Global.Random(0, Map.TileInfo(Map.Tile[x, y]).GroupSize - 1);
                }
            }
        }

        /// <summary>
        /// Dungeon version. It puts the up-stairs on a random room position and forces the tile
        /// underneath to floor. It then looks for the previous map's transition into this map,
        /// points that transition at the new stairs, and adds a reverse transition pointing back at
        /// its source. If no such transition exists, the stairs are placed but no transition is
        /// added.
        /// </summary>
        public static void PlaceStairsUp(string previous_map, string next_map, int transition_type, int region_x, int region_y, List<System.Drawing.Point> locations)
        {
            Transition t = new Transition();

            // locations must hold at least one position for this draw to have a range.
            int r = Global.Random(0, locations.Count-1);
            int x = locations[r].X;
            int y = locations[r].Y;

            Global.loading_string2 = "Start Position Found - " + x.ToString() + "/" + y.ToString();

            Map.Layer[x, y] = Map.d["stairs up 1"];
            Map.Tile[x, y] = Map.d[Map.floor_string];

            t.map_name = Map.Name;
            t.transition_to_map = previous_map;
            t.location_x = x;
            t.location_y = y;
            t.to_region_x = region_x;
            t.to_region_y = region_y;
            t.type = transition_type;

            // The match uses the current theme level's prev_map, which is the same name the caller
            // passes as previous_map.
            for (int i = 0; i < World.transitions.Count; i++)
            {
                if (World.transitions.ElementAt(i).map_name == map_themes[Map.current_theme].level_data[Map.current_level].prev_map &&
                    World.transitions.ElementAt(i).transition_to_map == Map.Name)
                {
                    Global.loading_string2 = "Updating entrance " + i + "/" + World.transitions.Count;
                    World.transitions.ElementAt(i).transition_to_x = x;
                    World.transitions.ElementAt(i).transition_to_y = y;
                    // The reverse link targets the previous map's stair tile, read from that
                    // transition's own location.
                    t.transition_to_x = World.transitions.ElementAt(i).location_x;
                    t.transition_to_y = World.transitions.ElementAt(i).location_y;
                    World.transitions.Add(t);
                    break;
                }
            }
        }

        /// <summary>
        /// Dungeon version. It draws room positions until one does not hold the up-stairs, puts the
        /// down-stairs there on floor, and records a transition to next_map. locations must contain
        /// a position other than the up-stairs for the loop to finish.
        /// </summary>
        public static void PlaceStairsDown(string previous_map, string next_map, int transition_type, int region_x, int region_y, List<System.Drawing.Point> locations)
        {
            Transition t = new Transition();

            // The down-stairs must not land on the up-stairs cell, as in the cave overload.
            int r, x, y;
            do
            {
                r = Global.Random(0, locations.Count - 1);
                x = locations[r].X;
                y = locations[r].Y;
            }
            while (Map.Layer[x, y] == Map.d["stairs up 1"]);

            Global.loading_string2 = "End Position Found  - " + x.ToString() + "/" + y.ToString();
            Map.Layer[x, y] = Map.d["stairs down 1"];
            Map.Tile[x, y] = Map.d[Map.floor_string];

            Global.loading_string2 = "Stairs placed at " + x.ToString() + "/" + y.ToString();

            t.map_name = Map.Name;
            t.transition_to_map = next_map;
            t.location_x = x;
            t.location_y = y;
            // Down-stairs never lead to a region, so both region coordinates are -1.
            t.to_region_x = -1;
            t.to_region_y = -1;
            t.type = transition_type;

            // Since we don't know where the stairs will be down to yet
            // make the default transition location the same as the currnet map,
            // and change it in a later step.
            t.transition_to_x = x;
            t.transition_to_y = y;
            // When the next level is generated, its PlaceStairsUp finds this entry by map_name and
            // transition_to_map and replaces transition_to_x and transition_to_y with that level's
            // up-stairs position.
            World.transitions.Add(t);
            Global.loading_string2 = "Transistion Added - " + t.map_name + "," + t.transition_to_map;
        }

        /// <summary>
        /// Cave version. It draws random positions from start to start + size on each axis until
        /// both the tile and the overlay are non-solid, then puts the up-stairs on the overlay.
        /// Liquid in the 3 by 3 block around it becomes floor, so the entry is never in or beside a
        /// lake. Transition linking works as in the dungeon version. The returned position is where
        /// GenerateCave starts its flood fill.
        /// </summary>
        public static Point PlaceStairsUp(string previous_map, string next_map, int transition_type, int region_x, int region_y, int start_x, int start_y, int size_x, int size_y)
        {
            Global.loading_string2 = "Placing Start Position";
            Point position = Point.Zero;
            int x = 0, y = 0;            
            Transition t = new Transition();                

            while(true)
            {
                x = Global.Random(start_x, start_x + size_x);
                y = Global.Random(start_y, start_y + size_y);
                if (!Map.TileInfo(Map.Tile[x, y]).Solid && !Map.TileInfo(Map.Layer[x, y]).Solid)
                {
                    Global.loading_string2 = "Start Position Found - " + x.ToString() + "/" + y.ToString();
                    Map.Layer[x, y] = Map.d["stairs up 1"];
                    position.X = x;
                    position.Y = y;
                    // Turning a liquid centre tile into floor also ensures FloodFill, which only
                    // enters floor or liquid, can start from this position whatever has_liquid is.
                    if (Map.TileInfo(Map.Tile[x, y]).Liquid) Map.Tile[x, y] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x + 1, y]).Liquid) Map.Tile[x + 1, y] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x - 1, y]).Liquid) Map.Tile[x - 1, y] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x, y + 1]).Liquid) Map.Tile[x, y + 1] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x, y - 1]).Liquid) Map.Tile[x, y - 1] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x + 1, y + 1]).Liquid) Map.Tile[x + 1, y + 1] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x - 1, y - 1]).Liquid) Map.Tile[x - 1, y - 1] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x + 1, y - 1]).Liquid) Map.Tile[x + 1, y - 1] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x - 1, y + 1]).Liquid) Map.Tile[x - 1, y + 1] = Map.d[Map.floor_string];
                    t.map_name = Map.Name;
                    t.transition_to_map = previous_map;                    
                    t.location_x = x;
                    t.location_y = y;
                    t.to_region_x = region_x;
                    t.to_region_y = region_y;
                    t.type = transition_type;                    
                    break;
                }
            }

            // Links this level to the down-stairs transition left by the level above, as in the
            // dungeon version. On the first level the search looks for a transition from
            // 'region02' into this map.
            for (int i = 0; i < World.transitions.Count; i++)
            {
                if (World.transitions.ElementAt(i).map_name == previous_map &&
                    World.transitions.ElementAt(i).transition_to_map == Map.Name)
                {
                    Global.loading_string2 = "Updating entrance " + i + "/" + World.transitions.Count;
                    World.transitions.ElementAt(i).transition_to_x = x;
                    World.transitions.ElementAt(i).transition_to_y = y;
                    t.transition_to_x = World.transitions.ElementAt(i).location_x;
                    t.transition_to_y = World.transitions.ElementAt(i).location_y;
                    World.transitions.Add(t);
                    break;
                }
            }        

            return position;
        }

        /// <summary>
        /// Cave version. It matches the up-stairs placement, but the tile must also be flagged by
        /// FloodFill and must not hold the up-stairs, so it has to run after FloodFill within the
        /// same GenerateCave call. Surrounding liquid is cleared the same way, and a transition to
        /// next_map is added with a placeholder target.
        /// </summary>
        public static void PlaceStairsDown(string previous_map, string next_map, int transition_type, int start_x, int start_y, int size_x, int size_y)
        {
            Global.loading_string2 = "Placing End Position";
            int x = 0, y = 0;
            Transition t = new Transition();

            while(true)
            {
                // Check to see if there already is a stairs up tile on the space
                x = Global.Random(start_x, start_x + size_x);
                y = Global.Random(start_y, start_y + size_y);

                // The down-stairs must not land on the up-stairs tile, and must be on a tile the flood
                // from the up-stairs reached. The other placement rules match PlaceStairsUp.
                if (!Map.TileInfo(Map.Tile[x, y]).Solid && !Map.TileInfo(Map.Layer[x, y]).Solid && Map.Layer[x,y] != Map.d["stairs up 1"] && flag[x, y] == 1)
                {
                    Global.loading_string2 = "End Position Found - " + x.ToString() + "/" + y.ToString();
                    Map.Layer[x, y] = Map.d["stairs down 1"];

                    Global.loading_string2 = "Stairs placed at " + x.ToString() + "/" + y.ToString();
                    if (Map.TileInfo(Map.Tile[x, y]).Liquid) Map.Tile[x, y] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x + 1, y]).Liquid) Map.Tile[x + 1, y] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x - 1, y]).Liquid) Map.Tile[x - 1, y] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x, y + 1]).Liquid) Map.Tile[x, y + 1] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x, y - 1]).Liquid) Map.Tile[x, y - 1] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x + 1, y + 1]).Liquid) Map.Tile[x + 1, y + 1] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x - 1, y - 1]).Liquid) Map.Tile[x - 1, y - 1] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x + 1, y - 1]).Liquid) Map.Tile[x + 1, y - 1] = Map.d[Map.floor_string];
                    if (Map.TileInfo(Map.Tile[x - 1, y + 1]).Liquid) Map.Tile[x - 1, y + 1] = Map.d[Map.floor_string];
                    // The new level's PlaceStairsUp later replaces the placeholder target with its
                    // own up-stairs position.
                    t.map_name = Map.Name;
                    t.transition_to_map = next_map;
                    t.location_x = x;
                    t.location_y = y;
                    t.to_region_x = -1;
                    t.to_region_y = -1;
                    t.type = transition_type;

                    // Since we don't know where the stairs will be down to yet
                    // make the default transition location the same as the currnet map,
                    // and change it in a later step.
                    t.transition_to_x = x;
                    t.transition_to_y = y;
                    World.transitions.Add(t);
                    Global.loading_string2 = "Transition created";
                    break;
                }
            }
        }

        /// <summary>
        /// Lays out a walled town on a scratch canvas with its gate on the top edge. It then copies
        /// the canvas into Map.Tile and Map.Layer, flipped or transposed so the gate faces a
        /// randomly chosen side. sx, sy, width and height bound the walled area, and r_x and r_y
        /// are the region coordinates stored in the gate's exit transitions. NPCs and items are
        /// placed in canvas coordinates and moved with the copy; the result is saved to
        /// Data/Maps/Towns/&lt;Map.Name&gt;.dat.
        /// </summary>
        public static void GenerateTown(int sx, int sy, int width, int height, int r_x, int r_y)
        {            
            Global.loading_string = "Generating Town - " + Map.Name;
            int gate_pos_dir = 0;
            // A roll of 1 to 4 picks direction code 0, 4, 2 or 6. The copy step treats 0 as
            // unchanged, 4 as a vertical flip, 2 as a flip across the anti-diagonal, mapping (i,
            // j) to (255 - j, 255 - i), and 6 as a transpose.
            switch(Global.Random(1,4))
            {
                case 1:
                    gate_pos_dir = 0;
                    break;
                case 2:
                    gate_pos_dir = 4;
                    break;
                case 3:
                    gate_pos_dir = 2;
                    break;
                case 4:
                    gate_pos_dir = 6;
                    break;
            }
            int[,] tiles_array = new int[256, 256];
            int[,] layer_array = new int[256, 256];

            // Both lists are cleared here because BuildShop, BuildGate and PlaceNPC add to them
            // while the town is built.
            Map.npcs.Clear();
            Map.ground_items.Clear();

            // Generate Blank Map
            for (int j2 = 0; j2 < 256; j2++)
            {
                for (int i2 = 0; i2 < 256; i2++)
                {
                    tiles_array[i2, j2] = Map.d["grass"];
                    layer_array[i2, j2] = -1;
                }
            }
            // sx2 is the column of the gate road and sy2 the row of the main road. Each is at
            // least 20 tiles inside the town bounds, leaving room for the shops on both sides of
            // the crossing.
            int sx2 = Global.Random(sx + 20, sx + width - 20);
            int sy2 = Global.Random(sy + 20, sy + height - 20);

            // The start point is the road crossing (sx2, sy2), passed through the same transform
            // as the canvas copy. For direction 2 with sx2 = 100 and sy2 = 120, the player starts
            // at (255 - 120, 255 - 100) = (135, 155).
            if (gate_pos_dir == 0)
            {
                Map.player_start_x = sx2;
                Map.player_start_y = sy2;                
            }
            else if (gate_pos_dir == 4)
            {
                Map.player_start_x = sx2;
                Map.player_start_y = 255 - sy2;
            }
            else if (gate_pos_dir == 2)
            {
                Map.player_start_x = 255 - sy2;
                Map.player_start_y = 255 - sx2;
            }
            else if (gate_pos_dir == 6)
            {
                Map.player_start_x = sy2;
                Map.player_start_y = sx2;
            }            
            
            // Lay a road lined with trees from the gate to the main road
            int gate_len = 200;
            // The gate road is three tiles wide and runs down from gate row sy. gate_len is only
            // an upper bound; the early break ends the road once it passes sy2 + 1, where it meets
            // the main road.
            int i = sx2;
            int j = sy;
            int k = gate_len;

            for (int a = 0; a < k; a++)
            {
                if (j + a > sy2 + 1)
                {
                    break;
                }

                // A roll above 75 plants a tree two tiles out on each side. Adding 0 or 1 to 'tree
                // dec' picks one of two tree tiles.
                if(Global.Random(1,100) > 75) layer_array[i - 2, j + a] = Map.d["tree dec"] + Global.Random(0, 1);

                tiles_array[i - 1, j + a] = Map.d["dirt floor"];
                tiles_array[i, j + a] = Map.d["dirt floor"];
                tiles_array[i + 1, j + a] = Map.d["dirt floor"];

                if (Global.Random(1, 100) > 75) layer_array[i + 2, j + a] = Map.d["tree dec"] + Global.Random(0, 1);
            }

            // Lay the main road across the town
            i = sx;
            // The main road spans the full width on rows sy2 - 1 to sy2 + 1 and clears their
            // overlay, removing any gate-road trees that land on it.
            j = sy2;
            k = width;

            for (int a = 0; a < k; a++)
            {
                tiles_array[i + a, j - 1] = Map.d["dirt floor"];
                tiles_array[i + a, j] = Map.d["dirt floor"];
                tiles_array[i + a, j + 1] = Map.d["dirt floor"];
                layer_array[i + a, j - 1] = -1;
                layer_array[i + a, j] = -1;
                layer_array[i + a, j + 1] = -1;

                // Trees along the road edges are planted only on grass, so they never cover the
                // gate road's dirt.
                if (tiles_array[i + a, j - 2] == Map.d["grass"] && Global.Random(1, 100) > 75) layer_array[i + a, j - 2] = Map.d["tree dec"] + Global.Random(0, 1);
                if (tiles_array[i + a, j + 2] == Map.d["grass"] && Global.Random(1, 100) > 75) layer_array[i + a, j + 2] = Map.d["tree dec"] + Global.Random(0, 1);              
            }

            // Surround the town with walls
            for (int j2 = 0; j2 < 256; j2++)
            {
                for (int i2 = 0; i2 < 256; i2++)
                {
                    // Every tile on or outside the bounds becomes gray wall with an empty overlay,
                    // including row sy. The gate road's first row is therefore walled until
                    // BuildGate replaces its middle three tiles.
                    if(j2 <= sy || j2 >= sy + height || i2 <= sx || i2 >= sx + width)
                    {                            
                        tiles_array[i2,j2] = Map.d["gray wall"];
                        layer_array[i2,j2] = -1;
                    }
                }
            }

            // Four shop types are drawn without replacement, so each appears once, in random
            // order. All four sit above the main road with their bottom wall at row sy2 - 3. The
            // first ends three tiles left of column sx2, the second ends three tiles left of the
            // first, the third starts at sx2 + 3, and the fourth starts two tiles right of the
            // third's right wall.
            List<int> check = new List<int>();
            check.Add((int)Global.SHOP_TYPE.GENERAL);
            check.Add((int)Global.SHOP_TYPE.ARMORER);
            check.Add((int)Global.SHOP_TYPE.WEAPONSMITH);
            check.Add((int)Global.SHOP_TYPE.SAGE);
            int width_temp = 0;            

            int r1 = Global.Random(0, check.Count - 1);
            int shop_type = check[r1];
            check.RemoveAt(r1);

            // Sizes come from the room_info entry for this shop type, so the shop's width and
            // height depend on which type was drawn.
            int size_x = Global.Random(room_info[shop_type].min_size_x, room_info[shop_type].max_size_x);
            int size_y = Global.Random(room_info[shop_type].min_size_y, room_info[shop_type].max_size_y);

            int i_o = 0;
            int j_o = 0; 
            // With size_y = 8 and sy2 = 120, j_o = 109. The bottom wall and door are then on row
            // 117, the dirt step on 118, and the road on 119 to 121.
            j_o = sy2 - size_y - 3;

            i_o = sx2-(size_x+3);

            BuildShop(shop_type, i_o, j_o, size_x, size_y, 4, ref tiles_array, ref layer_array);            
            
            r1 = Global.Random(0, check.Count - 1);
            shop_type = check[r1];
            check.RemoveAt(r1);

            size_x = Global.Random(room_info[shop_type].min_size_x, room_info[shop_type].max_size_x);
            size_y = Global.Random(room_info[shop_type].min_size_y, room_info[shop_type].max_size_y);
            
            j_o = sy2 - size_y - 3;
            // i_o moves left by the new width plus 3, which leaves a two-tile gap between the
            // second shop's right wall and the first shop's left wall.
            i_o -= size_x + 3;

            BuildShop(shop_type, i_o, j_o, size_x, size_y, 4, ref tiles_array, ref layer_array);

            r1 = Global.Random(0, check.Count - 1);
            shop_type = check[r1];
            check.RemoveAt(r1);

            size_x = Global.Random(room_info[shop_type].min_size_x, room_info[shop_type].max_size_x);
            size_y = Global.Random(room_info[shop_type].min_size_y, room_info[shop_type].max_size_y);

            j_o = sy2 - size_y - 3;
            // The third shop starts three tiles right of sx2, mirroring the gap on the left.
            i_o = sx2 + 3;

            BuildShop(shop_type, i_o, j_o, size_x, size_y, 4, ref tiles_array, ref layer_array);

            // Keeps the third shop's width so the fourth can start right after it.
            width_temp = size_x;

            r1 = Global.Random(0, check.Count - 1);
            shop_type = check[r1];
            check.RemoveAt(r1);

            size_x = Global.Random(room_info[shop_type].min_size_x, room_info[shop_type].max_size_x);
            size_y = Global.Random(room_info[shop_type].min_size_y, room_info[shop_type].max_size_y);

            j_o = sy2 - size_y - 3;
            // Adding width_temp + 2 puts the fourth shop's left wall two tiles past the third's
            // right wall.
            i_o += width_temp + 2;

            BuildShop(shop_type, i_o, j_o, size_x, size_y, 4, ref tiles_array, ref layer_array);            

            // Build the crafting hall
            size_x = Global.Random(room_info[shop_type].min_size_x, room_info[shop_type].max_size_x);
            size_y = Global.Random(room_info[shop_type].min_size_y, room_info[shop_type].max_size_y);

            // The crafting hall sits below the main road with its top wall at row sy2 + 3, where
            // its door is. Its size comes from the room_info entry of the last shop drawn, and its
            // right wall is at column sx2.
            j_o = sy2 + 3;
            i_o = sx2 - size_x;

            BuildCraftingHall(i_o, j_o, size_x, size_y, 0, ref tiles_array, ref layer_array);

            // Generate Gate
            BuildGate(gate_pos_dir, sx2, sy, r_x, r_y, ref tiles_array, ref layer_array);

            // If the gate faces north, the arrays are copied as they are; otherwise the canvas
            // is flipped or transposed to match the gate's direction, and the item and NPC
            // locations are translated to match
            if (gate_pos_dir == 0)
            {
                for (int j2 = 0; j2 < 256; j2++)
                {
                    for (int i2 = 0; i2 < 256; i2++)
                    {
                        Map.Tile[i2, j2] = tiles_array[i2, j2];
                        Map.Layer[i2, j2] = layer_array[i2, j2];
                    }
                }
            }
            else if (gate_pos_dir == 4)
            {
                for (int j2 = 0; j2 < 256; j2++)
                {
                    for (int i2 = 0; i2 < 256; i2++)
                    {
                        // Direction 4 flips rows, so only the y coordinates of items and NPCs
                        // change; they were placed in canvas coordinates and must move with the
                        // tiles.
                        Map.Tile[i2, 255 - j2] = tiles_array[i2, j2];
                        Map.Layer[i2, 255 - j2] = layer_array[i2, j2];
                    }
                }
                for (int a = 0; a < Map.ground_items.Count; a++)
                {
                    Map.ground_items[a].Y = 255 - Map.ground_items[a].Y;
                }
                for (int a = 0; a < Map.npcs.Count; a++)
                {
                    Map.npcs[a].LocationY = 255 - Map.npcs[a].LocationY;
                }
            }
            else if (gate_pos_dir == 2)
            {
                for (int j2 = 0; j2 < 256; j2++)
                {
                    for (int i2 = 0; i2 < 256; i2++)
                    {
                        // Direction 2 sends canvas (i, j) to (255 - j, 255 - i). Items and NPCs
                        // are moved the same way, using temporaries so the old X is still
                        // available after Y is read.
                        Map.Tile[255 - j2, 255 - i2] = tiles_array[i2, j2];
                        Map.Layer[255 - j2, 255 - i2] = layer_array[i2, j2];
                    }
                }
                // Loop through item array to translate ground item locations
                for (int a = 0; a < Map.ground_items.Count; a++)
                {
                    int temp = 255 - Map.ground_items[a].Y;
                    int temp2 = 255 - Map.ground_items[a].X;
                    Map.ground_items[a].X = temp;
                    Map.ground_items[a].Y = temp2;
                }
                for (int a = 0; a < Map.npcs.Count; a++)
                {
                    int temp = 255 - Map.npcs[a].LocationY;
                    int temp2 = 255 - Map.npcs[a].LocationX;
                    Map.npcs[a].LocationX = temp;
                    Map.npcs[a].LocationY = temp2;
                }
            }
            else if (gate_pos_dir == 6)
            {
                for (int j2 = 0; j2 < 256; j2++)
                {
                    for (int i2 = 0; i2 < 256; i2++)
                    {
                        // Direction 6 is a plain transpose, so item and NPC coordinates simply
                        // swap.
                        Map.Tile[j2, i2] = tiles_array[i2, j2];
                        Map.Layer[j2, i2] = layer_array[i2, j2];
                    }
                }
                // Loop through item array to translate ground item locations
                for (int a = 0; a < Map.ground_items.Count; a++)
                {
                    int temp = Map.ground_items[a].Y;
                    int temp2 = Map.ground_items[a].X;
                    Map.ground_items[a].X = temp;
                    Map.ground_items[a].Y = temp2;
                }
                for (int a = 0; a < Map.npcs.Count; a++)
                {
                    int temp = Map.npcs[a].LocationY;
                    int temp2 = Map.npcs[a].LocationX;
                    Map.npcs[a].LocationX = temp;
                    Map.npcs[a].LocationY = temp2;
                }
            }
            
            // Randomize the tile variations
            for(int j2 = 0; j2 < 256; j2++)
            {
                for(int i2 = 0; i2 < 256; i2++)
                {
                    // Same variant pick as RandomizeTiles, run on Map.Tile after the copy so the
                    // canvas comparisons above used base ids. It also marks every tile unexplored.
                    Map.Tile[i2, j2] += Global.Random(0, Map.TileInfo(Map.Tile[i2, j2]).GroupSize - 1);
                    Map.Explored[i2, j2] = Global.UNEXPLORED;
                }
            }

            // Loop through world transitions and update all reference to region to directed towards the town
            for (int i2 = 0; i2 < World.transitions.Count; i2++)
            {
                if (World.transitions.ElementAt(i2).type == (int)Global.TRANSITION_TYPE.REGION_TO_TOWN && World.transitions.ElementAt(i2).transition_to_map == Map.Name)
                {
                    // Arrivals from the region land one row inside the gate: (sx2, sy + 1) for
                    // direction 0, and that point passed through each direction's transform
                    // otherwise. Direction 6, for example, swaps it to (sy + 1, sx2).
                    if (gate_pos_dir == 0)
                    {
                        World.transitions.ElementAt(i2).transition_to_x = sx2;
                        World.transitions.ElementAt(i2).transition_to_y = sy + 1;
                    }
                    else if (gate_pos_dir == 4)
                    {
                        World.transitions.ElementAt(i2).transition_to_x = sx2;
                        World.transitions.ElementAt(i2).transition_to_y = 255 - sy - 1;
                    }
                    else if (gate_pos_dir == 6)
                    {
                        World.transitions.ElementAt(i2).transition_to_x = sy + 1;
                        World.transitions.ElementAt(i2).transition_to_y = sx2;
                    }
                    else if (gate_pos_dir == 2)
                    {
                        World.transitions.ElementAt(i2).transition_to_x = 255 - sy - 1;
                        World.transitions.ElementAt(i2).transition_to_y = 255 - sx2;
                    }
                }
            }

            // Write a list of generated town names to a file, just for reference
            TextWriter tw = new StreamWriter("Data/Temp/town_names.txt");
            for (int i2 = 0; i2 < 500; i2++)
            {
                tw.WriteLine(GenerateTownName());
            }
            tw.Close();

            // Write map data to file
            tw = new StreamWriter("Data/Maps/Towns/" + Map.Name + ".dat");
            // Town save layout: name, player start x and y, then tile, overlay and explored blocks
            // of 65536 lines each, written with y outer and x inner. NPCs follow at eight lines
            // each and ground items at eleven lines each, each list preceded by its count. Unlike
            // the underground files, there is no level number line.
            tw.WriteLine(Map.Name);            
            tw.WriteLine(Map.player_start_x.ToString());
            tw.WriteLine(Map.player_start_y.ToString());
            for (int j2 = 0; j2 < 256; j2++)
            {
                for (int i2 = 0; i2 < 256; i2++)
                {
                    tw.WriteLine(Map.Tile[i2, j2]);
                }
            }
            for (int j2 = 0; j2 < 256; j2++)
            {
                for (int i2 = 0; i2 < 256; i2++)
                {
                    tw.WriteLine(Map.Layer[i2, j2]);
                }
            }
            for (int j2 = 0; j2 < 256; j2++)
            {
                for (int i2 = 0; i2 < 256; i2++)
                {
                    tw.WriteLine(Map.Explored[i2, j2]);
                }
            }
            tw.WriteLine(Map.npcs.Count);
            for (int i2 = 0; i2 < Map.npcs.Count; i2++)
            {
                tw.WriteLine(Map.npcs.ElementAt(i2).Name);
                tw.WriteLine(Map.npcs.ElementAt(i2).LocationX);
                tw.WriteLine(Map.npcs.ElementAt(i2).LocationY);
                tw.WriteLine(Map.npcs.ElementAt(i2).Type);
                tw.WriteLine(Map.npcs.ElementAt(i2).source.X);
                tw.WriteLine(Map.npcs.ElementAt(i2).source.Y);
                tw.WriteLine(Map.npcs.ElementAt(i2).source.Width);
                tw.WriteLine(Map.npcs.ElementAt(i2).source.Height);
            }
            tw.WriteLine(Map.ground_items.Count);
            for (int i2 = 0; i2 < Map.ground_items.Count; i2++)
            {
                tw.WriteLine(Map.ground_items.ElementAt(i2).BaseItem);
                tw.WriteLine(Map.ground_items.ElementAt(i2).Material);
                tw.WriteLine(Map.ground_items.ElementAt(i2).PlusEnc);                
                tw.WriteLine(Map.ground_items.ElementAt(i2).PostEnc);
                tw.WriteLine(Map.ground_items.ElementAt(i2).PreEnc);
                tw.WriteLine(Map.ground_items.ElementAt(i2).Rarity);
                tw.WriteLine(Map.ground_items.ElementAt(i2).shop_item);
                tw.WriteLine(Map.ground_items.ElementAt(i2).StackSize);
                tw.WriteLine(Map.ground_items.ElementAt(i2).Value);
                tw.WriteLine(Map.ground_items.ElementAt(i2).X);
                tw.WriteLine(Map.ground_items.ElementAt(i2).Y);
            }
            tw.Close();      
        }

        /// <summary>
        /// Draws a square building directly onto Map.Tile rather than onto a town canvas. It makes
        /// a gray wall ring of side 2 * size + 1 centred on (start_x, start_y) with brown floor
        /// inside, skipping any cell Map.OnMap rejects. A closed door then goes in the top or
        /// bottom wall, offset by size / 2 from the centre.
        /// </summary>
        public static void BuildBuilding(int type, int start_x, int start_y, int size, int dir)
        {
            bool door_placed = false;
            for (int i = -size; i <= size; i++)
            {
                for (int j = -size; j <= size; j++)
                {
                    // A cell is on the ring when either offset equals -size or size; size 4
                    // therefore gives a 9 by 9 building with a 7 by 7 floor.
                    if (i == -size || i == size || j == -size || j == size)
                    {
                        if (Map.OnMap(start_x + j, start_y + i)) Map.Tile[start_x + j, start_y + i] = Map.d["gray wall"];
                    }
                    else
                    {
                        if (Map.OnMap(start_x + j, start_y + i)) Map.Tile[start_x + j, start_y + i] = Map.d["brown floor"];
                    }
                }
            }

            if (!door_placed)
            {
                // door_placed is still false here, so this step always runs. A roll of 1 with size
                // 4 puts the door at (start_x + 2, start_y + 4) on the bottom wall.
                int r = Global.Random(1, 4);
                if (r == 1)
                {
                    Map.Tile[start_x + size / 2, start_y + size] = Map.d["brown floor"];
                    Map.Layer[start_x + size / 2, start_y + size] = Map.d["door closed"];
                    door_placed = true;
                }
                else if (r == 2)
                {
                    Map.Tile[start_x + size / 2, start_y - size] = Map.d["brown floor"];
                    Map.Layer[start_x + size / 2, start_y - size] = Map.d["door closed"];
                    door_placed = true;
                }
                else if (r == 3)
                {
                    Map.Tile[start_x - size / 2, start_y + size] = Map.d["brown floor"];
                    Map.Layer[start_x - size / 2, start_y + size] = Map.d["door closed"];
                    door_placed = true;
                }
                else if (r == 4)
                {
                    Map.Tile[start_x - size / 2, start_y - size] = Map.d["brown floor"];
                    Map.Layer[start_x - size / 2, start_y - size] = Map.d["door closed"];
                    door_placed = true;
                }
            }
        }

        /// <summary>
        /// Draws a walled room of width + 1 by height + 1 tiles on the canvas, with (start_x,
        /// start_y) as its top-left wall corner. A closed door goes in the middle of the top wall,
        /// with a dirt step and a cleared overlay just outside it. The forge stands at the centre,
        /// the enchanting table two rows below, and a storage chest in the top-left inside corner.
        /// For the table to stay inside the walls, height / 2 + 2 must be less than height, which
        /// means height must be at least 5.
        /// </summary>
        public static void BuildCraftingHall(int start_x, int start_y, int width, int height, int dir, ref int[,] tiles_array, ref int[,] layer_array)
        {
                for (int j = start_y; j <= start_y+height; j++)
                {
                    for (int k = start_x; k <= start_x+width; k++)
                    {
                        if (j == start_y || j == start_y + height || k == start_x || k == start_x + width)
                        {
                            if (Map.OnMap(k, j)) tiles_array[k, j] = Map.d["gray wall"];
                        }
                        else
                        {
                            if (Map.OnMap(k, j)) tiles_array[k, j] = Map.d["brown floor"];
                        }
                    }
                }

            //Place door
            tiles_array[start_x + width / 2, start_y] = Map.d["brown floor"];
            layer_array[start_x + width / 2, start_y] = Map.d["door closed"];
            tiles_array[start_x + width / 2, start_y - 1] = Map.d["dirt floor"];
            layer_array[start_x + width / 2, start_y - 1] = -1;
            // The tile left of the step is cleared too. In a town that row is sy2 + 2, where trees
            // can grow along the main road's lower edge.
            layer_array[start_x + width / 2 - 1, start_y - 1] = -1;
            layer_array[start_x + width / 2, start_y + height / 2] = Map.d["forge"];
            layer_array[start_x + width / 2, start_y + height / 2 + 2] = Map.d["enchanting table"];
            layer_array[start_x + 1, start_y + 1] = Map.d["storage chest"];
        }

        /// <summary>
        /// Draws a shop room like the crafting hall but with the door in the bottom wall, facing
        /// the main road, then adds the keeper and stock for its type. The keeper stands at the
        /// centre one row inside the top wall, a sign goes on the bottom wall just left of the
        /// door, and items go in columns just inside the left and right walls. NPCs and items go
        /// straight into Map.npcs and Map.ground_items in canvas coordinates, and GenerateTown
        /// moves them after the copy.
        /// </summary>
        public static void BuildShop(int type, int start_x, int start_y, int width, int height, int dir, ref int[,] tiles_array, ref int[,] layer_array)
        {            
                for (int j = start_y; j <= start_y + height; j++)
                {
                    for (int k = start_x; k <= start_x + width; k++)
                    {
                        if (j == start_y || j == start_y + height || k == start_x || k == start_x + width)
                        {
                            if (Map.OnMap(k, j)) tiles_array[k, j] = Map.d["gray wall"];
                        }
                        else
                        {
                            if (Map.OnMap(k, j)) tiles_array[k, j] = Map.d["brown floor"];
                        }
                    }
                }

            //Place door
            tiles_array[start_x + width / 2, start_y + height] = Map.d["brown floor"];
            layer_array[start_x + width / 2, start_y + height] = Map.d["door closed"];
            tiles_array[start_x + width / 2, start_y + height + 1] = Map.d["dirt floor"];
            layer_array[start_x + width / 2, start_y + height + 1] = -1;
            // The step row is where trees can grow along the main road's upper edge, so the
            // overlay is cleared at the step and to its left, which is the column of the sign.
            layer_array[start_x + width / 2 - 1, start_y + height + 1] = -1;

            // NPC
            if (type == (int)Global.SHOP_TYPE.GENERAL)
            {
                PlaceNPC(Map.Name + " Shopkeeper", start_x + width / 2, start_y + 1, (int)Global.NPC_TYPE.SHOPKEEPER, 440, 720);
                layer_array[start_x + width / 2 - 1, start_y + height] = Map.d["shop sign general"];

                // General stock uses rows 1 to 5 on the left and rows 1 to 4 on the right, so
                // height must be at least 6 for every item to stay inside the walls.
                Map.ground_items.Add(new Item(111, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 1, true));
                Map.ground_items.Add(new Item(112, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 2, true));
                Map.ground_items.Add(new Item(163, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 3, true));
                Map.ground_items.Add(new Item(164, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 4, true));
                Map.ground_items.Add(new Item(172, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 5, true));

                Map.ground_items.Add(new Item(129, 0, 0, 0, 0, 0, 1, start_x + width - 1, start_y + 1, true));
                Map.ground_items.Add(new Item(130, 0, 0, 0, 0, 0, 1, start_x + width - 1, start_y + 2, true));
                Map.ground_items.Add(new Item(155, 0, 0, 0, 0, 0, 1, start_x + width - 1, start_y + 3, true));
                Map.ground_items.Add(new Item(156, 0, 0, 0, 0, 0, 1, start_x + width - 1, start_y + 4, true));
            }
            else if(type == (int)Global.SHOP_TYPE.ARMORER)
            {
                PlaceNPC(Map.Name + " Armorer", start_x + width / 2, start_y + 1, (int)Global.NPC_TYPE.SHOPKEEPER, 600, 640);
                layer_array[start_x + width / 2 - 1, start_y + height] = Map.d["shop sign armorer"];

                // Armour is laid out in pairs that differ only in the third constructor argument,
                // 0 or 12, placed side by side. The right-hand column runs to start_y + 7, so
                // height must be at least 8.
                Map.ground_items.Add(new Item(56, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 1, true));
                Map.ground_items.Add(new Item(56, 0, 12, 0, 0, 0, 1, start_x + 2, start_y + 1, true));
                Map.ground_items.Add(new Item(71, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 2, true));
                Map.ground_items.Add(new Item(71, 0, 12, 0, 0, 0, 1, start_x + 2, start_y + 2, true));
                Map.ground_items.Add(new Item(95, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 3, true));
                Map.ground_items.Add(new Item(95, 0, 12, 0, 0, 0, 1, start_x + 2, start_y + 3, true));
                Map.ground_items.Add(new Item(80, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 4, true));
                Map.ground_items.Add(new Item(80, 0, 12, 0, 0, 0, 1, start_x + 2, start_y + 4, true));
                Map.ground_items.Add(new Item(84, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 5, true));
                Map.ground_items.Add(new Item(84, 0, 12, 0, 0, 0, 1, start_x + 2, start_y + 5, true));
                Map.ground_items.Add(new Item(101, InventoryController.armor_material_d["Brown "], 0, 0, 0, 0, 1, start_x + 1, start_y + 6, true));
                Map.ground_items.Add(new Item(101, InventoryController.armor_material_d["Brown "], 12, 0, 0, 0, 1, start_x + 2, start_y + 6, true));                

                Map.ground_items.Add(new Item(57, InventoryController.armor_material_d["Leather "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 1, true));
                Map.ground_items.Add(new Item(57, InventoryController.armor_material_d["Leather "], 12, 0, 0, 0, 1, start_x + width - 2, start_y + 1, true));
                Map.ground_items.Add(new Item(72, InventoryController.armor_material_d["Leather "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 2, true));
                Map.ground_items.Add(new Item(72, InventoryController.armor_material_d["Leather "], 12, 0, 0, 0, 1, start_x + width - 2, start_y + 2, true));
                Map.ground_items.Add(new Item(97, InventoryController.armor_material_d["Leather "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 3, true));
                Map.ground_items.Add(new Item(97, InventoryController.armor_material_d["Leather "], 12, 0, 0, 0, 1, start_x + width - 2, start_y + 3, true));
                Map.ground_items.Add(new Item(81, InventoryController.armor_material_d["Leather "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 4, true));
                Map.ground_items.Add(new Item(81, InventoryController.armor_material_d["Leather "], 12, 0, 0, 0, 1, start_x + width - 2, start_y + 4, true));
                Map.ground_items.Add(new Item(85, InventoryController.armor_material_d["Leather "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 5, true));
                Map.ground_items.Add(new Item(85, InventoryController.armor_material_d["Leather "], 12, 0, 0, 0, 1, start_x + width - 2, start_y + 5, true));
                Map.ground_items.Add(new Item(86, InventoryController.armor_material_d["Leather "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 6, true));
                Map.ground_items.Add(new Item(86, InventoryController.armor_material_d["Leather "], 12, 0, 0, 0, 1, start_x + width - 2, start_y + 6, true));
                Map.ground_items.Add(new Item(102, InventoryController.armor_material_d["Leather "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 7, true));
                Map.ground_items.Add(new Item(102, InventoryController.armor_material_d["Leather "], 12, 0, 0, 0, 1, start_x + width - 2, start_y + 7, true));
            }
            else if(type == (int)Global.SHOP_TYPE.WEAPONSMITH)
            {
                PlaceNPC(Map.Name + " Weaponsmith", start_x + width / 2, start_y + 1, (int)Global.NPC_TYPE.SHOPKEEPER, 600, 640);
                layer_array[start_x + width / 2 - 1, start_y + height] = Map.d["shop sign weaponsmith"];

                // Weapons also come in side-by-side pairs, here differing by 0 or 1 in the third
                // argument. Rows run to start_y + 10, so height must be at least 11. Some stacks
                // use a count of 10 or 25 where the other items use 1.
                Map.ground_items.Add(new Item(1, InventoryController.weapon_material_d["Stone "], 0, 0, 0, 0, 1, start_x + 1, start_y + 1, true));
                Map.ground_items.Add(new Item(1, InventoryController.weapon_material_d["Stone "], 1, 0, 0, 0, 1, start_x + 2, start_y + 1, true));
                Map.ground_items.Add(new Item(2, InventoryController.weapon_material_d["Bronze "], 0, 0, 0, 0, 1, start_x + 1, start_y + 2, true));
                Map.ground_items.Add(new Item(2, InventoryController.weapon_material_d["Bronze "], 1, 0, 0, 0, 1, start_x + 2, start_y + 2, true));
                Map.ground_items.Add(new Item(6, InventoryController.weapon_material_d["Bronze "], 0, 0, 0, 0, 1, start_x + 1, start_y + 3, true));
                Map.ground_items.Add(new Item(6, InventoryController.weapon_material_d["Bronze "], 1, 0, 0, 0, 1, start_x + 2, start_y + 3, true));
                Map.ground_items.Add(new Item(13, InventoryController.weapon_material_d["Bronze "], 0, 0, 0, 0, 1, start_x + 1, start_y + 4, true));
                Map.ground_items.Add(new Item(13, InventoryController.weapon_material_d["Bronze "], 1, 0, 0, 0, 1, start_x + 2, start_y + 4, true));
                Map.ground_items.Add(new Item(19, InventoryController.weapon_material_d["Wood "], 0, 0, 0, 0, 1, start_x + 1, start_y + 5, true));
                Map.ground_items.Add(new Item(19, InventoryController.weapon_material_d["Wood "], 1, 0, 0, 0, 1, start_x + 2, start_y + 5, true));
                Map.ground_items.Add(new Item(26, InventoryController.weapon_material_d["Leather "], 0, 0, 0, 0, 1, start_x + 1, start_y + 6, true));
                Map.ground_items.Add(new Item(26, InventoryController.weapon_material_d["Leather "], 1, 0, 0, 0, 1, start_x + 2, start_y + 6, true));
                Map.ground_items.Add(new Item(31, InventoryController.weapon_material_d["Wood "], 0, 0, 0, 0, 1, start_x + 1, start_y + 7, true));
                Map.ground_items.Add(new Item(31, InventoryController.weapon_material_d["Wood "], 1, 0, 0, 0, 1, start_x + 2, start_y + 7, true));
                Map.ground_items.Add(new Item(34, InventoryController.weapon_material_d["Stone "], 0, 0, 0, 0, 1, start_x + 1, start_y + 8, true));
                Map.ground_items.Add(new Item(34, InventoryController.weapon_material_d["Stone "], 1, 0, 0, 0, 1, start_x + 2, start_y + 8, true));

                Map.ground_items.Add(new Item(41, InventoryController.weapon_material_d["Bone "], 0, 0, 0, 0, 10, start_x + width - 1, start_y + 1, true));
                Map.ground_items.Add(new Item(41, InventoryController.weapon_material_d["Bone "], 1, 0, 0, 0, 10, start_x + width - 2, start_y + 1, true));
                Map.ground_items.Add(new Item(42, InventoryController.weapon_material_d["Stone "], 0, 0, 0, 0, 10, start_x + width - 1, start_y + 2, true));
                Map.ground_items.Add(new Item(42, InventoryController.weapon_material_d["Stone "], 1, 0, 0, 0, 10, start_x + width - 2, start_y + 2, true));
                Map.ground_items.Add(new Item(45, InventoryController.weapon_material_d["Bone "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 3, true));
                Map.ground_items.Add(new Item(45, InventoryController.weapon_material_d["Bone "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 3, true));
                Map.ground_items.Add(new Item(46, InventoryController.weapon_material_d["Leather "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 4, true));
                Map.ground_items.Add(new Item(46, InventoryController.weapon_material_d["Leather "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 4, true));
                Map.ground_items.Add(new Item(49, InventoryController.weapon_material_d["Wood "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 5, true));
                Map.ground_items.Add(new Item(49, InventoryController.weapon_material_d["Wood "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 5, true));
                Map.ground_items.Add(new Item(47, InventoryController.weapon_material_d["Bronze "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 6, true));
                Map.ground_items.Add(new Item(47, InventoryController.weapon_material_d["Bronze "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 6, true));
                Map.ground_items.Add(new Item(52, InventoryController.weapon_material_d["Bone "], 0, 0, 0, 0, 25, start_x + width - 1, start_y + 7, true));
                Map.ground_items.Add(new Item(52, InventoryController.weapon_material_d["Bone "], 1, 0, 0, 0, 25, start_x + width - 2, start_y + 7, true));
                Map.ground_items.Add(new Item(53, InventoryController.weapon_material_d["Stone "], 0, 0, 0, 0, 25, start_x + width - 1, start_y + 8, true));
                Map.ground_items.Add(new Item(53, InventoryController.weapon_material_d["Stone "], 1, 0, 0, 0, 25, start_x + width - 2, start_y + 8, true));
                Map.ground_items.Add(new Item(54, InventoryController.weapon_material_d["Stone "], 0, 0, 0, 0, 25, start_x + width - 1, start_y + 9, true));
                Map.ground_items.Add(new Item(54, InventoryController.weapon_material_d["Stone "], 1, 0, 0, 0, 25, start_x + width - 2, start_y + 9, true));
                Map.ground_items.Add(new Item(55, InventoryController.weapon_material_d["Bronze "], 0, 0, 0, 0, 25, start_x + width - 1, start_y + 10, true));
                Map.ground_items.Add(new Item(55, InventoryController.weapon_material_d["Bronze "], 1, 0, 0, 0, 25, start_x + width - 2, start_y + 10, true));
            }
            else if(type == (int)Global.SHOP_TYPE.SAGE)
            {
                PlaceNPC(Map.Name + " Sage", start_x + width / 2, start_y + 1, (int)Global.NPC_TYPE.SHOPKEEPER, 640, 640);
                layer_array[start_x + width / 2 - 1, start_y + height] = Map.d["shop sign magic"];

                // The sage's left side uses three columns, start_x + 1 to start_x + 3, over rows 1
                // to 7, and the right side uses two columns down to row 8. width must be at least
                // 6 for the two sides not to overlap.
                Map.ground_items.Add(new Item(133, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 1, true));
                Map.ground_items.Add(new Item(134, 0, 0, 0, 0, 0, 1, start_x + 2, start_y + 1, true));
                Map.ground_items.Add(new Item(135, 0, 0, 0, 0, 0, 1, start_x + 3, start_y + 1, true));
                Map.ground_items.Add(new Item(136, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 2, true));
                Map.ground_items.Add(new Item(137, 0, 0, 0, 0, 0, 1, start_x + 2, start_y + 2, true));
                Map.ground_items.Add(new Item(138, 0, 0, 0, 0, 0, 1, start_x + 3, start_y + 2, true));
                Map.ground_items.Add(new Item(139, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 3, true));
                Map.ground_items.Add(new Item(171, 0, 0, 0, 0, 0, 1, start_x + 2, start_y + 3, true));
                Map.ground_items.Add(new Item(140, 0, 0, 0, 0, 0, 1, start_x + 3, start_y + 3, true));
                Map.ground_items.Add(new Item(142, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 4, true));
                Map.ground_items.Add(new Item(143, 0, 0, 0, 0, 0, 1, start_x + 2, start_y + 4, true));
                Map.ground_items.Add(new Item(144, 0, 0, 0, 0, 0, 1, start_x + 3, start_y + 4, true));
                Map.ground_items.Add(new Item(146, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 5, true));
                Map.ground_items.Add(new Item(147, 0, 0, 0, 0, 0, 1, start_x + 2, start_y + 5, true));
                Map.ground_items.Add(new Item(148, 0, 0, 0, 0, 0, 1, start_x + 3, start_y + 5, true));
                Map.ground_items.Add(new Item(149, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 6, true));
                Map.ground_items.Add(new Item(150, 0, 0, 0, 0, 0, 1, start_x + 2, start_y + 6, true));
                Map.ground_items.Add(new Item(151, 0, 0, 0, 0, 0, 1, start_x + 3, start_y + 6, true));
                Map.ground_items.Add(new Item(152, 0, 0, 0, 0, 0, 1, start_x + 1, start_y + 7, true));
                Map.ground_items.Add(new Item(153, 0, 0, 0, 0, 0, 1, start_x + 2, start_y + 7, true));
                Map.ground_items.Add(new Item(154, 0, 0, 0, 0, 0, 1, start_x + 3, start_y + 7, true));

                Map.ground_items.Add(new Item(121, InventoryController.weapon_material_d["Bone "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 1, true));
                Map.ground_items.Add(new Item(121, InventoryController.weapon_material_d["Bone "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 1, true));
                Map.ground_items.Add(new Item(122, InventoryController.weapon_material_d["Bone "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 2, true));
                Map.ground_items.Add(new Item(122, InventoryController.weapon_material_d["Bone "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 2, true));
                Map.ground_items.Add(new Item(123, InventoryController.weapon_material_d["Bone "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 3, true));
                Map.ground_items.Add(new Item(123, InventoryController.weapon_material_d["Bone "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 3, true));
                Map.ground_items.Add(new Item(124, InventoryController.weapon_material_d["Bone "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 4, true));
                Map.ground_items.Add(new Item(124, InventoryController.weapon_material_d["Bone "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 4, true));
                Map.ground_items.Add(new Item(125, InventoryController.weapon_material_d["Bone "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 5, true));
                Map.ground_items.Add(new Item(125, InventoryController.weapon_material_d["Bone "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 5, true));
                Map.ground_items.Add(new Item(126, InventoryController.weapon_material_d["Bone "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 6, true));
                Map.ground_items.Add(new Item(126, InventoryController.weapon_material_d["Bone "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 6, true));
                Map.ground_items.Add(new Item(127, InventoryController.weapon_material_d["Bone "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 7, true));
                Map.ground_items.Add(new Item(127, InventoryController.weapon_material_d["Bone "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 7, true));
                Map.ground_items.Add(new Item(128, InventoryController.weapon_material_d["Bone "], 0, 0, 0, 0, 1, start_x + width - 1, start_y + 8, true));
                Map.ground_items.Add(new Item(128, InventoryController.weapon_material_d["Bone "], 1, 0, 0, 0, 1, start_x + width - 2, start_y + 8, true));
            }
        }

        /// <summary>
        /// Places the three-tile gate on the canvas at x - 1 to x + 1 on row y, with grass under
        /// each tile and gate overlays chosen by direction. Directions 0 and 4 use the same gate
        /// tiles, while 6 and 2 use the west and east sets with left and right swapped. Two guards
        /// are added, then one TOWN_TO_REGION transition per gate tile, each pointing back to the
        /// region entrance that leads into this town.
        /// </summary>
        public static void BuildGate(int direction, int x, int y, int r_x, int r_y, ref int[,] tiles_array, ref int[,] layer_array)
        {
            if (direction == 0 || direction == 4)
            {
                tiles_array[x - 1, y] = Map.d["grass"];
                layer_array[x - 1, y] = Map.d["gate left closed"];
                tiles_array[x, y] = Map.d["grass"];
                layer_array[x, y] = Map.d["gate middle closed"];
                tiles_array[x + 1, y] = Map.d["grass"];
                layer_array[x + 1, y] = Map.d["gate right closed"];
            }
            else if (direction == 6)
            {
                tiles_array[x + 1, y] = Map.d["grass"];
                layer_array[x + 1, y] = Map.d["west gate left closed"];
                tiles_array[x, y] = Map.d["grass"];
                layer_array[x, y] = Map.d["west gate middle closed"];
                tiles_array[x - 1, y] = Map.d["grass"];
                layer_array[x - 1, y] = Map.d["west gate right closed"];
            }
            else if (direction == 2)
            {
                tiles_array[x + 1, y] = Map.d["grass"];
                layer_array[x + 1, y] = Map.d["east gate left closed"];
                tiles_array[x, y] = Map.d["grass"];
                layer_array[x, y] = Map.d["east gate middle closed"];
                tiles_array[x - 1, y] = Map.d["grass"];
                layer_array[x - 1, y] = Map.d["east gate right closed"];
            }
            
            // Guards stand two columns out from the gate centre, one row inside the wall. Their
            // overlay cells are cleared so nothing drawn earlier sits under them.
            PlaceNPC(Map.Name + " Guard", x - 2, y + 1, (int)Global.NPC_TYPE.GUARD, 680, 640);
            layer_array[x - 2, y + 1] = -1;
            PlaceNPC(Map.Name + " Guard", x + 2, y + 1, (int)Global.NPC_TYPE.GUARD, 680, 640);
            layer_array[x + 2, y + 1] = -1;

            int region_x = 0;
            int region_y = 0;
            string region_map = "";
            // Placing transitions
            for (int i = 0; i < World.transitions.Count; i++)
            {
                // Finds the region's REGION_TO_TOWN entry into this town to learn the region map
                // name and its entrance position. If several match, the last one wins; if none
                // match, region_map stays empty and the target stays (0, 0).
                if (World.transitions[i].type == (int)Global.TRANSITION_TYPE.REGION_TO_TOWN && World.transitions[i].transition_to_map == Map.Name)
                {
                    region_map = World.transitions[i].map_name;
                    region_x = World.transitions[i].location_x;
                    region_y = World.transitions[i].location_y;
                }
            }

            // Each gate tile gets its own exit transition, with its location computed per
            // direction after the canvas transform, so stepping on any of the three leaves the
            // town.
            Transition t = new Transition();            
            t.map_name = Map.Name;
            t.transition_to_map = region_map;
            t.to_region_x = r_x;
            t.to_region_y = r_y;
            if (direction == 0)
            {
                t.location_x = x - 1;
                t.location_y = y;
            }
            else if (direction == 4)
            {
                t.location_x = x - 1;
                t.location_y = 255 - y;
            }
            else if (direction == 6)
            {
                t.location_x = y;
                t.location_y = x - 1;
            }
            else if (direction == 2)
            {
                t.location_x = 255 - y;
                t.location_y = 255 - x - 1;
            }
            // Every exit targets the region's entrance tile itself, read from that entry's
            // location.
            t.transition_to_x = region_x;
            t.transition_to_y = region_y;
            t.type = (int)Global.TRANSITION_TYPE.TOWN_TO_REGION;
            World.transitions.Add(t);
            
            t = new Transition();

            t.map_name = Map.Name;
            t.transition_to_map = region_map;
            t.to_region_x = r_x;
            t.to_region_y = r_y;
            if (direction == 0)
            {
                t.location_x = x;
                t.location_y = y;
            }
            else if (direction == 4)
            {
                t.location_x = x;
                t.location_y = 255 - y;
            }
            else if (direction == 6)
            {
                t.location_x = y;
                t.location_y = x;
            }
            else if (direction == 2)
            {
                t.location_x = 255 - y;
                t.location_y = 255 - x;
            }
            t.transition_to_x = region_x;
            t.transition_to_y = region_y;
            t.type = (int)Global.TRANSITION_TYPE.TOWN_TO_REGION;
            World.transitions.Add(t);

            t = new Transition();

            t.map_name = Map.Name;
            t.transition_to_map = region_map;
            t.to_region_x = r_x;
            t.to_region_y = r_y;
            if (direction == 0)
            {
                t.location_x = x + 1;
                t.location_y = y;
            }
            else if (direction == 4)
            {
                t.location_x = x + 1;
                t.location_y = 255 - y;
            }
            else if (direction == 6)
            {
                t.location_x = y;
                t.location_y = x + 1;
            }
            else if (direction == 2)
            {
                t.location_x = 255 - y;
                t.location_y = 255 - x + 1;
            }
            t.transition_to_x = region_x;
            t.transition_to_y = region_y;
            t.type = (int)Global.TRANSITION_TYPE.TOWN_TO_REGION;
            World.transitions.Add(t);
            
        }

        /// <summary>
        /// Adds an NPC to Map.npcs with a 40 by 40 source rectangle at (sx, sy). Callers in this
        /// class pass canvas coordinates, which GenerateTown converts after the copy.
        /// </summary>
        public static void PlaceNPC(string name, int x, int y, int type, int sx, int sy)
        {
            NPC npc = new NPC();
            npc.Name = name;
            npc.LocationX = x;
            npc.LocationY = y;
            npc.Type = type;
            npc.source.X = sx;
            npc.source.Y = sy;
            npc.source.Width = 40;
            npc.source.Height = 40;

            Map.npcs.Add(npc);
        }
    }
}
