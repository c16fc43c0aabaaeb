/*
 * Starts the real game and checks its screens: start-up size, components and intro, the intro's
 * tank animation and reset, TankEntity stepping, the main menu's wrapping and items, and the help
 * and credits screens.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TankWars.Engine;
using TankWars.Screens;
using Xunit;

namespace TankWars.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void StartOpensTheIntroAt1024x768WithTheFpsCounter()
        {
            var harness = new GameHarness();
            var parameters = harness.Game.GraphicsDevice.PresentationParameters;
            Assert.Equal(1024, parameters.BackBufferWidth);
            Assert.Equal(768, parameters.BackBufferHeight);
            Assert.IsType<IntroScreen2>(Assert.Single(harness.Screens));
            Assert.Single(harness.Game.Components.OfType<FrameRateCounter>());
            harness.Draw();
        }

        [Fact]
        public void IntroTanksDriveIntoTheLettersAndEnterOpensTheMenu()
        {
            var harness = new GameHarness();
            var intro = harness.Top;
            // 450 frames are enough for every intro tank to reach its letter position.
            harness.Step(450);
            var tanks = GameHarness.Field<TankEntity[]>(intro, "_objects");
            Assert.All(tanks, t => Assert.Equal(t.TargetPosition, t.Position));

            // R scatters the tanks again into a new array, some away from their targets.
            harness.Press(Keys.R);
            var scattered = GameHarness.Field<TankEntity[]>(intro, "_objects");
            Assert.NotSame(tanks, scattered);
            Assert.Contains(scattered, t => t.Position != t.TargetPosition);
            harness.Draw();

            harness.Press(Keys.Enter);
            Assert.IsType<MenuScreen>(Assert.Single(harness.Screens));
        }

        [Fact]
        public void TankEntityDrivesAlongItsFirstDirectionThenTurns()
        {
            var harness = new GameHarness();
            var texture = harness.Game.Content.Load<Texture2D>(Contents.Textures.tank_blue);
            // Both start at (0, 0) with target (8, 8); one finishes X first, the other Y first.
            var alongX = new TankEntity { TargetPosition = new Vector2(8, 8), _firstDirection = true, Texture = new MovableObjectMapping(texture, 29, 29, 29, 24) };
            var alongY = new TankEntity { TargetPosition = new Vector2(8, 8), _firstDirection = false, Texture = new MovableObjectMapping(texture, 29, 29, 29, 24) };

            // First call: 4 units on the first axis, with a frame from the right-facing block 0-7
            // or the down-facing block 16-23.
            Assert.False(alongX.Update(harness.Time));
            Assert.False(alongY.Update(harness.Time));
            Assert.Equal(new Vector2(4, 0), alongX.Position);
            Assert.InRange(alongX.Texture.CurrentState, 0, 7);
            Assert.Equal(new Vector2(0, 4), alongY.Position);
            Assert.InRange(alongY.Texture.CurrentState, 16, 23);

            // Two more calls finish X at 8 and turn down to (8, 4); the next reaches (8, 8) and
            // returns true, and once there every call returns true.
            alongX.Update(harness.Time);
            alongX.Update(harness.Time);
            Assert.Equal(new Vector2(8, 4), alongX.Position);
            Assert.InRange(alongX.Texture.CurrentState, 16, 23);
            Assert.True(alongX.Update(harness.Time));
            Assert.True(alongX.Update(harness.Time));
            Assert.Equal(new Vector2(8, 8), alongX.Position);
        }

        [Fact]
        public void MenuWrapsAndOpensEachItem()
        {
            var harness = new GameHarness();
            harness.Show(new MenuScreen());
            // Up from the first item wraps to the last and Down wraps back; Alt+Enter does not
            // choose, and plain Enter starts one player.
            harness.Press(Keys.Up);
            harness.Press(Keys.Down);
            harness.Press(Keys.LeftAlt, Keys.Enter);
            Assert.IsType<MenuScreen>(harness.Top);
            harness.Press(Keys.Enter);
            Assert.Equal(1, GameHarness.Field<int>(Assert.IsType<InGameScreen>(Assert.Single(harness.Screens)), "playersCount"));

            harness.Show(new MenuScreen());
            // One handler read twice with Down held: the selection moves once, to the two-player
            // item.
            var held = new InputHandler();
            held.Update(new KeyboardState(Keys.Down));
            harness.Top.HandleInput(held);
            held.Update(new KeyboardState(Keys.Down));
            harness.Top.HandleInput(held);
            harness.Press(Keys.Enter);
            Assert.Equal(2, GameHarness.Field<int>(Assert.IsType<InGameScreen>(Assert.Single(harness.Screens)), "playersCount"));

            // Up from the first item reaches the last, which quits the game, as Escape on the menu
            // does.
            harness.Show(new MenuScreen());
            harness.Press(Keys.Up);
            harness.Press(Keys.Enter);
            Assert.True(harness.Exits());

            // A new harness, since the game before has already run to its exit.
            harness = new GameHarness();
            harness.Show(new MenuScreen());
            harness.Press(Keys.Escape);
            Assert.True(harness.Exits());
        }

        [Fact]
        public void HelpAndCreditsShowAndReturnToTheMenu()
        {
            var harness = new GameHarness();
            harness.Show(new MenuScreen());
            // Help is the third item, and Escape from it returns to the menu.
            harness.Press(Keys.Down);
            harness.Press(Keys.Down);
            harness.Press(Keys.Enter);
            Assert.IsType<HelpScreen>(Assert.Single(harness.Screens));
            harness.Draw();
            harness.Press(Keys.Escape);
            Assert.IsType<MenuScreen>(Assert.Single(harness.Screens));

            // Up twice from the top reaches the item above the last, Credits; Enter leaves it.
            harness.Press(Keys.Up);
            harness.Press(Keys.Up);
            harness.Press(Keys.Enter);
            Assert.IsType<CreditsScreen>(Assert.Single(harness.Screens));
            harness.Draw();
            harness.Press(Keys.Enter);
            Assert.IsType<MenuScreen>(Assert.Single(harness.Screens));
        }
    }
}
