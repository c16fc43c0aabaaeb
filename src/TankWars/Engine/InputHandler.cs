/*
 * Keeps the keyboard state from the last two polls, so callers can tell a key that was just
 * pressed from one that is held. Update must run once per frame before any query.
 */
using Microsoft.Xna.Framework.Input;

namespace TankWars.Engine
{
    public class InputHandler
    {
        private KeyboardState _current;
        private KeyboardState _previous;

        public void Update()
        {
            Update(Keyboard.GetState());
        }

        /// <summary>
        /// Lets a caller supply the snapshot instead of polling the keyboard.
        /// </summary>
        public void Update(KeyboardState state)
        {
            // The old current state must move to previous before it is overwritten, or IsNew would
            // compare a state with itself and always be false.
            _previous = _current;
            _current = state;
        }

        public bool IsNew(Keys key)
        {
            // True only on the first poll of a press. A key held across three polls reports true
            // on the first only.
            return _current.IsKeyDown(key) && _previous.IsKeyUp(key);
        }

        public bool IsKeyDown(Keys key)
        {
            return _current.IsKeyDown(key);
        }

        public bool IsKeyUp(Keys key)
        {
            return _current.IsKeyUp(key);
        }

        public bool ModifierPressed()
        {
            return IsKeyDown(Keys.LeftAlt) || IsKeyDown(Keys.RightAlt)
                || IsKeyDown(Keys.LeftControl) || IsKeyDown(Keys.RightControl)
                || IsKeyDown(Keys.LeftShift) || IsKeyDown(Keys.RightShift);
        }
    }
}
