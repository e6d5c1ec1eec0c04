/*
 * Pairs a stat modifier amount with a level, both starting at zero.
 */
namespace Descension
{
    public class StatMod
    {
        public int amount = 0;
        public int level = 0;

        public StatMod()
        {
            amount = 0;
            level = 0;
        }
    }
}
