/*
 * A power-up that gives the tank it is applied to one extra life, shown as a 28 by 25 pixel sprite
 * taken from the top-left corner of its texture.
 */
using System;
using Microsoft.Xna.Framework.Content;
using TankWars.Engine;
using Microsoft.Xna.Framework;

namespace TankWars.Objects
{
    public class HealtPowerup:Powerup
    {
        internal override void Initialize(Microsoft.Xna.Framework.Content.ContentManager content, World map)
        {
            base.Initialize(content, map);
            _location.Height = 25;
            _location.Width = 28;
            this.Source = new Rectangle(0, 0, 28, 25);
        }

        protected override void Action(Tank target)
        {
            // No upper limit on lives is applied here.
            target.Lifes++;
        }
    }
}
