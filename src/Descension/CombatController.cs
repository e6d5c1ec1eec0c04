/*
 * Resolves combat between the player and monsters with static helpers that read and write shared
 * global state: World.player, Map.monsters, InventoryController.item_list and
 * TurnController.TurnNumber. A player action enters through PlayerDetermineAttackType or
 * PlayerThrowPotion. The former picks an attack type from the main-hand item and the ammo slot,
 * then calls Attack, which rolls hit location, to-hit and defense and branches into Fumble,
 * CriticalHit or a normal damage roll. When the attacker is the player, Attack then runs
 * ApplyWeaponEffect, PlayerCheckWeaponSkill and CheckAmmo, checks the defender for death and
 * advances the turn. Monster turns go through MonsterUseAbility, which uses CanSee and an energy
 * check to decide whether each ability fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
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
    /// <summary>
    /// Manages combat rolls and effects between Creatures/Players
    /// </summary>
    public static class CombatController
    {
        /// <summary>
        /// Resolves a thrown potion against a monster as one opposed roll; on a hit the potion's
        /// item stats decide whether it heals or harms. Item Stat[0] is the index of the monster
        /// stat to change, and Stat[1] and Stat[2] bound the amount. The method always returns
        /// true, so a miss still counts as a completed action for the caller.
        /// </summary>
        public static bool PlayerThrowPotion(int defender, bool click_attack)
        {
            // Opposed rolls: the player's StatCur[10] is the low end of the to-hit roll and the
            // monster's StatCur[14] is the low end of its defense roll, each capped at 100 plus
            // level. For example, a player with StatCur[10] = 30 at level 2 rolls between 30 and
            // 102.
            int to_hit_roll = Global.Random(World.player.StatCur[10], 100 + World.player.Level);
            int defend_roll = Global.Random(Map.monsters.ElementAt(defender).StatCur[14], 100 + Map.monsters.ElementAt(defender).Level);
            int damage = 0;

            // A tie goes to the thrower, because the comparison uses greater-or-equal.
            if (to_hit_roll >= defend_roll)
            {

                // The order of the two bounds picks the branch. When Stat[2] is above Stat[1] the
                // potion restores the stat; otherwise the amount is rolled with the bounds swapped
                // and added as it stands.
                if (InventoryController.item_list[World.player.PotionToThrow].Stat[2] > InventoryController.item_list[World.player.PotionToThrow].Stat[1])
                {
                    damage = Global.Random(InventoryController.item_list[World.player.PotionToThrow].Stat[1],
                        InventoryController.item_list[World.player.PotionToThrow].Stat[2]);

                    // The value before the change is kept so that the message reports the gain
                    // actually applied once the cap below has been enforced.
                    int before = Map.monsters.ElementAt(World.player.CurrentTarget).StatCur[InventoryController.item_list[World.player.PotionToThrow].Stat[0]];
                    Map.monsters.ElementAt(World.player.CurrentTarget).StatCur[InventoryController.item_list[World.player.PotionToThrow].Stat[0]] += damage;

                    // The healed stat is clamped to the monster's StatMax for the same index. For
                    // example, current 15, max 20 and a roll of 8 first give 23, which is cut back
                    // to 20.
                    if (Map.monsters.ElementAt(World.player.CurrentTarget).StatCur[InventoryController.item_list[World.player.PotionToThrow].Stat[0]] > Map.monsters.ElementAt(World.player.CurrentTarget).StatMax[InventoryController.item_list[World.player.PotionToThrow].Stat[0]])
                    {
                        Map.monsters.ElementAt(World.player.CurrentTarget).StatCur[InventoryController.item_list[World.player.PotionToThrow].Stat[0]] = Map.monsters.ElementAt(World.player.CurrentTarget).StatMax[InventoryController.item_list[World.player.PotionToThrow].Stat[0]];
                    }
                    int after = Map.monsters.ElementAt(World.player.CurrentTarget).StatCur[InventoryController.item_list[World.player.PotionToThrow].Stat[0]];
                    // The reported amount is after minus before, so the clamped example above
                    // reports 5 rather than 8.
                    MessageWindow.AddMessage(Map.monsters.ElementAt(World.player.CurrentTarget).Name + " healed for " + (after - before).ToString() + " damage.", Microsoft.Xna.Framework.Color.Green);
                    // Floating green text appears only when something was actually restored; a
                    // monster already at its maximum gets the chat message but no "+0" popup.
                    if ((after - before) > 0)
                        BattleTextController.AddText(new BattleText("+" + (after - before).ToString(), 0, Microsoft.Xna.Framework.Color.Green, Global.MapToScreenX(Map.monsters.ElementAt(defender).LocationX), Global.MapToScreenY(Map.monsters.ElementAt(defender).LocationY), DateTime.Now));
                }
                else
                {
                    // The harmful branch passes Stat[2] as the low bound and Stat[1] as the high
                    // bound. The roll is added to the stat, so a negative roll lowers it.
                    damage = Global.Random(InventoryController.item_list[World.player.PotionToThrow].Stat[2], InventoryController.item_list[World.player.PotionToThrow].Stat[1]);
                    Map.monsters.ElementAt(World.player.CurrentTarget).StatCur[InventoryController.item_list[World.player.PotionToThrow].Stat[0]] += damage;
                    // Math.Abs keeps the message positive whatever the sign of the rolled amount.
                    MessageWindow.AddMessage(Map.monsters.ElementAt(World.player.CurrentTarget).Name + " takes " + Math.Abs(damage).ToString() + " points damage.", Microsoft.Xna.Framework.Color.Red);
                    if (damage > 0)
                        BattleTextController.AddText(new BattleText("-" + damage.ToString(), 0, Microsoft.Xna.Framework.Color.Red, Global.MapToScreenX(Map.monsters.ElementAt(defender).LocationX), Global.MapToScreenY(Map.monsters.ElementAt(defender).LocationY), DateTime.Now));

                }
            }
            else
            {
                // On a miss no stat is touched; only the message is logged.
                MessageWindow.AddMessage("You throw " + InventoryController.item_list[World.player.PotionToThrow].Name + " but miss.", Microsoft.Xna.Framework.Color.Red);
            }
            return true;
        }
        /// <summary>
        /// Determines if a player attack is with a weapon, ranged_weapon, or natural_weapon.
        /// Determins if a player has ammo if either is a ranged weapon, and calls attack if appropraite.
        /// </summary>
        /// <param name="defender"></param>
        /// <param name="click_attack"></param>
        /// <returns></returns>
        public static bool PlayerDetermineAttackType(Entity defender, bool click_attack)
        {
            // Only the main-hand slot, EquippedItem(0, 0), decides the attack type. Its item's
            // Ranged flag separates ranged attacks from everything else.
            if (InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Ranged)
            {
                // Ranged items with Skill 9 go through attack type 0. With that type CheckAmmo
                // lowers the weapon's own stack, so the thrown item is used up instead of ammo.
                if (InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Skill == 9)
                {
                    //throwing
                    Attack(0, World.player, defender, click_attack, 1.0f, true);
                    return true;
                }
                // Stat[7] of the weapon marks whether it uses ammo. A value of 0 means no ammo is
                // needed; a positive value needs a nonzero stack in the ammo slot, EquippedItem(1,
                // 0).
                if (InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Stat[7] == 0 ||
                    (InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Stat[7] > 0 &&
                     World.player.EquippedItem(1, 0).StackSize > 0))
                {
                    Attack(1, World.player, defender, click_attack, 1.0f, true);
                    return true;
                }
                else
                {
                    // When ammo is missing no Attack call is made, so no turn is spent and no roll
                    // happens; the method returns false to tell the caller.
                    MessageWindow.AddMessage("Cannot attack, out of ammo.", Microsoft.Xna.Framework.Color.Red);
                    if (!click_attack)
                    {
                        // For a non-click attack the player's position is put back to OldX/OldY,
                        // so the failed attack does not leave the player standing on a new tile.
                        World.player.LocationX = World.player.OldX;
                        World.player.LocationY = World.player.OldY;
                    }

                    return false;
                }
            }
            else
            {

                // Any non-ranged main-hand item, or none, resolves as attack type 2.
                // PlayerCheckWeaponSkill later checks whether a real weapon was equipped for that
                // type.
                Attack(2, World.player, defender, click_attack, 1.0f, true);
                return true;
            }

        }
        /// <summary>
        /// Performs the actual attack, checks to see if it hit, applys damage, and checks for death/kill
        /// </summary>
        /// <param name="attack_type">WEAPON, RANGED_WEAPON, or NATURAL_WEAPON</param>
        /// <param name="attacker">creature initiating the attack</param>
        /// <param name="defender">creature being attacked</param>
        /// <param name="click_attack">did player click to attack</param>
        /// <param name="damage_mod">if there is a damage modifier such as headshot</param>
        /// <param name="move_added">should the attack add a turn for player</param>
        /// <returns></returns>
        public static bool Attack(int attack_type, Entity attacker, Entity defender, bool click_attack, float damage_mod, bool move_added)
        {
            // hit does two jobs. First it records whether the attacker is able to attack at all
            // (ammo or weapon stack), and then it is overwritten with the outcome of the roll,
            // which becomes the return value.
            bool hit = false;
            int damage = 0;
            bool critical = false;
            int roll = 0;
            int defendRoll = 0;
            int hit_location = 0;

            // targets only ever holds the defender in this method. The hit location, to-hit roll
            // and defense roll are drawn next, before any readiness check, and the defense roll
            // uses the chosen location's armor_class as its low bound.
            List<Entity> targets = new List<Entity>();

            //get random hit_location
            hit_location = Global.Random(0, defender.hit_locations.Count - 1);

            //calc hit roll
            roll = Global.Random(attacker.StatCur[10], (100 + attacker.Level));

            //calc defense roll
            defendRoll = Global.Random(defender.hit_locations[hit_location].armor_class, (100 + defender.Level));

            // Readiness by attack type: 1 is ranged and needs ammo, 0 is a weapon that needs a
            // nonzero stack, and 2 always passes. Monsters pass every check. With any other
            // attack_type value, hit stays false and nothing further happens.
            if (attack_type == 1)
            {
                //ranged_weapon...check ammo
                if (attacker.Player)
                {
                    // Same ammo rule as PlayerDetermineAttackType. Either the weapon needs no ammo
                    // (Stat[7] is 0) or the ammo slot still has items.
                    if ((InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].Stat[7] > 0 && attacker.EquippedItem(1, 0).StackSize > 0) || (InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].Stat[7] == 0))
                        hit = true;
                    else
                    {
                        hit = false;
                        MessageWindow.AddMessage("Cannot attack, out of ammo.", Microsoft.Xna.Framework.Color.Red);
                    }
                }
                else
                    hit = true;
            }
            else if (attack_type == 0)
            {
                //weapon...check durability
                if (attacker.Player)
                {
                    // For type 0 the main-hand item's own stack must be above zero, since
                    // CheckAmmo takes one from it on each attack.
                    if (attacker.EquippedItem(0, 0).StackSize > 0)
                        hit = true;
                    else
                    {
                        hit = false;
                        MessageWindow.AddMessage("Cannot attack, out of weapons.", Microsoft.Xna.Framework.Color.Red);
                    }
                }
                else
                    hit = true;
            }
            else if (attack_type == 2)
            {
                //natural weapon
                hit = true;
            }
            //compare rolls
            if (hit)
            {
                // A fumble happens when the attack roll lands exactly on its lower bound,
                // StatCur[10]. For example, with StatCur[10] = 20 a roll of 20 fumbles even if it
                // would have beaten the defense roll. This test comes before the hit comparison.
                if (roll == attacker.StatCur[10])
                {
                    //Fumble
                    hit = false;
                    Fumble(attacker);
                }
                else if (roll >= defendRoll)
                {
                    //hit
                    //roll for critical
                    if (Global.Random(1, 100) <= World.player.StatCur[36])
                    {
                        // The critical chance is read from World.player.StatCur[36] whatever the
                        // attacker is. Only a player attacker gets critical damage; a non-player
                        // attacker that passes this roll deals no damage and the attack returns
                        // false.
                        if (attacker.Player)
                        {
                            //crit hit
                            hit = true;
                            critical = true;
                            // CriticalHit fills damage through its ref parameter and already
                            // subtracts it from the defender. The weapon effect and skill check
                            // then run just as on a normal hit.
                            CriticalHit(attacker, defender, ref damage, roll, damage_mod);
                            ApplyWeaponEffect(attacker, defender, damage, click_attack);
                            PlayerCheckWeaponSkill(attack_type);
                        }
                        else
                        {
                            hit = false;
                        }
                    }
                    else
                    {
                        //normal hit
                        hit = true;
                        // With only the defender in the list the loop body runs once. Damage is
                        // rolled inside the loop, so each target would get its own roll.
                        targets.Add(defender);

                        for (int i = 0; i < targets.Count; i++)
                        {
                            // Base damage is rolled between the attacker's StatCur[12] and
                            // StatCur[13] and scaled by damage_mod, with the cast truncating. For
                            // example, a roll of 7 with damage_mod 1.5 gives 10.
                            damage = (int)(Global.Random(attacker.StatCur[12], attacker.StatCur[13]) * damage_mod);
                            int after_damage = damage - defender.hit_locations[hit_location].damage_reduction;
                            // amount_reduced is after_damage minus damage, worked out before the
                            // clamp. With damage 7 and reduction 10 it is -3, while after_damage
                            // is then raised to 0, so armor never heals.
                            int amount_reduced = after_damage - damage;
                            if (after_damage < 0) after_damage = 0;
                            // StatCur[8] is the stat that the death check below reads. Only the
                            // reduced, clamped amount is taken off.
                            defender.StatCur[8] -= after_damage;

                            if (attacker.Player) MessageWindow.AddMessage("You hit(" + roll.ToString() + " vs " + defendRoll.ToString() + ") in the " + defender.hit_locations[hit_location].name + " for " + (after_damage).ToString() + "(" + amount_reduced + ") damage.", Microsoft.Xna.Framework.Color.Green);
                            else MessageWindow.AddMessage("The " + attacker.Name + " hits(" + roll.ToString() + " vs " + defendRoll.ToString() + ") you in the " + defender.hit_locations[hit_location].name + " for " + (after_damage).ToString() + "(" + amount_reduced + ") damage.", Microsoft.Xna.Framework.Color.Red);


                        }
                        // Weapon effects and skill gains apply only to player attacks.
                        // ApplyWeaponEffect gets the pre-reduction damage value, which the bleed
                        // effect spreads over its duration.
                        if (attacker.Player)
                        {
                            ApplyWeaponEffect(attacker, defender, damage, click_attack);
                            PlayerCheckWeaponSkill(attack_type);
                        }

                    }
                }
                else
                {
                    //miss
                    hit = false;

                    // A miss only logs a message. The bookkeeping below still runs.
                    if (attacker.Player) MessageWindow.AddMessage("You miss(" + roll.ToString() + " vs " + defendRoll.ToString() + ") the " + defender.Name + ".", Microsoft.Xna.Framework.Color.Green);
                    else MessageWindow.AddMessage("The " + attacker.Name + "s' attack(" + roll.ToString() + " vs " + defendRoll.ToString() + ") missed you.", Microsoft.Xna.Framework.Color.Red);
                }
                // The same position restore as in PlayerDetermineAttackType. It runs after hits,
                // misses and fumbles alike, so a bump attack never moves the player.
                if (attacker.Player)
                {
                    if (!click_attack)
                    {
                        attacker.LocationX = attacker.OldX;
                        attacker.LocationY = attacker.OldY;
                    }
                }
                // Floating text style 0 in white marks normal hits and style 1 in orange marks
                // criticals. Nothing is shown when damage is zero, for example when a fumble or
                // miss left damage at 0.
                if (!critical)
                {
                    if (hit && damage > 0)
                        BattleTextController.AddText(new BattleText("-" + damage.ToString(), 0, Microsoft.Xna.Framework.Color.White, Global.MapToScreenX(defender.LocationX), Global.MapToScreenY(defender.LocationY), DateTime.Now));
                }
                else if (critical)
                {
                    if (hit && damage > 0)
                        BattleTextController.AddText(new BattleText("-" + damage.ToString(), 1, Microsoft.Xna.Framework.Color.Orange, Global.MapToScreenX(defender.LocationX), Global.MapToScreenY(defender.LocationY), DateTime.Now));
                }

                // This block runs for every player attack that passed the readiness check,
                // including misses and fumbles. Ammo or thrown items are used up and the turn
                // advances whether or not the blow landed.
                if (attacker.Player)
                {
                    // CheckAmmo fires the projectile visual and uses ammo or the thrown item
                    // according to attack_type. It does nothing for type 2.
                    CheckAmmo(attacker, defender, attack_type);
                    // The death check fires at zero or below, so a KILLING_BLOW effect that set
                    // StatCur[8] to exactly 0 is caught here as well.
                    if (!(defender.StatCur[8] > 0))
                    {
                        defender.CheckForDeath(true);
                    }
                    // move_added lets callers resolve extra attacks without spending a move. When
                    // true, one move is counted and TurnController decides whether the turn ends.
                    if (move_added)
                    {
                        World.player.MovesTaken += 1;
                        TurnController.CheckForEndTurn();
                    }

                }

            }
            // true only when damage was dealt by a normal hit or a player critical. Fumbles,
            // misses, monster criticals and failed readiness return false.
            return hit;
        }

        /// <summary>
        /// Takes the defender's resistance stat for the given damage type off damage in place.
        /// Types 3 to 10 read StatCur at the type plus 15, so type 3 reads 18 and type 10 reads 25.
        /// Any other type leaves damage unchanged apart from the clamp below. For example, type 3
        /// damage 10 against StatCur[18] = 4 leaves 6.
        /// </summary>
        public static void ApplyResistance(ref int damage, int damage_type, Entity defender)
        {
            switch (damage_type)
            {
                case 7:
                    damage -= defender.StatCur[22];
                    break;
                case 3:
                    damage -= defender.StatCur[18];
                    break;
                case 6:
                    damage -= defender.StatCur[21];
                    break;
                case 4:
                    damage -= defender.StatCur[19];
                    break;
                case 10:
                    damage -= defender.StatCur[25];
                    break;
                case 5:
                    damage -= defender.StatCur[20];
                    break;
                case 8:
                    damage -= defender.StatCur[23];
                    break;
                case 9:
                    damage -= defender.StatCur[24];
                    break;
            }

            // Resistance can only lower damage to zero, never turn it into healing. A negative
            // damage value passed in for an unmatched type also ends at 0.
            if (damage < 0) damage = 0;
        }

        /// <summary>
        /// Picks one of four fumble outcomes at random for the attacker. Three of them add timed
        /// effects through AddEffectAdditive and one deals direct self-damage. Every effect starts
        /// on the next turn, so the fumble does not change the action already being resolved.
        /// </summary>
        public static void Fumble(Entity attacker)
        {
            int duration = 0;
            Effect effect;
            switch (Global.Random(1, 4))
            {
                case 1:
                    //loss of grip.  Lose armor bonus, chance to drop weapon.
                    duration = Global.Random(2, 4);
                    if (attacker.Player) MessageWindow.AddMessage("Fumble! You lose your grip on your weapon.", Microsoft.Xna.Framework.Color.Orange);
                    else MessageWindow.AddMessage("Fumble! " + attacker.Name + " loses their grip on their weapon.", Microsoft.Xna.Framework.Color.Orange);
                    effect = new Effect();
                    effect.Spell = -1;
                    effect.EffectIndex = 7;
                    // The two effects of case 1 carry the negated current damage bounds. With
                    // StatCur[12] = 3 and StatCur[13] = 9, the modifiers are -9 on max damage and
                    // -3 on min damage, both lasting the same rolled 2 to 4 turns.
                    effect.MinAmount = -attacker.StatCur[13];
                    effect.MaxAmount = -attacker.StatCur[13];
                    effect.EffectType = (int)Global.EFFECT.MAX_DMG_MOD;
                    effect.Duration = duration;
                    effect.FirstTurn = TurnController.TurnNumber + 1;
                    effect.DamageType = 0;
                    attacker.AddEffectAdditive(effect);


                    // A fresh Effect object is made for the second modifier so that the first one,
                    // already handed to the attacker, is not altered.
                    effect = new Effect();
                    effect.Spell = -1;
                    effect.EffectIndex = 7;
                    effect.MinAmount = -attacker.StatCur[12];
                    effect.MaxAmount = -attacker.StatCur[12];
                    effect.EffectType = (int)Global.EFFECT.MIN_DMG_MOD;
                    effect.Duration = duration;
                    effect.FirstTurn = TurnController.TurnNumber + 1;
                    effect.DamageType = 0;
                    attacker.AddEffectAdditive(effect);
                    break;

                case 2:
                    //hit self in the head.
                    //deals half max damage to self

                    int damage = Global.Random(1, attacker.StatCur[13]);
                    // Self-damage is rolled from 1 to the attacker's StatCur[13] and taken
                    // straight off StatCur[8]. No death check is made here; Attack's own check
                    // looks only at the defender.
                    attacker.StatCur[8] -= damage;
                    if (attacker.Player) MessageWindow.AddMessage("Fumble! You hit yourself for " + (damage).ToString() + " damage.", Microsoft.Xna.Framework.Color.Orange);
                    else MessageWindow.AddMessage("Fumble! " + attacker.Name + " hits themselves for " + (damage).ToString() + " damage.", Microsoft.Xna.Framework.Color.Orange);
                    // Floating text is placed at the attacker's own tile, since the attacker is
                    // the one taking damage.
                    BattleTextController.AddText(new BattleText("-" + damage.ToString(), 0, Microsoft.Xna.Framework.Color.Orange, Global.MapToScreenX(attacker.LocationX), Global.MapToScreenY(attacker.LocationY), DateTime.Now));
                    break;
                case 3:
                    //lost footing
                    //disable future movement for 1 turn

                    if (attacker.Player) MessageWindow.AddMessage("Fumble! You lose your footing and stumble.", Microsoft.Xna.Framework.Color.Orange);
                    else MessageWindow.AddMessage("Fumble! " + attacker.Name + " loses their footing and stumble.", Microsoft.Xna.Framework.Color.Orange);
                    // Case 3 is a one-turn stun that starts next turn, so the attacker loses its
                    // following action.
                    effect = new Effect();
                    effect.Spell = -1;
                    effect.EffectIndex = 43;
                    effect.MinAmount = 0;
                    effect.MaxAmount = 0;
                    effect.EffectType = (int)Global.EFFECT.STUN;
                    effect.Duration = 1;
                    effect.FirstTurn = TurnController.TurnNumber + 1;
                    effect.DamageType = 0;
                    attacker.AddEffectAdditive(effect);
                    break;

                case 4:
                    //Obscured vision
                    //10% hit for 2-10 turns
                    if (attacker.Player) MessageWindow.AddMessage("Fumble! Your vision is obscured.", Microsoft.Xna.Framework.Color.Orange);
                    else MessageWindow.AddMessage("Fumble! " + attacker.Name + "s vision is obscured.", Microsoft.Xna.Framework.Color.Orange);
                    // Case 4 is a flat -10 hit modifier for 2 to 10 turns.
                    effect = new Effect();
                    effect.Spell = -1;
                    effect.EffectIndex = 7;
                    effect.MinAmount = -10;
                    effect.MaxAmount = -10;
                    effect.EffectType = (int)Global.EFFECT.HIT_MOD;
                    effect.Duration = Global.Random(2, 10);
                    effect.FirstTurn = TurnController.TurnNumber + 1;
                    effect.DamageType = 0;
                    attacker.AddEffectAdditive(effect);
                    break;
            }
        }

        /// <summary>
        /// Rolls one of four critical outcomes, sets damage through ref, and subtracts it from the
        /// defender's StatCur[8] directly. Every branch subtracts the defender's StatCur[15] after
        /// scaling and clamps at zero, so Attack applies no further reduction. Stun and bleed are
        /// added to the defender with AddEffect, starting next turn.
        /// </summary>
        public static void CriticalHit(Entity attacker, Entity defender, ref int damage, int to_hit_roll, float damage_mod)
        {
            int crit_effect = Global.Random(1, 4);

            float crit_damage = 0f;
            if (attacker.Player)
            {
                // The weapon bonus comes only from a player's real main-hand item (BaseItem above
                // 0). Monsters and unarmed players keep crit_damage at 0, so the bonus line adds
                // nothing for them.
                if (attacker.EquippedItem(0, 0).BaseItem > 0)
                    crit_damage = 0.01f * InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].Stat[10];
            }
            Effect effect;
            switch (crit_effect)
            {
                case 1:
                    //Stun for 2-6 turns
                    effect = new Effect();
                    effect.Spell = -1;
                    effect.EffectIndex = 43;
                    effect.MinAmount = 0;
                    effect.MaxAmount = 0;
                    effect.EffectType = (int)Global.EFFECT.STUN;
                    // The stun lasts 2 to 6 turns and starts next turn. Damage is still dealt on
                    // the critical turn itself.
                    effect.Duration = Global.Random(2, 6);
                    effect.FirstTurn = TurnController.TurnNumber + 1;
                    effect.DamageType = 0;
                    defender.AddEffect(effect);

                    //do damage
                    damage = (int)(Global.Random(attacker.StatCur[12], attacker.StatCur[13]) * damage_mod);
                    // crit_damage is a fraction taken from the weapon's Stat[10] percent. With
                    // Stat[10] = 50, a base roll of 8 and damage_mod 1.0, damage becomes 8 + 4 =
                    // 12. Subtracting StatCur[15] = 3 leaves 9. A result below zero is raised
                    // to zero.
                    damage += (int)(damage * crit_damage);
                    damage -= defender.StatCur[15];
                    if (damage < 0) damage = 0;

                    if (attacker.Player)
                    {
                        MessageWindow.AddMessage("Critical Hit! Stun.", Microsoft.Xna.Framework.Color.Orange);
                        // The reported roll is to_hit_roll plus the player's StatCur[10].
                        MessageWindow.AddMessage("You hit(" + (to_hit_roll + World.player.StatCur[10]).ToString() + ") the " + defender.Name + " for " + damage.ToString() + " damage.", Microsoft.Xna.Framework.Color.Green);
                    }
                    // The stun branch subtracts the full crit damage immediately, as every other
                    // branch does.
                    defender.StatCur[8] -= damage;
                    break;
                case 2:
                    //Bleed
                    //applied over 5-10 turns
                    effect = new Effect();
                    effect.Spell = -1;
                    effect.EffectIndex = 50;
                    effect.MinAmount = 1;
                    effect.MaxAmount = 3;
                    effect.EffectType = (int)Global.EFFECT.BLEED;
                    // The bleed lasts 5 to 10 turns and ticks between 1 and 3 with damage type 2,
                    // on top of the immediate crit damage.
                    effect.Duration = Global.Random(5, 10);
                    effect.FirstTurn = TurnController.TurnNumber + 1;
                    effect.DamageType = 2;
                    defender.AddEffect(effect);


                    //do damage
                    damage = (int)(Global.Random(attacker.StatCur[12], attacker.StatCur[13]) * damage_mod);
                    damage += (int)(damage * crit_damage);
                    damage -= defender.StatCur[15];
                    if (damage < 0) damage = 0;

                    if (attacker.Player)
                    {
                        MessageWindow.AddMessage("Critical Hit! Bleed.", Microsoft.Xna.Framework.Color.Orange);
                        MessageWindow.AddMessage("You hit(" + (to_hit_roll + World.player.StatCur[10]).ToString() + ") the " + defender.Name + " for " + damage.ToString() + " damage.", Microsoft.Xna.Framework.Color.Green);
                    }
                    defender.StatCur[8] -= damage;
                    break;
                case 3:
                    //Max Damage
                    damage = (int)(attacker.StatCur[13] * damage_mod);
                    damage += (int)(damage * crit_damage);
                    damage -= defender.StatCur[15];
                    if (damage < 0) damage = 0;
                    if (attacker.Player)
                    {
                        MessageWindow.AddMessage("Critical Hit! Maximum Damage.", Microsoft.Xna.Framework.Color.Orange);
                        MessageWindow.AddMessage("You hit(" + (to_hit_roll + attacker.StatCur[10]).ToString() + ") the " + defender.Name + " for " + damage.ToString() + " damage.", Microsoft.Xna.Framework.Color.Green);
                    }
                    defender.StatCur[8] -= damage;
                    break;
                case 4:
                    //Double Damage
                    damage = (int)(Global.Random(attacker.StatCur[12], attacker.StatCur[13]) * 2 * damage_mod);
                    damage += (int)(damage * crit_damage);
                    damage -= defender.StatCur[15];
                    if (damage < 0) damage = 0;
                    if (attacker.Player)
                    {
                        MessageWindow.AddMessage("Critical Hit! Double Damage.", Microsoft.Xna.Framework.Color.Orange);
                        MessageWindow.AddMessage("You hit(" + (to_hit_roll + attacker.StatCur[10]).ToString() + ") the " + defender.Name + " for " + damage.ToString() + " damage.", Microsoft.Xna.Framework.Color.Green);
                    }
                    defender.StatCur[8] -= damage;
                    break;

            }
        }

        /// <summary>
        /// Appends extra monsters to targets when the player's weapon has the PIERCE_ATTACK_2
        /// effect and its trigger roll succeeds. defender is an index into Map.monsters. Nothing is
        /// ever removed from the list.
        /// </summary>
        public static void FindTargets(ref List<Creature> targets, int defender, bool click_attack)
        {
            //check for special effect that hits multiple targets
            if (World.player.EquippedItem(0, 0).BaseItem > 0)
            {
                if (InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].EffectType == (int)Global.WEAPON_EFFECT.PIERCE_ATTACK_2) //pierce-2
                {
                    // The trigger succeeds when a 1 to 100 roll is at or below the weapon's
                    // TriggerChance, so 100 or more always fires and 0 never does.
                    if (Global.Random(1, 100) <= InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].TriggerChance)
                    {
                        MessageWindow.AddMessage("Effect triggered - pierce attack 2.", Color.LightBlue);
                        int next_targetx = 0;
                        int next_targety = 0;
                        int defenderx = Map.monsters[defender].LocationX;
                        int defendery = Map.monsters[defender].LocationY;
                        int playerx = 0;
                        int playery = 0;
                        // The origin of the line is the player's current tile for click attacks
                        // and the pre-move tile otherwise, the same split Attack uses when it
                        // restores the position.
                        if (click_attack)
                        {
                            playerx = World.player.LocationX;
                            playery = World.player.LocationY;
                        }
                        else if (!click_attack)
                        {
                            playerx = World.player.OldX;
                            playery = World.player.OldY;
                        }
                        // Only one direction is handled: a defender directly left of the player on
                        // the same row. Player at (10,4) and defender at (9,4) means the tile
                        // checked is (8,4). Other directions add nothing.
                        if (defenderx < playerx && defendery == playery)
                        {
                            next_targetx = defenderx - 1;
                            next_targety = defendery;
                            // Only the first monster found on that tile is added.
                            for (int i = 0; i < Map.monsters.Count; i++)
                            {
                                if (Map.monsters[i].LocationX == next_targetx && Map.monsters[i].LocationY == next_targety)
                                {
                                    targets.Add(Map.monsters[i]);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calc percentage amount on the fly from 10 - 100%
        /// amount is either player hp or max damage
        /// </summary>
        /// <param name="type">constant for amount type</param>
        /// <param name="amount">amount used for total</param>
        /// <returns>calculated new amount</returns>
        public static int CalcAmount(int type, int amount)
        {
            // Maps a calc-type constant to an amount. Types 0 to 4 take 10, 25, 50, 75 or 100
            // percent of the player's StatCur[0]. Types 7 to 10 take the same fractions of the
            // amount argument, type 5 returns the amount and type 6 returns amount - 1. Any other
            // type returns 0.
            int calc_amount = 0;

            // Fractions truncate toward zero. For example, type 1 with StatCur[0] = 30 gives 7,
            // not 7.5, and type 9 with amount 13 gives 6.
            if (type == 0) { calc_amount = (int)((float)World.player.StatCur[0] * 0.1f); }
            else if (type == 1) { calc_amount = (int)((float)World.player.StatCur[0] * 0.25f); }
            else if (type == 2) { calc_amount = (int)((float)World.player.StatCur[0] * 0.5f); }
            else if (type == 3) { calc_amount = (int)((float)World.player.StatCur[0] * 0.75f); }
            else if (type == 4) { calc_amount = World.player.StatCur[0]; }
            else if (type == 7) { calc_amount = (int)((float)amount * 0.1f); }
            else if (type == 8) { calc_amount = (int)((float)amount * 0.25f); }
            else if (type == 9) { calc_amount = (int)((float)amount * 0.5f); }
            else if (type == 10) { calc_amount = (int)((float)amount * 0.75f); }
            else if (type == 5) { calc_amount = amount; }
            else if (type == 6) { calc_amount = amount - 1; }

            // With amount passed as 0, as the AC and DR debuffs do, only types 0 to 4 give a
            // nonzero result; type 6 then yields -1.
            return calc_amount;
        }
        /// <summary>
        /// Applies a weapon effect from the players weapon if the procs.
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="defender"></param>
        /// <param name="damage"></param>
        /// <param name="click_attack"></param>
        public static void ApplyWeaponEffect(Entity attacker, Entity defender, int damage, bool click_attack)
        {
            // Every branch runs inside this try. Any exception, such as an out-of-range item index
            // or a zero bleed duration in the division below, ends the effect early and is shown
            // in a Windows Forms message box instead of stopping the game.
            try
            {
                int effect_type = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectType;
                int trigger = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].TriggerChance;

                // Effects apply only when the main-hand item is real (BaseItem above 0) and its
                // effect type is not 22. Each effect then runs only if a 1 to 100 roll is at or
                // below the item's TriggerChance.
                if (attacker.EquippedItem(0, 0).BaseItem > 0 && effect_type != 22) //22 is bleed, bleed will be 0 due to natural weapon effect for brown bear
                {
                    Effect effect;
                    int amount;

                    // The AC debuff reads its EffectArg pair as calc type then duration and passes
                    // amount 0 to CalcAmount, so only the player-based types give a nonzero
                    // reduction.
                    if (effect_type == (int)Global.WEAPON_EFFECT.AC_DEBUFF) //4...armor class modifier... Glowing burn, Rust, Cursed (effect_args: percentage, duration)
                    {
                        if (Global.Random(1, 100) <= trigger)
                        {
                            effect = new Effect();
                            effect.Spell = -1;
                            effect.EffectIndex = 0;
                            effect.Duration = InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].EffectArg[1];
                            amount = CalcAmount(InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].EffectArg[0], 0);
                            effect.MinAmount = -amount;
                            effect.MaxAmount = -amount;
                            effect.EffectType = (int)Global.EFFECT.AC_MOD;
                            // The debuff effects use the current turn as FirstTurn, so they apply
                            // at once. Stun, bleed and speed effects start on the next turn.
                            effect.FirstTurn = TurnController.TurnNumber;
                            effect.DamageType = -1;
                            // The debuffs are appended straight to the defender's effects list
                            // instead of going through AddEffect, so repeated procs each add their
                            // own entry.
                            defender.effects.Add(effect);

                            MessageWindow.AddMessage("Effect triggered -" + amount.ToString() + " AC.", Color.LightBlue);
                        }

                    }
                    else if (effect_type == (int)Global.WEAPON_EFFECT.BLEED) //1...bleed
                    {
                        // The weapon bleed spreads the hit's damage over EffectArg[0] turns with a
                        // floor of 1 per tick. For example, damage 9 over 4 turns gives 2 per
                        // tick, and damage 2 over 5 turns still ticks for 1.
                        if (Global.Random(1, 100) <= trigger)
                        {
                            MessageWindow.AddMessage("Effect bleed triggered.", Color.LightBlue);
                            effect = new Effect();
                            effect.Spell = -1;
                            effect.EffectIndex = 0;
                            effect.Duration = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[0];
                            effect.MinAmount = damage / effect.Duration;
                            if (effect.MinAmount < 1) effect.MinAmount = 1;
                            effect.MaxAmount = damage / effect.Duration;
                            if (effect.MaxAmount < 1) effect.MaxAmount = 1;
                            effect.EffectType = (int)Global.EFFECT.BLEED;
                            effect.FirstTurn = TurnController.TurnNumber + 1;
                            // The bleed's damage type is taken from the weapon's Stat[5], not
                            // fixed as it is for the critical bleed.
                            effect.DamageType = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].Stat[5];
                            defender.effects.Add(effect);
                        }
                    }
                    else if (effect_type == (int)Global.WEAPON_EFFECT.DAMAGE_DEBUFF) //13...pierce/lacerate... (effect_args: type (constant defines calc method), percetage, duration)
                    {
                        if (Global.Random(1, 100) <= trigger)
                        {

                            effect = new Effect();
                            effect.Spell = -1;
                            effect.EffectIndex = 0;
                            effect.Duration = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[1];
                            // The damage debuff scales each of the defender's own bounds
                            // separately. With calc type 9, StatCur[12] = 4 and StatCur[13] = 10,
                            // the amounts are 2 and 5, and the message shows the reduced range
                            // "2-5".
                            int amount1 = CalcAmount(InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[0], defender.StatCur[12]);
                            effect.MinAmount = -amount1;
                            effect.MaxAmount = -amount1;
                            effect.EffectType = (int)Global.EFFECT.MIN_DMG_MOD;
                            effect.FirstTurn = TurnController.TurnNumber;
                            effect.DamageType = -1;
                            defender.effects.Add(effect);

                            effect = new Effect();
                            effect.Spell = -1;
                            effect.EffectIndex = 0;
                            effect.Duration = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[1];
                            int amount2 = CalcAmount(InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[0], defender.StatCur[13]);
                            effect.MinAmount = -amount2;
                            effect.MaxAmount = -amount2;
                            effect.EffectType = (int)Global.EFFECT.MAX_DMG_MOD;
                            effect.FirstTurn = TurnController.TurnNumber;
                            effect.DamageType = -1;
                            defender.effects.Add(effect);

                            MessageWindow.AddMessage("Effect triggered " + (defender.StatCur[12] - amount1).ToString() + "-" + (defender.StatCur[13] - amount2).ToString() + " Damage.", Color.LightBlue);
                        }

                    }
                    else if (effect_type == (int)Global.WEAPON_EFFECT.DR_DEBUFF) //5...crush... (effect_args: type (constant defines calc method), percetage, duration)
                    {
                        // The DR debuff works like the AC debuff: the amount comes from a
                        // player-based calc type, lasts EffectArg[1] turns and starts this turn.
                        if (Global.Random(1, 100) <= trigger)
                        {

                            effect = new Effect();
                            effect.Spell = -1;
                            effect.EffectIndex = 0;
                            effect.Duration = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[1];
                            amount = CalcAmount(InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[0], 0);
                            effect.MinAmount = -amount;
                            effect.MaxAmount = -amount;
                            effect.EffectType = (int)Global.EFFECT.DR_MOD;
                            effect.FirstTurn = TurnController.TurnNumber;
                            effect.DamageType = -1;
                            defender.effects.Add(effect);

                            MessageWindow.AddMessage("Effect triggered -" + amount.ToString() + " DR.", Color.LightBlue);
                        }

                    }
                    else if (effect_type == (int)Global.WEAPON_EFFECT.HR_DEBUFF) //7...hit rate effect...war paint (red), blindness(white), (effect_args: type (constant defines calc method), percetage, duration)
                    {
                        // The hit-rate debuff has the same shape, lowering the defender's HIT_MOD
                        // by the calculated amount.
                        if (Global.Random(1, 100) <= trigger)
                        {

                            effect = new Effect();
                            effect.Spell = -1;
                            effect.EffectIndex = 0;
                            effect.Duration = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[1];
                            amount = CalcAmount(InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[0], 0);
                            effect.MinAmount = -amount;
                            effect.MaxAmount = -amount;
                            effect.EffectType = (int)Global.EFFECT.HIT_MOD;
                            effect.FirstTurn = TurnController.TurnNumber;
                            effect.DamageType = -1;
                            defender.effects.Add(effect);

                            MessageWindow.AddMessage("Effect triggered -" + amount.ToString() + " HR.", Color.LightBlue);
                        }

                    }
                    else if (effect_type == (int)Global.WEAPON_EFFECT.SPEED_BOOST) //2...attack speed modifier
                    {
                        // The speed boost reads its arguments in the other order, duration first
                        // and amount second. It is a positive modifier on the attacker, added
                        // through AddEffectReplace.
                        if (Global.Random(1, 100) <= trigger)
                        {
                            effect = new Effect();
                            effect.Spell = -1;
                            effect.EffectIndex = 0;
                            effect.Duration = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[0]; ;
                            effect.MinAmount = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[1];
                            effect.MaxAmount = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[1];
                            effect.EffectType = (int)Global.EFFECT.AS_MOD;
                            effect.FirstTurn = TurnController.TurnNumber + 1;
                            effect.DamageType = -1;
                            attacker.AddEffectReplace(effect);
                            MessageWindow.AddMessage("Effect triggered -" + InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[1].ToString() + " AS.", Color.LightBlue);
                        }
                    }
                    else if (effect_type == (int)Global.WEAPON_EFFECT.KILLING_BLOW) //20...keled ... Chainsaw, Clockwork, Buzz saw, Sawed off Shot gun (no efffect args)
                    {
                        // The killing blow takes the defender's StatCur[8] to exactly 0. Attack's
                        // death check, which fires at zero or below, then kills the defender.
                        if (Global.Random(1, 100) <= trigger)
                        {
                            defender.StatCur[8] -= defender.StatCur[8];
                            MessageWindow.AddMessage("Effect triggered - killing blow", Color.LightBlue);
                        }
                    }
                    else if (effect_type == (int)Global.WEAPON_EFFECT.KNOCKBACK) //21...knock back effect...Boot of driving, Berserker, Hammer of the hills. (effect_args: # of tiles to knock back)
                    {
                        if (Global.Random(1, 100) <= trigger)
                        {
                            MessageWindow.AddMessage("Effect triggered - knockback", Color.LightBlue);
                            // Knockback pushes the defender up to EffectArg[0] tiles, one tile per
                            // loop pass. counter records how many tiles were actually moved.
                            int knockback_tiles = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[0];
                            int counter = 0;
                            int attackerx = 0;
                            int attackery = 0;



                            // The direction is measured from the player's current tile for click
                            // attacks and from OldX/OldY for bump attacks, matching where the
                            // player ends up after Attack's position restore.
                            if (click_attack)
                            {
                                attackerx = attacker.LocationX;
                                attackery = attacker.LocationY;
                            }
                            else if (!click_attack)
                            {
                                attackerx = attacker.OldX;
                                attackery = attacker.OldY;
                            }




                            for (int i = 0; i < knockback_tiles; i++) //repeat for amount of knockback
                            {
                                int xMod = 0;
                                int yMod = 0;

                                // Each axis steps by -1, 0 or +1 away from the attacker, so
                                // diagonal pushes move both axes. Attacker at (5,5) and defender
                                // at (6,4) gives (+1,-1), moving the defender to (7,3). The
                                // attacker tile stays fixed, so the direction holds across passes.
                                if (defender.LocationX > attackerx)
                                    xMod += 1;
                                else if (defender.LocationX < attackerx)
                                    xMod -= 1;
                                if (defender.LocationY > attackery)
                                    yMod += 1;
                                else if (defender.LocationY < attackery)
                                    yMod -= 1;

                                // A step is allowed when the base tile is not solid, or when a
                                // layer tile is present (index above -1) and that layer tile is
                                // not solid.
                                if (!Map.TileInfo(Map.Tile[defender.LocationX + xMod, defender.LocationY + yMod]).Solid ||
                                     (Map.Layer[defender.LocationX + xMod, defender.LocationY + yMod] > -1 && !Map.TileInfo(Map.Layer[defender.LocationX + xMod, defender.LocationY + yMod]).Solid))
                                {
                                    defender.LocationX += xMod;
                                    defender.LocationY += yMod;
                                    // Every tile actually moved adds another one-turn stun that
                                    // starts this turn, so a longer push stacks more stun effects
                                    // through AddEffect.
                                    effect = new Effect();
                                    effect.Spell = -1;
                                    effect.EffectIndex = 0;
                                    effect.EffectType = (int)Global.EFFECT.STUN; //stun
                                    effect.MinAmount = 0;
                                    effect.MaxAmount = 0;
                                    effect.Duration = 1;
                                    effect.FirstTurn = TurnController.TurnNumber;
                                    effect.DamageType = -1;
                                    defender.AddEffect(effect);

                                    counter += 1;
                                }
                                else
                                {
                                    // The first blocked tile ends the knockback; the defender
                                    // stays on the last open tile.
                                    break; //wall blocking pathx
                                }
                            }
                        }
                    }
                    else if (effect_type == (int)Global.WEAPON_EFFECT.SKIP_TURN) //6...makes player take another turn ... quick (no effect args)
                    {
                        // The skip-turn proc adds a move to the attacker's MovesTaken on top of
                        // the one Attack adds when move_added is true.
                        if (Global.Random(1, 100) <= trigger)
                        {
                            attacker.MovesTaken += 1;
                            MessageWindow.AddMessage("Effect triggered - skip turn.", Color.LightBlue);
                        }
                    }
                    else if (effect_type == (int)Global.WEAPON_EFFECT.STUN) //8... stun effect...mopery, stun gun, golf club, billyclub, rawhide whip
                    {
                        // The weapon stun lasts EffectArg[0] turns from next turn and goes through
                        // AddEffect on the defender.
                        if (Global.Random(1, 100) <= trigger)
                        {
                            effect = new Effect();
                            effect.Spell = -1;
                            effect.EffectIndex = 0;
                            effect.Duration = InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].EffectArg[0];
                            effect.MinAmount = 0;
                            effect.MaxAmount = 0;
                            effect.EffectType = (int)Global.EFFECT.STUN;
                            effect.FirstTurn = TurnController.TurnNumber + 1;
                            effect.DamageType = -1;
                            defender.AddEffect(effect);
                            MessageWindow.AddMessage("Effect triggered - stun.", Color.LightBlue);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Apply Weapon Effect: " + e.Message);
            }
        }
        /// <summary>
        /// Checks projectile weapons for ammo usage and fires a projectile
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="defender"></param>
        /// <param name="attack_type"></param>
        public static void CheckAmmo(Entity attacker, Entity defender, int attack_type)
        {
            //remove ammo...fire projectile
            if (attack_type == 1)
            {
                // The projectile visual always starts at the fixed screen point (560, 368) and
                // aims at the center of the defender's tile (its screen position plus 16). The
                // projectile sprite comes from the weapon's Stat[8].
                ProjectileController.FireProjectile(InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].Stat[8], 560, 368, Global.MapToScreenX(defender.LocationX) + 16, Global.MapToScreenY(defender.LocationY) + 16);
                // Ammo is used only for weapons that need it (Stat[7] above 0). Ranged weapons
                // with Stat[7] 0 fire without using anything.
                if (InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].Stat[7] > 0)
                    attacker.EquippedItem(1, 0).StackSize -= 1;
                // CheckEquippedItems runs after the stack change so that an emptied slot is
                // cleared before the mouse cursor image is refreshed.
                InventoryController.CheckEquippedItems(); //removes weapon if ammo count reaches 0
                GameInput.UpdateMouseImage();
            }
            else if (attack_type == 0)
            {
                // Type 0 uses one of the main-hand item itself. This is how throwing weapons,
                // routed here by PlayerDetermineAttackType, are spent.
                ProjectileController.FireProjectile(InventoryController.item_list[attacker.EquippedItem(0, 0).BaseItem].Stat[8], 560, 368, Global.MapToScreenX(defender.LocationX) + 16, Global.MapToScreenY(defender.LocationY) + 16);
                attacker.EquippedItem(0, 0).StackSize -= 1;
                InventoryController.CheckEquippedItems(); //removes weapon if quantity reaches 0
                GameInput.UpdateMouseImage();
            }
        }
        /// <summary>
        /// Checks for a players weapon skill improvement after a successful attack
        /// </summary>
        /// <param name="attack_type"></param>
        public static void PlayerCheckWeaponSkill(int attack_type)
        {
            //check for skill improvement from weapons
            if (attack_type == 2) //natural weapon
            {
                // Type 2 still checks for a real main-hand item. With one equipped, gains go to
                // that item's skill and to skill 0; with none, skill 2 can improve.
                if (World.player.EquippedItem(0, 0).BaseItem > 0)
                {
                    // Each improvement chance succeeds when a 1 to 100 roll plus the player's
                    // StatCur[3] exceeds 50. With StatCur[3] = 10 any roll above 40 counts, and at
                    // StatCur[3] = 50 every roll succeeds. The two chances are rolled separately,
                    // so both, one or neither may succeed.
                    if (Global.Random(1, 100) + World.player.StatCur[3] > 50)
                    {
                        if (World.player.EquippedItem(0, 0).BaseItem > 0)
                        {
                            // Each point is added to SkillPoints at the skill index, and
                            // CheckSkill is then called with the same index.
                            World.player.SkillPoints[InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Skill] += 1;
                            World.player.CheckSkill(InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Skill);
                        }
                    }
                    if (Global.Random(1, 100) + World.player.StatCur[3] > 50)
                    {
                        if (World.player.EquippedItem(0, 0).BaseItem > 0)
                        {
                            World.player.SkillPoints[0]++;
                            World.player.CheckSkill(0);
                        }
                        else
                        {
                            World.player.SkillPoints[2] += 1;
                            World.player.CheckSkill(2);
                        }
                    }
                }
                else
                {
                    // Unarmed attacks can only improve skill 2.
                    if (Global.Random(1, 100) + World.player.StatCur[3] > 50)
                    {
                        World.player.SkillPoints[2] += 1;
                        World.player.CheckSkill(2);
                    }
                }
            }
            else if (attack_type == 1) //ranged_weapon
            {
                // Ranged attacks can improve the weapon's own skill and, with a separate roll,
                // skill 1.
                if (Global.Random(1, 100) + World.player.StatCur[3] > 50)
                {
                    World.player.SkillPoints[InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Skill] += 1;
                    World.player.CheckSkill(InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Skill);
                }
                if (Global.Random(1, 100) + World.player.StatCur[3] > 50)
                {
                    World.player.SkillPoints[1] += 1;
                    World.player.CheckSkill(1);
                }
            }
            else if (attack_type == 0) //weapon
            {
                // Weapon attacks (type 0) follow the same two-roll pattern as ranged attacks: the
                // item's skill, then skill 1.
                if (Global.Random(1, 100) + World.player.StatCur[3] > 50)
                {
                    World.player.SkillPoints[InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Skill] += 1;
                    World.player.CheckSkill(InventoryController.item_list[World.player.EquippedItem(0, 0).BaseItem].Skill);
                }
                if (Global.Random(1, 100) + World.player.StatCur[3] > 50)
                {
                    World.player.SkillPoints[1] += 1;
                    World.player.CheckSkill(1);
                }
            }
        }
        /// <summary>
        /// Determines if a monster should use an ability
        /// </summary>
        /// <param name="attacker"></param>
        /// <returns></returns>
        public static bool MonsterUseAbility(Entity attacker)
        {
            // Scans the monster's abilities in list order and fires every active ability that
            // targets the player, is within line of sight and range, and has enough energy. There
            // is no break, so one call can use several abilities.
            bool used = false;
            bool in_range = false;
            bool has_energy = false;
            // The outer count check only skips the loop; an empty ability list returns false.
            if (attacker.abilities.Count > 0)
            {
                for (int i = 0; i < attacker.abilities.Count; i++)
                {
                    // Passive abilities are never fired here, and only Target 1 abilities are
                    // considered; all others are skipped.
                    if (!AbilityController.ability_list[attacker.abilities[i]].Passive)
                    {
                        if (AbilityController.ability_list[attacker.abilities[i]].Target == 1) //defender_targ
                        {
                            in_range = false;
                            has_energy = false;
                            // CanSee measures from the monster's tile to the player's current tile
                            // using the ability's Range, so both distance and walls are checked.
                            if (CanSee(attacker.LocationX, attacker.LocationY, World.player.LocationX, World.player.LocationY, AbilityController.ability_list[attacker.abilities[i]].Range))
                            {
                                in_range = true;
                            }
                            if (in_range)
                            {
                                // Energy is compared against StatCur[9] just before each use, so
                                // an ability used earlier in the same scan affects later checks
                                // only if UseAbility changes that stat.
                                if (attacker.StatCur[9] >= AbilityController.ability_list[attacker.abilities[i]].Energy)
                                {
                                    has_energy = true;
                                }
                            }
                            if (in_range && has_energy)
                            {
                                used = true;
                                MonsterApplyAbilityEffects(attacker, attacker.abilities[i]);
                            }
                        }
                    }
                }
            }
            // true if at least one ability was used.
            return used;
        }
        /// <summary>
        /// checks for bresenham path to target for in range and can see
        /// </summary>
        /// <param name="attx">attacker x</param>
        /// <param name="atty">attacker y</param>
        /// <param name="tarx">target x</param>
        /// <param name="tary">target y</param>
        /// <param name="range">range of attackers ability</param>
        /// <returns></returns>
        public static bool CanSee(int attx, int atty, int tarx, int tary, int range)
        {
            // Returns true only when the target is within range and no tile on the line between
            // them blocks sight. Out-of-range targets return false without tracing the line.
            bool can_see = false;

            // Range uses Global.Distance, so the distance rule is whatever that function measures.
            if (Global.Distance(attx, atty, tarx, tary) <= range)
            {
                can_see = true;

                int cx = attx; int cy = atty;
                // TCODLine.init sets up libtcod's shared Bresenham line state, so a second line
                // must not be started while this loop runs.
                TCODLine.init(cx, cy, tarx, tary);
                while (true)
                {
                    //check for walls and stuff
                    if (Map.TileInfo(Map.Tile[cx, cy]).BlockLos || (Map.TileInfo(Map.Layer[cx, cy]).BlockLos))
                    {
                        can_see = false;
                        break;
                    }

                    // TCODLine.step moves cx and cy to the next point and returns true when the
                    // line is finished. The attacker's own tile is checked on the first pass,
                    // before any step, so a blocking tile there also hides the target.
                    if (TCODLine.step(ref cx, ref  cy))
                        break;
                }
            }
            return can_see;
        }
        /// <summary>
        /// Monster will apply effects
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="ability"></param>
        public static void MonsterApplyAbilityEffects(Entity attacker, int ability)
        {
            // Monster abilities always aim at the player's current tile, since the player is the
            // only target monsters act on here.
            AbilityController.UseAbility(attacker, ability, World.player.LocationX, World.player.LocationY);

        }
        /// <summary>
        /// Determines if the monster should cast a spell on attack
        /// </summary>
        /// <param name="attacker"></param>
        /// <returns></returns>
        public static bool MonsterCastSpell(int attacker)
        {
            return false;
        }
    }
}
