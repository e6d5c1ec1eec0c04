/*
 * Holds the shared state of a game character: appearance, position, movement and attack flags,
 * 37-entry maximum and current stat arrays, effects, hit locations and two grids of item slots.
 * The item grids are filled with empty items at construction, and the item setters copy fields
 * into those existing slot objects. AddWornItemStats adds equipment bonuses into a stat array the
 * caller passes, and CalcCurStats resets StatCur from StatMax and pushes armor values into every
 * hit location. CheckForDeath reads health from StatCur and, for player kills, drops loot and adds
 * experience to World.player.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Descension
{
    public abstract class Entity
    {
        public List<Creature> minions = new List<Creature>();
        public List<HitLocation> hit_locations = new List<HitLocation>();
        public List<Effect> effects = new List<Effect>();

        /// <summary>
        /// Indexed [w, h] with width first, matching the constructor and the EquippedItem
        /// accessors; the weapon slot sits at the position Global.SLOT_WEAPON gives.
        /// </summary>
        private Item[,] equipped_items;
        public List<int> abilities = new List<int>();
        public List<int> spells = new List<int>();
        private Item[,] inventory;

        public Entity()
        {
            equipped_items = new Item[Global.EQUIPPED_ITEMS_WIDTH, Global.EQUIPPED_ITEMS_HEIGHT]; // item, slot 1 or 2

            // Every slot gets its own empty Item so that the field-copying setters below always
            // have an object to write into; an empty slot is recognised by BaseItem 0 in
            // AddWornItemStats.
            for (int j = 0; j < Global.EQUIPPED_ITEMS_HEIGHT; j++)
                for (int i = 0; i < Global.EQUIPPED_ITEMS_WIDTH; i++)
                    equipped_items[i, j] = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);

            // The inventory grid is filled the same way and indexed [w, h], with w below
            // INVENTORY_WIDTH and h below INVENTORY_HEIGHT.
            inventory = new Item[Global.INVENTORY_WIDTH, Global.INVENTORY_HEIGHT];

            for (int j = 0; j < Global.INVENTORY_HEIGHT; j++)
                for (int i = 0; i < Global.INVENTORY_WIDTH; i++)
                    inventory[i, j] = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);
        }

        private int race, sex, hair, beard;
        public int Race
        {
            get { return race; }
            set { race = value; }
        }
        public int Sex
        {
            get { return sex; }
            set { sex = value; }
        }
        public int Hair
        {
            get { return hair; }
            set { hair = value; }
        }
        public int Beard
        {
            get { return beard; }
            set { beard = value; }
        }

        private bool creature_image;
        public bool CreatureImage
        {
            get { return creature_image; }
            set { creature_image = value; }
        }

        private bool player, dead;
        private Rectangle source;

        public bool Player
        {
            get { return player; }
            set { player = value; }
        }
        public bool Dead
        {
            get { return dead; }
            set { dead = value; }
        }
        public Rectangle Source
        {
            get { return source; }
            set { source = value; }
        }

        private bool can_swim;
        public bool CanSwim
        {
            get { return can_swim; }
            set { can_swim = value; }
        }

        private bool can_fly;
        public bool CanFly
        {
            get { return can_fly; }
            set { can_fly = value; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Point is a value type held directly in these fields, so the X and Y properties change
        /// the stored coordinates in place; the current and old locations are separate values.
        /// </summary>
        private Point location, old_location;
        public int LocationX
        {
            get { return location.X; }
            set { location.X = value; }
        }
        public int LocationY
        {
            get { return location.Y; }
            set { location.Y = value; }
        }
        public int OldX
        {
            get { return old_location.X; }
            set { old_location.X = value; }
        }
        public int OldY
        {
            get { return old_location.Y; }
            set { old_location.Y = value; }
        }

        private Point last_region_location;
        public int LastRegionLocationX
        {
            get { return last_region_location.X; }
            set { last_region_location.X = value; }
        }
        public int LastRegionLocationY
        {
            get { return last_region_location.Y; }
            set { last_region_location.Y = value; }
        }

        private int level;
        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        private int experience_value;
        public int Experience
        {
            get { return experience_value; }
            set { experience_value = value; }
        }

        private bool can_attack;
        public bool CanAttack
        {
            get { return can_attack; }
            set { can_attack = value; }
        }

        private bool can_move;

        public bool CanMove
        {
            get { return can_move; }
            set { can_move = value; }
        }

        private int max_moves;
        public int MaxMoves
        {
            get { return max_moves; }
            set { max_moves = value; }
        }

        private int moves_taken;
        public int MovesTaken
        {
            get { return moves_taken; }
            set { moves_taken = value; }
        }

        /// <summary>
        /// Both stat arrays hold 37 entries, the count CalcCurStats loops over; a replacement array
        /// set through StatMax or StatCur must be at least that long.
        /// </summary>
        private int[] stat_max = new int[37];
        public int[] StatMax
        {
            get { return stat_max; }
            set { stat_max = value; }
        }

        private int[] stat_cur = new int[37];
        public int[] StatCur
        {
            get { return stat_cur; }
            set { stat_cur = value; }
        }

        private int attack_range;
        public int AttackRange
        {
            get { return attack_range; }
            set { attack_range = value; }
        }

        private int ai_type;

        public int AIType
        {
            get { return ai_type; }
            set { ai_type = value; }
        }

        /// <summary>
        /// Copies seven fields of the given item into the slot's existing object rather than
        /// storing the item itself, so the caller's item is not held by the slot; CalcValue runs
        /// last so it sees the copied fields.
        /// </summary>
        public void EquippedItem(int w, int h, Item item)
        {
            equipped_items[w, h].BaseItem = item.BaseItem;
            equipped_items[w, h].Material = item.Material;
            equipped_items[w, h].PlusEnc = item.PlusEnc;
            equipped_items[w, h].PostEnc = item.PostEnc;
            equipped_items[w, h].PreEnc = item.PreEnc;
            equipped_items[w, h].Rarity = item.Rarity;
            equipped_items[w, h].StackSize = item.StackSize;
            equipped_items[w, h].CalcValue();
        }

        /// <summary>
        /// Returns the object held in the slot, the same one the setter overload writes into.
        /// </summary>
        public Item EquippedItem(int w, int h)
        {
            return equipped_items[w, h];
        }

        /// <summary>
        /// Same field copy as the equipped setter, but into the inventory grid.
        /// </summary>
        public void InventoryItem(int w, int h, Item item)
        {
            inventory[w, h].BaseItem = item.BaseItem;
            inventory[w, h].Material = item.Material;
            inventory[w, h].PlusEnc = item.PlusEnc;
            inventory[w, h].PostEnc = item.PostEnc;
            inventory[w, h].PreEnc = item.PreEnc;
            inventory[w, h].Rarity = item.Rarity;
            inventory[w, h].StackSize = item.StackSize;
            inventory[w, h].CalcValue();
        }

        public Item InventoryItem(int w, int h)
        {
            return inventory[w, h];
        }

        /// <summary>
        /// Stacks an effect: an existing entry with the same type, minimum and maximum amount gets
        /// the new duration added, otherwise the given object itself is appended. For example a
        /// match at duration 3 plus a new duration 2 leaves one entry at 5, while a differing
        /// minimum amount makes a second entry. Only the first match is changed because of the
        /// break.
        /// </summary>
        public void AddEffect(Effect eff)
        {
            bool effect_exists = false;

            for (int i = 0; i < effects.Count; i++)
            {
                if (eff.EffectType == effects[i].EffectType && 
                    eff.MinAmount == effects[i].MinAmount && 
                    eff.MaxAmount == effects[i].MaxAmount)
                {
                    effect_exists = true;
                    effects[i].Duration += eff.Duration;
                    break;
                }
            }

            if (!effect_exists)
                effects.Add(eff);
        }

        /// <summary>
        /// Guarded by Dead, so a second call on an entity already marked dead drops no loot and
        /// gives no experience again.
        /// </summary>
        public void CheckForDeath(bool killed_by_player)
        {
            if (!Dead)
            {
                // Health at zero or below counts, so overkill to -7 still triggers. The drop is
                // made at this entity's coordinates using the player's level and player stat 6
                // divided by 10 in integer division, so 47 gives 4.
                if (StatCur[8] <= 0)
                {
                    // players only give you xp if you killed them!
                    if (killed_by_player)
                    {
                        // Loot and experience are granted only when killed_by_player is true.
                        Map.ground_items.Add(ItemGenerator.GenerateGroundItem(World.player.Level,
                            LocationX,
                            LocationY,
                            World.player.StatCur[6] / 10));

                        // The experience added to the player is this entity's Experience value,
                        // the same number the message reports.
                        World.player.ExperiencePoints += Experience;
                        MessageWindow.AddMessage("Player has killed the " + Name + ", " + Experience.ToString() + " exp earned.", Color.Yellow);
                    }                    
                    // Dead is set last, after the drop, the experience and the message, on
                    // either path.
                    Dead = true;
                }
            }
        }

        /// <summary>
        /// Uses the same rule as AddEffect: a matching type and amount range extends the stored
        /// duration by the new one, otherwise the effect is appended.
        /// </summary>
        public void AddEffectAdditive(Effect eff)
        {
            bool effect_exists = false;

            for (int i = 0; i < effects.Count; i++)
            {
                if (eff.EffectType == effects[i].EffectType &&
                    eff.MinAmount == effects[i].MinAmount &&
                    eff.MaxAmount == effects[i].MaxAmount)
                {
                    effect_exists = true;
                    effects[i].Duration += eff.Duration;
                    break;
                }
            }

            if (!effect_exists)
                effects.Add(eff);
        }

        /// <summary>
        /// Same matching rule, but the stored duration is overwritten, so it can shorten: an entry
        /// at 5 receiving duration 2 is left at 2. On a match the existing effect object is kept
        /// and the new one is not added.
        /// </summary>
        public void AddEffectReplace(Effect eff)
        {
            bool effect_exists = false;

            for (int i = 0; i < effects.Count; i++)
            {
                if (eff.EffectType == effects[i].EffectType &&
                    eff.MinAmount == effects[i].MinAmount &&
                    eff.MaxAmount == effects[i].MaxAmount)
                {
                    effect_exists = true;
                    effects[i].Duration = eff.Duration;
                    break;
                }
            }

            if (!effect_exists)
                effects.Add(eff);
        }

        /// <summary>
        /// Adds every equipped item to stats: stat bonuses of its three enchantments, hit rate and
        /// damage of the weapon slot (Stat[0..2] plus the weapon material's StatMod[0..2]), and
        /// armor class (Stat[0] plus the armor material's StatMod[0]) and damage reduction
        /// (Stat[1]) of every other slot. Empty slots hold BaseItem 0 and add nothing.
        /// </summary>
        public void AddWornItemStats(int[] stats)
        {
            for (int h = 0; h < Global.EQUIPPED_ITEMS_HEIGHT; h++)
            {
                for (int w = 0; w < Global.EQUIPPED_ITEMS_WIDTH; w++)
                {
                    Item item = EquippedItem(w, h);
                    // Skips empty slots before any table lookup, since BaseItem is used as an
                    // index into item_list.
                    if (item.BaseItem <= 0) continue;

                    ItemBase b = InventoryController.item_list[item.BaseItem];
                    // The three enchant tables are looked up by the item's PlusEnc, PreEnc and
                    // PostEnc indices and are all handled alike.
                    foreach (Enchant e in new Enchant[] { InventoryController.enchants_plus[item.PlusEnc],
                                                          InventoryController.enchants_pre[item.PreEnc],
                                                          InventoryController.enchants_post[item.PostEnc] })
                    {
                        for (int k = 0; k < 6; k++)
                        {
                            // Each enchant has six bonus entries; a STAT-type entry names a stat
                            // index in Bonus and adds Amount to it, and a negative Bonus is
                            // skipped. For example BonusType STAT, Bonus 3, Amount 2 raises
                            // stats[3] by 2.
                            if (e.BonusType[k] == (int)Global.BONUS_TYPE.STAT && e.Bonus[k] > -1) stats[e.Bonus[k]] += e.Amount[k];
                        }
                    }

                    // Only the item at the weapon position adds hit rate and damage, and its
                    // weapon material's StatMod supplies the matching three offsets.
                    if (w == Global.SLOT_WEAPON.X && h == Global.SLOT_WEAPON.Y)
                    {
                        int[] mod = InventoryController.weapon_materials[item.Material].StatMod;
                        stats[10] += b.Stat[0] + mod[0];
                        stats[12] += b.Stat[1] + mod[1];
                        stats[13] += b.Stat[2] + mod[2];
                    }
                    else if (b.Type != Global.TYPE_WEAPON && b.Type != Global.TYPE_AMMO)
                    {
                        // Outside the weapon position, weapon and ammo types add only their
                        // enchant bonuses. Armor class takes the base value plus the armor
                        // material offset, so Stat[0] 4 and StatMod[0] 1 add 5 to stats[14];
                        // damage reduction has no material term.
                        stats[14] += b.Stat[0] + InventoryController.armor_materials[item.Material].StatMod[0];
                        stats[15] += b.Stat[1];
                    }
                }
            }
        }

        /// <summary>
        /// Runs right after StatMax is rebuilt, before effects add their amounts to StatCur.
        /// Every stat is reset to its maximum except health (8) and energy (9), which are pools
        /// that damage and ability use draw down: those are only capped at the maximum. Every
        /// hit location takes the current armor class (14) and damage reduction (15), so an
        /// armor effect raises them for one turn only.
        /// </summary>
        public void CalcCurStats()
        {
            // Example: StatCur[8] at 30 with StatMax[8] at 25 becomes 25, while 10 stays 10; every
            // other stat is overwritten, discarding its previous current value.
            for (int j = 0; j < 37; j++)
            {
                if (j == 8 || j == 9)
                {
                    if (StatCur[j] > StatMax[j]) StatCur[j] = StatMax[j];
                }
                else StatCur[j] = StatMax[j];
            }

            // Each location receives the same two values, replacing whatever it held before.
            for (int j = 0; j < hit_locations.Count; j++)
            {
                hit_locations[j].armor_class = StatCur[14];
                hit_locations[j].damage_reduction = StatCur[15];
            }
        }
    }
}
