/*
 * Shows a game-over overlay with an optional winner line and a two-item menu. HandleInput moves
 * the highlighted item with Up and Down, wrapping at both ends. On Enter it calls
 * ScreenManager.Clear and then adds either a new game with the same player count or the main menu.
 * A winner number of 0 shows no winner line.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TankWars.Engine;

namespace TankWars.Screens
{
    class GameOverScreen : ScreenBase
    {
        SpriteFont _font;
        SpriteFont _header;
        SpriteFont _section;
        SpriteBatch _spriteBatch;
        VibrationSpriteBatch vspriteBatch;
        Texture2D texture;
        private string[] menuItems = new string[] { "Restart", "Return to Menu" };
        private int selectedIndex = 0;
        private Vector2 menuItemOffset;
        private int players;
        /// <summary>
        /// One-based index of the winning player, where 0 means nobody won.
        /// </summary>
        private int winer;

        public GameOverScreen(int players, int winer)
        {
            this.players = players;
            this.winer = winer;
        }

        public override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(ScreenManager.Game.GraphicsDevice);
            _font = GlobalContent.Load<SpriteFont>(Contents.Fonts.Simple);
            vspriteBatch = new VibrationSpriteBatch(_spriteBatch);
            _header = GlobalContent.Load<SpriteFont>(Contents.Fonts.Header);
            _section = GlobalContent.Load<SpriteFont>(Contents.Fonts.Section);
            texture = GlobalContent.Load<Texture2D>(Contents.Textures.node);

            var viewPort = ScreenManager.Game.GraphicsDevice.Viewport;
            // Menu anchor. On an 800×600 viewport this is (300, 200), and Draw places item i at
            // (350, 200 + 50·i).
            menuItemOffset = new Vector2((viewPort.Width - 200) / 2, (viewPort.Height / 2) - 100);
        }

        public override void HandleInput(InputHandler inputs)
        {
            if (inputs.IsNew(Keys.Enter))
            {
                // Restart reuses the player count this screen was created with.
                if (selectedIndex == 0)
                {
                    ScreenManager.Clear();
                    ScreenManager.Add(new InGameScreen(players));
                }
                else if (selectedIndex == 1)
                {
                    ScreenManager.Clear();
                    ScreenManager.Add(new MenuScreen());
                }
            }
            else if (inputs.IsNew(Keys.Down))
            {
                selectedIndex++;
                // Wraps from the last item back to the first.
                if (selectedIndex >= menuItems.Length) selectedIndex = 0;
            }
            else if (inputs.IsNew(Keys.Up))
            {
                selectedIndex--;
                if (selectedIndex < 0) selectedIndex = menuItems.Length - 1;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            vspriteBatch.Begin();

            var viewport = ScreenManager.Game.GraphicsDevice.Viewport;
            // A half-transparent black fill over the whole viewport darkens the frame behind the
            // text.
            _spriteBatch.Draw(texture, viewport.Bounds, Color.FromNonPremultiplied(0, 0, 0, 127));
            vspriteBatch.DrawString(_header, "Game Over", new Vector2(50, 50), Color.White);

            if (winer > 0)
            {
                var t = "Player " + winer + " wins!";
                var measureText = _header.MeasureString(t);
                // Centred horizontally using the measured text width, 100 px above one third of
                // the screen height.
                vspriteBatch.DrawString(_header, t, new Vector2((viewport.Width - measureText.X) / 2, (viewport.Height / 3) - 100), Color.Red);
            }

            for (var i = 0; i < menuItems.Length; i++)
            {
                // The selected item is drawn yellow and the others white.
                vspriteBatch.DrawString(_section, menuItems[i], new Vector2(50, i * 50) + menuItemOffset, selectedIndex == i ? Color.Yellow : Color.White);
            }

            vspriteBatch.End();
        }
    }
}
