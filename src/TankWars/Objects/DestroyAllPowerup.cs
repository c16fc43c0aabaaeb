/*
 * A powerup whose action hits every non-player tank in the world and gives the target tank one
 * kill for each of them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using TankWars.Engine;

namespace TankWars.Objects
{
    public class DestroyAllPowerup : Powerup
    {
        internal override void Initialize(ContentManager content, World map)
        {
            base.Initialize(content, map);

            _location.Height = 27;
            _location.Width = 26;

            Source = new Rectangle(33, 0, 26, 27);
        }

        protected override void Action(Tank target)
        {
            foreach (var obj in _world._objects)
            {
                if (obj is Tank)
                {
                    var t = (Tank)obj;
                    // The kill is counted even when the tank has a shield and UnderAttack returns
                    // without destroying it.
                    if (!t.Player) 
                    {
                        t.UnderAttack();
                        target.Kills++;
                    }
                }
            }
        }
    }
}
