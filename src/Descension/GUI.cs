/*
 * Keeps the shared view state for the game screen and rebuilds it from the current `Map` and
 * `World.player`. `Initialize` must run after the map, the player and the `Graphics.mini_map`
 * texture exist, because it fills the libtcod field-of-view map from tile data and uploads a first
 * minimap. After that, `UpdateFoVMap` copies tile blocking flags into `fov`. `UpdatePlayerFoV`
 * computes what the player sees and writes a shade into `Map.Explored`. The minimap methods read
 * `Map.Explored` and upload colours into the texture.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using libtcod;

namespace Descension
{
    public static partial class GUI
    {
        public static void Initialize()
        {
            // The 256 by 256 size matches the fixed loops and the `x + y * 256` indexing used
            // throughout this class. It is filled right away from the whole map, so no cell keeps
            // libtcod's default properties.
            fov = new TCODMap(256, 256);
            UpdateFoVMap(true);
            // Fills a lower-triangular table where row i, column j holds (i - j + 1) * 10 when j
            // <= i and 0 otherwise. For example, [4,1] = (4 - 1 + 1) * 10 = 40, [9,0] = 100, and
            // [2,5] = 0.
            light_info[0, 0] = 10;
            light_info[0, 1] = 0;
            light_info[0, 2] = 0;
            light_info[0, 3] = 0;
            light_info[0, 4] = 0;
            light_info[0, 5] = 0;
            light_info[0, 6] = 0;
            light_info[0, 7] = 0;
            light_info[0, 8] = 0;
            light_info[0, 9] = 0;
            light_info[1, 0] = 20;
            light_info[1, 1] = 10;
            light_info[1, 2] = 0;
            light_info[1, 3] = 0;
            light_info[1, 4] = 0;
            light_info[1, 5] = 0;
            light_info[1, 6] = 0;
            light_info[1, 7] = 0;
            light_info[1, 8] = 0;
            light_info[1, 9] = 0;
            light_info[2, 0] = 30;
            light_info[2, 1] = 20;
            light_info[2, 2] = 10;
            light_info[2, 3] = 0;
            light_info[2, 4] = 0;
            light_info[2, 5] = 0;
            light_info[2, 6] = 0;
            light_info[2, 7] = 0;
            light_info[2, 8] = 0;
            light_info[2, 9] = 0;
            light_info[3, 0] = 40;
            light_info[3, 1] = 30;
            light_info[3, 2] = 20;
            light_info[3, 3] = 10;
            light_info[3, 4] = 0;
            light_info[3, 5] = 0;
            light_info[3, 6] = 0;
            light_info[3, 7] = 0;
            light_info[3, 8] = 0;
            light_info[3, 9] = 0;
            light_info[4, 0] = 50;
            light_info[4, 1] = 40;
            light_info[4, 2] = 30;
            light_info[4, 3] = 20;
            light_info[4, 4] = 10;
            light_info[4, 5] = 0;
            light_info[4, 6] = 0;
            light_info[4, 7] = 0;
            light_info[4, 8] = 0;
            light_info[4, 9] = 0;
            light_info[5, 0] = 60;
            light_info[5, 1] = 50;
            light_info[5, 2] = 40;
            light_info[5, 3] = 30;
            light_info[5, 4] = 20;
            light_info[5, 5] = 10;
            light_info[5, 6] = 0;
            light_info[5, 7] = 0;
            light_info[5, 8] = 0;
            light_info[5, 9] = 0;
            light_info[6, 0] = 70;
            light_info[6, 1] = 60;
            light_info[6, 2] = 50;
            light_info[6, 3] = 40;
            light_info[6, 4] = 30;
            light_info[6, 5] = 20;
            light_info[6, 6] = 10;
            light_info[6, 7] = 0;
            light_info[6, 8] = 0;
            light_info[6, 9] = 0;
            light_info[7, 0] = 80;
            light_info[7, 1] = 70;
            light_info[7, 2] = 60;
            light_info[7, 3] = 50;
            light_info[7, 4] = 40;
            light_info[7, 5] = 30;
            light_info[7, 6] = 20;
            light_info[7, 7] = 10;
            light_info[7, 8] = 0;
            light_info[7, 9] = 0;
            light_info[8, 0] = 90;
            light_info[8, 1] = 80;
            light_info[8, 2] = 70;
            light_info[8, 3] = 60;
            light_info[8, 4] = 50;
            light_info[8, 5] = 40;
            light_info[8, 6] = 30;
            light_info[8, 7] = 20;
            light_info[8, 8] = 10;
            light_info[8, 9] = 0;
            light_info[9, 0] = 100;
            light_info[9, 1] = 90;
            light_info[9, 2] = 80;
            light_info[9, 3] = 70;
            light_info[9, 4] = 60;
            light_info[9, 5] = 50;
            light_info[9, 6] = 40;
            light_info[9, 7] = 30;
            light_info[9, 8] = 20;
            light_info[9, 9] = 10;
            draw_menu = false;
            // The buffer is allocated and blackened before `UpdateMiniMap`, which writes into it
            // and uploads all of it. Cells that stay unexplored keep this black.
            mini_map = new Color[256 * 256];
            for (int i = 0; i < 256; i++)
            {
                for (int j = 0; j < 256; j++)
                {
                    mini_map[j + i * 256] = Color.Black;
                }
            }
            // Needs `World.player` and `Graphics.mini_map` to be ready already, or this first
            // upload fails.
            UpdateMiniMap();
            draw_mode = (int)Global.GUI_DRAW_MODE.STATS1;
            // Resets the dragged inventory slot and spell slot to 0. Other drag and selection
            // fields keep whatever value they held before.
            drag_inv_slot.X = 0;
            drag_inv_slot.Y = 0;
            drag_spell_slot = 0;
            plus_button_x = 5;
            plus_button_y = 300;
        }

        /// <summary>
        /// Repaints only the screen-sized window around the player, then uploads the whole buffer.
        /// The window starts at player position minus `Map.offset_x`/`offset_y` and spans
        /// `num_tiles_x` by `num_tiles_y` cells.
        /// </summary>
        public static void UpdateMiniMap()
        {
            // The window can reach past the map edge, so every cell is checked with `Map.OnMap`
            // before the arrays are indexed.
            for (int a = World.player.LocationY - Map.offset_y; a < Map.num_tiles_y + (World.player.LocationY - Map.offset_y); a++)
            {
                for (int b = World.player.LocationX - Map.offset_x; b < Map.num_tiles_x + (World.player.LocationX - Map.offset_x); b++)
                {
                    if (Map.OnMap(b, a))
                    {
                        // Unexplored cells are skipped and keep their previous colour. That colour
                        // is black after `Initialize` or `ResetMiniMap`.
                        if (Map.Explored[b, a] != Global.UNEXPLORED)
                        {
                            // The buffer is row-major with width 256, so cell (3,2) is at 3 + 2 *
                            // 256 = 515. A layer value above -1 overrides the base tile's colour;
                            // -1 means no layer and is never passed to `TileInfo`.
                            mini_map[b + a * 256] = Map.TileInfo(Map.Tile[b, a]).MiniMapColor;
                            if (Map.Layer[b, a] > -1)
                                mini_map[b + a * 256] = Map.TileInfo(Map.Layer[b, a]).MiniMapColor;
                        }
                    }
                }
            }
            // The markers are drawn after the tile pass so they sit on top. Old markers inside the
            // window are repainted by the tile pass on a later call if those cells are explored.
            // The player's own cell is indexed without an `OnMap` check, while each of the eight
            // neighbours is guarded.
            mini_map[World.player.LocationX + World.player.LocationY * 256] = Color.Yellow;
            if (Map.OnMap(World.player.LocationX + 1, World.player.LocationY))
                mini_map[(World.player.LocationX + 1) + World.player.LocationY * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX, World.player.LocationY + 1))
                mini_map[World.player.LocationX + (World.player.LocationY + 1) * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX - 1, World.player.LocationY))
                mini_map[(World.player.LocationX - 1) + World.player.LocationY * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX, World.player.LocationY - 1))
                mini_map[World.player.LocationX + (World.player.LocationY - 1) * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX + 1, World.player.LocationY + 1))
                mini_map[(World.player.LocationX + 1) + (World.player.LocationY + 1) * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX + 1, World.player.LocationY - 1))
                mini_map[(World.player.LocationX + 1) + (World.player.LocationY - 1) * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX - 1, World.player.LocationY + 1))
                mini_map[(World.player.LocationX - 1) + (World.player.LocationY + 1) * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX - 1, World.player.LocationY - 1))
                mini_map[(World.player.LocationX - 1) + (World.player.LocationY - 1) * 256] = Color.LimeGreen;
            // Uploads all 65,536 colours each call, even though only the window changed.
            Graphics.mini_map.SetData(mini_map);
        }

        /// <summary>
        /// Does the same as `UpdateMiniMap` but walks every cell of the 256 by 256 map instead of
        /// the screen window. Player and neighbour markers are then drawn over the result.
        /// </summary>
        public static void UpdateWholeMiniMap()
        {
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    if (Map.OnMap(x, y))
                    {
                        if (Map.Explored[x, y] != Global.UNEXPLORED)
                        {
                            mini_map[x + y * 256] = Map.TileInfo(Map.Tile[x, y]).MiniMapColor;
                            if (Map.Layer[x, y] > -1)
                                mini_map[x + y * 256] = Map.TileInfo(Map.Layer[x, y]).MiniMapColor;
                        }
                    }
                }
            }
            mini_map[World.player.LocationX + World.player.LocationY * 256] = Color.Yellow;
            if (Map.OnMap(World.player.LocationX + 1, World.player.LocationY))
                mini_map[(World.player.LocationX + 1) + World.player.LocationY * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX, World.player.LocationY + 1))
                mini_map[World.player.LocationX + (World.player.LocationY + 1) * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX - 1, World.player.LocationY))
                mini_map[(World.player.LocationX - 1) + World.player.LocationY * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX, World.player.LocationY - 1))
                mini_map[World.player.LocationX + (World.player.LocationY - 1) * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX + 1, World.player.LocationY + 1))
                mini_map[(World.player.LocationX + 1) + (World.player.LocationY + 1) * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX + 1, World.player.LocationY - 1))
                mini_map[(World.player.LocationX + 1) + (World.player.LocationY - 1) * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX - 1, World.player.LocationY + 1))
                mini_map[(World.player.LocationX - 1) + (World.player.LocationY + 1) * 256] = Color.LimeGreen;
            if (Map.OnMap(World.player.LocationX - 1, World.player.LocationY - 1))
                mini_map[(World.player.LocationX - 1) + (World.player.LocationY - 1) * 256] = Color.LimeGreen;
            Graphics.mini_map.SetData(mini_map);
        }

        /// <summary>
        /// Blackens every on-map cell, player markers included, and uploads the result.
        /// `Map.Explored` is not touched, so a later `UpdateWholeMiniMap` repaints every explored
        /// cell.
        /// </summary>
        public static void ResetMiniMap()
        {
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    if (Map.OnMap(x, y))
                    {
                        mini_map[x + y * 256] = Color.Black;
                    }
                }
            }
            Graphics.mini_map.SetData(mini_map);
        }

        /// <summary>
        /// Copies tile flags into `fov`: a cell is see-through only if neither its base tile nor
        /// its layer blocks line of sight. It is walkable only if neither is solid. With
        /// `whole_map` true, all 256 by 256 cells are set; otherwise only the on-map cells of the
        /// screen window around the player.
        /// </summary>
        public static void UpdateFoVMap(bool whole_map)
        {
            // Both flags are reassigned for every cell before use, so these starting values never
            // reach `setProperties`.
            bool walk = false;
            bool trans = false;

            if (whole_map)
            {
                // This branch indexes `Map.Tile` and `Map.Layer` without `OnMap`, so it relies on
                // those arrays covering the full 256 by 256 range.
                for (int y = 0; y < 256; y++)
                {
                    for (int x = 0; x < 256; x++)
                    {
                        if (Map.TileInfo(Map.Tile[x, y]).BlockLos || (Map.Layer[x, y] > -1 && Map.TileInfo(Map.Layer[x, y]).BlockLos) )
                            trans = false;
                        else
                            trans = true;
                        if (Map.TileInfo(Map.Tile[x, y]).Solid || ( Map.Layer[x, y] > -1 && Map.TileInfo(Map.Layer[x, y]).Solid) )
                            walk = false;
                        else
                            walk = true;
                        fov.setProperties(x, y, trans, walk);
                    }
                }
            }
            else
            {
                // Cells outside the window keep their earlier properties. Tile changes beyond the
                // screen need a whole-map call to reach `fov`.
                for (int y = World.player.LocationY - Map.offset_y; y < Map.num_tiles_y + (World.player.LocationY - Map.offset_y); y++)
                {
                    for (int x = World.player.LocationX - Map.offset_x; x < Map.num_tiles_x + (World.player.LocationX - Map.offset_x); x++)
                    {
                        if (Map.OnMap(x, y))
                        {
                            if (Map.TileInfo(Map.Tile[x, y]).BlockLos || (Map.Layer[x, y] > -1 && Map.TileInfo(Map.Layer[x, y]).BlockLos))
                                trans = false;
                            else
                                trans = true;
                            if (Map.TileInfo(Map.Tile[x, y]).Solid || (Map.Layer[x, y] > -1 && Map.TileInfo(Map.Layer[x, y]).Solid))
                                walk = false;
                            else
                                walk = true;
                            fov.setProperties(x, y, trans, walk);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list of indices into `Map.ground_items` for the items lying on the player's
        /// cell. It sets `draw_ground_inv` only when at least one is found.
        /// </summary>
        public static void UpdateGroundInv()
        {
            draw_ground_inv = false;
            ground_inventory.Clear();
            // The backwards scan stores the indices in descending order, so the list is empty when
            // nothing lies on the player's cell.
            for (int a = Map.ground_items.Count - 1; a >= 0; a -= 1)
            {
                if (Map.ground_items.ElementAt(a).X == World.player.LocationX && Map.ground_items.ElementAt(a).Y == World.player.LocationY)
                {
                    draw_ground_inv = true;
                    ground_inventory.Add(a);
                }
            }
        }
        
        /// <summary>
        /// Computes the player's field of view with radius `StatCur[7] + 1`, walls lit, using
        /// libtcod's basic algorithm. It then rewrites `Map.Explored` over the screen window. Cells
        /// seen before fall back to `EXPLORED`. Visible cells within `StatCur[7]` tiles get a
        /// distance-based shade instead.
        /// </summary>
        public static void UpdatePlayerFoV()
        {
            fov.computeFov(World.player.LocationX, World.player.LocationY, World.player.StatCur[7] + 1, true, TCODFOVTypes.BasicFov );

            for ( int y = World.player.LocationY - Map.offset_y; y < Map.num_tiles_y + (World.player.LocationY - Map.offset_y); y++ )
            {
                for ( int x = World.player.LocationX - Map.offset_x; x < Map.num_tiles_x + (World.player.LocationX - Map.offset_x); x++ )
                {
                    // Resets every previously seen on-map cell in the window to plain `EXPLORED`,
                    // so only cells still in view keep a shade after this pass. Cells never seen
                    // stay `UNEXPLORED` here.
                    if (Map.OnMap(x, y) && Map.Explored[x, y] != Global.UNEXPLORED)
                    {
                        Map.Explored[x, y] = Global.EXPLORED;
                    }
                    // The view is computed one tile wider than this cutoff, so cells at exactly
                    // `StatCur[7] + 1` are dropped here.
                    if (Global.Distance(x, y, World.player.LocationX, World.player.LocationY) > World.player.StatCur[7])
                        continue;
                    if (fov.isInFov(x, y))
                    {
                        int dist = Global.Distance(x, y, World.player.LocationX, World.player.LocationY);
                        // The shade grows with distance and is capped at 200. For example, with
                        // `StatCur[7]` = 5 a cell 3 tiles away gets 3 * 10 = 30. With `StatCur[7]`
                        // = 20, a cell 10 tiles away would get 250 and is clamped to 200.
                        int shade = dist * (World.player.StatCur[7] + 5);
                        if (shade > 200)
                            shade = 200;
                        Map.Explored[x, y] = shade;
                        // Any spawner on a visible cell spawns its monster once and is taken out
                        // of the list.
                        for (int z = 0; z < Map.monster_spawners.Count; z++)
                        {
                            if (Map.monster_spawners.ElementAt(z).LocationX == x && Map.monster_spawners.ElementAt(z).LocationY == y)
                            {
                                Map.monster_spawners.ElementAt(z).SpawnMonster();
                                Map.monster_spawners.RemoveAt(z);
                            }
                        }
                    }
                }
            }
        }

        private static float frame_time = 0.0f;
        private static int num_frames = 0;
        private static int fps = 0;

        public static bool draw_menu;
        public static int menu_x;
        public static int menu_y;
        public static Point sel_sto_slot;
        public static Point sel_inv_slot;
        public static Point sel_equip_slot;
        public static int menu_inv_or_storage;

        public static int drag_sto_item_type;
        public static int drag_inv_item_type;
        public static int drag_equip_item_type;
        public static int drag_ground_item_type;

        public static Point drag_sto_slot;
        public static Point drag_inv_slot;
        public static int drag_spell_slot;
        public static int drag_ability_slot;
        public static Point drag_equip_slot;
        public static int drag_ground_slot;

        public static int drag_action_bar1_slot;
        public static int drag_action_bar2_slot;

        public static int plus_button_x;
        public static int plus_button_y;
        
        /// <summary>
        /// Sized 256 by 256 in `Initialize`; it holds the see-through and walkable flags that
        /// `UpdatePlayerFoV` reads.
        /// </summary>
        public static TCODMap fov;
        /// <summary>
        /// One colour per map cell, indexed `x + y * 256`. Every minimap method uploads it whole
        /// into `Graphics.mini_map`.
        /// </summary>
        public static Color[] mini_map;
        /// <summary>
        /// Set to `GUI_DRAW_MODE.STATS1` by `Initialize`.
        /// </summary>
        public static int draw_mode;
        /// <summary>
        /// True only while `ground_inventory` is non-empty after the last `UpdateGroundInv`.
        /// </summary>
        public static bool draw_ground_inv;
        /// <summary>
        /// Filled by `Initialize` with the triangular values described there.
        /// </summary>
        public static int[,] light_info = new int[10, 10];
        /// <summary>
        /// Holds indices into `Map.ground_items`, not the items themselves, in descending order.
        /// They go stale if that list changes before `UpdateGroundInv` runs again.
        /// </summary>
        public static List<int> ground_inventory = new List<int>();
    }
}
