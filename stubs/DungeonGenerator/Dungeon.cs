// Part of a small room-and-corridor maze generator written for this game's
// MapGenerator.GenerateDungeon: the generated dungeon, its cells and rooms.
using System.Collections.Generic;
using System.Drawing;

namespace DungeonGenerator
{
    /// <summary>What lies on one side of a cell.</summary>
    public enum SideType
    {
        Empty,
        Wall,
        Door
    }

    /// <summary>One maze cell; a side is Empty where it opens to the neighbouring cell.</summary>
    public class Cell
    {
        public SideType NorthSide = SideType.Wall;
        public SideType SouthSide = SideType.Wall;
        public SideType WestSide = SideType.Wall;
        public SideType EastSide = SideType.Wall;

        /// <summary>True while the cell is part of a corridor.</summary>
        internal bool IsCorridor;

        /// <summary>The room covering the cell, or null.</summary>
        internal Room Room;

        /// <summary>Side by direction: 0 north, 1 east, 2 south, 3 west.</summary>
        internal SideType this[int dir]
        {
            get { return dir == 0 ? NorthSide : dir == 1 ? EastSide : dir == 2 ? SouthSide : WestSide; }
            set
            {
                if (dir == 0) NorthSide = value;
                else if (dir == 1) EastSide = value;
                else if (dir == 2) SouthSide = value;
                else WestSide = value;
            }
        }
    }

    /// <summary>A rectangular room, in cells.</summary>
    public class Room
    {
        /// <summary>The cells the room covers.</summary>
        public Rectangle Bounds { get; private set; }

        internal Room(Rectangle bounds)
        {
            Bounds = bounds;
        }

        /// <summary>The room's cells, relative to its top-left corner.</summary>
        public IEnumerable<Point> CellLocations
        {
            get
            {
                for (int y = 0; y < Bounds.Height; y++)
                    for (int x = 0; x < Bounds.Width; x++)
                        yield return new Point(x, y);
            }
        }
    }

    /// <summary>A grid of cells with corridors and rooms.</summary>
    public class Dungeon
    {
        internal static readonly int[] DX = { 0, 1, 0, -1 };
        internal static readonly int[] DY = { -1, 0, 1, 0 };

        internal readonly int Width, Height;
        private readonly Cell[,] cells;

        /// <summary>The placed rooms, filled in by the RoomGenerator.</summary>
        internal readonly List<Room> RoomList = new List<Room>();

        internal Dungeon(int width, int height)
        {
            Width = width;
            Height = height;
            cells = new Cell[width, height];
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    cells[x, y] = new Cell();
        }

        /// <summary>The cell at a location.</summary>
        public Cell this[Point location]
        {
            get { return cells[location.X, location.Y]; }
        }

        internal Cell this[int x, int y]
        {
            get { return cells[x, y]; }
        }

        /// <summary>The placed rooms.</summary>
        public IEnumerable<Room> Rooms
        {
            get { return RoomList; }
        }

        /// <summary>The locations of all corridor cells.</summary>
        public IEnumerable<Point> CorridorCellLocations
        {
            get
            {
                for (int y = 0; y < Height; y++)
                    for (int x = 0; x < Width; x++)
                        if (cells[x, y].IsCorridor)
                            yield return new Point(x, y);
            }
        }

        internal bool InBounds(int x, int y)
        {
            return x >= 0 && y >= 0 && x < Width && y < Height;
        }

        /// <summary>Sets the side between (x, y) and its neighbour in dir, on both cells.</summary>
        internal void SetSide(int x, int y, int dir, SideType side)
        {
            cells[x, y][dir] = side;
            cells[x + DX[dir], y + DY[dir]][(dir + 2) % 4] = side;
        }

        /// <summary>Number of open (Empty) sides of a cell.</summary>
        internal int OpenSides(int x, int y)
        {
            int n = 0;
            for (int d = 0; d < 4; d++)
                if (cells[x, y][d] == SideType.Empty)
                    n++;
            return n;
        }

        /// <summary>True if every room and corridor cell is reachable through Empty and Door sides.</summary>
        internal bool IsConnected()
        {
            int total = 0, reached = 0;
            var seen = new bool[Width, Height];
            var stack = new Stack<Point>();
            for (int x = 0; x < Width; x++)
                for (int y = 0; y < Height; y++)
                    if (cells[x, y].IsCorridor || cells[x, y].Room != null)
                    {
                        total++;
                        if (stack.Count == 0)
                        {
                            seen[x, y] = true;
                            stack.Push(new Point(x, y));
                        }
                    }
            while (stack.Count > 0)
            {
                Point p = stack.Pop();
                reached++;
                for (int d = 0; d < 4; d++)
                {
                    int nx = p.X + DX[d], ny = p.Y + DY[d];
                    if (cells[p.X, p.Y][d] != SideType.Wall && InBounds(nx, ny) && !seen[nx, ny])
                    {
                        seen[nx, ny] = true;
                        stack.Push(new Point(nx, ny));
                    }
                }
            }
            return reached == total;
        }
    }
}
