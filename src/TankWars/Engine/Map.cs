/*
 * Declares the Orientation enum with two cases, Horizontal and Vertical.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace TankWars.Engine
{
    public enum Orientation
    {
        Horizontal,
        Vertical
    }
}
