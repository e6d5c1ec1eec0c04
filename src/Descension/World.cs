/*
 * Builds the overworld on a worker thread and then the maps linked from it. A heightmap built from
 * hills and noise is smoothed and cut into water and land colours. Land is recoloured by row bands
 * and by a slope taken against the cell to its left, then its colours are spread by random
 * neighbour copying. Trees, cacti and rock shades go into a separate overlay, and both colour
 * arrays are uploaded to textures in Graphics. GenerateWorld then has Map and MapGenerator save
 * nine regions, build every underground level and a town for each region-to-town transition, and
 * writes text dumps. Go runs the whole sequence and raises Global.ready at the end; Initialize
 * must run first because Go moves the player it creates.
 */
using System;
using System.Collections.Generic;
using libtcod;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;
using System.Windows.Forms;
using System.IO;

namespace Descension
{
    /// <summary>
    /// Every member is static, so there is one world per process, and other classes read its public
    /// arrays and lists directly.
    /// </summary>
    public static class World
    {
        /// <summary>
        /// Heights are compared against coast_height and against fixed levels (1, 1.4, 6, 7, 9, 11,
        /// 13). SetupWorld adds hills and noise onto whatever values the map already holds, and
        /// nothing in this class resets it.
        /// </summary>
        public static TCODHeightMap world_height_map = new TCODHeightMap(Global.WORLD_WIDTH, Global.WORLD_HEIGHT);
        /// <summary>
        /// Holds one ground colour per cell, row-major at x + y * WORLD_WIDTH; for example cell (3,
        /// 2) is at index 3 + 2 * WORLD_WIDTH. Later passes recognise terrain by exact equality
        /// with the Global.COLOR_* constants, so those constants work as terrain tags and must stay
        /// distinct.
        /// </summary>
        public static Color[] world_data = new Color[Global.WORLD_WIDTH * Global.WORLD_HEIGHT];
        /// <summary>
        /// An overlay with the same indexing as world_data, used for trees, cacti and rock shades.
        /// Cells where nothing is placed keep new Color(), which in XNA has every channel at 0,
        /// including alpha.
        /// </summary>
        public static Color[] layer_data = new Color[Global.WORLD_WIDTH * Global.WORLD_HEIGHT];
        /// <summary>
        /// Only the alpha channel carries meaning here: GenerateMoistureData sets it to 0, 75, 150
        /// or 255 on land, and the colour stays blue.
        /// </summary>
        public static Color[] moisture_data = new Color[Global.WORLD_WIDTH * Global.WORLD_HEIGHT];

        /// <summary>
        /// A fixed capacity of 25 entries paired with num_towns, which counts how many of them are
        /// filled.
        /// </summary>
        public static Microsoft.Xna.Framework.Point[] towns = new Microsoft.Xna.Framework.Point[25];
        public static int num_towns = 0;

        /// <summary>
        /// Has the same fixed capacity of 25, with its fill count kept in num_coastal_towns.
        /// </summary>
        public static Microsoft.Xna.Framework.Point[] coastal_towns = new Microsoft.Xna.Framework.Point[25];
        public static int num_coastal_towns = 0;

        /// <summary>
        /// Sized to match the 3 by 3 grid of regions that GenerateWorld saves, at (x, y) with x and
        /// y each in 0..2.
        /// </summary>
        public static string[,] region_names = new string[3, 3];

        /// <summary>
        /// A cell is land only when its height is strictly above this value, so a height of exactly
        /// 1.75 is still shallow water. Cells above it but below coast_height + 0.2 become beach at
        /// the end of GenerateFinalTerrain.
        /// </summary>
        public static float coast_height = 1.75f;

        /// <summary>
        /// Created by Initialize; Go sets its location from the start point that Map.LoadTown
        /// produces.
        /// </summary>
        public static Player player;

        /// <summary>
        /// Go passes whatever this holds after GenerateWorld returns to Map.LoadTown; this class
        /// itself only reads it.
        /// </summary>
        public static string starting_town = "";

        /// <summary>
        /// This class only reads the list. GenerateWorld builds a town for each REGION_TO_TOWN
        /// entry found after the underground levels are generated, and dumps every entry to a text
        /// file.
        /// </summary>
        public static List<Transition> transitions = new List<Transition>();

        public static bool world_thread_started = false;

        /// <summary>
        /// Holds the most recently started worker; Stop does not touch it.
        /// </summary>
        public static Thread t;

        /// <summary>
        /// Resets the three colour arrays and replaces the player, so it must run before
        /// StartThread because Go sets the new player's location.
        /// </summary>
        public static void Initialize()
        {
            for (int y = 0; y < Global.WORLD_HEIGHT; y++)
                for (int x = 0; x < Global.WORLD_WIDTH; x++)
                {
                    // new Color() is all zeros, so cells start transparent black until
                    // GenerateBaseTerrain colours every one of them.
                    world_data[x + y * Global.WORLD_WIDTH] = new Color();
                    layer_data[x + y * Global.WORLD_WIDTH] = new Color();
                    // Starts every cell as opaque blue. GenerateMoistureData then clears alpha
                    // everywhere except row 0 and column 0, because its loops start at 1, so those
                    // edge cells keep alpha 255.
                    moisture_data[x + y * Global.WORLD_WIDTH] = new Color(0, 0, 255, 255);
                }
            // Any earlier Player object is dropped here, along with its position.
            player = new Player();
        }

