/*
 * Drives combat through the game's own entry points and checks the outcomes on shared static
 * state: the map's monster, item and projectile lists, World.player, the action bars and Global
 * flags. Each test starts from Arena, which rebuilds that state, places a fixed player and puts
 * one Giant Rat beside it. Because all of this state is static, a test that skips Arena sees
 * whatever an earlier test left behind. UntilDead repeats an action as fresh turns until the rat
 * dies. The death test also touches graveyard.txt on disk and restores it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using GameStateManagement;
using Descension;

namespace Descension.Tests
{
    /// <summary>
    /// Fighting as the game runs it: the click and action-bar entry points of CombatController,
    /// SpellController, AbilityController and the level-up and death screens, on an open
    /// grass field with one monster next to the player.
    /// </summary>
    public class CombatTests
    {
        /// <summary>
        /// Player tile. The rat starts at (PX + 1, PY), and the melee test checks that the player
        /// is still at PX.
        /// </summary>
        const int PX = 100, PY = 100;

        /// <summary>
        /// A fresh level 1 player at (PX, PY) with a sword, 200 health, 30 energy and enough
        /// speed that no action ends the turn, and a Giant Rat on the tile east of it.
        /// </summary>
        static Creature Arena()
        {
            Startup.Run();
            Startup.GrassMap(0);
            // These lists are static and outlive a test, so they are emptied before the player and
            // rat are placed.
            Map.monsters.Clear();
            Map.ground_items.Clear();
            ProjectileController.projectiles.Clear();
            Global.SCREEN_WIDTH = 1366;
            // Cleared because the death test leaves Global.paused true until its own finally block
            // runs.
            Global.paused = false;

            Player p = World.player;
            p.Initialize(PX, PY);
            p.Race = 0;
            // All 37 base stats are zeroed, then the first seven are set to 10, so no value
            // carries over from an earlier test.
            for (int i = 0; i < 37; i++) p.StatBase[i] = 0;
            for (int i = 0; i < 7; i++) p.StatBase[i] = 10;
            // Index 8 is health and index 9 is energy; the spell test checks energy as 30 minus
            // the spell's cost.
            p.StatBase[8] = 200;
            p.StatBase[9] = 30;
            p.StatBase[10] = 40;
            p.StatBase[11] = 250;
            p.StatBase[12] = 4;
            p.StatBase[13] = 8;
            // Skill-use counters start at zero, so the spell test can expect exactly 1 point each
            // in Fire Magic and Spellcasting after one cast.
            for (int i = 0; i < 39; i++) { p.SkillBase[i] = 0; p.SkillPoints[i] = 0; }
            // Empties all 14 equipment slots (two rows of seven), then slot (0, 0) gets the sword,
            // base item 1.
            for (int h = 0; h < 2; h++)
                for (int w = 0; w < 7; w++)
                    p.EquippedItem(w, h).Clear();
            p.EquippedItem(0, 0).BaseItem = 1;
            p.EquippedItem(0, 0).StackSize = 1;
            p.hit_locations.Add(new HitLocation { name = "Torso" });
            // CalcStats derives StatMax from the bases. Current health and energy are then set to
            // those maxima, so each test starts full.
            p.CalcStats();
            p.StatCur[8] = p.StatMax[8];
            p.StatCur[9] = p.StatMax[9];
            // -1 means nothing is selected; the weapon-ability test expects -1 back when the bow
            // ability is refused.
            p.CurrentSpell = -1;
            p.CurrentAbility = -1;

            Creature rat = new Creature(CreatureIndex("Giant Rat"), PX + 1, PY);
            Map.monsters.Add(rat);
            return rat;
        }

        /// <summary>
        /// Linear search over the loaded creature data. An unknown name throws with the name as the
        /// message, so a renamed monster fails here.
        /// </summary>
        static int CreatureIndex(string name)
        {
            for (int i = 0; i < CreatureController.num_creatures; i++)
                if (CreatureController.monster_info[i].Name == name)
                    return i;
            throw new ArgumentException(name);
        }

        /// <summary>
        /// Repeats a player action until the rat dies, as the player clicks again after a miss,
        /// each in a fresh turn.
        /// </summary>
        static void UntilDead(Creature c, Action act)
        {
            // Capped at 500 tries so a long run of misses cannot hang the test; a survivor then
            // fails the Dead assertion that follows.
            for (int n = 0; n < 500 && !c.Dead; n++)
            {
                // Zeroing MovesTaken makes each try a new turn, as when the player clicks again.
                World.player.MovesTaken = 0;
                act();
            }
        }

        // ---- one test per job ----

        [Fact]
        public void MeleeClickKillsTheMonsterForExperienceAndLoot()
        {
            Creature rat = Arena();

            UntilDead(rat, () => CombatController.PlayerDetermineAttackType(rat, true));

            Assert.True(rat.Dead);
            // Exact equality means the kill is the only experience gained during the test.
            Assert.Equal(rat.Experience, World.player.ExperiencePoints);
            Assert.Contains(Map.ground_items, i => i.X == rat.LocationX && i.Y == rat.LocationY);
            // The click attacked; the player did not step onto the rat's tile.
            Assert.Equal(PX, World.player.LocationX);
        }

        [Fact]
        public void RangedShotFiresAProjectileAndUsesAmmoUntilItRunsOut()
        {
            Creature rat = Arena();
            // Four tiles away, the attack is made at range with the bow.
            rat.LocationX = PX + 4;
            World.player.EquippedItem(0, 0).BaseItem = 49;      // long bow
            World.player.EquippedItem(1, 0).BaseItem = 54;      // arrows
            World.player.EquippedItem(1, 0).StackSize = 1;

            Assert.True(CombatController.PlayerDetermineAttackType(rat, true));
            Assert.Single(ProjectileController.projectiles);
            // One arrow was loaded, so the shot empties the quiver slot to base item 0.
            Assert.Equal(0, World.player.EquippedItem(1, 0).BaseItem);

            // The empty quiver refuses the next shot: no projectile, no move.
            int moves = World.player.MovesTaken;
            Assert.False(CombatController.PlayerDetermineAttackType(rat, true));
            Assert.Single(ProjectileController.projectiles);
            Assert.Equal(moves, World.player.MovesTaken);
        }

        [Fact]
        public void SpellFromTheActionBarDamagesTheTargetAndCostsEnergy()
        {
            Creature rat = Arena();
            World.player.spells.Add(0);                         // Firebolt
            ActionBar.action_bar1[0] = new ActionButton { type = 2, index = 0 };
            // Selects the spell from the button just placed in bar slot 0, the same path a player
            // uses.
            ActionBar.SetSpell(1, 0);

            int hp = rat.StatCur[8];
            SpellController.CastSpell(rat.LocationX, rat.LocationY, null);

            Assert.True(rat.StatCur[8] < hp);
            Assert.Equal(30 - SpellController.spell_list[0].Energy, World.player.StatCur[9]);
            Assert.Equal(1, World.player.SkillPoints[23]);      // Fire Magic used
            Assert.Equal(1, World.player.SkillPoints[22]);      // Spellcasting used

            // Not enough energy: refused, nothing changes.
            World.player.StatCur[9] = SpellController.spell_list[0].Energy - 1;
            hp = rat.StatCur[8];
            SpellController.CastSpell(rat.LocationX, rat.LocationY, null);
            Assert.Equal(hp, rat.StatCur[8]);
            Assert.Equal(SpellController.spell_list[0].Energy - 1, World.player.StatCur[9]);
        }

        [Fact]
        public void AbilityStrikeKillsAndIsRefusedWithoutEnergy()
        {
            Creature rat = Arena();
            ActionBar.action_bar1[1] = new ActionButton { type = 3, index = 0 };
            ActionBar.SetAbility(1, 1);                         // Power Strike
            Assert.Equal(0, World.player.CurrentAbility);

            UntilDead(rat, () =>
            {
                // Energy is refilled before every try, so only misses, not running out of energy,
                // can make the loop repeat.
                World.player.StatCur[9] = 30;
                AbilityController.UseAbility(World.player, 0, rat.LocationX, rat.LocationY);
            });
            Assert.True(rat.Dead);

            // One point short of Bandage's cost; a refused use adds no heal-over-time effect.
            World.player.StatCur[9] = AbilityController.ability_list[27].Energy - 1;
            AbilityController.UseAbility(World.player, 27, PX, PY);   // Bandage
            Assert.DoesNotContain(World.player.effects, e => e.EffectType == (int)Global.EFFECT.HOT);
        }

        [Fact]
        public void LevelGainIsSpentOnTheLevelUpScreen()
        {
            Arena();
            Player p = World.player;
            // LevelTable[1] is the experience needed for level 2; UpdatePlayer turns it into a
            // level and 2 stat and 3 skill points.
            p.ExperiencePoints = p.LevelTable[1];
            p.UpdatePlayer();
            Assert.Equal(2, p.Level);
            Assert.Equal(2, p.StatPointsToSpend);
            Assert.Equal(3, p.SkillPointsToSpend);

            LevelUpScreen screen = new LevelUpScreen();
            InputState input = new InputState();
            for (int n = 0; n < 3; n++)                         // Strength "+" three times
            {
                // Released last frame and pressed this frame makes a fresh click. Three clicks
                // against two points: the third finds none left, so the count stops at 0.
                input.LastMouseState = new MouseState(465, 115, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
                input.CurrentMouseState = new MouseState(465, 115, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
                screen.HandleInput(input);
            }
            Assert.Equal(0, p.StatPointsToSpend);

            int strength = p.StatBase[0];
            // Accepting commits the spent points. Strength rises by 2, not 3, and skill points
            // stay at 3.
            screen.OnAccept(PlayerIndex.One);
            Assert.Equal(strength + 2, p.StatBase[0]);
            Assert.Equal(strength + 2, p.StatCur[0]);
            Assert.Equal(3, p.SkillPointsToSpend);
        }

        [Fact]
        public void DeathWritesTheGraveyardAndShowsTheDeathScreen()
        {
            Creature rat = Arena();
            World.player.StatCur[8] = 1;
            // The rat attacks until health is at or below 0, capped at 500 tries.
            for (int n = 0; n < 500 && World.player.StatCur[8] > 0; n++)
                CombatController.Attack(2, rat, World.player, false, 1f, false);
            Assert.True(World.player.StatCur[8] <= 0);

            // Built without running its constructor; the private screens list is set by reflection
            // so added screens can be read back with GetScreens.
            ScreenManager manager = (ScreenManager)RuntimeHelpers.GetUninitializedObject(typeof(ScreenManager));
            typeof(ScreenManager).GetField("screens", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new List<GameScreen>());
            GameplayScreen game = new GameplayScreen();
            game.ScreenManager = manager;
            // The current file is saved first so the finally block can restore it, or delete it if
            // it did not exist.
            int lines = File.Exists("graveyard.txt") ? File.ReadAllLines("graveyard.txt").Length : 0;
            string graveyard = File.Exists("graveyard.txt") ? File.ReadAllText("graveyard.txt") : null;
            try
            {
                // Called twice on purpose: one DeathScreen and one new graveyard line show that
                // the second call does nothing more.
                game.CheckForDeath();
                game.CheckForDeath();

                Assert.Single(manager.GetScreens(), s => s is DeathScreen);
                Assert.Equal(lines + 1, File.ReadAllLines("graveyard.txt").Length);
                Assert.True(Global.paused);
            }
            finally
            {
                Global.paused = false;
                if (graveyard == null)
                    File.Delete("graveyard.txt");
                else
                    File.WriteAllText("graveyard.txt", graveyard);
            }
        }

        // ---- the rules they rest on ----

        [Fact]
        public void ResistanceReducesOnlyItsOwnDamageTypeAndNeverHeals()
        {
            Creature rat = Arena();
            rat.StatCur[19] = 3;                                // fire resistance

            // Worked: fire 10 against resistance 3 gives 7; slashing, type 1, stays 10; fire 2
            // gives 0, not -1.
            int fire = 10, slash = 10, weak = 2;
            CombatController.ApplyResistance(ref fire, 4, rat);
            CombatController.ApplyResistance(ref slash, 1, rat);
            CombatController.ApplyResistance(ref weak, 4, rat);

            Assert.Equal(7, fire);
            Assert.Equal(10, slash);
            Assert.Equal(0, weak);

            // Nor does a critical hit that the defender's damage reduction outweighs.
            rat.StatCur[15] = 100;
            int health = rat.StatCur[8], crit = 0;
            CombatController.CriticalHit(World.player, rat, ref crit, 0, 1f);
            Assert.Equal(health, rat.StatCur[8]);
        }

        [Fact]
        public void PowerStrikeScalesANormalHit()
        {
            Creature rat = Arena();
            Player p = World.player;
            p.StatCur[10] = 150;                                // roll 101: always hits, never fumbles
            p.StatCur[36] = 0;                                  // no critical
            p.StatCur[12] = 10;
            p.StatCur[13] = 10;
            foreach (HitLocation h in rat.hit_locations)
                h.damage_reduction = 0;
            rat.StatCur[8] = 100;

            AbilityController.UseAbility(p, 0, rat.LocationX, rat.LocationY);   // +50% normal damage

            // 100 health less the 15 the boosted hit dealt.
            Assert.Equal(85, rat.StatCur[8]);
        }

        [Fact]
        public void SkillRisesEveryHundredPointsOfUseAndKeepsTheRest()
        {
            Arena();
            Player p = World.player;
            // Worked: 98 + 5 = 103 makes one rank, and 3 points carry over.
            p.SkillPoints[3] = 98;

            p.SkillUsed(3, 5);

            Assert.Equal(1, p.SkillBase[3]);
            Assert.Equal(1, p.Skill[3]);
            Assert.Equal(3, p.SkillPoints[3]);
            // Blade 1 teaches Lunge on the spot.
            Assert.Contains(5, p.abilities);
        }

        [Fact]
        public void WeaponAbilityNeedsItsWeaponAndSpellNeedsItsSkillLevel()
        {
            Arena();
            ActionBar.action_bar1[2] = new ActionButton { type = 3, index = 6 };   // Aimed Shot: bow
            ActionBar.SetAbility(1, 2);
            // Refused while a sword is held; accepted once base item 49, the long bow, is
            // equipped.
            Assert.Equal(-1, World.player.CurrentAbility);

            World.player.EquippedItem(0, 0).BaseItem = 49;
            ActionBar.SetAbility(1, 2);
            Assert.Equal(6, World.player.CurrentAbility);

            World.player.CurrentSpell = 13;                     // Ice Shard needs Water Magic 1
            SpellController.CastSpell(PX + 1, PY, null);
            // Water Magic is 0, so the cast is refused and energy stays at 30.
            Assert.Equal(30, World.player.StatCur[9]);
        }

        [Fact]
        public void ThrownHealingPotionNeverHealsPastTheMaximum()
        {
            Creature rat = Arena();
            World.player.StatBase[10] = 300;                    // always hits
            World.player.CalcStats();
            World.player.PotionToThrow = 129;                   // healing potion
            World.player.CurrentTarget = 0;
            // One below maximum, so any healing larger than 1 must stop at StatMax[8].
            rat.StatCur[8] = rat.StatMax[8] - 1;

            Assert.True(CombatController.PlayerThrowPotion(0, true));
            Assert.Equal(rat.StatMax[8], rat.StatCur[8]);
        }

        [Fact]
        public void KnockbackSpellPushesAwayUntilAWall()
        {
            Creature rat = Arena();
            // The wall at PX + 3 means the rat, starting at PX + 1, can only be pushed one tile to
            // PX + 2, even on a roll of 3.
            Map.Tile[PX + 3, PY] = Map.d["cave wall"];
            World.player.SkillBase[24] = 1;                     // Air Magic
            World.player.CalcStats();
            World.player.CurrentSpell = 15;                     // Gust: knockback 1-3, then damage

            SpellController.CastSpell(rat.LocationX, rat.LocationY, null);

            Assert.Equal(PX + 2, rat.LocationX);
            Assert.Contains(rat.effects, e => e.EffectType == 8);
        }
    }
}
