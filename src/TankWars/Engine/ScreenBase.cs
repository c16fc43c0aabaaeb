/*
 * Base for game screens driven by a ScreenManager. A screen counts as initialized once Initialize
 * hands it the manager, and only then can GlobalContent reach the game's shared ContentManager.
 * Subclasses must load content, handle input and draw, while unloading, updating and the
 * screen-change notice default to doing nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace TankWars.Engine
{
    abstract class ScreenBase
    {
        private ScreenManager _screenManager;

        public bool IsInitialized
        {
            get { return _screenManager != null; }
        }

        public ScreenManager ScreenManager
        {
            get { return _screenManager; }
        }

        public ContentManager GlobalContent
        {
            // This throws NullReferenceException if it is read before Initialize.
            get { return _screenManager.Game.Content; }
        }

        public void Initialize(ScreenManager screenManager)
        {
            _screenManager = screenManager;
        }

        public abstract void LoadContent();

        public virtual void UnloadContent()
        {
        }

        public virtual void Update(GameTime gameTime, bool active)
        {
        }

        public abstract void HandleInput(InputHandler inputs);

        public abstract void Draw(GameTime gameTime);

        public virtual void ScreenChanged()
        {
        }
    }
}
