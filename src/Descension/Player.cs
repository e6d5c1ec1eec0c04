using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using libtcod;

namespace Descension
{
    /// <summary>
    /// The one player character, World.player. Stats work in three layers: StatBase holds what
    /// creation, level-ups and race growth gave, StatBonus what equipment, effects and passive
    /// abilities add on top, and CalcStats rebuilds StatMax and StatCur from the two. Skills work
    /// the same way with SkillBase, SkillBonus and Skill.
    /// </summary>
    public class Player : Entity
    {
        public int CurrentSpell, CurrentAbility, CurrentTarget;
        public int ExperiencePoints, Gold;
        /// <summary>
        /// Hunger is the number of hunger points lost per turn: the race's HungerMod plus every
        /// hunger effect (type 51). HungerPoints is the store itself and HungerState its
        /// Global.HUNGER_STATE band.
        /// </summary>
        public int Hunger, HungerPoints, HungerState;
        public bool InCombat, IsRunning, ThrowPotion;
        /// <summary>
        /// The base item of the potion armed for throwing, and the bag slot it came from (-1, -1
        /// when none).
        /// </summary>
        public int PotionToThrow;
        public Point potion_slot;
        public int StatPointsToSpend, SkillPointsToSpend;

        /// <summary>
        /// LevelTable[n] is the total experience needed to leave level n, so the experience bar
        /// reads ExperiencePoints against LevelTable[Level]. Index 0 is unused.
        /// </summary>
        public int[] LevelTable;
        public int[] StatBase, StatBonus;
        public int[] Skill, SkillBase, SkillBonus, SkillPoints;

        /// <summary>
        /// The light drawn around the player. A light enchantment on worn gear picks the colour
        /// from Global.LightColors and adds a tenth of its amount to the intensity.
        /// </summary>
        public Color light_color = Color.White;
        public float light_intensity = 1.0f;

        /// <summary>
        /// The click-to-move route, built over GUI.fov by MoveTo and walked one step per frame by
        /// GameplayScreen.
        /// </summary>
        public TCODPath path;
        private TCODMap path_map;

        /// <summary>
        /// Stat changes of the passive abilities the player knows, rebuilt by UpdateAbilities.
        /// </summary>
        private int[] passive_bonus = new int[37];

        /// <summary>
        /// The turn whose upkeep (hunger, effects, regeneration) has already run, so extra calls
        /// of UpdatePlayer inside one turn only refresh.
        /// </summary>
        private int last_turn = 0;

        /// <summary>
        /// Upper HungerPoints bound of each hunger state 0 to 6; above the last one the player is
        /// engorged (7). EatFood sets HungerPoints to these same values.
        /// </summary>
        private static readonly int[] hunger_limits = { 900, 1250, 1750, 2250, 4750, 8000, 10000 };

        /// <summary>
        /// Worn items drawn over the body, in layer order. The helmet is drawn last, over the
        /// hair.
        /// </summary>
        private static readonly Point[] drawn_slots = { Global.SLOT_WEAPON, Global.SLOT_ARMOR, Global.SLOT_SHIELD,
                                                        Global.SLOT_LEGGINGS, Global.SLOT_FOOTGEAR, Global.SLOT_GLOVES };

        public Player()
        {
            Player = true;
            LevelTable = new int[Global.MAX_NUM_PLAYER_LEVELS];
            StatBase = new int[37];
            StatBonus = new int[37];
            Skill = new int[39];
            SkillBase = new int[39];
            SkillBonus = new int[39];
            SkillPoints = new int[39];
            CurrentSpell = -1;
            CurrentAbility = -1;
            CurrentTarget = -1;
            potion_slot = new Point(-1, -1);
        }

        /// <summary>
        /// Readies a fresh level 1 character at (x, y). Character creation fills in name, race,
        /// stats, skills, gear and hit locations afterwards, and scales LevelTable in place by the
        /// race's ExpMod, so the table must be filled here first.
        /// </summary>
        public void Initialize(int x, int y)
        {
            LocationX = OldX = x;
            LocationY = OldY = y;
            Name = "";
            Level = 1;
            ExperiencePoints = 0;
            // 100, 300, 600, 1000 ... : each level needs 100 more than the one before.
            for (int i = 0; i < Global.MAX_NUM_PLAYER_LEVELS; i++)
                LevelTable[i] = 50 * i * (i + 1);
            StatPointsToSpend = 0;
            SkillPointsToSpend = 0;
            Gold = 0;
            // A new character starts at the top of Satisfied.
            HungerPoints = hunger_limits[(int)Global.HUNGER_STATE.SATISFIED];
            CalcHungerState();
            MaxMoves = 1;
            MovesTaken = 0;
            CanMove = true;
            CanAttack = true;
            Dead = false;
            effects.Clear();
            abilities.Clear();
            spells.Clear();
            minions.Clear();
            hit_locations.Clear();
        }

