/*
 * Keeps a per-type table of sprite-sheet source rectangles and a list of projectiles in flight,
 * moving each one toward its target during drawing. Initialize must run before FireProjectile,
 * because FireProjectile copies the source rectangle from the table entry at the given type index.
 * FireProjectile works out a rotation from the start-to-destination direction and appends a new
 * projectile to the list. DrawProjectiles advances each projectile twelve steps along a libtcod
 * line, draws it, then removes those that reached their target and reports whether any did.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using libtcod;

namespace Descension
{
    /// <summary>
    /// Holds information about each projectile.
    /// </summary>
    public static class ProjectileController
    {
        /// <summary>
        /// Indexed by PROJECTILE_TYPE cast to int. Entries stay null until Initialize fills them,
        /// and Initialize writes indices 0 through 15, so NUM_PROJECTILE_TYPES must be at least 16.
        /// </summary>
        public static Projectile[] projectile_info = new Projectile[(int)Global.PROJECTILE_TYPE.NUM_PROJECTILE_TYPES];
        /// <summary>
        /// Shared by FireProjectile, which appends, and DrawProjectiles, which moves and removes.
        /// </summary>
        public static List<Projectile> projectiles = new List<Projectile>();


        /// <summary>
        /// Initializes the data for the projectile system.
        /// </summary>
        public static void Initialize()
        {
            // Creates fresh objects on every call, so calling Initialize again replaces any
            // earlier entries.
            for (int i = 0; i < (int)Global.PROJECTILE_TYPE.NUM_PROJECTILE_TYPES; i++)
            {
                projectile_info[i] = new Projectile();
            }

            // Each source is a pixel rectangle on the projectile sprite sheet, with entries laid
            // out in rows starting at Y 0, 5, 11 and 18.
            projectile_info[0].source.X = 0;
            projectile_info[0].source.Y = 0;
            projectile_info[0].source.Width = 16;
            projectile_info[0].source.Height = 5;
            
            projectile_info[1].source.X = 16;
            projectile_info[1].source.Y = 0;
            projectile_info[1].source.Width = 13;
            projectile_info[1].source.Height = 5;
            
            projectile_info[2].source.X = 29;
            projectile_info[2].source.Y = 0;
            projectile_info[2].source.Width = 11;
            projectile_info[2].source.Height = 3;
            
            projectile_info[3].source.X = 40;
            projectile_info[3].source.Y = 0;
            projectile_info[3].source.Width = 4;
            projectile_info[3].source.Height = 4;
            
            projectile_info[4].source.X = 44;
            projectile_info[4].source.Y = 0;
            projectile_info[4].source.Width = 12;
            projectile_info[4].source.Height = 5;

            projectile_info[5].source.X = 0;
            projectile_info[5].source.Y = 5;
            projectile_info[5].source.Width = 10;
            projectile_info[5].source.Height = 5;

            projectile_info[6].source.X = 10;
            projectile_info[6].source.Y = 5;
            projectile_info[6].source.Width = 11;
            projectile_info[6].source.Height = 6;

            projectile_info[7].source.X = 21;
            projectile_info[7].source.Y = 5;
            projectile_info[7].source.Width = 30;
            projectile_info[7].source.Height = 3;
            
            projectile_info[8].source.X = 0;
            projectile_info[8].source.Y = 11;
            projectile_info[8].source.Width = 13;
            projectile_info[8].source.Height = 7;

            projectile_info[9].source.X = 12;
            projectile_info[9].source.Y = 11;
            projectile_info[9].source.Width = 13;
            projectile_info[9].source.Height = 5;

            projectile_info[10].source.X = 25;
            projectile_info[10].source.Y = 11;
            projectile_info[10].source.Width = 19;
            projectile_info[10].source.Height = 6;

            projectile_info[11].source.X = 41;
            projectile_info[11].source.Y = 11;
            projectile_info[11].source.Width = 9;
            projectile_info[11].source.Height = 5;

            projectile_info[12].source.X = 53;
            projectile_info[12].source.Y = 11;
            projectile_info[12].source.Width = 9;
            projectile_info[12].source.Height = 5;

            projectile_info[13].source.X = 0;
            projectile_info[13].source.Y = 18;
            projectile_info[13].source.Width = 21;
            projectile_info[13].source.Height = 7;

            projectile_info[14].source.X = 21;
            projectile_info[14].source.Y = 18;
            projectile_info[14].source.Width = 18;
            projectile_info[14].source.Height = 7;

            projectile_info[15].source.X = 41;
            projectile_info[15].source.Y = 11;
            projectile_info[15].source.Width = 18;
            projectile_info[15].source.Height = 7;

            // Discards any projectiles still in flight, so re-initializing starts with an empty
            // list.
            projectiles.Clear();
        }


        /// <summary>
        /// Fires a new projectile from point a to b.
        /// Expects point a and b to be in pixel space.
        /// </summary>
        public static void FireProjectile(int projectile, int start_x, int start_y, int dest_x, int dest_y)
        {
            Projectile proj = new Projectile();
            proj.position_x = start_x;
            proj.position_y = start_y;
            proj.target_x = dest_x;
            proj.target_y = dest_y;

            // The projectile argument must be a valid index into projectile_info after Initialize
            // has run.
            proj.source = projectile_info[projectile].source;
            
            Vector2 a = new Vector2(dest_x, dest_y) - new Vector2(start_x, start_y);
            a.Normalize();

            // Atan2(x, -y) measures the heading clockwise from screen-up, and adding π/2 shifts
            // it. For example, heading right (1,0) gives π/2 + π/2 = π, heading up (0,-1) gives 0
            // + π/2 = π/2, and heading left gives 0.
            proj.angle = (float)Math.Atan2(a.X, -a.Y) + (float)(Math.PI/2.0);

            projectiles.Add(proj);
        }

        /// <summary>
        /// Handles the drawing of the projectiles. Returns true if a projectile
        /// has hit its target this call.
        /// </summary>
        public static bool DrawProjectiles(SpriteBatch sb)
        {
            bool contact = false;

            for (int i = 0; i < projectiles.Count; i++)
            {
                // libtcod keeps a single global line, so it is re-initialized from each
                // projectile's current position before stepping that projectile.
                TCODLine.init(projectiles[i].position_x, projectiles[i].position_y, projectiles[i].target_x, projectiles[i].target_y);

                // Moves twelve pixels per call, so speed depends on how often this method runs.
                // The return value of step is ignored, and removal below only catches an exact
                // arrival at the target.
                for(int j = 0; j < 12; j++)
                        TCODLine.step(ref projectiles[i].position_x, ref projectiles[i].position_y);

                // Drawn after moving, so a projectile that arrives this call is drawn once at its
                // target before it is removed.
                projectiles[i].Draw(sb);
            }

            // Removal runs as a separate pass so that every projectile is drawn before the list
            // shrinks.
            for (int i = 0; i < projectiles.Count; i++)
            {
                if(projectiles[i].position_x == projectiles[i].target_x && projectiles[i].position_y == projectiles[i].target_y)
                {
                    projectiles.RemoveAt(i);
                    // Steps back because RemoveAt shifts the next element into index i.
                    i--;
                    contact = true;
                }
            }
            // True if at least one projectile was removed during this call.
            return contact;
        }
    }
}
