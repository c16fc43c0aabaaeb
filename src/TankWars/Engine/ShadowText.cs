/*
 * Draws white text over a black copy shifted one pixel right and down, which gives a drop shadow.
 * LoadContent must load the font before WriteText is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TankWars.Engine
{
    public class ShadowText
    {
        private string _assetName;
        private SpriteFont _spriteFont;
        private Vector2 _offset = new Vector2(1, 1);

        public ShadowText(string assetName)
        {
            _assetName = assetName;
        }

        public void LoadContent(ContentManager content)
        {
            _spriteFont = content.Load<SpriteFont>(_assetName);
        }

        public void WriteText(SpriteBatch spriteBatch, Vector2 position, string text)
        {
            // The shadow is drawn first so that the white pass covers it.
            spriteBatch.DrawString(_spriteFont, text, position + _offset, Color.Black);
            spriteBatch.DrawString(_spriteFont, text, position, Color.White);
        }
    }
}
