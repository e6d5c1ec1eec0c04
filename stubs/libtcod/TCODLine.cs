// Part of a small binding of the libtcod classes the game calls, handing on to
// Debian's libtcod1 C library (libtcod.so.1): Bresenham line stepping.
using System;
using System.Runtime.InteropServices;

namespace libtcod
{
    /// <summary>
    /// Steps along a Bresenham line. The line state is kept per thread (libtcod's
    /// reentrant TCOD_line_*_mt calls), so the world and UI threads do not disturb each other.
    /// </summary>
    public static class TCODLine
    {
        private const string Lib = "libtcod.so.1";

        /// <summary>libtcod's TCOD_bresenham_data_t.</summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BresenhamData
        {
            public int stepx, stepy, e, deltax, deltay, origx, origy, destx, desty;
        }

        [DllImport(Lib)]
        private static extern void TCOD_line_init_mt(int xFrom, int yFrom, int xTo, int yTo, ref BresenhamData data);

        [DllImport(Lib)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool TCOD_line_step_mt(ref int xCur, ref int yCur, ref BresenhamData data);

        [ThreadStatic]
        private static BresenhamData data;

        /// <summary>Starts a line from (xFrom, yFrom) to (xTo, yTo) on this thread.</summary>
        public static void init(int xFrom, int yFrom, int xTo, int yTo)
        {
            TCOD_line_init_mt(xFrom, yFrom, xTo, yTo, ref data);
        }

        /// <summary>Moves (x, y) to the next point; true once the end had already been reached.</summary>
        public static bool step(ref int x, ref int y)
        {
            return TCOD_line_step_mt(ref x, ref y, ref data);
        }
    }
}
