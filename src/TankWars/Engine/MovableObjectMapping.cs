/*
 * Cuts a texture into a grid of tw by th cells and keeps one source rectangle per cell, numbered
 * row by row. A current index selects the rectangle that Draw copies to the screen. Integer
 * division drops any partial row or column. Rows 0 and 1 get rectangles ow wide by oh high, while
 * later rows swap the two to oh by ow. CurrentState and SetState reject any index outside 0 to
 * States-1.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TankWars.Engine {
    public class MovableObjectMapping{
        //数量
        private int stateCount;
        //列
        private int xcount;
        //行
        private int ycount;

        private int currentState;
        private Rectangle[] states;
        private Texture2D texture;

        //从贴图找到状态机哪些状态
        public MovableObjectMapping(Texture2D texture,int tw,int th,int ow,int oh){
            this.texture=texture;
            this.xcount=texture.Width/tw;
            this.ycount=texture.Height/th;
            // Total cells: a 64x128 texture with 32x32 cells gives 2 columns, 4 rows, 8 states.
            this.stateCount=xcount*ycount;

            states=new Rectangle[stateCount];
            
            for (int y = 0; y < ycount; y++){
                for (int x = 0; x < xcount; x++){
                    // Index is y*xcount+x; in the 2x4 grid, cell x 1, y 2 is state 5 and gets
                    // Rectangle(32,64,oh,ow), because rows past 1 swap the width and height.
                    states[y * xcount + x]=new Rectangle(x*tw,y*th,y > 1 ? oh : ow,y > 1 ? ow : oh);
                }
            }
        }

        public int CurrentState{
            get { return currentState; }
            set { SetState(value);}
        }

        public int States{ 
            get{
                return stateCount;
            }
        }

        /// <summary>
        /// The setter of CurrentState routes here, so both paths throw ArgumentOutOfRangeException
        /// for a negative index or one at or past States.
        /// </summary>
        public void SetState(int state){
            if(state >= stateCount || state < 0)
                throw new ArgumentOutOfRangeException("state");
            currentState = state;
        }

        public void Draw(SpriteBatch spriteBatch,GameTime gameTime,Vector2 position){
            // The source rectangle is drawn at its own size at the given position.
            spriteBatch.Draw(texture, position, states[CurrentState], Color.White);
        }


        public void Draw(SpriteBatch spriteBatch,GameTime gameTime,Rectangle destination){
            Draw(spriteBatch, gameTime, destination, null);
        }

        public void Draw(SpriteBatch spriteBatch,GameTime gameTime,Rectangle destination,Color? color){
            // A null color draws untinted, with Color.White.
            spriteBatch.Draw(texture, destination, states[CurrentState], color.HasValue ? color.Value : Color.White);
        }
    }
}
