/*
 * Holds a replaceable shared random generator and a float clamp that defers to MathHelper.Clamp.
 */
using System;
using Microsoft.Xna.Framework;

namespace TankWars.Engine
{
    public static class Calc
    {
        public static Random Rnd = new Random();

        public static float Clamp(float value, float min, float max)
        {
            return MathHelper.Clamp(value, min, max);
        }
    }
}
