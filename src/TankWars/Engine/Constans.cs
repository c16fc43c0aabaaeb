/*
 * Holds engine-wide constants, here a fixed frame rate of 45.
 */
namespace TankWars.Engine
{
    public static class Constans
    {
        public const float FixedFPS = 45.0f;
    }
}
