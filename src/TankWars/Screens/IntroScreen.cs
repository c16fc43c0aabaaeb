/*
 * Plays a fading intro. First a presenter line fades in and out, then the title fades in and stays
 * solid while a start prompt keeps pulsing. Update drives the fade with a timer and a signed alpha
 * step, _state records the current phase, and Draw picks what to show from that phase. Escape or
 * Enter replaces this screen with the menu at any time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TankWars.Engine;
using Microsoft.Xna.Framework.Input;

namespace TankWars.Screens
{
    class IntroScreen : ScreenBase
    {
        /// <summary>
        /// Used as the text's opacity. The step changes sign each time the value reaches 255 or
        /// above, or 0 or below.
        /// </summary>
        int _alphaValue = 1;
        int _fadeIncrement = 3;
        /// <summary>
        /// Seconds left until the next alpha step. The gap is 0.005 between steps and 0.05 at each
        /// turn.
        /// </summary>
        double _fadeDelay = 0.005;
        string _state = "";


        SpriteBatch _spriteBatch;
        SpriteFont _header, _simple, _big;

        #region Constructors

        public IntroScreen()
            : base()
        {

        }

        #endregion

        #region ScreenBase

        public override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(ScreenManager.Game.GraphicsDevice);

            _header = GlobalContent.Load<SpriteFont>(Contents.Fonts.Header);
            _big = GlobalContent.Load<SpriteFont>(Contents.Fonts.Big);
            _simple = GlobalContent.Load<SpriteFont>(Contents.Fonts.Simple);


        }

        public override void HandleInput(InputHandler inputs)
        {
            if (inputs.IsNew(Keys.Escape) || inputs.IsNew(Keys.Enter))
                LoadMenu();
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.Game.GraphicsDevice.Clear(Color.Black);
            // The same alpha drives whichever text is fading in the current phase.
            Color drawColor = Color.FromNonPremultiplied(255, 255, 255, _alphaValue);
            _spriteBatch.Begin();

            // An empty phase shows the presenter line, "title" shows the fading title, and any
            // other phase shows a solid title with the pulsing prompt.
            if (String.IsNullOrEmpty(_state))
                _spriteBatch.DrawString(_header, "Elretix Team presents", new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - 180, ScreenManager.GraphicsDevice.Viewport.Height / 2 - 20), drawColor);
            else if (_state.Equals("title"))
            {
                _spriteBatch.DrawString(_big, "Tank Wars", new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - 100, ScreenManager.GraphicsDevice.Viewport.Height / 2 - 40), drawColor);
            }
            else
            {
                _spriteBatch.DrawString(_big, "Tank Wars", new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - 100, ScreenManager.GraphicsDevice.Viewport.Height / 2 - 40), Color.White);
                _spriteBatch.DrawString(_simple, "Press Enter to start", new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - 50, ScreenManager.GraphicsDevice.Viewport.Height / 2 + 60), drawColor);
            }
            _spriteBatch.End();
        }

        public override void Update(GameTime gameTime, bool active)
        {
            // Trace: alpha starts at 1 and steps by 3, so it reaches 256 after 85 steps and turns.
            // On the way down it reaches -2 and, with _state still empty, switches to "title".
            // Climbing back to 256 then switches to "waiting".
            _fadeDelay -= gameTime.ElapsedGameTime.TotalSeconds;

            if (_fadeDelay <= 0)
            {
                _fadeDelay = 0.005;
                _alphaValue = _alphaValue + _fadeIncrement;
                // The phase only changes at the bottom turn for the presenter line (alpha < 10)
                // and at the top turn for the title (alpha > 240). In "waiting", the pulse
                // continues indefinitely.
                if (_alphaValue >= 255 || _alphaValue <= 0)
                {
                    if (_alphaValue < 10 && String.IsNullOrEmpty(_state))
                        _state = "title";
                    else if (_alphaValue > 240 && _state.Equals("title"))
                        _state = "waiting";
                    _fadeIncrement = _fadeIncrement * -1;
                    _fadeDelay = 0.05;
                }
            }

            base.Update(gameTime, active);
        }

        #endregion


        private void LoadMenu()
        {
            // Removes itself before adding the menu, so the menu becomes the only screen left.
            ScreenManager.Remove(this);
            ScreenManager.Add(new MenuScreen());
        }

    }
}
