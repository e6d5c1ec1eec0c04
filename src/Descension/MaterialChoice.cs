/*
 * Pairs an item number and a stack count with the inventory cell they came from. The parameterless
 * constructor sets all four fields to zero, so cell (0, 0) is the default rather than a -1 marker.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Descension
{
    public class MaterialChoice
    {
        public int Item;
        public int StackSize;
        public int InvX;
        public int InvY;

        public MaterialChoice()
        {
            Item = 0;
            StackSize = 0;
            InvX = 0;
            InvY = 0;
        }

        public MaterialChoice(int mat, int stack, int inv_x, int inv_y)
        {
            Item = mat;
            StackSize = stack;
            InvX = inv_x;
            InvY = inv_y;
        }
    }
}
