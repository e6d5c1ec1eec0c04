/*
 * Holds shared static GUI flags and the routines that draw the player's effect icons, the crafting
 * window background, resource bars and the side stats panel. DrawPlayerStats picks one of four
 * layouts by draw_mode: main stats, armor by hit location, or skills split into two pages of 19.
 * It hands single stat rows to DrawStat, which hands the bonus column to DrawStatBonus. Every
 * routine reads World.player and draws through the given SpriteBatch, so it must be called between
 * that batch's Begin and End.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury;
using ProjectMercury.Renderers;
using libtcod;

namespace Descension
{
    public static partial class GUI
    {
        public static bool draw_world_map = false;
        public static bool draw_moisture_map = false;
        public static bool draw_layer_map = false;
        public static bool draw_storage_window = false;
        /// <summary>
        /// Starts true. DrawStat reads it to decide whether to add the base and bonus columns after
        /// each current value.
        /// </summary>
        public static bool draw_debug_info = true;
        public static List<int> menu_actions = new List<int> { };
        /// <summary>
        /// Starts at -1, the same unset marker used by the effect classes.
        /// </summary>
        public static int creature_to_draw = -1;
        public static bool drag_action_bar1 = false;
        public static bool drag_action_bar2 = false;
        public static bool drag_equip_item = false;
        public static bool drag_sto_item = false;
        public static bool drag_inv_item = false;
        public static bool drag_spell = false;
        public static bool drag_ability = false;
        public static bool drag_ground_item = false;
        public static bool draw_level_up_window = false;
        public static bool draw_crafting_window = false;
        public static bool draw_enchanting_window = false;
        public static bool draw_creature_tooltip = false;
        public static int inventory_mode = Global.INV_MODE_ITEMS;
        public static int mouse_cursor_image = (int)Global.MOUSE_CURSOR.SWORD_CURSOR;
        public static int selection_cursor_mode = 1;

        /// <summary>
        /// Lays out effects in columns of 25, each column 45 px to the right of the last. The
        /// incoming draw_x and draw_y are overwritten when i is 0, so the caller's position only
        /// matters if the list is empty.
        /// </summary>
        public static void DrawPlayerEffectTooltips(SpriteBatch sb, int draw_x, int draw_y)
        {
            for (int i = 0; i < World.player.effects.Count; i++)
            {
                if (i % 25 == 0)
                {
                    // Each draw adds (i / 25) * 16 back onto the y, which cancels this
                    // subtraction. For i = 25, draw_y becomes 134 and the icon lands at 134 + 16 =
                    // 150, so every column starts at y 150.
                    draw_y = 150 - ((i / 25) * 16);
                    draw_x = (i / 25) * 45;
                }

                // The spell_icons sheet is treated as rows of 20 icons, each 16 px square.
                // EffectType 45 picks column 45 % 20 = 5 and row 45 / 20 = 2, giving the source
                // rectangle (80, 32, 16, 16).
                sb.Draw(Graphics.spell_icons, new Vector2(draw_x, draw_y + (i / 25) * 16), new Rectangle((World.player.effects.ElementAt(i).EffectType % 20) * 16, (World.player.effects.ElementAt(i).EffectType / 20) * 16, 16, 16), Color.White);

                string s = "";
                // Builds the label from three cases, shown here with duration 5. With MinAmount 3
                // and MaxAmount 7 it reads "3-7/5". With MinAmount 3 and no positive MaxAmount it
                // reads "+3/5". With MinAmount zero or below it shows the raw value, such as
                // "-2/5" or "0/5".
                if (World.player.effects.ElementAt(i).MinAmount > 0)
                {
                    if (World.player.effects.ElementAt(i).MaxAmount > 0)
                    {
                        s = World.player.effects.ElementAt(i).MinAmount.ToString() + "-" + World.player.effects.ElementAt(i).MaxAmount.ToString() + "/" + World.player.effects.ElementAt(i).Duration.ToString();
                    }
                    else
                    {
                        s = "+" + World.player.effects.ElementAt(i).MinAmount.ToString() + "/" + World.player.effects.ElementAt(i).Duration.ToString();
                    }
                }
                else
                {
                    s = World.player.effects.ElementAt(i).MinAmount.ToString() + "/" + World.player.effects.ElementAt(i).Duration.ToString();
                }
                // The text sits 18 px right of the icon, on the same row offset, so it lines up
                // beside the 16 px icon.
                sb.DrawString(Graphics.fontTiny, s, new Vector2(draw_x + 18, draw_y + (i / 25) * 16), Color.White);

                // Moves down one 16 px row. The i % 25 check resets y at the top of each new
                // column.
                draw_y += 16;
            }
        }

        public static void DrawCraftingWindow(SpriteBatch sb)
        {
            sb.Draw(Graphics.crafting_window, new Vector2(300, 100), Color.White);
        }

        /// <summary>
        /// Draws a fixed 132 x 14 bar inside a 1 px black frame. The fill width is Current / Max of
        /// 132, truncated. For example, Current 30 and Max 120 give 0.25, so the fill is 33 px.
        /// </summary>
        public static void DrawBar(SpriteBatch sb, Texture2D tex, int Current, int Max, int x, int y, Color fore_color, Color back_color)
        {
            int bar_width = 132;
            int bar_height = 14;
            int border = 1;

            double percent = (double)Current / (double)Max;

            // The frame is 2 px larger than the bar in each direction. It is drawn 1 px up and 1
            // px left of the bar, which leaves a 1 px border all round.
            Rectangle border_rect = new Rectangle(0, 0, bar_width + border * 2, bar_height + border * 2);
            Rectangle back_rect = new Rectangle(border, border, bar_width, bar_height);
            Rectangle foreground_rect = new Rectangle(border, border, (int)(percent * (double)bar_width), bar_height);

            // The draw order is frame, then background, then fill, so the fill covers the
            // background and the background covers the frame's interior.
            sb.Draw(tex, new Vector2(x, y - 1), border_rect, Color.Black);
            sb.Draw(tex, new Vector2(x + 1, y), back_rect, back_color);
            sb.Draw(tex, new Vector2(x + 1, y), foreground_rect, fore_color);
        }
        /// <summary>
        /// A smaller bar whose size follows Map.zoom_level: 32 x 3 at level 0, 24 x 2 at level 1,
        /// and 16 x 2 at level 2. Any other level leaves both sizes at 0, so nothing visible is
        /// drawn.
        /// </summary>
        public static void DrawBarSmall(SpriteBatch sb, Texture2D tex, int Current, int Max, int x, int y, Color fore_color, Color back_color)
        {
            int bar_width = 0;
            int bar_height = 0;

            if (Map.zoom_level == 0)
            {
                bar_width = 32;
                bar_height = 3;
            }
            else if (Map.zoom_level == 1)
            {
                bar_width = 24;
                bar_height = 2;
            }
            else if (Map.zoom_level == 2)
            {
                bar_width = 16;
                bar_height = 2;
            }

            // With zoom level 1, Current 50 and Max 100 give 0.5 of 24, so the fill is 12 px.
            double percent = (double)Current / (double)Max;

            Rectangle back_rect = new Rectangle(0, 0, bar_width, bar_height);
            Rectangle foreground_rect = new Rectangle(0, 0, (int)(percent * (double)bar_width), bar_height);

            // Color is a struct passed by value, so halving alpha here only makes this bar
            // half-transparent and leaves the caller's colors unchanged.
            back_color.A = (byte)(back_color.A / 2);
            fore_color.A = (byte)(fore_color.A / 2);
            sb.Draw(tex, new Vector2(x + 1, y), back_rect, back_color);
            sb.Draw(tex, new Vector2(x + 1, y), foreground_rect, fore_color);
        }

        /// <summary>
        /// The panel starts 11 px right of the game screen at y 570 and steps down 10 px per row. A
        /// stat_background strip is drawn on alternate rows, 9 px left of the text and 1 px lower,
        /// to give striped rows. If draw_mode matches none of the four modes, nothing is drawn.
        /// </summary>
        public static void DrawPlayerStats(SpriteBatch sb)
        {
            int draw_x = Global.GAME_SCREEN_WIDTH + 11;
            int draw_y = 570;
            int y_diff = 10;

            if (draw_mode == (int)Global.GUI_DRAW_MODE.STATS1)
            {
                // Stat rows go in the order 0 to 6, then 10, 11, 7, 17 and 16. Only 17 and 16 pass
                // per = true, so only those two get a % suffix.
                DrawStat(sb, true, 0, draw_x, draw_y, false);
                draw_y += y_diff;
                sb.Draw(Graphics.stat_background, new Vector2(draw_x - 9, draw_y + 1), Color.White);
                DrawStat(sb, true, 1, draw_x, draw_y, false);
                draw_y += y_diff;
                DrawStat(sb, true, 2, draw_x, draw_y, false);
                draw_y += y_diff;
                sb.Draw(Graphics.stat_background, new Vector2(draw_x - 9, draw_y + 1), Color.White);
                DrawStat(sb, true, 3, draw_x, draw_y, false);
                draw_y += y_diff;
                DrawStat(sb, true, 4, draw_x, draw_y, false);
                draw_y += y_diff;
                sb.Draw(Graphics.stat_background, new Vector2(draw_x - 9, draw_y + 1), Color.White);
                DrawStat(sb, true, 5, draw_x, draw_y, false);
                draw_y += y_diff;
                DrawStat(sb, true, 6, draw_x, draw_y, false);
                draw_y += y_diff;
                sb.Draw(Graphics.stat_background, new Vector2(draw_x - 9, draw_y + 1), Color.White);
                DrawStat(sb, true, 10, draw_x, draw_y, false);
                draw_y += y_diff;
                DrawStat(sb, true, 11, draw_x, draw_y, false);
                // Writes the player's MaxMoves on the same row as stat 11, 33 px to its right,
                // before y advances.
                sb.DrawString(Graphics.fontTiny, "(moves:" + World.player.MaxMoves + ")", new Vector2(draw_x + 33, draw_y), Color.White);
                draw_y += y_diff;
                sb.Draw(Graphics.stat_background, new Vector2(draw_x - 9, draw_y + 1), Color.White);
                DrawStat(sb, true, 7, draw_x, draw_y, false);
                draw_y += y_diff;
                DrawStat(sb, true, 17, draw_x, draw_y, true);
                draw_y += y_diff;
                sb.Draw(Graphics.stat_background, new Vector2(draw_x - 9, draw_y + 1), Color.White);
                DrawStat(sb, true, 16, draw_x, draw_y, true);
                draw_y += y_diff;
                sb.DrawString(Graphics.fontTiny, "Dmg", new Vector2(draw_x, draw_y), Color.White);
                // The damage row shows StatCur[12] and StatCur[13] as "min-max". The crit value
                // StatCur[36] is shown with a % suffix on the same row.
                sb.DrawString(Graphics.fontTiny, String.Format(@"{0}-{1}", World.player.StatCur[12], World.player.StatCur[13]), new Vector2(draw_x + 100, draw_y), Color.White);
                sb.DrawString(Graphics.fontTiny, "Crit", new Vector2(draw_x + 145, draw_y), Color.White);
                sb.DrawString(Graphics.fontTiny, World.player.StatCur[36] + "%", new Vector2(draw_x + 190, draw_y), Color.White);
                draw_y += y_diff;
                sb.Draw(Graphics.stat_background, new Vector2(draw_x - 9, draw_y + 1), Color.White);
                sb.DrawString(Graphics.fontTiny, "Hp/En Regen", new Vector2(draw_x, draw_y), Color.White);
                sb.DrawString(Graphics.fontTiny, String.Format(@"{0}/{1}", World.player.StatCur[34], World.player.StatCur[35]), new Vector2(draw_x + 100, draw_y), Color.White);
                // Skips one blank row before the damage-type block.
                draw_y += y_diff*2;
                // Four rows, two damage types per row. Type k (0 to 7) shows StatCur[18 + k] "/"
                // StatCur[26 + k], colored with DamageTypeColors[3 + k]. For example, Fire is k =
                // 1: StatCur[19]/StatCur[27] in DamageTypeColors[4].
                sb.DrawString(Graphics.fontTiny, "Arcane", new Vector2(draw_x, draw_y), Global.DamageTypeColors[3]);
                sb.DrawString(Graphics.fontTiny, World.player.StatCur[18] + "/" + World.player.StatCur[26], new Vector2(draw_x + 60, draw_y), Global.DamageTypeColors[3]);
                sb.DrawString(Graphics.fontTiny, "Fire", new Vector2(draw_x + 125, draw_y), Global.DamageTypeColors[4]);
                sb.DrawString(Graphics.fontTiny, World.player.StatCur[19] + "/" + World.player.StatCur[27], new Vector2(draw_x + 185, draw_y), Global.DamageTypeColors[4]);
                draw_y += y_diff;
                sb.DrawString(Graphics.fontTiny, "Shock", new Vector2(draw_x, draw_y), Global.DamageTypeColors[5]);
                sb.DrawString(Graphics.fontTiny, World.player.StatCur[20] + "/" + World.player.StatCur[28], new Vector2(draw_x + 60, draw_y), Global.DamageTypeColors[5]);
                sb.DrawString(Graphics.fontTiny, "Cold", new Vector2(draw_x + 125, draw_y), Global.DamageTypeColors[6]);
                sb.DrawString(Graphics.fontTiny, World.player.StatCur[21] + "/" + World.player.StatCur[29], new Vector2(draw_x + 185, draw_y), Global.DamageTypeColors[6]);
                draw_y += y_diff;
                sb.DrawString(Graphics.fontTiny, "Acid", new Vector2(draw_x, draw_y), Global.DamageTypeColors[7]);
                sb.DrawString(Graphics.fontTiny, World.player.StatCur[22] + "/" + World.player.StatCur[30], new Vector2(draw_x + 60, draw_y), Global.DamageTypeColors[7]);
                sb.DrawString(Graphics.fontTiny, "Poison", new Vector2(draw_x + 125, draw_y), Global.DamageTypeColors[8]);
                sb.DrawString(Graphics.fontTiny, World.player.StatCur[23] + "/" + World.player.StatCur[31], new Vector2(draw_x + 185, draw_y), Global.DamageTypeColors[8]);
                draw_y += y_diff;
                sb.DrawString(Graphics.fontTiny, "Unholy", new Vector2(draw_x, draw_y), Global.DamageTypeColors[9]);
                sb.DrawString(Graphics.fontTiny, World.player.StatCur[24] + "/" + World.player.StatCur[32], new Vector2(draw_x + 60, draw_y), Global.DamageTypeColors[9]);
                sb.DrawString(Graphics.fontTiny, "Holy", new Vector2(draw_x + 125, draw_y), Global.DamageTypeColors[10]);
                sb.DrawString(Graphics.fontTiny, World.player.StatCur[25] + "/" + World.player.StatCur[33], new Vector2(draw_x + 185, draw_y), Global.DamageTypeColors[10]);
                draw_y += y_diff;
            }
            else if (draw_mode == (int)Global.GUI_DRAW_MODE.STATS2) // Armor
            {
                // A bold header row, then one row per entry in hit_locations. Each row shows the
                // name, armor class, damage reduction and the SkillNames entry chosen by the
                // location's skill index.
                sb.DrawString(Graphics.fontTinyBold, "Location", new Vector2(draw_x, draw_y), Color.White);
                sb.DrawString(Graphics.fontTinyBold, "AC", new Vector2(draw_x + 95, draw_y), Color.White);
                sb.DrawString(Graphics.fontTinyBold, "DR", new Vector2(draw_x + 132, draw_y), Color.White);
                sb.DrawString(Graphics.fontTinyBold, "Skill", new Vector2(draw_x + 170, draw_y), Color.White);
                draw_y += y_diff;
                for (int i = 0; i < World.player.hit_locations.Count; i++)
                {
                    // Stripes odd rows here, the reverse of STATS1, where the strip goes on every
                    // second row starting from the second.
                    if (i % 2 == 1)
                        sb.Draw(Graphics.stat_background, new Vector2(draw_x - 9, draw_y + 1), Color.White);
                    sb.DrawString(Graphics.fontTiny, World.player.hit_locations[i].name, new Vector2(draw_x, draw_y), Color.White);
                    sb.DrawString(Graphics.fontTiny, World.player.hit_locations[i].armor_class.ToString(), new Vector2(draw_x + 100, draw_y), Color.White);
                    sb.DrawString(Graphics.fontTiny, World.player.hit_locations[i].damage_reduction.ToString(), new Vector2(draw_x + 135, draw_y), Color.White);
                    sb.DrawString(Graphics.fontTiny, Global.SkillNames[World.player.hit_locations[i].skill], new Vector2(draw_x + 170, draw_y), Color.White);
                    draw_y += y_diff;
                }
            }
            else if (draw_mode == (int)Global.GUI_DRAW_MODE.SKILLS1)
            {
                // The first page shows skills 0 to 18. Each row gives the short name, the current
                // value, base, bonus and skill points over a fixed "/100".
                for (int i = 0; i < 19; i++)
                {
                    if (i % 2 != 0)
                        sb.Draw(Graphics.stat_background, new Vector2(draw_x - 9, draw_y + 1), Color.White);
                    sb.DrawString(Graphics.fontTiny, Global.SkillNamesShort[i], new Vector2(draw_x, draw_y), Color.White);
                    sb.DrawString(Graphics.fontTiny, World.player.Skill[i].ToString(), new Vector2(draw_x + 90, draw_y), Color.White);
                    sb.DrawString(Graphics.fontTiny, World.player.SkillBase[i].ToString(), new Vector2(draw_x + 125, draw_y), Color.White);
                    sb.DrawString(Graphics.fontTiny, World.player.SkillBonus[i].ToString(), new Vector2(draw_x + 160, draw_y), Color.White);
                    sb.DrawString(Graphics.fontTiny, World.player.SkillPoints[i].ToString() + "/100", new Vector2(draw_x + 195, draw_y), Color.White);
                    draw_y += y_diff;
                }
            }
            else if (draw_mode == (int)Global.GUI_DRAW_MODE.SKILLS2)
            {
                for (int i = 0; i < 19; i++)
                {
                    if (i % 2 != 0)
                        sb.Draw(Graphics.stat_background, new Vector2(draw_x - 9, draw_y + 1), Color.White);
                    // The second page offsets every index by 19, covering skills 19 to 37 with the
                    // same columns as the first page.
                    sb.DrawString(Graphics.fontTiny, Global.SkillNamesShort[i+19], new Vector2(draw_x, draw_y), Color.White);
                    sb.DrawString(Graphics.fontTiny, World.player.Skill[i+19].ToString(), new Vector2(draw_x + 90, draw_y), Color.White);
                    sb.DrawString(Graphics.fontTiny, World.player.SkillBase[i+19].ToString(), new Vector2(draw_x + 125, draw_y), Color.White);
                    sb.DrawString(Graphics.fontTiny, World.player.SkillBonus[i+19].ToString(), new Vector2(draw_x + 160, draw_y), Color.White);
                    sb.DrawString(Graphics.fontTiny, World.player.SkillPoints[i+19].ToString() + "/100", new Vector2(draw_x + 195, draw_y), Color.White);
                    draw_y += y_diff;
                }
            }
        }
        /// <summary>
        /// long_name chooses StatNamesLong or StatNamesShort, and per adds a % suffix to the
        /// current and base values. The columns are the name at x, the current value at x + 100,
        /// and, only when draw_debug_info is set, the base at x + 145 and the colored bonus at x +
        /// 190.
        /// </summary>
        public static void DrawStat(SpriteBatch sb, bool long_name, int stat, int x, int y, bool per)
        {
            if (long_name)
            {
                if (!per)
                {
                    sb.DrawString(Graphics.fontTiny, Global.StatNamesLong[stat], new Vector2(x, y), Color.White);
                    sb.DrawString(Graphics.fontTiny, String.Format(@"{0}", World.player.StatCur[stat]), new Vector2(x + 100, y), Color.White);
                    if (draw_debug_info)
                    {
                        sb.DrawString(Graphics.fontTiny, String.Format(@"{0}", World.player.StatBase[stat]), new Vector2(x + 145, y), Color.White);
                        DrawStatBonus(sb, World.player.StatBonus[stat], x + 190, y);
                    }
                }
                else
                {
                    sb.DrawString(Graphics.fontTiny, Global.StatNamesLong[stat], new Vector2(x, y), Color.White);
                    sb.DrawString(Graphics.fontTiny, String.Format(@"{0}%", World.player.StatCur[stat]), new Vector2(x + 100, y), Color.White);
                    if (draw_debug_info)
                    {
                        sb.DrawString(Graphics.fontTiny, String.Format(@"{0}%", World.player.StatBase[stat]), new Vector2(x + 145, y), Color.White);
                        DrawStatBonus(sb, World.player.StatBonus[stat], x + 190, y);
                    }
                }
            }
            else
            {
                if (!per)
                {
                    sb.DrawString(Graphics.fontTiny, Global.StatNamesShort[stat], new Vector2(x, y), Color.White);
                    sb.DrawString(Graphics.fontTiny, String.Format(@"{0}", World.player.StatCur[stat]), new Vector2(x + 100, y), Color.White);
                    if (draw_debug_info)
                    {
                        sb.DrawString(Graphics.fontTiny, String.Format(@"{0}", World.player.StatBase[stat]), new Vector2(x + 145, y), Color.White);
                        DrawStatBonus(sb, World.player.StatBonus[stat], x + 190, y);
                    }
                }
                else
                {
                    sb.DrawString(Graphics.fontTiny, Global.StatNamesShort[stat], new Vector2(x, y), Color.White);
                    sb.DrawString(Graphics.fontTiny, String.Format(@"{0}%", World.player.StatCur[stat]), new Vector2(x + 100, y), Color.White);
                    if (draw_debug_info)
                    {
                        sb.DrawString(Graphics.fontTiny, String.Format(@"{0}%", World.player.StatBase[stat]), new Vector2(x + 145, y), Color.White);
                        DrawStatBonus(sb, World.player.StatBonus[stat], x + 190, y);
                    }
                }
            }
        }
        public static void DrawStatBonus(SpriteBatch sb, int bonus, int x, int y)
        {
            // The bonus is red when negative, green when positive and white when zero. The number
            // is printed as is, so a positive bonus gets no "+" sign.
            if (bonus < 0)
                sb.DrawString(Graphics.fontTiny, String.Format(@"{0}", bonus), new Vector2(x, y), Color.Red);
            else if (bonus > 0)
                sb.DrawString(Graphics.fontTiny, String.Format(@"{0}", bonus), new Vector2(x, y), Color.Green);
            else
                sb.DrawString(Graphics.fontTiny, String.Format(@"{0}", bonus), new Vector2(x, y), Color.White);
        }
    }
}
