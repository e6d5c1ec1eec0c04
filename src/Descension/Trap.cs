using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace Descension
{
    /// <summary>
    /// A hidden trap on an underground map. It is revealed when the player passes next to it with
    /// perception of at least PerToNotice, and sprung, then removed, when the player steps on it.
    /// </summary>
    public class Trap
    {
        public string Name;
        public int LocX, LocY;
        public int MinDamage, MaxDamage;
        /// <summary>
        /// Index into Global.DAMAGE_TYPES, used for the player's resistance.
        /// </summary>
        public int DamageType;
        /// <summary>
        /// The "trigger radius" of the design notes in MapGenerator.GenerateTrap. It is stored and
        /// saved only; springing still needs the trap's own tile.
        /// </summary>
        public int TriggerRadius;
        /// <summary>
        /// Compared with the player's StatCur[5], perception.
        /// </summary>
        public int PerToNotice;
        public bool Seen;
        /// <summary>
        /// Pixel rectangle on the tiles sheet.
        /// </summary>
        public Rectangle Source;

        /// <summary>
        /// Leaves everything blank, for a trap filled by Read.
        /// </summary>
        public Trap()
        {
        }

        /// <summary>
        /// source gives the tile column and row in X and Y; they are scaled by 32 here, so
        /// (13, 30) becomes the cell at (416, 960). A new trap starts unseen.
        /// </summary>
        public Trap(string name, int x, int y, int min_damage, int max_damage, int damage_type,
            int trigger_radius, int per_to_notice, Rectangle source)
        {
            Name = name;
            LocX = x;
            LocY = y;
            MinDamage = min_damage;
            MaxDamage = max_damage;
            DamageType = damage_type;
            TriggerRadius = trigger_radius;
            PerToNotice = per_to_notice;
            Source = new Rectangle(source.X * 32, source.Y * 32, source.Width, source.Height);
        }

        /// <summary>
        /// Reads the 13 lines Write produced. Source comes back in pixels and is not scaled again.
        /// </summary>
        public void Read(TextReader tr)
        {
            Name = tr.ReadLine();
            LocX = Convert.ToInt32(tr.ReadLine());
            LocY = Convert.ToInt32(tr.ReadLine());
            MinDamage = Convert.ToInt32(tr.ReadLine());
            MaxDamage = Convert.ToInt32(tr.ReadLine());
            DamageType = Convert.ToInt32(tr.ReadLine());
            TriggerRadius = Convert.ToInt32(tr.ReadLine());
            PerToNotice = Convert.ToInt32(tr.ReadLine());
            Seen = Convert.ToBoolean(tr.ReadLine());
            Source = new Rectangle(Convert.ToInt32(tr.ReadLine()), Convert.ToInt32(tr.ReadLine()),
                Convert.ToInt32(tr.ReadLine()), Convert.ToInt32(tr.ReadLine()));
        }

        /// <summary>
        /// Writes one value per line in the constructor's order, with Seen before Source.
        /// </summary>
        public void Write(TextWriter tw)
        {
            tw.WriteLine(Name);
            tw.WriteLine(LocX);
            tw.WriteLine(LocY);
            tw.WriteLine(MinDamage);
            tw.WriteLine(MaxDamage);
            tw.WriteLine(DamageType);
            tw.WriteLine(TriggerRadius);
            tw.WriteLine(PerToNotice);
            tw.WriteLine(Seen);
            tw.WriteLine(Source.X);
            tw.WriteLine(Source.Y);
            tw.WriteLine(Source.Width);
            tw.WriteLine(Source.Height);
        }
    }
}
