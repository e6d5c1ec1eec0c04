/*
 * Holds a sprite cut from the Graphics.projectiles sheet, with a pixel position, a rotation angle
 * and a source rectangle. Draw rotates it around its top-left corner (origin Vector2.Zero) at
 * scale 1 with no layer depth.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Descension
{
    public class Projectile
    {
        public int position_x;
        public int position_y;
        public int target_x;
        public int target_y;
        public float angle;
        public Rectangle source;
        public Projectile()
        {
            position_x = 0;
            position_y = 0;
            target_x = 0;
            target_y = 0;
            angle = 0f;
            source.X = 0;
            source.Y = 0;
            source.Width = 0;
            source.Height = 0;
        }
        /// <summary>
        /// This constructor does not set target_x and target_y, so they keep their default of 0.
        /// </summary>
        public Projectile(int x, int y, float a, int s_x, int s_y, int s_w, int s_h)
        {
            position_x = x;
            position_y = y;
            angle = a;
            source.X = s_x;
            source.Y = s_y;
            source.Width = s_w;
            source.Height = s_h;
        }
        public void Draw(SpriteBatch sb)
        {
            // SpriteBatch takes the angle in radians.
            sb.Draw(Graphics.projectiles, new Vector2(position_x, position_y), source, Color.White, angle, Vector2.Zero, 1, SpriteEffects.None, 0);
        }
    }

}
