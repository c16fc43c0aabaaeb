/*
 * A pathfinding node that holds four corner tiles and a grid position. It is passable only when
 * all four tiles are passable, and StepCount measures the Manhattan distance between two nodes'
 * grid positions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TankWars.Engine {
    public class MeshNode{
        public Point Position;
        public Rectangle Location;
        public Tile TopLeft;
        public Tile TopRight;
        public Tile BottomLeft;
        public Tile BottomRight;

        /// <summary>
        /// All four tile references must be set before this is read, since each is dereferenced.
        /// </summary>
        public bool Passable{
            get{
                return TopLeft.Passable
                    && TopRight.Passable
                    && BottomLeft.Passable
                    && BottomRight.Passable;
            }
        }

        /// <summary>
        /// Calculates the number of steps between to mesh nodes
        /// </summary>
        public static int StepCount(MeshNode start, MeshNode end){
            Point e_pos = end.Position;
            Point s_pos = start.Position;

            // Grid steps without diagonals: from (1,2) to (4,0) gives 2 + 3 = 5.
            return Math.Abs(s_pos.Y - e_pos.Y) + Math.Abs(s_pos.X - e_pos.X);
        }

        public override string ToString()
        {
            return "[Passable: " + Passable + " x,y:" + Position.X+","+Position.Y +
                "(["+TopLeft+"]["+TopRight+"]["+BottomLeft+"]["+BottomRight+"])";
        }
    }
}
