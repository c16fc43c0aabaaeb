/*
 * Groups the asset names the game loads as string fields in nested static classes, one class per
 * asset kind: audio, data, fonts and textures. Screens pass these strings to
 * GlobalContent.Load<T>, so each name is written once here instead of as a literal at every load.
 * The fields are public static but not const or readonly, so any code can reassign one at run
 * time, and later loads then use the new name.
 */
namespace TankWars
{
    public static class Contents
    {
        public static class Audios
        {
            public static string alapjarat = "alapjarat";
            public static string bomb2 = "bomb2";
            public static string boom = "boom";
            public static string boom_wall = "boom_wall";
            public static string mozgas = "mozgas";
        }
        public static class Datas
        {
            public static string default0 = "default0";
        }
        public static class Fonts
        {
            public static string Header = "Header";
            public static string Section = "Section";
            public static string Simple = "Simple";
            /// <summary>
            /// Big is the one field whose string differs from its own name; renaming the field does
            /// not change the asset it loads.
            /// </summary>
            public static string Big = "BigBoy";
        }
        /// <summary>
        /// IntroScreen2 loads tank_blue and tank_red from this group, and PauseScreen loads node as
        /// a full-screen overlay.
        /// </summary>
        public static class Textures
        {
            public static string bblock = "bblock";
            public static string bullets = "bullets";
            public static string down = "down";
            public static string effect_boom = "effect_boom";
            public static string enter = "enter";
            public static string esc = "esc";
            public static string icons = "icons";
            public static string left = "left";
            public static string level2 = "level2";
            public static string menu_bg = "menu_bg";
            public static string node = "node";
            public static string node_block = "node_block";
            public static string powerups = "powerups";
            public static string right = "right";
            public static string space = "space";
            public static string tank_blue = "tank_blue";
            public static string tank_cyan = "tank_cyan";
            public static string tank_gray = "tank_gray";
            public static string tank_green = "tank_green";
            public static string tank_orange = "tank_orange";
            public static string tank_pink = "tank_pink";
            public static string tank_purple = "tank_purple";
            public static string tank_red = "tank_red";
            public static string tank_yellow = "tank_yellow";
            public static string up = "up";
            public static string way = "way";
        }
    }
}
