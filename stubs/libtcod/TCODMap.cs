// Part of a small binding of the libtcod classes the game calls, handing on to
// Debian's libtcod1 C library (libtcod.so.1): the field-of-view and walkability map.
using System;
using System.Runtime.InteropServices;

namespace libtcod
{
    /// <summary>
    /// Field-of-view algorithms; the values are libtcod's TCOD_fov_algorithm_t.
    /// </summary>
    public enum TCODFOVTypes
    {
        BasicFov = 0
    }

    /// <summary>
    /// A grid of transparent/walkable cells, used for field of view and path finding.
    /// </summary>
    public class TCODMap
    {
        private const string Lib = "libtcod.so.1";

        [DllImport(Lib)]
        private static extern IntPtr TCOD_map_new(int width, int height);

        [DllImport(Lib)]
        private static extern void TCOD_map_set_properties(IntPtr map, int x, int y, [MarshalAs(UnmanagedType.I1)] bool isTransparent, [MarshalAs(UnmanagedType.I1)] bool isWalkable);

        [DllImport(Lib)]
        private static extern int TCOD_map_compute_fov(IntPtr map, int povX, int povY, int maxRadius, [MarshalAs(UnmanagedType.I1)] bool lightWalls, int algo);

        [DllImport(Lib)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool TCOD_map_is_in_fov(IntPtr map, int x, int y);

        [DllImport(Lib)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool TCOD_map_is_walkable(IntPtr map, int x, int y);

        /// <summary>The native TCOD_Map.</summary>
        internal readonly IntPtr Handle;

        /// <summary>Creates a map of the given size, all cells opaque and blocked.</summary>
        public TCODMap(int width, int height)
        {
            Handle = TCOD_map_new(width, height);
            if (Handle == IntPtr.Zero)
                throw new OutOfMemoryException("TCOD_map_new failed");
        }

        /// <summary>Sets whether a cell lets light through and can be walked on.</summary>
        public void setProperties(int x, int y, bool transparent, bool walkable)
        {
            TCOD_map_set_properties(Handle, x, y, transparent, walkable);
        }

        /// <summary>Computes the cells seen from (x, y); radius 0 means unlimited.</summary>
        public void computeFov(int x, int y, int radius, bool lightWalls, TCODFOVTypes algorithm)
        {
            TCOD_map_compute_fov(Handle, x, y, radius, lightWalls, (int)algorithm);
        }

        /// <summary>True if the cell was seen by the last computeFov.</summary>
        public bool isInFov(int x, int y)
        {
            return TCOD_map_is_in_fov(Handle, x, y);
        }

        /// <summary>True if the cell is walkable.</summary>
        public bool isWalkable(int x, int y)
        {
            return TCOD_map_is_walkable(Handle, x, y);
        }
    }
}
