/*
 * Shows a frames-per-second readout near the top-right corner as a drawable game component. Draw
 * counts each rendered frame. Update adds up elapsed game time, and once more than a second has
 * built up it publishes the count as the shown rate and starts counting again. LoadContent creates
 * the sprite batch and font and sets the position, so it has to run before the first Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace TankWars
{
    public class FrameRateCounter : DrawableGameComponent
    {
        ContentManager content;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        Vector2 position = new Vector2(10, 10);
        Vector2 shadow_position = new Vector2(11, 11);
        int frameRate = 0;
        int frameCounter = 0;
        TimeSpan elapsedTime = TimeSpan.Zero;

        public FrameRateCounter(Game game) : base(game)
        {
              content = game.Content;
        }

        public override void Update(GameTime gameTime)
        {
            
            elapsedTime += gameTime.ElapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second rather than zeroing keeps the leftover time, so a total
                // of 1.02 s carries 0.02 s into the next window.
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            spriteBatch = new SpriteBatch(GraphicsDevice);
            spriteFont = content.Load<SpriteFont>(Contents.Fonts.Simple);
            Viewport vp =Game.GraphicsDevice.Viewport;
            position =  new Vector2(vp.Width-50,10);
            shadow_position = new Vector2(position.X + 1,position.Y+1);
        }

        public override void Draw(GameTime gameTime)
        {
            frameCounter++;
                       
            string fps = string.Format("fps: " + frameRate);

            spriteBatch.Begin();
            
            spriteBatch.DrawString(spriteFont, fps, shadow_position, Color.Black);
            spriteBatch.DrawString(spriteFont, fps, position, Color.White);

            spriteBatch.End();
        }
    }
}
