using System.IO;
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Descension;

namespace Descension
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// Main entry point.
        /// </summary>
        static void Main()
        {
            using (DescensionGame game = new DescensionGame())
            {
                try
                {
                    if (File.Exists("error_log.txt")) File.Delete("error_log.txt");
                    game.Run();
                }
                catch (Exception x)
                {
                    ErrorLog.AddError(new Message(DateTime.Now, "DescensionGame.Main(): Error has occured, Check error_log.txt"), x);
                }
            }
            Descension.World.Stop();
        }
    }
#endif
}
