/*
 * Holds the spell table and two tables of argument-slot labels for the GUI, loads the spells from
 * a text file with one value per line, and carries out the player's current spell. Initialize must
 * run first: it creates every Spell, calls LoadSpells to fill them from Data/spells.txt, and then
 * fills the weapon_effects and effect_templates tables. CastSpell reads the spell chosen by
 * World.player.CurrentSpell and checks skill and energy. It then runs through the spell's five
 * effect slots and acts on each slot's effect code, touching the player, the monsters on a square
 * of tiles around the target, the inventory or the minion list. A successful cast then spends
 * energy, records skill use, counts a move and asks TurnController whether the turn ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Descension
{
    /// <summary>
    /// Static state shared by the whole game, so nothing here is valid until Initialize has run
    /// once. spell_list is indexed by World.player.CurrentSpell, and each Spell's
    /// Effects[j].Args[k] values are what the template tables below label.
    /// </summary>
    public static class SpellController
    {
        //contains the entire spell list
        public static Spell[] spell_list = new Spell[Global.SPELL_LIST_SIZE];
        /// <summary>
        /// The index appears to be the effect code that CastSpell handles, and slot k labels
        /// Args[k]. For example, entry 1 labels Damage Type, Minimum Damage and Maximum Damage,
        /// which code 1 reads as Args[0], Args[1] and Args[2]. Only entries 0 to 14 get full
        /// settings; entries 20 and 24 get only Info, and the rest keep whatever the EffectTemplate
        /// constructor gives.
        /// </summary>
        public static EffectTemplate[] effect_templates = new EffectTemplate[32];
        /// <summary>
        /// Holds 23 entries, of which 0 to 21 get flags and labels below; entry 22 is only
        /// constructed.
        /// </summary>
        public static EffectTemplate[] weapon_effects = new EffectTemplate[23];

        /// <summary>
        /// Order matters. The spells must exist before LoadSpells writes into them, and both
        /// template arrays must be filled with new objects before any of their Text, Combo or Info
        /// slots are set.
        /// </summary>
        public static void Initialize()
        {
            // LoadSpells assigns fields on existing objects and never creates Spells, so without
            // this loop its first write would throw. The catch in LoadSpells would then log that
            // exception and leave the table empty.
            for (int i = 0; i < Global.SPELL_LIST_SIZE; i++) spell_list[i] = new Spell();
            // Any failure while reading is caught and logged inside LoadSpells, so Initialize
            // carries on and builds the templates even if some spells are only partly loaded.
            LoadSpells();

            //initialize the gui effect templates
            for (int i = 0; i < 23; i++) weapon_effects[i] = new EffectTemplate();
            //critical strike
            weapon_effects[0].Text[0] = true;
            // Every entry set in this method follows one pattern: each slot with a non-empty Info
            // label has exactly one of Text or Combo set to true, and each slot without a label
            // has neither. New entries should keep to that pattern so that a flag never points at
            // an unlabelled slot.
            weapon_effects[0].Text[1] = false;
            weapon_effects[0].Text[2] = false;
            weapon_effects[0].Text[3] = false;
            weapon_effects[0].Text[4] = false;
            weapon_effects[0].Combo[0] = false;
            weapon_effects[0].Combo[1] = false;
            weapon_effects[0].Combo[2] = false;
            weapon_effects[0].Combo[3] = false;
            weapon_effects[0].Combo[4] = false;
            // Only slot 0 is labelled, so this entry uses a single argument, shown as a Text slot.
            weapon_effects[0].Info[0] = "Crit Bonus";
            weapon_effects[0].Info[1] = "";
            weapon_effects[0].Info[2] = "";
            weapon_effects[0].Info[3] = "";
            weapon_effects[0].Info[4] = "";

            //bleed
            weapon_effects[1].Text[0] = true;
            weapon_effects[1].Text[1] = false;
            weapon_effects[1].Text[2] = false;
            weapon_effects[1].Text[3] = false;
            weapon_effects[1].Text[4] = false;
            weapon_effects[1].Combo[0] = false;
            // Slot 1 is a Combo slot with the "Dmg per tick" label, while slot 0 holds a Text
            // duration. Entries 10 (poison) and 15 (disease) repeat this exact layout.
            weapon_effects[1].Combo[1] = true;
            weapon_effects[1].Combo[2] = false;
            weapon_effects[1].Combo[3] = false;
            weapon_effects[1].Combo[4] = false;
            weapon_effects[1].Info[0] = "Duration";
            weapon_effects[1].Info[1] = "Dmg per tick";
            weapon_effects[1].Info[2] = "";
            weapon_effects[1].Info[3] = "";
            weapon_effects[1].Info[4] = "";

            //temp str mod
            weapon_effects[2].Text[0] = true;
            // Entry 2 uses two Text slots, with Duration first and then "AS Increase". Entry 13
            // has the same comment above it, but its layout is different.
            weapon_effects[2].Text[1] = true;
            weapon_effects[2].Text[2] = false;
            weapon_effects[2].Text[3] = false;
            weapon_effects[2].Text[4] = false;
            weapon_effects[2].Combo[0] = false;
            weapon_effects[2].Combo[1] = false;
            weapon_effects[2].Combo[2] = false;
            weapon_effects[2].Combo[3] = false;
            weapon_effects[2].Combo[4] = false;
            weapon_effects[2].Info[0] = "Duration";
            weapon_effects[2].Info[1] = "AS Increase";
            weapon_effects[2].Info[2] = "";
            weapon_effects[2].Info[3] = "";
            weapon_effects[2].Info[4] = "";

            //ac bonus
            weapon_effects[3].Text[0] = true;
            weapon_effects[3].Text[1] = false;
            weapon_effects[3].Text[2] = false;
            weapon_effects[3].Text[3] = false;
            weapon_effects[3].Text[4] = false;
            weapon_effects[3].Combo[0] = false;
            weapon_effects[3].Combo[1] = false;
            weapon_effects[3].Combo[2] = false;
            weapon_effects[3].Combo[3] = false;
            weapon_effects[3].Combo[4] = false;
            weapon_effects[3].Info[0] = "AC Mod";
            weapon_effects[3].Info[1] = "";
            weapon_effects[3].Info[2] = "";
            weapon_effects[3].Info[3] = "";
            weapon_effects[3].Info[4] = "";

            //temp ac mod
            weapon_effects[4].Text[0] = false;
            // Here the order is reversed from the bleed layout: slot 0 is the Combo "AC Mod" and
            // slot 1 is the Text Duration. Entries 5, 7 and 13 use the same Combo-then-Text
            // layout.
            weapon_effects[4].Text[1] = true;
            weapon_effects[4].Text[2] = false;
            weapon_effects[4].Text[3] = false;
            weapon_effects[4].Text[4] = false;
            weapon_effects[4].Combo[0] = true;
            weapon_effects[4].Combo[1] = false;
            weapon_effects[4].Combo[2] = false;
            weapon_effects[4].Combo[3] = false;
            weapon_effects[4].Combo[4] = false;
            weapon_effects[4].Info[0] = "AC Mod";
            weapon_effects[4].Info[1] = "Duration";
            weapon_effects[4].Info[2] = "";
            weapon_effects[4].Info[3] = "";
            weapon_effects[4].Info[4] = "";

            //temp dr mod
            weapon_effects[5].Text[0] = false;
            weapon_effects[5].Text[1] = true;
            weapon_effects[5].Text[2] = false;
            weapon_effects[5].Text[3] = false;
            weapon_effects[5].Text[4] = false;
            weapon_effects[5].Combo[0] = true;
            weapon_effects[5].Combo[1] = false;
            weapon_effects[5].Combo[2] = false;
            weapon_effects[5].Combo[3] = false;
            weapon_effects[5].Combo[4] = false;
            weapon_effects[5].Info[0] = "DR Mod";
            weapon_effects[5].Info[1] = "Duration";
            weapon_effects[5].Info[2] = "";
            weapon_effects[5].Info[3] = "";
            weapon_effects[5].Info[4] = "";

            //vorpal strike
            weapon_effects[6].Text[0] = false;
            // All flags are false and all labels are empty, so this entry has no argument slots.
            // Entries 9, 14 and 20 are the same.
            weapon_effects[6].Text[1] = false;
            weapon_effects[6].Text[2] = false;
            weapon_effects[6].Text[3] = false;
            weapon_effects[6].Text[4] = false;
            weapon_effects[6].Combo[0] = false;
            weapon_effects[6].Combo[1] = false;
            weapon_effects[6].Combo[2] = false;
            weapon_effects[6].Combo[3] = false;
            weapon_effects[6].Combo[4] = false;
            weapon_effects[6].Info[0] = "";
            weapon_effects[6].Info[1] = "";
            weapon_effects[6].Info[2] = "";
            weapon_effects[6].Info[3] = "";
            weapon_effects[6].Info[4] = "";

            //temp hr mod
            weapon_effects[7].Text[0] = false;
            weapon_effects[7].Text[1] = true;
            weapon_effects[7].Text[2] = false;
            weapon_effects[7].Text[3] = false;
            weapon_effects[7].Text[4] = false;
            weapon_effects[7].Combo[0] = true;
            weapon_effects[7].Combo[1] = false;
            weapon_effects[7].Combo[2] = false;
            weapon_effects[7].Combo[3] = false;
            weapon_effects[7].Combo[4] = false;
            weapon_effects[7].Info[0] = "HR Mod";
            weapon_effects[7].Info[1] = "Duration";
            weapon_effects[7].Info[2] = "";
            weapon_effects[7].Info[3] = "";
            weapon_effects[7].Info[4] = "";

            //blind
            weapon_effects[8].Text[0] = true;
            weapon_effects[8].Text[1] = false;
            weapon_effects[8].Text[2] = false;
            weapon_effects[8].Text[3] = false;
            weapon_effects[8].Text[4] = false;
            weapon_effects[8].Combo[0] = false;
            weapon_effects[8].Combo[1] = false;
            weapon_effects[8].Combo[2] = false;
            weapon_effects[8].Combo[3] = false;
            weapon_effects[8].Combo[4] = false;
            weapon_effects[8].Info[0] = "Duration";
            weapon_effects[8].Info[1] = "";
            weapon_effects[8].Info[2] = "";
            weapon_effects[8].Info[3] = "";
            weapon_effects[8].Info[4] = "";

            //confuse
            weapon_effects[9].Text[0] = false;
            weapon_effects[9].Text[1] = false;
            weapon_effects[9].Text[2] = false;
            weapon_effects[9].Text[3] = false;
            weapon_effects[9].Text[4] = false;
            weapon_effects[9].Combo[0] = false;
            weapon_effects[9].Combo[1] = false;
            weapon_effects[9].Combo[2] = false;
            weapon_effects[9].Combo[3] = false;
            weapon_effects[9].Combo[4] = false;
            weapon_effects[9].Info[0] = "";
            weapon_effects[9].Info[1] = "";
            weapon_effects[9].Info[2] = "";
            weapon_effects[9].Info[3] = "";
            weapon_effects[9].Info[4] = "";

            //poison
            weapon_effects[10].Text[0] = true;
            weapon_effects[10].Text[1] = false;
            weapon_effects[10].Text[2] = false;
            weapon_effects[10].Text[3] = false;
            weapon_effects[10].Text[4] = false;
            weapon_effects[10].Combo[0] = false;
            weapon_effects[10].Combo[1] = true;
            weapon_effects[10].Combo[2] = false;
            weapon_effects[10].Combo[3] = false;
            weapon_effects[10].Combo[4] = false;
            weapon_effects[10].Info[0] = "Duration";
            weapon_effects[10].Info[1] = "Dmg per tick";
            weapon_effects[10].Info[2] = "";
            weapon_effects[10].Info[3] = "";
            weapon_effects[10].Info[4] = "";

            //fear
            weapon_effects[11].Text[0] = true;
            weapon_effects[11].Text[1] = false;
            weapon_effects[11].Text[2] = false;
            weapon_effects[11].Text[3] = false;
            weapon_effects[11].Text[4] = false;
            weapon_effects[11].Combo[0] = false;
            weapon_effects[11].Combo[1] = false;
            weapon_effects[11].Combo[2] = false;
            weapon_effects[11].Combo[3] = false;
            weapon_effects[11].Combo[4] = false;
            weapon_effects[11].Info[0] = "Duration";
            weapon_effects[11].Info[1] = "";
            weapon_effects[11].Info[2] = "";
            weapon_effects[11].Info[3] = "";
            weapon_effects[11].Info[4] = "";

            //attack speed bonus
            weapon_effects[12].Text[0] = true;
            weapon_effects[12].Text[1] = false;
            weapon_effects[12].Text[2] = false;
            weapon_effects[12].Text[3] = false;
            weapon_effects[12].Text[4] = false;
            weapon_effects[12].Combo[0] = false;
            weapon_effects[12].Combo[1] = false;
            weapon_effects[12].Combo[2] = false;
            weapon_effects[12].Combo[3] = false;
            weapon_effects[12].Combo[4] = false;
            // Entry 12 is labelled "Range" on its single Text slot, even though the comment above
            // it names attack speed.
            weapon_effects[12].Info[0] = "Range";
            weapon_effects[12].Info[1] = "";
            weapon_effects[12].Info[2] = "";
            weapon_effects[12].Info[3] = "";
            weapon_effects[12].Info[4] = "";

            //temp str mod
            weapon_effects[13].Text[0] = false;
            weapon_effects[13].Text[1] = true;
            weapon_effects[13].Text[2] = false;
            weapon_effects[13].Text[3] = false;
            weapon_effects[13].Text[4] = false;
            weapon_effects[13].Combo[0] = true;
            weapon_effects[13].Combo[1] = false;
            weapon_effects[13].Combo[2] = false;
            weapon_effects[13].Combo[3] = false;
            weapon_effects[13].Combo[4] = false;
            weapon_effects[13].Info[0] = "Dmg Mod";
            weapon_effects[13].Info[1] = "Duration";
            weapon_effects[13].Info[2] = "";
            weapon_effects[13].Info[3] = "";
            weapon_effects[13].Info[4] = "";

            //penetration
            weapon_effects[14].Text[0] = false;
            weapon_effects[14].Text[1] = false;
            weapon_effects[14].Text[2] = false;
            weapon_effects[14].Text[3] = false;
            weapon_effects[14].Text[4] = false;
            weapon_effects[14].Combo[0] = false;
            weapon_effects[14].Combo[1] = false;
            weapon_effects[14].Combo[2] = false;
            weapon_effects[14].Combo[3] = false;
            weapon_effects[14].Combo[4] = false;
            weapon_effects[14].Info[0] = "";
            weapon_effects[14].Info[1] = "";
            weapon_effects[14].Info[2] = "";
            weapon_effects[14].Info[3] = "";
            weapon_effects[14].Info[4] = "";

            //disease
            weapon_effects[15].Text[0] = true;
            weapon_effects[15].Text[1] = false;
            weapon_effects[15].Text[2] = false;
            weapon_effects[15].Text[3] = false;
            weapon_effects[15].Text[4] = false;
            weapon_effects[15].Combo[0] = false;
            weapon_effects[15].Combo[1] = true;
            weapon_effects[15].Combo[2] = false;
            weapon_effects[15].Combo[3] = false;
            weapon_effects[15].Combo[4] = false;
            weapon_effects[15].Info[0] = "Duration";
            weapon_effects[15].Info[1] = "Dmg per tick";
            weapon_effects[15].Info[2] = "";
            weapon_effects[15].Info[3] = "";
            weapon_effects[15].Info[4] = "";

            //stun
            weapon_effects[16].Text[0] = true;
            weapon_effects[16].Text[1] = false;
            weapon_effects[16].Text[2] = false;
            weapon_effects[16].Text[3] = false;
            weapon_effects[16].Text[4] = false;
            weapon_effects[16].Combo[0] = false;
            weapon_effects[16].Combo[1] = false;
            weapon_effects[16].Combo[2] = false;
            weapon_effects[16].Combo[3] = false;
            weapon_effects[16].Combo[4] = false;
            weapon_effects[16].Info[0] = "Duration";
            weapon_effects[16].Info[1] = "";
            weapon_effects[16].Info[2] = "";
            weapon_effects[16].Info[3] = "";
            weapon_effects[16].Info[4] = "";

            //knockback
            weapon_effects[17].Text[0] = true;
            weapon_effects[17].Text[1] = false;
            weapon_effects[17].Text[2] = false;
            weapon_effects[17].Text[3] = false;
            weapon_effects[17].Text[4] = false;
            weapon_effects[17].Combo[0] = false;
            weapon_effects[17].Combo[1] = false;
            weapon_effects[17].Combo[2] = false;
            weapon_effects[17].Combo[3] = false;
            weapon_effects[17].Combo[4] = false;
            weapon_effects[17].Info[0] = "Range";
            weapon_effects[17].Info[1] = "";
            weapon_effects[17].Info[2] = "";
            weapon_effects[17].Info[3] = "";
            weapon_effects[17].Info[4] = "";

            //fire dmg
            weapon_effects[18].Text[0] = true;
            weapon_effects[18].Text[1] = false;
            weapon_effects[18].Text[2] = false;
            weapon_effects[18].Text[3] = false;
            weapon_effects[18].Text[4] = false;
            weapon_effects[18].Combo[0] = false;
            weapon_effects[18].Combo[1] = false;
            weapon_effects[18].Combo[2] = false;
            weapon_effects[18].Combo[3] = false;
            weapon_effects[18].Combo[4] = false;
            // Entries 18 and 19 label their Text slots "% to Pierce". Entry 19 labels two slots
            // this way.
            weapon_effects[18].Info[0] = "% to Pierce";
            weapon_effects[18].Info[1] = "";
            weapon_effects[18].Info[2] = "";
            weapon_effects[18].Info[3] = "";
            weapon_effects[18].Info[4] = "";

            //sonic dmg
            weapon_effects[19].Text[0] = true;
            weapon_effects[19].Text[1] = true;
            weapon_effects[19].Text[2] = false;
            weapon_effects[19].Text[3] = false;
            weapon_effects[19].Text[4] = false;
            weapon_effects[19].Combo[0] = false;
            weapon_effects[19].Combo[1] = false;
            weapon_effects[19].Combo[2] = false;
            weapon_effects[19].Combo[3] = false;
            weapon_effects[19].Combo[4] = false;
            weapon_effects[19].Info[0] = "% to Pierce";
            weapon_effects[19].Info[1] = "% to Pierce";
            weapon_effects[19].Info[2] = "";
            weapon_effects[19].Info[3] = "";
            weapon_effects[19].Info[4] = "";

            //parry
            weapon_effects[20].Text[0] = false;
            weapon_effects[20].Text[1] = false;
            weapon_effects[20].Text[2] = false;
            weapon_effects[20].Text[3] = false;
            weapon_effects[20].Text[4] = false;
            weapon_effects[20].Combo[0] = false;
            weapon_effects[20].Combo[1] = false;
            weapon_effects[20].Combo[2] = false;
            weapon_effects[20].Combo[3] = false;
            weapon_effects[20].Combo[4] = false;
            weapon_effects[20].Info[0] = "";
            weapon_effects[20].Info[1] = "";
            weapon_effects[20].Info[2] = "";
            weapon_effects[20].Info[3] = "";
            weapon_effects[20].Info[4] = "";

            //spell range mod
            weapon_effects[21].Text[0] = true;
            weapon_effects[21].Text[1] = false;
            weapon_effects[21].Text[2] = false;
            weapon_effects[21].Text[3] = false;
            weapon_effects[21].Text[4] = false;
            weapon_effects[21].Combo[0] = false;
            weapon_effects[21].Combo[1] = false;
            weapon_effects[21].Combo[2] = false;
            weapon_effects[21].Combo[3] = false;
            weapon_effects[21].Combo[4] = false;
            weapon_effects[21].Info[0] = "Range";
            weapon_effects[21].Info[1] = "";
            weapon_effects[21].Info[2] = "";
            weapon_effects[21].Info[3] = "";
            weapon_effects[21].Info[4] = "";

            //initialize the gui effect templates
            for (int i = 0; i < 32; i++) effect_templates[i] = new EffectTemplate();

            //heal self
            effect_templates[0].Text[0] = false;
            // Entry 0 describes effect code 0 in CastSpell, which rolls between Args[1] and
            // Args[2]. The Combo in slot 0 labels the stat, but that branch always changes the
            // index-8 stat.
            effect_templates[0].Text[1] = true;
            effect_templates[0].Text[2] = true;
            effect_templates[0].Text[3] = false;
            effect_templates[0].Text[4] = false;
            effect_templates[0].Combo[0] = true;
            effect_templates[0].Combo[1] = false;
            effect_templates[0].Combo[2] = false;
            effect_templates[0].Combo[3] = false;
            effect_templates[0].Combo[4] = false;
            effect_templates[0].Info[0] = "Stat Healed";
            effect_templates[0].Info[1] = "Minimum Amount";
            effect_templates[0].Info[2] = "Maximum Amount";
            effect_templates[0].Info[3] = "";
            effect_templates[0].Info[4] = "";

            //instant damage
            effect_templates[1].Text[0] = false;
            // Matches effect code 1 in CastSpell, where Args[0] indexes Global.DamageTypeNames and
            // Global.DamageTypeColors, and Args[1] and Args[2] bound the damage roll.
            effect_templates[1].Text[1] = true;
            effect_templates[1].Text[2] = true;
            effect_templates[1].Text[3] = false;
            effect_templates[1].Text[4] = false;
            effect_templates[1].Combo[0] = true;
            effect_templates[1].Combo[1] = false;
            effect_templates[1].Combo[2] = false;
            effect_templates[1].Combo[3] = false;
            effect_templates[1].Combo[4] = false;
            effect_templates[1].Info[0] = "Damage Type";
            effect_templates[1].Info[1] = "Minimum Damage";
            effect_templates[1].Info[2] = "Maximum Damage";
            effect_templates[1].Info[3] = "";
            effect_templates[1].Info[4] = "";

            //instant heal / damage
            effect_templates[2].Text[0] = false;
            // Entry 2 has no argument slots, and CastSpell has no branch for effect code 2, so a
            // slot with that code does nothing when cast.
            effect_templates[2].Text[1] = false;
            effect_templates[2].Text[2] = false;
            effect_templates[2].Text[3] = false;
            effect_templates[2].Text[4] = false;
            effect_templates[2].Combo[0] = false;
            effect_templates[2].Combo[1] = false;
            effect_templates[2].Combo[2] = false;
            effect_templates[2].Combo[3] = false;
            effect_templates[2].Combo[4] = false;
            effect_templates[2].Info[0] = "";
            effect_templates[2].Info[1] = "";
            effect_templates[2].Info[2] = "";
            effect_templates[2].Info[3] = "";
            effect_templates[2].Info[4] = "";

            //recurring damage
            effect_templates[3].Text[0] = false;
            // Effect code 3 in CastSpell summons a minion and reads only Args[0], which is passed
            // to the Creature constructor; this matches the Combo label "Creature" in slot 0.
            // Slots 1 and 2 are labelled but not read by that branch.
            effect_templates[3].Text[1] = true;
            effect_templates[3].Text[2] = true;
            effect_templates[3].Text[3] = false;
            effect_templates[3].Text[4] = false;
            effect_templates[3].Combo[0] = true;
            effect_templates[3].Combo[1] = false;
            effect_templates[3].Combo[2] = false;
            effect_templates[3].Combo[3] = false;
            effect_templates[3].Combo[4] = false;
            effect_templates[3].Info[0] = "Creature";
            effect_templates[3].Info[1] = "Minimum Duration";
            effect_templates[3].Info[2] = "Maximum Duration";
            effect_templates[3].Info[3] = "";
            effect_templates[3].Info[4] = "";

            //recurring heal
            effect_templates[4].Text[0] = false;
            // Effect code 4 in CastSpell reads Args[1] and Args[2] as the amount range, Args[3] as
            // the Duration and Args[4] as the EffectType, which fits the two Combo slots 0 and 4
            // around three Text slots.
            effect_templates[4].Text[1] = true;
            effect_templates[4].Text[2] = true;
            effect_templates[4].Text[3] = true;
            effect_templates[4].Text[4] = false;
            effect_templates[4].Combo[0] = true;
            effect_templates[4].Combo[1] = false;
            effect_templates[4].Combo[2] = false;
            effect_templates[4].Combo[3] = false;
            effect_templates[4].Combo[4] = true;
            effect_templates[4].Info[0] = "Stat Healed";
            effect_templates[4].Info[1] = "Minimum Amount";
            effect_templates[4].Info[2] = "Maximum Amount";
            effect_templates[4].Info[3] = "Duration";
            effect_templates[4].Info[4] = "Effect";

            //recurring dmg / heal
            effect_templates[5].Text[0] = false;
            // The same five-slot layout as entry 4, and it matches code 5 in CastSpell: Args[0] is
            // the damage type, Args[1] and Args[2] the range, Args[3] the duration and Args[4] the
            // effect type.
            effect_templates[5].Text[1] = true;
            effect_templates[5].Text[2] = true;
            effect_templates[5].Text[3] = true;
            effect_templates[5].Text[4] = false;
            effect_templates[5].Combo[0] = true;
            effect_templates[5].Combo[1] = false;
            effect_templates[5].Combo[2] = false;
            effect_templates[5].Combo[3] = false;
            effect_templates[5].Combo[4] = true;
            effect_templates[5].Info[0] = "Damage Type";
            effect_templates[5].Info[1] = "Minimum Damage";
            effect_templates[5].Info[2] = "Maximum Damage";
            effect_templates[5].Info[3] = "Duration";
            effect_templates[5].Info[4] = "Effect";

            //temp stat raise
            effect_templates[6].Text[0] = false;
            // Effect code 6 in CastSpell reads Args[1] as both MinAmount and MaxAmount, Args[2] as
            // the base duration and Args[3] as the EffectType, matching these labels in slots 1 to
            // 3.
            effect_templates[6].Text[1] = true;
            effect_templates[6].Text[2] = true;
            effect_templates[6].Text[3] = false;
            effect_templates[6].Text[4] = false;
            effect_templates[6].Combo[0] = true;
            effect_templates[6].Combo[1] = false;
            effect_templates[6].Combo[2] = false;
            effect_templates[6].Combo[3] = true;
            effect_templates[6].Combo[4] = false;
            effect_templates[6].Info[0] = "Stat Raised";
            effect_templates[6].Info[1] = "Amount Raised";
            effect_templates[6].Info[2] = "Duration";
            effect_templates[6].Info[3] = "Effect";
            effect_templates[6].Info[4] = "";

            //temp stat decrease
            effect_templates[7].Text[0] = false;
            // This uses the same layout as entry 6, but CastSpell has no branch for code 7.
            effect_templates[7].Text[1] = true;
            effect_templates[7].Text[2] = true;
            effect_templates[7].Text[3] = false;
            effect_templates[7].Text[4] = false;
            effect_templates[7].Combo[0] = true;
            effect_templates[7].Combo[1] = false;
            effect_templates[7].Combo[2] = false;
            effect_templates[7].Combo[3] = true;
            effect_templates[7].Combo[4] = false;
            effect_templates[7].Info[0] = "Stat Lowered";
            effect_templates[7].Info[1] = "Amount Lowered";
            effect_templates[7].Info[2] = "Duration";
            effect_templates[7].Info[3] = "Effect";
            effect_templates[7].Info[4] = "";

            //blind
            effect_templates[8].Text[0] = true;
            // Codes 8 and 9 share one branch in CastSpell: Args[0] and Args[1] bound the duration
            // roll and Args[2] is the EffectType, matching these three labels.
            effect_templates[8].Text[1] = true;
            effect_templates[8].Text[2] = false;
            effect_templates[8].Text[3] = false;
            effect_templates[8].Text[4] = false;
            effect_templates[8].Combo[0] = false;
            effect_templates[8].Combo[1] = false;
            effect_templates[8].Combo[2] = true;
            effect_templates[8].Combo[3] = false;
            effect_templates[8].Combo[4] = false;
            effect_templates[8].Info[0] = "Minimum Duration";
            effect_templates[8].Info[1] = "Maximum Duration";
            effect_templates[8].Info[2] = "Effect";
            effect_templates[8].Info[3] = "";
            effect_templates[8].Info[4] = "";

            //confuse
            effect_templates[9].Text[0] = true;
            // Same layout as entry 8, since CastSpell handles code 9 together with code 8.
            effect_templates[9].Text[1] = true;
            effect_templates[9].Text[2] = false;
            effect_templates[9].Text[3] = false;
            effect_templates[9].Text[4] = false;
            effect_templates[9].Combo[0] = false;
            effect_templates[9].Combo[1] = false;
            effect_templates[9].Combo[2] = true;
            effect_templates[9].Combo[3] = false;
            effect_templates[9].Combo[4] = false;
            effect_templates[9].Info[0] = "Minimum Duration";
            effect_templates[9].Info[1] = "Maximum Duration";
            effect_templates[9].Info[2] = "Effect";
            effect_templates[9].Info[3] = "";
            effect_templates[9].Info[4] = "";


            //knockback
            effect_templates[10].Text[0] = true;
            // Code 10 in CastSpell rolls the knockback step count between Args[0] and Args[1],
            // which are the two Text slots labelled here.
            effect_templates[10].Text[1] = true;
            effect_templates[10].Text[2] = false;
            effect_templates[10].Text[3] = false;
            effect_templates[10].Text[4] = false;
            effect_templates[10].Combo[0] = false;
            effect_templates[10].Combo[1] = false;
            effect_templates[10].Combo[2] = false;
            effect_templates[10].Combo[3] = false;
            effect_templates[10].Combo[4] = false;
            effect_templates[10].Info[0] = "Minimum Distance";
            effect_templates[10].Info[1] = "Maximum Distance";
            effect_templates[10].Info[2] = "";
            effect_templates[10].Info[3] = "";
            effect_templates[10].Info[4] = "";

            //trap
            effect_templates[11].Text[0] = true;
            // Code 11 in CastSpell moves the player to the target tile and reads no Args, so these
            // variation labels are not used by that branch.
            effect_templates[11].Text[1] = true;
            effect_templates[11].Text[2] = false;
            effect_templates[11].Text[3] = false;
            effect_templates[11].Text[4] = false;
            effect_templates[11].Combo[0] = false;
            effect_templates[11].Combo[1] = false;
            effect_templates[11].Combo[2] = false;
            effect_templates[11].Combo[3] = false;
            effect_templates[11].Combo[4] = false;
            effect_templates[11].Info[0] = "Minimum Variation";
            effect_templates[11].Info[1] = "Maximum Variation";
            effect_templates[11].Info[2] = "";
            effect_templates[11].Info[3] = "";
            effect_templates[11].Info[4] = "";

            //temp damage mod
            effect_templates[12].Text[0] = false;
            // These five labels match the item fields that code 12 in CastSpell copies from
            // Args[0] to Args[4]: base item, stack size, pre enchant, material and post enchant.
            effect_templates[12].Text[1] = true;
            effect_templates[12].Text[2] = false;
            effect_templates[12].Text[3] = false;
            effect_templates[12].Text[4] = false;
            effect_templates[12].Combo[0] = true;
            effect_templates[12].Combo[1] = false;
            effect_templates[12].Combo[2] = true;
            effect_templates[12].Combo[3] = true;
            effect_templates[12].Combo[4] = true;
            effect_templates[12].Info[0] = "Item";
            effect_templates[12].Info[1] = "Stack Size";
            effect_templates[12].Info[2] = "Pre Enchant";
            effect_templates[12].Info[3] = "Material";
            effect_templates[12].Info[4] = "Post Enchant";

            //temp defense mod
            effect_templates[13].Text[0] = true;
            // Code 13 in CastSpell reads Args[0] and Args[1] as the duration range and Args[2] as
            // the EffectType, matching these labels.
            effect_templates[13].Text[1] = true;
            effect_templates[13].Text[2] = false;
            effect_templates[13].Text[3] = false;
            effect_templates[13].Text[4] = false;
            effect_templates[13].Combo[0] = false;
            effect_templates[13].Combo[1] = false;
            effect_templates[13].Combo[2] = true;
            effect_templates[13].Combo[3] = false;
            effect_templates[13].Combo[4] = false;
            effect_templates[13].Info[0] = "Minimum Duration";
            effect_templates[13].Info[1] = "Maximum Duration";
            effect_templates[13].Info[2] = "Effect";
            effect_templates[13].Info[3] = "";
            effect_templates[13].Info[4] = "";

            //360 strike
            effect_templates[14].Text[0] = false;
            // Entry 14 has no argument slots, and CastSpell has no branch for code 14.
            effect_templates[14].Text[1] = false;
            effect_templates[14].Text[2] = false;
            effect_templates[14].Text[3] = false;
            effect_templates[14].Text[4] = false;
            effect_templates[14].Combo[0] = false;
            effect_templates[14].Combo[1] = false;
            effect_templates[14].Combo[2] = false;
            effect_templates[14].Combo[3] = false;
            effect_templates[14].Combo[4] = false;
            effect_templates[14].Info[0] = "";
            effect_templates[14].Info[1] = "";
            effect_templates[14].Info[2] = "";
            effect_templates[14].Info[3] = "";
            effect_templates[14].Info[4] = "";

            // Entries 20 and 24 get empty labels only; their Text and Combo flags are left as the
            // constructor set them.
            effect_templates[20].Info[0] = "";
            effect_templates[20].Info[1] = "";
            effect_templates[20].Info[2] = "";
            effect_templates[20].Info[3] = "";
            effect_templates[20].Info[4] = "";

            // This is the last template write. No other entry above 14 is touched.
            effect_templates[24].Info[0] = "";
            effect_templates[24].Info[1] = "";
            effect_templates[24].Info[2] = "";
            effect_templates[24].Info[3] = "";
            effect_templates[24].Info[4] = "";
        }

        /// <summary>
        /// loads spells from a file
        /// </summary>
        public static void LoadSpells()
        {
            // Any exception, such as a missing file or a non-numeric line, ends the whole load.
            // Spells read before the failure keep their values, the spell being read may be partly
            // filled, and later spells stay as constructed.
            try
            {
                // create a new reader and open the data file
                using (System.IO.StreamReader r = new System.IO.StreamReader("Data/spells.txt"))
                {
                    // Each spell takes 44 lines in a fixed order: 13 header lines, then 5 effects
                    // of 6 lines each, then one separator line. Adding or reordering a field means
                    // every record in the file has to change to match.
                    for (int i = 0; i < Global.SPELL_LIST_SIZE; i++)
                    {
                        // Past the end of the file ReadLine returns null. Convert.ToInt32 turns a
                        // null string into 0, so a short file fills the remaining spells with null
                        // names and zero fields instead of throwing.
                        spell_list[i].Name = r.ReadLine();
                        // Area is the half-width of the square of tiles that CastSpell affects
                        // around the target: 0 is one tile, 1 is a 3 by 3 block.
                        spell_list[i].Area = Convert.ToInt32(r.ReadLine());
                        spell_list[i].Energy = Convert.ToInt32(r.ReadLine());
                        Rectangle rec = new Rectangle();
                        // The file stores cell positions, not pixels. For example, column 3 and
                        // row 2 become a 32-pixel source rectangle at X 96 and Y 64.
                        rec.X = Convert.ToInt32(r.ReadLine()) * 32;
                        rec.Y = Convert.ToInt32(r.ReadLine()) * 32;
                        rec.Width = 32;
                        rec.Height = 32;
                        // Rectangle is a value type, so this assignment copies it. That is why the
                        // same local can be reused for the small icon without changing ImageLarge.
                        spell_list[i].ImageLarge = rec;
                        // The small icon uses an 8-pixel grid, so column 3 and row 2 give X 24 and
                        // Y 16.
                        rec.X = Convert.ToInt32(r.ReadLine()) * 8;
                        rec.Y = Convert.ToInt32(r.ReadLine()) * 8;
                        rec.Width = 8;
                        rec.Height = 8;
                        spell_list[i].ImageSmall = rec;
                        // Index, NumEffects and Range are stored but not read by CastSpell; it
                        // always walks all five effect slots.
                        spell_list[i].Index = Convert.ToInt32(r.ReadLine());
                        spell_list[i].NumEffects = Convert.ToInt32(r.ReadLine());
                        spell_list[i].Range = Convert.ToInt32(r.ReadLine());
                        // School picks the skill that gates and trains the spell: CastSpell uses
                        // Skill[School + 23]. For example, school 2 uses skill 25.
                        spell_list[i].School = Convert.ToInt32(r.ReadLine());
                        spell_list[i].SkillLevel = Convert.ToInt32(r.ReadLine());
                        // CastSpell compares Target only against 5, which makes the damage and
                        // instant-effect branches skip their area loop.
                        spell_list[i].Target = Convert.ToInt32(r.ReadLine());
                        // Always reads five effects of one code and five Args each, whatever
                        // NumEffects says. This assumes every Spell already holds at least five
                        // Effects, each with five Args.
                        for (int j = 0; j < 5; j++)
                        {
                            spell_list[i].Effects[j].Effect = Convert.ToInt32(r.ReadLine());
                            for (int k = 0; k < 5; k++)
                            {
                                spell_list[i].Effects[j].Args[k] = Convert.ToInt32(r.ReadLine());
                            }
                        }
                        // Skips the separator line between records; its content is never checked.
                        r.ReadLine();
                    }
                    // The using block disposes the reader even without this Close call.
                    r.Close();
                }
            }
            catch (Exception ex)
            {
                // The error is only logged; callers get no signal, so a bad file shows up later as
                // empty or partial spells.
                ErrorLog.AddError(new Message(DateTime.Now, "RaceList.Load(): " + ex.Message), ex);
            }
        }
        /// <summary>
        /// Performs the spell dependent on the effects
        /// </summary>
        /// <param name="target_x"></param>
        /// <param name="target_y"></param>
        public static void CastSpell(int target_x, int target_y, GameTime gt)
        {
            //cannot cast spell, skill too low
            if (World.player.Skill[spell_list[World.player.CurrentSpell].School + 23] < spell_list[World.player.CurrentSpell].SkillLevel)
                MessageWindow.AddMessage("Cannot cast spell, skill level is too low.", Color.Red);

            //enough energy to cast the spell
            else if (World.player.StatCur[9] >= spell_list[World.player.CurrentSpell].Energy)
            {
                // Reached only when the skill check passes and the index-9 stat covers the spell's
                // Energy. Neither refusal path uses a turn or records skill use. The five slots
                // are processed in order 0 to 4, so an earlier slot's teleport or knockback
                // changes positions seen by later slots.
                MessageWindow.AddMessage("Player casts " + spell_list[World.player.CurrentSpell].Name + ".", Color.Purple);

                //process the spell effects!
                for (int i = 0; i < 5; i++)
                {
                    //damage spell
                    if (spell_list[World.player.CurrentSpell].Effects[i].Effect == 1)
                    {
                        //make sure we don't target ourselves
                        if (spell_list[World.player.CurrentSpell].Target != 5)
                        {
                            // The square runs from -area to +area on both axes around the target
                            // tile, so area 2 checks 5 by 5, or 25 tiles.
                            int area = spell_list[World.player.CurrentSpell].Area;
                            for (int x = -area; x <= area; x++)
                            {
                                for (int y = -area; y <= area; y++)
                                {
                                    // The player is hit if standing inside the area, including on
                                    // the target tile itself.
                                    if (World.player.LocationX == target_x + x && World.player.LocationY == target_y + y)
                                    {
                                        // The roll is between Args[1] and Args[2], plus a tenth of
                                        // the index-3 stat using integer division. For example, a
                                        // roll of 6 with that stat at 37 deals 6 + 3 = 9.
                                        int damage = Global.Random(spell_list[World.player.CurrentSpell].Effects[i].Args[1], spell_list[World.player.CurrentSpell].Effects[i].Args[2]) + World.player.StatCur[3] / 10;
                                        // Damage lowers the index-8 stat directly, with no lower
                                        // clamp here.
                                        World.player.StatCur[8] -= damage;
                                        MessageWindow.AddMessage("Player hit for " + damage.ToString() + " " + Global.DamageTypeNames[spell_list[World.player.CurrentSpell].Effects[i].Args[0]] + " damage.", Global.DamageTypeColors[spell_list[World.player.CurrentSpell].Effects[i].Args[0]]);
                                        //add battle text
                                        if (damage > 0)
                                        {
                                            // Player battle text uses a fixed screen spot,
                                            // horizontal Map.offset_x times Map.tile_width and
                                            // vertical 352, instead of converting map coordinates
                                            // as the monster branch does.
                                            BattleTextController.AddText(new BattleText("-" + damage.ToString(), 0, Color.Red, Map.offset_x * Map.tile_width, 352, DateTime.Now));
                                        }
                                    }
                                    // Every monster is checked against every tile of the square,
                                    // so the cost grows with area squared times the monster count.
                                    for (int m = 0; m < Map.monsters.Count; m++)
                                    {
                                        if (Map.monsters.ElementAt(m).LocationX == target_x + x && Map.monsters.ElementAt(m).LocationY == target_y + y)
                                        {
                                            // Each monster in the area gets its own roll, so two
                                            // monsters hit by the same cast can take different
                                            // damage.
                                            int damage = Global.Random(spell_list[World.player.CurrentSpell].Effects[i].Args[1], spell_list[World.player.CurrentSpell].Effects[i].Args[2]) + World.player.StatCur[3] / 10;
                                            Map.monsters.ElementAt(m).StatCur[8] -= damage;
                                            MessageWindow.AddMessage(Map.monsters.ElementAt(m).Name + " hit for " + damage.ToString() + " " + Global.DamageTypeNames[spell_list[World.player.CurrentSpell].Effects[i].Args[0]] + " damage.", Global.DamageTypeColors[spell_list[World.player.CurrentSpell].Effects[i].Args[0]]);
                                            //add battle text
                                            if (damage > 0)
                                            {
                                                BattleTextController.AddText(new BattleText("-" + damage.ToString(), 0, Color.Purple, Global.MapToScreenX(Map.monsters.ElementAt(m).LocationX), Global.MapToScreenY(Map.monsters.ElementAt(m).LocationY), DateTime.Now));
                                            }
                                            // Death is checked right after each hit, before the
                                            // loop moves on to the next monster index.
                                            Map.monsters.ElementAt(m).CheckForDeath(true);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //instant effect
                    else if (spell_list[World.player.CurrentSpell].Effects[i].Effect == 5)
                    {
                        // One Effect object is built once and then handed to every target inside
                        // the area. MinAmount and MaxAmount add a twentieth of the index-3 stat.
                        Effect eff = new Effect();
                        eff.Spell = World.player.CurrentSpell;
                        eff.EffectIndex = i;
                        // For example, Args[1] of 4 with the index-3 stat at 45 gives MinAmount 4
                        // + 45/20 = 6.
                        eff.MinAmount = spell_list[World.player.CurrentSpell].Effects[i].Args[1] + World.player.StatCur[3] / 20;
                        eff.MaxAmount = spell_list[World.player.CurrentSpell].Effects[i].Args[2] + World.player.StatCur[3] / 20;
                        eff.EffectType = spell_list[World.player.CurrentSpell].Effects[i].Args[4];
                        eff.Duration = spell_list[World.player.CurrentSpell].Effects[i].Args[3];
                        // FirstTurn is set to the turn after the current one.
                        eff.FirstTurn = TurnController.TurnNumber + 1;
                        eff.DamageType = spell_list[World.player.CurrentSpell].Effects[i].Args[0];
                        //make sure we don't target ourselves
                        if (spell_list[World.player.CurrentSpell].Target != 5)
                        {
                            // This branch only adds the effect to targets; any damage or healing
                            // it carries is left to code that reads the Effect later.
                            int area = spell_list[World.player.CurrentSpell].Area;
                            for (int x = -area; x <= area; x++)
                            {
                                for (int y = -area; y <= area; y++)
                                {
                                    // The player gets the effect through effects.Add here, while
                                    // monsters go through AddEffect.
                                    if (World.player.LocationX == target_x + x && World.player.LocationY == target_y + y)
                                        World.player.effects.Add(eff);
                                    for (int m = 0; m < Map.monsters.Count; m++)
                                    {
                                        if (Map.monsters.ElementAt(m).LocationX == target_x + x && Map.monsters.ElementAt(m).LocationY == target_y + y)
                                        {
                                            Map.monsters.ElementAt(m).AddEffect(eff);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //heal self
                    else if (spell_list[World.player.CurrentSpell].Effects[i].Effect == 0)
                    {
                        // The player is always healed, wherever the target is; the area only
                        // decides which monsters are also healed.
                        int area = spell_list[World.player.CurrentSpell].Area;
                        // Uses the same formula as the damage branch: a roll between Args[1] and
                        // Args[2] plus a tenth of the index-3 stat.
                        int change = Global.Random(spell_list[World.player.CurrentSpell].Effects[i].Args[1], spell_list[World.player.CurrentSpell].Effects[i].Args[2]) + World.player.StatCur[3] / 10;
                        //store current value of stat
                        int start = World.player.StatCur[8];
                        //make the change
                        World.player.StatCur[8] += change;
                        //make sure we haven't gone over the max value
                        if (World.player.StatCur[8] > World.player.StatMax[8])
                            World.player.StatCur[8] = World.player.StatMax[8];
                        //store current value of stat
                        int end = World.player.StatCur[8];
                        // Because start is read before the change and end after the clamp, the
                        // message shows the actual gain. At full health this is 0, and no battle
                        // text appears.
                        MessageWindow.AddMessage("Player is healed for " + (end - start).ToString() + " damage.", Color.LightBlue);
                        //add battle text
                        if (end - start > 0)
                        {
                            BattleTextController.AddText(new BattleText("+" + (end - start).ToString(), 0, Color.LightGreen, Map.offset_x * Map.tile_width, 352, DateTime.Now));
                        }
                        // The area is not guarded by Target here, so Target 5 still heals any
                        // monsters in range.
                        for (int x = -area; x <= area; x++)
                        {
                            for (int y = -area; y <= area; y++)
                            {
                                for (int m = 0; m < Map.monsters.Count; m++)
                                {
                                    if (Map.monsters.ElementAt(m).LocationX == target_x + x && Map.monsters.ElementAt(m).LocationY == target_y + y)
                                    {
                                        // Each monster gets a fresh roll between Args[1] and
                                        // Args[2], without the index-3 bonus, added straight to
                                        // StatCur[8].
                                        Map.monsters.ElementAt(m).StatCur[8] += Global.Random(spell_list[World.player.CurrentSpell].Effects[i].Args[1], spell_list[World.player.CurrentSpell].Effects[i].Args[2]);
                                    }
                                }
                            }
                        }
                    }

                    //temporary stat mod to self
                    else if (spell_list[World.player.CurrentSpell].Effects[i].Effect == 4)
                    {
                        // As in the heal branch, the player always gets this effect, and monsters
                        // inside the area get the same Effect object as well.
                        int area = spell_list[World.player.CurrentSpell].Area;
                        Effect eff = new Effect();
                        eff.Spell = World.player.CurrentSpell;
                        eff.EffectIndex = i;
                        // The amount range adds a twentieth of the index-3 stat. DamageType -1
                        // marks it as carrying no damage type.
                        eff.MinAmount = spell_list[World.player.CurrentSpell].Effects[i].Args[1] + World.player.StatCur[3] / 20;
                        eff.MaxAmount = spell_list[World.player.CurrentSpell].Effects[i].Args[2] + World.player.StatCur[3] / 20;
                        eff.EffectType = spell_list[World.player.CurrentSpell].Effects[i].Args[4];
                        eff.Duration = spell_list[World.player.CurrentSpell].Effects[i].Args[3];
                        eff.FirstTurn = TurnController.TurnNumber + 1;
                        eff.DamageType = -1;
                        // The player path uses AddEffectAdditive, while monsters use AddEffect.
                        World.player.AddEffectAdditive(eff);
                        for (int x = -area; x <= area; x++)
                        {
                            for (int y = -area; y <= area; y++)
                            {
                                for (int m = 0; m < Map.monsters.Count; m++)
                                {
                                    if (Map.monsters.ElementAt(m).LocationX == target_x + x && Map.monsters.ElementAt(m).LocationY == target_y + y)
                                    {
                                        Map.monsters.ElementAt(m).AddEffect(eff);
                                    }
                                }
                            }
                        }
                    }

                    //villager transformation
                    else if (spell_list[World.player.CurrentSpell].Effects[i].Effect == 6)
                    {
                        // Applies only to the player; no area or monster check is done.
                        Effect eff = new Effect();
                        eff.Spell = World.player.CurrentSpell;
                        eff.EffectIndex = i;
                        // The single amount Args[1] is used for both bounds, so the amount is
                        // fixed and not rolled.
                        eff.EffectType = spell_list[World.player.CurrentSpell].Effects[i].Args[3];
                        eff.MinAmount = spell_list[World.player.CurrentSpell].Effects[i].Args[1];
                        eff.MaxAmount = spell_list[World.player.CurrentSpell].Effects[i].Args[1];
                        // The duration gains a fifth of the index-3 stat. For example, base 10
                        // with that stat at 23 gives 10 + 4 = 14 turns.
                        eff.Duration = spell_list[World.player.CurrentSpell].Effects[i].Args[2] + World.player.StatCur[3] / 5;
                        eff.FirstTurn = TurnController.TurnNumber + 1;
                        eff.DamageType = -1;
                        World.player.AddEffectAdditive(eff);
                    }

                    //fear / confuse
                    else if (spell_list[World.player.CurrentSpell].Effects[i].Effect == 8 || spell_list[World.player.CurrentSpell].Effects[i].Effect == 9)
                    {
                        // The duration is rolled once per cast, so every target in the area gets
                        // the same length.
                        int area = spell_list[World.player.CurrentSpell].Area;
                        Effect eff = new Effect();
                        eff.Spell = World.player.CurrentSpell;
                        eff.EffectIndex = i;
                        eff.EffectType = spell_list[World.player.CurrentSpell].Effects[i].Args[2];
                        eff.MinAmount = 0;
                        eff.MaxAmount = 0;
                        // For example, a roll of 3 with the index-3 stat at 41 gives 3 + 2 = 5
                        // turns.
                        eff.Duration = Global.Random(spell_list[World.player.CurrentSpell].Effects[i].Args[0], spell_list[World.player.CurrentSpell].Effects[i].Args[1]) + World.player.StatCur[3] / 20;
                        eff.FirstTurn = TurnController.TurnNumber + 1;
                        eff.DamageType = -1;
                        for (int x = -area; x <= area; x++)
                        {
                            for (int y = -area; y <= area; y++)
                            {
                                // The player is not excluded: standing in the area applies the
                                // effect to the player too.
                                if (World.player.LocationX == target_x + x && World.player.LocationY == target_y + y)
                                    World.player.AddEffectAdditive(eff);
                                for (int m = 0; m < Map.monsters.Count; m++)
                                {
                                    if (Map.monsters.ElementAt(m).LocationX == target_x + x && Map.monsters.ElementAt(m).LocationY == target_y + y)
                                    {
                                        Map.monsters.ElementAt(m).AddEffect(eff);
                                    }
                                }
                            }
                        }
                    }

                    //item summon
                    else if (spell_list[World.player.CurrentSpell].Effects[i].Effect == 12)
                    {
                        // A slot position with X or Y below 0 means no free slot, which the check
                        // below relies on.
                        Point found = InventoryController.FindEmptyInventorySlot();
                        // The placeholder item is created even when the inventory is full, but it
                        // is only filled and stored when a slot was found.
                        Item item = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);
                        if (found.X > -1 && found.Y > -1)
                        {
                            item.BaseItem = spell_list[World.player.CurrentSpell].Effects[i].Args[0];
                            item.StackSize = spell_list[World.player.CurrentSpell].Effects[i].Args[1];
                            item.PreEnc = spell_list[World.player.CurrentSpell].Effects[i].Args[2];
                            // Args[0] indexes InventoryController.item_list, so it must be a valid
                            // base item index before the type is looked up.
                            if (InventoryController.item_list[item.BaseItem].Type == Global.TYPE_WEAPON || InventoryController.item_list[item.BaseItem].Type == Global.TYPE_AMMO)
                            {
                                // For weapons and ammo the stored material is Args[3] minus 1. For
                                // example, 5 becomes 4.
                                item.Material = spell_list[World.player.CurrentSpell].Effects[i].Args[3] - 1;
                            }
                            else
                            {
                                // For other item types the offset is 23. For example, 25 becomes
                                // 2.
                                item.Material = spell_list[World.player.CurrentSpell].Effects[i].Args[3] - 23;
                            }
                            item.PostEnc = spell_list[World.player.CurrentSpell].Effects[i].Args[4];
                            // Rarity is worked out only after all fields are set, since it may
                            // depend on the material and both enchant values.
                            item.CalcRarity();
                            // The item goes into the slot found above. If the inventory is full,
                            // nothing is created and the turn is still spent.
                            World.player.InventoryItem(found.X, found.Y, item);
                        }
                        else MessageWindow.AddMessage("Inventory full.", Color.Red);
                    }

                    //temporary damage mod to self
                    else if (spell_list[World.player.CurrentSpell].Effects[i].Effect == 13)
                    {
                        // The amount stays zero; only the EffectType and the duration carry
                        // meaning.
                        Effect eff = new Effect();
                        eff.Spell = World.player.CurrentSpell;
                        eff.EffectIndex = i;
                        eff.MinAmount = 0;
                        eff.MaxAmount = 0;
                        eff.EffectType = spell_list[World.player.CurrentSpell].Effects[i].Args[2];
                        // Duration is a roll between Args[0] and Args[1] plus a fifth of the
                        // index-3 stat, which is the largest stat bonus used for effect durations
                        // in this method.
                        eff.Duration = Global.Random(spell_list[World.player.CurrentSpell].Effects[i].Args[0], spell_list[World.player.CurrentSpell].Effects[i].Args[1]) + World.player.StatCur[3] / 5;
                        eff.FirstTurn = TurnController.TurnNumber + 1;
                        eff.DamageType = -1;
                        // Added with effects.Add rather than AddEffectAdditive, so the additive
                        // path is not used for this effect.
                        World.player.effects.Add(eff);
                    }

                    //teleport to target
                    else if (spell_list[World.player.CurrentSpell].Effects[i].Effect == 11)
                    {
                        // The previous tile is stored in OldX and OldY before the move.
                        World.player.OldX = World.player.LocationX;
                        World.player.OldY = World.player.LocationY;
                        World.player.LocationX = target_x;
                        World.player.LocationY = target_y;
                        // The field of view and minimap are refreshed at once, so they match the
                        // new position in the same turn.
                        GUI.UpdatePlayerFoV();
                        GUI.UpdateMiniMap();
                    }

                    //knockback
                    else if (spell_list[World.player.CurrentSpell].Effects[i].Effect == 10)
                    {
                        // Each monster in the area is pushed one tile at a time, up to a rolled
                        // number of steps.
                        int area = spell_list[World.player.CurrentSpell].Area;
                        // Records monster indexes already pushed. A monster pushed onto a tile of
                        // the square that the loops have not reached yet would otherwise match
                        // again and be pushed twice.
                        HashSet<int> knocked = new HashSet<int>();
                        for (int x = -area; x <= area; x++)
                        {
                            for (int y = -area; y <= area; y++)
                            {
                                for (int m = 0; m < Map.monsters.Count; m++)
                                {
                                    // HashSet.Add returns false for an index already present, so
                                    // the push body runs at most once per monster per cast.
                                    if (Map.monsters.ElementAt(m).LocationX == target_x + x && Map.monsters.ElementAt(m).LocationY == target_y + y && knocked.Add(m))
                                    {
                                        // The step count is rolled separately for each monster.
                                        int range = Global.Random(spell_list[World.player.CurrentSpell].Effects[i].Args[0], spell_list[World.player.CurrentSpell].Effects[i].Args[1]);
                                        int count = 0;
                                        for (int r = 0; r < range; r++)
                                        {
                                            // The step direction is the sign of the monster's
                                            // offset from the player on each axis, so diagonal
                                            // pushes happen when both offsets are non-zero. A
                                            // monster on the player's own tile gets a 0,0 step.
                                            int kx = 0;
                                            int ky = 0;
                                            if (Map.monsters.ElementAt(m).LocationX > World.player.LocationX) kx++;
                                            else if (Map.monsters.ElementAt(m).LocationX < World.player.LocationX) kx--;
                                            if (Map.monsters.ElementAt(m).LocationY > World.player.LocationY) ky++;
                                            else if (Map.monsters.ElementAt(m).LocationY < World.player.LocationY) ky--;
                                            // A step is allowed when the base tile is not solid,
                                            // or when a layer tile exists (value above -1) and is
                                            // not solid. The first blocked step ends the push.
                                            if (!Map.TileInfo(Map.Tile[Map.monsters.ElementAt(m).LocationX + kx, Map.monsters.ElementAt(m).LocationY + ky]).Solid ||
                                                (Map.Layer[Map.monsters.ElementAt(m).LocationX + kx, Map.monsters.ElementAt(m).LocationY + ky] > -1 && !Map.TileInfo(Map.Layer[Map.monsters.ElementAt(m).LocationX + kx, Map.monsters.ElementAt(m).LocationY + ky]).Solid))
                                            {
                                                // The monster's location changes in place, so each
                                                // later step starts from the new tile.
                                                Map.monsters.ElementAt(m).LocationX += kx;
                                                Map.monsters.ElementAt(m).LocationY += ky;
                                                //apply knockback delay
                                                Effect eff = new Effect();
                                                eff.Spell = World.player.CurrentSpell;
                                                eff.EffectIndex = i;
                                                eff.EffectType = 8;
                                                eff.MinAmount = 0;
                                                eff.MaxAmount = 0;
                                                // Every successful step adds a fresh one-turn effect
                                                // of type 8, so a push of three tiles adds three
                                                // such effects.
                                                eff.Duration = 1;
                                                eff.FirstTurn = TurnController.TurnNumber + 1;
                                                eff.DamageType = -1;
                                                Map.monsters.ElementAt(m).AddEffect(eff);
                                                count++;
                                            }
                                            else break;
                                        }
                                        // count holds the steps actually taken, which can be fewer
                                        // than the roll when a solid tile stops the push.
                                        MessageWindow.AddMessage(Map.monsters.ElementAt(m).Name + " knocked back " + count.ToString() + " tiles.", Color.Green);
                                    }
                                }
                            }
                        }
                    }

                    //summon minion
                    else if (spell_list[World.player.CurrentSpell].Effects[i].Effect == 3)
                    {
                        // Only one minion is allowed at a time; a second cast only prints a
                        // refusal, but energy and the turn are still spent.
                        if (World.player.minions.Count == 0)
                        {
                            MessageWindow.AddMessage("Player casts " + spell_list[World.player.CurrentSpell].Name + ".", Color.Purple);
                            //summon minion
                            Creature minion = new Creature(spell_list[World.player.CurrentSpell].Effects[i].Args[0], target_x, target_y);
                            // The new minion stands at the target tile, and the display is
                            // refreshed right away.
                            World.player.minions.Add(minion);
                            GUI.UpdatePlayerFoV();
                            GUI.UpdateMiniMap();
                        }
                        else
                        {
                            // This refusal message is shown, and the cast's energy and turn costs
                            // below still apply.
                            MessageWindow.AddMessage("You already have a summoned minion.", Color.Red);
                        }
                    }
                }
                // Energy is spent once per cast after all five slots have run. For example, a cost
                // of 12 from a value of 15 leaves 3.
                World.player.StatCur[9] -= spell_list[World.player.CurrentSpell].Energy;
                if (spell_list[World.player.CurrentSpell].Energy < 0) spell_list[World.player.CurrentSpell].Energy = 0;
                //track skill use
                World.player.SkillUsed(22, 1);
                // Use is recorded for skill 22 and for the school's skill, the same index that the
                // skill check at the start compares.
                World.player.SkillUsed(spell_list[World.player.CurrentSpell].School + 23, 1);
                //track moves taken
                World.player.MovesTaken++;
                // The move counter goes up before CheckForEndTurn, which may end the turn because
                // of it.
                TurnController.CheckForEndTurn();
            }
            else
            {
                // Only this energy refusal names the spell; the skill refusal above uses a generic
                // message.
                MessageWindow.AddMessage("Cannot cast " + spell_list[World.player.CurrentSpell].Name + ", energy is too low.", Color.Red);
            }
        }
    }
}
