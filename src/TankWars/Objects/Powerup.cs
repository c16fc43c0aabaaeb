/*
 * Base for pickups that act on a player tank. Each frame it scans the world's objects for a player
 * tank that overlaps its bounds, applies the subclass's Action to the first one found, and deletes
 * itself. It draws with a tinted region of the shared powerups texture, and subclasses pick the
 * region and colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TankWars.Engine;

namespace TankWars.Objects
{
    public abstract class Powerup : GameObject
    {
        protected Rectangle Source;
        /// <summary>
        /// The tint stays red unless a subclass changes it.
        /// </summary>
        protected Color c = Color.Red;
        private Texture2D _texture;

        internal override void Initialize(ContentManager content, World world)
        {
            base.Initialize(content, world);
            _texture = content.Load<Texture2D>(Contents.Textures.powerups);
        }

        internal override void Update(GameTime gameTime)
        {
            foreach (var obj in _world._objects)
            {
                var tank = obj as Tank;
                if (tank != null && tank.Player && tank.Location.Intersects(_location))
                {
                    Action(tank);
                    _world.Delete(this);
                    // Returning here means Action runs at most once per pickup, even if several
                    // player tanks overlap it.
                    return;
                }
            }
        }

        internal override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(_texture, _location, Source, c);
        }

        protected abstract void Action(Tank target);
    }
}
