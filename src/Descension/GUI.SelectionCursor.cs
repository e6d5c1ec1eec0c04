/*
 * Draws the tile-selection overlay for whichever mouse cursor mode is active. As a side effect it
 * updates the player's current target and the shared selection_cursor_mode. The melee branch
 * checks the hovered tile directly. The ranged, spell, ability and potion branches walk a libtcod
 * line from the player toward the hovered tile, drawing a faint marker on each step, and switch to
 * a blocked marker once range, exploration or a sight-blocking tile stops the line. Spell and
 * ability branches then shade a square area, and every branch draws the cursor sprite, whose row
 * in the cursor sheet is picked by selection_cursor_mode. Since it only issues SpriteBatch.Draw
 * calls, it must run between the batch's Begin and End.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using ProjectMercury;
using ProjectMercury.Renderers;

using libtcod;


namespace Descension
{
    public static partial class GUI
    {
        /// <summary>
        /// Takes a SpriteBatch the caller has already begun and returns nothing. It reads
        /// GameInput, Map and the player, and writes World.player.CurrentTarget and
        /// selection_cursor_mode, so code acting on a click can see the target chosen here. With
        /// the mouse at or beyond the map's pixel width (num_tiles_x * tile_width), over the side
        /// panel, it draws nothing and leaves both values as they were.
        /// </summary>
        public static void DrawSelectionCursor(SpriteBatch sb)
        {
            // These locals are shared by every branch below. Each branch that uses line_x, line_y
            // and wall_blocking_line sets them again first, so nothing carries over from one
            // branch to another.
            int i;
            int line_y;
            int line_x;
            bool wall_blocking_line;

            // maxaoe is the radius of a shaded square: radius r covers (2r+1) by (2r+1) tiles, so
            // 1 gives 3 by 3 = 9 tiles and 0 gives only the centre tile. item_range holds the
            // equipped weapon's AttackRange for the ability branches.
            int maxaoe;
            int ax, ay;
            int item_range;

            // auto draw selection cursor
            if (GameInput.MouseCurrent.X < Map.num_tiles_x * Map.tile_width)
            {
                // Show Mouse
                if (mouse_cursor_image == (int)Global.MOUSE_CURSOR.PICK_CURSOR)
                {
                }
                else if (mouse_cursor_image == (int)Global.MOUSE_CURSOR.SWORD_CURSOR)
                {
                    // Melee targeting needs the hovered tile on the map, GameInput.Distance no
                    // more than the AttackRange of the base item in weapon slot 0, and that tile's
                    // Explored value below Global.EXPLORED. OnMap is tested first, so the
                    // short-circuit && keeps Map.Explored from being indexed with off-map
                    // coordinates.
                    if (Map.OnMap(GameInput.MouseTileX, GameInput.MouseTileY) == true &&
                        GameInput.Distance <= InventoryController.item_list[World.player.EquippedItem(Item.EquipSlot.Weapon, 0).BaseItem].Stat[Stat.AttackRange]
                        && Map.Explored[GameInput.MouseTileX, GameInput.MouseTileY] < Global.EXPLORED)
                    {
                        // Clearing first means a tile with no living monster leaves CurrentTarget
                        // at -1 and the cursor on row 1.
                        World.player.CurrentTarget = -1;
                        selection_cursor_mode = 1;
                        // Every monster is checked rather than stopping at the first match, so if
                        // two living monsters share the tile, the one with the higher list index
                        // becomes the target.
                        for (i = 0; i < Map.monsters.Count; i++)
                        {
                            // Dead monsters are skipped here and in the arrow scan, but not in the
                            // spell, ability or potion scans further down.
                            if (Map.monsters[i].Dead == false &&
                                Map.monsters[i].LocationX == GameInput.MouseTileX &&
                                Map.monsters[i].LocationY == GameInput.MouseTileY)
                            {
                                // CurrentTarget stores an index into Map.monsters, so it points at
                                // the right monster only while that list keeps its order.
                                World.player.CurrentTarget = i;
                                selection_cursor_mode = 0;
                            }
                        }
                        // The source rectangle picks a 36 by 36 row of the cursor sheet: mode 0
                        // reads from y 0 and mode 1 from y 36. It is drawn at the raw cursor pixel
                        // position, scaled by Map.tile_scale, at layer depth 1.
                        sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                            new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                            Color.White, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                    }
                    else
                    {
                        // Off the map, out of reach or failing the Explored test: no target and
                        // the row-1 cursor.
                        World.player.CurrentTarget = -1;
                        selection_cursor_mode = 1;
                        sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                            new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                            Color.White, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                    }
                }
                else if (mouse_cursor_image == (int)Global.MOUSE_CURSOR.ARROW_CURSOR)
                {
                    // Ranged Line Attack
                    line_x = World.player.LocationX;
                    // The walk starts on the player's own tile, so the first marker is drawn under
                    // the player. Once wall_blocking_line is set it stays set for the rest of the
                    // walk; the only reset is on the player's tile, which is the first step.
                    line_y = World.player.LocationY;
                    wall_blocking_line = false;
                    World.player.CurrentTarget = -1;
                    selection_cursor_mode = 1;

                    // TCODLine.init prepares libtcod's Bresenham stepping from the player to the
                    // hovered tile. step then advances line_x and line_y by ref and returns true
                    // once the destination is reached, which ends the do-while. Because it is a
                    // do-while, the starting tile is handled before the first step.
                    TCODLine.init(line_x, line_y, GameInput.MouseTileX, GameInput.MouseTileY);
                    do
                    {
                        // The target search runs only while the line is still clear. On blocked
                        // steps it is skipped, so CurrentTarget keeps what the last clear step
                        // found, while selection_cursor_mode is forced to 1 in the blocked branch.
                        if (wall_blocking_line == false)
                        {
                            World.player.CurrentTarget = -1;
                            selection_cursor_mode = 1;
                            // The search compares monsters with the hovered tile, not the current
                            // line tile, so every clear step reaches the same answer. What counts
                            // for the cursor is whether the final step was clear or blocked.
                            for (i = 0; i < Map.monsters.Count; i++)
                            {
                                if (Map.monsters[i].Dead == false &&
                                      Map.monsters[i].LocationX == GameInput.MouseTileX &&
                                      Map.monsters[i].LocationY == GameInput.MouseTileY)
                                {
                                    World.player.CurrentTarget = i;
                                    selection_cursor_mode = 0;
                                }
                            }
                            // Screen position is the tile's offset from the player plus
                            // Map.offset_x/offset_y, times the tile size, so the player sits at
                            // view tile (offset_x, offset_y). Example: player at (10,10), line
                            // tile (12,9), offset_x 8 and 32-pixel tiles gives x = (2 + 8) * 32 =
                            // 320 and y = (-1 + offset_y) * tile_height. The sprite at (38,2)
                            // marks a clear step, at 20% opacity.
                            sb.Draw(Graphics.cursor,
                                new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                new Rectangle(38, 2, 32, 32),
                                Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                        }
                        else
                        {
                            // The sprite at (38,38) marks every step after the one that stopped
                            // the line.
                            selection_cursor_mode = 1;
                            sb.Draw(Graphics.cursor,
                                new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                new Rectangle(38, 38, 32, 32),
                                Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                        }
                        // The tests below index Map arrays, so they run only for on-map tiles. An
                        // off-map step cannot block the line, but its marker has already been
                        // drawn.
                        if (Map.OnMap(line_x, line_y) == true)
                        {
                            // Any of these stops the line: distance from the player above
                            // AttackRange - 1, an Explored value at or above Global.EXPLORED, or a
                            // base or layer tile whose TileInfo blocks line of sight. With
                            // AttackRange 5, any tile farther than 4 stops it. The test comes
                            // after the draw, so the stopping tile still gets the clear marker and
                            // only later tiles get the blocked one.
                            if (Global.Distance(World.player.LocationX, World.player.LocationY, line_x, line_y) > InventoryController.item_list[World.player.EquippedItem(Item.EquipSlot.Weapon, 0).BaseItem].Stat[Stat.AttackRange] - 1 ||
                                Map.Explored[line_x, line_y] >= Global.EXPLORED ||
                                Map.TileInfo(Map.Tile[line_x, line_y]).BlockLos == true ||
                                Map.TileInfo(Map.Layer[line_x, line_y]).BlockLos == true)
                            {
                                wall_blocking_line = true;
                                // The player's own tile is exempt. A player standing on a
                                // sight-blocking tile, or holding a weapon with AttackRange 0
                                // (distance 0 > -1), is therefore not blocked before the line
                                // leaves the start.
                                if (line_x == World.player.LocationX && line_y == World.player.LocationY)
                                {
                                    wall_blocking_line = false;
                                }
                            }

                        }
                    } while (TCODLine.step(ref line_x, ref line_y) == false);

                    // Drawn after the walk so it sits on top of the markers, using the mode from
                    // the final step. That mode is 0 only if the line was still clear when it
                    // reached the hovered tile and a living monster stands there.
                    sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                        new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                        Color.White, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                }
                else if (mouse_cursor_image == (int)Global.MOUSE_CURSOR.SPELL_CURSOR)
                {
                    // CurrentSpell of -1 means no spell is selected, and spell_list is indexed
                    // only when the value is above -1. The spell's Target value shapes the
                    // overlay: 1 and 2 walk a line, 3 centres an area on the player, and 0 looks
                    // for the player's own tile.
                    if (World.player.CurrentSpell > -1)
                    {
                        // With the hovered tile off the map, the else branch below clears the
                        // target and only the trailing cursor draw runs.
                        if (Map.OnMap(GameInput.MouseTileX, GameInput.MouseTileY) == true)
                        {
                            // Target 1 repeats the arrow-branch walk with the spell's Range in
                            // place of the weapon range, then shades an area around where the walk
                            // ended.
                            if (SpellController.spell_list[World.player.CurrentSpell].Target == 1)
                            {
                                // Ranged Line Attack
                                line_x = World.player.LocationX;
                                line_y = World.player.LocationY;
                                wall_blocking_line = false;
                                World.player.CurrentTarget = -1;
                                selection_cursor_mode = 1;

                                TCODLine.init(line_x, line_y, GameInput.MouseTileX, GameInput.MouseTileY);
                                do
                                {
                                    if (wall_blocking_line == false)
                                    {
                                        World.player.CurrentTarget = -1;
                                        selection_cursor_mode = 1;
                                        // This scan has no Dead check, so a dead monster still
                                        // listed on the hovered tile can become the target.
                                        for (i = 0; i < Map.monsters.Count; i++)
                                        {
                                            if (Map.monsters[i].LocationX == GameInput.MouseTileX &&
                                                Map.monsters[i].LocationY == GameInput.MouseTileY)
                                            {
                                                World.player.CurrentTarget = i;
                                                selection_cursor_mode = 0;
                                            }
                                        }
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                            new Rectangle(38, 2, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                                    }
                                    else
                                    {
                                        selection_cursor_mode = 1;
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                            new Rectangle(38, 38, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                                    }
                                    if (Map.OnMap(line_x, line_y) == true)
                                    {
                                        // Same blocking rule with Range - 1 as the limit: a spell
                                        // with Range 6 stops the line at any tile farther than 5.
                                        if (Global.Distance(World.player.LocationX, World.player.LocationY, line_x, line_y) > SpellController.spell_list[World.player.CurrentSpell].Range - 1 ||
                                            Map.Explored[line_x, line_y] >= Global.EXPLORED ||
                                            Map.TileInfo(Map.Tile[line_x, line_y]).BlockLos == true ||
                                            Map.TileInfo(Map.Layer[line_x, line_y]).BlockLos == true)
                                        {
                                            wall_blocking_line = true;
                                            if (line_x == World.player.LocationX && line_y == World.player.LocationY)
                                            {
                                                wall_blocking_line = false;
                                            }
                                        }

                                    }
                                } while (TCODLine.step(ref line_x, ref line_y) == false);

                                // The square is centred on whatever line_x and line_y hold after
                                // the walk, not on the mouse position. It uses the line markers'
                                // tile-to-screen mapping, shifted by ax and ay whole tiles. Area 2
                                // draws 5 by 5 = 25 sprites from (74,2); Area 0 draws one, and a
                                // negative Area draws none.
                                maxaoe = SpellController.spell_list[World.player.CurrentSpell].Area;
                                for (ay = -maxaoe; ay <= maxaoe; ay++)
                                {
                                    for (ax = -maxaoe; ax <= maxaoe; ax++)
                                    {
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width + (ax * Map.tile_width)), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height + (ay * Map.tile_height))),
                                            new Rectangle(74, 2, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                                    }
                                }
                                // The trailing draw at the end of the SPELL_CURSOR branch draws
                                // this cursor again with the same mode.
                                sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                                    new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                                    Color.White, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                                // draw aoe + selection cursor
                            }
                            else if (SpellController.spell_list[World.player.CurrentSpell].Target == 2)
                            {
                                // Ranged Line Attack
                                line_x = World.player.LocationX;
                                // Target 2 walks the same line with the spell's Range but differs
                                // in two ways: clear steps set mode 0 whether or not a monster was
                                // found, and the area is placed around the mouse pointer instead
                                // of the line's end.
                                line_y = World.player.LocationY;
                                wall_blocking_line = false;
                                World.player.CurrentTarget = -1;
                                selection_cursor_mode = 1;

                                TCODLine.init(line_x, line_y, GameInput.MouseTileX, GameInput.MouseTileY);
                                do
                                {
                                    if (wall_blocking_line == false)
                                    {
                                        World.player.CurrentTarget = -1;
                                        selection_cursor_mode = 1;
                                        for (i = 0; i < Map.monsters.Count; i++)
                                        {
                                            if (Map.monsters[i].LocationX == GameInput.MouseTileX &&
                                                Map.monsters[i].LocationY == GameInput.MouseTileY)
                                            {
                                                World.player.CurrentTarget = i;
                                            }
                                        }
                                        // Mode 0 is set after the scan, so while the line is clear
                                        // the cursor uses row 0 even over an empty tile, where
                                        // CurrentTarget stays -1.
                                        selection_cursor_mode = 0;
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                            new Rectangle(38, 2, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                                    }
                                    else
                                    {
                                        selection_cursor_mode = 1;
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                            new Rectangle(38, 38, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                                    }
                                    if (Map.OnMap(line_x, line_y) == true)
                                    {
                                        if (Global.Distance(World.player.LocationX, World.player.LocationY, line_x, line_y) > SpellController.spell_list[World.player.CurrentSpell].Range - 1 ||
                                            Map.Explored[line_x, line_y] >= Global.EXPLORED ||
                                            Map.TileInfo(Map.Tile[line_x, line_y]).BlockLos == true ||
                                            Map.TileInfo(Map.Layer[line_x, line_y]).BlockLos == true)
                                        {
                                            wall_blocking_line = true;
                                            if (line_x == World.player.LocationX && line_y == World.player.LocationY)
                                            {
                                                wall_blocking_line = false;
                                            }
                                        }

                                    }
                                } while (TCODLine.step(ref line_x, ref line_y) == false);

                                // Here the area follows the mouse in raw pixels, 32 pixels per
                                // tile and shifted 2 pixels right and down. The short Draw
                                // overload is used, so Map.tile_scale is not applied. Example:
                                // with the cursor at (100,60) and Area 1, the corner sprites land
                                // at (70,30) and (134,94).
                                maxaoe = SpellController.spell_list[World.player.CurrentSpell].Area;
                                for (ay = -maxaoe; ay <= maxaoe; ay++)
                                {
                                    for (ax = -maxaoe; ax <= maxaoe; ax++)
                                    {
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(GameInput.CursorX + 2 + ax * 32), (float)(GameInput.CursorY + 2 + ay * 32)),
                                            new Rectangle(74, 2, 32, 32),
                                            Color.White * 0.2f);
                                    }
                                }
                                // Unscaled cursor draw, matching the unscaled area above.
                                sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                                    new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                                    Color.White);
                                // draw aoe + selection cursor
                            }
                            else if (SpellController.spell_list[World.player.CurrentSpell].Target == 3)
                            {
                                // Target 3 centres the area on the player: line_x and line_y equal
                                // the player's location, so the offset term is zero and the square
                                // sits at view tile (offset_x, offset_y). Apart from the on-map
                                // test above, the mouse position does not matter; the target is
                                // cleared and mode 0 is used.
                                line_x = World.player.LocationX;
                                line_y = World.player.LocationY;
                                World.player.CurrentTarget = -1;
                                selection_cursor_mode = 0;

                                maxaoe = SpellController.spell_list[World.player.CurrentSpell].Area;
                                for (ay = -maxaoe; ay <= maxaoe; ay++)
                                {
                                    for (ax = -maxaoe; ax <= maxaoe; ax++)
                                    {
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width + (ax * Map.tile_width)), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height + (ay * Map.tile_height))),
                                            new Rectangle(74, 2, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                                    }
                                }
                                sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                                    new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                                    Color.White, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                            }
                            else if (SpellController.spell_list[World.player.CurrentSpell].Target == 0)
                            {
                                // Target 0 also shades an area around the player, but the cursor
                                // uses row 0 only when the hovered tile is the player's own tile.
                                // CurrentTarget is not touched here, so it keeps its value from
                                // earlier calls.
                                line_x = World.player.LocationX;
                                line_y = World.player.LocationY;
                                selection_cursor_mode = 1;
                                if (World.player.LocationX == GameInput.MouseTileX &&
                                    World.player.LocationY == GameInput.MouseTileY)
                                {
                                    selection_cursor_mode = 0;
                                }
                                maxaoe = SpellController.spell_list[World.player.CurrentSpell].Area;
                                for (ay = -maxaoe; ay <= maxaoe; ay++)
                                {
                                    for (ax = -maxaoe; ax <= maxaoe; ax++)
                                    {
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width + (ax * Map.tile_width)), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height + (ay * Map.tile_height))),
                                            new Rectangle(74, 2, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                                    }
                                }
                                sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                                    new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                                    Color.White, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                            }
                        }
                        else
                        {
                            // Hovered tile off the map: no target and the row-1 cursor.
                            World.player.CurrentTarget = -1;
                            selection_cursor_mode = 1;
                        }
                    }
                    // This draw runs for every SPELL_CURSOR case. With no spell selected,
                    // selection_cursor_mode is not changed in this call, so it uses the value left
                    // from earlier.
                    sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                        new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                        Color.White, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                }
                // Ability Target
                else if (mouse_cursor_image == (int)Global.MOUSE_CURSOR.FIST_CURSOR)
                {
                    // Ability targeting mirrors the spell branch, keyed by CurrentAbility and
                    // ability_list. The Target 1 and 2 line walks use the equipped weapon's
                    // AttackRange rather than a range on the ability.
                    if (World.player.CurrentAbility > -1)
                    {
                        if (Map.OnMap(GameInput.MouseTileX, GameInput.MouseTileY) == true)
                        {
                            if (AbilityController.ability_list[World.player.CurrentAbility].Target == 1)
                            {
                                // Ranged Line Attack
                                line_x = World.player.LocationX;
                                line_y = World.player.LocationY;
                                // The range is read once before the walk, from the base item in
                                // weapon slot 0, and reused at every step.
                                item_range = InventoryController.item_list[World.player.EquippedItem(Item.EquipSlot.Weapon, 0).BaseItem].Stat[Stat.AttackRange];
                                wall_blocking_line = false;
                                World.player.CurrentTarget = -1;
                                selection_cursor_mode = 1;

                                TCODLine.init(line_x, line_y, GameInput.MouseTileX, GameInput.MouseTileY);
                                do
                                {
                                    if (wall_blocking_line == false)
                                    {
                                        World.player.CurrentTarget = -1;
                                        selection_cursor_mode = 1;
                                        // No Dead check in this scan.
                                        for (i = 0; i < Map.monsters.Count; i++)
                                        {
                                            if (Map.monsters[i].LocationX == GameInput.MouseTileX &&
                                                Map.monsters[i].LocationY == GameInput.MouseTileY)
                                            {
                                                World.player.CurrentTarget = i;
                                                selection_cursor_mode = 0;
                                            }
                                        }
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                            new Rectangle(38, 2, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                                    }
                                    else
                                    {
                                        selection_cursor_mode = 1;
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                            new Rectangle(38, 38, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                                    }
                                    if (Map.OnMap(line_x, line_y) == true)
                                    {
                                        // With a weapon AttackRange of 3, any step farther than 2
                                        // from the player stops the line.
                                        if (Global.Distance(World.player.LocationX, World.player.LocationY, line_x, line_y) > item_range - 1 ||
                                            Map.Explored[line_x, line_y] >= Global.EXPLORED ||
                                            Map.TileInfo(Map.Tile[line_x, line_y]).BlockLos == true ||
                                            Map.TileInfo(Map.Layer[line_x, line_y]).BlockLos == true)
                                        {
                                            wall_blocking_line = true;
                                            if (line_x == World.player.LocationX && line_y == World.player.LocationY)
                                            {
                                                wall_blocking_line = false;
                                            }
                                        }

                                    }
                                } while (TCODLine.step(ref line_x, ref line_y) == false);

                                // The area size comes from the ability, centred where the walk
                                // ended, as for Target 1 spells.
                                maxaoe = AbilityController.ability_list[World.player.CurrentAbility].Area;
                                for (ay = -maxaoe; ay <= maxaoe; ay++)
                                {
                                    for (ax = -maxaoe; ax <= maxaoe; ax++)
                                    {
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width + (ax * Map.tile_width)), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height + (ay * Map.tile_height))),
                                            new Rectangle(74, 2, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                                    }
                                }
                                sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                                    new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                                    Color.White, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                                // draw aoe + selection cursor
                            }
                            else if (AbilityController.ability_list[World.player.CurrentAbility].Target == 2)
                            {
                                // Ranged Line Attack
                                line_x = World.player.LocationX;
                                line_y = World.player.LocationY;
                                // Target 2 ability: the same weapon-range walk, with mode 0 forced
                                // on clear steps and the area drawn in raw pixels around the
                                // mouse, as for Target 2 spells.
                                item_range = InventoryController.item_list[World.player.EquippedItem(Item.EquipSlot.Weapon, 0).BaseItem].Stat[Stat.AttackRange];
                                wall_blocking_line = false;
                                World.player.CurrentTarget = -1;
                                selection_cursor_mode = 1;

                                TCODLine.init(line_x, line_y, GameInput.MouseTileX, GameInput.MouseTileY);
                                do
                                {
                                    if (wall_blocking_line == false)
                                    {
                                        World.player.CurrentTarget = -1;
                                        selection_cursor_mode = 1;
                                        for (i = 0; i < Map.monsters.Count; i++)
                                        {
                                            if (Map.monsters[i].LocationX == GameInput.MouseTileX &&
                                                Map.monsters[i].LocationY == GameInput.MouseTileY)
                                            {
                                                World.player.CurrentTarget = i;
                                            }
                                        }
                                        selection_cursor_mode = 0;
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                            new Rectangle(38, 2, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                                    }
                                    else
                                    {
                                        selection_cursor_mode = 1;
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                            new Rectangle(38, 38, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                                    }
                                    if (Map.OnMap(line_x, line_y) == true)
                                    {
                                        if (Global.Distance(World.player.LocationX, World.player.LocationY, line_x, line_y) > item_range - 1 ||
                                            Map.Explored[line_x, line_y] >= Global.EXPLORED ||
                                            Map.TileInfo(Map.Tile[line_x, line_y]).BlockLos == true ||
                                            Map.TileInfo(Map.Layer[line_x, line_y]).BlockLos == true)
                                        {
                                            wall_blocking_line = true;
                                            if (line_x == World.player.LocationX && line_y == World.player.LocationY)
                                            {
                                                wall_blocking_line = false;
                                            }
                                        }

                                    }
                                } while (TCODLine.step(ref line_x, ref line_y) == false);

                                // The 32-pixel spacing is fixed here, whatever Map.tile_width and
                                // tile_scale are.
                                maxaoe = AbilityController.ability_list[World.player.CurrentAbility].Area;
                                for (ay = -maxaoe; ay <= maxaoe; ay++)
                                {
                                    for (ax = -maxaoe; ax <= maxaoe; ax++)
                                    {
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(GameInput.CursorX + 2 + ax * 32), (float)(GameInput.CursorY + 2 + ay * 32)),
                                            new Rectangle(74, 2, 32, 32),
                                            Color.White * 0.2f);
                                    }
                                }
                                sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                                    new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                                    Color.White);
                                // draw aoe + selection cursor
                            }
                            else if (AbilityController.ability_list[World.player.CurrentAbility].Target == 3)
                            {
                                // Target 3 ability: the area is centred on the player, with the
                                // target cleared and mode 0, whatever tile is hovered.
                                line_x = World.player.LocationX;
                                line_y = World.player.LocationY;
                                item_range = InventoryController.item_list[World.player.EquippedItem(Item.EquipSlot.Weapon, 0).BaseItem].Stat[Stat.AttackRange];
                                World.player.CurrentTarget = -1;
                                selection_cursor_mode = 0;

                                maxaoe = AbilityController.ability_list[World.player.CurrentAbility].Area;
                                for (ay = -maxaoe; ay <= maxaoe; ay++)
                                {
                                    for (ax = -maxaoe; ax <= maxaoe; ax++)
                                    {
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width + (ax * Map.tile_width)), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height + (ay * Map.tile_height))),
                                            new Rectangle(74, 2, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                                    }
                                }
                                sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                                    new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                                    Color.White, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                            }
                            else if (AbilityController.ability_list[World.player.CurrentAbility].Target == 0)
                            {
                                // Target 0 ability: the cursor uses row 0 only over the player's
                                // own tile, and CurrentTarget is left as it was.
                                line_x = World.player.LocationX;
                                line_y = World.player.LocationY;
                                selection_cursor_mode = 1;
                                if (World.player.LocationX == GameInput.MouseTileX &&
                                    World.player.LocationY == GameInput.MouseTileY)
                                {
                                    selection_cursor_mode = 0;
                                }
                                maxaoe = AbilityController.ability_list[World.player.CurrentAbility].Area;
                                for (ay = -maxaoe; ay <= maxaoe; ay++)
                                {
                                    for (ax = -maxaoe; ax <= maxaoe; ax++)
                                    {
                                        sb.Draw(Graphics.cursor,
                                            new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width + (ax * Map.tile_width)), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height + (ay * Map.tile_height))),
                                            new Rectangle(74, 2, 32, 32),
                                            Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                                    }
                                }
                                sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                                    new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                                    Color.White, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                            }
                        }
                        else
                        {
                            // Hovered tile off the map: no target and the row-1 cursor.
                            World.player.CurrentTarget = -1;
                            selection_cursor_mode = 1;
                        }
                    }
                    // This trailing ability draw uses the short overload, so unlike the spell
                    // branch it is not scaled by Map.tile_scale.
                    sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                        new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                        Color.White);

                }

                else if (mouse_cursor_image == (int)Global.MOUSE_CURSOR.POTION_CURSOR)
                {
                    // Far Move and Attack
                    line_x = World.player.LocationX;
                    // The potion cursor walks the same line, but the stop distance is a fixed 2
                    // instead of a weapon or spell range.
                    line_y = World.player.LocationY;
                    wall_blocking_line = false;
                    World.player.CurrentTarget = -1;
                    selection_cursor_mode = 1;

                    TCODLine.init(line_x, line_y, GameInput.MouseTileX, GameInput.MouseTileY);
                    do
                    {
                        if (wall_blocking_line == false)
                        {
                            World.player.CurrentTarget = -1;
                            selection_cursor_mode = 1;
                            for (i = 0; i < Map.monsters.Count; i++)
                            {
                                // No Dead check: any monster listed on the hovered tile becomes
                                // the target while the line is clear.
                                if (Map.monsters[i].LocationX == GameInput.MouseTileX &&
                                    Map.monsters[i].LocationY == GameInput.MouseTileY)
                                {
                                    World.player.CurrentTarget = i;
                                    selection_cursor_mode = 0;
                                }
                            }
                            sb.Draw(Graphics.cursor,
                                new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                new Rectangle(38, 2, 32, 32),
                                Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                        }
                        else
                        {
                            selection_cursor_mode = 1;
                            sb.Draw(Graphics.cursor,
                                new Vector2((float)(((line_x - World.player.LocationX) + Map.offset_x) * Map.tile_width), (float)(((line_y - World.player.LocationY) + Map.offset_y) * Map.tile_height)),
                                new Rectangle(38, 38, 32, 32),
                                Color.White * 0.2f, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);

                        }
                        if (Map.OnMap(line_x, line_y) == true)
                        {
                            // Example: from (5,5) toward (9,5) with nothing blocking sight, (5,5)
                            // to (7,5) are clear. (8,5) is at distance 3, above 2, so it sets the
                            // flag after its clear marker is drawn, and (9,5) gets the blocked
                            // marker.
                            if (Global.Distance(World.player.LocationX, World.player.LocationY, line_x, line_y) > 2 ||
                                Map.Explored[line_x, line_y] >= Global.EXPLORED ||
                                Map.TileInfo(Map.Tile[line_x, line_y]).BlockLos == true ||
                                Map.TileInfo(Map.Layer[line_x, line_y]).BlockLos == true)
                            {
                                wall_blocking_line = true;
                                if (line_x == World.player.LocationX && line_y == World.player.LocationY)
                                {
                                    wall_blocking_line = false;
                                }
                            }
                        }
                    } while (TCODLine.step(ref line_x, ref line_y) == false);
                    // In that example the final step was blocked, so the cursor uses row 1 even if
                    // a monster stands on the hovered tile.
                    sb.Draw(Graphics.cursor, new Vector2((float)GameInput.CursorX, (float)GameInput.CursorY),
                        new Rectangle(0, selection_cursor_mode * 36, 36, 36),
                        Color.White, 0.0F, Vector2.Zero, Map.tile_scale, SpriteEffects.None, 1F);
                }
            }
        }
    }
}
