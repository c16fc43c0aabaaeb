/*
 * Cuts a sprite sheet into equal frames and draws one selected frame at a time. The constructor
 * builds frame rectangles for a horizontal strip, a vertical strip or a grid, with a fixed gap
 * between frames. SetState picks the frame, either by index or by column and row, and both Draw
 * overloads use that frame.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace TankWars.Engine
{
    public class Texture2DState
    {
        int stateCount;
        int width;
        int height;
        int xcount;
        int ycount;
        int currentState;
        Rectangle[] states;
        Texture2D texture;

        public Texture2DState(Texture2D texture, TextureLayout orientation, int width, int height, int space)
        {

            this.texture = texture;
            this.width = width;
            this.height = height;
            // Integer division drops any partial frame. For example, a 100-pixel-wide texture with
            // 30-pixel frames and 2-pixel spacing gives (100-2)/30 = 3 columns.
            xcount = (texture.Width-space) / width;
            ycount = (texture.Height-space) / height;

            // Horizontal uses only the column count and Vertical only the row count; any other
            // layout value takes the whole grid.
            stateCount = orientation == TextureLayout.Horizontal ? xcount : (orientation == TextureLayout.Vertical ? ycount : xcount * ycount);
            states = new Rectangle[stateCount];

            if (orientation == TextureLayout.Matrix)
            {
                for (int j = 0; j < ycount; j++)
                {
                    for (int i = 0; i < xcount; i++)
                    {
                        // Grid frames are numbered row by row at index j*xcount+i. With width 30
                        // and space 2, column 1 starts at x = 32, and row 2 starts at y =
                        // 2*height+4.
                        states[j*xcount+i] = new Rectangle(i*width+i*space, j*height+j*space, width - 1, height - 1);
                    }
                }
            }
            else
                for (int i = 0; i < stateCount; i++)
                {
                    states[i] = new Rectangle(orientation == TextureLayout.Horizontal ? i * width + i * space : 0,
                            orientation == TextureLayout.Vertical ? i * height + i * space : 0, width - 1, height - 1);
                }

        }

        public int CurrentState
        {
            get { return currentState; }
            set { SetState(value); }
        }

        public int States { get { return stateCount; } }

        public void SetState(int state) {
            // Valid indices run from 0 to States-1. An out-of-range value throws and leaves the
            // current frame unchanged.
            if (state >= stateCount || state < 0)
            {
                throw new ArgumentOutOfRangeException("state");
            }
        
            currentState = state;
        }

        public void SetState(int x, int y)
        {
            // Converts column and row into the row-major index used by the grid layout. Only the
            // combined index is range-checked.
            SetState(y*xcount+x);
        }

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime, Vector2 position)
        {
            spriteBatch.Draw(texture, position, states[CurrentState], Color.White);
        }

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime, Rectangle destination)
        {
            spriteBatch.Draw(texture, destination, states[CurrentState], Color.White);
        }
        
    }
}
