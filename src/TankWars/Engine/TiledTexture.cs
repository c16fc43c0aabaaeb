/*
 * Declares the TextureLayout enum with three cases: Horizontal, Vertical and Matrix.
 */
using Microsoft.Xna.Framework.Graphics;

namespace TankWars.Engine
{
    public enum TextureLayout
    {
        Horizontal,
        Vertical,
        Matrix
    }
}
