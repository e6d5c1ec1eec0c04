// Part of a small binding of the libtcod classes the game calls, handing on to
// Debian's libtcod1 C library (libtcod.so.1): a noise generator for TCODHeightMap.addFbm.
using System;
using System.Runtime.InteropServices;

namespace libtcod
{
    /// <summary>
    /// A Perlin/simplex noise generator with libtcod's default hurst and lacunarity.
    /// </summary>
    public class TCODNoise : IDisposable
    {
        private const string Lib = "libtcod.so.1";

        [DllImport(Lib)]
        private static extern IntPtr TCOD_noise_new(int dimensions, float hurst, float lacunarity, IntPtr random);

        [DllImport(Lib)]
        private static extern void TCOD_noise_delete(IntPtr noise);

        /// <summary>The native TCOD_Noise.</summary>
        internal IntPtr Handle;

        /// <summary>Creates a noise generator of 1 to 4 dimensions, seeded from libtcod's default random.</summary>
        public TCODNoise(int dimensions)
        {
            Handle = TCOD_noise_new(dimensions, 0.5f, 2.0f, IntPtr.Zero);
            if (Handle == IntPtr.Zero)
                throw new ArgumentException("TCOD_noise_new failed", nameof(dimensions));
        }

        /// <summary>Frees the native generator.</summary>
        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                TCOD_noise_delete(Handle);
                Handle = IntPtr.Zero;
            }
        }
    }
}