        /// <summary>
        /// Rebuilds the bonus layer and the totals. Worn items count as they do for creatures
        /// (Entity.AddWornItemStats), and their enchantments' skill and light bonuses here as
        /// well. Stat effects add their MinAmount (effect types 0-33 match
        /// the stats, 47-49 are the two regens and crit). Health (8) and energy (9) are pools, so
        /// they are only capped; every other current stat is reset to its maximum. Every hit
        /// location takes the whole armor class and damage reduction, and speed gives one extra
        /// move per turn for each 25 points.
        /// </summary>
        public void CalcStats()
        {
            for (int i = 0; i < 37; i++)
                StatBonus[i] = passive_bonus[i];
            for (int i = 0; i < 39; i++)
                SkillBonus[i] = 0;
            light_color = Color.White;
            light_intensity = 1.0f;
            CanFly = false;

            AddWornItemStats(StatBonus);
            for (int h = 0; h < Global.EQUIPPED_ITEMS_HEIGHT; h++)
            {
                for (int w = 0; w < Global.EQUIPPED_ITEMS_WIDTH; w++)
                {
                    Item item = EquippedItem(w, h);
                    if (item.BaseItem <= 0) continue;

                    Enchant[] enchants = { InventoryController.enchants_plus[item.PlusEnc],
                                           InventoryController.enchants_pre[item.PreEnc],
                                           InventoryController.enchants_post[item.PostEnc] };
                    foreach (Enchant e in enchants)
                    {
                        for (int k = 0; k < 6; k++)
                        {
                            if (e.Bonus[k] < 0) continue;
                            if (e.BonusType[k] == (int)Global.BONUS_TYPE.SKILL) SkillBonus[e.Bonus[k]] += e.Amount[k];
                            else if (e.BonusType[k] == (int)Global.BONUS_TYPE.LIGHT)
                            {
                                light_color = Global.LightColors[e.Bonus[k]];
                                light_intensity += e.Amount[k] * 0.1f;
                            }
                        }
                    }
                }
            }

            for (int n = 0; n < effects.Count; n++)
            {
                int type = effects[n].EffectType;
                if (type >= (int)Global.EFFECT.STR_MOD && type <= (int)Global.EFFECT.HOLY_DMG_MOD) StatBonus[type] += effects[n].MinAmount;
                else if (type >= (int)Global.EFFECT.HP_REGEN_MOD && type <= (int)Global.EFFECT.CRIT) StatBonus[type - 13] += effects[n].MinAmount;
                else if (type == (int)Global.EFFECT.FLY) CanFly = true;
            }

            for (int i = 0; i < 37; i++)
                StatMax[i] = StatBase[i] + StatBonus[i];
            CalcCurStats();

            for (int i = 0; i < 39; i++)
                Skill[i] = SkillBase[i] + SkillBonus[i];

            MaxMoves = 1 + StatCur[11] / 25;
        }

        /// <summary>
        /// Every 100 points of use raise the skill's base by one. Overflow carries over, so 98
        /// plus 5 leaves 3. A raise can unlock skill-based abilities.
        /// </summary>
        public void CheckSkill(int skill)
        {
            if (SkillPoints[skill] >= 100)
            {
                SkillPoints[skill] -= 100;
                SkillBase[skill]++;
                CalcStats();
                MessageWindow.AddMessage("Your " + Global.SkillNames[skill] + " skill has increased to " + Skill[skill] + ".", Color.Yellow);
                UpdateAbilities();
            }
        }

        public void SkillUsed(int skill, int amount)
        {
            SkillPoints[skill] += amount;
            CheckSkill(skill);
        }

        /// <summary>
        /// Sets HungerState from HungerPoints: state s holds the points up to hunger_limits[s],
        /// so 0 to 900 is Starving and anything over 10000 is Engorged.
        /// </summary>
        public void CalcHungerState()
        {
            HungerState = 0;
            while (HungerState < hunger_limits.Length && HungerPoints > hunger_limits[HungerState])
                HungerState++;
        }

