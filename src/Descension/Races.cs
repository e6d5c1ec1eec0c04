/*
 * Holds per-race character data and loads one record per race from a text file with one field per
 * line into a static array. LoadRaceList creates each Race and writes starting stats, stat
 * modifiers and starting skills in place through the array properties. Load failures go to
 * ErrorLog instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace Descension
{
    /// <summary>
    /// Attributes for one race. The array properties hand out the field arrays themselves, so
    /// writing an element through them changes this race.
    /// </summary>
    public class Race
    {
        string name;
        int exp_mod,
            hunger_mod,
            default_alignment;
        /// <summary>
        /// Filled by the loader with one entry per hit location listed in the race's record, in
        /// file order.
        /// </summary>
        public List<HitLocation> hit_locations = new List<HitLocation>();
        /// <summary>
        /// Holds 37 starting stat values, matching the 37 lines the loader reads per race.
        /// </summary>
        int[] stat_start = new int[37];
        StatMod[] stat_mod = new StatMod[37];
        /// <summary>
        /// Holds 39 starting skill values, matching the 39 lines the loader reads per race.
        /// </summary>
        int[] skill_start = new int[39];

        bool helmet, leggings, footgear, short_race;
        int horns, wings, beard, hair, tattoo;
        int difficulty;

        /// <summary>
        /// Creates a StatMod for every slot, so the loader can set amount and level without
        /// allocating them.
        /// </summary>
        public Race()
        {
            name = Global.EMPTY_STRING;
            for (int n = 0; n < 37; n++)
                stat_start[n] = 0;

            for (int n = 0; n < 37; n++)
                stat_mod[n] = new StatMod();

            for (int n = 0; n < 39; n++)
                skill_start[n] = 0;
        }

        public bool ShortRace
        {
            get { return short_race; }
            set { short_race = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int ExpMod
        {
            get { return exp_mod; }
            set { exp_mod = value; }
        }
        public int HungerMod
        {
            get { return hunger_mod; }
            set { hunger_mod = value; }
        }
        public int DefaultAlignment
        {
            get { return default_alignment; }
            set { default_alignment = value; }
        }
        public int[] StatStart
        {
            get { return stat_start; }
            set { stat_start = value; }
        }
        public StatMod[] StatMod
        {
            get { return stat_mod; }
            set { stat_mod = value; }
        }
        public int[] SkillStart
        {
            get { return skill_start; }
            set { skill_start = value; }
        }
        public bool Helmet
        {
            get { return helmet; }
            set { helmet = value; }
        }
        public bool Leggings
        {
            get { return leggings; }
            set { leggings = value; }
        }

        public bool Footgear
        {
            get { return footgear; }
            set { footgear = value; }
        }

        public int Horns
        {
            get { return horns; }
            set { horns = value; }
        }

        public int Wings
        {
            get { return wings; }
            set { wings = value; }
        }

        public int Beard
        {
            get { return beard; }
            set { beard = value; }
        }
        public int Hair
        {
            get { return hair; }
            set { hair = value; }
        }

        public int Tattoo
        {
            get { return tattoo; }
            set { tattoo = value; }
        }

        public int Difficulty
        {
            get { return difficulty; }
            set { difficulty = value; }
        }
    }

    public static class RaceList
    {
        /// <summary>
        /// Has one slot per Global.RACE value. The slots stay null until LoadRaceList fills them in
        /// enum order.
        /// </summary>
        public static Race[] races = new Race[(int)Global.RACE.NUM_RACES];

        /// <summary>
        /// Reads the races in enum order. Each record has 14 header lines, then 37 stat starts, 37
        /// modifier pairs (74 lines), 39 skill starts, a hit-location count, three lines per hit
        /// location and a separator. A race with 2 hit locations uses 166 + 6 = 172 lines.
        /// </summary>
        public static void LoadRaceList()
        {
            try
            {
                TextReader tr = new StreamReader("Data/races.txt");

                for (int r = 0; r < (int)Global.RACE.NUM_RACES; r++)
                {
                    races[r] = new Race();
                    races[r].Name = tr.ReadLine();

                    races[r].ExpMod = Convert.ToInt32(tr.ReadLine());
                    races[r].HungerMod = Convert.ToInt32(tr.ReadLine());
                    races[r].DefaultAlignment = Convert.ToInt32(tr.ReadLine());

                    races[r].Wings = Convert.ToInt32(tr.ReadLine());
                    races[r].Horns = Convert.ToInt32(tr.ReadLine());
                    races[r].Tattoo = Convert.ToInt32(tr.ReadLine());
                    races[r].Hair = Convert.ToInt32(tr.ReadLine());
                    races[r].Beard = Convert.ToInt32(tr.ReadLine());

                    races[r].Helmet = Convert.ToBoolean(tr.ReadLine());
                    races[r].Leggings = Convert.ToBoolean(tr.ReadLine());
                    races[r].Footgear = Convert.ToBoolean(tr.ReadLine());

                    races[r].ShortRace = Convert.ToBoolean(tr.ReadLine());

                    races[r].Difficulty = Convert.ToInt32(tr.ReadLine());

                    for (int n = 0; n < 37; n++)
                    {
                        races[r].StatStart[n] = Convert.ToInt32(tr.ReadLine());
                    }

                    // Each modifier takes two consecutive lines, amount first and then level.
                    for (int n = 0; n < 37; n++)
                    {
                        races[r].StatMod[n].amount = Convert.ToInt32(tr.ReadLine());
                        races[r].StatMod[n].level = Convert.ToInt32(tr.ReadLine());
                    }

                    for (int n = 0; n < 39; n++)
                    {
                        races[r].SkillStart[n] = Convert.ToInt32(tr.ReadLine());
                    }

                    // Only this part of the record varies in length, so a wrong count shifts every
                    // later race.
                    int num_hit
                        = Convert.ToInt32(tr.ReadLine());

                    for (int n = 0; n < num_hit; n++)
                    {
                        HitLocation hl
                            = new HitLocation();

                        hl.type = Convert.ToInt32(tr.ReadLine());
                        hl.name = tr.ReadLine();
                        hl.hit_chance = Convert.ToInt32(tr.ReadLine());

                        races[r].hit_locations.Add(hl);
                    }

                    tr.ReadLine();   //  space in between races
                }

                tr.Close();
            }
            catch (Exception e)
            {
                // Any failure ends loading for all remaining races. Those slots stay null, or keep
                // a partly filled Race if the failure happened mid-record.
                ErrorLog.AddError(new Message(DateTime.Now, "RaceList.Load(): "), e);
            }
        }
    }
}
