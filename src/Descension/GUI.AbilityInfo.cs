/*
 * Draws three tooltip panels for the GUI: the details of an ability, the player's equipped item,
 * and the text for a weapon's special effect. DrawAbilityInfo reads one entry of
 * AbilityController.ability_list by index and draws the shared item_tooltip background to the left
 * of the inventory. It then writes label and value rows, plus one row per recognized effect slot,
 * moving a running y down by a fixed row height after each. DrawEquippedItem draws the same
 * background at a position the caller gives, looks up the player's equipped item for w and h, and
 * passes the stat rows on to DrawItemStats. DrawWeaponEffect writes an item's effect heading and
 * detail line, and moves the caller's y through a ref parameter so the caller's layout can
 * continue below it. Like any SpriteBatch drawing, each of these must be called between the
 * batch's Begin and End.
 */
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DungeonGenerator;
using ProjectMercury;
using ProjectMercury.Renderers;

namespace Descension
{
    public static partial class GUI
    {
        /// <summary>
        /// Renders the ability tooltip for the entry at index in AbilityController.ability_list.
        /// The index is used directly with no bounds check, so it must be valid. The entry's
        /// Effects must hold at least five elements, because all five slots are read.
        /// </summary>
        public static void DrawAbilityInfo(SpriteBatch sb, int index)
        {
            // Places the panel so that its right edge meets INVENTORY_X. For example, with
            // INVENTORY_X at 600 and a tooltip texture 200 pixels wide, the left edge sits at 400
            // and the top is level with the inventory.
            int tooltip_x = Global.INVENTORY_X - Graphics.item_tooltip.Width;
            int tooltip_y = Global.INVENTORY_Y;
            // Row height in pixels; each text row below moves start_y down by this amount, or by
            // twice it for two-line texts.
            int h = 13;
            // Text starts 5 pixels inside the panel's top-left corner, so it does not touch the
            // border of the background texture.
            int start_x = tooltip_x + 5;
            int start_y = tooltip_y + 5;

            // The source rectangle covers the whole texture, so the background is drawn at its
            // native size with no tint.
            sb.Draw(Graphics.item_tooltip, new Vector2(tooltip_x, tooltip_y),
							new Rectangle(0, 0,
								Graphics.item_tooltip.Width, Graphics.item_tooltip.Height),
							Color.White);

            // Each stat row is drawn as two columns: a bold label at start_x and its value 75
            // pixels to the right in the regular small font.
            sb.DrawString(Graphics.fontSmallBold, "Name", new Vector2(start_x, start_y), Color.White);
            sb.DrawString(Graphics.fontSmall, AbilityController.ability_list[index].Name, new Vector2(start_x + 75, start_y), Color.White);
            start_y += h;
            sb.DrawString(Graphics.fontSmallBold, "Skill", new Vector2(start_x, start_y), Color.White);
            // Skill is an index into Global.SkillNames, so it must fall within that array's range.
            sb.DrawString(Graphics.fontSmall, Global.SkillNames[AbilityController.ability_list[index].Skill], new Vector2(start_x + 75, start_y), Color.White);
            start_y += h;
            sb.DrawString(Graphics.fontSmallBold, "Level", new Vector2(start_x, start_y), Color.White);
            sb.DrawString(Graphics.fontSmall, AbilityController.ability_list[index].SkillLevel.ToString(), new Vector2(start_x + 75, start_y), Color.White);
            start_y += h;
            sb.DrawString(Graphics.fontSmallBold, "Energy", new Vector2(start_x, start_y), Color.White);
            sb.DrawString(Graphics.fontSmall, AbilityController.ability_list[index].Energy.ToString(), new Vector2(start_x + 75, start_y), Color.White);
            start_y += h;
            sb.DrawString(Graphics.fontSmallBold, "Target", new Vector2(start_x, start_y), Color.White);
            // Target is likewise an index into Global.SpellTargetNames.
            sb.DrawString(Graphics.fontSmall, Global.SpellTargetNames[AbilityController.ability_list[index].Target], new Vector2(start_x + 75, start_y), Color.White);
            start_y += h;
            sb.DrawString(Graphics.fontSmallBold, "Range", new Vector2(start_x, start_y), Color.White);
            sb.DrawString(Graphics.fontSmall, AbilityController.ability_list[index].Range.ToString(), new Vector2(start_x + 75, start_y), Color.White);
            start_y += h;
            // The second advance leaves one blank row between the stat block and the passive or
            // triggered line.
            start_y += h;
            // Both branches draw one row and advance by one row height; only the text differs.
            if (AbilityController.ability_list[index].Passive)
            {
                sb.DrawString(Graphics.fontSmall, "Passive Ability", new Vector2(start_x, start_y ), Color.White);
                start_y += h;
            }
            else
            {
                sb.DrawString(Graphics.fontSmall, "Triggered Ability", new Vector2(start_x, start_y ), Color.White);
                start_y += h ;
            }
            // Another blank row separates the passive or triggered line from the Effects heading.
            start_y += h;
            sb.DrawString(Graphics.fontSmallBold, "Effects", new Vector2(start_x, start_y), Color.White);
            start_y += h;

            // Exactly five effect slots are checked, in order. A slot whose Effect code matches no
            // branch draws nothing and does not move start_y, so unused slots leave no gaps in the
            // list.
            for (int j = 0; j < 5; j++)
            {
                string temp;
                // For code 0, Args[1] and Args[2] are shown as a "min-max" range and Args[0] is
                // not read. For example, Args[1] = 3 and Args[2] = 8 produce "Heals 3-8 damage."
                if (AbilityController.ability_list[index].Effects[j].Effect == 0)
                {
                    temp = "Heals ";
                    temp += AbilityController.ability_list[index].Effects[j].Args[1].ToString() + "-" + AbilityController.ability_list[index].Effects[j].Args[2].ToString() + " damage.";                    
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2 (start_x, start_y), Color.White );
                    start_y += h;
                }                
                else if (AbilityController.ability_list[index].Effects[j].Effect == 4)
                {                    
                    // Code 4 builds the same range text as code 0, then adds Args[3] as a number
                    // of turns.
                    temp = "Heals " + AbilityController.ability_list[index].Effects[j].Args[1].ToString() + "-" + AbilityController.ability_list[index].Effects[j].Args[2].ToString() + " damage for ";
                    temp += AbilityController.ability_list[index].Effects[j].Args[3].ToString() + " turns.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2( start_x, start_y), Color.White );
                    start_y += h;
                    
                }                
                else if (AbilityController.ability_list[index].Effects[j].Effect == 1)
                {
                    // Args[0] indexes Global.DamageTypeNames to name the damage type, and Args[1]
                    // and Args[2] give the range. For example, 2 and 6 produce "Causes 2-6 <type
                    // name> damage."
                    temp = "Causes " + AbilityController.ability_list[index].Effects[j].Args[1].ToString() + "-" + AbilityController.ability_list[index].Effects[j].Args[2].ToString() + " " + Global.DamageTypeNames[AbilityController.ability_list[index].Effects[j].Args[0]] + " damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h;
                    
                }                
                else if (AbilityController.ability_list[index].Effects[j].Effect == 5)
                {
                    // Code 5 is the damage text of code 1 with a duration taken from Args[3]
                    // added.
                    temp = "Causes " + AbilityController.ability_list[index].Effects[j].Args[1].ToString() + "-" + AbilityController.ability_list[index].Effects[j].Args[2].ToString() + " " + Global.DamageTypeNames[AbilityController.ability_list[index].Effects[j].Args[0]] + " damage for " + AbilityController.ability_list[index].Effects[j].Args[3].ToString() + " turns.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2( start_x, start_y), Color.White );
                    start_y += h;                    
                }                
                else if (AbilityController.ability_list[index].Effects[j].Effect == 6)
                {
                    temp = "Raises ";
                    // Args[2] decides the wording: zero or more appends "for N turns", and exactly
                    // -1 omits the duration. Any value below -1 matches neither branch, so the row
                    // shows only "Raises ". Args[0] indexes Global.StatNamesLong and Args[1] is
                    // the amount.
                    if (AbilityController.ability_list[index].Effects[j].Args[2] > -1 )
                    {
                        temp += Global.StatNamesLong[AbilityController.ability_list[index].Effects[j].Args[0]] + " by " + AbilityController.ability_list[index].Effects[j].Args[1].ToString() + " for " + AbilityController.ability_list[index].Effects[j].Args[2].ToString() + " turns.";                                       
                    }
                    else if (AbilityController.ability_list[index].Effects[j].Args[2] == -1)
                    {
                        temp += Global.StatNamesLong[AbilityController.ability_list[index].Effects[j].Args[0]] + " by " + AbilityController.ability_list[index].Effects[j].Args[1].ToString() + ".";                                        
                    }
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2( start_x, start_y), Color.White );
                    start_y += h;                    
                }                
                else if (AbilityController.ability_list[index].Effects[j].Effect == 7)
                {
                    // Code 7 has no branch without a duration, so Args[2] is always printed as
                    // turns, even when it is -1.
                    temp = "Lowers " + Global.StatNamesLong[AbilityController.ability_list[index].Effects[j].Args[0]] + " by " + AbilityController.ability_list[index].Effects[j].Args[1].ToString() + " for " + AbilityController.ability_list[index].Effects[j].Args[2].ToString() + " turns.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2( start_x, start_y), Color.White );
                    start_y += h;
                }                
                else if (AbilityController.ability_list[index].Effects[j].Effect == 8)
                {
                    // For codes 8, 9 and 10, Args[0] and Args[1] form the range. Concatenation
                    // turns the integer values into text without explicit ToString calls.
                    temp = "Stuns the target for  " + AbilityController.ability_list[index].Effects[j].Args[0] + "-" + AbilityController.ability_list[index].Effects[j].Args[1] + " turns.";                    
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 9)
                {
                    temp = "Roots the target for  " + AbilityController.ability_list[index].Effects[j].Args[0] + "-" + AbilityController.ability_list[index].Effects[j].Args[1] + " turns.";                    
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 10)
                {
                    temp = "Knocks the target back  " + AbilityController.ability_list[index].Effects[j].Args[0] + "-" + AbilityController.ability_list[index].Effects[j].Args[1] + " squares.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 11)
                {
                    // Code 11 reads no effect arguments; the distance shown is the ability's own
                    // Range.
                    temp = "Teleports the target up to " + AbilityController.ability_list[index].Range + " squares.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 3)
                {
                    // Args[0] indexes CreatureController.monster_info to get the summoned
                    // creature's name, and Args[1] and Args[2] give the range of turns.
                    temp = "Summons a " + CreatureController.monster_info[AbilityController.ability_list[index].Effects[j].Args[0]].Name + " for " + AbilityController.ability_list[index].Effects[j].Args[1] + "-" + AbilityController.ability_list[index].Effects[j].Args[2] + " turns.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 12)
                {
                    // temp starts empty, so when the count in Args[1] is zero or negative an empty
                    // string is drawn. The row advance below still runs in that case.
                    temp = "";
                    if (AbilityController.ability_list[index].Effects[j].Args[1] > 1)
                    {
                        // A temporary Item is built from Args[0], Args[3], Args[2] and Args[4]
                        // only to read its name through GetItemName(false). The plural adds "s" to
                        // that name. For example, Args[1] = 3 produces "Summons 3 <name>s."
                        temp = "Summons " + AbilityController.ability_list[index].Effects[j].Args[1] + " " + new Item(AbilityController.ability_list[index].Effects[j].Args[0], AbilityController.ability_list[index].Effects[j].Args[3], 0, AbilityController.ability_list[index].Effects[j].Args[2], AbilityController.ability_list[index].Effects[j].Args[4], 0, 0, -1, -1, false).GetItemName(false) + "s.";
                    }
                    else if (AbilityController.ability_list[index].Effects[j].Args[1] == 1)
                    {
                        temp = "Summons a " + new Item(AbilityController.ability_list[index].Effects[j].Args[0], AbilityController.ability_list[index].Effects[j].Args[3], 0, AbilityController.ability_list[index].Effects[j].Args[2], AbilityController.ability_list[index].Effects[j].Args[4], 0, 0, -1, -1, false).GetItemName(false) + ".";
                    }
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h;

                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 13)
                {
                    // Args[0] and Args[1] are shown as the range of turns the flight lasts.
                    temp = "Allows the player to fly for " + AbilityController.ability_list[index].Effects[j].Args[0] + "-" + AbilityController.ability_list[index].Effects[j].Args[1] + " turns.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h;

                }

                else if (AbilityController.ability_list[index].Effects[j].Effect == 20)
                {
                    // Codes 20 to 31 are fixed texts with no arguments. The embedded newline makes
                    // DrawString render two lines, so start_y moves by 2 * 13 = 26 to clear both.
                    temp = "Perform a melee attack with current weapon,\ncausing normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 21)
                {
                    temp = "Perform a melee attack with current weapon,\ncausing +50% normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 22)
                {
                    temp = "Perform a melee attack with current weapon,\ncausing +100% normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 23)
                {
                    temp = "Perform a melee attack with current weapon,\ncausing +200% normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 24)
                {
                    // Codes 24 to 27 repeat the melee scale for ranged attacks (normal, +50%,
                    // +100%, +200%), and codes 28 to 31 repeat it for thrown attacks.
                    temp = "Perform a ranged attack with current weapon,\ncausing normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 25)
                {
                    temp = "Perform a ranged attack with current weapon,\ncausing +50% normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 26)
                {
                    temp = "Perform a ranged attack with current weapon,\ncausing +100% normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 27)
                {
                    temp = "Perform a ranged attack with current weapon,\ncausing +200% normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 28)
                {
                    temp = "Perform a thrown attack with current weapon,\ncausing normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 29)
                {
                    temp = "Perform a thrown attack with current weapon,\ncausing +50% normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 30)
                {
                    temp = "Perform a thrown attack with current weapon,\ncausing +100% normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }
                else if (AbilityController.ability_list[index].Effects[j].Effect == 31)
                {
                    temp = "Perform a thrown attack with current weapon,\ncausing +200% normal damage.";
                    sb.DrawString(Graphics.fontSmall, temp, new Vector2(start_x, start_y), Color.White);
                    start_y += h*2;
                }

            }
        }

        /// <summary>
        /// Draws the equipped-item panel with its top-left corner at start_x, start_y. The w and h
        /// parameters only select the item through World.player.EquippedItem. The row height is the
        /// separate local item_h, not the h parameter.
        /// </summary>
        public static void DrawEquippedItem(SpriteBatch sb, int start_x, int start_y, int w, int h)
        {

            int item_h = 13;

            int start_item_x = start_x + 5;
            int start_item_y = start_y + 5;
            // BaseItem is an index into InventoryController.item_list, and that entry's Type is
            // passed on to DrawItemStats. EquippedItem(w, h) is called here and again when
            // DrawItemStats is called.
            int equip_index = World.player.EquippedItem(w, h).BaseItem;
            int type = InventoryController.item_list[equip_index].Type;

            sb.Draw(Graphics.item_tooltip, new Vector2(start_x, start_y),
							new Rectangle(0, 0,
								Graphics.item_tooltip.Width, Graphics.item_tooltip.Height),
							Color.White);

            sb.DrawString(Graphics.fontSmall, "Equipped Item", new Vector2(start_item_x, start_item_y), Color.White);
            start_item_y += item_h;

            // The stats start 5 pixels below the header row. DrawItemStats receives both the
            // base-item index and the equipped item instance, and it draws everything after the
            // header.
            DrawItemStats(sb, start_item_x, start_item_y + 5, item_h, equip_index, type, World.player.EquippedItem(w, h));
        }
        

        /// <summary>
        /// Moves y down 2 * space, draws the effect name, moves down one more space, then draws the
        /// detail line at that y. y is not advanced after the detail line, so the caller must step
        /// past it before drawing anything else. index must be valid in item_list.
        /// </summary>
        public static void DrawWeaponEffect(SpriteBatch sb, int index, int space, ref int x, ref int y)
        {            
            y += space * 2;
            // EffectType indexes Global.WeaponEffectNames, so every effect type draws a heading.
            // Types with no branch below leave temp empty and draw no detail line.
            sb.DrawString(Graphics.fontSmall, "Effect: " + Global.WeaponEffectNames[InventoryController.item_list[index].EffectType], new Vector2 (x, y), Color.White);
            y += space;
            string temp = "";
            // Most effects begin with TriggerChance shown as a percentage. For the three
            // reduce-AC, reduce-Dmg and reduce-DR debuffs and the reduce-HR one, EffectArg[0]
            // indexes Global.DebuffTypeNames and EffectArg[1] is the number of turns. For example,
            // TriggerChance 15 and EffectArg[1] 3 give "15% Reduce AC by <name> for 3 turns."
            if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.AC_DEBUFF)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Reduce AC by " + Global.DebuffTypeNames[InventoryController.item_list[index].EffectArg[0]] + " for " + InventoryController.item_list[index].EffectArg[1] + " turns.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.AC_MOD)
            {
                // AC_MOD is the only branch with no trigger chance; EffectArg[0] is shown as a
                // flat bonus that lasts while the item is equipped.
                temp = "AC increased by " + InventoryController.item_list[index].EffectArg[0] + " while equipped.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.AE_ATTACK)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% AE Attack.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.AE_ATTACK_BLEED)
            {
                // The area and frontal attack variants with bleed, knockback or stun read only
                // EffectArg[0], shown as turns or as tiles.
                temp = InventoryController.item_list[index].TriggerChance + "% AE Attack + Bleed for " + InventoryController.item_list[index].EffectArg[0] + " turns.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.AE_ATTACK_KNOCKBACK)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% AE Attack + knockback " + InventoryController.item_list[index].EffectArg[0] + " tiles.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.AE_ATTACK_STUN)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% AE Attack + stun for " + InventoryController.item_list[index].EffectArg[0] + " turns.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.BLEED)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Bleed - dmg/dur damage for " + InventoryController.item_list[index].EffectArg[0] + " turns.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.DAMAGE_DEBUFF)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Reduce Dmg by " + Global.DebuffTypeNames[InventoryController.item_list[index].EffectArg[0]] + " for " + InventoryController.item_list[index].EffectArg[1] + " turns.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.DR_DEBUFF)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Reduce DR by " + Global.DebuffTypeNames[InventoryController.item_list[index].EffectArg[0]] + " for " + InventoryController.item_list[index].EffectArg[1] + " turns.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.FRONTAL_ATTACK)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Frontal Attack.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.FRONTAL_ATTACK_BLEED)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Frontal Attack + Bleed for " + InventoryController.item_list[index].EffectArg[0] + " turns.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.FRONTAL_ATTACK_KNOCKBACK)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Frontal Attack + knockback " + InventoryController.item_list[index].EffectArg[0] + " tiles.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.FRONTAL_ATTACK_STUN)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Frontal Attack + stun for " + InventoryController.item_list[index].EffectArg[0] + " turns.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.HR_DEBUFF)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Reduce HR by " + Global.DebuffTypeNames[InventoryController.item_list[index].EffectArg[0]] + " for " + InventoryController.item_list[index].EffectArg[1] + " turns.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.KILLING_BLOW)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Instantly kill non Elite/Boss.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.KNOCKBACK)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Knockback " + InventoryController.item_list[index].EffectArg[0] + " tiles.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.PIERCE_ATTACK_2)
            {
                // The pierce variants show per-tile percentages in parentheses: one value from
                // EffectArg[0] for two tiles, and values from EffectArg[0] and EffectArg[1] for
                // three tiles.
                temp = InventoryController.item_list[index].TriggerChance + "% Pierce Attack 2 tiles(" + InventoryController.item_list[index].EffectArg[0] + "%)";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.PIERCE_ATTACK_3)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Pierce Attack 3 tiles(" + InventoryController.item_list[index].EffectArg[0] + "%, " + InventoryController.item_list[index].EffectArg[1] + "%)";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.SKIP_TURN)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Skip a turn.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.SPEED_BOOST)
            {
                // SPEED_BOOST reverses the argument order used by the debuffs: EffectArg[1] is the
                // amount and EffectArg[0] is the number of turns.
                temp = InventoryController.item_list[index].TriggerChance + "% Increase AS by " + InventoryController.item_list[index].EffectArg[1] + " for " + InventoryController.item_list[index].EffectArg[0] + " turns.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }
            else if (InventoryController.item_list[index].EffectType == (int)Global.WEAPON_EFFECT.STUN)
            {
                temp = InventoryController.item_list[index].TriggerChance + "% Stun for " + InventoryController.item_list[index].EffectArg[0] + " turns.";
                sb.DrawString(Graphics.fontSmall, temp, new Vector2(x, y), Color.White);
            }            

        }
    }
}
