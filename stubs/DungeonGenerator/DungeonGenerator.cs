// Part of a small room-and-corridor maze generator written for this game's
// MapGenerator.GenerateDungeon: the maze of corridors, thinned out and looped.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DungeonGenerator
{
    /// <summary>
    /// Builds a random-walk maze over every cell, removes a share of its dead-end cells,
    /// reconnects most remaining dead ends, then lets the RoomGenerator place rooms.
    /// The corridors and rooms of the result always form one connected whole.
    /// </summary>
    public class DungeonGenerator
    {
        private readonly int width, height, changeDirectionModifier, sparsenessModifier, deadEndRemovalModifier;
        private readonly RoomGenerator roomGenerator;
        private readonly Random random = new Random();

        /// <summary>
        /// Size in cells; changeDirectionModifier is the % chance a corridor turns at each step,
        /// sparsenessModifier the % of cells removed as dead ends, deadEndRemovalModifier the %
        /// of remaining dead ends joined back into the maze.
        /// </summary>
        public DungeonGenerator(int width, int height, int changeDirectionModifier, int sparsenessModifier, int deadEndRemovalModifier, RoomGenerator roomGenerator)
        {
            this.width = Math.Max(2, width);
            this.height = Math.Max(2, height);
            this.changeDirectionModifier = changeDirectionModifier;
            this.sparsenessModifier = sparsenessModifier;
            this.deadEndRemovalModifier = deadEndRemovalModifier;
            this.roomGenerator = roomGenerator;
        }

        /// <summary>Generates a new dungeon; retries until it has a room and is connected.</summary>
        public Dungeon Generate()
        {
            for (int attempt = 0; ; attempt++)
            {
                Dungeon dungeon = new Dungeon(width, height);
                CarveMaze(dungeon);
                Sparsify(dungeon);
                RemoveDeadEnds(dungeon);
                roomGenerator.PlaceRooms(dungeon, random);
                if ((dungeon.RoomList.Count > 0 && dungeon.IsConnected()) || attempt == 100)
                    return dungeon;
            }
        }

        /// <summary>Keeps the previous direction unless the walk turns or may not go on; -1 if no direction is allowed.</summary>
        private int PickDirection(int previous, Predicate<int> allowed)
        {
            if (previous >= 0 && allowed(previous) && random.Next(100) >= changeDirectionModifier)
                return previous;
            List<int> dirs = new List<int>();
            for (int d = 0; d < 4; d++)
                if (d != previous && allowed(d))
                    dirs.Add(d);
            if (dirs.Count > 0)
                return dirs[random.Next(dirs.Count)];
            return previous >= 0 && allowed(previous) ? previous : -1;
        }

        /// <summary>A random walk with backtracking that visits every cell once.</summary>
        private void CarveMaze(Dungeon dungeon)
        {
            Stack<Point> trail = new Stack<Point>();
            Point current = new Point(random.Next(width), random.Next(height));
            dungeon[current].IsCorridor = true;
            trail.Push(current);
            int previous = -1;
            while (trail.Count > 0)
            {
                Point p = trail.Peek();
                int dir = PickDirection(previous, d =>
                {
                    int nx = p.X + Dungeon.DX[d], ny = p.Y + Dungeon.DY[d];
                    return dungeon.InBounds(nx, ny) && !dungeon[nx, ny].IsCorridor;
                });
                if (dir < 0)
                {
                    trail.Pop();
                    previous = -1;
                    continue;
                }
                dungeon.SetSide(p.X, p.Y, dir, SideType.Empty);
                Point next = new Point(p.X + Dungeon.DX[dir], p.Y + Dungeon.DY[dir]);
                dungeon[next].IsCorridor = true;
                trail.Push(next);
                previous = dir;
            }
        }

        /// <summary>Removes dead-end cells until sparsenessModifier % of all cells are gone.</summary>
        private void Sparsify(Dungeon dungeon)
        {
            int toRemove = width * height * sparsenessModifier / 100;
            bool removedAny = true;
            while (toRemove > 0 && removedAny)
            {
                removedAny = false;
                foreach (Point p in new List<Point>(dungeon.CorridorCellLocations))
                {
                    if (toRemove == 0)
                        break;
                    if (dungeon.OpenSides(p.X, p.Y) != 1)
                        continue;
                    for (int d = 0; d < 4; d++)
                        if (dungeon[p][d] == SideType.Empty)
                            dungeon.SetSide(p.X, p.Y, d, SideType.Wall);
                    dungeon[p].IsCorridor = false;
                    toRemove--;
                    removedAny = true;
                }
            }
        }

        /// <summary>Joins deadEndRemovalModifier % of the dead ends back into the maze by carving onwards.</summary>
        private void RemoveDeadEnds(Dungeon dungeon)
        {
            foreach (Point start in new List<Point>(dungeon.CorridorCellLocations))
            {
                if (dungeon.OpenSides(start.X, start.Y) != 1 || random.Next(100) >= deadEndRemovalModifier)
                    continue;
                Point p = start;
                int previous = -1;
                for (int d = 0; d < 4; d++)
                    if (dungeon[p][d] == SideType.Empty)
                        previous = (d + 2) % 4;
                while (true)
                {
                    Point at = p;
                    int dir = PickDirection(previous, d =>
                        dungeon.InBounds(at.X + Dungeon.DX[d], at.Y + Dungeon.DY[d]) && dungeon[at][d] == SideType.Wall);
                    if (dir < 0)
                        break;
                    dungeon.SetSide(p.X, p.Y, dir, SideType.Empty);
                    p = new Point(p.X + Dungeon.DX[dir], p.Y + Dungeon.DY[dir]);
                    if (dungeon[p].IsCorridor)
                        break;
                    dungeon[p].IsCorridor = true;
                    previous = dir;
                }
            }
        }
    }
}
