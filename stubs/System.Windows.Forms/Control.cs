// Small replacement for Windows Forms, which cannot load into a .NET 10 process. A control here
// is only a wrapper around an SDL window handle (MonoGame's Window.Handle is the SDL_Window*).

using System;

namespace System.Windows.Forms
{
    /// <summary>
    /// A window, known by its SDL window handle.
    /// </summary>
    public class Control
    {
        /// <summary>
        /// Wraps the given SDL window handle.
        /// </summary>
        /// <param name="handle">The SDL_Window pointer.</param>
        protected Control(IntPtr handle)
        {
            Handle = handle;
        }

        /// <summary>
        /// The SDL_Window pointer of this control.
        /// </summary>
        public IntPtr Handle { get; private set; }

        /// <summary>
        /// Returns the window for an SDL window handle as a Form, or null for a zero handle.
        /// </summary>
        /// <param name="handle">The SDL_Window pointer, e.g. MonoGame's Window.Handle.</param>
        public static Control FromHandle(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                return null;
            }
            return new Form(handle);
        }
    }
}
