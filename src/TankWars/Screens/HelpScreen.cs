/*
 * Draws a static help page listing each player's controls and the four powerup icons with what
 * they do. A fresh Escape or Enter press returns to the menu by clearing the screen stack and
 * adding a new MenuScreen. LoadContent creates the sprite batches, loads the fonts and textures
 * and captures the viewport, and Draw relies on all of these, so LoadContent must run first. Draw
 * clears to black and lays every item out at fixed pixel offsets.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using TankWars.Engine;

namespace TankWars.Screens
{
    class HelpScreen :ScreenBase
    {
        Vector2 btPositon = new Vector2(100, 100);
        static Color upgradeColor = Color.Orange;
        static Color shieldColor = Color.Blue;
        static Color healthColor = Color.Red;
        static Color destroyColor = Color.Red;
        /// <summary>
        /// Source rectangles that pick each icon out of the powerups texture; each icon is drawn
        /// tinted with the matching colour above.
        /// </summary>
        static Rectangle upgrade = new Rectangle(65, 0, 28, 27);
        static Rectangle shield = new Rectangle(97, 0, 27, 28);
        static Rectangle health = new Rectangle(0, 0, 28, 25);
        static Rectangle destroy = new Rectangle(33, 0, 26, 27);

        SpriteFont _font;
        SpriteFont _section;
        SpriteBatch _spriteBatch;
        VibrationSpriteBatch vspriteBatch;
        Viewport view;
        Vector2 ytPosition = new Vector2(500, 100);

        Texture2D blueTank;
        Texture2D yellowTank;
        Texture2D icons;
        public override void HandleInput(TankWars.Engine.InputHandler inputs)
        {
            if(inputs.IsNew(Keys.Escape) || inputs.IsNew(Keys.Enter))
            {
                // Clearing first leaves the new menu as the only screen instead of stacking it
                // over this one.
                ScreenManager.Clear();
                ScreenManager.Add(new MenuScreen());
            }
        }

        public override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(ScreenManager.Game.GraphicsDevice);
            // The wrapper is given the plain batch, so Draw issues its draws through vspriteBatch
            // but calls Begin and End on _spriteBatch.
            vspriteBatch = new VibrationSpriteBatch(_spriteBatch);
            _font = GlobalContent.Load<SpriteFont>(Contents.Fonts.Header);
            _section = GlobalContent.Load<SpriteFont>(Contents.Fonts.Section);
            blueTank = GlobalContent.Load<Texture2D>(Contents.Textures.tank_blue);
            yellowTank = GlobalContent.Load<Texture2D>(Contents.Textures.tank_yellow);
            icons = GlobalContent.Load<Texture2D>(Contents.Textures.powerups);
            // The viewport is read once here, so Draw places the footer and the powerup block
            // using the size at load time.
            view = ScreenManager.Game.GraphicsDevice.Viewport;
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.Game.GraphicsDevice.Clear(Color.Black);
            _spriteBatch.Begin();
            vspriteBatch.DrawString(_font, "Controls", new Vector2(50, 50), Color.White);
            vspriteBatch.DrawString(_font, "Press ESC to menu", new Vector2(50, view.Height - 50), Color.White);
             //blue tank
            
            vspriteBatch.Draw(blueTank, btPositon, new Rectangle(0, 0, 29, 24), Color.White);
            vspriteBatch.DrawString(_section, "Player 1", btPositon  + new Vector2(40, 0), Color.White);
            vspriteBatch.DrawString(_section, "Movement: Arrows", btPositon + new Vector2(40, 50), Color.White);
            vspriteBatch.DrawString(_section, "Action: Right Ctrl", btPositon + new Vector2(40, 70), Color.White);
            //yellow tank
            
            vspriteBatch.Draw(yellowTank, ytPosition, new Rectangle(0, 0, 29, 24), Color.White);
            vspriteBatch.DrawString(_section, "Player 2", ytPosition + new Vector2(40, 0), Color.White);
            vspriteBatch.DrawString(_section, "Movement: W,A,S,D", ytPosition + new Vector2(40, 50), Color.White);
            vspriteBatch.DrawString(_section, "Action: Left Ctrl", ytPosition + new Vector2(40, 70), Color.White);
            //powerups
            Vector2 pPos = new Vector2(50, view.Height / 2 - 50);
            // Traced for a 600-pixel-high viewport: the header is at y 250, then health at (100,
            // 350), upgrade at (100, 450), shield at (500, 350) and destroy at (500, 450).
            vspriteBatch.DrawString(_font, "Powerups", pPos, Color.White);
            pPos.X += 50;
            pPos.Y += 100;
            //red-heart
            
            vspriteBatch.Draw(icons, pPos , health, healthColor);
            vspriteBatch.DrawString(_section, "+1 Healt", pPos + new Vector2(40, 0), Color.White);
            //yellow-upgradd
            pPos.Y += 100;
            vspriteBatch.Draw(icons, pPos, upgrade, upgradeColor);
            vspriteBatch.DrawString(_section, "+1 Upgrade", pPos + new Vector2(40, 0), Color.White);
            vspriteBatch.DrawString(_section, "increment speed", pPos + new Vector2(40, 20), Color.White);
            vspriteBatch.DrawString(_section, "decrement weapon reuse time", pPos + new Vector2(40, 40), Color.White);
            //blue-shiled
            pPos.X = 500;
            // Stepping back up 100 pixels starts the second column level with the health entry.
            pPos.Y -= 100;
            
            vspriteBatch.Draw(icons, pPos , shield, shieldColor);
            vspriteBatch.DrawString(_section, "Protected 5sec", pPos + new Vector2(40, 0), Color.White);
            //red-destroy
            pPos.Y += 100;
            
            vspriteBatch.Draw(icons, pPos , destroy, destroyColor);
            vspriteBatch.DrawString(_section, "Destroy all enemies", pPos + new Vector2(40, 0), Color.White);
            // End closes the Begin opened at the top of Draw, and every draw above falls between
            // them.
            _spriteBatch.End();
        }
    }
}
