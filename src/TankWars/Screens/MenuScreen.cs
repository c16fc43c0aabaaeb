/*
 * Main menu with five entries, wrap-around Up/Down selection, Enter to open the chosen screen and
 * Escape to exit the game. Each choice removes this menu before adding the next screen, so the
 * menu does not stay beneath it. The list is placed from the viewport size read in LoadContent,
 * while the title and background use fixed positions, and the text is drawn through the jittering
 * batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TankWars.Engine;
using TankWars.Objects;
using Microsoft.Xna.Framework.Input;

namespace TankWars.Screens
{
    class MenuScreen : ScreenBase
    {
        /// <summary>
        /// HandleInput maps indices 0 to 3 to screens by number and any other index to exit, so
        /// reordering or adding entries changes what Enter does.
        /// </summary>
        string[] menuItems = { "Single Player", "Multiplayer", "Help", "Credits", "Exit" };
        int selectedIndex = 0;

        SpriteFont _font;
        SpriteFont _header;
        SpriteFont _section;

        SpriteBatch _spriteBatch;
        Texture2D background;
        VibrationSpriteBatch vspriteBatch;
        Vector2 menuItemOffset;

        #region Constructors

        public MenuScreen()
            : base()
        { }

        #endregion

        #region ScreenBase

        public override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(ScreenManager.Game.GraphicsDevice);
            _font = GlobalContent.Load<SpriteFont>(Contents.Fonts.Simple);
            vspriteBatch = new VibrationSpriteBatch(_spriteBatch);
            _header = GlobalContent.Load<SpriteFont>(Contents.Fonts.Header);
            _section = GlobalContent.Load<SpriteFont>(Contents.Fonts.Section);

            background = GlobalContent.Load<Texture2D>(Contents.Textures.menu_bg);
            Viewport vp = ScreenManager.Game.GraphicsDevice.Viewport;
            // Centres a 200-pixel-wide column a third of the way down. For example, a 1280x720
            // viewport gives (540, 240). It is computed only here, so a resize does not move the
            // list unless LoadContent runs again.
            menuItemOffset = new Vector2((vp.Width - 200) / 2, vp.Height / 3);

        }

        public override void HandleInput(InputHandler inputs)
        {
            // Escape is checked first, so pressing Escape and Enter in the same frame exits the
            // game.
            if (inputs.IsNew(Keys.Escape))
                ScreenManager.Game.Exit();
            else
                if (inputs.IsNew(Keys.Enter))
                {
                    // Enter is ignored while ModifierPressed reports true.
                    if (!inputs.ModifierPressed())
                        if (selectedIndex == 0)
                        {
                            ScreenManager.Remove(this);
                            // Single Player passes 1 and Multiplayer passes 2 to InGameScreen.
                            ScreenManager.Add(new InGameScreen(1));
                        }
                        else
                            if (selectedIndex == 1)
                            {
                                ScreenManager.Remove(this);
                                ScreenManager.Add(new InGameScreen(2));

                            }
                            else
                                if (selectedIndex == 2)
                                {
                                    ScreenManager.Remove(this);
                                    ScreenManager.Add(new HelpScreen());
                                }
                                else
                                    if (selectedIndex == 3)
                                    {
                                        ScreenManager.Remove(this);
                                        ScreenManager.Add(new CreditsScreen());
                                    }
                                    else
                                    {
                                        // Index 4, "Exit", ends the game the same way Escape does.
                                        ScreenManager.Game.Exit();
                                    }
                }
                else
                    if (inputs.IsNew(Keys.Down))
                    {
                        // Down past the last entry wraps to 0, and Up past the first wraps to
                        // index 4.
                        selectedIndex++;
                        if (selectedIndex >= menuItems.Length)
                            selectedIndex = 0;
                    }
                    else
                        if (inputs.IsNew(Keys.Up))
                        {
                            selectedIndex--;
                            if (selectedIndex < 0)
                                selectedIndex = menuItems.Length - 1;
                        }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.Game.GraphicsDevice.Clear(Color.Black);
            vspriteBatch.Begin();

            // Drawn through the plain batch inside the same Begin/End, so the background does not
            // jitter. It is drawn first so the text appears over it.
            _spriteBatch.Draw(background, new Vector2(0, 100), Color.White);
            vspriteBatch.DrawString(_header, "Tank Wars", new Vector2(50, 50), Color.White);

            for (int i = 0; i < menuItems.Length; i++)
                vspriteBatch.DrawString(_section, menuItems[i], new Vector2(50, i * 50) + menuItemOffset, (selectedIndex == i) ? Color.Yellow : Color.White);

            vspriteBatch.End();
        }

        #endregion
    }
}
