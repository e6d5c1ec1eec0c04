// Small replacement for Windows Forms, which cannot load into a .NET 10 process. The border style
// goes to SDL2's SDL_SetWindowBordered.

using System;

namespace System.Windows.Forms
{
    /// <summary>
    /// A top-level window, known by its SDL window handle.
    /// </summary>
    public class Form : Control
    {
        private FormBorderStyle formBorderStyle = FormBorderStyle.Sizable;

        /// <summary>
        /// Wraps the given SDL window handle.
        /// </summary>
        /// <param name="handle">The SDL_Window pointer.</param>
        internal Form(IntPtr handle)
            : base(handle)
        {
        }

        /// <summary>
        /// The window's border. None removes the border; any other style puts it back.
        /// </summary>
        public FormBorderStyle FormBorderStyle
        {
            get
            {
                return formBorderStyle;
            }
            set
            {
                formBorderStyle = value;
                Sdl.SetWindowBordered(Handle, value == FormBorderStyle.None ? 0 : 1);
            }
        }
    }
}
