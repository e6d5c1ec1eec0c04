/*
 * Saves the game in two independent phases. The first writes the player, storage container, action
 * bars, current map identity, region transitions, turn number and 3x3 region names to
 * Saved/player.sav, one value per line. It then asks Map to save the current map according to its
 * type. The second phase runs even if the first failed: it empties the saved Regions, Towns and
 * Underground map folders, keeping each folder's index .txt, and refills them with copies of the
 * matching Data/Maps files. Failures in either phase are logged through ErrorLog and shown to the
 * user instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Descension
{
    public static class GameSave
    {
        public static void Write()
        {
            // An exception anywhere here stops the rest of the player file and the map save, but
            // the second try block below still runs.
            try
            {
                // The file is overwritten, not appended. The format is positional with no labels,
                // so the order of these WriteLine calls is the file format, and any reader must
                // take lines in exactly this order. Blank lines separate the sections.
                using (TextWriter write = new StreamWriter("Saved/player.sav"))
                {
                    //player
                    write.WriteLine(World.player.Name);
                    // Each value is written in its ToString form, one per line, so each field
                    // takes exactly one line as long as its text holds no line break.
                    write.WriteLine(World.player.Beard);
                    write.WriteLine(World.player.CanFly);
                    write.WriteLine(World.player.CurrentSpell);
                    write.WriteLine(World.player.CurrentTarget);
                    write.WriteLine(World.player.ExperiencePoints);
                    write.WriteLine(World.player.Gold);
                    write.WriteLine(World.player.Hair);
                    write.WriteLine(World.player.Hunger);
                    write.WriteLine(World.player.HungerPoints);
                    write.WriteLine(World.player.HungerState);
                    write.WriteLine(World.player.IsRunning);
                    write.WriteLine(World.player.OldX);
                    write.WriteLine(World.player.OldY);
                    write.WriteLine(World.player.LastRegionLocationX);
                    write.WriteLine(World.player.LastRegionLocationY);
                    write.WriteLine(World.player.Level);
                    write.WriteLine(World.player.LocationX);
                    write.WriteLine(World.player.LocationY);
                    write.WriteLine(World.player.PotionToThrow);
                    write.WriteLine(World.player.Race);
                    write.WriteLine(World.player.Sex);
                    write.WriteLine(World.player.ThrowPotion);
                    write.WriteLine(World.player.StatPointsToSpend);
                    write.WriteLine(World.player.SkillPointsToSpend);
                    // This blank line ends the player fields. The level table that follows has
                    // Global.MAX_NUM_PLAYER_LEVELS entries with no count line in front, so a
                    // reader must know that constant.
                    write.WriteLine();

                    //level table
                    for (int i = 0; i < Global.MAX_NUM_PLAYER_LEVELS; i++)
                        write.WriteLine(World.player.LevelTable[i]);

                    write.WriteLine();

                    //stats
                    for (int i = 0; i < 37; i++)
                        write.WriteLine(World.player.StatBase[i]);

                    for (int i = 0; i < 37; i++)
                        write.WriteLine(World.player.StatBonus[i]);

                    for (int i = 0; i < 37; i++)
                        write.WriteLine(World.player.StatCur[i]);

                    for (int i = 0; i < 37; i++)
                        write.WriteLine(World.player.StatMax[i]);

                    write.WriteLine();

                    //skills

                    for (int i = 0; i < 39; i++)
                        write.WriteLine(World.player.Skill[i]);

                    // Skills use the same block layout with 39 entries each: values, base, bonus,
                    // then points. So skill k's points sit 3*39 + k = 117 + k lines into the
                    // section.
                    for (int i = 0; i < 39; i++)
                        write.WriteLine(World.player.SkillBase[i]);

                    for (int i = 0; i < 39; i++)
                        write.WriteLine(World.player.SkillBonus[i]);

                    for (int i = 0; i < 39; i++)
                        write.WriteLine(World.player.SkillPoints[i]);

                    write.WriteLine();

                    //hit locations
                    write.WriteLine(World.player.hit_locations.Count);

                    // Lists of variable length are preceded by their Count so a reader knows how
                    // many records follow. Each hit location takes six lines.
                    for (int i = 0; i < World.player.hit_locations.Count; i++)
                    {
                        write.WriteLine(World.player.hit_locations[i].damage_reduction);
                        write.WriteLine(World.player.hit_locations[i].armor_class);
                        write.WriteLine(World.player.hit_locations[i].hit_chance);
                        write.WriteLine(World.player.hit_locations[i].name);
                        write.WriteLine(World.player.hit_locations[i].skill);
                        write.WriteLine(World.player.hit_locations[i].type);
                    }

                    write.WriteLine();

                    //equipment
                    for (int i = 0; i < Global.EQUIPPED_ITEMS_HEIGHT; i++)
                    {
                        // Slots are visited row by row, with EquippedItem taking the column first.
                        // With grid width W, the item at column j, row i is record i*W + j, and
                        // each record is eight lines. Every slot is written, so a null slot would
                        // throw and end the player file here.
                        for (int j = 0; j < Global.EQUIPPED_ITEMS_WIDTH; j++)
                        {
                            write.WriteLine(World.player.EquippedItem(j, i).BaseItem);
                            write.WriteLine(World.player.EquippedItem(j, i).Material);
                            write.WriteLine(World.player.EquippedItem(j, i).PlusEnc);
                            write.WriteLine(World.player.EquippedItem(j, i).PostEnc);
                            write.WriteLine(World.player.EquippedItem(j, i).PreEnc);
                            write.WriteLine(World.player.EquippedItem(j, i).Rarity);
                            write.WriteLine(World.player.EquippedItem(j, i).StackSize);
                            write.WriteLine(World.player.EquippedItem(j, i).Value);
                        }
                    }

                    write.WriteLine();

                    //inventory
                    for (int i = 0; i < Global.INVENTORY_HEIGHT; i++)
                    {
                        // The inventory uses the same row-major, eight-lines-per-item layout over
                        // INVENTORY_WIDTH by INVENTORY_HEIGHT.
                        for (int j = 0; j < Global.INVENTORY_WIDTH; j++)
                        {
                            write.WriteLine(World.player.InventoryItem(j, i).BaseItem);
                            write.WriteLine(World.player.InventoryItem(j, i).Material);
                            write.WriteLine(World.player.InventoryItem(j, i).PlusEnc);
                            write.WriteLine(World.player.InventoryItem(j, i).PostEnc);
                            write.WriteLine(World.player.InventoryItem(j, i).PreEnc);
                            write.WriteLine(World.player.InventoryItem(j, i).Rarity);
                            write.WriteLine(World.player.InventoryItem(j, i).StackSize);
                            write.WriteLine(World.player.InventoryItem(j, i).Value);
                        }
                    }

                    write.WriteLine();

                    //spells
                    write.WriteLine(World.player.spells.Count);

                    // Spells and abilities are each written as a count followed by one ToString
                    // line per entry.
                    for (int i = 0; i < World.player.spells.Count; i++)
                    {
                        write.WriteLine(World.player.spells[i]);
                    }

                    write.WriteLine();

                    //abilities
                    write.WriteLine(World.player.abilities.Count);

                    for (int i = 0; i < World.player.abilities.Count; i++)
                    {
                        write.WriteLine(World.player.abilities[i]);
                    }

                    write.WriteLine();

                    //storage container
                    for (int i = 0; i < Global.STORAGE_CONTAINER_HEIGHT; i++)
                    {
                        // The container is read through the static StorageContainer rather than
                        // the player, but it uses the same eight-line item records.
                        for (int j = 0; j < Global.STORAGE_CONTAINER_WIDTH; j++)
                        {
                            write.WriteLine(StorageContainer.InventoryItem(j, i).BaseItem);
                            write.WriteLine(StorageContainer.InventoryItem(j, i).Material);
                            write.WriteLine(StorageContainer.InventoryItem(j, i).PlusEnc);
                            write.WriteLine(StorageContainer.InventoryItem(j, i).PostEnc);
                            write.WriteLine(StorageContainer.InventoryItem(j, i).PreEnc);
                            write.WriteLine(StorageContainer.InventoryItem(j, i).Rarity);
                            write.WriteLine(StorageContainer.InventoryItem(j, i).StackSize);
                            write.WriteLine(StorageContainer.InventoryItem(j, i).Value);
                        }
                    }

                    write.WriteLine();
                    //effects

                    write.WriteLine(World.player.effects.Count);
                    // Each effect takes eight lines. An empty list writes only the count 0.
                    for (int i = 0; i < World.player.effects.Count; i++)
                    {
                        write.WriteLine(World.player.effects[i].DamageType);
                        write.WriteLine(World.player.effects[i].Duration);
                        write.WriteLine(World.player.effects[i].EffectIndex);
                        write.WriteLine(World.player.effects[i].EffectType);
                        write.WriteLine(World.player.effects[i].FirstTurn);
                        write.WriteLine(World.player.effects[i].MaxAmount);
                        write.WriteLine(World.player.effects[i].MinAmount);
                        write.WriteLine(World.player.effects[i].Spell);
                    }

                    write.WriteLine();

                    //minions
                    write.WriteLine(World.player.minions.Count);
                    // Each minion takes 14 single lines, then 37 current and 37 maximum stat
                    // values, for 88 lines in all. Minion base and bonus stats are not stored.
                    for (int i = 0; i < World.player.minions.Count; i++)
                    {
                        write.WriteLine(World.player.minions[i].AIType);
                        write.WriteLine(World.player.minions[i].AttackRange);
                        write.WriteLine(World.player.minions[i].CanAttack);
                        write.WriteLine(World.player.minions[i].CanMove);
                        write.WriteLine(World.player.minions[i].Experience);
                        write.WriteLine(World.player.minions[i].Level);
                        write.WriteLine(World.player.minions[i].LocationX);
                        write.WriteLine(World.player.minions[i].LocationY);
                        write.WriteLine(World.player.minions[i].MaxMoves);
                        write.WriteLine(World.player.minions[i].Name);
                        write.WriteLine(World.player.minions[i].OldX);
                        write.WriteLine(World.player.minions[i].OldY);
                        write.WriteLine(World.player.minions[i].Source.X);
                        write.WriteLine(World.player.minions[i].Source.Y);

                        //stats
                        for (int j = 0; j < 37; j++)
                            write.WriteLine(World.player.minions[i].StatCur[j]);

                        for (int j = 0; j < 37; j++)
                            write.WriteLine(World.player.minions[i].StatMax[j]);
                    }

                    write.WriteLine();

                    //action bar
                    for (int i = 0; i < 10; i++)
                    {
                        // Each bar has a fixed 10 slots of four lines each, so a bar takes 40
                        // lines with no count line in front.
                        write.WriteLine(ActionBar.action_bar1[i].type);
                        write.WriteLine(ActionBar.action_bar1[i].index);
                        write.WriteLine(ActionBar.action_bar1[i].inv_x);
                        write.WriteLine(ActionBar.action_bar1[i].inv_y);
                    }

                    write.WriteLine();

                    for (int i = 0; i < 10; i++)
                    {
                        write.WriteLine(ActionBar.action_bar2[i].type);
                        write.WriteLine(ActionBar.action_bar2[i].index);
                        write.WriteLine(ActionBar.action_bar2[i].inv_x);
                        write.WriteLine(ActionBar.action_bar2[i].inv_y);
                    }

                    write.WriteLine();

                    //map information
                    write.WriteLine(Map.map_type);
                    write.WriteLine(Map.Name);

                    write.WriteLine();

                    //region transitions
                    write.WriteLine(World.transitions.Count);

                    // Transitions are read from World, not the player. Each one takes nine lines.
                    for (int i = 0; i < World.transitions.Count; i++)
                    {
                        write.WriteLine(World.transitions[i].location_x);
                        write.WriteLine(World.transitions[i].location_y);
                        write.WriteLine(World.transitions[i].map_name);
                        write.WriteLine(World.transitions[i].to_region_x);
                        write.WriteLine(World.transitions[i].to_region_y);
                        write.WriteLine(World.transitions[i].transition_to_map);
                        write.WriteLine(World.transitions[i].transition_to_x);
                        write.WriteLine(World.transitions[i].transition_to_y);
                        write.WriteLine(World.transitions[i].type);
                    }

                    write.WriteLine();

                    write.WriteLine(TurnController.TurnNumber);

                    write.WriteLine();

                    // Names are written with x varying fastest, so region_names[x, y] is entry y*3
                    // + x; for example, [2, 1] is entry 5 counting from zero. No blank line
                    // follows, so this block ends the file.
                    for (int y = 0; y < 3; y++)
                    {
                        for (int x = 0; x < 3; x++)
                        {
                            write.WriteLine(World.region_names[x, y]);
                        }
                    }

                    // Closing here, before the map save, flushes the player file even if the map
                    // save then throws.
                    write.Close();

                    // Only the current map is saved, chosen by map_type: towns and caves by name,
                    // the overworld by its current region coordinates. Any other map_type saves no
                    // map data.
                    if (Map.map_type == (int)Global.MAP_TYPE.TOWN)
                    {
                        Map.SaveTownData(Map.Name);
                    }
                    else if (Map.map_type == (int)Global.MAP_TYPE.UNDERGROUND)
                    {
                        Map.SaveCaveData(Map.Name);
                    }
                    else if (Map.map_type == (int)Global.MAP_TYPE.OVERWORLD)
                    {
                        Map.SaveRegionData(Map.current_region_x, Map.current_region_y);
                    }
                }

            }
            catch (Exception ex)
            {
                // The message box shows the exception's own message. The log gets that message
                // twice: once as the text and again under "Message:".
                ErrorLog.AddError(new Message(DateTime.Now, ex.Message), ex);
            }

            try
            {
                // Every file except the index .txt is deleted. The kept file is matched by exact
                // string comparison with the path returned for that folder argument.
                string[] filePaths = Directory.GetFiles("Saved/Maps/Regions/");
                foreach (string filePath in filePaths)
                    if (filePath != "Saved/Maps/Regions/regions.txt")
                        File.Delete(filePath);
                filePaths = Directory.GetFiles("Saved/Maps/Towns/");
                foreach (string filePath in filePaths)
                    if (filePath != "Saved/Maps/Towns/towns.txt")
                        File.Delete(filePath);
                filePaths = Directory.GetFiles("Saved/Maps/Underground/");
                foreach (string filePath in filePaths)
                    if (filePath != "Saved/Maps/Underground/underground.txt")
                        File.Delete(filePath);

                //Region Map Save
                DirectoryInfo source_dir1 = new DirectoryInfo("Data/Maps/Regions");
                DirectoryInfo target_dir1 = new DirectoryInfo("Saved/Maps/Regions");

                // Files are copied with overwrite on, so a Data file with the index file's name
                // would replace the kept one. Subfolders are not copied.
                foreach (FileInfo file in source_dir1.GetFiles())
                {
                    file.CopyTo(Path.Combine(target_dir1.ToString(), file.Name), true);
                }

                //Town Map Save
                DirectoryInfo source_dir2 = new DirectoryInfo("Data/Maps/Towns");
                DirectoryInfo target_dir2 = new DirectoryInfo("Saved/Maps/Towns");

                foreach (FileInfo file in source_dir2.GetFiles())
                {
                    file.CopyTo(Path.Combine(target_dir2.ToString(), file.Name), true);
                }

                //Underground Map Save
                DirectoryInfo source_dir3 = new DirectoryInfo("Data/Maps/Underground");
                DirectoryInfo target_dir3 = new DirectoryInfo("Saved/Maps/Underground");

                // A missing Data or Saved folder throws and skips the remaining steps of this
                // phase.
                foreach (FileInfo file in source_dir3.GetFiles())
                {
                    file.CopyTo(Path.Combine(target_dir3.ToString(), file.Name), true);
                }
            }
            catch (Exception ex)
            {
                // Here the text is only a method label. The appended exception details carry the
                // cause, and the message box shows just the label.
                ErrorLog.AddError(new Message(DateTime.Now, "GameSave.Write(): "), ex);
            }
        }
    }
}
