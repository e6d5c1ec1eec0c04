using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Descension
{
    /// <summary>
    /// A monster or summoned minion. Entries of CreatureController.monster_info are templates; a
    /// creature on a map is a copy of one, built by the three-argument constructor.
    /// </summary>
    public class Creature : Entity
    {
        /// <summary>
        /// Candidate equipment, filled only on templates by CreatureController.LoadCreatureList.
        /// A creature built from a template draws one random entry of each non-empty list.
        /// </summary>
        public List<Item> weapon_list = new List<Item>();
        public List<Item> ammo_list = new List<Item>();
        public List<Item> shield_list = new List<Item>();
        public List<Item> armor_list = new List<Item>();
        public List<Item> helmet_list = new List<Item>();
        public List<Item> leggings_list = new List<Item>();
        public List<Item> footgear_list = new List<Item>();
        public List<Item> cloak_list = new List<Item>();
        public List<Item> gloves_list = new List<Item>();
        public List<Item> belt_list = new List<Item>();
        public List<Item> wrist_list = new List<Item>();
        public List<Item> neck_list = new List<Item>();
        public List<Item> l_ring_list = new List<Item>();
        public List<Item> r_ring_list = new List<Item>();

        /// <summary>
        /// The template's stats before equipment. CalcMaxStats rebuilds StatMax from these every
        /// time, so bonuses never pile up.
        /// </summary>
        private int[] stat_base = new int[37];

        /// <summary>
        /// Leaves everything blank, for templates and for creatures filled by Read.
        /// </summary>
        public Creature()
        {
        }

        /// <summary>
        /// Copies template index of CreatureController.monster_info to (x, y), equips one random
        /// item from each of its lists and starts at full health and energy. Abilities, spells and
        /// hit locations are copied, so changing them never touches the template.
        /// </summary>
        public Creature(int index, int x, int y)
        {
            Creature t = CreatureController.monster_info[index];

            Name = t.Name;
            Experience = t.Experience;
            Level = t.Level;
            MaxMoves = t.MaxMoves;
            AttackRange = t.AttackRange;
            AIType = t.AIType;
            CreatureImage = t.CreatureImage;
            Source = t.Source;
            Race = t.Race;
            CanFly = t.CanFly;
            CanSwim = t.CanSwim;
            CanMove = true;
            CanAttack = true;
            LocationX = OldX = x;
            LocationY = OldY = y;

            for (int j = 0; j < 37; j++) stat_base[j] = t.StatMax[j];
            abilities.AddRange(t.abilities);
            spells.AddRange(t.spells);

            for (int j = 0; j < t.hit_locations.Count; j++)
            {
                HitLocation h = new HitLocation();
                h.type = t.hit_locations[j].type;
                h.name = t.hit_locations[j].name;
                h.hit_chance = t.hit_locations[j].hit_chance;
                hit_locations.Add(h);
            }

            // The lists pair with the slots by position; the wrist list goes to the arm slot.
            List<Item>[] lists = { t.weapon_list, t.ammo_list, t.shield_list, t.armor_list, t.helmet_list,
                                   t.leggings_list, t.footgear_list, t.cloak_list, t.gloves_list, t.belt_list,
                                   t.wrist_list, t.neck_list, t.l_ring_list, t.r_ring_list };
            Point[] slots = { Global.SLOT_WEAPON, Global.SLOT_AMMO, Global.SLOT_SHIELD, Global.SLOT_ARMOR, Global.SLOT_HELMET,
                              Global.SLOT_LEGGINGS, Global.SLOT_FOOTGEAR, Global.SLOT_CLOAK, Global.SLOT_GLOVES, Global.SLOT_BELT,
                              Global.SLOT_ARM, Global.SLOT_NECK, Global.SLOT_RINGL, Global.SLOT_RINGR };

            for (int k = 0; k < lists.Length; k++)
            {
                if (lists[k].Count > 0)
                    EquippedItem(slots[k].X, slots[k].Y, lists[k][Global.Random(0, lists[k].Count - 1)]);
            }

            CalcMaxStats();
            StatCur[8] = StatMax[8];
            StatCur[9] = StatMax[9];
            CalcCurStats();
        }

        /// <summary>
        /// StatMax is the base stats plus every equipped item (Entity.AddWornItemStats).
        /// </summary>
        public void CalcMaxStats()
        {
            for (int j = 0; j < 37; j++) StatMax[j] = stat_base[j];
            AddWornItemStats(StatMax);
        }

        /// <summary>
        /// Draws Source from the creatures sheet. Source is already in pixels, a 40 by 40 cell
        /// when CreatureImage is true and 32 by 32 otherwise, and is drawn at pos as given,
        /// scaled like the map tiles.
        /// </summary>
        public void Draw(SpriteBatch sb, Vector2 pos, float scale)
        {
            sb.Draw(Graphics.creatures, pos, Source, Color.White, 0.0f, Vector2.Zero, scale,
                SpriteEffects.None, 1);
        }

        /// <summary>
        /// Reads exactly the lines Write produced, in the same order.
        /// </summary>
        public void Read(TextReader tr)
        {
            Name = tr.ReadLine();
            LocationX = Convert.ToInt32(tr.ReadLine());
            LocationY = Convert.ToInt32(tr.ReadLine());
            OldX = Convert.ToInt32(tr.ReadLine());
            OldY = Convert.ToInt32(tr.ReadLine());
            Level = Convert.ToInt32(tr.ReadLine());
            Experience = Convert.ToInt32(tr.ReadLine());
            MaxMoves = Convert.ToInt32(tr.ReadLine());
            MovesTaken = Convert.ToInt32(tr.ReadLine());
            AttackRange = Convert.ToInt32(tr.ReadLine());
            AIType = Convert.ToInt32(tr.ReadLine());
            CreatureImage = Convert.ToBoolean(tr.ReadLine());
            Source = new Rectangle(Convert.ToInt32(tr.ReadLine()), Convert.ToInt32(tr.ReadLine()),
                Convert.ToInt32(tr.ReadLine()), Convert.ToInt32(tr.ReadLine()));
            Race = Convert.ToInt32(tr.ReadLine());
            CanFly = Convert.ToBoolean(tr.ReadLine());
            CanSwim = Convert.ToBoolean(tr.ReadLine());
            CanMove = Convert.ToBoolean(tr.ReadLine());
            CanAttack = Convert.ToBoolean(tr.ReadLine());
            Dead = Convert.ToBoolean(tr.ReadLine());

            for (int j = 0; j < 37; j++) stat_base[j] = Convert.ToInt32(tr.ReadLine());
            for (int j = 0; j < 37; j++) StatMax[j] = Convert.ToInt32(tr.ReadLine());
            for (int j = 0; j < 37; j++) StatCur[j] = Convert.ToInt32(tr.ReadLine());

            int count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                Effect e = new Effect();
                e.DamageType = Convert.ToInt32(tr.ReadLine());
                e.Duration = Convert.ToInt32(tr.ReadLine());
                e.EffectIndex = Convert.ToInt32(tr.ReadLine());
                e.EffectType = Convert.ToInt32(tr.ReadLine());
                e.FirstTurn = Convert.ToInt32(tr.ReadLine());
                e.MaxAmount = Convert.ToInt32(tr.ReadLine());
                e.MinAmount = Convert.ToInt32(tr.ReadLine());
                e.Spell = Convert.ToInt32(tr.ReadLine());
                effects.Add(e);
            }

            count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++)
            {
                HitLocation h = new HitLocation();
                h.damage_reduction = Convert.ToInt32(tr.ReadLine());
                h.armor_class = Convert.ToInt32(tr.ReadLine());
                h.hit_chance = Convert.ToInt32(tr.ReadLine());
                h.name = tr.ReadLine();
                h.skill = Convert.ToInt32(tr.ReadLine());
                h.type = Convert.ToInt32(tr.ReadLine());
                hit_locations.Add(h);
            }

            count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++) abilities.Add(Convert.ToInt32(tr.ReadLine()));

            count = Convert.ToInt32(tr.ReadLine());
            for (int i = 0; i < count; i++) spells.Add(Convert.ToInt32(tr.ReadLine()));

            // The slot objects are filled in place, so Value comes back as saved.
            for (int i = 0; i < Global.EQUIPPED_ITEMS_HEIGHT; i++)
            {
                for (int j = 0; j < Global.EQUIPPED_ITEMS_WIDTH; j++)
                {
                    Item it = EquippedItem(j, i);
                    it.BaseItem = Convert.ToInt32(tr.ReadLine());
                    it.Material = Convert.ToInt32(tr.ReadLine());
                    it.PlusEnc = Convert.ToInt32(tr.ReadLine());
                    it.PostEnc = Convert.ToInt32(tr.ReadLine());
                    it.PreEnc = Convert.ToInt32(tr.ReadLine());
                    it.Rarity = Convert.ToInt32(tr.ReadLine());
                    it.StackSize = Convert.ToInt32(tr.ReadLine());
                    it.Value = Convert.ToInt32(tr.ReadLine());
                }
            }
        }

        /// <summary>
        /// Writes one value per line: name, location, old location, level, experience, moves,
        /// range, AI, image flag, Source (x, y, w, h), race, flags (fly, swim, move, attack,
        /// dead), base, max and current stats (3 x 37), effects, hit locations, abilities and
        /// spells (each a count then its entries), then the 14 equipped items as 8-line item
        /// records, row by row. Minions of a creature are not saved.
        /// </summary>
        public void Write(TextWriter tw)
        {
            tw.WriteLine(Name);
            tw.WriteLine(LocationX);
            tw.WriteLine(LocationY);
            tw.WriteLine(OldX);
            tw.WriteLine(OldY);
            tw.WriteLine(Level);
            tw.WriteLine(Experience);
            tw.WriteLine(MaxMoves);
            tw.WriteLine(MovesTaken);
            tw.WriteLine(AttackRange);
            tw.WriteLine(AIType);
            tw.WriteLine(CreatureImage);
            tw.WriteLine(Source.X);
            tw.WriteLine(Source.Y);
            tw.WriteLine(Source.Width);
            tw.WriteLine(Source.Height);
            tw.WriteLine(Race);
            tw.WriteLine(CanFly);
            tw.WriteLine(CanSwim);
            tw.WriteLine(CanMove);
            tw.WriteLine(CanAttack);
            tw.WriteLine(Dead);

            for (int j = 0; j < 37; j++) tw.WriteLine(stat_base[j]);
            for (int j = 0; j < 37; j++) tw.WriteLine(StatMax[j]);
            for (int j = 0; j < 37; j++) tw.WriteLine(StatCur[j]);

            tw.WriteLine(effects.Count);
            for (int i = 0; i < effects.Count; i++)
            {
                tw.WriteLine(effects[i].DamageType);
                tw.WriteLine(effects[i].Duration);
                tw.WriteLine(effects[i].EffectIndex);
                tw.WriteLine(effects[i].EffectType);
                tw.WriteLine(effects[i].FirstTurn);
                tw.WriteLine(effects[i].MaxAmount);
                tw.WriteLine(effects[i].MinAmount);
                tw.WriteLine(effects[i].Spell);
            }

            tw.WriteLine(hit_locations.Count);
            for (int i = 0; i < hit_locations.Count; i++)
            {
                tw.WriteLine(hit_locations[i].damage_reduction);
                tw.WriteLine(hit_locations[i].armor_class);
                tw.WriteLine(hit_locations[i].hit_chance);
                tw.WriteLine(hit_locations[i].name);
                tw.WriteLine(hit_locations[i].skill);
                tw.WriteLine(hit_locations[i].type);
            }

            tw.WriteLine(abilities.Count);
            for (int i = 0; i < abilities.Count; i++) tw.WriteLine(abilities[i]);

            tw.WriteLine(spells.Count);
            for (int i = 0; i < spells.Count; i++) tw.WriteLine(spells[i]);

            for (int i = 0; i < Global.EQUIPPED_ITEMS_HEIGHT; i++)
            {
                for (int j = 0; j < Global.EQUIPPED_ITEMS_WIDTH; j++)
                {
                    tw.WriteLine(EquippedItem(j, i).BaseItem);
                    tw.WriteLine(EquippedItem(j, i).Material);
                    tw.WriteLine(EquippedItem(j, i).PlusEnc);
                    tw.WriteLine(EquippedItem(j, i).PostEnc);
                    tw.WriteLine(EquippedItem(j, i).PreEnc);
                    tw.WriteLine(EquippedItem(j, i).Rarity);
                    tw.WriteLine(EquippedItem(j, i).StackSize);
                    tw.WriteLine(EquippedItem(j, i).Value);
                }
            }
        }
    }
}
