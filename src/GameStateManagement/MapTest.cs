using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Descension;
using libtcod;

namespace GameStateManagement
{
    /// <summary>
    /// Test screen that builds a 768x768x100 block of tile codes and shows one depth level at a
    /// time as a texture.
    /// </summary>
    class MapTest : GameScreen
    {
        #region Constants

        /// <summary>
        /// Tile codes kept in the short map array; UpdateMap colours each one, and DIRT has no
        /// colour there, so a DIRT cell keeps the colour from the level shown before it.
        /// </summary>
        const int ROCK = 0;
        const int GRASS = 1;
        const int MAGMA = 2;
        const int DIRT = 3;
        const int SHALLOW_WATER = 4;
        const int DEEP_WATER = 5;
        const int AIR = -1;
        /// <summary>
        /// Not read anywhere in this screen; the coast band uses the i * 0.05 threshold below.
        /// </summary>
        const float COAST_HEIGHT = 1.75f;
        const int WORLD_WIDTH = 768;
        const int WORLD_HEIGHT = 768;
        const int WORLD_DEPTH = 100;

        #endregion

        #region Fields

        KeyboardState keyboard_current;
        MouseState mouse_current;
        KeyboardState keyboard_previous;
        MouseState mouse_previous;

        /// <summary>
        /// Indexed [x, y, level]; 768 * 768 * 100 shorts is close to 118 MB, all allocated in the
        /// constructor.
        /// </summary>
        short[, ,] map;

        /// <summary>
        /// Row-major pixel buffer for the world texture: pixel (x, y) is at x + y * WORLD_WIDTH.
        /// </summary>
        public Color[] world_data = new Color[WORLD_WIDTH * WORLD_HEIGHT];

        /// <summary>
        /// Starts mid-depth; the Up and Down keys clamp it to 0..WORLD_DEPTH-1.
        /// </summary>
        short current_level = 50;
        Point current_pos = Point.Zero;

        #endregion

        #region Initialization
        public MapTest()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // 768 / 6 = 128 for both axes; it is only drawn as text.
            current_pos.X = WORLD_WIDTH / 6;
            current_pos.Y = WORLD_HEIGHT / 6;

            map = new short[WORLD_WIDTH, WORLD_HEIGHT, WORLD_DEPTH];

            //fill the lowest levels with magma, then rock, and everything above with air
            for (int i = 0; i < WORLD_DEPTH; i++)
            {
                for (int y = 0; y < WORLD_HEIGHT; y++)
                {
                    for (int x = 0; x < WORLD_WIDTH; x++)
                    {
                        // Levels 0-4 magma and 5-24 rock; 25 and above start as air and the
                        // terrain pass below rewrites 25-74.
                        if (i < 5) map[x, y, i] = MAGMA;
                        else if (i < 25) map[x, y, i] = ROCK;
                        else map[x, y, i] = AIR;
                    }
                }
            }

            //happily, TCODLib includes a generalized heightmap generator
            //to make our lives a lot easier.  we can over a lot of its
            //features to manipulate the terrain generation. Go ahead and
            //create a map of the proper size for your world to use for 
            //this test.
            TCODHeightMap hm = new TCODHeightMap(WORLD_WIDTH, WORLD_HEIGHT);

            //now, we create our noise function--no hidden magic or prestidigitation
            //here. again, since we are using libtcod, we have some handy features
            //to take advantage of--this new TCODNoise(2) function call creates a
            //new generalized algorithm for you--you can also specify additional
            //features, like the number of dimensions you wish to create.
            TCODNoise noise = new TCODNoise(2);

            //libtcod has a FBm function (check the doc for more info, but FBm = 'Fractal Brown Motion')
            //that takes our noise function and other parameters to make the map a little more fractal,
            //and does a lot of the hard work to make more organic terrain of varying height. 
            //That sounds overly complicated--libtcod also makes this easy too.

            //first, you can use hills to lay the basic shape of your world--continents? islands? inlets? all
            //work fairly easily from here. you generate several 'hill' locations 
            float maxValue = 0;

