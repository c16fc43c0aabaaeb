/*
 * Plays a one-shot frame animation in the world. Initialize loads the named texture as a sheet of
 * 32x32 frames and splits the total duration evenly across them. Update adds each tick's elapsed
 * time; once a frame's share has passed, it steps to the next frame, or after the last frame it
 * queues the effect for deletion. Draw renders the current frame into the 32x32 location.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TankWars.Engine {
    public class GameEffect : GameObject{
        private string _effectName;//特效文件名
        private int _durationInMillisec;//持续毫秒
        private Texture2DState _skin;
        /// <summary>
        /// Milliseconds per frame, set in Initialize: 600 ms over 6 frames gives 100.
        /// </summary>
        private double _time;//每帧毫秒
        private double _elapsed;

        public GameEffect(string assetName,int durationInMillisec){
            _effectName=assetName;
            _durationInMillisec=durationInMillisec;
        }
        
        internal override void Update(GameTime gameTime){
            _elapsed +=gameTime.ElapsedGameTime.TotalMilliseconds;
            //Time is up
            if (_elapsed >=_time){
                int nextState=_skin.CurrentState+1;
                    if (nextState < _skin.States){
                        _skin.CurrentState=nextState;
                    }else {
                        // Deletion is only queued, so the effect stays in the world's list and
                        // keeps drawing until World.Update processes its removals.
                        _world.Delete(this);
                    }
                // Resetting to zero drops any overshoot, so each frame lasts at least its share,
                // rounded up to whole update ticks.
                _elapsed=0;
            }
        }

        internal override void Initialize(ContentManager content,World map){
            base.Initialize(content, map);
            _skin=new Texture2DState(content.Load<Texture2D>(_effectName), 
                TextureLayout.Horizontal, 32,32,0);
            // The frame sheet must be loaded first, because its frame count divides the duration;
            // the division is done in double, so a duration smaller than the frame count still
            // gives a fractional, nonzero share.
            _time=(double)_durationInMillisec/_skin.States;
            _location.Height=32;
            _location.Width=32;
        }

        internal override void Draw(GameTime gameTime, SpriteBatch spriteBatch){
            //画个位置
            _skin.Draw(spriteBatch, gameTime, _location);
        }

    }
}
