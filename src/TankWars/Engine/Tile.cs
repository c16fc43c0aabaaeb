using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TankWars.Engine {
    public class Tile{
        public bool Passable;
        public bool PassOver;
        public bool Destroyable;//砖块，不能通过，子弹要移除
        public Rectangle Location;
        public Point TilePosition;

        //The tile's source on the texture
        public Rectangle TextureSource;
        //The texture to draw
        public Texture2D Texture;

        /// <summary>
        /// Calculates the number of steps between to tiles
        /// </summary>
        public static int StepCount(Tile start,Tile end){
            Point e_pos = end.TilePosition;
            Point s_pos = start.TilePosition;

            return Math.Abs(s_pos.Y - e_pos.Y) + Math.Abs(s_pos.X - e_pos.X);
        }

        public override string ToString()
        {
            // Converts pixel Location to 16-pixel cells, so (48,32) prints "x,y: 3,2"; this can
            // differ from TilePosition.
            return "x,y: " + Location.X / 16 + "," + Location.Y / 16;
        }

    }
}
