using Descension;
using System;
using System.Linq;

namespace Descension
{
    /// <summary>
    /// Class that controls the turns cycling for the game
    /// </summary>
    public static class TurnController
    {
        private static int turn_number = 1;
        public static int TurnNumber { get { return turn_number; } set { turn_number = value; } }

        /// <summary>
        /// Ends the turn once the player has used up all of their moves
        /// </summary>
        public static void CheckForEndTurn()
        {
            if (World.player.MovesTaken >= World.player.MaxMoves)
            {
                EndTurn();
            }
        }

        /// <summary>
        /// Full end turn event
        /// </summary>
        public static void EndTurn()
        {
            World.player.MovesTaken = 0;
            if (TurnNumber % 50 == 0)
            {
                if (Map.overworld)
                {
                    // Spawner placement only runs on turns divisible by 50, and only on the
                    // overworld.
                    int x = Global.Random(1, 250);
                    int y = Global.Random(1, 250);
                    // Keeps picking random tiles until one is open ground, not liquid, and has an
                    // Explored value of at least 200. If no such tile exists this loop never ends.
                    // The first pick made above is always overwritten before it is tested.
                    while (true)
                    {
                        x = Global.Random(1, 250);
                        y = Global.Random(1, 250);
                        if (!Map.TileInfo(Map.Tile[x, y]).Solid && !Map.TileInfo(Map.Tile[x, y]).Liquid && Map.Explored[x, y] >= Global.EXPLORED)
                        {
                            Map.monster_spawners.Add(new Spawner(x, y));
                            break;
                        }
                    }
                }
            }
            World.player.UpdatePlayer();
            // The turn number is incremented before the minion regeneration check, so regeneration
            // uses the new turn number.
            TurnNumber++;

            CreatureController.MoveMinions();

            for (int m = 0; m < World.player.minions.Count; m++)
            {
                // Every 10th turn each minion below its maximum in stat 8 gains the current value
                // of stat 34, capped at the maximum. For example, 45 of 50 plus a gain of 8
                // becomes 50.
                if (TurnNumber % 10 == 0)
                {
                    if (World.player.minions.ElementAt(m).StatCur[8] < World.player.minions.ElementAt(m).StatMax[8])
                    {
                        World.player.minions.ElementAt(m).StatCur[8] += World.player.minions.ElementAt(m).StatCur[34];
                        if (World.player.minions.ElementAt(m).StatCur[8] > World.player.minions.ElementAt(m).StatMax[8])
                        {
                            World.player.minions.ElementAt(m).StatCur[8] = World.player.minions.ElementAt(m).StatMax[8];
                        }
                    }
                }
            }

            CreatureController.MoveMonsters();

            // Combat is cleared each turn and set again if any living monster stands on a tile
            // whose Explored value is below 200. The dead stay in the list as corpses.
            World.player.InCombat = false;
            for (int i = 0; i < Map.monsters.Count; i++)
            {
                if (!Map.monsters.ElementAt(i).Dead && Map.Explored[Map.monsters.ElementAt(i).LocationX, Map.monsters.ElementAt(i).LocationY] < Global.EXPLORED)
                {
                    World.player.InCombat = true;
                    break;
                }
            }
        }
    }
}