        /// <summary>
        /// Called at the end of every turn and after actions that change the player (eating,
        /// abilities, creation, loading). The upkeep runs once per turn number: hunger drops by
        /// Hunger and an empty stomach costs 1 health a turn, damage and healing effects (34-41
        /// and 50 hurt, 42 heals) tick from their FirstTurn on and expire like a creature's, and
        /// every tenth turn the living player regains the two regen stats (34, 35). Each call then
        /// recomputes the stats and hunger state and grants any levels the experience has reached.
        /// </summary>
        public void UpdatePlayer()
        {
            if (last_turn != TurnController.TurnNumber)
            {
                last_turn = TurnController.TurnNumber;

                Hunger = RaceList.races[Race].HungerMod;
                for (int n = 0; n < effects.Count; n++)
                    if (effects[n].EffectType == (int)Global.EFFECT.HUN_MOD) Hunger += effects[n].MinAmount;
                HungerPoints -= Hunger;
                if (HungerPoints <= 0)
                {
                    HungerPoints = 0;
                    StatCur[8] -= 1;
                    MessageWindow.AddMessage("You are starving!", Color.Red);
                }

                for (int n = 0; n < effects.Count; n++)
                {
                    Effect e = effects[n];
                    if (TurnController.TurnNumber < e.FirstTurn) continue;

                    if ((e.EffectType >= (int)Global.EFFECT.MAGIC_DOT && e.EffectType <= (int)Global.EFFECT.HOLY_DOT) || e.EffectType == (int)Global.EFFECT.BLEED)
                    {
                        // The eight DoTs follow the damage types from Arcane (3) on; bleeding
                        // counts as slashing.
                        int damage_type = e.EffectType == (int)Global.EFFECT.BLEED ? 1 : e.EffectType - 31;
                        int hit = Global.Random(e.MinAmount, e.MaxAmount);
                        StatCur[8] -= hit;
                        MessageWindow.AddMessage("You take " + hit + " " + Global.DamageTypeNames[damage_type] + " damage.", Global.DamageTypeColors[damage_type]);
                    }
                    else if (e.EffectType == (int)Global.EFFECT.HOT)
                    {
                        StatCur[8] += Global.Random(e.MinAmount, e.MaxAmount);
                    }

                    e.Duration--;
                    if (e.Duration <= 0)
                    {
                        effects.RemoveAt(n);
                        n--;
                    }
                }

                if (TurnController.TurnNumber % 10 == 0 && StatCur[8] > 0)
                {
                    StatCur[8] += StatCur[34];
                    StatCur[9] += StatCur[35];
                }
            }

            // Each level gives 2 stat and 3 skill points to spend, plus the race's growth: a
            // StatMod of amount a per l levels adds a to the base at every l-th level.
            while (Level < Global.MAX_NUM_PLAYER_LEVELS - 1 && ExperiencePoints >= LevelTable[Level])
            {
                Level++;
                StatPointsToSpend += 2;
                SkillPointsToSpend += 3;
                for (int i = 0; i < 37; i++)
                {
                    StatMod m = RaceList.races[Race].StatMod[i];
                    if (m.level > 0 && Level % m.level == 0) StatBase[i] += m.amount;
                }
                MessageWindow.AddMessage("You have reached level " + Level + "!", Color.Yellow);
            }

            CalcStats();
            CalcHungerState();
        }

        /// <summary>
        /// Adds an ability to the known list once; a known ability is not added again.
        /// </summary>
        public void AddAbility(int ability)
        {
            if (!abilities.Contains(ability))
                abilities.Add(ability);
        }

        /// <summary>
        /// Learns every skill-based ability whose skill has reached its SkillLevel, then rebuilds
        /// the passive bonuses from the known passive abilities (effect 6 raises stat Args[0] by
        /// Args[1], effect 7 lowers it) and recomputes the stats. Skill must be current, so
        /// callers run CalcStats first.
        /// </summary>
        public void UpdateAbilities()
        {
            for (int i = 0; i < Global.ABILITY_LIST_SIZE; i++)
            {
                Ability a = AbilityController.ability_list[i];
                if (a.SkillBased && !abilities.Contains(i) && Skill[a.Skill] >= a.SkillLevel)
                {
                    AddAbility(i);
                    MessageWindow.AddMessage("You have learned " + a.Name + ".", Color.Yellow);
                }
            }

            for (int i = 0; i < 37; i++)
                passive_bonus[i] = 0;
            for (int i = 0; i < abilities.Count; i++)
            {
                Ability a = AbilityController.ability_list[abilities[i]];
                if (!a.Passive) continue;
                for (int k = 0; k < 5; k++)
                {
                    if (a.Effects[k].Effect == 6) passive_bonus[a.Effects[k].Args[0]] += a.Effects[k].Args[1];
                    else if (a.Effects[k].Effect == 7) passive_bonus[a.Effects[k].Args[0]] -= a.Effects[k].Args[1];
                }
            }
            CalcStats();
        }

