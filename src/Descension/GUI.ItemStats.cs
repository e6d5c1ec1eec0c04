/*
 * Draws the item tooltip, the item action menu and the player status card, all with one
 * SpriteBatch at pixel positions built from fixed offsets. DrawItemStats takes a screen origin, a
 * line height, an index into InventoryController.item_list and a type value. It reads base stats
 * from that list entry, and name, material, value and enchantment slots from the Item instance. It
 * moves a y cursor down one row per stat line and picks the layout from the type. DrawItemMenu and
 * DrawPlayerCard use the partial class's menu and button coordinates and compare them with the
 * current mouse position to choose hover colours or textures.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace Descension
{
    public static partial class GUI
    {
        /// <summary>
        /// Writes rows as two columns, at x and x + 150, advancing y by space after each row. The
        /// type argument picks the layout rather than anything on the item, so the caller must pass
        /// a type that matches item_list[index]. Any type not listed below draws only the name.
        /// Weapon, ammo and every equipable type end with an enchantment block, where each enchant
        /// slot becomes one coloured string that may wrap.
        /// </summary>
        public static void DrawItemStats(SpriteBatch sb, int x, int y, int space, int index, int type, Item item)
        {
            // Each enchant string stays empty unless its slot is set, and only non-empty strings
            // are drawn at the end.
            string item_enchant_plus = "";
            string item_enchant_pre = "";
            string item_enchant_post = "";
            // Counts how many visual lines the enchant string now being built should span. It
            // resets to 1 before each of the three strings.
            int enchant_lines = 1;
            // Wrap width in pixels for enchantment text, used both when inserting line breaks and
            // when working out how far to move y afterwards.
            int line_max = 215;
            // The name may contain a newline, which the y step after the title takes into account.
            string item_name = item.GetItemName(true);
            bool draw_enchants = false;

            // The title is drawn in bold, in the rarity colour looked up by item.Rarity.
            sb.DrawString(Graphics.fontSmallBold, item_name, new Vector2(x, y), Global.RarityColors[item.Rarity]);

            // Extra space for longer item names
            if (item_name.Contains('\n')) y += space * 2 + 5;
            else y += space + 5;

            // Halves the item value and rounds up, so Value 7 shows 4 and Value 8 shows 4.
            int buy_value = (int)System.Math.Ceiling((double)item.Value / 2);
            // The floor of 1 catches a Value of 0 or below, so the tooltip never shows a price
            // under 1.
            if (buy_value < 1) buy_value = 1;

            // Weapons and ammo share one layout: five two-column rows of base stats, with the
            // material modifiers added in.
            if (type == (int)Global.ITEM_TYPES.Weapon || type == (int)Global.ITEM_TYPES.Ammo)
            {
                sb.DrawString(Graphics.fontSmall, "Type: " + Global.ItemTypeNames[type], new Vector2(x, y), Color.White);
                // Skill is used directly as an index into SkillNames, so it must be a valid skill
                // index.
                sb.DrawString(Graphics.fontSmall, "Skill: " + Global.SkillNames[InventoryController.item_list[index].Skill], new Vector2(x + 150, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, string.Format("Weight: {0}", InventoryController.item_list[index].Weight), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format("Value: {0}", buy_value), new Vector2(x + 150, y), Color.White);
                y += space;
                // Shows the stat plus the material's modifier, then the modifier alone in
                // brackets. For example, base 10 with material mod 2 prints "10 (2)" after the
                // stat name and colon, with a total of 12 before the bracket.
                sb.DrawString(Graphics.fontSmall, string.Format(Global.WeaponStatNames[0] + ": {0} ({1})",
                    InventoryController.item_list[index].Stat[0] + InventoryController.weapon_materials[item.Material].StatMod[0], InventoryController.weapon_materials[item.Material].StatMod[0]), new Vector2(x, y), Color.White);
                // Damage range: Stat[1] and Stat[2] are the low and high bounds, each raised by
                // the matching material modifier. The bracketed pair shows the modifiers alone.
                sb.DrawString(Graphics.fontSmall, string.Format("Dmg: {0}-{1} ({2}-{3})", InventoryController.item_list[index].Stat[1] + InventoryController.weapon_materials[item.Material].StatMod[1],
                    InventoryController.item_list[index].Stat[2] + InventoryController.weapon_materials[item.Material].StatMod[2],
                    InventoryController.weapon_materials[item.Material].StatMod[1], InventoryController.weapon_materials[item.Material].StatMod[2]), new Vector2(x + 150, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, string.Format(Global.WeaponStatNames[3] + ": {0}", InventoryController.item_list[index].Stat[3]), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format(Global.WeaponStatNames[4] + ": {0}", InventoryController.item_list[index].Stat[4]), new Vector2(x + 150, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, string.Format(Global.WeaponStatNames[6] + ": {0}", InventoryController.item_list[index].Stat[6]), new Vector2(x, y), Color.White);
                // Stat[5] is used as an index into DamageTypeNames rather than printed as a
                // number.
                sb.DrawString(Graphics.fontSmall, Global.WeaponStatNames[5] + ": " + Global.DamageTypeNames[InventoryController.item_list[index].Stat[5]], new Vector2(x + 150, y), Color.White);
                y += space;
                // Stat[9] and Stat[10] are printed as percentages, with a "+" before the crit
                // damage value.
                sb.DrawString(Graphics.fontSmall, "Crit: " + InventoryController.item_list[index].Stat[9] + "%", new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, "Crit Dmg: +" + InventoryController.item_list[index].Stat[10] + "%", new Vector2(x + 150, y), Color.White);

                // Items whose EffectType is Alert get no effect section. Every other effect type
                // is handed to DrawWeaponEffect.
                if (InventoryController.item_list[index].EffectType != (int)Global.EFFECT_TYPES.Alert)
                {
                    // x and y are passed by ref so the effect drawing can move the cursor, and the
                    // enchantment block then starts below whatever it drew.
                    DrawWeaponEffect(sb, index, space, ref x, ref y);
                }

                // Enchantments are drawn only for the equipment branches. Potions, food, scrolls
                // and gems leave this false.
                draw_enchants = true;
            }
            else if (type == (int)Global.ITEM_TYPES.Helmet)
            {
                // The helmet layout is the same as the general armour layout, plus one more row
                // for ArmorStatNames[4].
                sb.DrawString(Graphics.fontSmall, "Type: " + Global.ItemTypeNames[type], new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, "Skill: " + Global.SkillNames[InventoryController.item_list[index].Skill], new Vector2(x + 150, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, string.Format("Weight: {0}", InventoryController.item_list[index].Weight), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format("Value: {0}", buy_value), new Vector2(x + 150, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, string.Format(Global.ArmorStatNames[0] + ": {0} ({1})",
                        InventoryController.item_list[index].Stat[0] + InventoryController.armor_materials[item.Material].StatMod[0], InventoryController.armor_materials[item.Material].StatMod[0]), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format(Global.ArmorStatNames[1] + ": {0}", InventoryController.item_list[index].Stat[1]), new Vector2(x + 150, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, string.Format(Global.ArmorStatNames[2] + ": {0}", InventoryController.item_list[index].Stat[2]), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format(Global.ArmorStatNames[3] + ": {0}", InventoryController.item_list[index].Stat[3]), new Vector2(x + 150, y), Color.White);
                y += space;
                // This fourth armour stat row is drawn only for helmets. The next branch stops
                // after index 3.
                sb.DrawString(Graphics.fontSmall, string.Format(Global.ArmorStatNames[4] + ": {0}", InventoryController.item_list[index].Stat[4]), new Vector2(x, y), Color.White);

                // The helmet branch ends without moving y past its last row. The enchantment block
                // adds its own two-row gap before the heading.
                draw_enchants = true;
            }
            else if (type == (int)Global.ITEM_TYPES.Armor || type == (int)Global.ITEM_TYPES.Shield ||
                        type == (int)Global.ITEM_TYPES.Gloves || type == (int)Global.ITEM_TYPES.Boots ||
                        type == (int)Global.ITEM_TYPES.Over || type == (int)Global.ITEM_TYPES.Pants ||
                        type == (int)Global.ITEM_TYPES.Amulet || type == (int)Global.ITEM_TYPES.Ring ||
                        type == (int)Global.ITEM_TYPES.Bracers || type == (int)Global.ITEM_TYPES.Belt)
            {
                // The general armour layout covers body armour, shields, gloves, boots, over,
                // pants, amulets, rings, bracers and belts.
                sb.DrawString(Graphics.fontSmall, "Type: " + Global.ItemTypeNames[type], new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, "Skill: " + Global.SkillNames[InventoryController.item_list[index].Skill], new Vector2(x + 150, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, string.Format("Weight: {0}", InventoryController.item_list[index].Weight), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format("Value: {0}", buy_value), new Vector2(x + 150, y), Color.White);
                y += space;
                // Armour uses armor_materials rather than weapon_materials. Only stat 0 gets the
                // material modifier and the bracketed breakdown.
                sb.DrawString(Graphics.fontSmall, string.Format(Global.ArmorStatNames[0] + ": {0} ({1})",
                        InventoryController.item_list[index].Stat[0] + InventoryController.armor_materials[item.Material].StatMod[0], InventoryController.armor_materials[item.Material].StatMod[0]), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format(Global.ArmorStatNames[1] + ": {0}", InventoryController.item_list[index].Stat[1]), new Vector2(x + 150, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, string.Format(Global.ArmorStatNames[2] + ": {0}", InventoryController.item_list[index].Stat[2]), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format(Global.ArmorStatNames[3] + ": {0}", InventoryController.item_list[index].Stat[3]), new Vector2(x + 150, y), Color.White);

                // Ends on the row holding armour stats 2 and 3 without moving y. The enchant gap
                // below accounts for that row.
                draw_enchants = true;
            }
            else if (type == (int)Global.ITEM_TYPES.Potion)
            {
                // For potions, Stat is read through CONSUMABLE_ATTRIBUTES indices: one slot picks
                // the effect and the others hold its parameters.
                sb.DrawString(Graphics.fontSmall, "Type: " + Global.ItemTypeNames[type], new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, "Skill: " + Global.SkillNames[InventoryController.item_list[index].Skill], new Vector2(x + 150, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, string.Format("Weight: {0}", InventoryController.item_list[index].Weight), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format("Value: {0}", buy_value), new Vector2(x + 150, y), Color.White);
                y += space;
                // Effects

                if (InventoryController.item_list[index].Stat[(int)Global.CONSUMABLE_ATTRIBUTES.Effect] == (int)Global.CONSUMABLE_EFFECTS.Heal)
                {
                    // For heal effects, the Stat slot picks which long stat name is healed, and
                    // Amount1 and Amount2 give the range, e.g. "for 5-10".
                    sb.DrawString(Graphics.fontSmall, "Heals " + Global.StatNamesLong[InventoryController.item_list[index].Stat[(int)Global.CONSUMABLE_ATTRIBUTES.Stat]] + " for " +
                        InventoryController.item_list[index].Stat[(int)Global.CONSUMABLE_ATTRIBUTES.Amount1] + "-" + InventoryController.item_list[index].Stat[(int)Global.CONSUMABLE_ATTRIBUTES.Amount2], new Vector2(x, y), Color.White);
                }
                else if (InventoryController.item_list[index].Stat[(int)Global.CONSUMABLE_ATTRIBUTES.Effect] == (int)Global.CONSUMABLE_EFFECTS.Cure_Poison)
                {
                    sb.DrawString(Graphics.fontSmall, "Removes all poisons", new Vector2(x, y), Color.White);
                }
                else if (InventoryController.item_list[index].Stat[(int)Global.CONSUMABLE_ATTRIBUTES.Effect] == (int)Global.CONSUMABLE_EFFECTS.Cure_Disease)
                {
                    sb.DrawString(Graphics.fontSmall, "Removes all diseases", new Vector2(x, y), Color.White);
                }
                else if (InventoryController.item_list[index].Stat[(int)Global.CONSUMABLE_ATTRIBUTES.Effect] == (int)Global.CONSUMABLE_EFFECTS.Flight)
                {
                    // For flight, the Duration slot is printed as a number of turns. An effect
                    // value not matched here draws no effect line.
                    sb.DrawString(Graphics.fontSmall, "Allows flight for " + InventoryController.item_list[index].Stat[(int)Global.CONSUMABLE_ATTRIBUTES.Duration] + " turns", new Vector2(x, y), Color.White);
                }
            }
            else if (type == (int)Global.ITEM_TYPES.Food)
            {
                // Food reads Stat through POTION_ATTRIBUTES indices: HP and energy on one row,
                // hunger on the next.
                sb.DrawString(Graphics.fontSmall, "Type: " + Global.ItemTypeNames[type], new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, "Skill: " + Global.SkillNames[InventoryController.item_list[index].Skill], new Vector2(x + 150, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, string.Format("Weight: {0}", InventoryController.item_list[index].Weight), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format("Value: {0}", buy_value), new Vector2(x + 150, y), Color.White);
                y += space;
                // The HP and En values are shown as raw amounts, with no sign or material
                // adjustment.
                sb.DrawString(Graphics.fontSmall, "HP: " + InventoryController.item_list[index].Stat[(int)Global.POTION_ATTRIBUTES.Amount_HP], new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, "En: " + InventoryController.item_list[index].Stat[(int)Global.POTION_ATTRIBUTES.Amount_EN], new Vector2(x + 150, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, "Hunger: " + InventoryController.item_list[index].Stat[(int)Global.POTION_ATTRIBUTES.Amount_Hunger], new Vector2(x, y), Color.White);
            }
            else if (type == (int)Global.ITEM_TYPES.Scroll)
            {
                // Scrolls put the type on a row of its own, then the skill on the left and the
                // spell's level requirement on the right.
                sb.DrawString(Graphics.fontSmall, "Type: " + Global.ItemTypeNames[type], new Vector2(x, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, "Skill: " + Global.SkillNames[InventoryController.item_list[index].Skill], new Vector2(x, y), Color.White);
                // The scroll's Spell slot indexes SpellController.spell_list. The requirement is
                // green when the player's level in the scroll's skill is at least the spell's
                // SkillLevel and red otherwise, so a skill of 5 against SkillLevel 5 shows green.
                if (World.player.Skill[InventoryController.item_list[index].Skill] >= SpellController.spell_list[InventoryController.item_list[index].Stat[(int)Global.SCROLL_ATTRIBUTES.Spell]].SkillLevel)
                {
                    sb.DrawString(Graphics.fontSmall, "Level Req: " + SpellController.spell_list[InventoryController.item_list[index].Stat[(int)Global.SCROLL_ATTRIBUTES.Spell]].SkillLevel,
                        new Vector2(x + 150, y), Color.Green);
                    y += space;
                }
                else
                {
                    // Both colour branches advance y by the same amount, so the Weight and Value
                    // row lands in the same place either way.
                    sb.DrawString(Graphics.fontSmall, "Level Req: " + SpellController.spell_list[InventoryController.item_list[index].Stat[(int)Global.SCROLL_ATTRIBUTES.Spell]].SkillLevel,
                        new Vector2(x + 150, y), Color.Red);
                    y += space;
                }
                sb.DrawString(Graphics.fontSmall, string.Format("Weight: {0}", InventoryController.item_list[index].Weight), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format("Value: {0}", buy_value), new Vector2(x + 150, y), Color.White);
                y += space;
            }
            else if (type == (int)Global.ITEM_TYPES.Gem)
            {
                // Gems show only type, weight and value, with no skill row and no enchantments.
                sb.DrawString(Graphics.fontSmall, "Type: " + Global.ItemTypeNames[type], new Vector2(x, y), Color.White);
                y += space;
                sb.DrawString(Graphics.fontSmall, string.Format("Weight: {0}", InventoryController.item_list[index].Weight), new Vector2(x, y), Color.White);
                sb.DrawString(Graphics.fontSmall, string.Format("Value: {0}", buy_value), new Vector2(x + 150, y), Color.White);
            }

            // Three enchantment slots are built into strings first, then drawn in the order plus,
            // pre, post, each below the last.
            if (draw_enchants == true)
            {
                // Leaves a gap of two rows below the last stat row before the bold heading.
                y += space * 2;
                sb.DrawString(Graphics.fontSmallBold, "Enchantments", new Vector2(x, y), Color.White);
                y += space;

                // Plus-enchant indices 0 and 11 are both treated as having no plus enchantment.
                // Pre and post slots below only skip values of 0 or less.
                if (item.PlusEnc != 0 && item.PlusEnc != 11)
                {
                    enchant_lines = 1;
                    // Surrounding whitespace is stripped from the stored enchant name before ": "
                    // is appended, so the bonuses follow directly after the colon.
                    item_enchant_plus = InventoryController.enchants_plus[item.PlusEnc].Name.TrimStart().TrimEnd() + ": ";
                    // Each enchant has six bonus slots, and a Bonus value of -1 or less marks an
                    // empty slot. The same loop shape is repeated for the pre and post enchants
                    // below.
                    for (int i = 0; i < 6; i++)
                    {
                        // Only bonuses whose type is Stat or Skill are written out. A filled slot
                        // of any other BonusType adds no text.
                        if (InventoryController.enchants_plus[item.PlusEnc].Bonus[i] > -1)
                        {
                            // Stat bonuses are labelled with the short stat name, Skill bonuses
                            // with the full skill name. Otherwise the two branches are identical.
                            if (InventoryController.enchants_plus[item.PlusEnc].BonusType[i] == (int)Global.ENCHANT_BONUSES.Stat)
                            {
                                item_enchant_plus += Global.StatNamesShort[InventoryController.enchants_plus[item.PlusEnc].Bonus[i]] + " ";
                                // A positive amount gets an explicit "+" and zero gets no sign, so
                                // amount 3 on stat index 0 reads like "Str +3" if that is its
                                // short name.
                                if (InventoryController.enchants_plus[item.PlusEnc].Amount[i] < 0) item_enchant_plus += "-";
                                else if (InventoryController.enchants_plus[item.PlusEnc].Amount[i] > 0) item_enchant_plus += "+";
                                item_enchant_plus += InventoryController.enchants_plus[item.PlusEnc].Amount[i];
                                // A comma is added only when the next slot is filled. The i < 5
                                // test keeps Bonus[i + 1] inside the six slots, so the last slot
                                // never looks past index 5.
                                if (i < 5 && InventoryController.enchants_plus[item.PlusEnc].Bonus[i + 1] > -1)
                                {
                                    item_enchant_plus += ", ";
                                }
                                // After each bonus, the width of the whole string built so far is
                                // measured and compared with 215 times the current line count. If
                                // it is over, a newline and a three-space indent are added and the
                                // count goes up, so the next threshold is 430, then 645.
                                if (Graphics.fontSmall.MeasureString(item_enchant_plus).X > line_max * enchant_lines)
                                {
                                    enchant_lines++;
                                    item_enchant_plus += "\n   ";
                                }
                            }
                            else if (InventoryController.enchants_plus[item.PlusEnc].BonusType[i] == (int)Global.ENCHANT_BONUSES.Skill)
                            {
                                // Skill bonuses use SkillNames, with Bonus as the skill index. The
                                // sign, comma and wrap steps match the Stat branch.
                                item_enchant_plus += Global.SkillNames[InventoryController.enchants_plus[item.PlusEnc].Bonus[i]] + " ";
                                if (InventoryController.enchants_plus[item.PlusEnc].Amount[i] < 0) item_enchant_plus += "-";
                                else if (InventoryController.enchants_plus[item.PlusEnc].Amount[i] > 0) item_enchant_plus += "+";
                                item_enchant_plus += InventoryController.enchants_plus[item.PlusEnc].Amount[i];
                                if (i < 5 && InventoryController.enchants_plus[item.PlusEnc].Bonus[i + 1] > -1)
                                {
                                    item_enchant_plus += ", ";
                                }
                                if (Graphics.fontSmall.MeasureString(item_enchant_plus).X > line_max * enchant_lines)
                                {
                                    enchant_lines++;
                                    item_enchant_plus += "\n   ";
                                }
                            }
                        }
                    }
                }

                // The pre-enchant slot uses enchants_pre, with its own line count starting again
                // at 1.
                if (item.PreEnc > 0)
                {
                    enchant_lines = 1;
                    // Built the same way as the plus string: trimmed name, colon, then a
                    // comma-separated list of bonuses.
                    item_enchant_pre = InventoryController.enchants_pre[item.PreEnc].Name.TrimStart().TrimEnd() + ": ";
                    for (int i = 0; i < 6; i++)
                    {
                        if (InventoryController.enchants_pre[item.PreEnc].Bonus[i] > -1)
                        {
                            if (InventoryController.enchants_pre[item.PreEnc].BonusType[i] == (int)Global.ENCHANT_BONUSES.Stat)
                            {
                                item_enchant_pre += Global.StatNamesShort[InventoryController.enchants_pre[item.PreEnc].Bonus[i]] + " ";
                                if (InventoryController.enchants_pre[item.PreEnc].Amount[i] < 0) item_enchant_pre += "-";
                                else if (InventoryController.enchants_pre[item.PreEnc].Amount[i] > 0) item_enchant_pre += "+";
                                item_enchant_pre += InventoryController.enchants_pre[item.PreEnc].Amount[i];
                                if (i < 5 && InventoryController.enchants_pre[item.PreEnc].Bonus[i + 1] > -1)
                                {
                                    item_enchant_pre += ", ";
                                }
                                // Wraps against the same 215-pixel width, so all three enchant
                                // strings line up in one column.
                                if (Graphics.fontSmall.MeasureString(item_enchant_pre).X > line_max * enchant_lines)
                                {
                                    enchant_lines++;
                                    item_enchant_pre += "\n   ";
                                }
                            }
                            else if(InventoryController.enchants_pre[item.PreEnc].BonusType[i] == (int)Global.ENCHANT_BONUSES.Skill)
                            {
                                item_enchant_pre += Global.SkillNames[InventoryController.enchants_pre[item.PreEnc].Bonus[i]] + " ";
                                if (InventoryController.enchants_pre[item.PreEnc].Amount[i] < 0) item_enchant_pre += "-";
                                else if (InventoryController.enchants_pre[item.PreEnc].Amount[i] > 0) item_enchant_pre += "+";
                                item_enchant_pre += InventoryController.enchants_pre[item.PreEnc].Amount[i];
                                if (i < 5 && InventoryController.enchants_pre[item.PreEnc].Bonus[i + 1] > -1)
                                {
                                    item_enchant_pre += ", ";
                                }
                                if (Graphics.fontSmall.MeasureString(item_enchant_pre).X > line_max * enchant_lines)
                                {
                                    enchant_lines++;
                                    item_enchant_pre += "\n   ";
                                }
                            }
                        }
                    }
                }

                // The post-enchant slot mirrors the pre slot but reads enchants_post.
                if (item.PostEnc > 0)
                {
                    enchant_lines = 1;
                    item_enchant_post = InventoryController.enchants_post[item.PostEnc].Name.TrimStart().TrimEnd() + ": ";
                    for (int i = 0; i < 6; i++)
                    {
                        if (InventoryController.enchants_post[item.PostEnc].Bonus[i] > -1)
                        {
                            if (InventoryController.enchants_post[item.PostEnc].BonusType[i] == (int)Global.ENCHANT_BONUSES.Stat)
                            {
                                item_enchant_post += Global.StatNamesShort[InventoryController.enchants_post[item.PostEnc].Bonus[i]] + " ";
                                if (InventoryController.enchants_post[item.PostEnc].Amount[i] < 0) item_enchant_post += "-";
                                else if (InventoryController.enchants_post[item.PostEnc].Amount[i] > 0) item_enchant_post += "+";
                                item_enchant_post += InventoryController.enchants_post[item.PostEnc].Amount[i];
                                if (i < 5 && InventoryController.enchants_post[item.PostEnc].Bonus[i + 1] > -1)
                                {
                                    item_enchant_post += ", ";
                                }
                                if (Graphics.fontSmall.MeasureString(item_enchant_post).X > line_max * enchant_lines)
                                {
                                    enchant_lines++;
                                    item_enchant_post += "\n   ";
                                }
                            }
                            else if (InventoryController.enchants_post[item.PostEnc].BonusType[i] == (int)Global.ENCHANT_BONUSES.Skill)
                            {
                                item_enchant_post += Global.SkillNames[InventoryController.enchants_post[item.PostEnc].Bonus[i]] + " ";
                                if (InventoryController.enchants_post[item.PostEnc].Amount[i] < 0) item_enchant_post += "-";
                                else if (InventoryController.enchants_post[item.PostEnc].Amount[i] > 0) item_enchant_post += "+";
                                item_enchant_post += InventoryController.enchants_post[item.PostEnc].Amount[i];
                                if (i < 5 && InventoryController.enchants_post[item.PostEnc].Bonus[i + 1] > -1)
                                {
                                    item_enchant_post += ", ";
                                }
                                if (Graphics.fontSmall.MeasureString(item_enchant_post).X > line_max * enchant_lines)
                                {
                                    enchant_lines++;
                                    item_enchant_post += "\n   ";
                                }
                            }
                        }
                    }
                }

                // An empty string means the slot was unset or skipped, so the rarity lookup below
                // runs only for a slot that was actually built.
                if(item_enchant_plus!= "")
                {
                    sb.DrawString(Graphics.fontSmall, item_enchant_plus, new Vector2(x, y), Global.RarityColors[InventoryController.enchants_plus[item.PlusEnc].Rarity]);
                    // Moves y by one row plus one more for each full 215 pixels of measured width.
                    // For example, a width of 300 gives 300 / 215 = 1, plus 1, so y moves two
                    // rows.
                    y += space * ((int)Graphics.fontSmall.MeasureString(item_enchant_plus).X / line_max + 1);
                }
                if(item_enchant_pre!= "")
                {
                    // The pre enchant is drawn where the plus text ended, or straight under the
                    // heading if there was no plus text, in its own rarity colour.
                    sb.DrawString(Graphics.fontSmall, item_enchant_pre, new Vector2(x, y), Global.RarityColors[InventoryController.enchants_pre[item.PreEnc].Rarity]);
                    y += space * ((int)Graphics.fontSmall.MeasureString(item_enchant_pre).X / line_max + 1);
                }
                if(item_enchant_post != "")
                {
                    // The post enchant comes last, and its y advance decides where any later
                    // caller drawing would start.
                    sb.DrawString(Graphics.fontSmall, item_enchant_post, new Vector2(x, y), Global.RarityColors[InventoryController.enchants_post[item.PostEnc].Rarity]);
                    y += space * ((int)Graphics.fontSmall.MeasureString(item_enchant_post).X / line_max + 1);
                }
            }
        }
        
        /// <summary>
        /// Draws the popup menu texture at menu_x, menu_y, then one label per entry in
        /// menu_actions, with the entry under the mouse in red.
        /// </summary>
        public static void DrawItemMenu(SpriteBatch sb)
        {
            // The background is drawn first so the labels paint over it.
            sb.Draw(Graphics.item_menu, new Vector2(menu_x, menu_y), Color.White);
            // Rows are 15 pixels tall and start 10 pixels below menu_y. With menu_y 100, row 1 is
            // hovered when the mouse Y is strictly between 125 and 140.
            for (int i = 0; i < menu_actions.Count; i++)
            {
                // Draw ActionMenu Items
                if (GameInput.MouseCurrent.Y > menu_y + 10 + i * 15 && GameInput.MouseCurrent.Y < menu_y + 10 + (i + 1) * 15 &&
                    GameInput.MouseCurrent.X >= menu_x && GameInput.MouseCurrent.X <= menu_x + 100)
                {
                    // Each entry is cast to MENU_ACTIONS and its enum name is shown as the label.
                    // Horizontal hover covers menu_x to menu_x + 100, including both ends.
                    sb.DrawString(Graphics.fontSmall, ((Global.MENU_ACTIONS)menu_actions[i]).ToString(), new Vector2(menu_x + 10, menu_y + 10 + i * 15), Color.Red);
                }
                else
                {
                    sb.DrawString(Graphics.fontSmall, ((Global.MENU_ACTIONS)menu_actions[i]).ToString(), new Vector2(menu_x + 10, menu_y + 10 + i * 15), Color.White);
                }
            }
        }

        #region Player Card
        /// <summary>
        /// Draws the player card in the top-left corner: name and level, a large player sprite, HP,
        /// energy and experience bars, status lines, a border, effect tooltips, and a level-up
        /// button when points are waiting.
        /// </summary>
        public static void DrawPlayerCard(SpriteBatch sb)
        {
            // Local cursor for the name and level lines. The status lines further down use fixed y
            // values instead.
            int x = 5;
            int y = 5;
            int space = 12;

            // Semi-transparent white.
            Color tmp_color = Color.White;
            // An alpha of 200 out of 255 lets some of the scene show through the card background.
            tmp_color.A = 200;
            // The card background is drawn first so every later element sits on top of it.
            sb.Draw(Graphics.player_card, new Vector2(0, 0), tmp_color);

            // Draw name
            sb.DrawString(Graphics.fontSmallBold, World.player.Name, new Vector2(x + 20, y), Color.White);
            y += space;
            // Race is used as an index into RaceList.races to get the race name shown after the
            // level.
            sb.DrawString(Graphics.fontSmallBold, "Lvl " + World.player.Level + " " + RaceList.races[World.player.Race].Name, new Vector2(x, y), Color.White);
            y += space;
            World.player.DrawLarge(sb, 2, 30);

            // HP Bar
            tmp_color = Color.Red;
            tmp_color.A = 255;
            tmp_color.R = 200;
            Color tmp_color_bg = Color.DarkRed;
            tmp_color_bg.R = 50;
            // Each bar gets its current value, its maximum, its top-left corner at x = 70, and a
            // fill colour and a darker background colour built by changing one or two channels.
            DrawBar(sb, Graphics.bar_back, World.player.StatCur[(int)Global.STATS.HP], World.player.StatMax[(int)Global.STATS.HP], 70, 35, tmp_color, tmp_color_bg);
            string tmp_text = string.Format("{0}/{1}", World.player.StatCur[(int)Global.STATS.HP], World.player.StatMax[(int)Global.STATS.HP]);
            // The "cur/max" label is centred on x = 130 by subtracting half its measured width. A
            // 40-pixel label is drawn from x = 110.
            Vector2 tmp_size = Graphics.fontSmallBold.MeasureString(tmp_text);
            sb.DrawString(Graphics.fontSmallBold, tmp_text,
                new Vector2(130 - tmp_size.X / 2f, 34), Color.White);

            // EN Bar
            tmp_color = Color.Blue;
            tmp_color.B = 200;
            tmp_color_bg = Color.Blue;
            tmp_color_bg.B = 50;
            // Same bar, 16 pixels lower, for energy, with the blue channel set to 200 for the fill
            // and 50 for the background.
            DrawBar(sb, Graphics.bar_back, World.player.StatCur[(int)Global.STATS.EN], World.player.StatMax[(int)Global.STATS.EN], 70, 51, tmp_color, tmp_color_bg);
            tmp_text = string.Format("{0}/{1}", World.player.StatCur[(int)Global.STATS.EN], World.player.StatMax[(int)Global.STATS.EN]);
            tmp_size = Graphics.fontSmallBold.MeasureString(tmp_text);
            sb.DrawString(Graphics.fontSmallBold, tmp_text,
                new Vector2(130 - tmp_size.X / 2f, 50), Color.White);

            // Exp Bar
            tmp_color = Color.Purple;
            tmp_color.R = 200;
            tmp_color.B = 200;
            tmp_color_bg = Color.Purple;
            tmp_color_bg.R = 50;
            tmp_color_bg.B = 50;
            // The experience bar's maximum is LevelTable[Level], the table entry at the player's
            // current level, so that table must have an entry for every reachable level.
            DrawBar(sb, Graphics.bar_back, World.player.ExperiencePoints, World.player.LevelTable[World.player.Level], 70, 67, tmp_color, tmp_color_bg);
            tmp_text = string.Format("{0}/{1}", World.player.ExperiencePoints, World.player.LevelTable[World.player.Level]);
            tmp_size = Graphics.fontSmallBold.MeasureString(tmp_text);
            sb.DrawString(Graphics.fontSmallBold, tmp_text,
                new Vector2(130 - tmp_size.X / 2f, 66), Color.White);


            // Player Stats
            sb.DrawString(Graphics.fontSmall, "You are " + Global.HungerNames[World.player.HungerState] + " (" +
                World.player.HungerPoints + ").", new Vector2(x, 92), Global.HungerColors[World.player.HungerState]);
            y += space;
            // The status lines sit at fixed y values of 92, 104, 116 and 128, spaced 12 apart to
            // match space.
            sb.DrawString(Graphics.fontSmall, "You have " + World.player.Gold + " gold.", new Vector2(x, 104), Color.White);

            y += space;
            // InCombat chooses between two fixed labels. IsRunning does the same on the next line.
            if (World.player.InCombat)
                sb.DrawString(Graphics.fontSmall, "In Combat", new Vector2(x, 116), Color.White);
            else
                sb.DrawString(Graphics.fontSmall, "Out Of Combat", new Vector2(x, 116), Color.White);

            y += space;
            // The movement mode is shown as Running or Walking on its own line below the combat
            // state.
            if (World.player.IsRunning)
                sb.DrawString(Graphics.fontSmall, "Running", new Vector2(x, 128), Color.White);
            else
                sb.DrawString(Graphics.fontSmall, "Walking", new Vector2(x, 128), Color.White);

            // Border to Card
            sb.Draw(Graphics.player_card_border, new Vector2(0, 0), Color.White);

            // Player Effects
            y = 150;
            x = 2;
            // Effect tooltips start at (2, 150), below the card. They are drawn after the border
            // so the border never covers them.
            DrawPlayerEffectTooltips(sb, x, y);
            
            // Level Up Button
            if (World.player.StatPointsToSpend > 0 || World.player.SkillPointsToSpend > 0)
            {
                // The level-up button appears only while stat or skill points are unspent. Hover
                // needs the mouse strictly inside the plus_button texture's bounds, so its edge
                // pixels count as outside.
                if (GameInput.MouseCurrent.X > plus_button_x &&
                    GameInput.MouseCurrent.X < plus_button_x + Graphics.plus_button.Width &&
                    GameInput.MouseCurrent.Y > plus_button_y &&
                    GameInput.MouseCurrent.Y < plus_button_y + Graphics.plus_button.Height)
                {
                    // The hover texture is drawn at the same position as the normal one.
                    sb.Draw(Graphics.plus_button_hover, new Vector2(plus_button_x, plus_button_y), Color.White);
                }
                else
                {
                    sb.Draw(Graphics.plus_button, new Vector2(plus_button_x, plus_button_y), Color.White);
                }
            }
        }
        #endregion
    }
}
