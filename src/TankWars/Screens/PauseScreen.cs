/*
 * Shows a dimmed overlay with a two-item pause menu and handles keyboard navigation. Up and Down
 * move the selection with wraparound, Enter acts on it, and Escape closes the screen. Resume and
 * Escape only remove this screen from the manager, while Return to Menu calls ScreenManager.Clear
 * before adding a fresh MenuScreen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using TankWars.Engine;

namespace TankWars.Screens
{
    class PauseScreen : ScreenBase
    {
        SpriteFont _font;
        SpriteFont _header;
        SpriteFont _section;

        SpriteBatch _spriteBatch;
        VibrationSpriteBatch vspriteBatch;

        string[] menuItems = new string[] { "Resume", "Return to Menu" };
        Texture2D texture;
        Vector2 menuItemOffset;
        int selectedIndex = 0;

        public override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(ScreenManager.Game.GraphicsDevice);
            _font = GlobalContent.Load<SpriteFont>(Contents.Fonts.Simple);
            vspriteBatch = new VibrationSpriteBatch(_spriteBatch);
            _header = GlobalContent.Load<SpriteFont>(Contents.Fonts.Header);
            _section = GlobalContent.Load<SpriteFont>(Contents.Fonts.Section);
            texture = GlobalContent.Load<Texture2D>(Contents.Textures.node);

            Viewport viewPort = ScreenManager.Game.GraphicsDevice.Viewport;

            // Centers a 200-pixel-wide column and starts it 100 pixels above the middle; an
            // 800x600 viewport gives (300, 200).
            menuItemOffset = new Vector2((viewPort.Width - 200) / 2, viewPort.Height / 2 - 100);
        }

        public override void HandleInput(InputHandler inputs)
        {
            if (inputs.IsNew(Keys.Enter))
            {
                if (selectedIndex == 0)
                {
                    ScreenManager.Remove(this);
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
                // Moving past either end wraps, so Down on the last item selects the first.
                if (selectedIndex >= menuItems.Length)
                    selectedIndex = 0;
            }
            else if (inputs.IsNew(Keys.Up))
            {
                selectedIndex--;
                if (selectedIndex < 0)
                    selectedIndex = menuItems.Length - 1;
            }
            else if (inputs.IsNew(Keys.Escape))
            {
                ScreenManager.Remove(this);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            vspriteBatch.Begin();

            Viewport viewPort = ScreenManager.Game.GraphicsDevice.Viewport;
            // The node texture is stretched over the whole viewport in black at alpha 127, about
            // half, which darkens whatever is already in the frame before the menu text is drawn.
            _spriteBatch.Draw(texture, viewPort.Bounds, Color.FromNonPremultiplied(0, 0, 0, 127));

            vspriteBatch.DrawString(_header, "Pause", new Vector2(50, 50), Color.White);
            for (int i = 0; i < menuItems.Length; i++)
            {
                // Items sit 50 pixels apart below the offset, and the selected item is drawn in
                // yellow.
                vspriteBatch.DrawString(_section, menuItems[i],
                    new Vector2(50, i * 50) + menuItemOffset,
                    selectedIndex == i ? Color.Yellow : Color.White);
            }

            vspriteBatch.End();
        }
    }
}
