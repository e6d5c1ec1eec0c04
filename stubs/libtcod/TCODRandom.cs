// Part of a small binding of the libtcod classes the game calls, handing on to
// Debian's libtcod1 C library (libtcod.so.1): a random number generator.
using System;
using System.Runtime.InteropServices;

namespace libtcod
{
    /// <summary>
    /// A libtcod random generator (complementary-multiply-with-carry, randomly seeded).
    /// </summary>
    public class TCODRandom : IDisposable
    {
        private const string Lib = "libtcod.so.1";

        // TCOD_random_algo_t: TCOD_RNG_MT = 0, TCOD_RNG_CMWC = 1.
        private const int TCOD_RNG_CMWC = 1;

        [DllImport(Lib)]
        private static extern IntPtr TCOD_random_new(int algo);

        [DllImport(Lib)]
        private static extern void TCOD_random_delete(IntPtr random);

        private IntPtr handle;

        /// <summary>Creates a randomly seeded generator.</summary>
        public TCODRandom()
        {
            handle = TCOD_random_new(TCOD_RNG_CMWC);
        }

        /// <summary>Frees the native generator.</summary>
        public void Dispose()
        {
            if (handle != IntPtr.Zero)
            {
                TCOD_random_delete(handle);
                handle = IntPtr.Zero;
            }
        }
    }
}
