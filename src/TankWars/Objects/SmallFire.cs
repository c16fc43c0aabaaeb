/*
 * A GameEffect built from the boom texture and the value 150, sized 32 by 32 pixels.
 */
using TankWars.Engine;

namespace TankWars.Objects
{
    public class SmallFire : GameEffect
    {
        public SmallFire()
            : base(Contents.Textures.effect_boom, 150)
        {
            _location.Height = 32;
            _location.Width = 32;
        }
    }
}
