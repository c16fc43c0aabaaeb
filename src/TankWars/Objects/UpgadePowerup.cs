/*
 * Orange pickup that raises a player tank's upgrade level by one, up to the last index of
 * Tank.ReloadTimes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using TankWars.Engine;

namespace TankWars.Objects
{
    public class UpgadePowerup : Powerup
    {
        internal override void Initialize(ContentManager content, World map)
        {
            base.Initialize(content, map);

            // These values are set after base.Initialize and match the source rectangle's size.
            _location.Height = 27;
            _location.Width = 28;

            c = Color.Orange;

            Source = new Rectangle(65, 0, 28, 27);
        }

        protected override void Action(Tank target)
        {
            // With a ReloadTimes length of 3, levels 0 and 1 go up by one, and level 2 stays where
            // it is.
            if (target.UpgradeLevel < Tank.ReloadTimes.Length - 1)
                target.UpgradeLevel++;
        }
    }
}
