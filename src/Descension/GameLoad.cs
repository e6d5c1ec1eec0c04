/*
 * Restores a saved game from "Saved/player.sav", where each value sits on its own line in a fixed
 * order. The values go into shared static state: World.player, StorageContainer, ActionBar,
 * World.transitions, TurnController and World.region_names. Read then copies the saved region,
 * town and underground map files over the matching Data map folders. Last, it loads the current
 * map through Map, using the map type and name read from the save. Parsing and copying sit in
 * separate try blocks, so a failed parse is logged and the copy and map load still run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Descension
{
    /// <summary>
    /// Holds no state of its own; Read writes straight into the static members of other classes.
    /// </summary>
    public static class GameLoad
    {
        #region Read
        /// <summary>
        /// Reads in the saved game
        /// </summary>
        public static void Read()
        {

            // type and map_name are declared outside the try so the map choice at the end of Read
            // can use them. If reading fails before they are set, they keep these initial values.
            int type = 0;
            string map_name = "";
            try
            {
                // Open the file and read all the values
                TextReader s = new StreamReader("Saved/player.sav");
                // The line order is the file format, so one line too many or too few shifts every
                // later value into the wrong field. At end of file ReadLine returns null, which
                // Convert.ToInt32 and Convert.ToBoolean turn into 0 and false. Text that is not a
                // number throws a FormatException and jumps to the catch.
                World.player.Name = s.ReadLine();
                World.player.Beard = Convert.ToInt32(s.ReadLine());
                World.player.CanFly = Convert.ToBoolean(s.ReadLine());
                World.player.CurrentSpell = Convert.ToInt32(s.ReadLine());
                World.player.CurrentTarget = Convert.ToInt32(s.ReadLine());
                World.player.ExperiencePoints = Convert.ToInt32(s.ReadLine());
                World.player.Gold = Convert.ToInt32(s.ReadLine());
                World.player.Hair = Convert.ToInt32(s.ReadLine());
                World.player.Hunger = Convert.ToInt32(s.ReadLine());
                World.player.HungerPoints = Convert.ToInt32(s.ReadLine());
                World.player.HungerState = Convert.ToInt32(s.ReadLine());
                World.player.IsRunning = Convert.ToBoolean(s.ReadLine());
                World.player.OldX = Convert.ToInt32(s.ReadLine());
                World.player.OldY = Convert.ToInt32(s.ReadLine());
                World.player.LastRegionLocationX = Convert.ToInt32(s.ReadLine());
                World.player.LastRegionLocationY = Convert.ToInt32(s.ReadLine());
                World.player.Level = Convert.ToInt32(s.ReadLine());
                World.player.LocationX = Convert.ToInt32(s.ReadLine());
                World.player.LocationY = Convert.ToInt32(s.ReadLine());
                World.player.PotionToThrow = Convert.ToInt32(s.ReadLine());
                World.player.Race = Convert.ToInt32(s.ReadLine());
                World.player.Sex = Convert.ToInt32(s.ReadLine());
                World.player.ThrowPotion = Convert.ToBoolean(s.ReadLine());
                World.player.StatPointsToSpend = Convert.ToInt32(s.ReadLine());
                World.player.SkillPointsToSpend = Convert.ToInt32(s.ReadLine());

                // skip a line
                s.ReadLine();

                // Read in level table
                for (int i = 0; i < Global.MAX_NUM_PLAYER_LEVELS; i++)
                    World.player.LevelTable[i] = Convert.ToInt32(s.ReadLine());

                // skip a line
                s.ReadLine();

                // Read in stats
                for (int i = 0; i < 37; i++)
                    World.player.StatBase[i] = Convert.ToInt32(s.ReadLine());

                // This is the second of four 37-line stat blocks, read as base, bonus, current and
                // max, so the stats take 148 lines in all.
                for (int i = 0; i < 37; i++)
                    World.player.StatBonus[i] = Convert.ToInt32(s.ReadLine());

                for (int i = 0; i < 37; i++)
                    World.player.StatCur[i] = Convert.ToInt32(s.ReadLine());

                for (int i = 0; i < 37; i++)
                    World.player.StatMax[i] = Convert.ToInt32(s.ReadLine());

                // skip a line
                s.ReadLine();

                // Read in skills
                for (int i = 0; i < 39; i++)
                    World.player.Skill[i] = Convert.ToInt32(s.ReadLine());

                // Skills follow the same pattern with 39 lines per array, read as Skill,
                // SkillBase, SkillBonus and SkillPoints, so they take 156 lines.
                for (int i = 0; i < 39; i++)
                    World.player.SkillBase[i] = Convert.ToInt32(s.ReadLine());

                for (int i = 0; i < 39; i++)
                    World.player.SkillBonus[i] = Convert.ToInt32(s.ReadLine());

                for (int i = 0; i < 39; i++)
                    World.player.SkillPoints[i] = Convert.ToInt32(s.ReadLine());

                // skip a line
                s.ReadLine();

                // Sections of varying length start with a count line. A count of 3 here means the
                // next 18 lines describe three hit locations of six lines each.
                int num_locs = Convert.ToInt32(s.ReadLine());
                for (int i = 0; i < num_locs; i++)
                {
                    HitLocation new_loc = new HitLocation();
                    new_loc.damage_reduction = Convert.ToInt32(s.ReadLine());
                    new_loc.armor_class = Convert.ToInt32(s.ReadLine());
                    new_loc.hit_chance = Convert.ToInt32(s.ReadLine());
                    // The name is taken as the raw line without parsing, so it may contain spaces
                    // but must fit on one line.
                    new_loc.name = s.ReadLine();
                    new_loc.skill = Convert.ToInt32(s.ReadLine());
                    new_loc.type = Convert.ToInt32(s.ReadLine());
                    // Each location is added with Add, after any entries the list already holds.
                    World.player.hit_locations.Add(new_loc);
                }

                // skip a line
                s.ReadLine();

                // Read in items
                for (int row = 0; row < Global.EQUIPPED_ITEMS_HEIGHT; row++)
                {
                    // Rows form the outer loop and columns the inner loop, so slot order is
                    // (0,0),(1,0)..(6,0),(0,1). The 2 x 7 = 14 slots at 8 lines each take 112
                    // lines.
                    for (int col = 0; col < Global.EQUIPPED_ITEMS_WIDTH; col++)
                    {
                        // This writes into the slot object that EquippedItem returns rather than
                        // replacing it, one line per property, eight per slot.
                        World.player.EquippedItem(col, row).BaseItem = Convert.ToInt32(s.ReadLine());
                        World.player.EquippedItem(col, row).Material = Convert.ToInt32(s.ReadLine());
                        World.player.EquippedItem(col, row).PlusEnc = Convert.ToInt32(s.ReadLine());
                        World.player.EquippedItem(col, row).PostEnc = Convert.ToInt32(s.ReadLine());
                        World.player.EquippedItem(col, row).PreEnc = Convert.ToInt32(s.ReadLine());
                        World.player.EquippedItem(col, row).Rarity = Convert.ToInt32(s.ReadLine());
                        World.player.EquippedItem(col, row).StackSize = Convert.ToInt32(s.ReadLine());
                        World.player.EquippedItem(col, row).Value = Convert.ToInt32(s.ReadLine());
                    }
                }

                // skip a line
                s.ReadLine();

                // Read in Player Inventory
                for (int row = 0; row < Global.INVENTORY_HEIGHT; row++)
                {
                    // The inventory uses the same row-outer, column-inner order and eight lines
                    // per slot as the equipped items. The block is therefore INVENTORY_WIDTH ×
                    // INVENTORY_HEIGHT × 8 lines long.
                    for (int col = 0; col < Global.INVENTORY_WIDTH; col++)
                    {
                        World.player.InventoryItem(col, row).BaseItem = Convert.ToInt32(s.ReadLine());
                        World.player.InventoryItem(col, row).Material = Convert.ToInt32(s.ReadLine());
                        World.player.InventoryItem(col, row).PlusEnc = Convert.ToInt32(s.ReadLine());
                        World.player.InventoryItem(col, row).PostEnc = Convert.ToInt32(s.ReadLine());
                        World.player.InventoryItem(col, row).PreEnc = Convert.ToInt32(s.ReadLine());
                        World.player.InventoryItem(col, row).Rarity = Convert.ToInt32(s.ReadLine());
                        World.player.InventoryItem(col, row).StackSize = Convert.ToInt32(s.ReadLine());
                        World.player.InventoryItem(col, row).Value = Convert.ToInt32(s.ReadLine());
                    }
                }

                // skip a line
                s.ReadLine();

                // Read in Player spells
                int num = Convert.ToInt32(s.ReadLine());
                // The count line gives how many spell indexes follow, one per line. A count of 0
                // reads nothing and moves straight on to the separator line.
                for (int i = 0; i < num; i++)
                {
                    World.player.spells.Add(Convert.ToInt32(s.ReadLine()));
                }

                // skip a line
                s.ReadLine();

                // Read in Player abilities
                num = Convert.ToInt32(s.ReadLine());
                for (int i = 0; i < num; i++)
                {
                    // Abilities use the same layout as spells: a count line, then one index per
                    // line.
                    World.player.abilities.Add(Convert.ToInt32(s.ReadLine()));
                }

                // skip a line
                s.ReadLine();

                // Read in storage container items
                for (int row = 0; row < Global.STORAGE_CONTAINER_HEIGHT; row++)
                {
                    // The storage container fills StorageContainer's static slots with the same
                    // eight-line slot layout, independent of the player's inventory.
                    for (int col = 0; col < Global.STORAGE_CONTAINER_WIDTH; col++)
                    {
                        StorageContainer.InventoryItem(col, row).BaseItem = Convert.ToInt32(s.ReadLine());
                        StorageContainer.InventoryItem(col, row).Material = Convert.ToInt32(s.ReadLine());
                        StorageContainer.InventoryItem(col, row).PlusEnc = Convert.ToInt32(s.ReadLine());
                        StorageContainer.InventoryItem(col, row).PostEnc = Convert.ToInt32(s.ReadLine());
                        StorageContainer.InventoryItem(col, row).PreEnc = Convert.ToInt32(s.ReadLine());
                        StorageContainer.InventoryItem(col, row).Rarity = Convert.ToInt32(s.ReadLine());
                        StorageContainer.InventoryItem(col, row).StackSize = Convert.ToInt32(s.ReadLine());
                        StorageContainer.InventoryItem(col, row).Value = Convert.ToInt32(s.ReadLine());
                    }
                }

                // skip a line
                s.ReadLine();

                // Read in Players effects
                num = Convert.ToInt32(s.ReadLine());
                // Each effect takes eight lines, so a count of 2 consumes 16 lines before the
                // separator.
                for (int i = 0; i < num; i++)
                {
                    Effect new_effect = new Effect();
                    new_effect.DamageType = Convert.ToInt32(s.ReadLine());
                    new_effect.Duration = Convert.ToInt32(s.ReadLine());
                    new_effect.EffectIndex = Convert.ToInt32(s.ReadLine());
                    new_effect.EffectType = Convert.ToInt32(s.ReadLine());
                    new_effect.FirstTurn = Convert.ToInt32(s.ReadLine());
                    new_effect.MaxAmount = Convert.ToInt32(s.ReadLine());
                    new_effect.MinAmount = Convert.ToInt32(s.ReadLine());
                    new_effect.Spell = Convert.ToInt32(s.ReadLine());
                    World.player.effects.Add(new_effect);
                }

                // skip a line
                s.ReadLine();

                // Each minion takes 14 single-value lines plus 37 current and 37 max stat lines,
                // 88 lines in all. Two minions therefore consume 176 lines.
                num = Convert.ToInt32(s.ReadLine());
                for (int i = 0; i < num; i++)
                {
                    Creature nc = new Creature();
                    nc.AIType = Convert.ToInt32(s.ReadLine());
                    nc.AttackRange = Convert.ToInt32(s.ReadLine());
                    nc.CanAttack = Convert.ToBoolean(s.ReadLine());
                    nc.CanMove = Convert.ToBoolean(s.ReadLine());
                    nc.Experience = Convert.ToInt32(s.ReadLine());
                    nc.Level = Convert.ToInt32(s.ReadLine());
                    nc.LocationX = Convert.ToInt32(s.ReadLine());
                    nc.LocationY = Convert.ToInt32(s.ReadLine());
                    nc.MaxMoves = Convert.ToInt32(s.ReadLine());
                    nc.Name = s.ReadLine();
                    nc.OldX = Convert.ToInt32(s.ReadLine());
                    nc.OldY = Convert.ToInt32(s.ReadLine());
                    // Only the sprite's X and Y come from the file; width and height are fixed at
                    // 40 by 40 here.
                    Rectangle rect = new Rectangle();
                    rect.X = Convert.ToInt32(s.ReadLine());
                    rect.Y = Convert.ToInt32(s.ReadLine());
                    rect.Width = 40;
                    rect.Height = 40;
                    nc.Source = rect;
                    for (int j = 0; j < 37; j++)
                        nc.StatCur[j] = Convert.ToInt32(s.ReadLine());
                    for (int j = 0; j < 37; j++)
                        nc.StatMax[j] = Convert.ToInt32(s.ReadLine());
                    World.player.minions.Add(nc);
                }
                // skip a line
                s.ReadLine();

                for (int i = 0; i < 10; i++)
                {
                    // Each of the 10 buttons is newly created, replacing whatever was in that
                    // slot, and reads four lines, so the bar takes 40 lines.
                    ActionBar.action_bar1[i] = new ActionButton();
                    ActionBar.action_bar1[i].type = Convert.ToInt32(s.ReadLine());
                    ActionBar.action_bar1[i].index = Convert.ToInt32(s.ReadLine());
                    ActionBar.action_bar1[i].inv_x = Convert.ToInt32(s.ReadLine());
                    ActionBar.action_bar1[i].inv_y = Convert.ToInt32(s.ReadLine());
                }

                // skip a line
                s.ReadLine();

                for (int i = 0; i < 10; i++)
                {
                    // The second bar uses the same 10 buttons of four lines each and also replaces
                    // every slot.
                    ActionBar.action_bar2[i] = new ActionButton();
                    ActionBar.action_bar2[i].type = Convert.ToInt32(s.ReadLine());
                    ActionBar.action_bar2[i].index = Convert.ToInt32(s.ReadLine());
                    ActionBar.action_bar2[i].inv_x = Convert.ToInt32(s.ReadLine());
                    ActionBar.action_bar2[i].inv_y = Convert.ToInt32(s.ReadLine());
                }

                // skip a line
                s.ReadLine();
                
                // Read map info
                type = Convert.ToInt32(s.ReadLine());
                // type picks which Map loader runs at the end of Read, and map_name is passed to
                // that loader.
                map_name = s.ReadLine();

                // skip a line
                s.ReadLine();

                num = Convert.ToInt32(s.ReadLine());
                for (int i = 0; i < num; i++)
                {
                    // Each transition takes nine lines, two of which are raw map-name strings, and
                    // is added to World.transitions.
                    Transition new_trans = new Transition();

                    new_trans.location_x = Convert.ToInt32(s.ReadLine());
                    new_trans.location_y = Convert.ToInt32(s.ReadLine());
                    new_trans.map_name = s.ReadLine();
                    new_trans.to_region_x = Convert.ToInt32(s.ReadLine());
                    new_trans.to_region_y = Convert.ToInt32(s.ReadLine());
                    new_trans.transition_to_map = s.ReadLine();
                    new_trans.transition_to_x = Convert.ToInt32(s.ReadLine());
                    new_trans.transition_to_y = Convert.ToInt32(s.ReadLine());
                    new_trans.type = Convert.ToInt32(s.ReadLine());
                    World.transitions.Add(new_trans);
                }

                // skip a line
                s.ReadLine();

                // Read in turn number
                TurnController.TurnNumber = Convert.ToInt32(s.ReadLine());

                // skip a line
                s.ReadLine();

            // Nine names fill a 3 × 3 grid with r as the outer loop, stored as [c, r]. The first
            // three lines go to [0,0], [1,0] and [2,0]; the next three go to row 1.
            for(int r = 0; r < 3; r++)
            {
                for (int c = 0; c < 3; c++)
                    World.region_names[c,r] = s.ReadLine();
            }

                // Close the file
                s.Close();
            }
            catch (Exception e)
            {
                // Fields read before a failure keep their new values and later ones stay as they
                // were. The message and the exception go to ErrorLog.
                ErrorLog.AddError(new Message(DateTime.Now, "GameLoad.Read(): " + e.Message), e);
            }

            try
            {
                // Every top-level file in each Saved map folder is copied into the matching Data
                // folder, overwriting files of the same name; subfolders are not copied.
                DirectoryInfo d = new DirectoryInfo("Saved/Maps/Regions");
                DirectoryInfo d2 = new DirectoryInfo("Data/Maps/Regions");
                // GetFiles throws if the Saved folder is missing, which ends this try, so any
                // folders after it are not copied.
                foreach (FileInfo fi in d.GetFiles())
                {
                    fi.CopyTo(Path.Combine(d2.ToString(), fi.Name), true);
                }
                
                d = new DirectoryInfo("Saved/Maps/Towns");
                d2 = new DirectoryInfo("Data/Maps/Towns");
                foreach (FileInfo fi in d.GetFiles())
                {
                    fi.CopyTo(Path.Combine(d2.ToString(), fi.Name), true);
                }

                d = new DirectoryInfo("Saved/Maps/Underground");
                d2 = new DirectoryInfo("Data/Maps/Underground");
                foreach (FileInfo fi in d.GetFiles())
                {
                    fi.CopyTo(Path.Combine(d2.ToString(), fi.Name), true);
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "GameLoad.Read(): "), e);
            }
            // Open the correct map

            if (type == (int)Global.MAP_TYPE.TOWN)
            {
                // At most one loader runs, matched on the MAP_TYPE value. A type that matches none
                // of the three loads no map.
                Map.LoadTown(map_name);
            }
            else if (type == (int)Global.MAP_TYPE.UNDERGROUND)
            {
                Map.LoadCaveData(map_name);
            }
            else if (type == (int)Global.MAP_TYPE.OVERWORLD)
            {
                Map.LoadRegionData(map_name);
            }
        }
        #endregion
    }
}
