// Part of a small room-and-corridor maze generator written for this game's
// MapGenerator.GenerateDungeon: places rooms beside the corridors and joins them with doors.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DungeonGenerator
{
    /// <summary>
    /// Places up to count rooms of random size, each where it touches the most corridor
    /// cells and covers the fewest, never touching another room. Rooms that find no such
    /// place are left out.
    /// </summary>
    public class RoomGenerator
    {
        private readonly int count, minWidth, maxWidth, minHeight, maxHeight;

        /// <summary>Room sizes are in cells, inclusive.</summary>
        public RoomGenerator(int count, int minWidth, int maxWidth, int minHeight, int maxHeight)
        {
            this.count = count;
            this.minWidth = Math.Max(1, minWidth);
            this.maxWidth = Math.Max(this.minWidth, maxWidth);
            this.minHeight = Math.Max(1, minHeight);
            this.maxHeight = Math.Max(this.minHeight, maxHeight);
        }

        /// <summary>Places the rooms into the dungeon's corridor maze.</summary>
        internal void PlaceRooms(Dungeon dungeon, Random random)
        {
            for (int i = 0; i < count; i++)
            {
                int w = Math.Min(random.Next(minWidth, maxWidth + 1), dungeon.Width);
                int h = Math.Min(random.Next(minHeight, maxHeight + 1), dungeon.Height);
                Rectangle best = Rectangle.Empty;
                int bestScore = int.MinValue, ties = 0;
                for (int y = 0; y + h <= dungeon.Height; y++)
                {
                    for (int x = 0; x + w <= dungeon.Width; x++)
                    {
                        Rectangle r = new Rectangle(x, y, w, h);
                        int score = Score(dungeon, r);
                        if (score == int.MinValue || score < bestScore)
                            continue;
                        ties = score > bestScore ? 1 : ties + 1;
                        bestScore = score;
                        if (random.Next(ties) == 0)
                            best = r;
                    }
                }
                if (bestScore != int.MinValue)
                    Place(dungeon, best, random);
            }
        }

        /// <summary>Corridor cells touched minus three per corridor cell covered; MinValue if not allowed.</summary>
        private static int Score(Dungeon dungeon, Rectangle r)
        {
            Rectangle grown = Rectangle.Inflate(r, 1, 1);
            foreach (Room room in dungeon.RoomList)
                if (room.Bounds.IntersectsWith(grown))
                    return int.MinValue;
            int touched = 0, covered = 0;
            for (int y = grown.Top; y < grown.Bottom; y++)
            {
                for (int x = grown.Left; x < grown.Right; x++)
                {
                    if (!dungeon.InBounds(x, y) || !dungeon[x, y].IsCorridor)
                        continue;
                    if (r.Contains(x, y))
                        covered++;
                    else if ((x >= r.Left && x < r.Right) || (y >= r.Top && y < r.Bottom))
                        touched++;
                }
            }
            return touched == 0 ? int.MinValue : touched - 3 * covered;
        }

        /// <summary>
        /// Turns the cells into a room. Every corridor that led into them becomes a door, so the
        /// maze stays connected; a room beside the corridors gets one door.
        /// </summary>
        private static void Place(Dungeon dungeon, Rectangle r, Random random)
        {
            Room room = new Room(r);
            dungeon.RoomList.Add(room);
            List<(Point Cell, int Dir)> entrances = new List<(Point Cell, int Dir)>();
            int doors = 0;
            for (int y = r.Top; y < r.Bottom; y++)
            {
                for (int x = r.Left; x < r.Right; x++)
                {
                    Cell cell = dungeon[x, y];
                    cell.IsCorridor = false;
                    cell.Room = room;
                    for (int d = 0; d < 4; d++)
                    {
                        int nx = x + Dungeon.DX[d], ny = y + Dungeon.DY[d];
                        if (r.Contains(nx, ny))
                            cell[d] = SideType.Empty;
                        else if (!dungeon.InBounds(nx, ny))
                            cell[d] = SideType.Wall;
                        else if (dungeon[nx, ny].IsCorridor && cell[d] == SideType.Empty)
                        {
                            dungeon.SetSide(x, y, d, SideType.Door);
                            doors++;
                        }
                        else if (dungeon[nx, ny].IsCorridor)
                            entrances.Add((new Point(x, y), d));
                        else
                            dungeon.SetSide(x, y, d, SideType.Wall);
                    }
                }
            }
            if (doors == 0)
            {
                var e = entrances[random.Next(entrances.Count)];
                dungeon.SetSide(e.Cell.X, e.Cell.Y, e.Dir, SideType.Door);
            }
        }
    }
}
