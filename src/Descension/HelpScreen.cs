/*
 * Floating combat text and an enchanting record. BattleText holds a string, a font choice, a
 * colour and a screen position, and draws itself with a black shadow, moving up each time it is
 * drawn. BattleTextController keeps one shared static list: AddText queues entries, and DrawText,
 * called each frame, first drops entries whose elapsedTime has reached 500 and then draws the
 * rest. ItemToEnchant pairs an Item with an equipped flag and a slot Point.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;
using Microsoft.Xna.Framework.Graphics;

namespace Descension
{
    public class BattleText
    {
        public string text;
        public int font;
        public Color color;
        public int positionX;
        public int positionY;
        public DateTime startTime;
        public int elapsedTime;
        public BattleText()
        {
            this.text = "";
            this.color = Color.White;
            this.positionX = 0;
            this.positionY = 0;
            this.startTime = DateTime.Now;
            this.elapsedTime = 0;
            this.font = 0;
        }
        public BattleText(string t, int f, Color c, int x, int y, DateTime start)
        {
            this.text = t;
            this.color = c;
            this.positionX = x;
            this.positionY = y;
            this.startTime = start;
            this.elapsedTime = 0;
            this.font = f;
        }
        public void Draw(SpriteBatch sb)
        {
            // Font 0 selects the small font and font 1 the bold one; any other value draws
            // nothing, though the text still rises.
            if (this.font == 0)
            {
                // The shadow is drawn first, offset by (1,1), so the coloured text lands on top of
                // it.
                sb.DrawString(Graphics.fontSmall, this.text, new Vector2(this.positionX + 1, this.positionY + 1), Color.Black);
                sb.DrawString(Graphics.fontSmall, this.text, new Vector2(this.positionX, this.positionY), this.color);
            }
            else if (this.font == 1)
            {
                sb.DrawString(Graphics.fontSmallBold, this.text, new Vector2(this.positionX + 1, this.positionY + 1), Color.Black);
                sb.DrawString(Graphics.fontSmallBold, this.text, new Vector2(this.positionX, this.positionY), this.color);
            }
            // Rising happens per Draw call, so a text drawn over 30 frames ends 30 pixels above
            // where it started.
            this.positionY--;
        }
    };

    public static class BattleTextController
    {
        static List<BattleText> _text_list = new List<BattleText>();

        public static void AddText(BattleText bt)
        {
            _text_list.Add(bt);
        }

        public static void DrawText(SpriteBatch sb)
        {
            for (int i = 0; i < _text_list.Count; i++)
            {
                _text_list[i].elapsedTime = DateTime.Now.Subtract(_text_list[i].startTime).Milliseconds;
                if (_text_list[i].elapsedTime >= 500)
                {
                    _text_list.RemoveAt(i); 
                }
            }
            
            // Drawing runs only after pruning, so expired entries are not drawn in this frame.
            for (int i = 0; i < _text_list.Count; i++)
            {
                _text_list[i].Draw(sb);
            }
        }
    }

    public class ItemToEnchant
    {
        public Item item;
        public bool equipped;
        public Point slot;
        public ItemToEnchant()
        {
            item = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);
            equipped = true;
            slot = new Point(0, 0);
        }
        public ItemToEnchant(Item i, bool e, Point s)
        {
            item = new Item(0, 0, 0, 0, 0, 0, 0, -1, -1, false);
            item = i;
            equipped = e;
            slot = s;
        }
    }
}
