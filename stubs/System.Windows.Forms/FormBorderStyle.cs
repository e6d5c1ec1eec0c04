// Small replacement for Windows Forms, which cannot load into a .NET 10 process.

namespace System.Windows.Forms
{
    /// <summary>
    /// Border styles of a form. Only None versus any other style matters here.
    /// </summary>
    public enum FormBorderStyle
    {
        /// <summary>
        /// No border.
        /// </summary>
        None = 0,

        /// <summary>
        /// A border the user can resize.
        /// </summary>
        Sizable = 4
    }
}
