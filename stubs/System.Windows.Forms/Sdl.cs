// Small replacement for Windows Forms, which cannot load into a .NET 10 process. It goes through
// SDL2, the same libSDL2 that MonoGame already loads: MonoGame ships it as
// runtimes/linux-x64/native/libSDL2-2.0.so.0 on x64, and elsewhere the system's libSDL2-2.0.so.0
// is used. Both are found under the name "libSDL2-2.0.so.0", and the dynamic loader hands back
// the library already loaded under that name, so these calls reach MonoGame's own SDL.

using System;
using System.Runtime.InteropServices;

namespace System.Windows.Forms
{
    /// <summary>
    /// The SDL2 functions the Windows Forms replacement calls.
    /// </summary>
    internal static class Sdl
    {
        private const string Library = "libSDL2-2.0.so.0";

        /// <summary>
        /// SDL_MESSAGEBOX_INFORMATION.
        /// </summary>
        public const uint MessageBoxInformation = 0x00000040;

        /// <summary>
        /// Shows a modal message box with one OK button. Returns 0 on success, negative on error.
        /// </summary>
        [DllImport(Library, EntryPoint = "SDL_ShowSimpleMessageBox", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ShowSimpleMessageBox(uint flags,
            [MarshalAs(UnmanagedType.LPUTF8Str)] string title,
            [MarshalAs(UnmanagedType.LPUTF8Str)] string message,
            IntPtr window);

        /// <summary>
        /// Adds (1) or removes (0) the border of an SDL window.
        /// </summary>
        [DllImport(Library, EntryPoint = "SDL_SetWindowBordered", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetWindowBordered(IntPtr window, int bordered);
    }
}
