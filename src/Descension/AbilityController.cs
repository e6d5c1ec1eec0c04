/*
 * Loads a fixed-size table of ability definitions from a line-per-field text file and carries out
 * an ability when an entity uses one. Initialize must run before UseAbility: it fills ability_list
 * with fresh Ability objects, and LoadAbilities then overwrites their fields in file order.
 * UseAbility checks the attacker's energy (the stat at index 9) and then walks the ability's five
 * effect slots in order. For each slot it dispatches on the Effect code to damage, heal, apply
 * timed effects, move, summon, create an item, knock back or run weapon attacks on entities in a
 * square of tiles around the target. After every slot has run, the energy is paid, and for a
 * player attacker the move is counted and the turn controller checks whether the turn ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;

namespace Descension
{
    public static class AbilityController
    {
        /// <summary>
        /// Shared table indexed by ability number. The ability argument of UseAbility indexes it
        /// directly, so a value outside 0..ABILITY_LIST_SIZE-1 throws IndexOutOfRangeException.
        /// </summary>
        public static Ability[] ability_list = new Ability[Global.ABILITY_LIST_SIZE];

        /// <summary>
        /// Every slot is created before loading because LoadAbilities writes into the fields and
        /// nested lastAttack and Effects arrays of existing objects instead of assigning new
        /// Ability instances. Without this step the first assignment would throw a
        /// NullReferenceException, which LoadAbilities would catch and show in its message box.
        /// </summary>
        public static void Initialize()
        {
            for (int index = 0; index < Global.ABILITY_LIST_SIZE; index++)
                ability_list[index] = new Ability();
            LoadAbilities();
        }

        /// <summary>
        /// Reads Data/abilities.txt relative to the working directory. Each record is a fixed run
        /// of 51 lines. It holds name, area, energy, large icon column and row, small icon x and y,
        /// index, effect count, range, skill, skill level, target, two flags and five lastAttack
        /// flags (20 lines). Then come five effect blocks of a code plus five args (30 lines), and
        /// one separator line.
        /// </summary>
        public static void LoadAbilities()
        {
            // ReadLine returns null at end of file, and Convert.ToInt32 and Convert.ToBoolean turn
            // a null string into 0 and false, so a short file leaves trailing records zeroed
            // instead of throwing. Malformed text throws instead, which stops loading at that
            // point; records already read keep their values.
            try
            {
                using (StreamReader reader = new StreamReader("Data/abilities.txt"))
                {
                    for (int index = 0; index < Global.ABILITY_LIST_SIZE; index++)
                    {
                        ability_list[index].Name = reader.ReadLine();
                        ability_list[index].Area = Convert.ToInt32(reader.ReadLine());
                        ability_list[index].Energy = Convert.ToInt32(reader.ReadLine());
                        // Rectangle is a struct, so assigning rec to ImageLarge copies it and the
                        // same local can be refilled for ImageSmall. All four fields are set
                        // before each use, as a struct local requires.
                        Rectangle rec;
                        // The large icon is stored as a tile column and row; multiplying by 32
                        // gives pixels. For example, column 3 and row 2 give a 32x32 rectangle at
                        // (96, 64).
                        rec.X = Convert.ToInt32(reader.ReadLine()) * 32;
                        rec.Y = Convert.ToInt32(reader.ReadLine()) * 32;
                        rec.Width = 32;
                        rec.Height = 32;
                        ability_list[index].ImageLarge = rec;
                        // The small icon coordinates are used as read, without the ×32 scaling
                        // applied to the large icon; only the 32x32 size is shared.
                        rec.X = Convert.ToInt32(reader.ReadLine());
                        rec.Y = Convert.ToInt32(reader.ReadLine());
                        rec.Width = 32;
                        rec.Height = 32;
                        ability_list[index].ImageSmall = rec;
                        ability_list[index].Index = Convert.ToInt32(reader.ReadLine());
                        ability_list[index].NumEffects = Convert.ToInt32(reader.ReadLine());
                        ability_list[index].Range = Convert.ToInt32(reader.ReadLine());
                        ability_list[index].Skill = Convert.ToInt32(reader.ReadLine());
                        ability_list[index].SkillLevel = Convert.ToInt32(reader.ReadLine());
                        ability_list[index].Target = Convert.ToInt32(reader.ReadLine());
                        // Convert.ToBoolean parses "True" or "False" in any letter case with
                        // surrounding whitespace ignored; any other text throws FormatException,
                        // which the catch below reports.
                        ability_list[index].Passive = Convert.ToBoolean(reader.ReadLine());
                        ability_list[index].SkillBased = Convert.ToBoolean(reader.ReadLine());
                        // lastAttack has one flag per effect slot; UseAbility reads lastAttack[x]
                        // for slot x in the weapon-attack branches.
                        ability_list[index].lastAttack[0] = Convert.ToBoolean(reader.ReadLine());
                        ability_list[index].lastAttack[1] = Convert.ToBoolean(reader.ReadLine());
                        ability_list[index].lastAttack[2] = Convert.ToBoolean(reader.ReadLine());
                        ability_list[index].lastAttack[3] = Convert.ToBoolean(reader.ReadLine());
                        ability_list[index].lastAttack[4] = Convert.ToBoolean(reader.ReadLine());
                        // Five effect blocks are always read, whatever NumEffects holds, and
                        // UseAbility likewise walks all five slots.
                        for (int m = 0; m < 5; m++)
                        {
                            ability_list[index].Effects[m].Effect = Convert.ToInt32(reader.ReadLine());
                            for (int n = 0; n < 5; n++)
                            {
                                ability_list[index].Effects[m].Args[n] = Convert.ToInt32(reader.ReadLine());
                            }
                        }
                        // Skips the separator line between records; its content is not checked.
                        reader.ReadLine();
                    }
                    reader.Close();
                }
            }
            catch (Exception e)
            {
                // Only the exception text is shown, and the game goes on with whatever records
                // were loaded before the failure.
                MessageBox.Show(e.Message + " - Cannot Load File.");
            }
        }

        /// <summary>
        /// target_x and target_y are the centre of a square of side 2·Area+1 tiles that most
        /// branches scan; Area 1 covers the 3x3 block and Area 0 only the target tile. Slots run
        /// from 0 to 4, so damage or movement from an earlier slot is already in place when a later
        /// slot scans the area.
        /// </summary>
        public static void UseAbility(Entity attacker, int ability, int target_x, int target_y)
        {
            // The ability runs only when current energy is at least its cost. With cost 10, a pool
            // of 10 passes and a pool of 9 goes to the low-energy message, and nothing else
            // changes.
            if (!(attacker.StatCur[9] < ability_list[ability].Energy))
            {
                MessageWindow.AddMessage(attacker.Name + " uses " + ability_list[ability].Name + ".", Color.Purple);
                // Skill use is credited once per cast, before any effect resolves, and only for
                // player attackers.
                if (attacker.Player) World.player.SkillUsed(ability_list[ability].Skill, 1);
                // A slot whose Effect code matches none of the branches below does nothing.
                for (int x = 0; x < 5; x++)
                {
                    // Direct damage. Args[0] indexes the damage type used by ApplyResistance and
                    // the DamageTypeNames and DamageTypeColors tables, and Args[1]..Args[2] is the
                    // roll range. Every entity found on a covered tile rolls separately.
                    if (ability_list[ability].Effects[x].Effect == 1)
                    {
                        // When Target is 5 this branch skips the area scan, so the slot deals no
                        // damage.
                        if (ability_list[ability].Target != 5)
                        {
                            int area = ability_list[ability].Area;
                            for (int a = -area; a <= area; a++)
                            {
                                for (int b = -area; b <= area; b++)
                                {
                                    // The attacker itself takes damage if it stands inside the
                                    // area. Because of the else-if, the player is checked only on
                                    // tiles that are not the attacker's.
                                    if (attacker.LocationX == (target_x + a) && attacker.LocationY == (target_y + b))
                                    {
                                        // ApplyResistance may change the roll through ref before
                                        // it is subtracted from the stat at index 8. The hit
                                        // message is written even when the result is 0, but
                                        // floating text appears only for a positive amount.
                                        int damage = Global.Random(ability_list[ability].Effects[x].Args[1], ability_list[ability].Effects[x].Args[2]);
                                        CombatController.ApplyResistance(ref damage, ability_list[ability].Effects[x].Args[0], attacker);
                                        attacker.StatCur[8] -= damage;
                                        MessageWindow.AddMessage(attacker.Name + " hit for " + damage + " " + Global.DamageTypeNames[ability_list[ability].Effects[x].Args[0]] + " damage.", Global.DamageTypeColors[ability_list[ability].Effects[x].Args[0]]);
                                        if (damage > 0)
                                        {
                                            // Floating text for the attacker and the player is
                                            // placed at x = Map.offset_x times Map.tile_width and
                                            // y = 352. Monster text further down is placed from
                                            // the monster's map position through MapToScreenX and
                                            // MapToScreenY.
                                            BattleTextController.AddText(new BattleText("-" + damage, 0, Color.Red, (Map.offset_x * Map.tile_width), 352, DateTime.Now));
                                        }
                                    }
                                    else if (World.player.LocationX == (target_x + a) && World.player.LocationY == (target_y + b))
                                    {
                                        int damage = Global.Random(ability_list[ability].Effects[x].Args[1], ability_list[ability].Effects[x].Args[2]);
                                        CombatController.ApplyResistance(ref damage, ability_list[ability].Effects[x].Args[0], World.player);
                                        World.player.StatCur[8] -= damage;
                                        MessageWindow.AddMessage(World.player.Name + " hit for " + damage + " " + Global.DamageTypeNames[ability_list[ability].Effects[x].Args[0]] + " damage.", Global.DamageTypeColors[ability_list[ability].Effects[x].Args[0]]);
                                        if (damage > 0)
                                        {
                                            BattleTextController.AddText(new BattleText("-" + damage, 0, Color.Red, Map.offset_x * Map.tile_width, 352, DateTime.Now));
                                        }
                                    }
                                    // Monsters are checked on every tile regardless of whether the
                                    // player also stood there; the attacker was handled above.
                                    for (int c = 0; c < Map.monsters.Count; c++)
                                    {
                                        if (Map.monsters.ElementAt(c) != attacker && Map.monsters.ElementAt(c).LocationX == (target_x + a) && Map.monsters.ElementAt(c).LocationY == (target_y + b))
                                        {
                                            int damage = Global.Random(ability_list[ability].Effects[x].Args[1], ability_list[ability].Effects[x].Args[2]);
                                            CombatController.ApplyResistance(ref damage, ability_list[ability].Effects[x].Args[0], Map.monsters[c]);
                                            Map.monsters.ElementAt(c).StatCur[8] -= damage;
                                            MessageWindow.AddMessage(Map.monsters.ElementAt(c).Name + " hit for " + damage + " " + Global.DamageTypeNames[ability_list[ability].Effects[x].Args[0]] + " damage.", Global.DamageTypeColors[ability_list[ability].Effects[x].Args[0]]);
                                            if (damage > 0)
                                            {
                                                BattleTextController.AddText(new BattleText("-" + damage, 0, Color.Purple, Global.MapToScreenX(Map.monsters.ElementAt(c).LocationX), Global.MapToScreenY(Map.monsters.ElementAt(c).LocationY), DateTime.Now));
                                            }
                                            // Death is checked right after each monster's hit. The
                                            // attacker and player hits above run no such check in
                                            // this method.
                                            Map.monsters.ElementAt(c).CheckForDeath(true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (ability_list[ability].Effects[x].Effect == 5)
                    {
                        // Timed effect. One Effect is built from the slot's args (Args[0] damage
                        // type, Args[1] and Args[2] amount range, Args[3] duration, Args[4] effect
                        // type), and that same instance is handed to every entity found in the
                        // area.
                        Effect new_effect = new Effect();
                        new_effect.Spell = ability;
                        new_effect.EffectIndex = x;
                        new_effect.MinAmount = ability_list[ability].Effects[x].Args[1];
                        new_effect.MaxAmount = ability_list[ability].Effects[x].Args[2];
                        new_effect.EffectType = ability_list[ability].Effects[x].Args[4];
                        new_effect.Duration = ability_list[ability].Effects[x].Args[3];
                        // FirstTurn is one past the current turn, so with TurnNumber 7 the effect
                        // starts on turn 8.
                        new_effect.FirstTurn = TurnController.TurnNumber + 1;
                        new_effect.DamageType = ability_list[ability].Effects[x].Args[0];
                        if (ability_list[ability].Target != 5)
                        {
                            int area = ability_list[ability].Area;
                            for (int a = -area; a <= area; a++)
                            {
                                for (int b = -area; b <= area; b++)
                                {
                                    // The attacker receives the effect through AddEffectAdditive
                                    // and monsters through AddEffect. The player is handled
                                    // separately only when the attacker is not a player entity.
                                    if (attacker.LocationX == (target_x + a) && attacker.LocationY == (target_y + b))
                                        attacker.AddEffectAdditive(new_effect);
                                    if (!attacker.Player && World.player.LocationX == (target_x + a) && World.player.LocationY == (target_y + b))
                                    {
                                        World.player.AddEffectAdditive(new_effect);
                                    }
                                    for (int c = 0; c < Map.monsters.Count; c++)
                                    {
                                        if (Map.monsters.ElementAt(c).LocationX == (target_x + a) && Map.monsters.ElementAt(c).LocationY == (target_y + b))
                                        {
                                            Map.monsters.ElementAt(c).AddEffect(new_effect);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (ability_list[ability].Effects[x].Effect == 0)
                    {
                        // Heal. The attacker gains a roll from Args[1]..Args[2], capped at
                        // StatMax[8], whatever its position and the Target value. For example, 40
                        // of 50 with a roll of 15 becomes 50, and the message reports 5.
                        int area = ability_list[ability].Area;
                        int amount = Global.Random(ability_list[ability].Effects[x].Args[1], ability_list[ability].Effects[x].Args[2]);
                        int oldAmount = attacker.StatCur[8];
                        attacker.StatCur[8] += amount;
                        if (attacker.StatCur[8] > attacker.StatMax[8])
                            attacker.StatCur[8] = attacker.StatMax[8];
                        int finalAmount = attacker.StatCur[8];
                        MessageWindow.AddMessage("Player is healed for " + (finalAmount - oldAmount) + " damage.", Color.LightBlue);
                        if ((finalAmount - oldAmount) > 0)
                        {
                            BattleTextController.AddText(new BattleText("+" + (finalAmount - oldAmount), 0, Color.LightGreen, (Map.offset_x * Map.tile_width), 352, DateTime.Now));
                        }
                        // Each monster in the area then rolls its own amount, added to its stat at
                        // index 8 without the StatMax clamp applied to the attacker and without
                        // any message.
                        for (int a = -area; a <= area; a++)
                        {
                            for (int b = -area; b <= area; b++)
                            {
                                for (int c = 0; c < Map.monsters.Count; c++)
                                {
                                    if (Map.monsters.ElementAt(c).LocationX == (target_x + a) && Map.monsters.ElementAt(c).LocationY == (target_y + b))
                                    {
                                        Map.monsters.ElementAt(c).StatCur[8] += Global.Random(ability_list[ability].Effects[x].Args[1], ability_list[ability].Effects[x].Args[2]);
                                    }
                                }
                            }
                        }
                    }
                    else if (ability_list[ability].Effects[x].Effect == 4)
                    {
                        // Area effect with DamageType -1, using the same argument layout as code
                        // 5. The attacker always receives it regardless of position, and monsters
                        // in the area receive the same instance.
                        int area = ability_list[ability].Area;
                        Effect new_effect = new Effect();
                        new_effect.Spell = ability;
                        new_effect.EffectIndex = x;
                        new_effect.MinAmount = ability_list[ability].Effects[x].Args[1];
                        new_effect.MaxAmount = ability_list[ability].Effects[x].Args[2];
                        new_effect.EffectType = ability_list[ability].Effects[x].Args[4];
                        new_effect.Duration = ability_list[ability].Effects[x].Args[3];
                        new_effect.FirstTurn = TurnController.TurnNumber + 1;
                        new_effect.DamageType = -1;
                        attacker.AddEffectAdditive(new_effect);
                        for (int a = -area; a <= area; a++)
                        {
                            for (int b = -area; b <= area; b++)
                            {
                                for (int c = 0; c < Map.monsters.Count; c++)
                                {
                                    if (Map.monsters.ElementAt(c).LocationX == (target_x + a) && Map.monsters.ElementAt(c).LocationY == (target_y + b))
                                    {
                                        Map.monsters.ElementAt(c).AddEffect(new_effect);
                                    }
                                }
                            }
                        }
                    }
                    else if (ability_list[ability].Effects[x].Effect == 6)
                    {
                        // Self-only effect with a fixed amount: Args[1] sets both MinAmount and
                        // MaxAmount, Args[2] the duration and Args[3] the type. For example, args
                        // {_, 4, 3, 9, _} give amount 4 for 3 turns with effect type 9.
                        Effect new_effect = new Effect();
                        new_effect.Spell = ability;
                        new_effect.EffectIndex = x;
                        new_effect.EffectType = ability_list[ability].Effects[x].Args[3];
                        new_effect.MinAmount = ability_list[ability].Effects[x].Args[1];
                        new_effect.MaxAmount = ability_list[ability].Effects[x].Args[1];
                        new_effect.Duration = ability_list[ability].Effects[x].Args[2];
                        new_effect.FirstTurn = TurnController.TurnNumber + 1;
                        new_effect.DamageType = -1;
                        attacker.AddEffectAdditive(new_effect);
                    }
                    else if (ability_list[ability].Effects[x].Effect == 8 || ability_list[ability].Effects[x].Effect == 9)
                    {
                        // Codes 8 and 9 roll the duration once from Args[0]..Args[1], so every
                        // target shares it; Args[2] is the type and the amounts are zero. An
                        // attacker inside the area gets the effect appended straight to its
                        // effects list, while monsters go through AddEffect.
                        int area = ability_list[ability].Area;
                        Effect new_effect = new Effect();
                        new_effect.Spell = ability;
                        new_effect.EffectIndex = x;
                        new_effect.EffectType = ability_list[ability].Effects[x].Args[2];
                        new_effect.MinAmount = 0;
                        new_effect.MaxAmount = 0;
                        new_effect.Duration = Global.Random(ability_list[ability].Effects[x].Args[0], ability_list[ability].Effects[x].Args[1]);
                        new_effect.FirstTurn = TurnController.TurnNumber + 1;
                        new_effect.DamageType = -1;
                        for (int a = -area; a <= area; a++)
                        {
                            for (int b = -area; b <= area; b++)
                            {
                                if (attacker.LocationX == (target_x + a) && attacker.LocationY == (target_y + b))
                                    attacker.effects.Add(new_effect);
                                for (int c = 0; c < Map.monsters.Count; c++)
                                {
                                    if (Map.monsters.ElementAt(c).LocationX == (target_x + a) && Map.monsters.ElementAt(c).LocationY == (target_y + b))
                                    {
                                        Map.monsters.ElementAt(c).AddEffect(new_effect);
                                    }
                                }
                            }
                        }
                    }
                    else if (ability_list[ability].Effects[x].Effect == 12)
                    {
                        // Item creation needs an empty inventory slot; a point with either
                        // coordinate at -1 or below means none was found, and the slot then gets
                        // only the inventory-full message.
                        Point point = InventoryController.FindEmptyInventorySlot();
                        Item item = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);
                        if (point.X > -1 && point.Y > -1)
                        {
                            // Args[0] indexes InventoryController.item_list, Args[1] is the stack
                            // size, Args[2] and Args[4] are the pre and post values, and Args[3]
                            // gives the material after an offset.
                            item.BaseItem = ability_list[ability].Effects[x].Args[0];
                            item.StackSize = ability_list[ability].Effects[x].Args[1];
                            item.PreEnc = ability_list[ability].Effects[x].Args[2];
                            if (InventoryController.item_list[item.BaseItem].Type == Global.TYPE_WEAPON || InventoryController.item_list[item.BaseItem].Type == Global.TYPE_AMMO)
                            {
                                // Weapon and ammo types subtract 1 from Args[3] and other types
                                // subtract 23. For example, Args[3] 25 on a non-weapon item gives
                                // material 2.
                                item.Material = ability_list[ability].Effects[x].Args[3] - 1;
                            }
                            else
                            {
                                item.Material = ability_list[ability].Effects[x].Args[3] - 23;
                            }
                            item.PostEnc = ability_list[ability].Effects[x].Args[4];
                            // Rarity is calculated only after every field above is set, and then
                            // the item is placed in the attacker's inventory at the found slot.
                            item.CalcRarity();
                            attacker.InventoryItem(point.X, point.Y, item);
                        }
                        else
                        {
                            MessageWindow.AddMessage("Inventory full.", Color.Red);
                        }
                    }
                    else if (ability_list[ability].Effects[x].Effect == 13)
                    {
                        // Self-only variant of the code 8 and 9 layout: duration rolled from
                        // Args[0]..Args[1], type from Args[2], appended directly to the attacker's
                        // effects list.
                        Effect new_effect = new Effect();
                        new_effect.Spell = ability;
                        new_effect.EffectIndex = x;
                        new_effect.MinAmount = 0;
                        new_effect.MaxAmount = 0;
                        new_effect.EffectType = ability_list[ability].Effects[x].Args[2];
                        new_effect.Duration = Global.Random(ability_list[ability].Effects[x].Args[0], ability_list[ability].Effects[x].Args[1]);
                        new_effect.FirstTurn = TurnController.TurnNumber + 1;
                        new_effect.DamageType = -1;
                        attacker.effects.Add(new_effect);
                    }
                    else if (ability_list[ability].Effects[x].Effect == 11)
                    {
                        // Teleport. The previous position is saved in OldX and OldY before the
                        // move to the target tile. This branch checks neither solidity nor
                        // occupancy, and field of view and minimap are refreshed so the display
                        // follows the new position.
                        attacker.OldX = attacker.LocationX;
                        attacker.OldY = attacker.LocationY;
                        attacker.LocationX = target_x;
                        attacker.LocationY = target_y;
                        GUI.UpdatePlayerFoV();
                        GUI.UpdateMiniMap();
                    }
                    else if (ability_list[ability].Effects[x].Effect == 10)
                    {
                        // Knockback. Each monster rolls its own distance from Args[0]..Args[1] and
                        // steps away from the attacker one tile at a time. The knocked set holds
                        // monster indices, so a monster pushed onto another tile in the area is
                        // not pushed again when the scan reaches that tile.
                        int area = ability_list[ability].Area;
                        HashSet<int> knocked = new HashSet<int>();
                        for (int a = -area; a <= area; a++)
                        {
                            for (int b = -area; b <= area; b++)
                            {
                                for (int c = 0; c < Map.monsters.Count; c++)
                                {
                                    if (Map.monsters.ElementAt(c).LocationX == (target_x + a) && Map.monsters.ElementAt(c).LocationY == (target_y + b) && knocked.Add(c))
                                    {
                                        int distance = Global.Random(ability_list[ability].Effects[x].Args[0], ability_list[ability].Effects[x].Args[1]);
                                        int movement = 0;
                                        for (int y = 0; y < distance; y++)
                                        {
                                            // Each axis moves by the sign of the monster's offset
                                            // from the attacker. A monster at (5,3) with the
                                            // attacker at (2,3) gets xDir +1 and yDir 0, and
                                            // unequal offsets on both axes give a diagonal step.
                                            int xDir = 0, yDir = 0;
                                            if (Map.monsters.ElementAt(c).LocationX > attacker.LocationX)
                                                xDir++;
                                            else if (Map.monsters.ElementAt(c).LocationX < attacker.LocationX)
                                                xDir--;
                                            if (Map.monsters.ElementAt(c).LocationY > attacker.LocationY)
                                                yDir++;
                                            else if (Map.monsters.ElementAt(c).LocationY < attacker.LocationY)
                                                yDir--;
                                            // A step is allowed when the base tile is not solid,
                                            // or when a layer tile exists (index above -1) that is
                                            // not solid; && binds tighter than ||. The first
                                            // blocked step ends the push, and other creatures are
                                            // not treated as obstacles here.
                                            if (!Map.TileInfo(Map.Tile[(Map.monsters.ElementAt(c).LocationX + xDir), (Map.monsters.ElementAt(c).LocationY + yDir)]).Solid ||
                                                Map.Layer[(Map.monsters.ElementAt(c).LocationX + xDir), (Map.monsters.ElementAt(c).LocationY + yDir)] > -1 &&
                                                !Map.TileInfo(Map.Layer[(Map.monsters.ElementAt(c).LocationX + xDir), (Map.monsters.ElementAt(c).LocationY + yDir)]).Solid)
                                            {
                                                Map.monsters.ElementAt(c).LocationX += xDir;
                                                Map.monsters.ElementAt(c).LocationY += yDir;
                                                // Each successful step adds a fresh one-turn effect
                                                // of type 8 to the monster, so a push of 3 tiles
                                                // adds three such effects.
                                                Effect new_effect = new Effect();
                                                new_effect.Spell = ability;
                                                new_effect.EffectIndex = x;
                                                new_effect.EffectType = 8;
                                                new_effect.MinAmount = 0;
                                                new_effect.MaxAmount = 0;
                                                new_effect.Duration = 1;
                                                new_effect.FirstTurn = TurnController.TurnNumber + 1;
                                                new_effect.DamageType = -1;
                                                Map.monsters.ElementAt(c).AddEffect(new_effect);
                                                movement++;
                                            }
                                            else break;
                                        }
                                        // Reports the tiles actually moved, which is 0 when the
                                        // first step was blocked.
                                        MessageWindow.AddMessage(Map.monsters.ElementAt(c).Name + " knocked back " + movement + " tiles.", Color.Green);
                                    }
                                }
                            }
                        }
                    }
                    else if (ability_list[ability].Effects[x].Effect == 3)
                    {
                        // Summoning is refused while the attacker has any minion. Otherwise a
                        // Creature built from Args[0] at the target tile is added to
                        // World.player.minions.
                        if (attacker.minions.Count == 0)
                        {
                            Creature minion = new Creature(ability_list[ability].Effects[x].Args[0], target_x, target_y);
                            World.player.minions.Add(minion);
                            GUI.UpdatePlayerFoV();
                            GUI.UpdateMiniMap();
                        }
                        else
                        {
                            MessageWindow.AddMessage("You already have a summoned minion.", Color.Red);
                        }
                    }
                    else if (ability_list[ability].Effects[x].Effect == 20 || ability_list[ability].Effects[x].Effect == 21 || ability_list[ability].Effects[x].Effect == 22 || ability_list[ability].Effects[x].Effect == 23)
                    {
                        // Weapon attacks: codes 20 to 23 pick damage multipliers 1, 1.5, 2 and 3
                        // for CombatController.Attack with first argument 2. targetAttacked ends
                        // up holding only the result for the last monster attacked in scan order.
                        bool targetAttacked = false;
                        if (ability_list[ability].Target != 5)
                        {
                            int area = ability_list[ability].Area;
                            for (int a = -area; a <= area; a++)
                            {
                                for (int b = -area; b <= area; b++)
                                {
                                    for (int c = 0; c < Map.monsters.Count; c++)
                                    {
                                        if (Map.monsters.ElementAt(c).LocationX == (target_x + a) && Map.monsters.ElementAt(c).LocationY == (target_y + b))
                                        {
                                            if (ability_list[ability].Effects[x].Effect == 20)
                                                targetAttacked = CombatController.Attack(2, World.player, Map.monsters[c], true, 1f, false);
                                            else if (ability_list[ability].Effects[x].Effect == 21)
                                                targetAttacked = CombatController.Attack(2, World.player, Map.monsters[c], true, 1.5f, false);
                                            else if (ability_list[ability].Effects[x].Effect == 22)
                                                targetAttacked = CombatController.Attack(2, World.player, Map.monsters[c], true, 2f, false);
                                            else if (ability_list[ability].Effects[x].Effect == 23)
                                                targetAttacked = CombatController.Attack(2, World.player, Map.monsters[c], true, 3f, false);
                                        }
                                    }
                                }
                            }
                            // The early exit runs when no monster was attacked, or the last Attack
                            // returned false, and this slot's lastAttack flag is set. A player
                            // attacker then uses up the move and leaves the method, skipping later
                            // slots and the energy payment. A non-player attacker carries on.
                            if (!targetAttacked && ability_list[ability].lastAttack[x])
                            {
                                if (attacker.Player)
                                {
                                    World.player.MovesTaken++;
                                    TurnController.CheckForEndTurn();
                                    return;
                                }
                            }
                        }
                    }
                    else if (ability_list[ability].Effects[x].Effect == 24 || ability_list[ability].Effects[x].Effect == 25 || ability_list[ability].Effects[x].Effect == 26 || ability_list[ability].Effects[x].Effect == 27)
                    {
                        // Same scan, multipliers and early exit as codes 20 to 23, but Attack
                        // receives 1 as its first argument.
                        bool targetAttacked = false;
                        if (ability_list[ability].Target != 5)
                        {
                            int area = ability_list[ability].Area;
                            for (int a = -area; a <= area; a++)
                            {
                                for (int b = -area; b <= area; b++)
                                {
                                    for (int c = 0; c < Map.monsters.Count; c++)
                                    {
                                        if (Map.monsters.ElementAt(c).LocationX == (target_x + a) && Map.monsters.ElementAt(c).LocationY == (target_y + b))
                                        {
                                            if (ability_list[ability].Effects[x].Effect == 24)
                                                targetAttacked = CombatController.Attack(1, World.player, Map.monsters[c], true, 1f, false);
                                            else if (ability_list[ability].Effects[x].Effect == 25)
                                                targetAttacked = CombatController.Attack(1, World.player, Map.monsters[c], true, 1.5f, false);
                                            else if (ability_list[ability].Effects[x].Effect == 26)
                                                targetAttacked = CombatController.Attack(1, World.player, Map.monsters[c], true, 2f, false);
                                            else if (ability_list[ability].Effects[x].Effect == 27)
                                                targetAttacked = CombatController.Attack(1, World.player, Map.monsters[c], true, 3f, false);
                                        }
                                    }
                                }
                            }
                            if (!targetAttacked && ability_list[ability].lastAttack[x])
                            {
                                if (attacker.Player)
                                {
                                    World.player.MovesTaken++;
                                    TurnController.CheckForEndTurn();
                                    return;
                                }
                            }
                        }
                    }
                    else if (ability_list[ability].Effects[x].Effect == 28 || ability_list[ability].Effects[x].Effect == 29 || ability_list[ability].Effects[x].Effect == 30 || ability_list[ability].Effects[x].Effect == 31)
                    {
                        // Same scan, multipliers and early exit again, with 0 as the first
                        // argument to Attack.
                        bool targetAttacked = false;
                        if (ability_list[ability].Target != 5)
                        {
                            int area = ability_list[ability].Area;
                            for (int a = -area; a <= area; a++)
                            {
                                for (int b = -area; b <= area; b++)
                                {
                                    for (int c = 0; c < Map.monsters.Count; c++)
                                    {
                                        if (Map.monsters.ElementAt(c).LocationX == (target_x + a) && Map.monsters.ElementAt(c).LocationY == (target_y + b))
                                        {
                                            if (ability_list[ability].Effects[x].Effect == 28)
                                                targetAttacked = CombatController.Attack(0, World.player, Map.monsters[c], true, 1f, false);
                                            else if (ability_list[ability].Effects[x].Effect == 29)
                                                targetAttacked = CombatController.Attack(0, World.player, Map.monsters[c], true, 1.5f, false);
                                            else if (ability_list[ability].Effects[x].Effect == 30)
                                                targetAttacked = CombatController.Attack(0, World.player, Map.monsters[c], true, 2f, false);
                                            else if (ability_list[ability].Effects[x].Effect == 31)
                                                targetAttacked = CombatController.Attack(0, World.player, Map.monsters[c], true, 3f, false);
                                        }
                                    }
                                }
                            }
                            if (!targetAttacked && ability_list[ability].lastAttack[x])
                            {
                                if (attacker.Player)
                                {
                                    World.player.MovesTaken++;
                                    TurnController.CheckForEndTurn();
                                    return;
                                }
                            }
                        }
                    }
                }
                // Energy is paid only after all five slots have run, and the pool is clamped so it
                // never ends below zero.
                attacker.StatCur[9] -= ability_list[ability].Energy;
                if (attacker.StatCur[9] < 0) attacker.StatCur[9] = 0;
                // A player's move is counted once per completed cast before CheckForEndTurn
                // decides whether the turn passes. Non-player attackers do not touch the move
                // counter here.
                if (attacker.Player)
                {
                    World.player.MovesTaken++;
                    TurnController.CheckForEndTurn();
                }
            }
            else
            {
                // A failed cast spends no energy, counts no move and applies no effect.
                MessageWindow.AddMessage("Cannot use " + ability_list[ability].Name + ", energy is too low.", Color.Red);
            }
        }
    }
}