        /// <summary>
        /// Plans a route to Global.player_move_to_x/y and starts auto-move only when a route
        /// exists. The path object is made once per FoV map and reused.
        /// </summary>
        public void MoveTo()
        {
            if (path_map != GUI.fov)
            {
                path_map = GUI.fov;
                path = new TCODPath(path_map, 1.41f);
            }
            Global.player_auto_move = path.compute(LocationX, LocationY, Global.player_move_to_x, Global.player_move_to_y);
        }

        /// <summary>
        /// Passes turns until health and energy are full, stopping early when a monster comes into
        /// view, when starving, or after 1000 turns.
        /// </summary>
        public void Rest()
        {
            if (InCombat)
            {
                MessageWindow.AddMessage("You cannot rest with enemies in view.", Color.Red);
                return;
            }

            int turns = 0;
            while (turns < 1000 && !InCombat && StatCur[8] > 0 && HungerState > (int)Global.HUNGER_STATE.STARVING &&
                   (StatCur[8] < StatMax[8] || StatCur[9] < StatMax[9]))
            {
                TurnController.EndTurn();
                turns++;
            }
            MessageWindow.AddMessage("You rest for " + turns + " turns.", Color.White);
        }

        /// <summary>
        /// Appends one line about the dead character to graveyard.txt in the working directory.
        /// </summary>
        public void WriteGraveyardFile()
        {
            try
            {
                using (TextWriter tw = new StreamWriter("graveyard.txt", true))
                {
                    tw.WriteLine(DateTime.Now + " - " + Name + ", level " + Level + " " + Global.Sexes[Sex] + " " +
                        RaceList.races[Race].Name + ", " + ExperiencePoints + " exp, " + Gold + " gold, died on turn " +
                        TurnController.TurnNumber + ".");
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddError(new Message(DateTime.Now, "WriteGraveyardFile(): " + ex.Message), ex);
            }
        }

        /// <summary>
        /// Draws the player on its cell, which the map view keeps at column offset_x and row
        /// offset_y; scale is the zoom level's tile scale.
        /// </summary>
        public void Draw(SpriteBatch sb, float scale)
        {
            DrawLayers(sb, new Vector2(Map.offset_x * Map.tile_width, Map.offset_y * Map.tile_height), scale);
        }

        /// <summary>
        /// Draws the same layers at twice the size (64 by 64) for the player card portrait.
        /// </summary>
        public void DrawLarge(SpriteBatch sb, int x, int y)
        {
            DrawLayers(sb, new Vector2(x, y), 2f);
        }

        /// <summary>
        /// Layers as in the character creation preview: wings, body (player sheet: 16 races per
        /// row, 64 pixels each, frame Sex * 32 within), horns, worn items tinted by their
        /// material, hair, beard (males only), helmet.
        /// </summary>
        private void DrawLayers(SpriteBatch sb, Vector2 pos, float scale)
        {
            Race r = RaceList.races[Race];

            if (r.Wings > -1)
                sb.Draw(Graphics.wings, pos, new Rectangle(r.Wings * 32, 0, 32, 32), Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);
            sb.Draw(Graphics.player, pos, new Rectangle(Race % 16 * 64 + Sex * 32, Race / 16 * 32, 32, 32), Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);
            if (r.Horns > -1)
                sb.Draw(Graphics.horns, pos, new Rectangle(r.Horns * 32, 0, 32, 32), Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);

            foreach (Point slot in drawn_slots)
                DrawItem(sb, EquippedItem(slot.X, slot.Y), pos, scale);

            if (Hair > 0 && r.Hair > -1)
                sb.Draw(Graphics.hair, pos, new Rectangle(Hair % 32 * 32, Hair / 32 * 32, 32, 32), Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);
            if (Sex == 1 && Beard > 0 && r.Beard > -1)
                sb.Draw(Graphics.beards, pos, new Rectangle(Beard % 32 * 32, Beard / 32 * 32, 32, 32), Color.White, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);

            DrawItem(sb, EquippedItem(Global.SLOT_HELMET.X, Global.SLOT_HELMET.Y), pos, scale);
        }

        private void DrawItem(SpriteBatch sb, Item item, Vector2 pos, float scale)
        {
            if (item.BaseItem <= 0) return;

            ItemBase b = InventoryController.item_list[item.BaseItem];
            Color c = (b.Type == Global.TYPE_WEAPON || b.Type == Global.TYPE_AMMO) ? InventoryController.weapon_materials[item.Material].MatColor
                                                   : InventoryController.armor_materials[item.Material].MatColor;
            sb.Draw(Graphics.items_small, pos, b.ImageSmall, c, 0f, Vector2.Zero, scale, SpriteEffects.None, 1f);
        }
    }
}
