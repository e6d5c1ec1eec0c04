/*
 * Loads creature templates from a text file that holds one value per line into a shared list, and
 * moves the player's minions and the map's monsters on a grid pathfinder. Initialize calls
 * LoadCreatureList, which fills monster_info and num_creatures. MoveMinions and MoveMonsters each
 * rewrite the shared path_map for the tiles in view around the player and block the tiles their
 * own movers stand on. Then, for each mover, they save OldX and OldY, take one step along the
 * shared path, and undo the step when it lands on a tile it may not hold. When that tile holds the
 * target, they call CombatController.Attack instead. MoveMonsters first applies each living
 * monster's timed effects, and both movers end by calling CheckForDeath on every creature they
 * handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Descension
{
    /// <summary>
    /// All state here is static and shared, so the two movement methods read and overwrite the same
    /// walkability grid and path object.
    /// </summary>
    public static class CreatureController
    {
        /// <summary>
        /// Creature templates in the order they were read from the file; a record is added only
        /// after all of its lines have been parsed.
        /// </summary>
        public static List<Creature> monster_info = new List<Creature>();
        /// <summary>
        /// A fixed 256 by 256 walkability grid. Only the cells inside the current view window are
        /// rewritten on each move pass, so cells outside it keep whatever the last pass set.
        /// </summary>
        public static libtcod.TCODMap path_map = new libtcod.TCODMap(256, 256);
        /// <summary>
        /// One path object shared by every mover, with 1.41 as the diagonal step cost. Each compute
        /// replaces the previous route, so a compute must come right before the walk that uses it.
        /// </summary>
        public static libtcod.TCODPath path = new libtcod.TCODPath(path_map, 1.41f);

        /// <summary>
        /// Counts the loaded templates whose Name differs from Global.EMPTY_STRING. It is only ever
        /// increased, never reset here.
        /// </summary>
        public static int num_creatures = 0;

        /// <summary>
        /// Loading the creature list is the only setup step; it must run before anything reads
        /// monster_info or num_creatures.
        /// </summary>
        public static void Initialize()
        {
            LoadCreatureList();
        }

        /// <summary>
        /// Reads Global.CREATURE_LIST_SIZE records, each one a fixed sequence of lines. The
        /// sequence is name, experience, level, max moves, attack range, AI type, image flag, race,
        /// and sprite column and row. Then come the fly and swim flags, 37 stat lines, abilities,
        /// spells, fourteen item lists and hit locations, with one trailing line per record.
        /// Neither monster_info nor num_creatures is cleared first, so a second call appends to the
        /// first.
        /// </summary>
        public static void LoadCreatureList()
        {
            int i;

            try
            {
                // The path is relative to the working directory. The using block closes the reader
                // even when a parse error jumps to the catch.
                using (TextReader tr = new StreamReader("Data/creatures.txt"))
                {
                    // There is no end-of-file test. ReadLine returns null past the end, and
                    // Convert.ToInt32 of null gives 0 and Convert.ToBoolean of null gives false. A
                    // short file therefore yields records of zeros and nulls instead of an
                    // exception.
                    for (i = 0; i < Global.CREATURE_LIST_SIZE; i++)
                    {
                        Creature creature = new Creature();

                        // The field reads must stay in this exact order. Every later line is taken
                        // by position, so one extra or missing line shifts all following fields
                        // and records.
                        creature.Name = tr.ReadLine();
                        creature.Experience = Convert.ToInt32(tr.ReadLine());
                        creature.Level = Convert.ToInt32(tr.ReadLine());
                        creature.MaxMoves = Convert.ToInt32(tr.ReadLine());
                        creature.AttackRange = Convert.ToInt32(tr.ReadLine());
                        creature.AIType = Convert.ToInt32(tr.ReadLine());
                        // Convert.ToBoolean accepts only "True" or "False", in any letter case.
                        // Any other text throws FormatException, which the outer catch logs,
                        // ending the load.
                        creature.CreatureImage = Convert.ToBoolean(tr.ReadLine());
                        creature.Race = Convert.ToInt32(tr.ReadLine());

                        //Source rectangle
                        Rectangle source = new Rectangle();
                        // The image flag picks the frame size used to turn the sprite sheet column
                        // and row below into pixel offsets: 40 by 40 when set, 32 by 32 when
                        // clear.
                        if (creature.CreatureImage)
                        {
                            source.Width = 40;
                            source.Height = 40;
                        }
                        else
                        {
                            source.Width = 32;
                            source.Height = 32;
                        }
                        source.X = Convert.ToInt32(tr.ReadLine()) * source.Width;
                        source.Y = Convert.ToInt32(tr.ReadLine()) * source.Height;
                        creature.Source = source;

                        creature.CanFly = Convert.ToBoolean(tr.ReadLine());
                        creature.CanSwim = Convert.ToBoolean(tr.ReadLine());

                        // Exactly 37 stat lines are read in order into indices 0 through 36.
                        for (int j = 0; j < 37; j++) creature.StatMax[j] = Convert.ToInt32(tr.ReadLine());

                        // abilities
                        int count = Convert.ToInt32(tr.ReadLine());
                        // Each list is a count line followed by that many id lines. A count of
                        // zero reads nothing more.
                        for (int j = 0; j < count; j++) creature.abilities.Add(Convert.ToInt32(tr.ReadLine()));

                        // spells
                        count = Convert.ToInt32(tr.ReadLine());
                        for (int j = 0; j < count; j++) creature.spells.Add(Convert.ToInt32(tr.ReadLine()));

                        // Current stats start equal to the maximums just read, so each template
                        // begins at full values.
                        for (int j = 0; j < 37; j++) creature.StatCur[j] = creature.StatMax[j];

                        // get items
                        LoadCreatureItemList(tr, creature.weapon_list);
                        // The fourteen item lists are read in this fixed order, starting with the
                        // weapon list above. Reordering these calls would misalign every later
                        // line of the record.
                        LoadCreatureItemList(tr, creature.ammo_list);
                        LoadCreatureItemList(tr, creature.shield_list);
                        LoadCreatureItemList(tr, creature.armor_list);
                        LoadCreatureItemList(tr, creature.helmet_list);
                        LoadCreatureItemList(tr, creature.leggings_list);
                        LoadCreatureItemList(tr, creature.footgear_list);
                        LoadCreatureItemList(tr, creature.cloak_list);
                        LoadCreatureItemList(tr, creature.gloves_list);
                        LoadCreatureItemList(tr, creature.belt_list);
                        LoadCreatureItemList(tr, creature.wrist_list);
                        LoadCreatureItemList(tr, creature.neck_list);
                        LoadCreatureItemList(tr, creature.l_ring_list);
                        LoadCreatureItemList(tr, creature.r_ring_list);

                        // hit locations
                        count = Convert.ToInt32(tr.ReadLine());
                        // Each hit location takes three lines: type, name and hit chance.
                        for (int k = 0; k < count; k++)
                        {
                            HitLocation h = new HitLocation();

                            h.type = Convert.ToInt32(tr.ReadLine());
                            h.name = tr.ReadLine();
                            h.hit_chance = Convert.ToInt32(tr.ReadLine());
                            creature.hit_locations.Add(h);
                        }

                        // A record is added only after all its lines parsed. A failure partway
                        // through drops that record but keeps those already added.
                        monster_info.Add(creature);
                        // Reads and discards the separator line that ends each record.
                        tr.ReadLine();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any read or parse error is logged with its exception and stops the load. It is
                // not rethrown, so the game continues with a partial list.
                ErrorLog.AddError(new Message(DateTime.Now, "CreatureController.LoadCreatureList(): " + ex.Message), ex);
            }

            // This count runs after the try block whether or not loading failed, so it covers
            // exactly the records that made it into the list.
            for (i = 0; i < monster_info.Count; i++)
            {
                if (monster_info[i].Name != Global.EMPTY_STRING) num_creatures++;
            }
        }

        /// <summary>
        /// Fills one equipment list from the reader. The list is appended to and not cleared.
        /// </summary>
        private static void LoadCreatureItemList(TextReader tr, List<Item> list)
        {
            // The first line gives the number of items that follow.
            int num_items = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < num_items; i++)
            {
                // Each item takes exactly six lines: five integers, then a sixth passed after the
                // fixed 0 argument. The remaining arguments are the constants -1, -1 and false, so
                // an item record in the file is always six lines long.
                list.Add(new Item(
                    Convert.ToInt32(tr.ReadLine()),
                    Convert.ToInt32(tr.ReadLine()),
                    Convert.ToInt32(tr.ReadLine()),
                    Convert.ToInt32(tr.ReadLine()),
                    Convert.ToInt32(tr.ReadLine()),
                    0,
                    Convert.ToInt32(tr.ReadLine()),
                    -1,
                    -1,
                    false));
            }
        }
        
        /// <summary>
        /// Moves each summoned minion one step per call. A minion hunts the first monster while it
        /// lives, and otherwise follows the player. Every move is rolled back to OldX and OldY if
        /// it lands on the player, another minion, or the attacked monster, or if the minion cannot
        /// move.
        /// </summary>
        public static void MoveMinions()
        {
            int map_x = 0;
            int map_y = 0;
            int y;
            int x;
            // hunting_monster and i describe the current minion's target: i is the index into
            // Map.monsters, or -1 when the minion follows the player.
            bool hunting_monster;
            int i;
            int m;

            // The grid is rebuilt only when there are minions to move. With none, path_map keeps
            // its previous contents and the loop below does nothing.
            if (World.player.minions.Count > 0)
            {
                // Window cell (x, y) maps to the map cell offset so that the player sits at
                // (offset_x, offset_y). For example, with the player at column 100 and offset_x
                // 20, window column 0 is map column 80.
                for (y = 0; y < Map.num_tiles_y; y++)
                {
                    for (x = 0; x < Map.num_tiles_x; x++)
                    {
                        map_x = x + (World.player.LocationX - Map.offset_x);
                        map_y = y + (World.player.LocationY - Map.offset_y);
                        // Window cells that fall off the map edge are skipped, which keeps the
                        // Tile and Layer lookups in range.
                        if (Map.OnMap(map_x, map_y))
                        {
                            // For minions a cell is walkable only if its tile is neither solid nor
                            // liquid and its layer holds none of the four treasure chest entries.
                            // Every cell is marked transparent either way.
                            if (!Map.TileInfo(Map.Tile[map_x, map_y]).Solid && !Map.TileInfo(Map.Tile[map_x, map_y]).Liquid && 
                                Map.Layer[map_x, map_y] != Map.d["treasure chest 1"] && Map.Layer[map_x, map_y] != Map.d["treasure chest 2"] &&
                                Map.Layer[map_x, map_y] != Map.d["treasure chest 3"] && Map.Layer[map_x, map_y] != Map.d["treasure chest 4"])
                                path_map.setProperties(map_x, map_y, true, true);
                            else
                                path_map.setProperties(map_x, map_y, true, false);
                        }
                    }
                }

                // Minion tiles are blocked so that paths route around other minions. The player
                // and monster tiles stay walkable, so a path can end on them, and the checks below
                // turn that step into a rollback or an attack.
                for (m = 0; m < World.player.minions.Count; m++)
                {
                    path_map.setProperties(World.player.minions.ElementAt(m).LocationX, World.player.minions.ElementAt(m).LocationY, true, false);
                }
            }
            
            // Each minion takes at most one step per call, judged in list order. A minion that
            // moved earlier in the loop is already at its new tile when later minions check for
            // overlaps.
            for (int l = 0; l < World.player.minions.Count; l++)
            {
                hunting_monster = false;
                // Starts each minion with no monster target.
                i = -1;

                // The minion's position is converted to window-relative coordinates the same way
                // the grid was built. It must be at least 0 and below 1366 and 768, or the minion
                // does not act this call.
                if (World.player.minions.ElementAt(l).LocationX - World.player.LocationX + Map.offset_x >= 0 && World.player.minions.ElementAt(l).LocationY - World.player.LocationY + Map.offset_y >= 0 &&
                    World.player.minions.ElementAt(l).LocationX - World.player.LocationX + Map.offset_x < 1366 && World.player.minions.ElementAt(l).LocationY - World.player.LocationY + Map.offset_y < 768)
                {
                    // A minion on an unexplored cell does nothing this call.
                    if (Map.Explored[World.player.minions.ElementAt(l).LocationX, World.player.minions.ElementAt(l).LocationY] > 0)
                    {
                        // Determine if there are any monsters; a dead first monster is not hunted
                        if (Map.monsters.Count > 0 && !Map.monsters[0].Dead)
                        {
                            // Only Map.monsters[0] is ever considered. If it is dead, every minion
                            // follows the player even when other monsters live.
                            i = 0;
                            hunting_monster = true;
                        }
                        else
                        {
                            i = -1;
                            hunting_monster = false;
                        }

                        // Move towards player if there are no monsters
                        if (!hunting_monster)
                        {
                            // Saving the start tile first lets every rollback below undo this
                            // call's step.
                            World.player.minions.ElementAt(l).OldX = World.player.minions.ElementAt(l).LocationX;
                            World.player.minions.ElementAt(l).OldY = World.player.minions.ElementAt(l).LocationY;
                            // Routes toward the player's tile, which stays walkable on the grid;
                            // the checks afterward keep the minion from ending its step there.
                            path.compute(World.player.minions.ElementAt(l).LocationX, World.player.minions.ElementAt(l).LocationY, World.player.LocationX, World.player.LocationY);

                            x = World.player.minions.ElementAt(l).LocationX;
                            y = World.player.minions.ElementAt(l).LocationY;
                            // walk moves x and y one cell along the computed route, with
                            // recalculation enabled when the next cell is blocked.
                            path.walk(ref x, ref y, true);
                            World.player.minions.ElementAt(l).LocationX = x;
                            World.player.minions.ElementAt(l).LocationY = y;
                        }
                        else
                        {
                            // When hunting_monster is true, i was set to 0 above, so this branch
                            // always runs then.
                            if (i > -1)
                            {
                                World.player.minions.ElementAt(l).OldX = World.player.minions.ElementAt(l).LocationX;
                                World.player.minions.ElementAt(l).OldY = World.player.minions.ElementAt(l).LocationY;
                                // Monster tiles are not blocked on the minions' grid, so the route
                                // can end on the target itself.
                                path.compute(World.player.minions.ElementAt(l).LocationX, World.player.minions.ElementAt(l).LocationY, Map.monsters.ElementAt(i).LocationX, Map.monsters.ElementAt(i).LocationY);

                                x = World.player.minions.ElementAt(l).LocationX;
                                y = World.player.minions.ElementAt(l).LocationY;
                                path.walk(ref x, ref y, true);
                                World.player.minions.ElementAt(l).LocationX = x;
                                World.player.minions.ElementAt(l).LocationY = y;
                            }
                        }

                        // check to see if location is valid before attacking
                        if (!hunting_monster)
                        {
                            // do not move onto player
                            if (World.player.minions.ElementAt(l).CanAttack && World.player.minions.ElementAt(l).LocationX == World.player.LocationX && World.player.minions.ElementAt(l).LocationY == World.player.LocationY)
                            {
                                // move back to previous position
                                World.player.minions.ElementAt(l).LocationX = World.player.minions.ElementAt(l).OldX;
                                World.player.minions.ElementAt(l).LocationY = World.player.minions.ElementAt(l).OldY;
                            }
                        }
                        else
                        {
                            // attack monster
                            if (i > -1)
                            {
                                // Landing on the target's tile is treated as a melee hit. The
                                // minion returns to OldX and OldY, then attacks, so it never
                                // shares a tile with the monster.
                                if (World.player.minions.ElementAt(l).CanAttack && World.player.minions.ElementAt(l).LocationX == Map.monsters.ElementAt(i).LocationX && World.player.minions.ElementAt(l).LocationY == Map.monsters.ElementAt(i).LocationY)
                                {
                                    // move back to previous position
                                    World.player.minions.ElementAt(l).LocationX = World.player.minions.ElementAt(l).OldX;
                                    World.player.minions.ElementAt(l).LocationY = World.player.minions.ElementAt(l).OldY;
                                    // The attack uses mode 2, the same value the monsters use when
                                    // they step onto their target.
                                    CombatController.Attack(2, World.player.minions[l], Map.monsters[i], false, 1.0f, true);
                                }
                            }
                        }

                        // CanMove is read as this method finds it; it is not reset here. A minion
                        // that cannot move keeps its attack but is put back on its start tile.
                        if (!World.player.minions.ElementAt(l).CanMove)
                        {
                            World.player.minions.ElementAt(l).LocationX = World.player.minions.ElementAt(l).OldX;
                            World.player.minions.ElementAt(l).LocationY = World.player.minions.ElementAt(l).OldY;
                        }

                        // Check for other creatures
                        for (int n = 0; n < World.player.minions.Count; n++)
                        {
                            // Compares against every other minion's current tile, including
                            // minions already moved this call, and undoes the step on any match.
                            if (l != n && World.player.minions.ElementAt(l).LocationX == World.player.minions.ElementAt(n).LocationX && World.player.minions.ElementAt(l).LocationY == World.player.minions.ElementAt(n).LocationY)
                            {
                                World.player.minions.ElementAt(l).LocationX = World.player.minions.ElementAt(l).OldX;
                                World.player.minions.ElementAt(l).LocationY = World.player.minions.ElementAt(l).OldY;
                            }
                        }

                        // Check to see if on top of player
                        if (World.player.minions.ElementAt(l).LocationX == World.player.LocationX && World.player.minions.ElementAt(l).LocationY == World.player.LocationY)
                        {
                            // This final check has no CanAttack condition, so a minion never ends
                            // its step on the player's tile, whatever its flags.
                            World.player.minions.ElementAt(l).LocationX = World.player.minions.ElementAt(l).OldX;
                            World.player.minions.ElementAt(l).LocationY = World.player.minions.ElementAt(l).OldY;
                        }
                    }
                }
            }

            // The death check runs for every minion, including those skipped by the window or
            // explored tests.
            for (int p = 0; p < World.player.minions.Count; p++)
            {
                // check for death
                World.player.minions.ElementAt(p).CheckForDeath(false);
            }
        }

        /// <summary>
        /// Runs in two passes. The first updates the stats and timed effects of each living
        /// monster. The second rebuilds the grid and moves each living monster up to MaxMoves steps
        /// toward the player or the first minion, attacking on range or contact, then checks every
        /// monster for death.
        /// </summary>
        public static void MoveMonsters()
        {
            bool stunned;
            bool rooted;
            bool monster_ignore_minions;
            int map_x = 0;
            int map_y = 0;
            int y;
            int x;
            bool moveTowardsTarget;
            bool targetInRange;
            bool can_use_ability;

            // Dead monsters are skipped entirely; their effects neither tick nor expire.
            for (int i = 0; i < Map.monsters.Count; i++)
            {
                if (!Map.monsters[i].Dead)
                {
                    // Calculate new stats
                    Map.monsters[i].CalcMaxStats();
                    // Stats are recalculated before effects apply, so the increases below are
                    // added on top of freshly computed values.
                    Map.monsters[i].CalcCurStats();

                    // Reset flags unless set by effect
                    Map.monsters[i].CanMove = true;
                    // Both flags are set back to true each turn, so a stun or root lasts only
                    // while its effect remains in the list.
                    Map.monsters[i].CanAttack = true;

                    // Calculate effects
                    stunned = false;
                    rooted = false;
                    // stunned and rooted stay true once seen, so the flag block below reapplies
                    // them for every later effect in the same list.
                    for (int n = 0; n < Map.monsters[i].effects.Count; n++)
                    {
                        if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.STUN) stunned = true;
                        if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.ROOT) rooted = true;

                        // Determine flags
                        if (stunned)
                        {
                            // A stun stops both movement and melee.
                            Map.monsters[i].CanMove = false;
                            Map.monsters[i].CanAttack = false;
                        }
                        if (rooted)
                        {
                            // A root stops movement but leaves CanAttack alone.
                            Map.monsters[i].CanMove = false;
                        }

                        // An effect added this turn sets its flags but neither changes stats nor
                        // loses duration until a later turn.
                        if (Map.monsters[i].effects[n].FirstTurn != TurnController.TurnNumber)
                        {
                            // adjust stats
                            if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.FIRE_DOT || Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.LIGHTNING_DOT ||
                                Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.COLD_DOT || Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.ACID_DOT ||
                                Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.POISON_DOT || Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.UNHOLY_DOT ||
                                Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.HOLY_DOT || Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.MAGIC_DOT ||
                                Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.BLEED)
                            {
                                // The damage is a random value drawn between the effect's
                                // MinAmount and MaxAmount and taken from stat index 8. Death is
                                // not checked here; the CheckForDeath loop at the end of the
                                // method handles it.
                                int hit = Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                                Map.monsters[i].StatCur[8] -= hit;
                                MessageWindow.AddMessage(Map.monsters[i].Name + " hit for " + hit + " " + Global.DamageTypeNames[Map.monsters[i].effects[n].DamageType] + " damage.", Global.DamageTypeColors[Map.monsters[i].effects[n].DamageType]);
                            }
                            if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.BLEED)
                            {
                                int hit = Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                                Map.monsters[i].StatCur[8] -= hit;
                                MessageWindow.AddMessage(Map.monsters[i].Name + " hit for " + hit + " " + Global.DamageTypeNames[Map.monsters[i].effects[n].DamageType] + " damage.", Global.DamageTypeColors[Map.monsters[i].effects[n].DamageType]);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.HOT)    // heal
                            {
                                // Healing adds to the same stat index 8 that damage over time
                                // reduces.
                                Map.monsters[i].StatCur[8] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.AS_MOD)    // accuracy
                            {
                                // Each modifier branch adds a fresh random amount between
                                // MinAmount and MaxAmount to one fixed StatCur index. The amount
                                // is redrawn every turn the effect ticks.
                                Map.monsters[i].StatCur[11] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.BLK_MOD)    // evasion
                            {
                                Map.monsters[i].StatCur[17] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }                           
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.CRIT)    // dodge
                            {
                                Map.monsters[i].StatCur[36] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.DR_MOD)    // damage 
                            {
                                Map.monsters[i].StatCur[15] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.EN_MOD)    // crit chance 
                            {
                                Map.monsters[i].StatCur[9] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.EN_REGEN_MOD)    // crit multiplier 
                            {
                                Map.monsters[i].StatCur[35] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.HIT_MOD)    // counter 
                            {
                                Map.monsters[i].StatCur[10] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.AC_MOD)    // armor
                            {
                                int amount = Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                                // The armor modifier adds the same drawn amount both to
                                // StatCur[14] and to every hit location's armor_class.
                                Map.monsters[i].StatCur[14] += amount;

                                // affect hit locations
                                for (int j = 0; j < Map.monsters[i].hit_locations.Count; j++)
                                {
                                    // Applies the amount to each hit location so that hits aimed
                                    // at any body part see the change.
                                    Map.monsters[i].hit_locations[j].armor_class += amount;
                                }
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.HP_MOD)     // max health
                            {
                                Map.monsters[i].StatCur[8] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.HP_REGEN_MOD)     // max mana
                            {
                                Map.monsters[i].StatCur[34] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.MAX_DMG_MOD)     // speed
                            {
                                Map.monsters[i].StatCur[13] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.MIN_DMG_MOD)     // initiative
                            {
                                Map.monsters[i].StatCur[12] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.VR_MOD)     // XP bonus
                            {
                                Map.monsters[i].StatCur[7] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.AR_MOD)    // character defense
                            {
                                Map.monsters[i].StatCur[22] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.ARR_MOD)     // character strength
                            {
                                Map.monsters[i].StatCur[18] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.CR_MOD)     // character magic
                            {
                                Map.monsters[i].StatCur[21] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.FR_MOD)     // character dex
                            {
                                Map.monsters[i].StatCur[19] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.HR_MOD)     // character wis
                            {
                                Map.monsters[i].StatCur[25] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.LR_MOD)     // character con
                            {
                                Map.monsters[i].StatCur[20] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.MAR_MOD)     // character armor
                            {
                                Map.monsters[i].StatCur[16] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.PR_MOD)     // character parry
                            {
                                Map.monsters[i].StatCur[23] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }
                            else if (Map.monsters[i].effects[n].EffectType == (int)Global.EFFECT.UR_MOD)     // character shield
                            {
                                Map.monsters[i].StatCur[24] += Global.Random(Map.monsters[i].effects[n].MinAmount, Map.monsters[i].effects[n].MaxAmount);
                            }

                            // decrement duration
                            Map.monsters[i].effects[n].Duration--;

                            // remove expired effects
                            if (Map.monsters[i].effects[n].Duration <= 0)
                            {
                                // Duration is decremented first, so an effect with duration 1
                                // ticks once, on its first eligible turn, and is removed in that
                                // same pass.
                                Map.monsters[i].effects.RemoveAt(n);

                                // Calculate new stats
                                Map.monsters[i].CalcMaxStats();
                                // Stats are recalculated right after the removal so the expired
                                // effect no longer counts.
                                Map.monsters[i].CalcCurStats();
                                // Stepping n back keeps the effect that shifted into slot n from
                                // being skipped. With effects [A, B] and A expiring at n = 0, n
                                // becomes -1, the loop raises it to 0, and B is processed.
                                n--;
                            }
                        }
                    }
                }
            }

            // Resets the scratch coordinates before the grid is rebuilt for the monsters.
            map_x = 0;
            map_y = 0;
            
            // With no monsters the grid is not rebuilt and no death checks run.
            if (Map.monsters.Count > 0)
            {
                // setup map
                for (y = 0; y < Map.num_tiles_y; y++)
                {
                    for (x = 0; x < Map.num_tiles_x; x++)
                    {
                        map_x = x + (World.player.LocationX - Map.offset_x);
                        map_y = y + (World.player.LocationY - Map.offset_y);
                        if (Map.OnMap(map_x, map_y))
                        {
                            // For monsters, liquid tiles stay walkable, unlike the minion grid.
                            // Whether a liquid step is allowed is decided later from CanFly and
                            // CanSwim, and only when the monster chases the player.
                            if (!Map.TileInfo(Map.Tile[map_x, map_y]).Solid &&
                                Map.Layer[map_x, map_y] != Map.d["treasure chest 1"] && Map.Layer[map_x, map_y] != Map.d["treasure chest 2"] &&
                                Map.Layer[map_x, map_y] != Map.d["treasure chest 3"] && Map.Layer[map_x, map_y] != Map.d["treasure chest 4"])
                                path_map.setProperties(map_x, map_y, true, true);
                            else
                                path_map.setProperties(map_x, map_y, true, false);
                        }
                    }
                }

                // Living monster tiles are blocked once, before any monster moves. They are not
                // updated as monsters step, so the overlap check at the end of each step is what
                // keeps two monsters apart.
                for (int i = 0; i < Map.monsters.Count; i++)
                {
                    if (!Map.monsters[i].Dead) path_map.setProperties(Map.monsters[i].LocationX, Map.monsters[i].LocationY, true, false);
                }
                
                // move monsters
                for (int s = 0; s < Map.monsters.Count; s++)
                {
                    // These flags are set once per monster, not per step. For AI types other than
                    // 2 and 3 they are never changed, so such monsters always approach in melee.
                    moveTowardsTarget = true;
                    targetInRange = false;
                    can_use_ability = false;
                    if (!Map.monsters[s].Dead)
                    {                    
                        // Each monster repeats the whole decide, move and attack sequence up to
                        // MaxMoves times per call. For example, MaxMoves 2 gives two path steps or
                        // two attacks.
                        for (int i2 = 0; i2 < Map.monsters[s].MaxMoves; i2++)
                        {
                            // Uses the same window-relative bounds as the minions. A monster
                            // outside them spends its steps doing nothing.
                            if (Map.monsters[s].LocationX - World.player.LocationX + Map.offset_x >= 0 && Map.monsters[s].LocationY - World.player.LocationY + Map.offset_y >= 0 &&
                                Map.monsters[s].LocationX - World.player.LocationX + Map.offset_x < 1366 && Map.monsters[s].LocationY - World.player.LocationY + Map.offset_y < 768)
                            {
                                // decide whether to approach or attack from range
                                if (Map.monsters[s].AIType == 2)
                                {
                                    // see if can use ability
                                    if (!CombatController.MonsterUseAbility(Map.monsters[s]))
                                    {
                                        // No ability was used, so the monster falls back to
                                        // walking toward its target.
                                        moveTowardsTarget = true;
                                        targetInRange = false;
                                        can_use_ability = false;
                                    }
                                    else
                                    {
                                        // An ability was used on this step, so the movement and
                                        // attack block below is skipped for this step.
                                        moveTowardsTarget = false;
                                        targetInRange = false;
                                        can_use_ability = true;
                                    }
                                }
                                else if (Map.monsters[s].AIType == 3)
                                {
                                    // archer
                                    if (Global.Distance(Map.monsters[s].LocationX, Map.monsters[s].LocationY, World.player.LocationX, World.player.LocationY) <= Map.monsters[s].AttackRange)
                                    {
                                        // Being within AttackRange is not enough; the target
                                        // counts as in range only if the line check below finds
                                        // nothing blocking sight.
                                        moveTowardsTarget = false;
                                        targetInRange = true;

                                        // check for obstacles between monster and player
                                        x = Map.monsters.ElementAt(s).LocationX;
                                        y = Map.monsters.ElementAt(s).LocationY;
                                        // Walks the grid line from the monster toward the player,
                                        // starting with the monster's own tile. step returns true
                                        // once the line is finished, which ends the loop.
                                        libtcod.TCODLine.init(x, y, World.player.LocationX, World.player.LocationY);
                                        do
                                        {
                                            // A blocking flag on either the base tile or the layer
                                            // cancels the shot, and the monster moves instead.
                                            if (Map.TileInfo(Map.Tile[x, y]).BlockLos || Map.TileInfo(Map.Layer[x, y]).BlockLos)
                                            {
                                                moveTowardsTarget = true;
                                                targetInRange = false;
                                                break;
                                            }
                                        } while (!libtcod.TCODLine.step(ref x, ref y));
                                    }
                                    else
                                    {
                                        // Out of range, the archer approaches like a melee
                                        // monster.
                                        moveTowardsTarget = true;
                                        targetInRange = false;
                                    }
                                }

                                // check if monster is to ignore minions
                                monster_ignore_minions = true;
                                // Each step, when minions exist, a roll above 50 on 1 to 100 sends
                                // the monster after the first minion instead of the player.
                                if (World.player.minions.Count > 0 && Global.Random(1, 100) > 50) monster_ignore_minions = false;

                                // a monster that used an ability on this move does nothing else on it
                                if (!can_use_ability)
                                {
                                    // Monster is seeking the player
                                    if (monster_ignore_minions)
                                    {
                                        // player is in range
                                        if (targetInRange)
                                        {
                                            // In-range attacks use mode 1 and do not move the
                                            // monster. The range and sight checks were made
                                            // against the player, even when the branch below
                                            // targets a minion.
                                            CombatController.Attack(1, Map.monsters[s], World.player, false, 1.0f, true);
                                        }
                                        else
                                        {
                                            // Move towards player
                                            if (moveTowardsTarget)
                                            {
                                                // The start tile is saved only when the monster
                                                // actually paths. Steps that attack from range keep
                                                // the previous OldX and OldY.
                                                Map.monsters[s].OldX = Map.monsters[s].LocationX;
                                                Map.monsters[s].OldY = Map.monsters[s].LocationY;
                                                path.compute(Map.monsters[s].LocationX, Map.monsters[s].LocationY, World.player.LocationX, World.player.LocationY);

                                                x = Map.monsters[s].LocationX;
                                                y = Map.monsters[s].LocationY;
                                                path.walk(ref x, ref y, true);

                                                // A liquid destination is entered only by a flyer or
                                                // a swimmer. Otherwise the monster stays put for
                                                // this step.
                                                if (Map.TileInfo(Map.Tile[x, y]).Liquid)
                                                {
                                                    if (Map.monsters[s].CanFly || Map.monsters[s].CanSwim)
                                                    {
                                                        Map.monsters[s].LocationX = x;
                                                        Map.monsters[s].LocationY = y;
                                                    }
                                                }
                                                else if (!Map.TileInfo(Map.Tile[x, y]).Liquid)
                                                {
                                                    // Any non-liquid destination is accepted here; the
                                                    // occupancy checks below may still undo it.
                                                    Map.monsters[s].LocationX = x;
                                                    Map.monsters[s].LocationY = y;
                                                }
                                            }

                                            // check to see if location is valid before attacking
                                            for (int o = 0; o < World.player.minions.Count; o++)
                                            {
                                                // Minion tiles are not blocked on the grid, so a
                                                // step onto a minion is undone here before the
                                                // player check.
                                                if (Map.monsters[s].LocationX == World.player.minions.ElementAt(o).LocationX && Map.monsters[s].LocationY == World.player.minions.ElementAt(o).LocationY)
                                                {
                                                    // move back to previous position
                                                    Map.monsters[s].LocationX = Map.monsters[s].OldX;
                                                    Map.monsters[s].LocationY = Map.monsters[s].OldY;
                                                }
                                            }
                                            
                                            // attack player
                                            if (Map.monsters[s].CanAttack && Map.monsters[s].LocationX == World.player.LocationX && Map.monsters[s].LocationY == World.player.LocationY)
                                            {
                                                // move back to previous position
                                                Map.monsters[s].LocationX = Map.monsters[s].OldX;
                                                Map.monsters[s].LocationY = Map.monsters[s].OldY;
                                                // Stepping onto the player counts as a melee hit:
                                                // the monster returns to its start tile and attacks
                                                // with mode 2. Without CanAttack it stays on the
                                                // player's tile until the CanMove or overlap checks
                                                // move it back.
                                                CombatController.Attack(2, Map.monsters[s], World.player, false, 1.0f, true);
                                            }
                                        }
                                    }
                                    else
                                        // Monster is seeking the minion
                                    {
                                        // Re-checks for minions even though the roll above already
                                        // required some.
                                        if (World.player.minions.Count > 0)
                                        {
                                            // target is in range
                                            if (targetInRange)
                                            {
                                                // Fires at the first minion using the range result
                                                // computed against the player.
                                                CombatController.Attack(1, Map.monsters[s], World.player.minions[0], false, 1.0f, true);
                                            }
                                            else
                                            {
                                                // Move towards minion
                                                if (moveTowardsTarget)
                                                {
                                                    Map.monsters[s].OldX = Map.monsters[s].LocationX;
                                                    Map.monsters[s].OldY = Map.monsters[s].LocationY;
                                                    // Chasing a minion uses only the route step; there
                                                    // is no liquid check in this branch, unlike the
                                                    // chase of the player.
                                                    path.compute(Map.monsters[s].LocationX, Map.monsters[s].LocationY, World.player.minions.ElementAt(0).LocationX, World.player.minions.ElementAt(0).LocationY);

                                                    x = Map.monsters[s].LocationX;
                                                    y = Map.monsters[s].LocationY;
                                                    path.walk(ref x, ref y, true);

                                                    Map.monsters[s].LocationX = x;
                                                    Map.monsters[s].LocationY = y;
                                                }

                                                // do not move onto player
                                                if (Map.monsters[s].CanAttack && Map.monsters[s].LocationX == World.player.LocationX && Map.monsters[s].LocationY == World.player.LocationY)
                                                {
                                                    // move back to previous position
                                                    Map.monsters[s].LocationX = Map.monsters[s].OldX;
                                                    // The player's tile is walkable on the grid, so a
                                                    // route toward a minion can pass through it; this
                                                    // undoes such a step when the monster can attack.
                                                    Map.monsters[s].LocationY = Map.monsters[s].OldY;
                                                }

                                                // attack minion
                                                if (Map.monsters[s].CanAttack && Map.monsters[s].LocationX == World.player.minions.ElementAt(0).LocationX && Map.monsters[s].LocationY == World.player.minions.ElementAt(0).LocationY)
                                                {
                                                    // move back to previous position
                                                    Map.monsters[s].LocationX = Map.monsters[s].OldX;
                                                    Map.monsters[s].LocationY = Map.monsters[s].OldY;
                                                    // Contact with the first minion works like contact
                                                    // with the player: step back, then attack with mode
                                                    // 2.
                                                    CombatController.Attack(2, Map.monsters[s], World.player.minions[0], false, 1.0f, true);
                                                }
                                            }
                                        }
                                    }
                                }

                                // A stunned or rooted monster can still pick a route, but its step
                                // is undone here, so it ends where it started.
                                if (!Map.monsters[s].CanMove)
                                {
                                    Map.monsters[s].LocationX = Map.monsters[s].OldX;
                                    Map.monsters[s].LocationY = Map.monsters[s].OldY;
                                }

                                // Check for other creatures
                                for (int n = 0; n < Map.monsters.Count; n++)
                                {
                                    if (!Map.monsters[n].Dead)
                                    {
                                        // Only living monsters count as occupants. A monster that
                                        // already moved this call is compared at its new tile.
                                        if (s != n && Map.monsters[s].LocationX == Map.monsters[n].LocationX && Map.monsters[s].LocationY == Map.monsters[n].LocationY)
                                        {
                                            Map.monsters[s].LocationX = Map.monsters[s].OldX;
                                            Map.monsters[s].LocationY = Map.monsters[s].OldY;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Every monster, dead or alive, gets a death check with true, after all monsters
                // have finished their steps.
                for (int i = 0; i < Map.monsters.Count; i++)
                {
                    // check for monster death
                    Map.monsters[i].CheckForDeath(true);
                }
            }
        }        
    }
}
