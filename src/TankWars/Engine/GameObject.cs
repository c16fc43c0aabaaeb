/*
 * Base for objects placed in the world: a pixel rectangle holds position and size, Initialize
 * stores the World, and Spawn and Delete clear and set the deleted flag for subclasses to build
 * on. The position helpers move only the rectangle's top-left and keep its size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TankWars.Engine
{
    public class GameObject
    {
        protected Rectangle _location;
        protected World _world;

        private bool _isInitialized;
        private bool _isDeleted;

        public Rectangle Location
        {
            get { return _location; }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        public bool IsDeleted
        {
            get { return _isDeleted; }
        }

        internal virtual void Initialize(ContentManager content, World world)
        {
            _world = world;
            _isInitialized = true;
        }

        internal virtual void Update(GameTime gameTime)
        {
        }

        internal virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
        }

        internal virtual void Spawn()
        {
            _isDeleted = false;
        }

        internal virtual void Delete()
        {
            _isDeleted = true;
        }

        public void SetPosition(int x, int y)
        {
            _location.X = x;
            _location.Y = y;
        }

        public void SetCenter(int x, int y)
        {
            // Subtracts half the size, so a 32x32 object centered at (100, 100) gets its top-left
            // at (84, 84).
            SetPosition(x - _location.Width / 2, y - _location.Height / 2);
        }

        public void SetPositionWithTileOffset(int x, int y)
        {
            // Reads _world.MapData, so Initialize must have run first; with 16-pixel tiles, (100,
            // 100) becomes (84, 84).
            SetPosition(x - _world.MapData.TileWidth, y - _world.MapData.TileHeight);
        }
    }
}
