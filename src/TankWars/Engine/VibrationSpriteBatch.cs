/*
 * Wraps a SpriteBatch and shifts each string and sprite by a fresh random offset on every draw
 * call, which makes the output jitter. Begin and End pass straight through, so the wrapped batch
 * can also be drawn to directly between them.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace TankWars.Engine
{
    class VibrationSpriteBatch
    {
        SpriteBatch spriteBatch;
        Random rnd = new Random();

        public VibrationSpriteBatch(SpriteBatch sb)
        {
            spriteBatch = sb;
        }

        public void Begin()
        {
            spriteBatch.Begin();
        }

        public void End()
        {
            spriteBatch.End();
        }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            // Random.Next has an exclusive upper bound, so each axis moves by -1 or 0 pixels.
            spriteBatch.DrawString(font, text, position+new Vector2(rnd.Next(-1,1),rnd.Next(-1,1)), color);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            spriteBatch.Draw(texture, position + new Vector2(rnd.Next(-1, 1), rnd.Next(-1, 1)), color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle source, Color color)
        {
            spriteBatch.Draw(texture, position + new Vector2(rnd.Next(-1, 1), rnd.Next(-1, 1)), source,  color);
        }

    }
}
