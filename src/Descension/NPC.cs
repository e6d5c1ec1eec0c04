/*
 * Holds a character's name, integer X and Y location, numeric type and a Rectangle, with defaults
 * set by the parameterless constructor.
 */
using System;
using Microsoft.Xna.Framework;

namespace Descension
{
    public class NPC
    {
        private string name;
        private int location_x;
        private int location_y;
        private int type;
        /// <summary>
        /// A public field rather than a property, so callers can change its X, Y, Width or Height
        /// members in place because Rectangle is a struct; it stays Rectangle.Empty until assigned.
        /// </summary>
        public Rectangle source;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int LocationX
        {
            get { return location_x; }
            set { location_x = value; }
        }
        public int LocationY
        {
            get { return location_y; }
            set { location_y = value; }
        }
        public int Type
        {
            get { return type; }
            set { type = value; }
        }

        public NPC()
        {
            name = "Unnamed";
            location_x = 0;
            location_y = 0;
            type = 0;
            source = Rectangle.Empty;
        }
    }
}
