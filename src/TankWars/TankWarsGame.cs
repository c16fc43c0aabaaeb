/*
 * Sets up the window at 1024x768 with a fixed time step of 1 / Constans.FixedFPS seconds,
 * registers the screen manager and a frame-rate counter as components, and opens on IntroScreen2.
 */
using System;
using Microsoft.Xna.Framework;
using TankWars.Engine;
using TankWars.Screens;

namespace TankWars
{
    public class TankWarsGame : Game
    {
        private GraphicsDeviceManager _graphics;

        public TankWarsGame()
        {
            _graphics = new GraphicsDeviceManager(this);
            _graphics.PreferredBackBufferWidth = 1024;
            _graphics.PreferredBackBufferHeight = 768;
            Content.RootDirectory = "Content";
            IsFixedTimeStep = true;
            TargetElapsedTime = TimeSpan.FromSeconds(1 / Constans.FixedFPS);

            var screenManager = new ScreenManager(this);
            Components.Add(screenManager);
            Components.Add(new FrameRateCounter(this));
            screenManager.Add(new IntroScreen2());
        }
    }
}
