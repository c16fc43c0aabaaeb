/*
 * A blue-tinted powerup whose action gives the target tank five seconds of shield protection.
 */
using Microsoft.Xna.Framework;
using TankWars.Engine;

namespace TankWars.Objects
{
    public class ShieldPowerup : Powerup
    {
        internal override void Initialize(Microsoft.Xna.Framework.Content.ContentManager content, TankWars.Engine.World map)
        {
            base.Initialize(content, map);

            _location.Height = 28;
            _location.Width = 27;

            c = Color.Blue;

            Source = new Rectangle(97, 0, 27, 28);
        }

        protected override void Action(Tank target)
        {
            // This assigns the time rather than adding to it, so a new pickup resets any remaining
            // shield to five seconds.
            target.Protected = new System.TimeSpan(0, 0, 5);
        }
    }
}
