/*
 * Runs an animated intro: tanks fly from random spots into two grid patterns, then scatter and
 * regroup, while a line of text fades in and out. CreateTanks turns each 1 in the two 21-column
 * tables into a tank with a grid target and a random second target. Update advances every tank and
 * swaps the two targets once all of them are done and a wait has run out. _firstDoneComplete is
 * bumped both by fade turnarounds and by every all-done Update, and Draw reads it to pick the
 * text.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using TankWars.Engine;

namespace TankWars.Screens
{
    class IntroScreen2 : ScreenBase
    {
        SpriteBatch _spriteBatch;

        SpriteFont _header;
        SpriteFont _simple;
        SpriteFont _big;

        Texture2D _blueTank;
        Texture2D _redTank;

        TankEntity[] _objects;

        int _firstDoneComplete = 0;

        public override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(ScreenManager.Game.GraphicsDevice); 
            _header = GlobalContent.Load<SpriteFont>(Contents.Fonts.Header); 
            _big = GlobalContent.Load<SpriteFont>(Contents.Fonts.Big); 
            _simple = GlobalContent.Load<SpriteFont>(Contents.Fonts.Simple); 

            _blueTank = GlobalContent.Load<Texture2D>(Contents.Textures.tank_blue);
            _redTank = GlobalContent.Load<Texture2D>(Contents.Textures.tank_red);
            _big = GlobalContent.Load<SpriteFont>(Contents.Fonts.Big);

            CreateTanks();
        }

        /// <summary>
        /// The row width of the two tables below: index i maps to column i % 21 and row i / 21.
        /// </summary>
        int width = 21;

        int[] tank = new int[] {
            0,1,1,1,1,1,0,0,1,1,0,0,1,1,1,0,0,1,0,1,0,
            0,0,0,1,0,0,0,1,0,0,1,0,1,0,0,1,0,1,0,1,0,
            0,0,0,1,0,0,0,1,1,1,1,0,1,0,0,1,0,1,1,0,0,
            0,0,0,1,0,0,0,1,0,0,1,0,1,0,0,1,0,1,0,1,0
        };

        int[] wars = new int[] {
            0,1,0,0,0,1,0,0,1,1,0,0,1,1,1,0,1,1,1,0,0,
            0,1,0,1,0,1,0,1,0,0,1,0,1,0,1,0,1,0,0,0,0,
            0,1,0,1,0,1,0,1,1,1,1,0,1,1,0,0,0,1,1,0,0,
            0,0,1,0,1,0,0,1,0,0,1,0,1,0,1,0,1,1,1,0,0
        };

        Rectangle _source = new Rectangle(0, 0, 29, 24);

        void CreateTanks()
        {
            Viewport viewPort = ScreenManager.Game.GraphicsDevice.Viewport;
            var from = new Vector2(50, 150);

            List<TankEntity> obs = new List<TankEntity>();

            for (int i = 0; i < tank.Length; i++)
            {
                if (tank[i] == 0)
                    continue;

                // Blue tanks start and scatter within the viewport. For example, index 25 is
                // column 4, row 1, so its target is (50 + 116, 150 + 24) = (166, 174).
                obs.Add(new TankEntity()
                {
                    Position = new Vector2(Calc.Rnd.Next(0, viewPort.Width), Calc.Rnd.Next(0, viewPort.Height)),
                    TargetPosition = from + new Vector2((i % width) * _source.Width, (i / width) * _source.Height),
                    Texture = new MovableObjectMapping(_blueTank, 29, 29, 29, 24),
                    SecundTargetPosition = new Vector2(Calc.Rnd.Next(0, viewPort.Width), Calc.Rnd.Next(0, viewPort.Height)),
                    _firstDirection = Calc.Rnd.Next(100) < 50
                });
            }

            from = new Vector2(350, 300);

            for (int i = 0; i < wars.Length; i++)
            {
                if (wars[i] == 0)
                    continue;

                // Red tanks draw their positions from a fixed range starting at -50 instead of
                // from the viewport, so some start off screen.
                obs.Add(new TankEntity()
                {
                    Position = new Vector2(Calc.Rnd.Next(-50, 600), Calc.Rnd.Next(-50, 600)),
                    TargetPosition = from + new Vector2((i % width) * _source.Width, (i / width) * _source.Height),
                    Texture = new MovableObjectMapping(_redTank, 29, 29, 29, 24),
                    SecundTargetPosition = new Vector2(Calc.Rnd.Next(-50, 600), Calc.Rnd.Next(-50, 600)),
                    _firstDirection = Calc.Rnd.Next(100) < 50
                });
            }

            _objects = obs.ToArray();
        }

        int _sleepCount = 500;

        public override void HandleInput(InputHandler inputs)
        {
            if (inputs.IsNew(Keys.Escape) || inputs.IsNew(Keys.Enter))
                LoadMenu();
            else if (inputs.IsNew(Keys.R))
            {
                // Rebuilding gives every tank new random start and second positions.
                CreateTanks();
            }
        }

        int _alphaValue = 1;
        int _fadeIncrement = 3;
        double _fadeDelay = .005;
        /// <summary>
        /// Maps t over d to a percentage. Below 33 it ramps up from b by 2c per point, above 66 it
        /// falls from 255 by 2c per point, and otherwise it returns 255; with b 0, c 3 and d 100, t
        /// 20 gives 120.
        /// </summary>
        static double Fade(double t, double b, double c, double d)
        {
            t /= d;
            t *= 100;

            if (t < 33)
            {
                return b + t * (c * 2);
            }
            if (t > 66)
                return 255 - t * (c * 2);

            return 255;
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.Game.GraphicsDevice.Clear(Color.Black);
            _spriteBatch.Begin();
            for (int i = 0; i < _objects.Length; i++)
            {
                _objects[i].Texture.Draw(_spriteBatch, gameTime, _objects[i].Position);
            }

            var color = Color.FromNonPremultiplied(255, 255, 255, _alphaValue);
            // The first line shows while the counter is below 2, and the prompt shows after that.
            // Because all-done frames also bump the counter, the switch can come before the first
            // fade finishes.
            if (_firstDoneComplete < 2)
                _spriteBatch.DrawString(_header, "Elretix Team presents",
                new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, ScreenManager.GraphicsDevice.Viewport.Height / 2 + 60), color);
            else if (_firstDoneComplete > 1)
            {
                _spriteBatch.DrawString(_simple, "Press Enter to start",
                    new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2 - 50, ScreenManager.GraphicsDevice.Viewport.Height / 2 + 80), color);
            }

            _spriteBatch.End();
        }

        public override void Update(GameTime gameTime, bool active)
        {
            base.Update(gameTime, active);
            // At 60 frames per second each frame exceeds the 5 ms delay, so alpha climbs 3 per
            // frame, from 1 to 256 in 85 frames, then reverses after a 50 ms pause.
            _fadeDelay -= gameTime.ElapsedGameTime.TotalSeconds;
            if (_fadeDelay <= 0)
            {
                _fadeDelay = .005;
                _alphaValue += _fadeIncrement;
                if (_alphaValue >= 255 ||
                    _alphaValue <= 0)
                {
                    _firstDoneComplete++;
                    _fadeIncrement *= -1;
                    _fadeDelay = 0.05;
                }
            }

            bool done = true;
            for (int i = 0; i < _objects.Length; i++)
            {
                // A tank whose Update returns true counts as done and steps its
                // Texture.CurrentState down toward 0; a single false keeps the whole group
                // waiting.
                if (_objects[i].Update(gameTime))
                {
                    if (_objects[i].Texture.CurrentState > 0)
                        _objects[i].Texture.CurrentState--;
                }
                else
                    done = false;
            }

            if (done)
            {
                _firstDoneComplete++;

                // _sleepCount counts Update calls, not time: 500 all-done calls pass before the
                // first swap.
                if (_sleepCount > 0)
                {
                    _sleepCount--;
                }
                else
                {
                    // Swapping each tank's two targets sends the group between the grid and the
                    // random spots. The next wait is 10 calls when the counter is odd and 500 when
                    // it is even.
                    for (int i = 0; i < _objects.Length; i++)
                    {
                        var v = _objects[i].TargetPosition;
                        _objects[i].TargetPosition = _objects[i].SecundTargetPosition;
                        _objects[i].SecundTargetPosition = v;
                    }

                    _sleepCount = _firstDoneComplete % 2 == 1 ? 10 : 500;
                }
            }
        }

        void LoadMenu()
        {
            // Removing this screen before adding the menu leaves the menu in its place.
            ScreenManager.Remove(this);
            ScreenManager.Add(new MenuScreen());
        }
    }
}
