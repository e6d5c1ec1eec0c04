/*
 * Keeps a scrollback of coloured text lines and draws them in a panel at the bottom of the screen.
 * AddMessage writes each message into the next slot of two parallel arrays, wrapping long text
 * once onto a second line, and moves offset so the newest lines stay in view. Draw then renders
 * num_messages_displayed consecutive slots starting at offset. Initialize must run first, because
 * AddMessage ignores every call until is_initialized is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Windows.Forms;

namespace Descension
{
    public static class MessageWindow
    {
        /// <summary>
        /// Parallel arrays share one index: the text in slot i is drawn in message_color[i].
        /// </summary>
        private static string[] messages = new string[Global.MAX_NUM_MESSAGES];
        private static Color[] message_color = new Color[Global.MAX_NUM_MESSAGES];
        /// <summary>
        /// Rows drawn per frame; with 12, Draw reads slots offset through offset + 11.
        /// </summary>
        private static int num_messages_displayed = 12;
        /// <summary>
        /// Pixel width, measured with the small font, past which AddMessage wraps a message;
        /// Initialize narrows it to 365 when the screen is 1024 wide.
        /// </summary>
        private static int max_message_length = 475;
        /// <summary>
        /// Index of the first slot Draw shows.
        /// </summary>
        private static int offset;
        /// <summary>
        /// Next free slot, which also counts the slots skipped after wrapped messages.
        /// </summary>
        private static int num_messages;
        public static bool is_initialized = false;

        public static void Offset(int o)
        {
            offset = o;
        }

        public static int Offset()
        {
            return offset;
        }

        public static int NumMessagesDisplayed()
        {
            return num_messages_displayed;
        }

        public static void Initialize()
        {
            // Set before the welcome message below, since AddMessage drops anything sent while
            // this flag is false.
            is_initialized = true;

            if (Global.SCREEN_WIDTH == 1024)
                max_message_length = 365;

            for (int i = 0; i < Global.MAX_NUM_MESSAGES; i++)
            {
                messages[i] = "";
                message_color[i] = Color.White;
            }
            offset = 0;
            num_messages = 0;
            AddMessage("Welcome to Descension!", Color.Yellow);
        }

        public static void AddMessage(string msg, Color color)
        {
            try
            {
                if (is_initialized)
                {

                    string indent = "  ";

                    // Near the end of the arrays the whole history is wiped and writing restarts
                    // at slot 0, rather than running past the last index.
                    if (num_messages >= 499)
                    {
                        Clear();
                    }
                
                    messages[num_messages] = msg;
                    message_color[num_messages] = color;
                
                    //If message too long, wrap text
                    if (Graphics.fontSmall.MeasureString(messages[num_messages]).X > max_message_length && num_messages < 499)
                    {
                        // The break goes at the last space, so only the final word moves to an
                        // indented second line.
                        int spot = messages[num_messages].LastIndexOf(' ');
                        messages[num_messages] = messages[num_messages].Insert(spot, System.Environment.NewLine + indent);

                        // Wrapped text takes two rows, so the following slot is skipped and left
                        // as Initialize or Clear set it, giving the second line a blank row.
                        num_messages++;
                    }

                    num_messages++;

                    // This scrolls to follow the newest message. For example, with 12 messages the
                    // offset becomes 12 + 1 - 12 = 1. The offset is capped at 488,
                    // which keeps offset + 12 within the 500 slots.
                    if (num_messages > num_messages_displayed - 1 && offset < Global.MAX_NUM_MESSAGES - num_messages_displayed)
                        offset = Math.Min(num_messages + 1 - num_messages_displayed, Global.MAX_NUM_MESSAGES - num_messages_displayed);
                }
            }
            catch (IndexOutOfRangeException e)
            {
                // Only index errors are caught here; they are reported in a dialog and the message
                // is lost.
                MessageBox.Show("MessageWindow.AddMessage: " + e.Message);
            }
        }



        public static void Draw(SpriteBatch sb, bool fs)
        {
            Point position;
            position.X = 0;
            // Fixed top edge of the panel in pixels, not scaled to the screen height.
            position.Y = 568;

            

            Color color = Color.White;
            // A background alpha of 200 out of 255 lets the scene show through, while the border
            // is drawn fully opaque over it.
            color.A = (byte)200;


            //Check border size
            if (Global.SCREEN_WIDTH == 1366)
            {
                //Single Rectangle for message window
                sb.Draw(Graphics.message_box, new Vector2(position.X, position.Y), new Rectangle(0, 0, 500, 200), color);
                sb.Draw(Graphics.message_box_border, new Vector2(position.X, position.Y), new Rectangle(0, 0, 500, 200), Color.White);
            }

            else if (Global.SCREEN_WIDTH == 1024)
            {

                //Single Rectangle for message window
                sb.Draw(Graphics.message_box_small, new Vector2(position.X, position.Y), new Rectangle(0, 0, 393, 200), color);
                sb.Draw(Graphics.message_box_border_small, new Vector2(position.X, position.Y), new Rectangle(0, 0, 393, 200), Color.White);
            }

            // Text is drawn at any width, but the panel art above exists only for widths 1366 and
            // 1024.
            try
            {
                for (int i = 0; i < num_messages_displayed; i ++)
                {
                    // Rows are 16 pixels apart, starting 10 pixels below the panel top; for
                    // example, row 3 with offset 5 draws slot 8 at y = 568 + 10 + 48 = 626.
                    sb.DrawString(Graphics.fontSmall, messages[i + offset], new Vector2(10, (float)(position.Y + 10 + (i * 16))), message_color[i + offset]);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("MessageWindow.Draw: " + e.Message);
            }
        }


        public static void Clear()
        {
            // Unlike Initialize, this leaves is_initialized and max_message_length unchanged and
            // adds no welcome line.
            num_messages = 0;
            offset = 0;

            for (int i = 0; i < Global.MAX_NUM_MESSAGES; i++)
            {
                messages[i] = "";
                message_color[i] = Color.White;
            }
        }
    }
}
