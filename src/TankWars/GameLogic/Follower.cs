/*
 * Steers one tank toward a target tank. On each Update it fires when in range, plans a new path
 * only when it has no waypoint or has reached the current one, and then moves along one axis
 * toward that waypoint. The waypoint is kept between updates.
 */
using System;
using Microsoft.Xna.Framework;
using TankWars.Engine;
using TankWars.Objects;

namespace TankWars.GameLogic
{
    public class Follower
    {
        private const int FireDistance = 150;

        public Tank obj;
        public Tank following;

        private World _world;
        private MeshNode _next;

        public Follower(World world, Tank enemy, Tank player)
        {
            _world = world;
            obj = enemy;
            following = player;
        }

        public void Update(GameTime gameTime)
        {
            // With no live target, the tank neither fires nor moves.
            if (following == null || following.IsDeleted)
                return;

            if (GameObjectExtension.Distance(obj, following) < FireDistance)
                obj.Fire(gameTime);

            var location = obj.Location;
            // A waypoint counts as reached when it is closer than one speed step on both axes. At
            // speed 2, an offset of 3 on X means it is not yet reached.
            if (_next == null || (Math.Abs(_next.Location.X - location.X) < obj.CurrentSpeed
                && Math.Abs(_next.Location.Y - location.Y) < obj.CurrentSpeed))
            {
                var path = _world.FindPath(obj, following);
                // The first path node is taken to be the tank's own position, so the second node
                // is the next step. A path with fewer than two nodes leaves no waypoint.
                _next = path.Count > 1 ? path.First.Next.Value : null;
            }
            if (_next == null)
                return;

            var dirX = Math.Sign(_next.Location.X - location.X);
            // X is closed first, and Y moves only once X is aligned, so the tank never moves
            // diagonally.
            var dirY = dirX == 0 ? Math.Sign(_next.Location.Y - location.Y) : 0;
            obj.Move(gameTime, ref dirX, ref dirY);
        }
    }
}
