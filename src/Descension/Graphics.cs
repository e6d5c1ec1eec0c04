/*
 * Keeps the game's shared graphics state in static fields: display options, the particle renderer
 * and effect, fonts and textures, and it sets screen-layout values in Global. Initialize must run
 * first: it reads options.ini, creates the GraphicsDeviceManager, sets the back buffer size and
 * derives the layout positions. LoadGraphics runs later, once the graphics device exists. It loads
 * the particle effect and fonts through the ContentManager and reads each texture straight from a
 * PNG file, converting it to premultiplied alpha. UnloadGraphics disposes those textures when the
 * game closes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using System;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using ProjectMercury;
using ProjectMercury.Renderers;

namespace Descension
{
    /// <summary>
    /// Static class that holds all public graphics objects.
    /// </summary>
	public static class Graphics
    {
		/// <summary>
        /// The XNA device that holds the current screen and rendering details.
        /// </summary>
        public static GraphicsDeviceManager graphics;

        /// <summary>
        /// The base screen size of the game.
        /// </summary>
        public static Vector2 base_screen_size = new Vector2(800.0f, 600.0f);

        /// <summary>
        /// The current X offset to the screen.
        /// </summary>
        public static int x_offset = 0;

        /// <summary>
        /// The current Y offset to the screen.
        /// </summary>
        public static int y_offset = 0;

        /// <summary>
        /// The X origin for all sprite drawing.
        /// </summary>
        public static int x_origin = 0;

        /// <summary>
        /// The Y origin for all sprite drawing.
        /// </summary>
        public static int y_origin = 0;

        /// <summary>
        /// Whether we are showing a border around the map screen.
        /// </summary>
        public static bool show_border = false;

        /// <summary>
        /// Whether this is a full screen game.
        /// </summary>
        public static bool full_screen = false;

        /// <summary>
        /// The XNA Particle System Renderer used to render the particle system.
        /// </summary>
        public static Renderer myRenderer;

        /// <summary>
        /// The Particle Effect that will be used to render most end effects.
        /// </summary>
        public static ParticleEffect myEffect;

        /// <summary>
        /// Temporary map tile.
        /// </summary>
		public static Texture2D map_test_tile;
        /// <summary>
        /// Ten fonts in five sizes, each regular and bold. LoadGraphics loads them through the
        /// ContentManager, which owns them, so UnloadGraphics does not dispose them.
        /// </summary>
        public static SpriteFont fontTiny;
        public static SpriteFont fontTinyBold;
        public static SpriteFont fontSmall;
        public static SpriteFont fontSmallBold;
        public static SpriteFont fontMedium;
        public static SpriteFont fontMediumBold;
        public static SpriteFont fontLarge;
        public static SpriteFont fontLargeBold;
        public static SpriteFont fontHuge;
        public static SpriteFont fontHugeBold;
		/// <summary>
		/// Each texture from here down is read from a PNG file by LoadGraphics and converted to
		/// premultiplied alpha. UnloadGraphics then calls Dispose on each one with no null check,
		/// so it expects LoadGraphics to have finished without error.
		/// </summary>
		public static Texture2D creatures;
        public static Texture2D items_large;
        public static Texture2D items_small;
        public static Texture2D player;
        public static Texture2D tiles;
        public static Texture2D beards;
        public static Texture2D hair;
        public static Texture2D horns;
        public static Texture2D tattoo;
        public static Texture2D wings;
        public static Texture2D mini_map_tiles;
        public static Texture2D cursor;
        public static Texture2D mini_map;
        public static Texture2D background;
        public static Texture2D inventory;
        public static Texture2D storage_container;
        public static Texture2D equipped_items;
        public static Texture2D debug_bar;
        public static Texture2D player_card;
        public static Texture2D player_card_border;
        public static Texture2D message_box;
        public static Texture2D message_box_border;
        public static Texture2D message_box_small;
        public static Texture2D message_box_border_small;
        public static Texture2D item_menu;
        public static Texture2D item_tooltip;
        public static Texture2D bar_back;
        public static Texture2D mouse_cursor;
        public static Texture2D hover_bar;
        public static Texture2D item_not_allowed;
        public static Texture2D spells;
        public static Texture2D abilities;
        public static Texture2D spell_icons;
        public static Texture2D spellbook;
        public static Texture2D abilities_background;
        public static Texture2D inventory_border;
        public static Texture2D action_bar;
        public static Texture2D ground_inv;
        public static Texture2D projectiles;
        public static Texture2D descension;
        public static Texture2D stat_background;
        public static Texture2D inv_button_selected;
        public static Texture2D inv_button_not_selected;
        public static Texture2D inv_button_hover;
        public static Texture2D stat_button_selected;
        public static Texture2D stat_button_not_selected;
        public static Texture2D stat_button_hover;
        public static Texture2D name_input_inactive;
        public static Texture2D name_input_active;
        public static Texture2D character_creator_background;
        public static Texture2D race_border;
        public static Texture2D menu_button;
        public static Texture2D menu_button_dark;
        public static Texture2D plus_button;
        public static Texture2D plus_button_hover;
        public static Texture2D plus_button_small;
        public static Texture2D plus_button_small_hover;
        public static Texture2D minus_button_small;
        public static Texture2D minus_button_small_hover;
        public static Texture2D one_button_small;
        public static Texture2D one_button_small_hover;
        public static Texture2D five_button_small;
        public static Texture2D five_button_small_hover;
        public static Texture2D max_button_small;
        public static Texture2D max_button_small_hover;
        public static Texture2D crafting_window;
        public static Texture2D crafting_window_selection;
        public static Texture2D recipe_list_border;
        public static Texture2D large_button_selected;
        public static Texture2D large_button_not_selected;
        public static Texture2D large_button_hover;
        public static Texture2D inv_slot;
        public static Texture2D inv_slot_selected;
        public static Texture2D world_image;
        public static Texture2D vegetation_image;
        
        /// <summary>
        /// Initialization for the Graphics class. Sets up rendering. Also loads drawing options from options.ini.
        /// </summary>
        /// <param name="g">Reference to the current game instance.</param>
        public static void Initialize(DescensionGame g)
        {
            // Initialize game graphics
            graphics = new GraphicsDeviceManager(g);

            // Draw options
            try
            {
                // Read the options file
                TextReader tr = new StreamReader("options.ini");
                // Fullscreen
                string build = tr.ReadLine();
                // Each line of options.ini is read in a fixed order, and a fixed-length prefix is
                // cut off before the value is parsed. Here the first 11 characters are dropped and
                // the rest must parse as "true" or "false". If the file is shorter or the text
                // doesn't parse, the exception skips the remaining options.
                build = build.Remove(0, 11);
                full_screen = Convert.ToBoolean(build);
                // Border
                build = tr.ReadLine();
                // The second line has its first 7 characters removed before it is parsed as the
                // border flag.
                build = build.Remove(0, 7);
                show_border = Convert.ToBoolean(build);
                // Resolution
                build = tr.ReadLine();
                // The third and fourth lines hold the width and height, after prefixes of 9 and 10
                // characters are removed. Each one must be an integer, which is then stored in the
                // float vector.
                build = build.Remove(0, 9);
                base_screen_size.X = Convert.ToInt32(build);
                build = tr.ReadLine();
                build = build.Remove(0, 10);
                base_screen_size.Y = Convert.ToInt32(build);
                // The reader is closed only on this path. If an earlier line throws, control goes
                // to the catch with the reader still open.
                tr.Close();

                // Only 1024x768 and 1366x768 pass this check. Note that the 800x600 default is
                // never checked when options.ini is missing or unreadable, because the exception
                // jumps past this test.
                if ((base_screen_size.X == 1024 && base_screen_size.Y == 768) || (base_screen_size.X == 1366 && base_screen_size.Y == 768))
                {
                    //Everything is fine
                }
                else
                {
                    // This message is shown only when the file was read successfully but holds any
                    // other resolution.
                    System.Windows.Forms.MessageBox.Show("Please set resolution to either 1024 x 768 or 1366 x 768 in the options.ini file.");
                    // Exit only asks the game to stop. The rest of Initialize still runs with the
                    // rejected size.
                    g.Exit();
                }
            }

            // The task failed
            catch (Exception e)
            {
                // A missing file or a bad line lands here. Any fields parsed before the failure
                // keep their new values and the rest keep their defaults; for example, a missing
                // file leaves windowed mode at 800x600. Setup then continues with those values.
                ErrorLog.AddError(new Message(DateTime.Now, "Graphics.Initialize(): "), e);
            }

            //Set the graphics values to options file
            graphics.IsFullScreen = full_screen;
            // The back buffer is set to exactly the configured resolution, with no scaling.
            graphics.PreferredBackBufferWidth = (int)Graphics.base_screen_size.X;
            graphics.PreferredBackBufferHeight = (int)Graphics.base_screen_size.Y;
            // The particle renderer gets the device manager as its device service. It can reach
            // the device once that exists, and myRenderer.LoadContent in LoadGraphics relies on
            // this assignment having been made.
            Renderer r = new SpriteBatchRenderer();
            r.GraphicsDeviceService = Graphics.graphics;
            Graphics.myRenderer = r;

            //Initialize global rendering variables
            Global.SCREEN_WIDTH = (int)Graphics.base_screen_size.X;
            // A 260-pixel strip on the right holds the side panels, and the game view takes the
            // rest. For a 1024 width, the game area, equipped items and inventory all start at x =
            // 764; for 1366 they start at 1106.
            Global.GAME_SCREEN_WIDTH = (int)Graphics.base_screen_size.X - 260;
            Global.EQUIPPED_ITEMS_X = (int)Graphics.base_screen_size.X - 260;
            Global.INVENTORY_X = (int)Graphics.base_screen_size.X - 260;
            // Tab buttons are placed relative to the inventory's left edge. At 1024 width this
            // gives inventory 767, spellbook 856 and abilities 764 + 171 + 8 = 943.
            Global.INVENTORY_BUTTON_X = Global.INVENTORY_X + 3;
            Global.SPELLBOOK_BUTTON_X = Global.INVENTORY_X + 92;
            Global.ABILITIES_BUTTON_X = Global.INVENTORY_X + 19 * 9 + 8;
            // Stat and skill buttons follow the same pattern. At 1024 width the offsets 3, 67, 131
            // and 190 + 5 give 767, 831, 895 and 959.
            Global.STAT1_BUTTON_X = Global.INVENTORY_X + 3;
            Global.STAT2_BUTTON_X = Global.INVENTORY_X + 67;
            Global.SKILL1_BUTTON_X = Global.INVENTORY_X + 131;
            Global.SKILL2_BUTTON_X = Global.INVENTORY_X + 19 * 10 + 5;
            // The ground inventory position is set here only for the 1024 width. At 1366 this
            // method leaves both GROUND_INV values as Global already holds them.
            if (Global.SCREEN_WIDTH == 1024)
            {
                Global.GROUND_INV_X = 0;
                Global.GROUND_INV_Y = 493;
            }
            else if (Global.SCREEN_WIDTH == 1366)
            {
            }
            
            //Initialize particle systems
            myEffect = new ParticleEffect();
        }

		/// <summary>
		/// Reads an image file straight into a texture, bypassing the content pipeline. It needs
		/// graphics.GraphicsDevice to exist, so it can only be used after the game has created the
		/// device. The path is relative to the working directory.
		/// </summary>
		private static Texture2D TextureFromFile(string path)
        {
            // FileMode.Open throws if the file is missing. That exception reaches the caller,
            // where the catch in LoadGraphics logs it.
            FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open);
            Texture2D texture = Texture2D.FromStream(Graphics.graphics.GraphicsDevice, fileStream);
            fileStream.Close();
            return texture;
        }

        /// <summary>
        /// Called on game close to dispose of graphics.
        /// </summary>
        public static void UnloadGraphics()
        {
            Graphics.map_test_tile.Dispose();
            Graphics.creatures.Dispose();
            Graphics.items_large.Dispose();
            Graphics.items_small.Dispose();
            Graphics.player.Dispose();
            Graphics.tiles.Dispose();
            Graphics.beards.Dispose();
            Graphics.hair.Dispose();
            Graphics.horns.Dispose();
            Graphics.tattoo.Dispose();
            Graphics.wings.Dispose();
            Graphics.mini_map_tiles.Dispose();
            Graphics.cursor.Dispose();
            Graphics.mini_map.Dispose();
            Graphics.background.Dispose();
            Graphics.inventory.Dispose();
            Graphics.storage_container.Dispose();
            Graphics.equipped_items.Dispose();
            Graphics.debug_bar.Dispose();
            Graphics.player_card.Dispose();
            Graphics.player_card_border.Dispose();
            Graphics.message_box.Dispose();
            Graphics.message_box_border.Dispose();
            Graphics.message_box_small.Dispose();
            Graphics.message_box_border_small.Dispose();
            Graphics.item_menu.Dispose();
            Graphics.item_tooltip.Dispose();
            Graphics.bar_back.Dispose();
            Graphics.hover_bar.Dispose();
            Graphics.item_not_allowed.Dispose();
            Graphics.spells.Dispose();
            Graphics.abilities.Dispose();
            Graphics.spell_icons.Dispose();
            Graphics.spellbook.Dispose();
            Graphics.abilities_background.Dispose();
            Graphics.inventory_border.Dispose();
            Graphics.action_bar.Dispose();
            Graphics.ground_inv.Dispose();
            Graphics.projectiles.Dispose();
            Graphics.descension.Dispose();
            Graphics.stat_background.Dispose();
            Graphics.inv_button_selected.Dispose();
            Graphics.inv_button_not_selected.Dispose();
            Graphics.inv_button_hover.Dispose();
            Graphics.large_button_selected.Dispose();
            Graphics.large_button_not_selected.Dispose();
            Graphics.large_button_hover.Dispose();
            Graphics.stat_button_selected.Dispose();
            Graphics.stat_button_not_selected.Dispose();
            Graphics.stat_button_hover.Dispose();
            Graphics.name_input_active.Dispose();
            Graphics.name_input_inactive.Dispose();
            Graphics.character_creator_background.Dispose();
            Graphics.race_border.Dispose();
            Graphics.menu_button.Dispose();
            Graphics.menu_button_dark.Dispose();
            Graphics.plus_button.Dispose();
            Graphics.plus_button_hover.Dispose();
            Graphics.plus_button_small.Dispose();
            Graphics.plus_button_small_hover.Dispose();
            Graphics.minus_button_small.Dispose();
            Graphics.minus_button_small_hover.Dispose();
            Graphics.one_button_small.Dispose();
            Graphics.one_button_small_hover.Dispose();
            Graphics.five_button_small.Dispose();
            Graphics.five_button_small_hover.Dispose();
            Graphics.max_button_small.Dispose();
            Graphics.max_button_small_hover.Dispose();
            Graphics.inv_slot.Dispose();
            Graphics.inv_slot_selected.Dispose();
            Graphics.crafting_window.Dispose();
            Graphics.crafting_window_selection.Dispose();
            Graphics.recipe_list_border.Dispose();
            Graphics.mouse_cursor.Dispose();
            Graphics.world_image.Dispose();
            Graphics.vegetation_image.Dispose();
        }
        /// <summary>
        /// This extension method scales each pixel's RGB by its alpha in place on the given texture
        /// and returns the same instance. XNA 4's default SpriteBatch alpha blending expects
        /// premultiplied colors, and textures loaded through Texture2D.FromStream are not
        /// premultiplied the way content-pipeline textures are. Calling it twice on one texture
        /// darkens the semitransparent pixels again.
        /// </summary>
        public static Texture2D ConvertToPreMultipliedAlpha(this Texture2D texture)
        {
            // Convert each pixel
            Microsoft.Xna.Framework.Color[] data = new Microsoft.Xna.Framework.Color[texture.Width * texture.Height];
            // Pulls the whole texture into one array of width × height colors. For example, a
            // 32x32 texture gives 1024 entries.
            texture.GetData<Microsoft.Xna.Framework.Color>(data, 0, data.Length);
            for (int index = 0; index < data.Length; index++)
            {
                // ToVector3 gives channels from 0 to 1, which are multiplied by alpha / 255 while
                // alpha itself is kept. Example: (255, 128, 0, 128) has an alpha factor of about
                // 0.502 and becomes about (128, 64, 0, 128). Fully opaque pixels are unchanged,
                // and fully transparent ones become (0, 0, 0, 0).
                data[index] = new Microsoft.Xna.Framework.Color(new Vector4(data[index].ToVector3() * (data[index].A / 255.0f), data[index].A / 255.0f));
            }
            // Push pixels to texture
            texture.SetData<Microsoft.Xna.Framework.Color>(data, 0, data.Length);
            // The texture returned is the same object that was passed in; no copy is made.
            return texture;
        }

        /// <summary>
        /// Load all game graphics.
        /// </summary>
        /// <param name="content">Reference to content manager which contains all graphics.</param>
        public static void LoadGraphics(ContentManager content)
        {
            // Everything loads in one try block. The first failure stops all later loads and
            // leaves those fields null.
            try
            {
                // Effect setup runs in order: load the asset, let it load its own content, then
                // initialise it. myRenderer comes from Initialize; if Initialize hasn't run, the
                // null reference is caught below and nothing else loads.
                myEffect = content.Load<ParticleEffect>("Effects/BasicExplosion"); // Loads an effect from a file
                myEffect.LoadContent(content);
                myEffect.Initialise();
                myRenderer.LoadContent(content);

                // Load fonts
                Graphics.map_test_tile = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/map_test_tile.png"));
                // Font asset names are paths relative to the ContentManager's root directory,
                // without file extensions.
                fontTiny = content.Load<SpriteFont>("Fonts/fontT");
                fontSmall = content.Load<SpriteFont>("Fonts/fontS");
                fontMedium = content.Load<SpriteFont>("Fonts/fontM");
                fontLarge = content.Load<SpriteFont>("Fonts/fontL");
                fontHuge = content.Load<SpriteFont>("Fonts/fontH");
                fontTinyBold = content.Load<SpriteFont>("Fonts/fontTB");
                fontSmallBold = content.Load<SpriteFont>("Fonts/fontSB");
                fontMediumBold = content.Load<SpriteFont>("Fonts/fontMB");
                fontLargeBold = content.Load<SpriteFont>("Fonts/fontLB");
                fontHugeBold = content.Load<SpriteFont>("Fonts/fontHB");

                // Load graphics                
                creatures = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/creatures.png"));
                items_large = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/items_large.png"));
                items_small = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/items_small.png"));
                player = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/player.png"));
                tiles = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/tiles.png"));
                spells = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/spells.png"));
                abilities = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/abilities.png"));
                spell_icons = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/spell_icons.png"));
                beards = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/beards.png"));
                hair = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/hair.png"));
                horns = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/horns.png"));
                tattoo = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/tattoo.png"));
                wings = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/wings.png"));
                mini_map_tiles = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/mini_map_tiles.png"));
                cursor = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/cursor.png"));
                mini_map = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/mini_map.png"));
                background = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/background.png"));
                inventory = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/inventory.png"));
                storage_container = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/storage_container.png"));
                equipped_items = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/equipped_items.png"));
                debug_bar = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/debug_bar.png"));
                player_card = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/player_card.png"));
                player_card_border = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/player_card_border.png"));
                message_box = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/message_box.png"));
                message_box_border = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/message_box_border.png"));
                message_box_small = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/message_box_small.png"));
                message_box_border_small = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/message_box_border_small.png"));
                item_menu = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/item_menu.png"));
                item_tooltip = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/item_tooltip.png"));
                bar_back = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/bar_back.png"));
                hover_bar = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/hover_bar.png"));
                item_not_allowed = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/item_not_allowed.png"));
                spellbook = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/spellbook.png"));
                abilities_background = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/abilities_background.png"));
                inventory_border = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/inventory_border.png"));
                action_bar = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/action_bar.png"));
                ground_inv = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/ground_inv.png"));
                projectiles = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Tiles/projectiles.png"));
                descension = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/descension.png"));
                stat_background = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/stat_background.png"));
                inv_button_selected = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/inv_button_selected.png"));
                inv_button_not_selected = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/inv_button_not_selected.png"));
                inv_button_hover = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/inv_button_hover.png"));
                large_button_selected = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/large_button_selected.png"));
                large_button_not_selected = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/large_button_not_selected.png"));
                large_button_hover = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/large_button_hover.png"));
                stat_button_selected = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/stat_button_selected.png"));
                stat_button_not_selected = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/stat_button_not_selected.png"));
                stat_button_hover = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/stat_button_hover.png"));
                name_input_active = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/name_input_active.png"));
                name_input_inactive = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/name_input_inactive.png"));
                character_creator_background = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/character_creator_background.png"));
                race_border = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/race_border.png"));
                menu_button = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/menu_button.png"));
                menu_button_dark = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/menu_button_dark.png"));
                plus_button = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/plus_button.png"));
                plus_button_hover = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/plus_button_hover.png"));
                plus_button_small = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/plus_button_small.png"));
                plus_button_small_hover = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/plus_button_small_hover.png"));
                minus_button_small = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/minus_button_small.png"));
                minus_button_small_hover = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/minus_button_small_hover.png"));
                one_button_small = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/one_button_small.png"));
                one_button_small_hover = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/one_button_small_hover.png"));
                five_button_small = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/five_button_small.png"));
                five_button_small_hover = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/five_button_small_hover.png"));
                max_button_small = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/max_button_small.png"));
                max_button_small_hover = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/max_button_small_hover.png"));
                inv_slot = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/inv_slot.png"));
                inv_slot_selected = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/inv_slot_selected.png"));
                crafting_window = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/crafting_window.png"));
                crafting_window_selection = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/crafting_window_selection.png"));
                recipe_list_border = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/recipe_list_border.png"));
                mouse_cursor = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/GUI/mouse_cursor.png"));
                // The two background images come from a separate Backgrounds folder. They are the
                // last loads in the sequence, so any earlier failure leaves them null.
                world_image = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Backgrounds/world_image.png"));
                vegetation_image = ConvertToPreMultipliedAlpha(TextureFromFile("Content/Textures/Backgrounds/vegetation_image.png"));
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so the game keeps running with whatever
                // loaded before the failure. Later draws or UnloadGraphics can hit the fields that
                // are still null.
                ErrorLog.AddError(new Message(DateTime.Now, "Graphics.LoadGraphics: "), e);
            }
        }
	}
}
