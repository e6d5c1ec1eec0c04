/*
 * Gathers the game's shared definitions in one static class: tile and grid sizes, pixel positions
 * of the screen panels, mutable global flags, one random source, enums, and string and color
 * tables read by enum index. Each name or color array runs parallel to an enum, so entry i
 * describes value i, and any added, removed or reordered member needs the matching array changed
 * the same way. Distance and Random do plain arithmetic. MapToScreen and its X and Y forms turn a
 * map tile into pixels relative to the player's tile, using Map's offsets and tile sizes. After
 * the core enums come alias enums and constant classes that restate the same numeric codes under
 * other names, so values cast between them agree only where an alias points at the core member.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Descension
{
    /// <summary>
    /// Every member is reached as Global.X with no instance. Static field initializers run once, in
    /// the order written, before first use, and the button positions derived from INVENTORY_X and
    /// INVENTORY_Y depend on that order.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// Region size in tiles. WORLD_WIDTH and WORLD_HEIGHT are exactly three times these (768 =
        /// 3 × 256).
        /// </summary>
        public const int REGION_WIDTH = 256;
        public const int REGION_HEIGHT = 256;

        public const int WORLD_WIDTH = 768;
        public const int WORLD_HEIGHT = 768;

        public const int NUM_CAVES_PER_REGION = 6;

        public const int MAX_NUM_PLAYER_LEVELS = 100;

        public const int NUM_LIGHT_COLORS = 12;

        /// <summary>
        /// Tile codes: WALL is 0 and FLOOR is 1, so a freshly zero-filled int array holding these
        /// codes reads as all walls.
        /// </summary>
        public const int WALL = 0;
        public const int FLOOR = 1;

        /// <summary>
        /// IN_VIEW is written 00, which C# reads as decimal 0 because it has no octal literals. All
        /// three values, 0, 200 and 255, fit in a byte.
        /// </summary>
        public const int IN_VIEW = 00;
        public const int EXPLORED = 200;
        public const int UNEXPLORED = 255;

        /// <summary>
        /// The storage grid is 7 × 7 = 49 cells. At 37 pixels per cell (36 plus the one-pixel gap)
        /// it is 259 pixels wide and tall.
        /// </summary>
        public const int STORAGE_CONTAINER_WIDTH = 7;
        public const int STORAGE_CONTAINER_HEIGHT = 7;

        /// <summary>
        /// The inventory grid is 7 × 5 = 35 cells, 259 × 185 pixels at 37 pixels per cell.
        /// </summary>
        public const int INVENTORY_WIDTH = 7;
        public const int INVENTORY_HEIGHT = 5;

        /// <summary>
        /// The equipment grid is 7 × 2 = 14 cells. The SLOT_* points below address it as (column,
        /// row), with columns 0–6 and rows 0–1.
        /// </summary>
        public const int EQUIPPED_ITEMS_WIDTH = 7;
        public const int EQUIPPED_ITEMS_HEIGHT = 2;

        public const int MENU_INVENTORY = 0;
        public const int MENU_STORAGE = 1;

        /// <summary>
        /// X is 0 for both, and the two message box Y positions are 20 pixels apart (568 and 548).
        /// </summary>
        public const int MESSAGE_BOX_X = 0;
        public const int MESSAGE_BOX_Y_FS = 568;
        public const int MESSAGE_BOX_Y_W = 548;

        public const int MAX_NUM_MESSAGES = 500;

        /// <summary>
        /// These are static fields, not consts, so they can be reassigned at run time.
        /// </summary>
        public static int SCREEN_WIDTH = 1366;
        public static int SCREEN_HEIGHT = 768;

        /// <summary>
        /// The game area ends at 1106, which leaves 1366 − 1106 = 260 pixels on the right. That
        /// fits a 7-column grid of 37-pixel cells (259 pixels).
        /// </summary>
        public static int GAME_SCREEN_WIDTH = 1106;
        public static int GAME_SCREEN_HEIGHT = 768;

        /// <summary>
        /// The right-hand panels all start at x = 1106 and stack vertically. Storage covers y 18 to
        /// 18 + 7 × 37 = 277, which is where the equipment grid starts.
        /// </summary>
        public static int STORAGE_CONTAINER_X = 1106;
        public static int STORAGE_CONTAINER_Y = 18;

        /// <summary>
        /// The inventory starts at y 366 and spans 5 × 37 = 185 pixels, down to 551. The stat and
        /// skill buttons start just below it at INVENTORY_Y + 187 = 553.
        /// </summary>
        public static int INVENTORY_X = 1106;
        public static int INVENTORY_Y = 366;

        /// <summary>
        /// Equipment runs from 277 to 277 + 2 × 37 = 351. The tab buttons sit at INVENTORY_Y − 14 =
        /// 352, just above the inventory.
        /// </summary>
        public static int EQUIPPED_ITEMS_X = 1106;
        public static int EQUIPPED_ITEMS_Y = 277;

        /// <summary>
        /// The ground item window spans 900 + 5 cells × 37 = 1085, so it stays left of the panels
        /// at 1106.
        /// </summary>
        public static int GROUND_INV_X = 900;
        public static int GROUND_INV_Y = 692;

        /// <summary>
        /// These are computed once from INVENTORY_X and INVENTORY_Y during static initialization,
        /// which works only because those fields are declared above. Assigning a new INVENTORY_X
        /// later leaves every button where it was. Example: 1106 + 3 gives x 1109, and 366 − 14
        /// gives y 352.
        /// </summary>
        public static int INVENTORY_BUTTON_X = INVENTORY_X + 3;
        public static int INVENTORY_BUTTON_Y = INVENTORY_Y - 14;

        /// <summary>
        /// The three tab buttons share one row, at x offsets 3, 92 and 179 from the inventory's
        /// left edge.
        /// </summary>
        public static int SPELLBOOK_BUTTON_X = INVENTORY_X + 92;
        public static int SPELLBOOK_BUTTON_Y = INVENTORY_Y - 14;

        public static int ABILITIES_BUTTON_X = INVENTORY_X + 179;
        public static int ABILITIES_BUTTON_Y = INVENTORY_Y - 14;

        /// <summary>
        /// The four lower buttons are 64 pixels apart (offsets 3, 67, 131, 195) on row INVENTORY_Y
        /// + 187 = 553.
        /// </summary>
        public static int STAT1_BUTTON_X = INVENTORY_X + 3;
        public static int STAT1_BUTTON_Y = INVENTORY_Y + 187;

        public static int STAT2_BUTTON_X = INVENTORY_X + 67;
        public static int STAT2_BUTTON_Y = INVENTORY_Y + 187;

        public static int SKILL1_BUTTON_X = INVENTORY_X + 131;
        public static int SKILL1_BUTTON_Y = INVENTORY_Y + 187;

        public static int SKILL2_BUTTON_X = INVENTORY_X + 195;
        public static int SKILL2_BUTTON_Y = INVENTORY_Y + 187;

        /// <summary>
        /// These sizes are mutable static ints, unlike the const sizes below.
        /// </summary>
        public static int CREATURE_LIST_SIZE = 500;
        /// <summary>
        /// MATERIAL_LIST_SIZE is a const, so this forward reference gets its compile-time value 50
        /// even though it is declared later. A forward reference to a non-const static field would
        /// read 0 at this point instead. 50 is above NUM_RACES (47).
        /// </summary>
        public static int RACE_LIST_SIZE = MATERIAL_LIST_SIZE;
        public static int SPELL_LIST_SIZE = 100;
        public static int ABILITY_LIST_SIZE = 100;
        public static int RECIPE_LIST_SIZE = 250;

        /// <summary>
        /// As consts, these are fixed at compile time and copied into every place that uses them.
        /// </summary>
        public const int TILE_LIST_SIZE = 1000;
        public const int ITEM_LIST_SIZE = 500;

        public const int ENCHANTS_PLUS_SIZE = 42;
        public const int ENCHANTS_PRE_SIZE = 100;
        public const int ENCHANTS_POST_SIZE = 100;
        public const int MATERIAL_LIST_SIZE = 50;

        public static bool move_player = false;
        public static bool player_auto_move = false;
        public static int player_move_to_x = 0;
        public static int player_move_to_y = 0;

        public const int BUILD_MODE_NONE = 0;
        public const int BUILD_MODE_DIG = 1;
        public const int BUILD_MODE_BUILD_WALL = 2;

        public static bool ready = false;
        public static string loading_string = "";
        public static string loading_string2 = "";

        /// <summary>
        /// One shared generator, created without an explicit seed, so its sequences can't be
        /// replayed from a known seed.
        /// </summary>
        public static System.Random rnd = new System.Random();

        /// <summary>
        /// Returns the Euclidean distance, truncated toward zero by the int cast. (0,0)–(3,4) gives
        /// 5, while (0,0)–(1,1) gives √2 ≈ 1.41, returned as 1. The squares are summed in int
        /// before the square root. For coordinates 0–767 the largest sum is 2 × 767² = 1,176,578.
        /// </summary>
        public static int Distance(int x1, int y1, int x2, int y2)
        {
            int dx = x2 - x1;
            int dy = y2 - y1;
            int squared = dx * dx + dy * dy;
            return (int)Math.Sqrt((double)squared);
        }

        /// <summary>
        /// Both bounds are inclusive: Next excludes its upper bound, so max + 1 is passed, and
        /// Random(1, 6) returns 1 through 6. Equal bounds return that value. When max &lt; min the
        /// call returns max without drawing, so Random(5, 2) is 2.
        /// </summary>
        public static int Random(int min, int max)
        {
            if (max < min)
                return max;

            return rnd.Next(min, max + 1);
        }

        /// <summary>
        /// Subtracting the player's tile and adding Map.offset_x and offset_y places the player's
        /// tile offset_x and offset_y tiles from the top-left, and the result is then scaled by
        /// tile size. Example: a tile two right of and one above the player maps to ((2 + offset_x)
        /// × tile_width, (offset_y − 1) × tile_height). Tiles far enough left or up give negative
        /// pixels. World.player must be set before any call.
        /// </summary>
        public static Vector2 MapToScreen(int x, int y)
        {
            return new Vector2((x - Descension.World.player.LocationX + Map.offset_x) * Map.tile_width, (y - Descension.World.player.LocationY + Map.offset_y) * Map.tile_height);
        }

        /// <summary>
        /// Uses the same X formula as MapToScreen, for callers that need only one axis; the two
        /// must change together.
        /// </summary>
        public static int MapToScreenX(int x)
        {
            return (x - Descension.World.player.LocationX + Map.offset_x) * Map.tile_width;
        }

        /// <summary>
        /// Y counterpart of MapToScreenX, using the same formula as MapToScreen's Y.
        /// </summary>
        public static int MapToScreenY(int y)
        {
            return (y - Descension.World.player.LocationY + Map.offset_y) * Map.tile_height;
        }

        /// <summary>
        /// These are static ints, not consts, so they cannot serve as case labels in a switch.
        /// </summary>
        public static int INV_MODE_ITEMS = 0;
        public static int INV_MODE_SPELLS = 1;
        public static int INV_MODE_ABILITIES = 2;

        public enum MENU_ACTIONS
        {
            Equip,
            Unequip,
            Eat,
            Quaff,
            Scribe,
            Use,
            Drop,
            Destroy,
            Inspect,
            Transfer,
            Throw
        };

        /// <summary>
        /// NUM_DRAG_TYPES is 10, the count of the values before it. DragTypeNames lists those 10 in
        /// the same order.
        /// </summary>
        public enum DRAG_TYPE
        {
            NONE,
            EQUIP,
            INVENTORY,
            SPELL,
            ABILITY,
            ACTION_BAR1,
            ACTION_BAR2,
            GROUND_INV,
            GROUND,
            STORAGE,
            NUM_DRAG_TYPES
        };

        public static string[] DragTypeNames = { "None", "Equip", "Inventory", "Spell", "Ability", "Action Bar 1",
                                                 "Action Bar 2", "Ground Inv", "Ground", "Storage" };

        /// <summary>
        /// NONE is 0, the default value of a field of this type.
        /// </summary>
        public enum ACTION_TYPE
        {
            NONE,
            ACTION_BUTTON_ITEM,
            ACTION_BUTTON_SPELL,
            ACTION_BUTTON_ABILITY
        };

        /// <summary>
        /// Terrain colors; they are static and can be reassigned.
        /// </summary>
        public static Color COLOR_GRASS = Color.Green;
        public static Color COLOR_DARK_GRASS = Color.DarkGreen;
        public static Color COLOR_DRY_GRASS = Color.YellowGreen;
        public static Color COLOR_SAND = Color.Yellow;
        public static Color COLOR_SHALLOW_WATER = Color.DeepSkyBlue;
        public static Color COLOR_WATER = Color.Blue;
        public static Color COLOR_DEEP_WATER = Color.DarkBlue;
        public static Color COLOR_TUNDRA = Color.Snow;
        public static Color COLOR_SNOW = Color.AntiqueWhite;
        public static Color COLOR_SNOW_TREE = Color.MintCream;
        public static Color COLOR_DEC_TREE = Color.ForestGreen;
        public static Color COLOR_EV_TREE = Color.DarkOliveGreen;
        public static Color COLOR_BEACH = Color.Tan;
        public static Color COLOR_TEMP_TREE = Color.Olive;
        public static Color COLOR_TROP_TREE = Color.LawnGreen;
        public static Color COLOR_JUNG_TREE = Color.DarkCyan;
        public static Color COLOR_PALM_TREE = Color.LightSeaGreen;
        public static Color COLOR_CACTUS = Color.OliveDrab;
        public static Color COLOR_DEAD_TREE = Color.Brown;

        /// <summary>
        /// Eight values come before NUM_TRANSITION_TYPES. TransitionTypeNames lists the same eight
        /// in order, NONE included.
        /// </summary>
        public enum TRANSITION_TYPE
        {
            TOWN_TO_REGION,
            TOWN_TO_UNDERGROUND,
            REGION_TO_TOWN,
            UNDERGROUND_TO_TOWN,
            REGION_TO_UNDERGROUND,
            UNDERGROUND_TO_REGION,
            UNDERGROUND_TO_UNDERGROUND,
            NONE,
            NUM_TRANSITION_TYPES
        };

        /// <summary>
        /// DamageTypeNames and DamageTypeColors hold 11 entries each, in this order, so either can
        /// be indexed by any value below NUM_DMG_TYPES. The three physical types share Gray.
        /// </summary>
        public enum DAMAGE_TYPES
        {
            BLUNT,
            SLASH,
            PIERCE,
            ARCANE,
            FIRE,
            LIGHTNING,
            COLD,
            ACID,
            POISON,
            UNHOLY,
            HOLY,
            NUM_DMG_TYPES
        };

        /// <summary>
        /// EffectNames has one entry per value, 52 in all. Values 0–33 (STR_MOD through
        /// HOLY_DMG_MOD) equal the STATS value of the same stat, so FR_MOD and FR are both 19.
        /// HP_REGEN_MOD (47), EN_REGEN_MOD (48) and CRIT (49) do not match STATS HP_REGEN (34),
        /// EN_REGEN (35) and CRIT (36).
        /// </summary>
        public enum EFFECT
        {
            STR_MOD,
            STA_MOD,
            AGI_MOD,
            INT_MOD,
            WIL_MOD,
            PER_MOD,
            LCK_MOD,
            VR_MOD,
            HP_MOD,
            EN_MOD,
            HIT_MOD,
            AS_MOD,
            MIN_DMG_MOD,
            MAX_DMG_MOD,
            AC_MOD,
            DR_MOD,
            MAR_MOD,
            BLK_MOD,
            ARR_MOD,
            FR_MOD,
            LR_MOD,
            CR_MOD,
            AR_MOD,
            PR_MOD,
            UR_MOD,
            HR_MOD,
            MAGIC_DMG_MOD,
            FIRE_DMG_MOD,
            LIGHTNING_DMG_MOD,
            COLD_DMG_MOD,
            ACID_DMG_MOD,
            POISON_DMG_MOD,
            UNHOLY_DMG_MOD,
            HOLY_DMG_MOD,
            MAGIC_DOT,
            FIRE_DOT,
            LIGHTNING_DOT,
            COLD_DOT,
            ACID_DOT,
            POISON_DOT,
            UNHOLY_DOT,
            HOLY_DOT,
            HOT,
            STUN,
            ROOT,
            FLY,
            DISEASE,
            HP_REGEN_MOD,
            EN_REGEN_MOD,
            CRIT,
            BLEED,
            HUN_MOD,
            NUM_EFFECTS
        };

        public static string[] EffectNames = { "Strength Mod", "Stamina Mod", "Agility Mod", "Intellect Mod", "Willpower Mod",
                                               "Perception Mod", "Luck Mod", "Vision Mod", "HP Mod", "En Mod", "HIt Rate Mod",
                                               "Attack Speed Mod", "Min Dmg Mod", "Max Dmg Mod", "Armor Class Mod", "Dmg Red Mod",
                                               "Mag Res Mod", "Block Mod", "ARR Mod", "FR Mod", "LR Mod", "CR Mod", "AR Mod",
                                               "PR Mod", "UR Mod", "HR Mod", "MD Mod", "FD Mod", "LD Mod", "CD Mod", "AD Mod",
                                               "PD Mod", "UD Mod", "HD Mod", "Magic DoT", "Fire DoT", "Lightning DoT", "Cold DoT",
                                               "Acid DoT", "Poison DoT", "Unholy DoT", "Holy DoT", "HoT", "Stun", "Root", "Fly",
                                               "Disease", "HP Regen Mod", "En Regen Mod", "Crit Mod", "Bleed", "Hunger Mod" };

        /// <summary>
        /// NONE is 22 and has its own "None" entry, so WeaponEffectNames holds 23 names and every
        /// value below NUM_WEAPON_EFFECTS indexes it.
        /// </summary>
        public enum WEAPON_EFFECT
        {
            CRIT_BONUS,
            BLEED,
            SPEED_BOOST,
            AC_MOD,
            AC_DEBUFF,
            DR_DEBUFF,
            SKIP_TURN,
            HR_DEBUFF,
            STUN,
            FRONTAL_ATTACK,
            FRONTAL_ATTACK_BLEED,
            FRONTAL_ATTACK_STUN,
            FRONTAL_ATTACK_KNOCKBACK,
            DAMAGE_DEBUFF,
            AE_ATTACK,
            AE_ATTACK_BLEED,
            AE_ATTACK_STUN,
            AE_ATTACK_KNOCKBACK,
            PIERCE_ATTACK_2,
            PIERCE_ATTACK_3,
            KILLING_BLOW,
            KNOCKBACK,
            NONE,
            NUM_WEAPON_EFFECTS
        }

        public static string[] WeaponEffectNames = {"Critical Hit Bonus","Bleed","Speed Boost","AC Mod",
                                                    "AC Debuff","DR Debuff","Skip Turn","HR Debuff","Stun",
                                                    "Frontal Attack","Frontal Attack Bleed","Frontal Attack Stun",
                                                    "Frontal Attack Knockback","Damage Debuff","AE Attack","AE Attack Bleed",
                                                    "AE Attack Stun","AE Attack Knockback","Pierce Attack 2",
                                                    "Pierce Attack 3","Killing Blow","Knockback","None"};

        /// <summary>
        /// DebuffTypeNames holds 12 labels, one for each value before NUM_DEBUFF_TYPES, in the same
        /// order.
        /// </summary>
        public enum DEBUFF_TYPE
        {
            P10_STR,
            P25_STR,
            P50_STR,
            P75_STR,
            P100_STR,
            TO_0,
            TO_1,
            TO_10P,
            TO_25P,
            TO_50P,
            TO_75P,
            BY_AMOUNT,
            NUM_DEBUFF_TYPES
        };

        public static string[] DebuffTypeNames = { "10% of Str","25% of Str","50% of Str","75% of Str","100% of Str",
                                                    "To 0","To 1","To 10%","To 25%","To 50%","To 75%","By Amount" };

        public enum DIFFICULTY
        {
            EASY,
            NORMAL,
            HARD,
            UNBALANCED
        };

        public static bool paused = false;

        /// <summary>
        /// Runs from STARVING (0) to ENGORGED (7). HungerNames and HungerColors have 8 entries each
        /// in this order, so SATISFIED (4) is drawn White.
        /// </summary>
        public enum HUNGER_STATE
        {
            STARVING,
            FAMISHED,
            VERY_HUNGRY,
            HUNGRY,
            SATISFIED,
            FULL,
            VERY_FULL,
            ENGORGED,
            NUM_HUNGER_STATES
        }

        /// <summary>
        /// Alignments holds the three labels before NUM_ALIGNMENTS.
        /// </summary>
        public enum ALIGNMENT
        {
            GOOD,
            NEUTRAL,
            EVIL,
            NUM_ALIGNMENTS
        };

        public static string[] Alignments = { "Good", "Neutral", "Evil" };

        /// <summary>
        /// Sexes holds the three labels before NUM_SEXES, NONE included.
        /// </summary>
        public enum SEX
        {
            FEMALE,
            MALE,
            NONE,
            NUM_SEXES
        };

        public static string[] Sexes = { "Female", "Male", "None" };

        /// <summary>
        /// StatNamesLong and StatNamesShort hold 37 entries each, one per value before NUM_STATS.
        /// For example, MAR (16) is "Magic Resistance" in the long list and "MaR" in the short one.
        /// </summary>
        public enum STATS
        {
            STR,
            STA,
            AGI,
            INT,
            WIL,
            PER,
            LCK,
            VR,
            HP,
            EN,
            HIT,
            AS,
            MIN_DMG,
            MAX_DMG,
            AC,
            DR,
            MAR,
            BLK,
            ARR,
            FR,
            LR,
            CR,
            AR,
            PR,
            UR,
            HR,
            MD,
            FD,
            LD,
            CD,
            AD,
            PD,
            UD,
            HD,
            HP_REGEN,
            EN_REGEN,
            CRIT,
            NUM_STATS
        };

        public static string[] StatNamesLong = { "Strength", "Stamina", "Agiliy", "Intellect", "Willpower",
                                        "Perception", "Luck", "Vision", "Hit Points", "Energy", "Hit Rate",
                                        "Speed", "Minimum Damage", "Maximum Damage", "Armor Class", "Damage Red",
                                        "Magic Resistance", "Block", "Arcane Resistance", "Fire Resistance",
                                        "Lightning Resistance", "Cold Resistance", "Acid Resistance",
                                        "Poison Resistance", "Unholy Resistance", "Holy Resistance",
                                        "Magic Damage", "Fire Damage", "Lightning Damage", "Cold Damage", 
                                        "Acid Damage", "Poison Damage", "Unholy Damage", "Holy Damage",
                                        "HP Regen", "En Regen", "Crit Rate" };

        public static string[] StatNamesShort = { "Str", "Sta", "Agi", "Int", "Wil",
                                        "Per", "Lck", "Vis", "HP", "En", "Hit",
                                        "AS", "Min Dmg", "Max Dmg", "AC", "DR",
                                        "MaR", "Blk", "ArR", "FR",
                                        "LR", "CR", "AR", "PR", "UR", "HR",
                                        "M Dmg", "F Dmg", "L Dmg", "C Dmg", 
                                        "A Dmg", "P Dmg", "U Dmg", "H Dmg",
                                        "HP Regen", "En Regen", "Crit" };

        /// <summary>
        /// SkillNames, SkillNamesShort and SkillImplemented have 39 entries each, NONE (38)
        /// included, and are indexed by these values.
        /// </summary>
        public enum SKILLS
        {
            MELEE, RANGED, UNARMED, BLADE, AXE, MACE, FLAIL, STAFF, POLEARM, THROWN, BOW, CROSSBOW, ARMOR, SHIELDS,
            ACROBATICS, FIRST_AID, SURVIVAL, LEADERSHIP, STEALTH, BARGAINING, DETECTION, DISABLE, SPELLCASTING,
            FIRE_MAGIC, AIR_MAGIC, WATER_MAGIC, EARTH_MAGIC, DARK_MAGIC, LIGHT_MAGIC, ARCANE_MAGIC, MINING,
            GATHERING, WOODWORKING, CRAFTING, ENCHANTING, ALCHEMY, COOKING, ENGINEERING, NONE, NUM_SKILLS
        };

        public static string[] SkillNames = { "Melee", "Ranged", "Unarmed", "Blade", "Axe",
                                            "Mace", "Flail", "Staff", "Polearm", "Thrown",
                                            "Bow", "Crossbow", "Armor", "Shields", "Acrobatics",
                                            "First Aid", "Survival", "Leadership", "Stealth",
                                            "Bargaining", "Detection", "Disable", "Spellcasting",
                                            "Fire Magic", "Air Magic", "Water Magic", "Earth Magic",
                                            "Dark Magic", "Light Magic", "Arcane Magic", "Mining",
                                            "Gathering", "Wood Working", "Crafting", "Enchanting",
                                            "Alchemy", "Cooking", "Engineering", "None" };

        public static string[] SkillNamesShort = { "Melee", "Ranged", "Unarmed", "Blade", "Axe",
                                            "Mace", "Flail", "Staff", "Polearm", "Thrown",
                                            "Bow", "Crossbow", "Armor", "Shields", "Acrobat",
                                            "First Aid", "Survival", "Leader", "Stealth",
                                            "Bargain", "Detect", "Disable", "Spells",
                                            "Fire", "Air", "Water", "Earth",
                                            "Dark", "Light", "Arcane", "Mining",
                                            "Gather", "Wood", "Crafting", "Enchant",
                                            "Alchemy", "Cook", "Engine", "None" };

        /// <summary>
        /// Indexed by SKILLS. The entries that are false are ACROBATICS (14), LEADERSHIP through
        /// SPELLCASTING (17–22) and ENCHANTING through ENGINEERING (34–37); NONE (38) is true. The
        /// blank lines split the list into groups ending at 14, 22, 30 and 38.
        /// </summary>
        public static bool[] SkillImplemented = { true, true, true, true, true, true, true, 
                                                true, true, true, true, true, true, true, false, 
                                                
                                                true, true, false, false, false, false, false, false,
                                                
                                                true, true, true, true, true, true, true, true, 
                                                
                                                true, true, true, false, false, false, false, true};

        /// <summary>
        /// Loot is an alias for COMPONENT (20). It is declared after NUM_ITEM_TYPES but takes an
        /// explicit value, so the count stays 23. When 20 is formatted as a name, either member
        /// name may come out.
        /// </summary>
        public enum ITEM_TYPE
        {
            WEAPON,
            AMMO,
            SHIELD,
            ARMOR,
            HELMET,
            LEGGINGS,
            FOOTGEAR,
            GLOVES,
            CLOAK,
            BELT,
            WRIST,
            NECK,
            RING,
            FOOD,
            POTION,
            SCROLL,
            TOME,
            USABLE,
            QUEST,
            CURRENCY,
            COMPONENT,
            OTHER,
            NONE,
            NUM_ITEM_TYPES,
            Loot = COMPONENT
        };

        /// <summary>
        /// One label per value before NUM_ITEM_TYPES (23); TOME (16) is shown as "Spellbook".
        /// </summary>
        public static string[] ItemTypeNames = { "Weapon", "Ammo", "Shield", "Armor", "Helmet", "Leggings", "Footgear",
                                                "Gloves", "Cloak", "Belt", "Wrist", "Neck", "Ring", "Food", "Potion", "Scroll",
                                                "Spellbook", "Usable", "Quest", "Currency", "Component", "Other", "None" };

        /// <summary>
        /// These label arrays are indexed by WEAPON_STAT, ARMOR_STAT, POTION_STAT, FOOD_STAT and
        /// SCROLL_STAT in turn. Each has as many entries as its enum's count: 11, 5, 6, 3 and 1.
        /// </summary>
        public static string[] WeaponStatNames = {"Hit Rate", "Min Dmg", "Max Dmg", "Speed", "Hands", "Dmg Type", 
                                                  "Range", "Ammo Type", "Projectile", "Crit Rate", "Crit Dmg" };

        public static string[] ArmorStatNames = {"Armor Class", "Dmg Red", "Speed", "Dodge", "Block" };

        public static string[] PotionStatNames = { "Stat", "Min Amount", "Max Amount", "Effect", "Duration", "Damage Type" };

        public static string[] FoodStatNames = { "Hit Points", "Energy", "Hunger" };
        public static string[] ScrollStatNames = { "Spell" };
        
        public static string[] HungerNames = { "Starving", "Famished", "Very Hungry", "Hungry", "Satisfied", "Full", "Very Full", "Engorged" };
        public static Color[] HungerColors = { Color.Red, Color.DarkRed, Color.Brown, Color.Orange, Color.White, Color.DarkGreen, Color.Green, Color.Blue };

        public static string[] DamageTypeNames = { "Blunt", "Slash", "Pierce", "Arcane", "Fire", "Lightning",
                                                    "Cold", "Acid", "Poison", "Unholy", "Holy" };

        public static Color[] DamageTypeColors = { Color.Gray, Color.Gray, Color.Gray, Color.Violet, Color.OrangeRed,
                                                   Color.Cyan, Color.LightBlue, Color.Purple, Color.Green,
                                                   Color.DarkGray, Color.Yellow };

        /// <summary>
        /// Indexed by ENCHANT_TYPE, with 20 entries; CHEST (5) is shown as "Armor".
        /// </summary>
        public static string[] EnchantTypeNames = { "Melee Weapon", "Ranged Weapon", "Thrown Weapon", "Ammo",
                                                            "Shield", "Armor", "Helmet", "Leggings", "Footgear",
                                                            "Gloves", "Cloak", "Belt", "Wrist", "Neck",
                                                            "Ring", "Any", "Any Weapon", "Any Armor",
                                                            "Any Jewelry", "Wand" };

        // to increase or decrease the amount of possible pre or post bonuses, these need to be changed to match each other
        public enum BONUS_TYPE
        {
            STAT,
            SKILL,
            LIGHT,
            SPELL,
            NUM_BONUS_TYPES
        };

        public static string[] BonusTypeNames = { "Stat", "Skill", "Light", "Spell" };

        /// <summary>
        /// Listed clockwise in 45° steps from NORTH, so value × 45 is the compass bearing and
        /// (value + 4) % 8 is the opposite direction. For example, SOUTH_WEST (5) is 225° and its
        /// opposite is NORTH_EAST (1).
        /// </summary>
        public enum DIRECTION
        {
            NORTH,
            NORTH_EAST,
            EAST,
            SOUTH_EAST,
            SOUTH,
            SOUTH_WEST,
            WEST,
            NORTH_WEST
        }

        /// <summary>
        /// Numbering starts at 1, so 0, the default for a field of this type, matches no member.
        /// NUM_ENCHANT_SPELL is 4 although there are three kinds.
        /// </summary>
        public enum ENCHANT_SPELL_TYPE
        {
            ENCHANT_SPELL_ON_HIT = 1,
            ENCHANT_SPELL_ON_USE = 2,
            ENCHANT_SPELL_ALWAYS_ON = 3,
            NUM_ENCHANT_SPELL = 4
        };

        public enum ENCHANT_TYPE
        {
            MELEE_WEAPON,
            RANGED_WEAPON,
            THROWN_WEAPON,
            AMMO,
            SHIELD,
            CHEST,
            HELMET,
            LEGGINGS,
            FOOTGEAR,
            GLOVES,
            CLOAK,
            BELT,
            WRIST,
            NECK,
            RING,
            ANY,
            ANY_WEAPON,
            ANY_ARMOR,
            ANY_JEWELRY,
            WAND,
            NUM_ENCHANT_TYPES
        }

        /// <summary>
        /// Plain and bold alternate, so value / 2 gives the size step (SMALL 0 through HUGE 3) and
        /// value % 2 is 1 for bold. LARGE_BOLD is 5, which gives size 2, bold.
        /// </summary>
        public enum FONT
        {
            SMALL,
            SMALL_BOLD,
            MEDIUM,
            MEDIUM_BOLD,
            LARGE,
            LARGE_BOLD,
            HUGE,
            HUGE_BOLD
        }

        /// <summary>
        /// DUNGEON is 6 here but 1 in UNDERGROUND_TYPE, so casting between these two enums by value
        /// does not match names.
        /// </summary>
        public enum CAVE_TYPE
        {
            LARGE_CAVE,
            SMALL_CAVE, 
            LARGE_HIVE,
            SMALL_HIVE,
            LARGE_WATERY_CAVE,
            SMALL_WATERY_CAVE,
            DUNGEON
        };

        public enum UNDERGROUND_TYPE
        {
            CAVE,
            DUNGEON
        }

        public enum COMBO_TYPE
        {
            NONE,
            STAT,
            SKILL,
            DAMAGE_TYPE,
            EFFECT,
            CREATURE,
            ITEM,
            PRE_ENCHANT,
            MATERIAL,
            POST_ENCHANT
        }

        public enum CURSOR_MODE
        {
            IN_RANGE,
            OUT_OF_RANGE
        }

        /// <summary>
        /// MaterialTypeNames has 9 entries, for NONE through HARD. ITEM_MATERIAL_TYPE.Mixed uses
        /// NUM_MATERIAL_TYPES (9), which is one past the last of them.
        /// </summary>
        public enum MATERIAL_TYPE
        {
            NONE,
            STONE,
            METAL,
            ORE,
            WOOD,
            LEATHER,
            CLOTH,
            DECORATIVE,
            HARD,
            NUM_MATERIAL_TYPES
        };

        public static string[] MaterialTypeNames = { "None", "Stone", "Metal", "Ore", "Wood",
                                                     "Leather", "Cloth", "Decorative", "Hard" };

        /// <summary>
        /// The NPC_ kinds repeat the first seven in the same order, so each NPC value is its plain
        /// counterpart plus 7: AI_AGGRESSIVE is 2 and AI_NPC_AGGRESSIVE is 9. AITypeNames has all
        /// 14 labels.
        /// </summary>
        public enum AI_TYPES
        {
            AI_PASSIVE, AI_ANIMAL, AI_AGGRESSIVE, AI_RANGED_ATTACKER, AI_RANGED_CASTER, AI_MELEE_CASTER, AI_SUPPORT_CASTER,
            AI_NPC_PASSIVE, AI_NPC_ANIMAL, AI_NPC_AGGRESSIVE, AI_NPC_RANGED_ATTACKER, AI_NPC_RANGED_CASTER, AI_NPC_MELEE_CASTER, AI_NPC_SUPPORT_CASTER,
            NUM_AIS
        };

        public static string[] AITypeNames = { "Passive", "Animal", "Aggressive", "Ranged Attacker", "Ranged Caster", "Melee Caster", "Support Caster",
                                            "NPC Passive", "NPC Animal", "NPC Aggressive", "NPC Ranged Attacker", "NPC Ranged Caster", "NPC Melee Caster", "NPC Support Caster" };

        /// <summary>
        /// SpellTargetNames holds the 6 labels before NUM_TARGET_TYPES, in order.
        /// </summary>
        public enum TARGET
        {
            TARGET_SELF,
            TARGET_VISIBLE_ENEMY,
            TARGET_VISIBLE_GROUND,
            TARGET_ANY_GROUND,
            TARGET_ITEM,
            TARGET_BEAM,
            NUM_TARGET_TYPES
        };

        public static string[] SpellTargetNames = { "Self", "Visible Enemy", "Visible Ground", "Any Ground",
                                                    "Item", "Beam" };

        /// <summary>
        /// Values 20–31 come in blocks of four per attack kind, in the order base, ×1.5, ×2, ×3:
        /// melee starts at 20, ranged at 24 and thrown at 28, so a block's start + 3 is its ×3
        /// form. SpellTypeNames has all 32 labels in order.
        /// </summary>
        public enum SPELL_TYPE
        {
            HEAL,
            DAMAGE,
            CURE,
            SUMMON,
            HOT,
            DOT,
            INC_STAT,
            DEC_STAT,
            STUN,
            ROOT,
            KNOCKBACK,
            TELEPORT,
            SUMMON_ITEM,
            FLY,
            ENCHANT_ITEM,
            INC_SKILL,
            DEC_SKILL,
            CURE_POISON,
            CURE_DISEASE,
            REMOVE_CURSE,
            MELEE_ATTACK,
            MELEE_ATTACK_X15,
            MELEE_ATTACK_X2,
            MELEE_ATTACK_X3,
            RANGED_ATTACK,
            RANGED_ATTACK_X15,
            RANGED_ATTACK_X2,
            RANGED_ATTACK_X3,
            THROWN_ATTACK,
            THROWN_ATTACK_X15,
            THROWN_ATTACK_X2,
            THROWN_ATTACK_X3,
            NUM_SPELL_TYPES
        };

        public static string[] SpellTypeNames = { "Heal", "Damage", "Cure", "Summon", "HoT", "DoT",
                                                "Increase Stat", "Decrease Stat", "Stun", "Root", "Knockback", "Teleport", "Summon Item",
                                                "Fly", "Enchant Item", "Increase Skill", "Decrease Skill", "Cure Poison", "Cure Disease", "Remove Curse",
                                                "Melee Attack", "Melee Attack x 1.5", "Melee Attack x 2", "Melee Attack x 3", 
                                                "Ranged Attack", "Ranged Attack x 1.5", "Ranged Attack x 2", "Ranged Attack x 3",
                                                "Thrown Attack", "Thrown Attack x 1.5", "Thrown Attack x 2", "Thrown Attack x 3" };

        public static string[] TransitionTypeNames = { "Town to Region", "Town to Underground", "Region to Town",
                                                     "Underground to Town", "Region to Underground",
                                                     "Underground to Region", "Underground to Underground", "None" };

        public enum NPC_TYPE
        {
            SHOPKEEPER,
            GUARD,
            TRAINER
        }

        /// <summary>
        /// Positions in ItemBase.Stat for weapons; Stat.AttackRange below is RANGE (6).
        /// </summary>
        public enum WEAPON_STAT
        {
            HIT_RATE,
            MIN_DAMAGE,
            MAX_DAMAGE,
            SPEED,
            HANDS,
            DAMAGE_TYPE,
            RANGE,
            AMMO_TYPE,
            PROJECTILE,
            CRIT,
            CRIT_DAMAGE,
            NUM_WEAPON_STATS
        }

        public enum ARMOR_STAT
        {
            ARMOR_CLASS,
            DAMAGE_REDUCTION,
            SPEED,
            DODGE,
            BLOCK,
            NUM_ARMOR_STATS
        }

        public enum POTION_STAT
        {
            STAT,
            MIN_AMT,
            MAX_AMT,
            EFFECT,
            DURATION,
            DAMAGE_TYPE,
            NUM_POTION_STATS
        }

        /// <summary>
        /// STAT_MOD (1) and SWIM (5) have no counterpart in CONSUMABLE_EFFECTS below.
        /// </summary>
        public enum POTION_EFFECT
        {
            HEAL,
            STAT_MOD,
            CURE_POISON,
            CURE_DISEASE,
            FLIGHT,
            SWIM
        }

        public enum FOOD_STAT
        {
            HP,
            EN,
            HUNGER,
            NUM_FOOD_STATS
        }

        public enum SCROLL_STAT
        {
            SPELL,
            NUM_SCROLL_STATS
        }

        /// <summary>
        /// Row 0 holds item types WEAPON (0) to FOOTGEAR (6) and row 1 holds GLOVES (7) to RING
        /// (12), so each slot is (type % 7, type / 7); NECK (11), for example, maps to (4, 1). The
        /// second ring slot at (6, 1) is the one column that no single type maps to. These are
        /// mutable static Points.
        /// </summary>
        public static Point SLOT_WEAPON = new Point(0, 0);
        public static Point SLOT_AMMO = new Point(1, 0);
        public static Point SLOT_SHIELD = new Point(2, 0);
        public static Point SLOT_ARMOR = new Point(3, 0);
        public static Point SLOT_HELMET = new Point(4, 0);
        public static Point SLOT_LEGGINGS = new Point(5, 0);
        public static Point SLOT_FOOTGEAR = new Point(6, 0);

        public static Point SLOT_GLOVES = new Point(0, 1);
        public static Point SLOT_CLOAK = new Point(1, 1);
        public static Point SLOT_BELT = new Point(2, 1);
        public static Point SLOT_ARM = new Point(3, 1);
        public static Point SLOT_NECK = new Point(4, 1);
        public static Point SLOT_RINGL = new Point(5, 1);
        public static Point SLOT_RINGR = new Point(6, 1);

        public enum MAP_TYPE
        {
            TOWN,
            UNDERGROUND,
            OVERWORLD
        }

        public enum GUI_DRAW_MODE
        {
            STATS1,
            STATS2,
            SKILLS1,
            SKILLS2
        }

        /// <summary>
        /// Both arrays hold NUM_LIGHT_COLORS (12) entries and pair by index; entry 5, for example,
        /// is "Aquamarine" with Color.Aquamarine.
        /// </summary>
        public static string[] LightNames = {"Red", "Orange", "Blue", "Yellow", "Purple", "Aquamarine",
                                             "Green", "Green Yellow", "Pink", "Orange Red", "Light Blue", "Gray"};

        public static Color[] LightColors = {Color.Red, Color.Orange, Color.Blue, Color.Yellow, Color.Purple, Color.Aquamarine,
                                             Color.Green, Color.GreenYellow, Color.Pink, Color.OrangeRed, Color.LightBlue, Color.Gray};

        /// <summary>
        /// RarityNames and RarityColors have 5 entries each, from COMMON (Gray) to LEGENDARY
        /// (Orange).
        /// </summary>
        public enum RARITY
        {
            COMMON,
            UNCOMMON,
            RARE,
            EPIC,
            LEGENDARY,
            NUM_RARITIES
        };

        public static string[] RarityNames = { "Common", "Uncommon", "Rare", "Epic", "Legendary" };

        public static Color[] RarityColors = { Color.Gray, Color.Green, Color.DarkCyan, Color.Purple, Color.Orange };

        public enum MOUSE_CURSOR
        {
            SWORD_CURSOR,
            ARROW_CURSOR,
            SPELL_CURSOR,
            POTION_CURSOR,
            FIST_CURSOR,
            PICK_CURSOR,
            HAMMER_CURSOR,
            GATHER_CURSOR,
            CUT_CURSOR
        };

        /// <summary>
        /// HitLocationNames lists the 9 values before NUM_HIT_LOCATIONS, in order.
        /// </summary>
        public enum HIT_LOCATIONS
        {
            HEAD,
            TORSO,
            ARM,
            LEG,
            TAIL,
            WING,
            HAND,
            FOOT,
            LOWER_BODY,
            NUM_HIT_LOCATIONS
        }

        public static string[] HitLocationNames = { "Head", "Torso", "Arm", "Leg", "Tail", "Wing", "Hand", "Foot", "Lower Body" };

        public enum ATTACK_TYPE
        {
            THROWN,
            RANGED,
            MELEE
        }

        public enum EFFECT_ARG_TYPE
        {
            INTEGER,
            SELECTION,
            STRING
        }

        /// <summary>
        /// Values 0–7 name objects that are fired or thrown, and 8–15 follow damage elements; there
        /// are 16 in all.
        /// </summary>
        public enum PROJECTILE_TYPE
        {
            ARROW,
            BOLT,
            BLOWGUN_DART,
            SLING_STONE,
            DART,
            THROWING_KNIFE,
            THROWING_AXE,
            JAVELIN,
            FIRE,
            LIGHTNING,
            ICE,
            POISON,
            ACID,
            UNHOLY,
            HOLY,
            ARCANE,
            NUM_PROJECTILE_TYPES
        }

        /// <summary>
        /// The values run 0–46 in order, so NUM_RACES is 47.
        /// </summary>
        public enum RACE
        {
            HUMAN_NORTH,
            HUMAN_SOUTH,
            HALFLING,
            VALARIAN,
            DWARF_MOUNTAIN,
            DWARF_HILL,
            ELF_WOOD,
            ELF_HIGH,
            ELF_SHADOW,
            NAGA,
            HALF_TROLL,
            HALF_ORK,
            DRACONIAN_FLAME,
            DRACONIAN_CLOUD,
            DRACONIAN_FOREST,
            DRACONIAN_STONE,
            DRACONIAN_NIGHT,
            DRACONIA_SUN,
            LIZARDMAN,
            FAIRYKIN,
            ENTLING,
            SNAKEMAN,
            CENTAUR,
            ARACHNOID,
            KATAINE,
            ILLITHID,
            BEASTMAN,
            FIEND,
            HALF_MINOTAUR,
            SHADE,
            AVIAN,
            MERFOLK,
            ARCHON,
            WARGEN,
            GOBLIN,
            VAMPYRE,
            REVENANT,
            MUMMY,
            SKELETON,
            LICHE,
            KOBOLD,
            ORK,
            BEAST,
            UNDEAD,
            ELEMENTAL,
            INSECT,
            RECPTILE,
            NUM_RACES
        }

        /// <summary>
        /// This holds a five-letter marker word, not "", so string.IsNullOrEmpty does not detect
        /// it; compare against this field instead.
        /// </summary>
        public static string EMPTY_STRING = "empty";

        public enum PRESET_TYPE
        {
            ANY,
            CAVE,
            HIVE,
            DUNGEON,
            CAVE_OR_HIVE,
            WATERY,
            CAVE_HIVE_OR_WATERY,
            VOLCANIC
        }

        public enum SHOP_TYPE
        {
            GENERAL,
            ARMORER,
            WEAPONSMITH,
            SAGE,
            TRAINER,
            CRAFTING
        }

        public enum ITEM_MENU
        {
            MENU_EQUIP,
            MENU_UNEQUIP,
            MENU_EAT,
            MENU_QUAFF,
            MENU_SCRIBE,
            MENU_USE,
            MENU_NORMAL
        }

        /// <summary>
        /// Listed in the same order as the magic skills, so a school's skill is SKILLS.FIRE_MAGIC +
        /// value; Dark (4), for example, maps to DARK_MAGIC (27).
        /// </summary>
        public enum SCHOOL
        {
            Fire,
            Air,
            Water,
            Earth,
            Dark,
            Light,
            Arcane,
            NUM_SCHOOLS
        }

        public enum CRAFTING_CATEGORIES
        {
            Components,
            Weapons,
            Ammo,
            Armor,
            Shield,
            Jewelry,
            Potions,
            Food,
            Scrolls,
            Building,
            Furniture,
            COUNT // this tells how many enums there are without having to change the value every time one is added
        };

        /// <summary>
        /// Item grid cells are ITEM_TILE_SIZE pixels plus a one-pixel gap, and icons sit
        /// ITEM_TILE_OFFSET pixels inside a cell. The ground window is GROUND_INV_WIDTH cells wide.
        /// </summary>
        public const int ITEM_TILE_SIZE = 36;
        public const int ITEM_TILE_OFFSET = 3;
        public const int GROUND_INV_WIDTH = 5;
        public const int MOUSE_SIZE = 32;

        /// <summary>
        /// Item type codes as consts for switch labels; the values are ITEM_TYPE's.
        /// </summary>
        public const int TYPE_WEAPON = (int)ITEM_TYPE.WEAPON, TYPE_AMMO = (int)ITEM_TYPE.AMMO, TYPE_SHIELD = (int)ITEM_TYPE.SHIELD,
            TYPE_ARMOR = (int)ITEM_TYPE.ARMOR, TYPE_HELMET = (int)ITEM_TYPE.HELMET, TYPE_LEGGINGS = (int)ITEM_TYPE.LEGGINGS,
            TYPE_FOOTGEAR = (int)ITEM_TYPE.FOOTGEAR, TYPE_GLOVES = (int)ITEM_TYPE.GLOVES, TYPE_CLOAK = (int)ITEM_TYPE.CLOAK,
            TYPE_BELT = (int)ITEM_TYPE.BELT, TYPE_ARM = (int)ITEM_TYPE.WRIST, TYPE_NECK = (int)ITEM_TYPE.NECK, TYPE_RING = (int)ITEM_TYPE.RING;

        /// <summary>
        /// Rings are the one type that fits two slots, the two ring columns of the second
        /// equipment row, and the last equippable type.
        /// </summary>
        public const int ITEM_2H = TYPE_RING;
        /// <summary>
        /// Plain constants 5 and 6, which are the same column numbers as SLOT_RINGL and SLOT_RINGR
        /// in the equipment grid.
        /// </summary>
        public const int INVENTORY_SLOT_MAINHAND = 5;
        public const int INVENTORY_SLOT_OFFHAND = 6;

        /// <summary>
        /// Weapon through Scroll take positions 0–15, matching ITEM_TYPE WEAPON through SCROLL
        /// under other names: Pants is LEGGINGS, Over is CLOAK, Bracers is WRIST and Amulet is
        /// NECK. Gem jumps to COMPONENT (20).
        /// </summary>
        public enum ITEM_TYPES { Weapon, Ammo, Shield, Armor, Helmet, Pants, Boots, Gloves, Over, Belt, Bracers, Amulet, Ring, Food, Potion, Scroll, Gem = (int)ITEM_TYPE.COMPONENT }
        /// <summary>
        /// Covers POTION_STAT values 0–4; DAMAGE_TYPE (5) has no alias here.
        /// </summary>
        public enum CONSUMABLE_ATTRIBUTES { Stat = (int)POTION_STAT.STAT, Amount1 = (int)POTION_STAT.MIN_AMT, Amount2 = (int)POTION_STAT.MAX_AMT, Effect = (int)POTION_STAT.EFFECT, Duration = (int)POTION_STAT.DURATION }
        /// <summary>
        /// Takes the values 0, 2, 3 and 4; STAT_MOD and SWIM are left out.
        /// </summary>
        public enum CONSUMABLE_EFFECTS { Heal = (int)POTION_EFFECT.HEAL, Cure_Poison = (int)POTION_EFFECT.CURE_POISON, Cure_Disease = (int)POTION_EFFECT.CURE_DISEASE, Flight = (int)POTION_EFFECT.FLIGHT }
        /// <summary>
        /// The values come from FOOD_STAT, so they index FoodStatNames; Amount_Hunger (2), for
        /// example, is "Hunger".
        /// </summary>
        public enum POTION_ATTRIBUTES { Amount_HP = (int)FOOD_STAT.HP, Amount_EN = (int)FOOD_STAT.EN, Amount_Hunger = (int)FOOD_STAT.HUNGER }
        public enum SCROLL_ATTRIBUTES { Spell = (int)SCROLL_STAT.SPELL }
        /// <summary>
        /// Only STAT (0) and SKILL (1) are named; LIGHT and SPELL are absent.
        /// </summary>
        public enum ENCHANT_BONUSES { Stat = (int)BONUS_TYPE.STAT, Skill = (int)BONUS_TYPE.SKILL }
        /// <summary>
        /// Alert equals WEAPON_EFFECT.NONE (22), whose label is "None".
        /// </summary>
        public enum EFFECT_TYPES { Alert = (int)WEAPON_EFFECT.NONE }
        /// <summary>
        /// EnchantPlus is declared later in the namespace, but enum members are constants, so the
        /// order doesn't matter and Common is 1.
        /// </summary>
        public enum ENCH_RNG { Common = (int)EnchantPlus.PlusOne }
        /// <summary>
        /// Metallic is 2, Wood 4 and Leather 5. Mixed is 9, past every real MATERIAL_TYPE value.
        /// </summary>
        public enum ITEM_MATERIAL_TYPE { Metallic = (int)MATERIAL_TYPE.METAL, Leather = (int)MATERIAL_TYPE.LEATHER, Wood = (int)MATERIAL_TYPE.WOOD, Mixed = (int)MATERIAL_TYPE.NUM_MATERIAL_TYPES }
        /// <summary>
        /// Every value is copied from SPELL_TYPE rather than numbered by position; SPELL_T_HEAL is
        /// HOT (4) and SPELL_BLINK is TELEPORT (11).
        /// </summary>
        public enum SpellEffects
        {
            SPELL_HEAL = (int)SPELL_TYPE.HEAL, SPELL_T_HEAL = (int)SPELL_TYPE.HOT, SPELL_BOLT = (int)SPELL_TYPE.DAMAGE, SPELL_T_BOLT = (int)SPELL_TYPE.DOT,
            SPELL_BUFF = (int)SPELL_TYPE.INC_STAT, SPELL_T_DEBUFF = (int)SPELL_TYPE.DEC_STAT, SPELL_STUN = (int)SPELL_TYPE.STUN, SPELL_ROOT = (int)SPELL_TYPE.ROOT,
            SPELL_KNOCK = (int)SPELL_TYPE.KNOCKBACK, SPELL_BLINK = (int)SPELL_TYPE.TELEPORT, SPELL_SUMMON = (int)SPELL_TYPE.SUMMON,
            SPELL_CREATE = (int)SPELL_TYPE.SUMMON_ITEM, SPELL_FLY = (int)SPELL_TYPE.FLY
        }
    }

    /// <summary>
    /// Enchant.Type codes under the names the item generator uses; the values are ENCHANT_TYPE's.
    /// </summary>
    public static class EnchantType
    {
        /// <summary>
        /// These names don't follow ENCHANT_TYPE. Weapon is ANY (15), not ANY_WEAPON (16), which is
        /// MeleeAndRangedWeapon. Armor is CHEST (5), and ShieldAndArmor is ANY_ARMOR (17).
        /// </summary>
        public const int MeleeWeapon = (int)Global.ENCHANT_TYPE.MELEE_WEAPON, RangedWeapon = (int)Global.ENCHANT_TYPE.RANGED_WEAPON,
            Weapon = (int)Global.ENCHANT_TYPE.ANY, MeleeAndRangedWeapon = (int)Global.ENCHANT_TYPE.ANY_WEAPON, Ammo = (int)Global.ENCHANT_TYPE.AMMO,
            Wand = (int)Global.ENCHANT_TYPE.WAND, Shield = (int)Global.ENCHANT_TYPE.SHIELD, Armor = (int)Global.ENCHANT_TYPE.CHEST,
            ShieldAndArmor = (int)Global.ENCHANT_TYPE.ANY_ARMOR, Helmet = (int)Global.ENCHANT_TYPE.HELMET, Leggings = (int)Global.ENCHANT_TYPE.LEGGINGS,
            Footgear = (int)Global.ENCHANT_TYPE.FOOTGEAR, Gloves = (int)Global.ENCHANT_TYPE.GLOVES, Belt = (int)Global.ENCHANT_TYPE.BELT,
            Cloak = (int)Global.ENCHANT_TYPE.CLOAK, Neck = (int)Global.ENCHANT_TYPE.NECK, Ring = (int)Global.ENCHANT_TYPE.RING,
            Jewelry = (int)Global.ENCHANT_TYPE.ANY_JEWELRY;
    }

    /// <summary>
    /// Enchant.Type codes under the enchanting table's names. Bow, Robe, Plate, Leather, Mail and
    /// Book have no ENCHANT_TYPE and take codes past it that no enchant uses.
    /// </summary>
    public enum PrefixTypes
    {
        /// <summary>
        /// Unlike EnchantType, Weapon here is ANY_WEAPON (16) and Armor is ANY_ARMOR (17), while
        /// Physical takes ANY (15). Bow is 20, and the members after it count on from there: Robe
        /// 21, Plate 22, Leather 23, Mail 24, Book 25.
        /// </summary>
        Physical = (int)Global.ENCHANT_TYPE.ANY, Weapon = (int)Global.ENCHANT_TYPE.ANY_WEAPON, MeleeWeapon = (int)Global.ENCHANT_TYPE.MELEE_WEAPON,
        RangedWeapon = (int)Global.ENCHANT_TYPE.RANGED_WEAPON, Wand = (int)Global.ENCHANT_TYPE.WAND, Shield = (int)Global.ENCHANT_TYPE.SHIELD,
        Armor = (int)Global.ENCHANT_TYPE.ANY_ARMOR, Jewelry = (int)Global.ENCHANT_TYPE.ANY_JEWELRY, Cloak = (int)Global.ENCHANT_TYPE.CLOAK,
        Boots = (int)Global.ENCHANT_TYPE.FOOTGEAR, Gloves = (int)Global.ENCHANT_TYPE.GLOVES, Amulet = (int)Global.ENCHANT_TYPE.NECK,
        Ring = (int)Global.ENCHANT_TYPE.RING, Helmet = (int)Global.ENCHANT_TYPE.HELMET,
        Bow = (int)Global.ENCHANT_TYPE.NUM_ENCHANT_TYPES, Robe, Plate, Leather, Mail, Book
    }

    /// <summary>
    /// ItemBase.Type codes under the enchanting table's names; the values are ITEM_TYPE's, and the
    /// body armor kinds are all ARMOR.
    /// </summary>
    public enum ItemTypes
    {
        /// <summary>
        /// Robe, Plate, Leather and Mail all share 3, so a stored 3 can't tell them apart and
        /// formats as any one of them. Book is TOME (16).
        /// </summary>
        Weapon = (int)Global.ITEM_TYPE.WEAPON, Shield = (int)Global.ITEM_TYPE.SHIELD, Helmet = (int)Global.ITEM_TYPE.HELMET, Cloak = (int)Global.ITEM_TYPE.CLOAK,
        Robe = (int)Global.ITEM_TYPE.ARMOR, Boots = (int)Global.ITEM_TYPE.FOOTGEAR, Plate = (int)Global.ITEM_TYPE.ARMOR, Gloves = (int)Global.ITEM_TYPE.GLOVES,
        Leather = (int)Global.ITEM_TYPE.ARMOR, Mail = (int)Global.ITEM_TYPE.ARMOR, Amulet = (int)Global.ITEM_TYPE.NECK, Ring = (int)Global.ITEM_TYPE.RING,
        Book = (int)Global.ITEM_TYPE.TOME
    }

    /// <summary>
    /// Enchanting is 34, and Archery is BOW (10), not RANGED (1).
    /// </summary>
    public enum Skills { Enchanting = (int)Global.SKILLS.ENCHANTING, Archery = (int)Global.SKILLS.BOW }

    /// <summary>
    /// Throwing is THROWN (9).
    /// </summary>
    public enum Skill { Throwing = (int)Global.SKILLS.THROWN }

    /// <summary>
    /// Index of a weapon's range in ItemBase.Stat.
    /// </summary>
    public static class Stat
    {
        /// <summary>
        /// This is 6, and WeaponStatNames[6] is "Range".
        /// </summary>
        public const int AttackRange = (int)Global.WEAPON_STAT.RANGE;
    }

    /// <summary>
    /// Indexes into the plus enchant list: 0 is no plus. Armor adds 11 to them.
    /// </summary>
    public enum EnchantPlus { None, PlusOne, PlusTwo }
}
