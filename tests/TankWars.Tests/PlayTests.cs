/*
 * Plays the game through the harness, both as whole screens driven by key presses and as bare
 * Worlds on the default0 map stepped frame by frame, covering driving, firing, enemy spawns,
 * pause, game over, lives, collisions, bullets, powerups and enemy pursuit. Private fields are
 * read through GameHarness.Field, and the harness seeds Calc.Rnd so random spawns repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using TankWars.Engine;
using TankWars.GameLogic;
using TankWars.Objects;
using TankWars.Screens;
using Xunit;

namespace TankWars.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// A World with sounds and default0 loaded but no screen, so tests place every tank and
        /// bullet themselves.
        /// </summary>
        private static World NewWorld(GameHarness harness)
        {
            var soundManager = new SoundManager();
            soundManager.Initialize(harness.Game.Content);
            var world = new World(new Camera(harness.Game.GraphicsDevice));
            world.soundManager = soundManager;
            world.LoadContent(harness.Game.Content, Contents.Datas.default0);
            return world;
        }

        private static Tank Spawn(World world, Tank tank, int x, int y)
        {
            tank.SetPosition(x, y);
            world.Spawn(tank);
            return tank;
        }

        /// <summary>
        /// Advances the harness clock, which also updates the screens, then updates this separate
        /// world with that time.
        /// </summary>
        private static void Step(GameHarness harness, World world, int frames)
        {
            for (var i = 0; i < frames; i++)
            {
                harness.Step(1);
                world.Update(harness.Time);
            }
        }

        /// <summary>
        /// Below its menu, an overlay shows the game behind it at half its brightness
        /// </summary>
        private static void AssertDimsTheGame(Color[] game, Color[] overlaid)
        {
            // Starts two thirds into the row-by-row pixel array, so only the lower third of the
            // rows is checked.
            for (var i = game.Length * 2 / 3; i < game.Length; i++)
            {
                // Each pixel should be the game's colour taken 127/255 of the way to black, so a
                // red of 200 becomes about 100; the 0.01 distance allows for rounding.
                var dimmed = Color.Lerp(game[i], Color.Black, 127 / 255f);
                Assert.True(Vector3.Distance(dimmed.ToVector3(), overlaid[i].ToVector3()) < 0.01f, "pixel " + i + ": " + overlaid[i] + ", not " + dimmed);
            }
        }

        [Fact]
        public void SinglePlayerDrivesFiresAndMeetsEnemiesFromEverySpawnPointAndPowerups()
        {
            var harness = new GameHarness();
            harness.Show(new MenuScreen());
            // Enter on the first menu item starts a one-player game.
            harness.Press(Keys.Enter);
            var screen = harness.Top;
            var player = Assert.Single(GameHarness.Field<Tank[]>(screen, "players"));
            var world = GameHarness.Field<World>(screen, "_world");
            harness.Step(1);

            // Each Press is a fresh key-down plus one frame; ten Rights end at (116, 32).
            for (var i = 0; i < 10; i++)
                harness.Press(Keys.Right);
            Assert.Equal(new Point(116, 32), player.Location.Location);
            harness.Press(Keys.RightControl);
            Assert.Contains(world._objects, o => o is Bullet);

            var enemies = GameHarness.Field<List<Follower>>(screen, "enemies");
            var seen = new HashSet<Follower>();
            var spawnedAt = new HashSet<Point>();
            // Records where each Follower is on the frame it first appears, i.e. its spawn point.
            for (var i = 0; i < 1200; i++)
            {
                harness.Step(1);
                foreach (var enemy in enemies)
                {
                    if (seen.Add(enemy))
                        spawnedAt.Add(enemy.obj.Location.Location);
                }
            }
            // Every map Spawn object, and no other point, must have produced an enemy; both sides
            // are sorted by X before comparing.
            Assert.Equal(world.MapData.ObjectsByType["Spawn"].Select(o => o.Location.Location).OrderBy(p => p.X), spawnedAt.OrderBy(p => p.X));
            Assert.NotEmpty(GameHarness.Field<List<Powerup>>(screen, "powerups"));
            harness.Draw();
        }

        [Fact]
        public void MultiplayerMovesTheSecondTankAndNamesTheWinner()
        {
            var harness = new GameHarness();
            harness.Show(new InGameScreen(2));
            var screen = harness.Top;
            var players = GameHarness.Field<Tank[]>(screen, "players");
            harness.Step(1);

            // A and LeftControl drive and fire the second tank while the first stays at (96, 32).
            harness.Press(Keys.A);
            harness.Press(Keys.LeftControl);
            Assert.Equal(new Point(96, 32), players[0].Location.Location);
            Assert.Equal(new Point(638, 608), players[1].Location.Location);
            Assert.Contains(GameHarness.Field<World>(screen, "_world")._objects, o => o is Bullet);
            harness.Draw();

            // One life and no shield: this hit ends the first player, and two frames later game
            // over names player 2.
            players[0].Lifes = 1;
            players[0].Protected = null;
            players[0].UnderAttack();
            harness.Step(2);
            var gameOver = Assert.IsType<GameOverScreen>(harness.Top);
            Assert.Equal(2, GameHarness.Field<int>(gameOver, "winer"));
            harness.Draw();
        }

        [Fact]
        public void PauseStopsTheGameAndItsSoundsUntilResumed()
        {
            var harness = new GameHarness();
            harness.Show(new InGameScreen(1));
            var screen = harness.Top;
            // Both are the screen's own objects, so later reads see its changes.
            var sounds = GameHarness.Field<List<SoundEffectInstance>>(GameHarness.Field<SoundManager>(screen, "soundManager"), "instances");
            var clock = GameHarness.Field<TimeSpan[]>(screen, "elapsedGameTime");
            harness.Step(3);
            Assert.Contains(sounds, s => s.State == SoundState.Playing);
            var game = harness.Capture();

            // Paused for 10 frames, the clock must not move and no sound may play.
            harness.Press(Keys.Escape);
            var paused = clock[0];
            harness.Step(10);
            Assert.IsType<PauseScreen>(harness.Top);
            Assert.Equal(paused, clock[0]);
            Assert.DoesNotContain(sounds, s => s.State == SoundState.Playing);
            AssertDimsTheGame(game, harness.Capture());
            harness.Draw();

            // Enter on the pause menu resumes the clock and sounds.
            harness.Press(Keys.Enter);
            Assert.Same(screen, Assert.Single(harness.Screens));
            Assert.True(clock[0] > paused);
            Assert.Contains(sounds, s => s.State == SoundState.Playing);

            // The Pause key opens it too, and Escape on it resumes.
            harness.Press(Keys.Pause);
            harness.Press(Keys.Escape);
            Assert.Same(screen, Assert.Single(harness.Screens));

            // The pause menu's second item quits to the menu alone.
            harness.Press(Keys.Escape);
            harness.Press(Keys.Down);
            harness.Press(Keys.Enter);
            Assert.IsType<MenuScreen>(Assert.Single(harness.Screens));
        }

        [Fact]
        public void GameOverRestartsTheSameModeOrReturnsToTheMenu()
        {
            var harness = new GameHarness();
            // Enter replays the mode the game-over screen was built with, here two players.
            harness.Show(new GameOverScreen(2, 1));
            harness.Press(Keys.Enter);
            Assert.Equal(2, GameHarness.Field<int>(Assert.IsType<InGameScreen>(Assert.Single(harness.Screens)), "playersCount"));

            harness.Show(new InGameScreen(1));
            var game = harness.Capture();
            // Game over on top of a running game dims it as pause does; its second item goes to
            // the menu.
            harness.Manager.Add(new GameOverScreen(1, 0));
            AssertDimsTheGame(game, harness.Capture());
            harness.Press(Keys.Down);
            harness.Press(Keys.Enter);
            Assert.IsType<MenuScreen>(Assert.Single(harness.Screens));
        }

        [Fact]
        public void ALifeIsLostOnAnUnshieldedHitAndThePlayerComesBackShielded()
        {
            var harness = new GameHarness();
            harness.Show(new InGameScreen(1));
            var screen = harness.Top;
            var player = GameHarness.Field<Tank[]>(screen, "players")[0];
            harness.Step(1);

            // Before Protected is cleared, a hit leaves the player in play.
            player.UnderAttack();
            harness.Step(1);
            Assert.False(player.IsDeleted);

            // Unshielded and upgraded away from spawn, a hit costs a life and brings the tank back
            // at (96, 32) at level 0 with about five seconds of shield.
            player.Protected = null;
            player.UpgradeLevel = 2;
            player.SetPosition(300, 200);
            player.UnderAttack();
            harness.Step(2);
            Assert.Equal(2, player.Lifes);
            Assert.False(player.IsDeleted);
            Assert.Equal(new Point(96, 32), player.Location.Location);
            Assert.Equal(0, player.UpgradeLevel);
            Assert.InRange(player.Protected.Value.TotalSeconds, 4.9, 5);

            // In one-player mode losing the last life gives game over with winner 0.
            player.Lifes = 1;
            player.Protected = null;
            player.UnderAttack();
            harness.Step(2);
            Assert.Equal(0, GameHarness.Field<int>(Assert.IsType<GameOverScreen>(harness.Top), "winer"));
        }

        [Fact]
        public void TanksStopAtWallsAndWaterAndSlideRoundCorners()
        {
            var harness = new GameHarness();
            var world = NewWorld(harness);
            // All three drive straight down for 60 frames: toward bricks, toward water, and past a
            // wall corner.
            var blocked = Spawn(world, new Tank(), 96, 100);
            var water = Spawn(world, new Tank(), 240, 20);
            var corner = Spawn(world, new Tank(), 280, 100);
            Step(harness, world, 1);

            for (var i = 0; i < 60; i++)
            {
                harness.Step(1);
                foreach (var tank in new[] { blocked, water, corner })
                {
                    int dx = 0, dy = 1;
                    tank.Move(harness.Time, ref dx, ref dy);
                }
            }
            // Bottoms stop within a few pixels of the brick row at pixel 144 and the water row at
            // 48; the corner tank slides on below pixel 176.
            Assert.InRange(blocked.Location.Bottom, 140, 144);
            Assert.InRange(water.Location.Bottom, 44, 48);
            Assert.True(corner.Location.Top > 176);
        }

        [Fact]
        public void BulletsBreakBricksStopAtSteelFlyOverWaterAndBlowUpTanksAndBullets()
        {
            var harness = new GameHarness();
            var world = NewWorld(harness);
            var owner = Spawn(world, new Tank(), 300, 300);
            var enemy = Spawn(world, new Tank(Contents.Textures.tank_red), 200, 600);
            // Down into the brick at tile (6, 9), right across water, down onto the enemy, and two
            // bullets 40 pixels apart flying at each other.
            var intoBrick = new Bullet(owner, 0, 1);
            intoBrick.SetPosition(100, 120);
            var overWater = new Bullet(owner, 1, 0);
            overWater.SetPosition(200, 70);
            var intoTank = new Bullet(owner, 0, 1);
            intoTank.SetPosition(210, 560);
            var left = new Bullet(owner, 1, 0);
            left.SetPosition(500, 400);
            var right = new Bullet(owner, -1, 0);
            right.SetPosition(540, 400);
            foreach (var bullet in new[] { intoBrick, overWater, intoTank, left, right })
                world.Spawn(bullet);

            var lastX = 0;
            // Keeps the water bullet's last X before it is removed, for at most 300 frames.
            for (var i = 0; i < 300 && !overWater.IsDeleted; i++)
            {
                lastX = overWater.Location.X;
                Step(harness, world, 1);
            }

            var brick = world.GetTile(6, 9);
            Assert.True(brick.Passable && !brick.Destroyable && brick.Texture == null);
            // It stops short of column 36, which starts at pixel 576, and that steel tile (36, 4)
            // stays solid.
            Assert.InRange(lastX, 560, 576);
            Assert.False(world.GetTile(36, 4).Passable);
            Assert.True(enemy.IsDeleted);
            Assert.Equal(1, owner.Kills);
            Assert.True(left.IsDeleted && right.IsDeleted);
            Assert.False(owner.IsDeleted);
        }

        [Fact]
        public void EachPowerupDoesWhatHelpSays()
        {
            var harness = new GameHarness();
            var world = NewWorld(harness);
            var player = Spawn(world, new Tank(), 96, 32);
            player.Player = true;
            player.Lifes = 3;
            var enemies = new[] { Spawn(world, new Tank(Contents.Textures.tank_red), 400, 400), Spawn(world, new Tank(Contents.Textures.tank_red), 600, 600) };
            Step(harness, world, 1);

            // Puts a powerup on the player's row and runs two frames so it can be picked up.
            Powerup Take(Powerup powerup, int x)
            {
                powerup.SetPosition(x, 32);
                world.Spawn(powerup);
                Step(harness, world, 2);
                return powerup;
            }

            // At x 400 it is far from the player and stays; at x 100 it overlaps the player and
            // adds a life.
            var untouched = Take(new HealtPowerup(), 400);
            Assert.False(untouched.IsDeleted);
            Assert.True(Take(new HealtPowerup(), 100).IsDeleted);
            Assert.Equal(4, player.Lifes);

            Take(new ShieldPowerup(), 100);
            Assert.InRange(player.Protected.Value.TotalSeconds, 4.9, 5);

            // Three upgrades leave the level at the last index of Tank.ReloadTimes.
            for (var i = 0; i < 3; i++)
                Take(new UpgadePowerup(), 100);
            Assert.Equal(Tank.ReloadTimes.Length - 1, player.UpgradeLevel);

            // An enemy next to the remaining health powerup must not take it.
            enemies[0].SetPosition(380, 32);
            Step(harness, world, 1);
            Assert.False(untouched.IsDeleted);

            // Destroy-all removes both enemies and credits both kills to the player, who survives.
            Take(new DestroyAllPowerup(), 100);
            Assert.All(enemies, e => Assert.True(e.IsDeleted));
            Assert.Equal(2, player.Kills);
            Assert.False(player.IsDeleted);
        }

        [Fact]
        public void AnEnemyClosesInAlongItsPathAndFires()
        {
            var harness = new GameHarness();
            var world = NewWorld(harness);
            var player = Spawn(world, new Tank(), 96, 32);
            player.Player = true;
            // An hour of shield keeps the player alive while the enemy fires at it.
            player.Protected = TimeSpan.FromHours(1);
            var enemy = Spawn(world, new Tank(Contents.Textures.tank_red), 48, 608);
            var follower = new Follower(world, enemy, player);
            Step(harness, world, 1);

            var fired = false;
            // The follower steers, then the world moves; the enemy's top-left and bottom-right
            // tiles must stay passable, using Right - 1 and Bottom - 1 as those edges are
            // exclusive.
            for (var i = 0; i < 900 && GameObjectExtension.Distance(enemy, player) > 40; i++)
            {
                follower.Update(harness.Time);
                Step(harness, world, 1);
                var location = enemy.Location;
                Assert.True(world.GetTile(location.Left / 16, location.Top / 16).Passable);
                Assert.True(world.GetTile((location.Right - 1) / 16, (location.Bottom - 1) / 16).Passable);
                fired |= world._objects.Any(o => o is Bullet);
            }
            Assert.InRange(GameObjectExtension.Distance(enemy, player), 0, 40);
            Assert.True(fired);

            // With no one to follow, Update leaves the enemy standing.
            follower.following = null;
            var standing = enemy.Location;
            follower.Update(harness.Time);
            Assert.Equal(standing, enemy.Location);
        }
    }
}
