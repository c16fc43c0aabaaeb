using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TankWars.Engine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TankWars.Tests
{
    /// <summary>
    /// The real game with its real content and GraphicsDevice (run under Xvfb), stepped frame by frame.
    /// The games are kept, neither disposed nor collected: disposing one closes MonoGame's sound device
    /// for the whole process, and a game's finalizer run on the GC thread crashes the GL driver.
    /// </summary>
    sealed class GameHarness
    {
        /// <summary>
        /// Same step as the game's TargetElapsedTime, so stepped frames match the real loop.
        /// </summary>
        private static readonly TimeSpan Frame = TimeSpan.FromSeconds(1 / Constans.FixedFPS);

        /// <summary>
        /// Only ever grows, for the reason given above.
        /// </summary>
        private static readonly List<Game> _games = new List<Game>();

        public readonly TankWarsGame Game;
        public readonly ScreenManager Manager;
        private TimeSpan _total;

        public GameHarness()
        {
            // Seeded before the game and its intro screen are built, so random tank positions
            // repeat from run to run.
            Calc.Rnd = new Random(7);
            Game = new TankWarsGame();
            _games.Add(Game);
            // Runs the game's initialization and one frame, so content is loaded and the manager
            // exists.
            Game.RunOneFrame();
            // Single throws unless exactly one ScreenManager is registered.
            Manager = Game.Components.OfType<ScreenManager>().Single();
        }

        public GameTime Time
        {
            // Total time advances only in Step; every frame reports one fixed step as elapsed.
            get { return new GameTime(_total, Frame); }
        }

        public List<ScreenBase> Screens
        {
            // Reads a private field by name; renaming it makes Field throw NullReferenceException.
            get { return Field<List<ScreenBase>>(Manager, "screens"); }
        }

        public ScreenBase Top
        {
            get { return Screens[Screens.Count - 1]; }
        }

        public void Show(ScreenBase screen)
        {
            // Clearing first makes the given screen the only one.
            Manager.Clear();
            Manager.Add(screen);
        }

        /// <summary>
        /// The keys go down on the top screen, then one frame is played
        /// </summary>
        public void Press(params Keys[] keys)
        {
            // The handler sees only these keys down, and only the top screen receives them.
            var input = new InputHandler();
            input.Update(new KeyboardState(keys));
            Top.HandleInput(input);
            Step(1);
        }

        public void Step(int frames)
        {
            for (var i = 0; i < frames; i++)
            {
                _total += Frame;
                // Updates the manager alone; other components and drawing don't run.
                Manager.Update(Time);
            }
        }

        /// <summary>
        /// Plays one frame of the real loop, drawing included
        /// </summary>
        public void Draw()
        {
            Game.RunOneFrame();
        }

        /// <summary>
        /// Draws the screens once, as a frame does, and returns the pixels drawn
        /// </summary>
        public Color[] Capture()
        {
            var device = Game.GraphicsDevice;
            using (var target = new RenderTarget2D(device, device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight))
            {
                device.SetRenderTarget(target);
                Manager.Draw(Time);
                // The target is unbound before it is read back; a bound target can't be read.
                device.SetRenderTarget(null);
                var pixels = new Color[target.Width * target.Height];
                target.GetData(pixels);
                return pixels;
            }
        }

        /// <summary>
        /// Runs the game's own loop: true when it ends at once, as it does after Game.Exit
        /// </summary>
        public bool Exits()
        {
            // The guard exits the game after Limit updates, so Run always returns.
            var guard = new ExitGuard(Game);
            Game.Components.Add(guard);
            Game.Run();
            // Reaching Limit means the guard ended the loop, not the game itself.
            return guard.Updates < ExitGuard.Limit;
        }

        public static T Field<T>(object obj, string name)
        {
            return (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        private class ExitGuard : GameComponent
        {
            public const int Limit = 30;
            public int Updates;

            public ExitGuard(Game game)
                : base(game)
            {
            }

            public override void Update(GameTime gameTime)
            {
                // Exits on the 30th update.
                if (++Updates >= Limit)
                    Game.Exit();
            }
        }
    }
}