        public static void StartThread()
        {
            // The flag is raised before the thread starts, so it is already true while Go is
            // running, and Go lowers it when it ends. A New Game clicked while a generation runs
            // keeps that one; a later one makes the game wait for its new world.
            if (world_thread_started) return;
            world_thread_started = true;
            // Cleared before the worker exists, so the game sees false for the whole run until the
            // last step of Go sets it again.
            Global.ready = false;
            t = new Thread(new ThreadStart(Go));
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Runs on the worker thread. Map and MapGenerator are initialised before GenerateWorld
        /// because it calls into both. LoadTown runs only after the towns have been generated, and
        /// the player is placed before the GUI computes field of view and the minimap.
        /// </summary>
        public static void Go()
        {
            Global.loading_string = "Initializing Monster Controller";
            LoadLog.AddMessage(new Message(DateTime.Now, "Map Initializing"));
            Map.Initialize();
            Global.loading_string = "Initializing Map";
            LoadLog.AddMessage(new Message(DateTime.Now, "Map Generator Initializing"));
            MapGenerator.Initialize();
            Global.loading_string = "Initializing Map Generator";
            LoadLog.AddMessage(new Message(DateTime.Now, "Generating World"));
            GenerateWorld();
            Global.loading_string = "Generating World";
            LoadLog.AddMessage(new Message(DateTime.Now, "Loading Starting Map"));
            // Towns are built inside GenerateWorld, so the starting town exists by this point; the
            // player's start cell is read from Map straight after loading.
            Map.LoadTown(starting_town);
            player.LocationX = Map.player_start_x;
            player.LocationY = Map.player_start_y;
            LoadLog.AddMessage(new Message(DateTime.Now, "GUI Initializing"));
            GUI.Initialize();
            LoadLog.AddMessage(new Message(DateTime.Now, "Message Window Initializing"));
            MessageWindow.Initialize();
            LoadLog.AddMessage(new Message(DateTime.Now, "Action Bar Initializing"));
            ActionBar.Initialize();
            LoadLog.AddMessage(new Message(DateTime.Now, "Finalizing Player"));
            // Field of view and the minimap are computed from the position set above, so they must
            // follow it.
            GUI.UpdatePlayerFoV();
            GUI.UpdateMiniMap();
            LoadLog.AddMessage(new Message(DateTime.Now, "Game Started"));
            // Raised before the log file is written and before the flag is cleared, so the game
            // can start while those two steps finish.
            Global.ready = true;
            LoadLog.WriteMessageLog();
            // Reached only when every step above returns normally, because nothing in Go catches
            // exceptions.
            world_thread_started = false;
        }

        /// <summary>
        /// Besides the existing note, clearing the flag lets a later StartThread launch a second
        /// worker even while the first is still running.
        /// </summary>
        public static void Stop()
        {
            // The worker is a background thread, so an unfinished world generation ends with the
            // process instead of being aborted.
            world_thread_started = false;
        }

        /// <summary>
        /// Builds the overworld in a fixed order: heights, smoothing, base colours, moisture, final
        /// terrain, then trees. Each stage reads what the previous one wrote to world_data. The
        /// finished overworld then drives region saving, underground levels and towns, and the
        /// results are dumped to text.
        /// </summary>
        public static void GenerateWorld()
        {
            // The two-dimensional noise feeds addFbm in SetupWorld; both native objects are
            // disposed at the end of this method.
            TCODNoise n = new TCODNoise(2);
            TCODRandom r = new TCODRandom();
            Global.loading_string = "Setting up World";
            LoadLog.AddMessage(new Message(DateTime.Now, "Setting up World"));
            SetupWorld(n, r);
            Global.loading_string = "Smoothing Map";
            LoadLog.AddMessage(new Message(DateTime.Now, "Smoothing Map"));
            SmoothMap();
            Global.loading_string = "Generating Base Terrain";
            LoadLog.AddMessage(new Message(DateTime.Now, "Generating Base Terrain"));
            GenerateBaseTerrain();
            Global.loading_string = "Generating Moisture Data";
            LoadLog.AddMessage(new Message(DateTime.Now, "Generating Moisture Data"));
            GenerateMoistureData();
            Global.loading_string = "Generating Final Terrain";
            LoadLog.AddMessage(new Message(DateTime.Now, "Generating Final Terrain"));
            GenerateFinalTerrain();
            Global.loading_string = "Generating Trees";
            LoadLog.AddMessage(new Message(DateTime.Now, "Generating Trees"));
            GenerateTrees();
            // Uploaded after GenerateTrees because that stage writes only layer_data, so
            // world_data is final here. GenerateTrees uploads the overlay itself.
            Graphics.world_image.SetData(world_data);
            Global.loading_string = "Generating Regions";
            LoadLog.AddMessage(new Message(DateTime.Now, "Generating Regions"));
            // Saves the nine regions of the 3 by 3 grid, with x as the first argument and y as the
            // second, before any names are generated for them.
            Map.SaveInitialRegion(0, 0); Map.SaveInitialRegion(1, 0); Map.SaveInitialRegion(2, 0);
            Map.SaveInitialRegion(0, 1); Map.SaveInitialRegion(1, 1); Map.SaveInitialRegion(2, 1);
            Map.SaveInitialRegion(0, 2); Map.SaveInitialRegion(1, 2); Map.SaveInitialRegion(2, 2);
            MapGenerator.GenerateRegionNames();

            // Walks six themes and every level in each. Map's static name, tile strings, theme
            // index and level index are overwritten just before each GenerateUndergroundMap call.
            // Inside these loops the local t hides the static Thread field t.
            for (int m = 0; m < 6; m++)
                for (int t = 0; t < MapGenerator.map_themes[m].level_data.Count; t++)
                {
                    Global.loading_string = "Generating Underground Map: " + MapGenerator.map_themes[m].level_data[t].map_name;
                    LoadLog.AddMessage(new Message(DateTime.Now, "Generating Underground Map: " + MapGenerator.map_themes[m].level_data[t].map_name));
                    Map.Name = MapGenerator.map_themes[m].level_data[t].map_name;
                    Map.floor_string = MapGenerator.map_themes[m].level_data[t].floor;
                    Map.wall_string = MapGenerator.map_themes[m].level_data[t].wall;
                    Map.liquid_string = MapGenerator.map_themes[m].level_data[t].liquid;
                    Map.current_theme = m;
                    Map.current_level = t;
                    MapGenerator.GenerateUndergroundMap(MapGenerator.map_themes[m].level_data[t].map_type);
                }
            // StreamWriter creates or overwrites the file and throws if the Data/Maps/Regions
            // directory does not exist.
            TextWriter tw = new StreamWriter("Data/Maps/Regions/regions.txt");
            tw.Write(MapGenerator.level_info);
            tw.Close();

            LoadLog.AddMessage(new Message(DateTime.Now, "Generating Towns"));
            // Runs after the underground loop, so only transitions present at this point produce
            // towns.
            for (int i = 0; i < transitions.Count; i++)
            {
                if (transitions[i].type == (int)Global.TRANSITION_TYPE.REGION_TO_TOWN)
                {
                    // Width and height are drawn separately within Global.Random's bounds, then
                    // centred in a 256-cell square.
                    int w = Global.Random(55, 90);
                    int h = Global.Random(50, 90);
                    // Integer division rounds the offset down; for example w = 61 gives x = (256 -
                    // 61) / 2 = 97, and h = 70 gives y = 93.
                    int x = (256 - w) / 2;
                    int y = (256 - h) / 2;
                    // Map.Name is set to the transition's target map before the town is generated,
                    // and the transition's region coordinates are passed along with the rectangle.
                    Map.Name = transitions[i].transition_to_map;
                    MapGenerator.GenerateTown(x, y, w, h, transitions[i].region_x, transitions[i].region_y);
                }
            }


            // A plain-text dump of every theme level's links. TransitionTypeNames is indexed by
            // the stored type ints, so a type outside that array throws here.
            tw = new StreamWriter("Data/Temp/map_themes.txt");
            for (int m = 0; m < 6; m++)
                for (int t = 0; t < MapGenerator.map_themes[m].level_data.Count; t++)
                {
                    tw.WriteLine("Map Name:          " + MapGenerator.map_themes[m].level_data[t].map_name);
                    tw.WriteLine("Start Tran:        " + Global.TransitionTypeNames[MapGenerator.map_themes[m].level_data[t].start_transition_type]);
                    tw.WriteLine("End Tran:          " + Global.TransitionTypeNames[MapGenerator.map_themes[m].level_data[t].end_transition_type]);
                    tw.WriteLine("Prev Map:          " + MapGenerator.map_themes[m].level_data[t].prev_map);
                    tw.WriteLine("Next Map:          " + MapGenerator.map_themes[m].level_data[t].next_map);
                    tw.WriteLine();
                }
            tw.Close();

            // Dumps every transition, one blank-line-separated block each, with the same type-name
            // lookup.
            tw = new StreamWriter("Data/Temp/transitions.txt");
            for (int t = 0; t < transitions.Count; t++)
            {
                tw.WriteLine("Map Name:          " + transitions[t].map_name);
                tw.WriteLine("Transition to Map: " + transitions[t].transition_to_map);
                tw.WriteLine("Transition Tpye:   " + Global.TransitionTypeNames[transitions[t].type]);
                tw.WriteLine("To Region X:       " + transitions[t].to_region_x);
                tw.WriteLine("To Region Y:       " + transitions[t].to_region_y);
                tw.WriteLine("Location X:        " + transitions[t].location_x);
                tw.WriteLine("Location Y:        " + transitions[t].location_y);
                tw.WriteLine("To X:              " + transitions[t].transition_to_x);
                tw.WriteLine("To Y:              " + transitions[t].transition_to_y);
                tw.WriteLine();
            }
            tw.Close();

            // Not reached if any step above throws, because there is no try or finally around this
            // method.
            n.Dispose();
            r.Dispose();
        }

        /// <summary>
        /// Raises 550 hills of height 1 in seven rectangular clusters, two hills per loop pass, and
        /// then two taller hills of height 2.5. Each centre is a fixed base plus a random offset,
        /// so for example the first cluster spreads over 50 plus 0..250 on both axes. Overlapping
        /// hills add together, which is what lifts cluster cores well above coast_height.
        /// </summary>
        private static void SetupWorld(TCODNoise n, TCODRandom r)
        {
            int i;

            for (i = 0; i < 35; i++)
            {
                world_height_map.addHill(50 + Global.Random(0, 250), 50 + Global.Random(0, 250), 25 + Global.Random(0, 25), 1f);
                world_height_map.addHill(50 + Global.Random(0, 250), 50 + Global.Random(0, 250), 25 + Global.Random(0, 25), 1f);
            }
            for (i = 0; i < 30; i++)
            {
                world_height_map.addHill(50 + Global.Random(0, 350), 150 + Global.Random(0, 150), 25 + Global.Random(0, 25), 1f);
                world_height_map.addHill(50 + Global.Random(0, 350), 150 + Global.Random(0, 150), 25 + Global.Random(0, 25), 1f);
            }
            for (i = 0; i < 30; i++)
            {
                world_height_map.addHill(250 + Global.Random(0, 200), 250 + Global.Random(0, 150), 25 + Global.Random(0, 25), 1f);
                world_height_map.addHill(250 + Global.Random(0, 200), 250 + Global.Random(0, 150), 25 + Global.Random(0, 25), 1f);
            }

            for (i = 0; i < 40; i++)
            {
                world_height_map.addHill(300 + Global.Random(0, 300), 325 + Global.Random(0, 150), 25 + Global.Random(0, 25), 1f);
                world_height_map.addHill(300 + Global.Random(0, 300), 325 + Global.Random(0, 150), 25 + Global.Random(0, 25), 1f);
            }
            for (i = 0; i < 40; i++)
            {
                world_height_map.addHill(450 + Global.Random(0, 250), 300 + Global.Random(0, 200), 25 + Global.Random(0, 25), 1f);
                world_height_map.addHill(450 + Global.Random(0, 250), 300 + Global.Random(0, 200), 25 + Global.Random(0, 25), 1f);
            }
            for (i = 0; i < 30; i++)
            {
                world_height_map.addHill(300 + Global.Random(0, 400), 450 + Global.Random(0, 250), 25 + Global.Random(0, 25), 1f);
                world_height_map.addHill(300 + Global.Random(0, 400), 450 + Global.Random(0, 250), 25 + Global.Random(0, 25), 1f);
            }

            for (i = 0; i < 35; i++)
            {
                world_height_map.addHill(50 + Global.Random(0, 150), 400 + Global.Random(0, 300), 25 + Global.Random(0, 25), 1f);
                world_height_map.addHill(50 + Global.Random(0, 150), 400 + Global.Random(0, 300), 25 + Global.Random(0, 25), 1f);
            }

            // Two larger and taller hills placed near x 150..225 and y 525..550; height 2.5
            // against 1 for the others makes a local peak.
            world_height_map.addHill(150 + Global.Random(0, 75), 525 + Global.Random(0, 25), 50 + Global.Random(0, 25), 2.5f);
            world_height_map.addHill(150 + Global.Random(0, 75), 525 + Global.Random(0, 25), 50 + Global.Random(0, 25), 2.5f);

            for (i = 0; i < 35; i++)
            {
                world_height_map.addHill(450 + Global.Random(0, 250), 50 + Global.Random(0, 150), 25 + Global.Random(0, 25), 1f);
                world_height_map.addHill(450 + Global.Random(0, 250), 50 + Global.Random(0, 150), 25 + Global.Random(0, 25), 1f);
            }


            // Adds fractal noise from n on top of the hills, with scale 35 and offset 15 on both
            // axes, 50 octaves, delta 0 and scale 1, which roughens coastlines before smoothing.
            world_height_map.addFbm(n, 35f, 35f, 15f, 15f, 50f, 0f, 1f);
        }


        /// <summary>
        /// Replaces each cell with a weighted average of its 3 by 3 neighbourhood: weights sum to
        /// 52, so the centre counts 12/52, each side 8/52 and each corner 2/52. For example, a cell
        /// of 3 surrounded by cells of 1 becomes (36 + 40) / 52, about 1.46. The -1000..1000 limits
        /// let the transform touch any cell whose height falls in that range.
        /// </summary>
        private static void SmoothMap()
        {
            int nbPixels = 9;
            int[] dx = new int[] { -1, 0, 1, -1, 0, 1, -1, 0, 1 };
            int[] dy = new int[] { -1, -1, -1, 0, 0, 0, 1, 1, 1 };
            float[] weight = new float[] { 2.0f, 8.0f, 2.0f, 8.0f, 12.0f, 8.0f, 2.0f, 8.0f, 2.0f };
            // apply the kernel transformation
            world_height_map.kernelTransform(nbPixels, dx, dy, weight, -1000f, 1000f);
        }

        /// <summary>
        /// Classifies each cell by height alone: above 1.75 is grass, [1.4, 1.75] is shallow water,
        /// [1, 1.4) is water, and below 1 is deep water. For example 1.5 gives shallow water and
        /// 0.6 gives deep water. The second test can only change water cells, because land is
        /// always above 1.75.
        /// </summary>
        private static void GenerateBaseTerrain()
        {
            for (int y = 0; y < Global.WORLD_HEIGHT; y++)
                for (int x = 0; x < Global.WORLD_WIDTH; x++)
                {
                    if (world_height_map.getValue(x, y) > coast_height)
                        world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_GRASS;
                    else
                        world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_SHALLOW_WATER;

                    if (world_height_map.getValue(x, y) < 1.4f && world_height_map.getValue(x, y) >= 1)
                        world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_WATER;
                    else if (world_height_map.getValue(x, y) < 1f)
                        world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_DEEP_WATER;
                }
        }

        /// <summary>
        /// Derives a moisture level on land from the rise against the cell to the left, then
        /// recolours land by that level and by row. Any exception shows a message box and leaves
        /// the remaining cells as they were, and generation carries on.
        /// </summary>
        private static void GenerateMoistureData()
        {
            try
            {
                // A struct copy: each branch changes only its alpha, and assigning it into the
                // array copies the value.
                Color moisture = Color.Blue;
                // Starts at 1 because the slope reads x - 1; row 0 and column 0 keep their base
                // colours and opaque moisture.
                for (int y = 1; y < Global.WORLD_HEIGHT; y++)
                    for (int x = 1; x < Global.WORLD_WIDTH; x++)
                    {
                        // Water cells, and land falling more steeply than -0.2, keep alpha 0,
                        // which the recolouring below treats as dry.
                        moisture_data[x + y * Global.WORLD_WIDTH].A = 0;

                        if (world_height_map.getValue(x, y) > coast_height)
                        {
                            // Rise from the western neighbour to this cell. For example, heights
                            // 2.3 and 2.2 give 0.1, which falls in the 255 band; 2.0 and 2.5 give
                            // -0.5, which stays at 0.
                            float slope = world_height_map.getValue(x, y) - world_height_map.getValue(x - 1, y);

                            // The bands are: a rise of 0.2 or more gives 150, a rise in [0, 0.2)
                            // gives 255, and a fall in [-0.2, 0) gives 75.
                            if (slope >= 0.2f)
                            {
                                moisture.A = 150;
                                moisture_data[x + y * Global.WORLD_WIDTH] = moisture;
                            }
                            else if (slope >= 0f && slope < 0.2f)
                            {
                                moisture.A = 255;
                                moisture_data[x + y * Global.WORLD_WIDTH] = moisture;
                            }
                            else if (slope < 0f && slope >= -0.2f)
                            {
                                moisture.A = 75;
                                moisture_data[x + y * Global.WORLD_WIDTH] = moisture;
                            }

                            if (world_height_map.getValue(x, y) > coast_height)
                            {
                                // Above row 150, any nonzero moisture gives snow; from row 575
                                // down, only moisture of 200 or more gives dark grass. Other land
                                // keeps the grass colour set by GenerateBaseTerrain.
                                if (moisture_data[x + y * Global.WORLD_WIDTH].A >= 200 && y < 150)
                                    world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_SNOW;
                                else if (moisture_data[x + y * Global.WORLD_WIDTH].A >= 200 && y >= 575)
                                    world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_DARK_GRASS;
                                else if (moisture_data[x + y * Global.WORLD_WIDTH].A > 0 && moisture_data[x + y * Global.WORLD_WIDTH].A < 200 && y < 150)
                                    world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_SNOW;

                                // Row bands override the moisture result: rows above 75 become
                                // tundra and rows past 650 dark grass.
                                if (y < 75)
                                    world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_TUNDRA;
                                else if (y > 650)
                                    world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_DARK_GRASS;

                                // Alpha 0 wins last. Snow above row 150 overrides tundra, so at y
                                // = 60 a steep fall gives snow while other land gives tundra. Rows
                                // 150..399 become dry grass. Because of the else-if order, sand
                                // appears only for x > 300 in rows 400..549.
                                if (moisture_data[x + y * Global.WORLD_WIDTH].A == 0 && y < 150)
                                    world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_SNOW;
                                else if (moisture_data[x + y * Global.WORLD_WIDTH].A == 0 && (y >= 150 && y < 400))
                                    world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;
                                else if (moisture_data[x + y * Global.WORLD_WIDTH].A == 0 && (x > 300 && y >= 350 && y < 550))
                                    world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_SAND;
                            }
                        }
                    }

            }
            catch (Exception ex) { MessageBox.Show(ex.Message + ", " + ex.InnerException + ", " + ex.StackTrace + " - World.GenerateMoistureData()"); }
        }

        /// <summary>
        /// Cleans up and spreads the colours from the moisture stage. Only cells strictly above
        /// coast_height change, except for the dry-grass borders, which test colour only. The beach
        /// band is painted last so that it overrides every spread.
        /// </summary>
        private static void GenerateFinalTerrain()
        {
            int i, x, y;
            // Five sweeps over the sand region, x 300..766 and y 349..550. A land sand cell with
            // three or fewer sand cells among its eight neighbours turns to grass, so 3 turns it
            // and 4 keeps it. Repeating the sweep erodes thin strands that survive the first pass.
            for (i = 0; i < 5; i++)
                for (y = 349; y < 551; y++)
                    for (x = 300; x < 767; x++)
                    {
                        if (world_height_map.getValue(x, y) > coast_height && world_data[x + y * Global.WORLD_WIDTH] == Global.COLOR_SAND)
                        {
                            int sand = 0;

                            if (world_data[(x + 1) + y * Global.WORLD_WIDTH] == Global.COLOR_SAND) sand++;
                            if (world_data[(x - 1) + y * Global.WORLD_WIDTH] == Global.COLOR_SAND) sand++;
                            if (world_data[x + (y + 1) * Global.WORLD_WIDTH] == Global.COLOR_SAND) sand++;
                            if (world_data[x + (y - 1) * Global.WORLD_WIDTH] == Global.COLOR_SAND) sand++;
                            if (world_data[(x + 1) + (y - 1) * Global.WORLD_WIDTH] == Global.COLOR_SAND) sand++;
                            if (world_data[(x - 1) + (y - 1) * Global.WORLD_WIDTH] == Global.COLOR_SAND) sand++;
                            if (world_data[(x + 1) + (y + 1) * Global.WORLD_WIDTH] == Global.COLOR_SAND) sand++;
                            if (world_data[(x - 1) + (y + 1) * Global.WORLD_WIDTH] == Global.COLOR_SAND) sand++;

                            if (!(sand > 3))
                                world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_GRASS;
                        }
                    }

            // Ten random growth sweeps for sand. A chosen sand cell copies itself onto every land
            // neighbour. Because the scan runs by increasing y then x, cells written to the right
            // and below are visited later in the same sweep and can spread again, so growth leans
            // that way.
            for (i = 0; i < 10; i++)
                for (y = 1; y < 767; y++)
                    for (x = 1; x < 767; x++)
                    {
                        if (world_height_map.getValue(x, y) > coast_height && world_data[x + y * Global.WORLD_WIDTH] == Global.COLOR_SAND)
                        {
                            if (Global.Random(0, 100) > 60)
                            {
                                if (world_height_map.getValue(x + 1, y) > coast_height)
                                    world_data[(x + 1) + y * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y) > coast_height)
                                    world_data[(x - 1) + y * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x, y + 1) > coast_height)
                                    world_data[x + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x, y - 1) > coast_height)
                                    world_data[x + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x + 1, y + 1) > coast_height)
                                    world_data[(x + 1) + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y + 1) > coast_height)
                                    world_data[(x - 1) + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y - 1) > coast_height)
                                    world_data[(x - 1) + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x + 1, y - 1) > coast_height)
                                    world_data[(x + 1) + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];
                            }
                        }
                    }

            // Turns grass touching land sand into dry grass, so every sand patch gets a border
            // ring one cell wide.
            for (y = 1; y < 767; y++)
                for (x = 1; x < 767; x++)
                {
                    if (world_height_map.getValue(x, y) > coast_height && world_data[x + y * Global.WORLD_WIDTH] == Global.COLOR_SAND)
                    {
                        if (world_data[(x + 1) + y * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x + 1) + y * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[(x - 1) + y * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x - 1) + y * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[x + (y + 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[x + (y + 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[x + (y - 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[x + (y - 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[(x + 1) + (y - 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x + 1) + (y - 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[(x - 1) + (y - 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x - 1) + (y - 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[(x + 1) + (y + 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x + 1) + (y + 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[(x - 1) + (y + 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x - 1) + (y + 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;
                    }
                }


            // Ten sweeps in which any land cell that is not sand copies its colour onto its land
            // neighbours, sand ones included. This blurs the borders between grass, dry grass,
            // snow, tundra and the other land colours.
            for (i = 0; i < 10; i++)
                for (x = 1; x < 767; x++)
                    for (y = 1; y < 767; y++)
                    {
                        if (world_height_map.getValue(x, y) > coast_height && world_data[x + y * Global.WORLD_WIDTH] != Global.COLOR_SAND)
                        {
                            if (Global.Random(0, 100) > 60)
                            {
                                if (world_height_map.getValue(x + 1, y) > coast_height)
                                    world_data[(x + 1) + y * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y) > coast_height)
                                    world_data[(x - 1) + y * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x, y + 1) > coast_height)
                                    world_data[x + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x, y - 1) > coast_height)
                                    world_data[x + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x + 1, y + 1) > coast_height)
                                    world_data[(x + 1) + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y + 1) > coast_height)
                                    world_data[(x - 1) + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y - 1) > coast_height)
                                    world_data[(x - 1) + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x + 1, y - 1) > coast_height)
                                    world_data[(x + 1) + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];
                            }
                        }
                    }

            // Three sweeps that spread dry grass. y runs downward from 766, so within a sweep
            // spread leans toward smaller y, and rows 1 and 2 are never sources.
            for (i = 0; i < 3; i++)
                for (x = 1; x < 767; x++)
                    for (y = 766; y > 2; y--)
                    {
                        if (world_height_map.getValue(x, y) > coast_height && world_data[x + y * Global.WORLD_WIDTH] == Global.COLOR_DRY_GRASS)
                        {
                            if (Global.Random(0, 100) > 60)
                            {
                                if (world_height_map.getValue(x + 1, y) > coast_height)
                                    world_data[(x + 1) + y * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y) > coast_height)
                                    world_data[(x - 1) + y * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x, y + 1) > coast_height)
                                    world_data[x + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x, y - 1) > coast_height)
                                    world_data[x + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x + 1, y + 1) > coast_height)
                                    world_data[(x + 1) + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y + 1) > coast_height)
                                    world_data[(x - 1) + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y - 1) > coast_height)
                                    world_data[(x - 1) + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x + 1, y - 1) > coast_height)
                                    world_data[(x + 1) + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];
                            }
                        }
                    }

            // Twenty sweeps that regrow sand in the same bottom-up order, restoring sand that the
            // previous blur covered.
            for (i = 0; i < 20; i++)
                for (x = 1; x < 767; x++)
                    for (y = 766; y > 2; y--)
                    {
                        if (world_height_map.getValue(x, y) > coast_height && world_data[x + y * Global.WORLD_WIDTH] == Global.COLOR_SAND)
                        {
                            if (Global.Random(0, 100) > 60)
                            {
                                if (world_height_map.getValue(x + 1, y) > coast_height)
                                    world_data[(x + 1) + y * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y) > coast_height)
                                    world_data[(x - 1) + y * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x, y + 1) > coast_height)
                                    world_data[x + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x, y - 1) > coast_height)
                                    world_data[x + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x + 1, y + 1) > coast_height)
                                    world_data[(x + 1) + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y + 1) > coast_height)
                                    world_data[(x - 1) + (y + 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x - 1, y - 1) > coast_height)
                                    world_data[(x - 1) + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];

                                if (world_height_map.getValue(x + 1, y - 1) > coast_height)
                                    world_data[(x + 1) + (y - 1) * Global.WORLD_WIDTH] = world_data[x + y * Global.WORLD_WIDTH];
                            }
                        }
                    }

            // Rebuilds the dry-grass ring around the regrown sand, because the spreads above can
            // put grass back next to it.
            for (y = 1; y < 767; y++)
                for (x = 1; x < 767; x++)
                {
                    if (world_height_map.getValue(x, y) > coast_height && world_data[x + y * Global.WORLD_WIDTH] == Global.COLOR_SAND)
                    {
                        if (world_data[(x + 1) + y * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x + 1) + y * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[(x - 1) + y * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x - 1) + y * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[x + (y + 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[x + (y + 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[x + (y - 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[x + (y - 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[(x + 1) + (y - 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x + 1) + (y - 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[(x - 1) + (y - 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x - 1) + (y - 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[(x + 1) + (y + 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x + 1) + (y + 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;

                        if (world_data[(x - 1) + (y + 1) * Global.WORLD_WIDTH] == Global.COLOR_GRASS)
                            world_data[(x - 1) + (y + 1) * Global.WORLD_WIDTH] = Global.COLOR_DRY_GRASS;
                    }
                }

            // The band is strict at both ends: with coast 1.75, a height of 1.8 becomes beach,
            // while 1.95 and anything higher keep their colour.
            for (x = 1; x < 767; x++)
                for (y = 1; y < 767; y++)
                {
                    if (world_height_map.getValue(x, y) > coast_height && world_height_map.getValue(x, y) < coast_height + 0.2f)
                        world_data[x + y * Global.WORLD_WIDTH] = Global.COLOR_BEACH;
                }
        }


        /// <summary>
        /// Stamps 500 roughly round patches of vegetation onto layer_data, choosing the plant type
        /// from the ground colour and the patch centre's row. It then overwrites high ground with
        /// rock shades and uploads the overlay. An exception shows only its message, and the rest
        /// of generation continues.
        /// </summary>
        private static void GenerateTrees()
        {
            try
            {
                int i = 0;
                int cx, cy;

                // i advances only on an accepted centre, so how long this loop runs depends on how
                // much of the sampled area is land below height 7.
                while (i < 500)
                {
                    cx = Global.Random(25, 725);
                    cy = Global.Random(50, 725);

                    // A centre must be land and lower than 7, which keeps patches off the peaks
                    // that the rock shading below covers anyway.
                    if (world_height_map.getValue(cx, cy) > coast_height && world_height_map.getValue(cx, cy) < 7)
                    {
                        i++;
                        Color TreeColor = Global.COLOR_DEC_TREE;

                        // The plant colour comes from the centre's row, not each cell's: [50,150)
                        // COLOR_SNOW_TREE, [150,250) COLOR_EV_TREE, [250,450) COLOR_TEMP_TREE,
                        // [450,500) COLOR_DEC_TREE, [500,575) COLOR_TROP_TREE, then
                        // COLOR_JUNG_TREE.
                        if (cy >= 50 && cy < 150) TreeColor = Global.COLOR_SNOW_TREE;
                        else if (cy >= 150 && cy < 250) TreeColor = Global.COLOR_EV_TREE;
                        else if (cy >= 250 && cy < 450) TreeColor = Global.COLOR_TEMP_TREE;
                        else if (cy >= 450 && cy < 500) TreeColor = Global.COLOR_DEC_TREE;
                        else if (cy >= 500 && cy < 575) TreeColor = Global.COLOR_TROP_TREE;
                        else if (cy >= 575) TreeColor = Global.COLOR_JUNG_TREE;

                        // Half-extents of the scanned box. For example, width 10 and height 20
                        // scan x offsets -10..9 and y offsets -20..19.
                        int width = Global.Random(5, 25);
                        int	height = Global.Random(5, 25);
                        
                        for (int x = -width; x < width; x++)
                            for (int y = -height; y < height; y++)
                            {
                                // Each cell is tested again on its own height, so a patch crossing
                                // a coast or a peak only covers the land below 7.
                                if (world_height_map.getValue(x + cx, y + cy) > coast_height && world_height_map.getValue(x + cx, y + cy) < 7)
                                {
                                    int distance = Global.Distance(cx, cy, (x + cx), (y + cy));
                                    // Keeps cells within the average half-extent as measured by
                                    // Global.Distance; with width 10 and height 20 that limit is
                                    // 15, so the shape is a disc clipped by the narrower side of
                                    // the box.
                                    if ((distance <= (width + height) / 2))
                                    {
                                        // Chances depend on the ground: sand rarely gets a plant,
                                        // and when it does, dead tree or cactus is chosen by a
                                        // second roll. Dry grass is sparse, grass denser, dark
                                        // grass densest, snow gets snow trees, and other colours
                                        // such as tundra get nothing.
                                        if (world_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] == Global.COLOR_SAND)
                                        {
                                            if (Global.Random(0, 100) > 95)
                                            {
                                                if (Global.Random(0, 100) > 65)
                                                    layer_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] = Global.COLOR_DEAD_TREE;
                                                else
                                                    layer_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] = Global.COLOR_CACTUS;
                                            }
                                        }
                                        else if (world_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] == Global.COLOR_DRY_GRASS)
                                        {
                                            if (Global.Random(0, 100) > 90)
                                                layer_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] = TreeColor;
                                        }
                                        else if (world_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] == Global.COLOR_GRASS)
                                        {
                                            if (Global.Random(0, 100) > 65)
                                                layer_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] = TreeColor;
                                        }
                                        else if (world_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] == Global.COLOR_DARK_GRASS)
                                        {
                                            if (Global.Random(0, 100) > 35)
                                                layer_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] = TreeColor;
                                        }
                                        else if (world_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] == Global.COLOR_BEACH)
                                        {
                                            // Beach cells take palms only below row 500, whatever
                                            // the patch's row band.
                                            if ((y + cy) > 500)
                                                if (Global.Random(0, 100) > 90)
                                                    layer_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] = Global.COLOR_PALM_TREE;
                                        }
                                        else if (world_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] == Global.COLOR_SNOW)
                                        {
                                            if (Global.Random(0, 100) > 50)
                                                layer_data[(x + cx) + ((y + cy) * Global.WORLD_WIDTH)] = Global.COLOR_SNOW_TREE;
                                        }
                                    }
                                }
                            }
                    }
                }

                // Rock shades replace any overlay by height: [6,9) gray, [9,11) dark gray, [11,13)
                // light gray, 13 and above white. Trees placed on [6,7) are therefore overwritten.
                // Row 0 and column 0 are skipped.
                for (int y = 1; y < Global.WORLD_HEIGHT; y++)
                    for (int x = 1; x < Global.WORLD_WIDTH; x++)
                    {
                        if (world_height_map.getValue(x, y) >= 6f && world_height_map.getValue(x, y) < 9f)
                            layer_data[x + y * Global.WORLD_WIDTH] = Color.Gray;
                        else if (world_height_map.getValue(x, y) >= 9 && world_height_map.getValue(x, y) < 11)
                            layer_data[x + y * Global.WORLD_WIDTH] = Color.DarkGray;
                        else if (world_height_map.getValue(x, y) >= 11 && world_height_map.getValue(x, y) < 13)
                            layer_data[x + y * Global.WORLD_WIDTH] = Color.LightGray;
                        else if (world_height_map.getValue(x, y) >= 13)
                            layer_data[x + y * Global.WORLD_WIDTH] = Color.White;

                    }

                // ConvertToPreMultipliedAlpha takes the texture itself, so it must follow SetData
                // for the converted pixels to be the new overlay.
                Graphics.vegetation_image.SetData(layer_data);
                Graphics.ConvertToPreMultipliedAlpha(Graphics.vegetation_image);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message + " - World.GenerateTrees()"); }
        }

    }
}
