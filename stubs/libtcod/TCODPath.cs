// Part of a small binding of the libtcod classes the game calls, handing on to
// Debian's libtcod1 C library (libtcod.so.1): A* path finding over a TCODMap.
using System;
using System.Runtime.InteropServices;

namespace libtcod
{
    /// <summary>
    /// An A* path over the walkable cells of a TCODMap.
    /// </summary>
    public class TCODPath
    {
        private const string Lib = "libtcod.so.1";

        [DllImport(Lib)]
        private static extern IntPtr TCOD_path_new_using_map(IntPtr map, float diagonalCost);

        [DllImport(Lib)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool TCOD_path_compute(IntPtr path, int ox, int oy, int dx, int dy);

        [DllImport(Lib)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool TCOD_path_walk(IntPtr path, ref int x, ref int y, [MarshalAs(UnmanagedType.I1)] bool recalculateWhenNeeded);

        private readonly IntPtr handle;

        // Kept so the native map outlives the path that reads it.
        private readonly TCODMap map;

        /// <summary>Creates a path finder on the map; diagonalCost 0 forbids diagonal moves.</summary>
        public TCODPath(TCODMap map, float diagonalCost)
        {
            this.map = map;
            handle = TCOD_path_new_using_map(map.Handle, diagonalCost);
            if (handle == IntPtr.Zero)
                throw new OutOfMemoryException("TCOD_path_new_using_map failed");
        }

        /// <summary>Computes a path from (ox, oy) to (dx, dy); false if there is none.</summary>
        public bool compute(int ox, int oy, int dx, int dy)
        {
            return TCOD_path_compute(handle, ox, oy, dx, dy);
        }

        /// <summary>Moves (x, y) to the next step of the path; false if the path is empty or blocked.</summary>
        public bool walk(ref int x, ref int y, bool recalculateWhenNeeded)
        {
            return TCOD_path_walk(handle, ref x, ref y, recalculateWhenNeeded);
        }
    }
}