            //laying down very wide plains to create huge continents
            for (int i = 0; i < 50 ; i++)
            {
                // Each call adds a hill centred in 100..725 on both axes, so hills stay at least
                // 100 cells from the left and top edges.
                hm.addHill(
                    50f + Global.Random(50, 675),
                    50f + Global.Random(50, 675),
                    25 + (float)Global.Random(0, 25),
                    1f);
                hm.addHill(
                    50f + Global.Random(50, 675),
                    50f + Global.Random(50, 675),
                    25 + (float)Global.Random(0, 25),
                    1f);
            }
            // Second pass uses larger radii (50..100 against 25..50) to join the small hills into
            // wide landmasses.
            for (int i = 0; i < 50; i++)
            {
                hm.addHill(
                    50f + Global.Random(50, 675),
                    50f + Global.Random(50, 675),
                    50 + (float)Global.Random(0, 50),
                    1f);
                hm.addHill(
                    50f + Global.Random(50, 675),
                    50f + Global.Random(50, 675),
                    50 + (float)Global.Random(0, 50),
                    1f);
            }

            //if you're using libtcod, your best friend is going to be the Fractal Brown Motion
            //function. With it, you can turn the noise function you created and passed in turn
            //into a very rough landmass--the final two parameters, 0f and 1f, are minimum and 
            //maximum height of the terrain.
            //use this as the first step to getting your heightmap to look right.
            hm.addFbm(noise, 35f, 35f, 15f, 15f, 50f, 0, 1f);

            //the number of values in dx,dy, and weight must not exceed 32
            int kernelsize = 9;
            // 3x3 neighbourhood offsets, paired index by index with dy and weight; all three
            // arrays must match kernelsize.
            int[] dx = { -1, 0, 1, -1, 0, 1, -1, 0, 1 };
     	    int[] dy = { -1, -1, -1, 0, 0, 0, 1, 1, 1 };
     	    // Centre weight 12, edges 8, corners 2: a smoothing blur that softens the hill
     	    // outlines.
     	    float[] weight = { 2f, 8f, 2f, 8f, 12f, 8f, 2f, 8f, 2f };

            hm.kernelTransform(kernelsize, dx, dy, weight, -1000f, 1000f);

            // Height is compared with i * 0.05, so one level is 0.05 of height: level 25 needs
            // more than 1.25 to be rock and level 74 more than 3.7.
            for (int i = 25; i < WORLD_DEPTH; i++)
            {
                // y runs to WORLD_WIDTH and x to WORLD_HEIGHT; this only lines up because the
                // world is square.
                for (int y = 0; y < WORLD_WIDTH; y++)
                {
                    for (int x = 0; x < WORLD_HEIGHT; x++)
                    {
                        //create the simulated shoreline around land
                        if (i >= 25 && i < 60) //Ocean depths
                        {
                            // A value exactly equal to the threshold matches neither branch and
                            // keeps its earlier tile, which is air at these levels.
                            if (hm.getValue(x, y) > i * 0.05f)
                            {
                                map[x, y, i] = ROCK;
                            }
                            else if (hm.getValue(x, y) < i * 0.05f)
                            {
                                map[x, y, i] = DEEP_WATER;
                            }
                        }
                        else if (i == 60) //Shallow water
                        {
                            if (hm.getValue(x, y) > i * 0.05f)
                            {
                                map[x, y, i] = ROCK;
                            }
                            else if (hm.getValue(x, y) < i * 0.05f)
                            {
                                map[x, y, i] = SHALLOW_WATER;
                            }
                        }
                        else if (i > 60 && i < 75) //Beach/Coast
                        {
                            if (hm.getValue(x, y) > i * 0.05f)
                            {
                                map[x, y, i] = ROCK;
                            }
                            else if (hm.getValue(x, y) < i * 0.05f)
                            {
                                map[x, y, i] = AIR;
                            }
                        }
                    }
                }
            }

