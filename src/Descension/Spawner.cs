/*
 * Picks a random monster type whose level suits the player's level and the current dungeon depth.
 * It then adds a new Creature of that type at the spawner's stored position to Map.monsters.
 * SpawnMonster keeps drawing until a draw passes, so at least one monster_info entry must fit each
 * level band.
 */
using Microsoft.Xna.Framework;

namespace Descension
{
    public class Spawner
    {
        /// <summary>
        /// Location on the map
        /// </summary>
        private Point location;
        public int LocationX
        {
            get { return location.X; }
            set { location.X = value; }
        }

        public int LocationY
        {
            get { return location.Y; }
            set { location.Y = value; }
        }

        public Spawner(int x, int y)
        {
            location.X = x;
            location.Y = y;
        }

        public void SpawnMonster()
        {
            int r = 0;
            while (true)
            {
                r = Global.Random(0, CreatureController.num_creatures);
                // Players up to level 2 accept monster levels 1 to Level + 1, e.g. 1 to 3 at level
                // 2. From level 12 on, only levels 9 and 10 pass.
                if (World.player.Level <= 2)
                {
                    if (CreatureController.monster_info[r].Level >= 1 && CreatureController.monster_info[r].Level <= World.player.Level + 1)
                      break;
                }
                else if (World.player.Level >= 12)
                {
                    if (CreatureController.monster_info[r].Level >= 9 && CreatureController.monster_info[r].Level <= 10)
                        break;

                }
                else
                {
                    // The overworld keeps bounds of 1 and 1, while dungeon levels 1 to 4 set the
                    // band per level. A level 5 player on dungeon level 3 accepts monster levels 4
                    // to 7.
                    int lower_bounds = 1;
                    int upper_bounds = 1;

                    if (!Map.overworld)
                    {
                        if (Map.current_level == 1)
                        {
                            lower_bounds = 1;
                            upper_bounds = 0;
                        }
                        else if (Map.current_level == 2)
                        {
                            lower_bounds = 1;
                            upper_bounds = 1;
                        }
                        else if (Map.current_level == 3)
                        {
                            lower_bounds = 1;
                            upper_bounds = 2;
                        }
                        else if (Map.current_level == 4)
                        {
                            lower_bounds = 0;
                            upper_bounds = 2;
                        }
                    }

                    if (CreatureController.monster_info[r].Level >= World.player.Level - lower_bounds && CreatureController.monster_info[r].Level <= World.player.Level + upper_bounds)
                    {
                        // In this middle band, a ranged monster that fits is redrawn when a second
                        // roll exceeds 50, which favours melee types.
                        if (CreatureController.monster_info[r].AttackRange > 1 && Global.Random(1, 100) > 50)
                        {
                            continue;
                        }
                        else break;
                    }
                    
                }
            }
            
            Map.monsters.Add(new Creature(r, location.X, location.Y));
        }
    }
}
