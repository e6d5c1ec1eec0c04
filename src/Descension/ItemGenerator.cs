/*
 * Builds random in-world loot. A static class loads three lists of base-item ids from text files,
 * then sorts the already loaded InventoryController enchant and material arrays into per-slot,
 * per-tier lists of indices. GenerateGroundItem picks a base item by the player's level and rolls
 * a plus enchant. It then calls GetRandomMaterial, GetRandomPreEnchant and GetRandomPostEnchant,
 * and each of these draws an index from the list that matches the item type and
 * World.player.Level. All lists are static and shared, so Initialize has to run once, after
 * InventoryController's arrays and World.player exist, and before any item is generated.
 * Initialize also writes two text dumps under Data/Temp: the names in the enchant and material
 * lists, and 10000 sample item names.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Descension
{
    /// <summary>
    /// Every list below is filled by Initialize through Add and is never cleared. A second
    /// Initialize call therefore appends every index again, and a duplicated index is then twice as
    /// likely to be picked by the ElementAt draws in the Get and Generate methods.
    /// </summary>
    public static class ItemGenerator
    {
        //item loot tables
        public static List<int> loot_table_1 = new List<int>();
        /// <summary>
        /// Holds base-item ids, which are indices into InventoryController.item_list, read from
        /// Data/loot_table_2.txt. GenerateGroundItem draws from this table while World.player.Level
        /// is 4 to 7, and from loot_table_1 below level 4.
        /// </summary>
        public static List<int> loot_table_2 = new List<int>();
        /// <summary>
        /// This table is drawn from at player level 8 and above, with no upper bound, so it is the
        /// last tier. It is read from Data/loot_table_3.txt in file order, and duplicate ids are
        /// kept.
        /// </summary>
        public static List<int> loot_table_3 = new List<int>();

        //enchant loot tables
        public static List<int> melee_weapon_pre_enchants_uncommon = new List<int>();
        /// <summary>
        /// In each pre/post pair, the pre list holds indices into InventoryController.enchants_pre
        /// and the post list holds indices into enchants_post. These uncommon lists take only
        /// enchants whose Rarity is exactly 1, and they are drawn from while World.player.Level is
        /// below 10.
        /// </summary>
        public static List<int> melee_weapon_post_enchants_uncommon = new List<int>();

        /// <summary>
        /// Ranged lists accept RangedWeapon, Weapon and MeleeAndRangedWeapon enchants, so an
        /// enchant of either of the last two types appears in both the melee and the ranged lists.
        /// GetRandomPreEnchant uses these lists for Ranged base items that are not wands.
        /// </summary>
        public static List<int> ranged_weapon_pre_enchants_uncommon = new List<int>();
        public static List<int> ranged_weapon_post_enchants_uncommon = new List<int>();

        /// <summary>
        /// Ammo lists accept only enchants typed Ammo. Every other slot list also admits
        /// Weapon-typed enchants.
        /// </summary>
        public static List<int> ammo_pre_enchants_uncommon = new List<int>();
        public static List<int> ammo_post_enchants_uncommon = new List<int>();

        /// <summary>
        /// Wand lists accept Wand and Weapon enchants only, not RangedWeapon or
        /// MeleeAndRangedWeapon. They are chosen for Ranged base items whose Wand flag is true.
        /// </summary>
        public static List<int> wand_pre_enchants_uncommon = new List<int>();
        public static List<int> wand_post_enchants_uncommon = new List<int>();

        /// <summary>
        /// Shield lists take Weapon, Shield and ShieldAndArmor enchants. Each armor-slot list from
        /// here down to cloak follows the same pattern, with its own slot type in place of Shield.
        /// </summary>
        public static List<int> shield_pre_enchants_uncommon = new List<int>();
        public static List<int> shield_post_enchants_uncommon = new List<int>();

        public static List<int> armor_pre_enchants_uncommon = new List<int>();
        public static List<int> armor_post_enchants_uncommon = new List<int>();

        public static List<int> helmet_pre_enchants_uncommon = new List<int>();
        public static List<int> helmet_post_enchants_uncommon = new List<int>();

        public static List<int> leggings_pre_enchants_uncommon = new List<int>();
        public static List<int> leggings_post_enchants_uncommon = new List<int>();

        public static List<int> footgear_pre_enchants_uncommon = new List<int>();
        public static List<int> footgear_post_enchants_uncommon = new List<int>();

        /// <summary>
        /// Gloves lists are also drawn from for TYPE_ARM items, which have no lists of their own.
        /// </summary>
        public static List<int> gloves_pre_enchants_uncommon = new List<int>();
        public static List<int> gloves_post_enchants_uncommon = new List<int>();

        public static List<int> belt_pre_enchants_uncommon = new List<int>();
        public static List<int> belt_post_enchants_uncommon = new List<int>();

        public static List<int> cloak_pre_enchants_uncommon = new List<int>();
        public static List<int> cloak_post_enchants_uncommon = new List<int>();

        /// <summary>
        /// Neck and ring lists add Jewelry-typed enchants to Weapon, ShieldAndArmor and their own
        /// slot type. They are filled in separate loops in InitializeEnchantTables, which gives the
        /// same contents one combined loop would.
        /// </summary>
        public static List<int> neck_pre_enchants_uncommon = new List<int>();
        public static List<int> neck_post_enchants_uncommon = new List<int>();

        public static List<int> ring_pre_enchants_uncommon = new List<int>();
        public static List<int> ring_post_enchants_uncommon = new List<int>();

        //enchant loot tables
        public static List<int> melee_weapon_pre_enchants_rare = new List<int>();
        /// <summary>
        /// Rare lists take enchants of Rarity 1 or 2. Each one therefore holds every index of its
        /// uncommon counterpart plus the Rarity 2 ones, in ascending index order. They are drawn
        /// from at player levels 10 to 19.
        /// </summary>
        public static List<int> melee_weapon_post_enchants_rare = new List<int>();

        public static List<int> ranged_weapon_pre_enchants_rare = new List<int>();
        public static List<int> ranged_weapon_post_enchants_rare = new List<int>();

        public static List<int> ammo_pre_enchants_rare = new List<int>();
        public static List<int> ammo_post_enchants_rare = new List<int>();

        public static List<int> wand_pre_enchants_rare = new List<int>();
        public static List<int> wand_post_enchants_rare = new List<int>();

        public static List<int> shield_pre_enchants_rare = new List<int>();
        public static List<int> shield_post_enchants_rare = new List<int>();

        public static List<int> armor_pre_enchants_rare = new List<int>();
        public static List<int> armor_post_enchants_rare = new List<int>();

        public static List<int> helmet_pre_enchants_rare = new List<int>();
        public static List<int> helmet_post_enchants_rare = new List<int>();

        public static List<int> leggings_pre_enchants_rare = new List<int>();
        public static List<int> leggings_post_enchants_rare = new List<int>();

        public static List<int> footgear_pre_enchants_rare = new List<int>();
        public static List<int> footgear_post_enchants_rare = new List<int>();

        public static List<int> gloves_pre_enchants_rare = new List<int>();
        public static List<int> gloves_post_enchants_rare = new List<int>();

        public static List<int> belt_pre_enchants_rare = new List<int>();
        public static List<int> belt_post_enchants_rare = new List<int>();

        public static List<int> cloak_pre_enchants_rare = new List<int>();
        public static List<int> cloak_post_enchants_rare = new List<int>();

        public static List<int> neck_pre_enchants_rare = new List<int>();
        public static List<int> neck_post_enchants_rare = new List<int>();

        public static List<int> ring_pre_enchants_rare = new List<int>();
        public static List<int> ring_post_enchants_rare = new List<int>();

        //material lists
        public static List<int> weapon_stone_common = new List<int>();
        /// <summary>
        /// Material lists hold indices into InventoryController.weapon_materials (weapon_ lists) or
        /// armor_materials (armor_ lists). Common lists take Rarity 0 only and are used below
        /// player level 6. Stone takes material Type 1 and metal takes Type 2.
        /// </summary>
        public static List<int> weapon_metal_common = new List<int>();
        /// <summary>
        /// Ore takes material Types 1 and 2, so it is the union of the stone and metal lists. It is
        /// chosen when a base item's MaterialType is 3.
        /// </summary>
        public static List<int> weapon_ore_common = new List<int>();
        public static List<int> weapon_wood_common = new List<int>();
        public static List<int> weapon_leather_common = new List<int>();
        /// <summary>
        /// Hard takes material Types 1, 2 and 4, the union of stone, metal and wood. It is picked
        /// for base items whose MaterialType is 8, and it is not written to the enchant_lists.txt
        /// dump.
        /// </summary>
        public static List<int> weapon_hard_common = new List<int>();

        /// <summary>
        /// Uncommon material lists take Rarity 0 or 1, so each contains its common counterpart.
        /// GetRandomMaterial uses them at player levels 6 to 11.
        /// </summary>
        public static List<int> weapon_stone_uncommon = new List<int>();
        public static List<int> weapon_metal_uncommon = new List<int>();
        public static List<int> weapon_ore_uncommon = new List<int>();
        public static List<int> weapon_wood_uncommon = new List<int>();
        public static List<int> weapon_leather_uncommon = new List<int>();
        public static List<int> weapon_hard_uncommon = new List<int>();

        /// <summary>
        /// Armor material lists use the same Type and Rarity tests as the weapon ones but read
        /// InventoryController.armor_materials. That array must therefore also have at least
        /// Global.MATERIAL_LIST_SIZE entries.
        /// </summary>
        public static List<int> armor_stone_common = new List<int>();
        public static List<int> armor_metal_common = new List<int>();
        public static List<int> armor_ore_common = new List<int>();
        public static List<int> armor_wood_common = new List<int>();
        public static List<int> armor_leather_common = new List<int>();
        /// <summary>
        /// Cloth is material Type 6, which has no weapon counterpart. GetRandomMaterial draws cloth
        /// from this common list at every player level.
        /// </summary>
        public static List<int> armor_cloth_common = new List<int>();

        public static List<int> armor_stone_uncommon = new List<int>();
        public static List<int> armor_metal_uncommon = new List<int>();
        public static List<int> armor_ore_uncommon = new List<int>();
        public static List<int> armor_wood_uncommon = new List<int>();
        public static List<int> armor_leather_uncommon = new List<int>();
        public static List<int> armor_cloth_uncommon = new List<int>();

        /// <summary>
        /// Needs InventoryController's item_list, enchants_pre, enchants_post, enchants_plus and
        /// both material arrays to be loaded, and World.player to be set, because the sample items
        /// generated at the end read World.player.Level. It expects the three Data/loot_table files
        /// and an existing Data/Temp directory; if a file or the directory is missing, the reader
        /// or writer constructor throws.
        /// </summary>
        public static void Initialize()
        {
            // Each loot table file has a count on its first line, then one line that is skipped,
            // then one integer id per line. Lines after the counted ones are never read.
            TextReader tr = new StreamReader("Data/loot_table_1.txt");
            // Convert.ToInt32 throws FormatException on a non-numeric line and returns 0 for null.
            // A file shorter than its count therefore adds a 0 id for each missing line instead of
            // failing. A count of 0 or below leaves the table empty, and a later draw from it
            // makes ElementAt throw.
            int number_of_items = Convert.ToInt32(tr.ReadLine());
            // Reads the second line and discards it without parsing.
            tr.ReadLine();
            for (int i = 0; i < number_of_items; i++)
            {
                // Ids are appended in file order, and a repeated id stays repeated, which raises
                // its share of draws.
                loot_table_1.Add(Convert.ToInt32(tr.ReadLine()));
            }
            // Closing releases the first file before tr is pointed at the next table.
            tr.Close();

            tr = new StreamReader("Data/loot_table_2.txt");
            number_of_items = Convert.ToInt32(tr.ReadLine());
            tr.ReadLine();
            for (int i = 0; i < number_of_items; i++)
            {
                loot_table_2.Add(Convert.ToInt32(tr.ReadLine()));
            }
            tr.Close();

            // The third table uses the same count, skipped line, ids layout as the first two.
            tr = new StreamReader("Data/loot_table_3.txt");
            number_of_items = Convert.ToInt32(tr.ReadLine());
            tr.ReadLine();
            for (int i = 0; i < number_of_items; i++)
            {
                loot_table_3.Add(Convert.ToInt32(tr.ReadLine()));
            }
            tr.Close();

            // Both table builds have to finish before the dump and the sample generation below,
            // which only read the lists. The two builds do not depend on each other.
            InitializeEnchantTables();
            InitializeMaterialTables();

            // Overwrites Data/Temp/enchant_lists.txt with a plain-text listing. Each list gets a
            // heading line, the Name of every entry in list order, and a blank line.
            TextWriter enchant_tw = new StreamWriter("Data/Temp/enchant_lists.txt");

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Melee Weapon Pre Enchants");
            // ElementAt(i) gives the stored enchant index, which is then looked up in enchants_pre
            // for its Name. Every block below uses the same two-step lookup, with enchants_post
            // for post lists and the matching material array for material lists.
            for (int i = 0; i < ItemGenerator.melee_weapon_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.melee_weapon_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Melee Weapon Post Enchants");
            for (int i = 0; i < ItemGenerator.melee_weapon_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.melee_weapon_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Melee Weapon Pre Enchants");
            // The rare block repeats every name already printed in the uncommon block above, since
            // the rare lists include all Rarity 1 entries.
            for (int i = 0; i < ItemGenerator.melee_weapon_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.melee_weapon_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Melee Weapon Post Enchants");
            for (int i = 0; i < ItemGenerator.melee_weapon_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.melee_weapon_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Ranged Weapon Pre Enchants");
            // Ranged blocks share any Weapon or MeleeAndRangedWeapon enchants with the melee
            // blocks, so those names appear in both.
            for (int i = 0; i < ItemGenerator.ranged_weapon_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.ranged_weapon_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Ranged Weapon Post Enchants");
            for (int i = 0; i < ItemGenerator.ranged_weapon_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.ranged_weapon_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Ranged Weapon Pre Enchants");
            for (int i = 0; i < ItemGenerator.ranged_weapon_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.ranged_weapon_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Ranged Weapon Post Enchants");
            for (int i = 0; i < ItemGenerator.ranged_weapon_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.ranged_weapon_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Ammo Weapon Pre Enchants");
            // These blocks list only Ammo-typed enchants, because no other enchant type enters the
            // ammo lists.
            for (int i = 0; i < ItemGenerator.ammo_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.ammo_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Ammo Weapon Post Enchants");
            for (int i = 0; i < ItemGenerator.ammo_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.ammo_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Ammo Weapon Pre Enchants");
            for (int i = 0; i < ItemGenerator.ammo_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.ammo_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Ammo Weapon Post Enchants");
            for (int i = 0; i < ItemGenerator.ammo_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.ammo_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Wand Pre Enchants");
            // Wand blocks list enchants typed Wand or Weapon.
            for (int i = 0; i < ItemGenerator.wand_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.wand_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Wand Post Enchants");
            for (int i = 0; i < ItemGenerator.wand_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.wand_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Wand Pre Enchants");
            for (int i = 0; i < ItemGenerator.wand_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.wand_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Wand Post Enchants");
            for (int i = 0; i < ItemGenerator.wand_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.wand_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Shield Pre Enchants");
            // Each block from shield through cloak lists the Weapon and ShieldAndArmor enchants
            // together with that slot's own enchant type.
            for (int i = 0; i < ItemGenerator.shield_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.shield_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Shield Post Enchants");
            for (int i = 0; i < ItemGenerator.shield_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.shield_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Shield Pre Enchants");
            for (int i = 0; i < ItemGenerator.shield_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.shield_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Shield Post Enchants");
            for (int i = 0; i < ItemGenerator.shield_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.shield_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Armor Pre Enchants");
            for (int i = 0; i < ItemGenerator.armor_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.armor_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Armor Post Enchants");
            for (int i = 0; i < ItemGenerator.armor_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.armor_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Armor Pre Enchants");
            for (int i = 0; i < ItemGenerator.armor_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.armor_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Armor Post Enchants");
            for (int i = 0; i < ItemGenerator.armor_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.armor_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Helmet Pre Enchants");
            for (int i = 0; i < ItemGenerator.helmet_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.helmet_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Helmet Post Enchants");
            for (int i = 0; i < ItemGenerator.helmet_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.helmet_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Helmet Pre Enchants");
            for (int i = 0; i < ItemGenerator.helmet_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.helmet_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Helmet Post Enchants");
            for (int i = 0; i < ItemGenerator.helmet_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.helmet_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Leggings Pre Enchants");
            for (int i = 0; i < ItemGenerator.leggings_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.leggings_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Leggings Post Enchants");
            for (int i = 0; i < ItemGenerator.leggings_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.leggings_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Leggings Pre Enchants");
            for (int i = 0; i < ItemGenerator.leggings_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.leggings_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Leggings Post Enchants");
            for (int i = 0; i < ItemGenerator.leggings_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.leggings_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Footgear Pre Enchants");
            for (int i = 0; i < ItemGenerator.footgear_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.footgear_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Footgear Post Enchants");
            for (int i = 0; i < ItemGenerator.footgear_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.footgear_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Footgear Pre Enchants");
            for (int i = 0; i < ItemGenerator.footgear_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.footgear_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Footgear Post Enchants");
            for (int i = 0; i < ItemGenerator.footgear_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.footgear_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Gloves Pre Enchants");
            // TYPE_ARM items also draw from the gloves lists, so these names cover both kinds of
            // item.
            for (int i = 0; i < ItemGenerator.gloves_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.gloves_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Gloves Post Enchants");
            for (int i = 0; i < ItemGenerator.gloves_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.gloves_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Gloves Pre Enchants");
            for (int i = 0; i < ItemGenerator.gloves_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.gloves_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Gloves Post Enchants");
            for (int i = 0; i < ItemGenerator.gloves_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.gloves_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Belt Pre Enchants");
            for (int i = 0; i < ItemGenerator.belt_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.belt_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Belt Post Enchants");
            for (int i = 0; i < ItemGenerator.belt_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.belt_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Belt Pre Enchants");
            for (int i = 0; i < ItemGenerator.belt_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.belt_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Belt Post Enchants");
            for (int i = 0; i < ItemGenerator.belt_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.belt_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Cloak Pre Enchants");
            for (int i = 0; i < ItemGenerator.cloak_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.cloak_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Cloak Post Enchants");
            for (int i = 0; i < ItemGenerator.cloak_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.cloak_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Cloak Pre Enchants");
            for (int i = 0; i < ItemGenerator.cloak_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.cloak_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Cloak Post Enchants");
            for (int i = 0; i < ItemGenerator.cloak_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.cloak_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Neck Pre Enchants");
            // Neck and ring blocks also include Jewelry-typed enchants.
            for (int i = 0; i < ItemGenerator.neck_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.neck_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Neck Post Enchants");
            for (int i = 0; i < ItemGenerator.neck_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.neck_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Neck Pre Enchants");
            for (int i = 0; i < ItemGenerator.neck_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.neck_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Neck Post Enchants");
            for (int i = 0; i < ItemGenerator.neck_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.neck_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon enchants
            enchant_tw.WriteLine("Uncommon Ring Pre Enchants");
            for (int i = 0; i < ItemGenerator.ring_pre_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.ring_pre_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Uncommon Ring Post Enchants");
            for (int i = 0; i < ItemGenerator.ring_post_enchants_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.ring_post_enchants_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all rare enchants
            enchant_tw.WriteLine("Rare Ring Pre Enchants");
            for (int i = 0; i < ItemGenerator.ring_pre_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_pre[ItemGenerator.ring_pre_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();
            enchant_tw.WriteLine("Rare Ring Post Enchants");
            for (int i = 0; i < ItemGenerator.ring_post_enchants_rare.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.enchants_post[ItemGenerator.ring_post_enchants_rare.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all common weapon materials
            enchant_tw.WriteLine("Common Stone Weapon Materials");
            // Each material list's indices are looked up in the array it was built from:
            // weapon_materials for weapon_ lists and armor_materials for armor_ lists.
            for (int i = 0; i < ItemGenerator.weapon_stone_common.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.weapon_materials[ItemGenerator.weapon_stone_common.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Common Metal Weapon Materials");
            for (int i = 0; i < ItemGenerator.weapon_metal_common.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.weapon_materials[ItemGenerator.weapon_metal_common.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            // The ore block repeats every name from the stone and metal blocks above, since ore is
            // their union.
            enchant_tw.WriteLine("Common Ore Weapon Materials");
            for (int i = 0; i < ItemGenerator.weapon_ore_common.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.weapon_materials[ItemGenerator.weapon_ore_common.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Common Wood Weapon Materials");
            for (int i = 0; i < ItemGenerator.weapon_wood_common.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.weapon_materials[ItemGenerator.weapon_wood_common.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Common Leather Weapon Materials");
            for (int i = 0; i < ItemGenerator.weapon_leather_common.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.weapon_materials[ItemGenerator.weapon_leather_common.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Common Stone Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_stone_common.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_stone_common.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Common Metal Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_metal_common.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_metal_common.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Common Ore Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_ore_common.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_ore_common.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Common Wood Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_wood_common.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_wood_common.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Common Leather Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_leather_common.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_leather_common.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            // Cloth appears only among the armor materials.
            enchant_tw.WriteLine("Common Cloth Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_cloth_common.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_cloth_common.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            //all uncommon weapon materials
            enchant_tw.WriteLine("Uncommon Stone Weapon Materials");
            // Uncommon material blocks repeat the common names and add the Rarity 1 materials.
            for (int i = 0; i < ItemGenerator.weapon_stone_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.weapon_materials[ItemGenerator.weapon_stone_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Uncommon Metal Weapon Materials");
            for (int i = 0; i < ItemGenerator.weapon_metal_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.weapon_materials[ItemGenerator.weapon_metal_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Uncommon Ore Weapon Materials");
            for (int i = 0; i < ItemGenerator.weapon_ore_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.weapon_materials[ItemGenerator.weapon_ore_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Uncommon Wood Weapon Materials");
            for (int i = 0; i < ItemGenerator.weapon_wood_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.weapon_materials[ItemGenerator.weapon_wood_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Uncommon Leather Weapon Materials");
            for (int i = 0; i < ItemGenerator.weapon_leather_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.weapon_materials[ItemGenerator.weapon_leather_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Uncommon Stone Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_stone_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_stone_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Uncommon Metal Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_metal_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_metal_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Uncommon Ore Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_ore_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_ore_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Uncommon Wood Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_wood_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_wood_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Uncommon Leather Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_leather_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_leather_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            enchant_tw.WriteLine("Uncommon Cloth Armor Materials");
            for (int i = 0; i < ItemGenerator.armor_cloth_uncommon.Count; i++)
            {
                enchant_tw.WriteLine(InventoryController.armor_materials[ItemGenerator.armor_cloth_uncommon.ElementAt(i)].Name);
            }
            enchant_tw.WriteLine();

            // Closing flushes the writer's buffered text to the file.
            enchant_tw.Close();
            
            // Writes 10000 generated sample items to Data/Temp/item_list.txt, one numbered name
            // per line, overwriting the file.
            TextWriter item_tw = new StreamWriter("Data/Temp/item_list.txt");
            for (int i = 0; i < 10000; i++)
            {
                // Each sample uses location 0, 0 and a fresh power_mod from Global.Random(0, 10).
                // The loot, enchant and material tiers still follow World.player.Level, so the
                // list reflects the player's level at the moment Initialize runs.
                Item temp_item = GenerateGroundItem(1, 0, 0, Global.Random(0, 10));

                // The numbering starts at 1, so the first line begins with 1 followed by a period
                // and a space.
                string temp_string = (i + 1).ToString() + ". ";

                // Weapons and ammo take their material name from weapon_materials. Every other
                // type takes it from armor_materials, including types whose Material is always 0.
                if (InventoryController.item_list[temp_item.BaseItem].Type == Global.TYPE_WEAPON || InventoryController.item_list[temp_item.BaseItem].Type == Global.TYPE_AMMO)
                {
                    // The parts are joined with no separator, in the order plus, pre, material,
                    // base, post, so the only spacing is whatever the Name strings contain.
                    temp_string = temp_string + InventoryController.enchants_plus[temp_item.PlusEnc].Name +
                        InventoryController.enchants_pre[temp_item.PreEnc].Name +
                        InventoryController.weapon_materials[temp_item.Material].Name +
                        InventoryController.item_list[temp_item.BaseItem].Name +
                        InventoryController.enchants_post[temp_item.PostEnc].Name;
                }
                else if (InventoryController.item_list[temp_item.BaseItem].Type == Global.TYPE_SHIELD)
                {
                    // Shields place the material inside the base name instead of in front of it.
                    temp_string = temp_string + InventoryController.enchants_plus[temp_item.PlusEnc].Name +
                    InventoryController.enchants_pre[temp_item.PreEnc].Name;

                    // TrimStart and TrimEnd remove the surrounding whitespace, so only inner
                    // spaces are matched by the Replace below.
                    string new_item_name = InventoryController.item_list[temp_item.BaseItem].Name.TrimStart().TrimEnd();
                    // Replace inserts the armor material name after every inner space. A two-word
                    // base name gets it once, before the second word, and a one-word name gets no
                    // material at all.
                    new_item_name = new_item_name.Replace(" ", " " + InventoryController.armor_materials[temp_item.Material].Name);
                    temp_string = temp_string + new_item_name +
                    InventoryController.enchants_post[temp_item.PostEnc].Name;
                }
                else
                {
                    // Armor slots, jewelry and non-equipment types all land here. Those with
                    // Material 0 print armor_materials[0].Name. For armor-slot and jewelry items,
                    // PlusEnc already includes the 11 offset added in GenerateGroundItem.
                    temp_string = temp_string + InventoryController.enchants_plus[temp_item.PlusEnc].Name +
                    InventoryController.enchants_pre[temp_item.PreEnc].Name +
                    InventoryController.armor_materials[temp_item.Material].Name +
                    InventoryController.item_list[temp_item.BaseItem].Name +
                    InventoryController.enchants_post[temp_item.PostEnc].Name;
                }
                item_tw.WriteLine(temp_string);
            }
            // Closing flushes the 10000 lines to disk.
            item_tw.Close();

        }

        /// <summary>
        /// Scans every enchants_pre index from 0 to Global.ENCHANTS_PRE_SIZE - 1, then every
        /// enchants_post index up to Global.ENCHANTS_POST_SIZE - 1. Each index is appended to every
        /// slot list whose Type set and Rarity test it passes, so one index can land in many lists.
        /// Entries end up in ascending index order, and an enchant with a Rarity other than 1 or 2
        /// enters no list.
        /// </summary>
        public static void InitializeEnchantTables()
        {
            //initialize uncommon and rare enchant lists
            for (int i = 0; i < Global.ENCHANTS_PRE_SIZE; i++)
            {
                // Melee accepts MeleeWeapon, Weapon and MeleeAndRangedWeapon, and the uncommon
                // test is Rarity == 1.
                if ((InventoryController.enchants_pre[i].Type == EnchantType.MeleeWeapon || InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.MeleeAndRangedWeapon) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.melee_weapon_pre_enchants_uncommon.Add(i); }

                // Uses the same Type set with Rarity 1 or 2, so every index added to the uncommon
                // list just above is added here too.
                if ((InventoryController.enchants_pre[i].Type == EnchantType.MeleeWeapon || InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.MeleeAndRangedWeapon) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.melee_weapon_pre_enchants_rare.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.RangedWeapon || InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.MeleeAndRangedWeapon) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.ranged_weapon_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.RangedWeapon || InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.MeleeAndRangedWeapon) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.ranged_weapon_pre_enchants_rare.Add(i); }

                // Ammo is the only slot that does not also accept EnchantType.Weapon.
                if (InventoryController.enchants_pre[i].Type == EnchantType.Ammo && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.ammo_pre_enchants_uncommon.Add(i); }

                if (InventoryController.enchants_pre[i].Type == EnchantType.Ammo && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.ammo_pre_enchants_rare.Add(i); }

                // Wand accepts only Wand and Weapon; a MeleeAndRangedWeapon enchant reaches melee
                // and ranged lists but not wand lists.
                if ((InventoryController.enchants_pre[i].Type == EnchantType.Wand || InventoryController.enchants_pre[i].Type == EnchantType.Weapon) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.wand_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Wand || InventoryController.enchants_pre[i].Type == EnchantType.Weapon) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.wand_pre_enchants_rare.Add(i); }

                // Shield and every armor slot below accept Weapon and ShieldAndArmor besides their
                // own type. A ShieldAndArmor enchant is therefore added to the shield, armor,
                // helmet, leggings, footgear, gloves, belt, cloak, neck and ring lists alike.
                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Shield || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.shield_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Shield || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.shield_pre_enchants_rare.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Armor || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.armor_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Armor || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.armor_pre_enchants_rare.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Helmet || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.helmet_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Helmet || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.helmet_pre_enchants_rare.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Leggings || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.leggings_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Leggings || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.leggings_pre_enchants_rare.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Footgear || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.footgear_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Footgear || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.footgear_pre_enchants_rare.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Gloves || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.gloves_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Gloves || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.gloves_pre_enchants_rare.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Belt || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.belt_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Belt || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.belt_pre_enchants_rare.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Cloak || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.cloak_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Cloak || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.cloak_pre_enchants_rare.Add(i); }
            }

            // Neck lists get their own pass over the pre enchants, with the same index range and
            // tests. The only change is that Jewelry is added to the accepted types.
            for (int i = 0; i < Global.ENCHANTS_PRE_SIZE; i++)
            {
                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Neck || InventoryController.enchants_pre[i].Type == EnchantType.Jewelry || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.neck_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Neck || InventoryController.enchants_pre[i].Type == EnchantType.Jewelry || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.neck_pre_enchants_rare.Add(i); }
            }
            // The ring pass mirrors the neck pass with Ring in place of Neck, so a Jewelry-typed
            // enchant lands in both.
            for (int i = 0; i < Global.ENCHANTS_PRE_SIZE; i++)
            {
                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Ring || InventoryController.enchants_pre[i].Type == EnchantType.Jewelry || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_pre[i].Rarity == 1)
                { ItemGenerator.ring_pre_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_pre[i].Type == EnchantType.Weapon || InventoryController.enchants_pre[i].Type == EnchantType.Ring || InventoryController.enchants_pre[i].Type == EnchantType.Jewelry || InventoryController.enchants_pre[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_pre[i].Rarity == 1 || InventoryController.enchants_pre[i].Rarity == 2))
                { ItemGenerator.ring_pre_enchants_rare.Add(i); }
            }

            // Post enchants follow the same Type and Rarity rules as the pre ones but are scanned
            // up to Global.ENCHANTS_POST_SIZE, so enchants_post must have at least that many
            // entries.
            for (int i = 0; i < Global.ENCHANTS_POST_SIZE; i++)
            {
                if ((InventoryController.enchants_post[i].Type == EnchantType.MeleeWeapon || InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.MeleeAndRangedWeapon) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.melee_weapon_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.MeleeWeapon || InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.MeleeAndRangedWeapon) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.melee_weapon_post_enchants_rare.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.RangedWeapon || InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.MeleeAndRangedWeapon) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.ranged_weapon_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.RangedWeapon || InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.MeleeAndRangedWeapon) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.ranged_weapon_post_enchants_rare.Add(i); }

                // As with pre enchants, the ammo post lists admit only Ammo-typed enchants.
                if (InventoryController.enchants_post[i].Type == EnchantType.Ammo && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.ammo_post_enchants_uncommon.Add(i); }

                if (InventoryController.enchants_post[i].Type == EnchantType.Ammo && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.ammo_post_enchants_rare.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Wand || InventoryController.enchants_post[i].Type == EnchantType.Weapon) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.wand_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Wand || InventoryController.enchants_post[i].Type == EnchantType.Weapon) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.wand_post_enchants_rare.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Shield || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.shield_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Shield || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.shield_post_enchants_rare.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Armor || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.armor_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Armor || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.armor_post_enchants_rare.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Helmet || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.helmet_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Helmet || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.helmet_post_enchants_rare.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Leggings || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.leggings_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Leggings || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.leggings_post_enchants_rare.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Footgear || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.footgear_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Footgear || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.footgear_post_enchants_rare.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Gloves || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.gloves_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Gloves || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.gloves_post_enchants_rare.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Belt || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.belt_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Belt || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.belt_post_enchants_rare.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Cloak || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.cloak_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Cloak || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.cloak_post_enchants_rare.Add(i); }
            }

            // The neck and ring post passes repeat the pre rules, Jewelry included, over the post
            // array.
            for (int i = 0; i < Global.ENCHANTS_POST_SIZE; i++)
            {
                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Neck || InventoryController.enchants_post[i].Type == EnchantType.Jewelry || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.neck_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Neck || InventoryController.enchants_post[i].Type == EnchantType.Jewelry || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.neck_post_enchants_rare.Add(i); }
            }
            for (int i = 0; i < Global.ENCHANTS_POST_SIZE; i++)
            {
                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Ring || InventoryController.enchants_post[i].Type == EnchantType.Jewelry || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && InventoryController.enchants_post[i].Rarity == 1)
                { ItemGenerator.ring_post_enchants_uncommon.Add(i); }

                if ((InventoryController.enchants_post[i].Type == EnchantType.Weapon || InventoryController.enchants_post[i].Type == EnchantType.Ring || InventoryController.enchants_post[i].Type == EnchantType.Jewelry || InventoryController.enchants_post[i].Type == EnchantType.ShieldAndArmor) && (InventoryController.enchants_post[i].Rarity == 1 || InventoryController.enchants_post[i].Rarity == 2))
                { ItemGenerator.ring_post_enchants_rare.Add(i); }
            }
        }

        /// <summary>
        /// Builds each material list in its own pass over indices 0 to Global.MATERIAL_LIST_SIZE -
        /// 1. It tests Type and Rarity of weapon_materials for weapon_ lists and of armor_materials
        /// for armor_ lists, and both arrays are indexed up to that size.
        /// </summary>
        public static void InitializeMaterialTables()
        {
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                // Weapon stone takes Type 1 at Rarity 0.
                if (InventoryController.weapon_materials[i].Type == 1 && InventoryController.weapon_materials[i].Rarity == 0)
                { ItemGenerator.weapon_stone_common.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.weapon_materials[i].Type == 2 && InventoryController.weapon_materials[i].Rarity == 0)
                { ItemGenerator.weapon_metal_common.Add(i); }
            }
            // Ore takes Type 1 or 2, so a material of either type sits in two common lists: its
            // own and ore.
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if ((InventoryController.weapon_materials[i].Type == 1 || InventoryController.weapon_materials[i].Type == 2) && InventoryController.weapon_materials[i].Rarity == 0)
                { ItemGenerator.weapon_ore_common.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.weapon_materials[i].Type == 4 && InventoryController.weapon_materials[i].Rarity == 0)
                { ItemGenerator.weapon_wood_common.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.weapon_materials[i].Type == 5 && InventoryController.weapon_materials[i].Rarity == 0)
                { ItemGenerator.weapon_leather_common.Add(i); }
            }
            // Hard takes Types 1, 2 or 4 at Rarity 0, so a Type 4 material is in both the wood and
            // hard lists.
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if ((InventoryController.weapon_materials[i].Type == 1 || InventoryController.weapon_materials[i].Type == 2 || InventoryController.weapon_materials[i].Type == 4) && InventoryController.weapon_materials[i].Rarity == 0)
                { ItemGenerator.weapon_hard_common.Add(i); }
            }

            // Uncommon passes widen the Rarity test to 0 or 1; materials with a Rarity above 1
            // never enter any list.
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.weapon_materials[i].Type == 1 && (InventoryController.weapon_materials[i].Rarity == 0 || InventoryController.weapon_materials[i].Rarity == 1))
                { ItemGenerator.weapon_stone_uncommon.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.weapon_materials[i].Type == 2 && (InventoryController.weapon_materials[i].Rarity == 0 || InventoryController.weapon_materials[i].Rarity == 1))
                { ItemGenerator.weapon_metal_uncommon.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if ((InventoryController.weapon_materials[i].Type == 1 || InventoryController.weapon_materials[i].Type == 2) && (InventoryController.weapon_materials[i].Rarity == 0 || InventoryController.weapon_materials[i].Rarity == 1))
                { ItemGenerator.weapon_ore_uncommon.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.weapon_materials[i].Type == 4 && (InventoryController.weapon_materials[i].Rarity == 0 || InventoryController.weapon_materials[i].Rarity == 1))
                { ItemGenerator.weapon_wood_uncommon.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.weapon_materials[i].Type == 5 && (InventoryController.weapon_materials[i].Rarity == 0 || InventoryController.weapon_materials[i].Rarity == 1))
                { ItemGenerator.weapon_leather_uncommon.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if ((InventoryController.weapon_materials[i].Type == 1 || InventoryController.weapon_materials[i].Type == 2 || InventoryController.weapon_materials[i].Type == 4) && (InventoryController.weapon_materials[i].Rarity == 0 || InventoryController.weapon_materials[i].Rarity == 1))
                { ItemGenerator.weapon_hard_uncommon.Add(i); }
            }
            // The armor passes start here and read armor_materials. They use the same Type codes
            // as the weapon passes, plus Type 6 for cloth, and build no hard list.
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.armor_materials[i].Type == 1 && InventoryController.armor_materials[i].Rarity == 0)
                { ItemGenerator.armor_stone_common.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.armor_materials[i].Type == 2 && InventoryController.armor_materials[i].Rarity == 0)
                { ItemGenerator.armor_metal_common.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if ((InventoryController.armor_materials[i].Type == 1 || InventoryController.armor_materials[i].Type == 2) && InventoryController.armor_materials[i].Rarity == 0)
                { ItemGenerator.armor_ore_common.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.armor_materials[i].Type == 4 && InventoryController.armor_materials[i].Rarity == 0)
                { ItemGenerator.armor_wood_common.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.armor_materials[i].Type == 5 && InventoryController.armor_materials[i].Rarity == 0)
                { ItemGenerator.armor_leather_common.Add(i); }
            }
            // Cloth common takes Type 6 at Rarity 0.
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.armor_materials[i].Type == 6 && InventoryController.armor_materials[i].Rarity == 0)
                { ItemGenerator.armor_cloth_common.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.armor_materials[i].Type == 1 && (InventoryController.armor_materials[i].Rarity == 0 || InventoryController.armor_materials[i].Rarity == 1))
                { ItemGenerator.armor_stone_uncommon.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.armor_materials[i].Type == 2 && (InventoryController.armor_materials[i].Rarity == 0 || InventoryController.armor_materials[i].Rarity == 1))
                { ItemGenerator.armor_metal_uncommon.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if ((InventoryController.armor_materials[i].Type == 1 || InventoryController.armor_materials[i].Type == 2) && (InventoryController.armor_materials[i].Rarity == 0 || InventoryController.armor_materials[i].Rarity == 1))
                { ItemGenerator.armor_ore_uncommon.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.armor_materials[i].Type == 4 && (InventoryController.armor_materials[i].Rarity == 0 || InventoryController.armor_materials[i].Rarity == 1))
                { ItemGenerator.armor_wood_uncommon.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.armor_materials[i].Type == 5 && (InventoryController.armor_materials[i].Rarity == 0 || InventoryController.armor_materials[i].Rarity == 1))
                { ItemGenerator.armor_leather_uncommon.Add(i); }
            }
            for (int i = 0; i < Global.MATERIAL_LIST_SIZE; i++)
            {
                if (InventoryController.armor_materials[i].Type == 6 && (InventoryController.armor_materials[i].Rarity == 0 || InventoryController.armor_materials[i].Rarity == 1))
                { ItemGenerator.armor_cloth_uncommon.Add(i); }
            }
        }

        /// <summary>
        /// Returns an index into weapon_materials for weapons and ammo, or into armor_materials for
        /// shields and armor-slot types. The index is picked at random from the list for the base
        /// item's material_type and the player's tier. Any combination not handled below, such as
        /// rings, necks or an unlisted material_type, returns 0. So does every weapon or armor-slot
        /// item, cloth excepted, once World.player.Level reaches 12.
        /// </summary>
        public static int GetRandomMaterial(int item_type, int material_type)
        {
            // 0 is the fallback value when no branch assigns a material.
            int new_material = 0;
            // Weapons and ammo share the weapon_ lists. material_type here is the base item's
            // MaterialType code, which selects a list rather than matching a material's Type
            // directly.
            if (item_type == Global.TYPE_WEAPON || item_type == Global.TYPE_AMMO)
            {
                // The tier comes from World.player.Level: below 6 draws from the common list, and
                // 6 to 11 from the uncommon list. For example, level 7 with material_type 4 picks
                // a position from 0 to weapon_wood_uncommon.Count - 1.
                if (material_type == 4) //wood
                {
                    // An empty list makes ElementAt throw ArgumentOutOfRangeException whatever
                    // Global.Random returns, so each list reached here needs at least one
                    // material.
                    if (World.player.Level < 6) new_material = ItemGenerator.weapon_wood_common.ElementAt(Global.Random(0, ItemGenerator.weapon_wood_common.Count - 1));
                    else if (World.player.Level >= 6 && World.player.Level < 12) new_material = ItemGenerator.weapon_wood_uncommon.ElementAt(Global.Random(0, ItemGenerator.weapon_wood_uncommon.Count - 1));
                }
                else if (material_type == 1) //stone
                {
                    if (World.player.Level < 6) new_material = ItemGenerator.weapon_stone_common.ElementAt(Global.Random(0, ItemGenerator.weapon_stone_common.Count - 1));
                    else if (World.player.Level >= 6 && World.player.Level < 12) new_material = ItemGenerator.weapon_stone_uncommon.ElementAt(Global.Random(0, ItemGenerator.weapon_stone_uncommon.Count - 1));
                }
                else if (material_type == 2) //metal
                {
                    if (World.player.Level < 6) new_material = ItemGenerator.weapon_metal_common.ElementAt(Global.Random(0, ItemGenerator.weapon_metal_common.Count - 1));
                    else if (World.player.Level >= 6 && World.player.Level < 12) new_material = ItemGenerator.weapon_metal_uncommon.ElementAt(Global.Random(0, ItemGenerator.weapon_metal_uncommon.Count - 1));
                }
                else if (material_type == 3) //ore
                {
                    // material_type 3 draws from the ore list, which mixes Type 1 and Type 2
                    // materials.
                    if (World.player.Level < 6) new_material = ItemGenerator.weapon_ore_common.ElementAt(Global.Random(0, ItemGenerator.weapon_ore_common.Count - 1));
                    else if (World.player.Level >= 6 && World.player.Level < 12) new_material = ItemGenerator.weapon_ore_uncommon.ElementAt(Global.Random(0, ItemGenerator.weapon_ore_uncommon.Count - 1));
                }
                else if (material_type == 5) //leather
                {
                    if (World.player.Level < 6) new_material = ItemGenerator.weapon_leather_common.ElementAt(Global.Random(0, ItemGenerator.weapon_leather_common.Count - 1));
                    else if (World.player.Level >= 6 && World.player.Level < 12) new_material = ItemGenerator.weapon_leather_uncommon.ElementAt(Global.Random(0, ItemGenerator.weapon_leather_uncommon.Count - 1));
                }
                else if (material_type == 8) //hard
                {
                    // material_type 8 draws from the hard list, which holds Types 1, 2 and 4.
                    if (World.player.Level < 6) new_material = ItemGenerator.weapon_hard_common.ElementAt(Global.Random(0, ItemGenerator.weapon_hard_common.Count - 1));
                    else if (World.player.Level >= 6 && World.player.Level < 12) new_material = ItemGenerator.weapon_hard_uncommon.ElementAt(Global.Random(0, ItemGenerator.weapon_hard_uncommon.Count - 1));
                }
            }
            else if (item_type == Global.TYPE_SHIELD || item_type == Global.TYPE_ARMOR || item_type == Global.TYPE_HELMET || item_type == Global.TYPE_LEGGINGS || item_type == Global.TYPE_FOOTGEAR ||
                item_type == Global.TYPE_GLOVES || item_type == Global.TYPE_CLOAK || item_type == Global.TYPE_BELT || item_type == Global.TYPE_ARM)
            {
                // Armor-type items handle material_type 5, 4, 2 and 6 only. A base item with
                // MaterialType 1, 3 or 8 falls through and gets 0.
                if (material_type == 5) //leather
                {
                    if (World.player.Level < 6) new_material = ItemGenerator.armor_leather_common.ElementAt(Global.Random(0, ItemGenerator.armor_leather_common.Count - 1));
                    else if (World.player.Level >= 6 && World.player.Level < 12) new_material = ItemGenerator.armor_leather_uncommon.ElementAt(Global.Random(0, ItemGenerator.armor_leather_uncommon.Count - 1));
                }
                else if (material_type == 4) //wood
                {
                    if (World.player.Level < 6) new_material = ItemGenerator.armor_wood_common.ElementAt(Global.Random(0, ItemGenerator.armor_wood_common.Count - 1));
                    else if (World.player.Level >= 6 && World.player.Level < 12) new_material = ItemGenerator.armor_wood_uncommon.ElementAt(Global.Random(0, ItemGenerator.armor_wood_uncommon.Count - 1));
                }
                else if (material_type == 2) //metal
                {
                    if (World.player.Level < 6) new_material = ItemGenerator.armor_metal_common.ElementAt(Global.Random(0, ItemGenerator.armor_metal_common.Count - 1));
                    else if (World.player.Level >= 6 && World.player.Level < 12) new_material = ItemGenerator.armor_metal_uncommon.ElementAt(Global.Random(0, ItemGenerator.armor_metal_uncommon.Count - 1));
                }
                else if (material_type == 6) //cloth
                {
                    // Cloth ignores the player level and always draws from armor_cloth_common.
                    new_material = ItemGenerator.armor_cloth_common.ElementAt(Global.Random(0, ItemGenerator.armor_cloth_common.Count - 1));
                }
            }
            return new_material;
        }
        /// <summary>
        /// Returns an index into enchants_pre, or 0 when no enchant is given. One roll against a
        /// threshold decides whether to enchant at all. Then the item type, plus the base item's
        /// Ranged and Wand flags for weapons, picks the slot list, and World.player.Level picks the
        /// tier. base_item is read only for TYPE_WEAPON.
        /// </summary>
        public static int GetRandomPreEnchant(int base_item, int type, int power_mod)
        {
            // Stays 0 when the roll fails, when the type has no branch, or when the level is 20 or
            // above. The name dump in Initialize reads this 0 as an enchants_pre index.
            int pre_enchant = 0;
            int enchant_rng = 0;

            // Both level branches set the same threshold, 90 - power_mod. With power_mod 0, only a
            // roll above 90 enchants; with power_mod 10, a roll above 80 does.
            if (World.player.Level < 5)
                enchant_rng = 90 - power_mod;
            else if (World.player.Level >= 5)
                enchant_rng = 90 - power_mod;

            // Weapons split three ways by the base item's flags: not Ranged uses the melee lists,
            // Ranged with Wand uses the wand lists, and any other Ranged item uses the ranged
            // lists.
            if (type == Global.TYPE_WEAPON) //melee weapons/ranged weapons
            {
                // The roll happens before the level check, so at level 20 and above a passing roll
                // still yields 0.
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (InventoryController.item_list[base_item].Ranged == false)
                    {
                        // Below level 10 the draw uses the uncommon list, and from 10 to 19 the
                        // rare list. For example, a level 12 melee weapon draws from
                        // melee_weapon_pre_enchants_rare, which also holds every uncommon entry.
                        if (World.player.Level < 10) pre_enchant = melee_weapon_pre_enchants_uncommon.ElementAt(Global.Random(0, melee_weapon_pre_enchants_uncommon.Count - 1));
                        else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = melee_weapon_pre_enchants_rare.ElementAt(Global.Random(0, melee_weapon_pre_enchants_rare.Count - 1));
                    }
                    else if (InventoryController.item_list[base_item].Ranged == true)
                    {
                        if (InventoryController.item_list[base_item].Wand == true)
                        {
                            if (World.player.Level < 10) pre_enchant = wand_pre_enchants_uncommon.ElementAt(Global.Random(0, wand_pre_enchants_uncommon.Count - 1));
                            else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = wand_pre_enchants_rare.ElementAt(Global.Random(0, wand_pre_enchants_rare.Count - 1));
                        }
                        else
                        {
                            if (World.player.Level < 10) pre_enchant = ranged_weapon_pre_enchants_uncommon.ElementAt(Global.Random(0, ranged_weapon_pre_enchants_uncommon.Count - 1));
                            else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = ranged_weapon_pre_enchants_rare.ElementAt(Global.Random(0, ranged_weapon_pre_enchants_rare.Count - 1));
                        }
                    }
                }
            }
            else if (type == Global.TYPE_AMMO) //ammo
            {
                // Ammo draws from the ammo lists, which contain only Ammo-typed enchants.
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = ammo_pre_enchants_uncommon.ElementAt(Global.Random(0, ammo_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = ammo_pre_enchants_rare.ElementAt(Global.Random(0, ammo_pre_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_SHIELD) //shield
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = shield_pre_enchants_uncommon.ElementAt(Global.Random(0, shield_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = shield_pre_enchants_rare.ElementAt(Global.Random(0, shield_pre_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_ARMOR) //body armor
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = armor_pre_enchants_uncommon.ElementAt(Global.Random(0, armor_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = armor_pre_enchants_rare.ElementAt(Global.Random(0, armor_pre_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_HELMET) //helmet
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = helmet_pre_enchants_uncommon.ElementAt(Global.Random(0, helmet_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = helmet_pre_enchants_rare.ElementAt(Global.Random(0, helmet_pre_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_LEGGINGS) //leggings
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = leggings_pre_enchants_uncommon.ElementAt(Global.Random(0, leggings_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = leggings_pre_enchants_rare.ElementAt(Global.Random(0, leggings_pre_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_FOOTGEAR) //footgear
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = footgear_pre_enchants_uncommon.ElementAt(Global.Random(0, footgear_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = footgear_pre_enchants_rare.ElementAt(Global.Random(0, footgear_pre_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_GLOVES) //gloves
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = gloves_pre_enchants_uncommon.ElementAt(Global.Random(0, gloves_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = gloves_pre_enchants_rare.ElementAt(Global.Random(0, gloves_pre_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_CLOAK) //cloaks
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = cloak_pre_enchants_uncommon.ElementAt(Global.Random(0, cloak_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = cloak_pre_enchants_rare.ElementAt(Global.Random(0, cloak_pre_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_ARM) //bracers
            {
                // Bracers (TYPE_ARM) reuse the gloves lists, so they roll from the same enchants
                // as gloves.
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = gloves_pre_enchants_uncommon.ElementAt(Global.Random(0, gloves_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = gloves_pre_enchants_rare.ElementAt(Global.Random(0, gloves_pre_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_BELT) //belt
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = belt_pre_enchants_uncommon.ElementAt(Global.Random(0, belt_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = belt_pre_enchants_rare.ElementAt(Global.Random(0, belt_pre_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_NECK) //necks
            {
                // Neck and ring draws can return Jewelry-typed enchants as well as their own slot
                // type.
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = neck_pre_enchants_uncommon.ElementAt(Global.Random(0, neck_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = neck_pre_enchants_rare.ElementAt(Global.Random(0, neck_pre_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_RING) //rings
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) pre_enchant = ring_pre_enchants_uncommon.ElementAt(Global.Random(0, ring_pre_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) pre_enchant = ring_pre_enchants_rare.ElementAt(Global.Random(0, ring_pre_enchants_rare.Count - 1));
                }
            }
            // Any type without a branch returns 0 without rolling.
            return pre_enchant;
        }
        /// <summary>
        /// Mirrors GetRandomPreEnchant over the post lists and returns an index into enchants_post.
        /// Pre and post are rolled independently, so an item can get either, both or neither; with
        /// power_mod 0, each passes only on a roll above 90.
        /// </summary>
        public static int GetRandomPostEnchant(int base_item, int type, int power_mod)
        {
            int post_enchant = 0;
            int enchant_rng = 0;

            // Same threshold as the pre roll: 90 - power_mod at every level.
            if (World.player.Level < 5)
                enchant_rng = 90 - power_mod;
            else if (World.player.Level >= 5)
                enchant_rng = 90 - power_mod;

            if (type == Global.TYPE_WEAPON) //melee weapons/ranged weapons
            {
                // The melee, wand or ranged post list is chosen from the base item's Ranged and
                // Wand flags, exactly as in the pre roll.
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (InventoryController.item_list[base_item].Ranged == false)
                    {
                        if (World.player.Level < 10) post_enchant = melee_weapon_post_enchants_uncommon.ElementAt(Global.Random(0, melee_weapon_post_enchants_uncommon.Count - 1));
                        else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = melee_weapon_post_enchants_rare.ElementAt(Global.Random(0, melee_weapon_post_enchants_rare.Count - 1));
                    }
                    else if (InventoryController.item_list[base_item].Ranged == true)
                    {
                        if (InventoryController.item_list[base_item].Wand == true)
                        {
                            if (World.player.Level < 10) post_enchant = wand_post_enchants_uncommon.ElementAt(Global.Random(0, wand_post_enchants_uncommon.Count - 1));
                            else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = wand_post_enchants_rare.ElementAt(Global.Random(0, wand_post_enchants_rare.Count - 1));
                        }
                        else
                        {
                            if (World.player.Level < 10) post_enchant = ranged_weapon_post_enchants_uncommon.ElementAt(Global.Random(0, ranged_weapon_post_enchants_uncommon.Count - 1));
                            else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = ranged_weapon_post_enchants_rare.ElementAt(Global.Random(0, ranged_weapon_post_enchants_rare.Count - 1));
                        }
                    }
                }
            }
            else if (type == Global.TYPE_AMMO) //ammo
            {
                // Ammo post enchants come only from the Ammo-typed post lists.
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = ammo_post_enchants_uncommon.ElementAt(Global.Random(0, ammo_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = ammo_post_enchants_rare.ElementAt(Global.Random(0, ammo_post_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_SHIELD) //shield
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = shield_post_enchants_uncommon.ElementAt(Global.Random(0, shield_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = shield_post_enchants_rare.ElementAt(Global.Random(0, shield_post_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_ARMOR) //body armor
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = armor_post_enchants_uncommon.ElementAt(Global.Random(0, armor_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = armor_post_enchants_rare.ElementAt(Global.Random(0, armor_post_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_HELMET) //helmet
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = helmet_post_enchants_uncommon.ElementAt(Global.Random(0, helmet_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = helmet_post_enchants_rare.ElementAt(Global.Random(0, helmet_post_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_LEGGINGS) //leggings
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = leggings_post_enchants_uncommon.ElementAt(Global.Random(0, leggings_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = leggings_post_enchants_rare.ElementAt(Global.Random(0, leggings_post_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_FOOTGEAR) //footgear
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = footgear_post_enchants_uncommon.ElementAt(Global.Random(0, footgear_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = footgear_post_enchants_rare.ElementAt(Global.Random(0, footgear_post_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_GLOVES) //gloves
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = gloves_post_enchants_uncommon.ElementAt(Global.Random(0, gloves_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = gloves_post_enchants_rare.ElementAt(Global.Random(0, gloves_post_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_CLOAK) //cloaks
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = cloak_post_enchants_uncommon.ElementAt(Global.Random(0, cloak_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = cloak_post_enchants_rare.ElementAt(Global.Random(0, cloak_post_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_ARM) //bracers
            {
                // TYPE_ARM again borrows the gloves post lists.
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = gloves_post_enchants_uncommon.ElementAt(Global.Random(0, gloves_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = gloves_post_enchants_rare.ElementAt(Global.Random(0, gloves_post_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_BELT) //belt
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = belt_post_enchants_uncommon.ElementAt(Global.Random(0, belt_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = belt_post_enchants_rare.ElementAt(Global.Random(0, belt_post_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_NECK) //necks
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = neck_post_enchants_uncommon.ElementAt(Global.Random(0, neck_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = neck_post_enchants_rare.ElementAt(Global.Random(0, neck_post_enchants_rare.Count - 1));
                }
            }
            else if (type == Global.TYPE_RING) //rings
            {
                if (Global.Random(1, 100) > enchant_rng)
                {
                    if (World.player.Level < 10) post_enchant = ring_post_enchants_uncommon.ElementAt(Global.Random(0, ring_post_enchants_uncommon.Count - 1));
                    else if (World.player.Level >= 10 && World.player.Level < 20) post_enchant = ring_post_enchants_rare.ElementAt(Global.Random(0, ring_post_enchants_rare.Count - 1));
                }
            }
            // 0 when no post enchant was chosen.
            return post_enchant;
        }


        /// <summary>
        /// Creates one item at loc_x, loc_y. It draws a base item id from the loot table for
        /// World.player.Level, rolls a plus enchant, fills material, enchants and stack size
        /// according to the base item's Type, and finishes with CalcRarity. power_mod is subtracted
        /// from every enchant threshold, so a larger value makes plus, pre and post enchants more
        /// likely.
        /// </summary>
        public static Item GenerateGroundItem(int player_level, int loc_x, int loc_y, int power_mod)
        {
            int ground_item_id = 0;
            int item_type = 0;
            int plus_enchant = 0;

            // Starts with every numeric field at 0 and only the location set. A type with no case
            // below is returned in this state, with BaseItem still 0 rather than the drawn id and
            // CalcRarity never called.
            Item ground_item = new Item(0, 0, 0, 0, 0, 0, 0, loc_x, loc_y, false);


            // Loot tier: below level 4 uses loot_table_1, 4 to 7 uses loot_table_2, and 8 and
            // above uses loot_table_3. For example, level 5 draws a position from 0 to
            // loot_table_2.Count - 1.
            if (World.player.Level < 4)
            {
                // Each table must be non-empty for its level range, or ElementAt throws.
                ground_item_id = loot_table_1.ElementAt(Global.Random(0, loot_table_1.Count - 1));
            }
            else if (World.player.Level >= 4 && World.player.Level < 8)
            {
                ground_item_id = loot_table_2.ElementAt(Global.Random(0, loot_table_2.Count - 1));
            }
            else if (World.player.Level >= 8)
            {
                ground_item_id = loot_table_3.ElementAt(Global.Random(0, loot_table_3.Count - 1));
            }

            // The plus-enchant threshold, 80 - power_mod, is 10 lower than the pre and post
            // threshold, so a plus roll passes more often. With power_mod 0, a roll above 80
            // succeeds.
            int plus_enchant_rng = 80 - power_mod;

            // Below level 8, a passing roll always gives PlusOne.
            if (World.player.Level < 8)
            {
                if (Global.Random(1, 100) > plus_enchant_rng)
                    plus_enchant = (int)EnchantPlus.PlusOne;
            }
            else if (World.player.Level >= 8 && World.player.Level < 16)
            {
                // For levels 8 to 15, once the threshold roll passes, a second roll below 80 gives
                // PlusOne and 80 or above gives PlusTwo.
                int random_plus = Global.Random(1, 100);
                if (random_plus > plus_enchant_rng)
                {
                    if (Global.Random(1, 100) < 80)
                        plus_enchant = (int)EnchantPlus.PlusOne;
                    else plus_enchant = (int)EnchantPlus.PlusTwo;
                }
            }
            else if (World.player.Level >= 16 && World.player.Level < 24)
            {
                // Levels 16 to 23 lower that cut to 75, making PlusTwo a little more likely. At
                // level 24 and above no branch runs, and plus_enchant stays 0.
                int random_plus = Global.Random(1, 100);
                if (random_plus > plus_enchant_rng)
                {
                    if (Global.Random(1, 100) < 75)
                        plus_enchant = (int)EnchantPlus.PlusOne;
                    else plus_enchant = (int)EnchantPlus.PlusTwo;
                }
            }

            // The base item's Type in item_list selects the case below and is also the type passed
            // to the Get methods.
            item_type = InventoryController.item_list[ground_item_id].Type;

            switch (item_type)
            {
                //weapon
                case Global.TYPE_WEAPON:
                    ground_item.BaseItem = ground_item_id;
                    // Weapons pass their base MaterialType to GetRandomMaterial, which returns an
                    // index into weapon_materials.
                    ground_item.Material = GetRandomMaterial(item_type, InventoryController.item_list[ground_item.BaseItem].MaterialType);
                    // Weapons and ammo store plus_enchant unchanged, unlike the shield, armor and
                    // jewelry cases below.
                    ground_item.PlusEnc = plus_enchant;
                    // All three branches make the same two calls. The melee, wand or ranged list
                    // is chosen inside GetRandomPreEnchant and GetRandomPostEnchant from the same
                    // base item flags.
                    if (!InventoryController.item_list[ground_item.BaseItem].Ranged)
                    {
                        ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                        ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    }
                    else if (InventoryController.item_list[ground_item.BaseItem].Ranged)
                    {
                        if (InventoryController.item_list[ground_item.BaseItem].Wand == true)
                        {
                            ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                            ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                        }
                        else
                        {
                            ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                            ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                        }
                    }
                    // Only throwing-skill weapons that are also Stackable come in stacks, sized by
                    // Global.Random(1, 10). Every other weapon has a stack of 1.
                    if (InventoryController.item_list[ground_item.BaseItem].Skill == (int)Skill.Throwing)
                    {
                        if (InventoryController.item_list[ground_item.BaseItem].Stackable)
                            ground_item.StackSize = Global.Random(1, 10);
                        else ground_item.StackSize = 1;
                    }
                    else ground_item.StackSize = 1;
                    // In every case, CalcRarity is called only after all the item's fields have
                    // been assigned.
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_AMMO:
                    ground_item.BaseItem = ground_item_id;
                    // Ammo uses the weapon material lists, as weapons do.
                    ground_item.Material = GetRandomMaterial(item_type, InventoryController.item_list[ground_item_id].MaterialType);
                    ground_item.PlusEnc = plus_enchant;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    // Ammo never gets a post enchant here: PostEnc is fixed at 0 and only the pre
                    // roll is made.
                    ground_item.PostEnc = 0;
                    // The ammo stack size comes from Global.Random(10, 100).
                    ground_item.StackSize = Global.Random(10, 100);
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_SHIELD:
                    ground_item.BaseItem = ground_item_id;
                    // Passing item_list[BaseItem].Type gives the same value as item_type, so the
                    // shield goes to GetRandomMaterial's armor branch.
                    ground_item.Material = GetRandomMaterial(InventoryController.item_list[ground_item.BaseItem].Type, InventoryController.item_list[ground_item.BaseItem].MaterialType);
                    // Shields and the armor and jewelry cases below add 11 to plus_enchant, so
                    // their PlusEnc indexes enchants_plus from 11 upward. An item that failed the
                    // plus roll therefore stores 11, not 0.
                    ground_item.PlusEnc = plus_enchant + 11;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_ARMOR:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = GetRandomMaterial(InventoryController.item_list[ground_item.BaseItem].Type, InventoryController.item_list[ground_item.BaseItem].MaterialType);
                    ground_item.PlusEnc = plus_enchant + 11;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_HELMET:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = GetRandomMaterial(InventoryController.item_list[ground_item.BaseItem].Type, InventoryController.item_list[ground_item.BaseItem].MaterialType);
                    ground_item.PlusEnc = plus_enchant + 11;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_LEGGINGS:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = GetRandomMaterial(InventoryController.item_list[ground_item.BaseItem].Type, InventoryController.item_list[ground_item.BaseItem].MaterialType);
                    ground_item.PlusEnc = plus_enchant + 11;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_FOOTGEAR:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = GetRandomMaterial(InventoryController.item_list[ground_item.BaseItem].Type, InventoryController.item_list[ground_item.BaseItem].MaterialType);
                    ground_item.PlusEnc = plus_enchant + 11;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_GLOVES:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = GetRandomMaterial(InventoryController.item_list[ground_item.BaseItem].Type, InventoryController.item_list[ground_item.BaseItem].MaterialType);
                    ground_item.PlusEnc = plus_enchant + 11;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_CLOAK:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = GetRandomMaterial(InventoryController.item_list[ground_item.BaseItem].Type, InventoryController.item_list[ground_item.BaseItem].MaterialType);
                    ground_item.PlusEnc = plus_enchant + 11;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_BELT:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = GetRandomMaterial(InventoryController.item_list[ground_item.BaseItem].Type, InventoryController.item_list[ground_item.BaseItem].MaterialType);
                    ground_item.PlusEnc = plus_enchant + 11;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_ARM:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = GetRandomMaterial(InventoryController.item_list[ground_item.BaseItem].Type, InventoryController.item_list[ground_item.BaseItem].MaterialType);
                    ground_item.PlusEnc = plus_enchant + 11;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_NECK:
                    ground_item.BaseItem = ground_item_id;
                    // Neck items get Material 0 and skip GetRandomMaterial, but they keep the 11
                    // plus offset and both enchant rolls.
                    ground_item.Material = 0;
                    ground_item.PlusEnc = plus_enchant + 11;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case Global.TYPE_RING:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = 0;
                    ground_item.PlusEnc = plus_enchant + 11;
                    ground_item.PreEnc = GetRandomPreEnchant(ground_item_id, item_type, power_mod);
                    ground_item.PostEnc = GetRandomPostEnchant(ground_item_id, item_type, power_mod);
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                // Potions, food, currency, scrolls, components and other items carry no material,
                // plus or enchants; only their stack sizes differ.
                case (int)Global.ITEM_TYPE.POTION:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = 0;
                    ground_item.PlusEnc = 0;
                    ground_item.PreEnc = 0;
                    ground_item.PostEnc = 0;
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case (int)Global.ITEM_TYPE.FOOD:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = 0;
                    ground_item.PlusEnc = 0;
                    ground_item.PreEnc = 0;
                    ground_item.PostEnc = 0;
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case (int)Global.ITEM_TYPE.CURRENCY:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = 0;
                    ground_item.PlusEnc = 0;
                    ground_item.PreEnc = 0;
                    ground_item.PostEnc = 0;
                    // Currency scales with level: Global.Random(1, 10) times World.player.Level.
                    // For example, a roll of 4 at level 3 gives a stack of 12.
                    ground_item.StackSize = Global.Random(1,10) * (World.player.Level);
                    ground_item.CalcRarity();
                    break;
                case (int)Global.ITEM_TYPE.SCROLL:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = 0;
                    ground_item.PlusEnc = 0;
                    ground_item.PreEnc = 0;
                    ground_item.PostEnc = 0;
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
                case (int)Global.ITEM_TYPE.COMPONENT:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = 0;
                    ground_item.PlusEnc = 0;
                    ground_item.PreEnc = 0;
                    ground_item.PostEnc = 0;
                    // Components drop in stacks from Global.Random(1, 3).
                    ground_item.StackSize = Global.Random(1,3);
                    ground_item.CalcRarity();
                    break;
                case (int)Global.ITEM_TYPE.OTHER:
                    ground_item.BaseItem = ground_item_id;
                    ground_item.Material = 0;
                    ground_item.PlusEnc = 0;
                    ground_item.PreEnc = 0;
                    ground_item.PostEnc = 0;
                    ground_item.StackSize = 1;
                    ground_item.CalcRarity();
                    break;
            }
            return ground_item;
        }

        }
    }
