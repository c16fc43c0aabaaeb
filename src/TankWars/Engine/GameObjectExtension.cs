/*
 * Computes the straight-line distance between the top-left corners of two objects' Location
 * rectangles, truncated to a whole number.
 */
using System;
using Microsoft.Xna.Framework;

namespace TankWars.Engine
{
    public static class GameObjectExtension 
    {
        public static int Distance(GameObject obj1, GameObject obj2)
        {  
            var rect1 = obj1.Location; 
            var rect2 = obj2.Location; 
            int x = rect1.X - rect2.X; 
            int y = rect1.Y - rect2.Y;
        
            return (int)Math.Sqrt(x*x + y*y);
        }
    }
}