            // Fills world_data for the starting level; it writes to Graphics.world_image, so that
            // texture must already exist when this screen is built.
            UpdateMap();
            //that's all--now you have a map to use in your game!
        }
        

        #endregion

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            InitializeComponents();

            ScreenManager.Game.ResetElapsedTime();
        }

        public void InitializeComponents()
        {

        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            Graphics.UnloadGraphics();
        }

        /// <summary>
        /// coveredByOtherScreen is forced to false so this screen still counts as uncovered when
        /// another screen sits over it.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);

            if (IsActive)
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
        }

        /// <summary>
        /// Levels change on key release (up now, down before), so one press moves a single level
        /// whatever the frame rate.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer.Value;

            keyboard_current = Keyboard.GetState();
            mouse_current = Mouse.GetState();

            if(mouse_current.LeftButton == ButtonState.Pressed)
            {
            }

            //Quit game (temp)
            if (keyboard_current.IsKeyDown(Keys.Escape))
            {
                ScreenManager.Game.Exit();
            }
            //Map Down
            else if (keyboard_current.IsKeyUp(Keys.Down) && keyboard_previous.IsKeyDown(Keys.Down))
            {
                current_level -= 1;
                if (current_level < 0) current_level = 0;

                UpdateMap();
            }
            //Map Up
            else if (keyboard_current.IsKeyUp(Keys.Up) && keyboard_previous.IsKeyDown(Keys.Up))
            {
                current_level += 1;
                if (current_level > (WORLD_DEPTH - 1)) current_level = WORLD_DEPTH - 1;

                UpdateMap();
            }

            //Remember current states
            keyboard_previous = Keyboard.GetState();
            mouse_previous = Mouse.GetState();
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // Source rectangle fixed at 768x768, matching WORLD_WIDTH and WORLD_HEIGHT.
            spriteBatch.Draw(Graphics.world_image, new Vector2(0, 0), new Rectangle(0, 0, WORLD_WIDTH, WORLD_HEIGHT),  Color.White);

            spriteBatch.DrawString(Graphics.fontSmall, "X Pos: " + current_pos.X.ToString(), new Vector2(900, 5), Color.White);
            spriteBatch.DrawString(Graphics.fontSmall, "Y Pos: " + current_pos.Y.ToString(), new Vector2(900, 25), Color.White);

            spriteBatch.DrawString(Graphics.fontSmall, "Level: " + current_level.ToString(), new Vector2(900, 45), Color.White);

            spriteBatch.End();
        }

        /// <summary>
        /// Repaints world_data from one horizontal slice; the outer loop is y (i) and the inner is
        /// x (j).
        /// </summary>
        public void UpdateMap()
        {
            for (int i = 0; i < WORLD_WIDTH; i++)
            {
                for (int j = 0; j < WORLD_HEIGHT; j++)
                {
                    if (map[j, i, current_level] == MAGMA)
                    {
                        world_data[j + (i * WORLD_WIDTH)] = Color.Red;
                    }
                    else if (map[j, i, current_level] == ROCK)
                    {
                        world_data[j + (i * WORLD_WIDTH)] = Color.Gray;
                    }
                    else if (map[j, i, current_level] == GRASS)
                    {
                        world_data[j + (i * WORLD_WIDTH)] = Color.Green;
                    }
                    else if (map[j, i, current_level] == SHALLOW_WATER)
                    {
                        world_data[j + (i * WORLD_WIDTH)] = Color.Blue;
                    }
                    else if (map[j, i, current_level] == DEEP_WATER)
                    {
                        world_data[j + (i * WORLD_WIDTH)] = Color.DarkBlue;
                    }
                    else if (map[j, i, current_level] == AIR)
                    {
                        world_data[j + (i * WORLD_WIDTH)] = Color.Black;
                    }
                }
            }

            // Sends the whole buffer each call, so every level change uploads 768 * 768 colours.
            Graphics.world_image.SetData<Color>(world_data);
        } 
    }
}
