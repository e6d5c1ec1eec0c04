using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using GameStateManagement;
using Descension;

namespace Descension.Tests
{
    /// <summary>
    /// The options screen writes options.ini, which Graphics.Initialize reads when the next
    /// DescensionGame is built; and the 3D map test's Up and Down keys.
    /// </summary>
    public class OptionsTests
    {
        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        const string start_options = "fullscreen=false\nborder=true\nwidth_px=1366\nheight_px=768\n";

        /// <summary>
        /// A click on the options screen's button at row y, as the user makes it.
        /// </summary>
        static void Click(OptionsMenuScreen screen, int y)
        {
            InputState input = new InputState();
            input.LastMouseState = StartTests.Mouse(Global.SCREEN_WIDTH / 2, y + 20, ButtonState.Released);
            input.CurrentMouseState = StartTests.Mouse(Global.SCREEN_WIDTH / 2, y + 20, ButtonState.Pressed);
            screen.HandleInput(input);
        }

        /// <summary>
        /// Full Screen, Border, Resolution and Back, as the main menu opens the screen.
        /// </summary>
        static void ClickOnOptions(params int[] rows)
        {
            ItemTests.SizeTextures();
            ScreenManager manager = new ScreenManager(null);
            OptionsMenuScreen screen = new OptionsMenuScreen();
            manager.AddScreen(screen);
            foreach (int y in rows)
                Click(screen, y);
        }

        /// <summary>
        /// Graphics.Initialize runs in the DescensionGame constructor. A game can be built without
        /// a display on SDL's offscreen driver: the window and the graphics device are made only
        /// by Game.Run, which is not called. The constructor's main menu then meets the start-up
        /// data Startup.Run already loaded and logs the duplicate; Graphics.Initialize has run by
        /// then. 1366 x 768 keeps every Global it sets at its default.
        /// </summary>
        [Fact]
        public void OptionsWrittenAreReadAtTheNextStart()
        {
            Startup.Run();
            string options = File.ReadAllText("options.ini");
            GraphicsDeviceManager graphics = Descension.Graphics.graphics;
            ProjectMercury.Renderers.Renderer renderer = Descension.Graphics.myRenderer;
            ProjectMercury.ParticleEffect effect = Descension.Graphics.myEffect;
            try
            {
                File.WriteAllText("options.ini", start_options);
                ClickOnOptions(300, 350, 450);                  // Full Screen, Border, Back

                setenv("SDL_VIDEODRIVER", "offscreen", 1);
                setenv("DISPLAY", "", 1);
                using (DescensionGame game = new DescensionGame())
                {
                    Assert.True(Descension.Graphics.full_screen);
                    Assert.False(Descension.Graphics.show_border);
                    Assert.Equal(new Vector2(1366, 768), Descension.Graphics.base_screen_size);
                    Assert.True(Descension.Graphics.graphics.IsFullScreen);
                    Assert.Equal(1366, Descension.Graphics.graphics.PreferredBackBufferWidth);
                    Assert.Equal(768, Descension.Graphics.graphics.PreferredBackBufferHeight);
                    Assert.Equal(1106, Global.GAME_SCREEN_WIDTH);
                }

                // Without version.txt the game is still set up; only its title lacks the version.
                File.Move("version.txt", "version.txt.away");
                try
                {
                    using (DescensionGame game = new DescensionGame())
                    {
                        Assert.Equal("Content", game.Content.RootDirectory);
                        Assert.NotEmpty(game.Components);
                    }
                }
                finally
                {
                    File.Move("version.txt.away", "version.txt");
                }
            }
            finally
            {
                File.WriteAllText("options.ini", options);
                File.Delete("error_log.txt");
                Descension.Graphics.graphics = graphics;
                Descension.Graphics.myRenderer = renderer;
                Descension.Graphics.myEffect = effect;
                Descension.Graphics.full_screen = false;
                Descension.Graphics.show_border = false;
                Descension.Graphics.base_screen_size = new Vector2(800, 600);
            }
        }

        [Fact]
        public void OptionsReopenedShowWhatTheyWrote()
        {
            Startup.Run();
            string options = File.ReadAllText("options.ini");
            try
            {
                File.WriteAllText("options.ini", start_options);
                ClickOnOptions(400, 450);                       // Resolution: 1024 x 768, Back
                ClickOnOptions(350);                            // reopened: Border

                Assert.Equal(new[] { "fullscreen=false", "border=false", "width_px=1024", "height_px=768" },
                             File.ReadAllLines("options.ini"));
            }
            finally
            {
                File.WriteAllText("options.ini", options);
            }
        }

        /// <summary>
        /// A level changes when its key comes up, and stays within 0..99. The screen is taken
        /// without its constructor (the 118 MB world and the texture it uploads); with no map
        /// and no texture, the redraw after each change stops at once, after the level is set.
        /// </summary>
        [Fact]
        public void MapTestLevelStaysWithinTheWorldDepth()
        {
            FieldInfo level = typeof(MapTest).GetField("current_level", BindingFlags.NonPublic | BindingFlags.Instance);
            FieldInfo previous = typeof(MapTest).GetField("keyboard_previous", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);
            setKeys.Invoke(null, new object[] { new List<Keys>() });

            // start level, key released, level after
            int[,] cases = { { 50, (int)Keys.Up, 51 }, { 99, (int)Keys.Up, 99 }, { 50, (int)Keys.Down, 49 }, { 0, (int)Keys.Down, 0 } };
            for (int i = 0; i < cases.GetLength(0); i++)
            {
                MapTest screen = (MapTest)RuntimeHelpers.GetUninitializedObject(typeof(MapTest));
                screen.ControllingPlayer = PlayerIndex.One;
                level.SetValue(screen, (short)cases[i, 0]);
                previous.SetValue(screen, new KeyboardState((Keys)cases[i, 1]));

                try
                {
                    screen.HandleInput(new InputState());
                }
                catch (NullReferenceException)
                {
                    // UpdateMap: no world array and no texture here.
                }

                Assert.Equal((short)cases[i, 2], (short)level.GetValue(screen));
            }
        }
    }
}
