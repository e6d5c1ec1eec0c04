/*
 * Holds a flag saying whether a loot table entry exists, along with an entry count; a new instance
 * starts as false and zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Descension
{
    public class LootTableEntry
    {
        /// <summary>
        /// Plain state with no checks: Entries accepts any integer, including negatives.
        /// </summary>
        private bool exists;
        private int entries;

        public bool Exists
        {
            get { return exists; }
            set { exists = value; }
        }
        public int Entries
        {
            get { return entries; }
            set { entries = value; }
        }

        public LootTableEntry()
        {
            exists = false;
            entries = 0;
        }
    }
}
