/*
 * A plain data holder for a named, typed object placed on the map, with its rectangle.
 */
using System;
using Microsoft.Xna.Framework;

namespace TankWars.Engine.Map
{
    public class MapObject{
        public string Name;
        public string Type;
        public Rectangle Location;
    }
}
