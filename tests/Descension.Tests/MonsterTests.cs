/*
 * Each test first calls OpenFloor, which resets the static Map and World.player state to a grass
 * floor with one player, because every test shares that state. The test then places monsters,
 * minions, traps or spawners and drives them through TurnController.EndTurn, the GameInput trap
 * checks or a cave save and load. Creature positions and stats are read straight from the placed
 * objects, and Written turns a creature into its saved text so it can be compared after a round
 * trip through a file.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;
using Descension;

namespace Descension.Tests
{
    /// <summary>
    /// Monsters from spawners, their turns, their death, traps, and a cave level kept on disk.
    /// </summary>
    public class MonsterTests
    {
        /// <summary>
        /// Also names the save file, Data/Maps/Underground/&lt;name&gt;.dat, which the cave test
        /// deletes in its finally block.
        /// </summary>
        const string cave = "Monster Test Cave level 1";

        /// <summary>
        /// An open floor with the player on it, as the turn code sees a map.
        /// </summary>
        static Player OpenFloor(int x, int y)
        {
            Startup.Run();
            MessageWindow.is_initialized = false;
            Map.Initialize();
            // Explored is set to 50 on every tile, and each tile becomes grass with no layer.
            Startup.GrassMap(50);
            Map.overworld = false;
            // These lists are static and keep whatever an earlier test left in them.
            Map.monsters.Clear();
            Map.traps.Clear();
            Map.ground_items.Clear();
            Map.monster_spawners.Clear();
            World.player = new Player();
            World.player.Initialize(x, y);
            // StatBase[5] starts at 10, which the trap test finds too low to spot its trap before
            // raising it.
            World.player.StatBase[8] = 1000;
            World.player.StatBase[5] = 10;
            World.player.hit_locations.Add(new HitLocation());
            World.player.CalcStats();
            // Set after CalcStats so that current health starts at exactly 1000. The trap test's
            // 996 and the other tests' "< 1000" checks count down from this value.
            World.player.StatCur[8] = 1000;
            return World.player;
        }

        /// <summary>
        /// Two creatures count as equal here when Creature.Write produces the same text for both.
        /// </summary>
        static string Written(Creature c)
        {
            StringWriter sw = new StringWriter();
            c.Write(sw);
            return sw.ToString();
        }

        [Fact]
        public void SpawnedMonsterIsItsTemplateWithItsGear()
        {
            OpenFloor(40, 40);
            // Spawned again until the random type is one whose template carries a weapon.
            Creature m, t;
            do
            {
                // Cleared on each pass so that Single sees only the monster just spawned.
                Map.monsters.Clear();
                new Spawner(43, 41).SpawnMonster();
                m = Map.monsters.Single();
                t = CreatureController.monster_info.First(c => c.Name == m.Name);
            }
            while (t.weapon_list.Count == 0);
            Assert.InRange(m.Level, 1, 2);
            Assert.Equal(43, m.LocationX);
            Assert.Equal(41, m.LocationY);
            Assert.Equal(t.StatMax[8], m.StatCur[8]);
            Assert.Equal(t.hit_locations.Count, m.hit_locations.Count);
            // Each spawned monster gets its own hit locations rather than sharing the template's.
            Assert.NotSame(t.hit_locations[0], m.hit_locations[0]);

            Item w = m.EquippedItem(0, 0);
            Assert.Contains(t.weapon_list, i => i.BaseItem == w.BaseItem);
            // The spawned value is the template's base, plus the weapon item's Stat[0], plus its
            // material's StatMod[0].
            Assert.Equal(t.StatMax[10] + InventoryController.item_list[w.BaseItem].Stat[0] + InventoryController.weapon_materials[w.Material].StatMod[0],
                         m.StatCur[10]);
        }

        [Fact]
        public void MonstersWalkToThePlayerAndAttack()
        {
            Player p = OpenFloor(40, 40);
            // The rat stands 6 tiles east of the player and the bat 7 tiles south.
            Creature rat = new Creature(0, 46, 40);
            Creature bat = new Creature(2, 40, 47);
            Map.monsters.Add(rat);
            Map.monsters.Add(bat);

            TurnController.EndTurn();
            // One step after one turn: x goes from 46 to 45.
            Assert.Equal(45, rat.LocationX);
            // The bat has two moves a turn.
            Assert.Equal(45, bat.LocationY);

            for (int turn = 0; turn < 10; turn++)
                TurnController.EndTurn();
            Assert.True(p.StatCur[8] < 1000);
            Assert.Equal(1, Global.Distance(rat.LocationX, rat.LocationY, p.LocationX, p.LocationY));
            Assert.Equal(1, Global.Distance(bat.LocationX, bat.LocationY, p.LocationX, p.LocationY));
            // With a 256-wide map, x * 256 + y is unique for each tile, so this checks that the
            // two monsters stand on different tiles.
            Assert.NotEqual(rat.LocationX * 256 + rat.LocationY, bat.LocationX * 256 + bat.LocationY);
        }

        [Fact]
        public void MonsterAfterOneThatClawedStillMoves()
        {
            OpenFloor(40, 40);
            // The wolf starts adjacent to the player, so its first move can be an attack.
            Creature wolf = new Creature(5, 41, 40);
            Creature bat = new Creature(2, 40, 47);
            Map.monsters.Add(wolf);
            Map.monsters.Add(bat);
            wolf.StatCur[9] = 3;                // energy for one Claw
            // With OldX at 0, a later value of 41 can only come from the wolf's own step.
            wolf.OldX = 0;

            TurnController.EndTurn();
            Assert.Equal(0, wolf.StatCur[9]);
            // Its second move is a step at the player, which begins by noting where it stood.
            Assert.Equal(41, wolf.OldX);
            // The bat comes after the wolf in the list, and it still takes both of its moves.
            Assert.Equal(45, bat.LocationY);
        }

        [Fact]
        public void SummonedMinionFollowsThePlayer()
        {
            Player p = OpenFloor(40, 40);
            // The minion starts 6 tiles south of the player and reaches y 45 after one turn.
            Creature wolf = new Creature(25, 40, 46);
            p.minions.Add(wolf);
            // A slain monster stays in the list, and the minion does not keep hunting it.
            Creature rat = new Creature(0, 40, 50);
            rat.Dead = true;
            Map.monsters.Add(rat);

            TurnController.EndTurn();
            Assert.Equal(45, wolf.LocationY);
            for (int turn = 0; turn < 10; turn++)
                TurnController.EndTurn();
            Assert.Equal(1, Global.Distance(wolf.LocationX, wolf.LocationY, p.LocationX, p.LocationY));

            // A minion brought to zero health by a monster dies.
            wolf.StatCur[8] = 0;
            TurnController.EndTurn();
            Assert.True(wolf.Dead);
        }

        [Fact]
        public void TrapIsSpottedFromBesideAndHurtsAfterResistance()
        {
            Player p = OpenFloor(40, 40);
            // The trap sits diagonally next to the player and does 6 to 6 acid damage. Its notice
            // value of 11 is what the spotting check is compared against.
            Trap acid = new Trap("Acid Trap", 41, 41, 6, 6, (int)Global.DAMAGE_TYPES.ACID, 1, 11, new Rectangle(15, 30, 32, 32));
            Map.traps.Add(acid);

            GameInput.CheckForTraps();
            Assert.False(acid.Seen);
            p.StatBase[5] = 11;
            p.StatBase[22] = 2;
            p.CalcStats();
            GameInput.CheckForTraps();
            Assert.True(acid.Seen);

            p.LocationX = 41;
            p.LocationY = 41;
            GameInput.CheckForTrap(41, 41);
            // The trap's fixed 6 damage arrives as 4 after the player's resistance (1000 - 996).
            Assert.Equal(996, p.StatCur[8]);
            // A trap that has gone off is removed from the map.
            Assert.Empty(Map.traps);
        }

        [Fact]
        public void CaveWithMonstersAndTrapsComesBackFromItsFile()
        {
            OpenFloor(40, 40);
            // Each value set here differs from its default, so the load must actually restore it.
            Map.Tile[3, 4] = Map.d["grass"] + 1;
            Map.Explored[5, 6] = 200;
            Map.current_level = 2;
            Map.monster_spawners.Add(new Spawner(70, 71));
            Creature kobold = new Creature(3, 50, 51);
            kobold.StatCur[8] = 4;
            Effect e = new Effect();
            e.EffectType = 44;
            e.Duration = 3;
            kobold.effects.Add(e);
            kobold.abilities.Add(20);
            Map.monsters.Add(kobold);
            Trap pit = new Trap("Pit Trap", 60, 61, 1, 4, 0, 1, 10, new Rectangle(13, 30, 32, 32));
            pit.Seen = true;
            Map.traps.Add(pit);
            // Captured before the save, so the loaded kobold's health, effect and ability can be
            // checked against it.
            string kobold_text = Written(kobold);

            // The finally block deletes the cave file even if the save or the load throws.
            try
            {
                Map.SaveCaveData(cave);
                Map.monsters.Clear();
                Map.traps.Clear();
                Map.monster_spawners.Clear();
                Map.Tile[3, 4] = 0;
                Map.current_level = 0;

                Map.LoadCaveData(cave);
            }
            finally
            {
                File.Delete("Data/Maps/Underground/" + cave + ".dat");
            }

            Assert.Equal(cave, Map.Name);
            Assert.Equal(2, Map.current_level);
            Assert.Equal(Map.d["grass"] + 1, Map.Tile[3, 4]);
            Assert.Equal(200, Map.Explored[5, 6]);
            Assert.Equal(70, Map.monster_spawners.Single().LocationX);
            Assert.Equal(kobold_text, Written(Map.monsters.Single()));
            Trap t = Map.traps.Single();
            // Every field passed to the constructor is compared except its seventh argument.
            Assert.Equal(new object[] { "Pit Trap", 60, 61, 1, 4, 0, 10, true, pit.Source },
                         new object[] { t.Name, t.LocX, t.LocY, t.MinDamage, t.MaxDamage, t.DamageType, t.PerToNotice, t.Seen, t.Source });
        }
    }
}
