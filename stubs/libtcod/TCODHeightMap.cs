// Part of a small binding of the libtcod classes the game calls, handing on to
// Debian's libtcod1 C library (libtcod.so.1): a float height map for world generation.
using System;
using System.Runtime.InteropServices;

namespace libtcod
{
    /// <summary>
    /// A grid of float heights, all 0 at first.
    /// </summary>
    public class TCODHeightMap
    {
        private const string Lib = "libtcod.so.1";

        [DllImport(Lib)]
        private static extern IntPtr TCOD_heightmap_new(int w, int h);

        [DllImport(Lib)]
        private static extern void TCOD_heightmap_add_hill(IntPtr hm, float hx, float hy, float radius, float height);

        [DllImport(Lib)]
        private static extern void TCOD_heightmap_add_fbm(IntPtr hm, IntPtr noise, float mulx, float muly, float addx, float addy, float octaves, float delta, float scale);

        [DllImport(Lib)]
        private static extern void TCOD_heightmap_kernel_transform(IntPtr hm, int kernelSize, int[] dx, int[] dy, float[] weight, float minLevel, float maxLevel);

        [DllImport(Lib)]
        private static extern float TCOD_heightmap_get_value(IntPtr hm, int x, int y);

        private readonly IntPtr handle;

        /// <summary>Creates a w by h map of zeros.</summary>
        public TCODHeightMap(int w, int h)
        {
            handle = TCOD_heightmap_new(w, h);
            if (handle == IntPtr.Zero)
                throw new OutOfMemoryException("TCOD_heightmap_new failed");
        }

        /// <summary>Adds a half-sphere hill of the given radius and height centred on (x, y).</summary>
        public void addHill(float x, float y, float radius, float height)
        {
            TCOD_heightmap_add_hill(handle, x, y, radius, height);
        }

        /// <summary>Adds fractal noise: each cell gets delta + fbm(coords * mul + add) * scale.</summary>
        public void addFbm(TCODNoise noise, float mulx, float muly, float addx, float addy, float octaves, float delta, float scale)
        {
            TCOD_heightmap_add_fbm(handle, noise.Handle, mulx, muly, addx, addy, octaves, delta, scale);
            GC.KeepAlive(noise);
        }

        /// <summary>Replaces each cell whose height is in [min, max] by the weighted average of its kernel cells.</summary>
        public void kernelTransform(int kernelSize, int[] dx, int[] dy, float[] weight, float min, float max)
        {
            if (dx.Length < kernelSize || dy.Length < kernelSize || weight.Length < kernelSize)
                throw new ArgumentException("kernel arrays are shorter than kernelSize");
            TCOD_heightmap_kernel_transform(handle, kernelSize, dx, dy, weight, min, max);
        }

        /// <summary>The height at (x, y).</summary>
        public float getValue(int x, int y)
        {
            return TCOD_heightmap_get_value(handle, x, y);
        }
    }
}
