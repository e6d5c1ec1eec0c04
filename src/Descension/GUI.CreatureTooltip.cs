/*
 * Draws a stat tooltip for the monster whose index is in GUI.creature_to_draw, placed at the top
 * of the screen just left of the inventory area. Nothing is drawn while that index is -1. Rows are
 * placed by a running vertical offset, lines, which each row advances by font_size. Hit locations,
 * and then equipment beside effects, are drawn as two columns. For each pair the offset is saved,
 * the left column drawn, the offset restored, and the right column drawn at x + 150. Like any
 * SpriteBatch drawing, it must run between Begin and End.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Descension
{
    public static partial class GUI
    {
        public static void DrawCreatureTooltip(SpriteBatch sb)
        {
            // Subtracting the texture width makes the panel's right edge meet Global.INVENTORY_X.
            int x = Global.INVENTORY_X - Graphics.item_tooltip.Width;
            int y = 0;
            int lines = 0;
            // Row height in pixels; every row added below advances lines by this amount.
            int font_size = 13;

            // Any value other than -1 is used directly as an index into Map.monsters, so it must
            // be in range there.
            if (creature_to_draw != -1)
            {
                sb.Draw(Graphics.item_tooltip, new Vector2(x, y), Color.White);
                // Top padding, so the first row starts 5 pixels below the panel's top edge.
                lines+=5;

                // Base creature stuff
                sb.DrawString(Graphics.fontTinyBold, Map.monsters[GUI.creature_to_draw].Name + ", Level " + Map.monsters[GUI.creature_to_draw].Level + " " + RaceList.races[Map.monsters[GUI.creature_to_draw].Race].Name, new Vector2(x + 5, y + lines), Color.White);
                lines += font_size;
                // The three pairs use a 30-pixel label width and a 90-pixel column pitch, so
                // labels sit at x+5, x+95 and x+185.
                sb.DrawString(Graphics.fontTiny, "HP:", new Vector2(x + 5, y + lines), Color.White);
                sb.DrawString(Graphics.fontTiny, Map.monsters[GUI.creature_to_draw].StatCur[8].ToString() + "/" + Map.monsters[GUI.creature_to_draw].StatMax[8].ToString(), new Vector2(x + 5 + 30, y + lines), Color.White);
                sb.DrawString(Graphics.fontTiny, "En:", new Vector2(x + 5 + 90, y + lines), Color.White);
                sb.DrawString(Graphics.fontTiny, Map.monsters[GUI.creature_to_draw].StatCur[9].ToString() + "/" + Map.monsters[GUI.creature_to_draw].StatMax[9].ToString(), new Vector2(x + 5 + 120, y + lines), Color.White);
                sb.DrawString(Graphics.fontTiny, "HR:", new Vector2(x + 5 + 180, y + lines), Color.White);
                sb.DrawString(Graphics.fontTiny, Map.monsters[GUI.creature_to_draw].StatCur[10].ToString() + "/" + Map.monsters[GUI.creature_to_draw].StatMax[10], new Vector2(x + 5 + 210, y + lines), Color.White);
                lines += font_size;
                sb.DrawString(Graphics.fontTiny, "Dmg:", new Vector2(x + 5, y + lines), Color.White);
                // Both numbers come from StatCur and are joined with a dash to show a range; no
                // maximum values are read here.
                sb.DrawString(Graphics.fontTiny, Map.monsters[GUI.creature_to_draw].StatCur[12].ToString() + "-" + Map.monsters[GUI.creature_to_draw].StatCur[13], new Vector2(x + 5 + 30, y + lines), Color.White);
                sb.DrawString(Graphics.fontTiny, "Mv:", new Vector2(x + 5 + 90, y + lines), Color.White);
                sb.DrawString(Graphics.fontTiny, Map.monsters[GUI.creature_to_draw].MaxMoves.ToString(), new Vector2(x + 5 + 120, y + lines), Color.White);
                // Advancing by two rows leaves one blank row before the resistance lines.
                lines +=font_size*2;
                sb.DrawString(Graphics.fontTiny, "FR: "+Map.monsters[GUI.creature_to_draw].StatCur[19].ToString()+"/"+Map.monsters[GUI.creature_to_draw].StatMax[19] + 
                                                      ", LR: " + Map.monsters[GUI.creature_to_draw].StatCur[20] + "/" + Map.monsters[GUI.creature_to_draw].StatMax[20] +
                                                      ", CR: " + Map.monsters[GUI.creature_to_draw].StatCur[21] + "/" + Map.monsters[GUI.creature_to_draw].StatMax[21] +
                                                      ", AR: " + Map.monsters[GUI.creature_to_draw].StatCur[22] + "/" + Map.monsters[GUI.creature_to_draw].StatMax[22],
                                                      new Vector2(x + 5, y + lines), Color.White);
                lines += font_size;
                // The last entry reads index 18, which comes before the 19–25 used by the rows
                // above.
                sb.DrawString(Graphics.fontTiny, "PR: " + Map.monsters[GUI.creature_to_draw].StatCur[23] + "/" + Map.monsters[GUI.creature_to_draw].StatMax[23] +
                                                      ", UR: " + Map.monsters[GUI.creature_to_draw].StatCur[24] + "/" + Map.monsters[GUI.creature_to_draw].StatMax[24] +
                                                      ", HR: " + Map.monsters[GUI.creature_to_draw].StatCur[25] + "/" + Map.monsters[GUI.creature_to_draw].StatMax[25] +
                                                      ", ArR: " + Map.monsters[GUI.creature_to_draw].StatCur[18] + "/" + Map.monsters[GUI.creature_to_draw].StatMax[18],
                                                      new Vector2(x + 5, y + lines), Color.White);
                lines += font_size;
                
                // Hit Locations
                int temp_lines=lines ;
                int mid=0;
                // mid is the rounded-up half of the count, so the left column gets the extra entry
                // when the count is odd. For example, 5 locations give mid = 5/2+1 = 3, so the
                // left column holds entries 0–2 and the right column holds 3–4.
                if((Map.monsters[GUI.creature_to_draw].hit_locations.Count % 2)==0)
                {
                    mid = Map.monsters[GUI.creature_to_draw].hit_locations.Count / 2;
                }
                else
                {
                    mid = (Map.monsters[GUI.creature_to_draw].hit_locations.Count / 2+1);
                }
                for (int i = 0; i < mid; i++)
                {
                    lines += font_size;
                    sb.DrawString(Graphics.fontTiny, Map.monsters[GUI.creature_to_draw].hit_locations[i].name, new Vector2(x + 5, y + lines), Color.White);
                    sb.DrawString(Graphics.fontTiny, Map.monsters[GUI.creature_to_draw].hit_locations[i].armor_class + "/" + Map.monsters[GUI.creature_to_draw].hit_locations[i].damage_reduction, new Vector2(x + 5 + 105, y + lines), Color.White);

                }
                // Restoring the saved offset makes the right column start on the same row as the
                // left.
                lines = temp_lines;
                for (int i = mid; i < Map.monsters[GUI.creature_to_draw].hit_locations.Count; i++)
                {
                    lines += font_size;
                    // The right column repeats the left layout: the name, then armor class and
                    // damage reduction 105 pixels further right.
                    sb.DrawString(Graphics.fontTiny, Map.monsters[GUI.creature_to_draw].hit_locations[i].name, new Vector2(x + 150, y + lines), Color.White);
                    sb.DrawString(Graphics.fontTiny, Map.monsters[GUI.creature_to_draw].hit_locations[i].armor_class + "/" + Map.monsters[GUI.creature_to_draw].hit_locations[i].damage_reduction, new Vector2(x + 150 + 105, y + lines), Color.White);
                }
                // Each following list adds a row before it draws. With 5 locations, the left
                // column ends at +39 and the right at +26, so this gives +39 and the next row
                // draws at +52 with no gap. An even count leaves one blank row.
                lines += font_size;
                

                temp_lines = lines;
                // Equipped Items
                for (int i = 0; i < Global.EQUIPPED_ITEMS_HEIGHT; i++)
                {
                    for (int j = 0; j < Global.EQUIPPED_ITEMS_WIDTH; j++)
                    {
                        // Only slots with BaseItem > 0 are listed, each tinted by its rarity
                        // through Global.RarityColors. Empty slots take no row.
                        if (Map.monsters[GUI.creature_to_draw].EquippedItem(j, i).BaseItem > 0)
                        {
                            lines += font_size;
                            sb.DrawString(Graphics.fontTiny, Map.monsters[GUI.creature_to_draw].EquippedItem(j, i).GetItemName(false),
                                            new Vector2(x + 5, y + lines), Global.RarityColors[Map.monsters[GUI.creature_to_draw].EquippedItem(j, i).Rarity]);
                        }
                    }
                }
                
                // The effects column restarts at the equipment's first row, so the two lists sit
                // side by side.
                lines = temp_lines;
                for (int i = 0; i < Map.monsters[GUI.creature_to_draw].effects.Count; i++)
                {
                    lines+=font_size;
                    // Each effect shows its name, looked up in Global.EffectNames by EffectType,
                    // and its remaining Duration.
                    sb.DrawString(Graphics.fontTiny, Global.EffectNames[Map.monsters[GUI.creature_to_draw].effects[i].EffectType] + " - " + Map.monsters[GUI.creature_to_draw].effects[i].Duration + " turns", new Vector2(x + 150, y + lines), Color.White);;
                }
            }
        }
    }
}
