// Small replacement for Windows Forms, which cannot load into a .NET 10 process. The message is
// shown in SDL2's simple message box.

using System;

namespace System.Windows.Forms
{
    /// <summary>
    /// Shows a message to the player.
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// Shows the text in a message box with an OK button and waits until it is dismissed. The
        /// text also goes to standard error. Where there is no display, SDL fails at once and
        /// this just returns.
        /// </summary>
        /// <param name="text">The text to show.</param>
        public static void Show(string text)
        {
            if (text == null)
            {
                text = "";
            }
            Console.Error.WriteLine(text);
            try
            {
                Sdl.ShowSimpleMessageBox(Sdl.MessageBoxInformation, "", text, IntPtr.Zero);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
        }
    }
}
