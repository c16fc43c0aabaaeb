/*
 * Keeps an ordered list of screens and drives them from the game loop. Update walks the list from
 * the last added screen down, and Draw walks it from the first added up, so later screens paint
 * over earlier ones. Only the topmost screen handles input and is told it is active each frame.
 * Screens added before LoadContent runs load their content there; screens added afterwards load at
 * once in Add, and Remove unloads them. Window resizes are forwarded to every screen through
 * ChangeScreenResolution.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace TankWars.Engine
{

    class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// Becomes true once LoadContent has run. From then on, Add loads a new screen's content
        /// itself instead of waiting for LoadContent.
        /// </summary>
        bool initialized = false;
        List<ScreenBase> screens = new List<ScreenBase>();
        InputHandler inputs = new InputHandler();

        #region Constructors

        public ScreenManager(Game game)
            : base(game)
        { }

        #endregion

        #region Public Methodes

        public void ChangeScreenResolution()
        {
            foreach (ScreenBase se in screens)
                se.ScreenChanged();
        }

        #endregion

        #region DrawableGameComponent

        public override void Initialize()
        {
            base.Initialize();
            Game.Window.ClientSizeChanged += Window_ClientSizeChanged;
        }

        void Window_ClientSizeChanged(object sender, System.EventArgs e)
        {
            ChangeScreenResolution();
        }

        protected override void LoadContent()
        {
            // Load screens content
            foreach (ScreenBase screen in screens)
                screen.LoadContent();

            initialized = true;
        }

        protected override void UnloadContent()
        {
            // Unload screens content
            foreach (ScreenBase screen in screens)
                screen.UnloadContent();
        }


        public override void Update(GameTime gameTime)
        {
            inputs.Update();
            // Go trough every screen starting from top
            ScreenBase screen;
            // Loops over a copy because HandleInput may call Add, Remove or Clear, which change
            // the list while the loop runs.
            ScreenBase[] screenlist = screens.ToArray();
            bool hasProcessedInput = false;
            for (int i = screenlist.Length - 1; i >= 0; i--)
            {
                screen = screenlist[i];
                // Only the first screen visited, the last one added, receives true; every screen
                // below it gets false.
                screen.Update(gameTime, !hasProcessedInput);

                if (!hasProcessedInput)
                {
                    screen.HandleInput(inputs);
                    hasProcessedInput = true;
                }
            }

        }

        public override void Draw(GameTime gameTime)
        {
            foreach (ScreenBase screen in screens)
                screen.Draw(gameTime);
        }

        #endregion

        public void Clear()
        {
            // Walks backwards so that removing the current element never shifts an element that
            // has not been visited yet.
            for (int i = screens.Count - 1; i >= 0; i--)
            {
                Remove(screens[i]);
            }
        }

        public void Add(ScreenBase screen)
        {
            // A screen that was already initialized is not initialized a second time.
            if (!screen.IsInitialized)
            {
                screen.Initialize(this);
            }
            if (initialized)
            {
                screen.LoadContent();
            }
            screens.Add(screen);
        }

        public void Remove(ScreenBase screen)
        {
            // A screen that is not in the list is ignored, so removing it twice does not unload
            // its content twice.
            if (screens.Contains(screen))
            {
                screen.UnloadContent();
                screens.Remove(screen);
            }
        }
    }
}
