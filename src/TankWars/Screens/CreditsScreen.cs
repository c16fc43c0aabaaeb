/*
 * Shows a static credits page in jittering text and returns to the main menu when Escape or Enter
 * is pressed. Every text is placed at a fixed pixel position, not one derived from the viewport
 * size. Going back clears every screen from the manager and then adds a fresh MenuScreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TankWars.Engine;
using Microsoft.Xna.Framework.Input;

namespace TankWars.Screens
{
    class CreditsScreen : ScreenBase
    {
        /// <summary>
        /// Used only through _vspriteBatch on this screen.
        /// </summary>
        SpriteBatch _spriteBatch;
        VibrationSpriteBatch _vspriteBatch;
        SpriteFont _font;
        SpriteFont _header;


        #region Constructors

        public CreditsScreen()
            : base()
        { }

        #endregion

        #region ScreenBase

        public override void LoadContent()
        {
            // Runs when the manager loads content, or straight away in Add once the manager is
            // already initialized.
            _spriteBatch = new SpriteBatch(ScreenManager.Game.GraphicsDevice);
            _vspriteBatch = new VibrationSpriteBatch(_spriteBatch);

            _font = GlobalContent.Load<SpriteFont>(Contents.Fonts.Simple);
            _header = GlobalContent.Load<SpriteFont>(Contents.Fonts.Header);

        }

        public override void HandleInput(InputHandler inputs)
        {
            if (inputs.IsNew(Keys.Escape) || inputs.IsNew(Keys.Enter))
            {
                // Clear unloads this screen together with any others, so afterwards it is neither
                // updated nor drawn. The menu added next loads its content immediately because the
                // manager has already loaded.
                ScreenManager.Clear();
                ScreenManager.Add(new MenuScreen());
            }

        }

        public override void Draw(GameTime gameTime)
        {
            // Clears to black each frame because nothing else paints the background.
            ScreenManager.Game.GraphicsDevice.Clear(Color.Black);

            // Every string goes through the vibrating batch, so the whole page shakes slightly on
            // each frame.
            _vspriteBatch.Begin();
            _vspriteBatch.DrawString(_header, "Programmed by ", new Vector2(130, 80), Color.White);
            _vspriteBatch.DrawString(_font, "Galbedor", new Vector2(190, 105), Color.White);
            _vspriteBatch.DrawString(_font, "Tinker", new Vector2(205, 115), Color.White);
            _vspriteBatch.DrawString(_font, "&", new Vector2(240, 110), Color.White);

            _vspriteBatch.DrawString(_header, "Platform & Tools", new Vector2(30, 230), Color.White);
            _vspriteBatch.DrawString(_font, "XNA framework by Microsoft", new Vector2(70, 260), Color.White);
            _vspriteBatch.DrawString(_font, "Tiled Map Editor (http://www.mapeditor.org/)", new Vector2(50, 280), Color.White);
            _vspriteBatch.DrawString(_font, "TiledLib (TMX Importer by Sam Porter)", new Vector2(80, 300), Color.White);

            _vspriteBatch.DrawString(_header, "Graphics", new Vector2(550, 90), Color.White);
            _vspriteBatch.DrawString(_font, "RPG Maker 2K RTP", new Vector2(570, 120), Color.White);
            _vspriteBatch.DrawString(_font, "Pictoico (Dana Marsh/support@icons.example)", new Vector2(565, 140), Color.White);
            _vspriteBatch.DrawString(_font, "Spritelib (http://sprites.example/portfolio/spritelib.html)", new Vector2(560, 160), Color.White);

            _vspriteBatch.DrawString(_header, "Sounds & Music", new Vector2(30, 600), Color.White);
            _vspriteBatch.DrawString(_font, "Nebula (Erik Dalen) - Cryptogunner", new Vector2(60, 630), Color.White);
            _vspriteBatch.DrawString(_font, "http://www.freesound.org/", new Vector2(50, 650), Color.White);
            _vspriteBatch.DrawString(_font, "", new Vector2(70, 670), Color.White);

            // The "Thanks" section mixes fonts: the two lines use the simple font and the final
            // line uses the header font, each at its own hand-placed position.
            _vspriteBatch.DrawString(_header, "Thanks", new Vector2(350, 400), Color.White);
            _vspriteBatch.DrawString(_font, "for the tutorials to Tile Based Games http://tutorials.example/tbw/index.html", new Vector2(360, 430), Color.White);
            _vspriteBatch.DrawString(_font, "for the life-support system during the development", new Vector2(350, 450), Color.White);
            _vspriteBatch.DrawString(_header, "to our Moms", new Vector2(550, 462), Color.White);


            // The prompt names only ESC, but HandleInput also accepts Enter.
            _vspriteBatch.DrawString(_font, "Press ESC to return", new Vector2(30, 30), Color.White);
            
            _vspriteBatch.End();
        }

        #endregion
    }
}
