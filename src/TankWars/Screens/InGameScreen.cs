/*
 * Runs a match for one or two local players against computer tanks that chase them. LoadContent
 * builds the world, the player tanks and the HUDs, and per-player arrays are indexed by player
 * number. The key, spawn and HUD tables each hold two entries, so the player count can be at most
 * two. HandleInput turns key state into pending moves and fire requests. Update spawns powerups
 * and enemies, applies the pending input, advances the world, settles deaths and lives, and pushes
 * a GameOverScreen when the match ends.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Diagnostics;
using System;
using TankWars.Engine;
using TankWars.Engine.Map;
using TankWars.GameLogic;
using TankWars.Objects;

namespace TankWars.Screens
{
    class InGameScreen : ScreenBase
    {
        SpriteBatch spriteBatch;
        SpriteFont _font;
        SpriteFont _header;
        SpriteFont _section;
        ContentManager content;

        /// <summary>
        /// Per-player keys in the order up, down, left, right, fire. Row 0 belongs to player 1.
        /// </summary>
        private static Keys[][] movement = new Keys[][]{
            new Keys[]{Keys.Up, Keys.Down, Keys.Left, Keys.Right, Keys.RightControl},
            new Keys[]{Keys.W,Keys.S, Keys.A, Keys.D, Keys.LeftControl}
        };

        private static string[] skins = new[] {
            Contents.Textures.tank_blue,
            Contents.Textures.tank_yellow,
            Contents.Textures.tank_green,
            Contents.Textures.tank_cyan,
            Contents.Textures.tank_pink,
            Contents.Textures.tank_purple,
            Contents.Textures.tank_orange,
            Contents.Textures.tank_gray,
        };

        /// <summary>
        /// Player i always (re)spawns at spawnPoints[i], and hudOffsets[i] is the horizontal
        /// position of that player's HUD.
        /// </summary>
        private static Point[] spawnPoints = new Point[] { new Point(96, 32), new Point(640, 608) };
        private static float[] hudOffsets = new float[] { 30, 600 };

        private Tank[] players;
        /// <summary>
        /// Stopwatch timestamps of when each direction key went down, or 0 while it is up. The
        /// newest press decides the direction.
        /// </summary>
        private long[] keyUp, keyDown, keyLeft, keyRight;
        private bool[] fire;
        /// <summary>
        /// Pending steps that HandleInput accumulates and that Update consumes and resets to zero.
        /// </summary>
        private int[] directionX, directionY;
        private PlayerHUD[] huds;
        private TimeSpan[] elapsedGameTime;

        World _world;
        Camera _camera;
        private Texture2D _wayTexture;
        private Texture2D _nodeTexture;
        private Texture2D _nodeBlockTexture;

        private int maxenemies = 20;
        /// <summary>
        /// respawn counts down in milliseconds to the next enemy spawn. currentRespawnTime is the
        /// interval it resets to, and that interval shrinks over time.
        /// </summary>
        private double respawn = 2000;
        private double currentRespawnTime = 2000;
        private List<Follower> enemies = new List<Follower>();
        private List<Powerup> powerups = new List<Powerup>();
        private TimeSpan nextPowerup;
        /// <summary>
        /// Game time that stops advancing after the match ends. It is used to space out powerup
        /// spawns.
        /// </summary>
        private TimeSpan localGameTime;
        private SoundManager soundManager;
        private int playersCount;
        /// <summary>
        /// Set once a GameOverScreen has been pushed, so that it is not pushed again and lives stop
        /// being processed.
        /// </summary>
        private bool gamerOver = false;
        /// <summary>
        /// Holds the previous frame's active state, so sounds are paused and resumed only when that
        /// state changes.
        /// </summary>
        private bool lastFrameIsActive;

        public InGameScreen(int pc)
        {
            playersCount = pc;
        }

        public override void LoadContent()
        {
            content = new ContentManager(ScreenManager.Game.Services, "Content");

            soundManager = new SoundManager();
            soundManager.Initialize(content);

            _font = content.Load<SpriteFont>(Contents.Fonts.Simple);
            _header = content.Load<SpriteFont>(Contents.Fonts.Header);
            _section = content.Load<SpriteFont>(Contents.Fonts.Section);

            _wayTexture = content.Load<Texture2D>(Contents.Textures.way);
            _nodeTexture = content.Load<Texture2D>(Contents.Textures.node);
            _nodeBlockTexture = content.Load<Texture2D>(Contents.Textures.node_block);

            spriteBatch = new SpriteBatch(ScreenManager.Game.GraphicsDevice);

            var viewPort = ScreenManager.Game.GraphicsDevice.Viewport;
            _camera = new Camera(ScreenManager.Game.GraphicsDevice);

            _world = new World(_camera);
            // Set before any tank exists, because Tank.Initialize takes its sound instances from
            // _world.soundManager.
            _world.soundManager = soundManager;
            _world.LoadContent(content, Contents.Datas.default0);
            _camera.ScreenChanged();

            players = new Tank[playersCount];
            huds = new PlayerHUD[playersCount];
            elapsedGameTime = new TimeSpan[playersCount];
            for (var i = 0; i < players.Length; i++)
            {
                players[i] = new Tank(skins[i]);
                players[i].Lifes = 3;
                players[i].Player = true;
                // Each player starts with three lives and a five-second shield.
                players[i].Protected = new TimeSpan(0, 0, 5);
                players[i].SetPosition(spawnPoints[i].X, spawnPoints[i].Y);
                _world.Spawn(players[i]);

                huds[i] = new PlayerHUD();
                huds[i].OffsetX = hudOffsets[i];
                huds[i].LoadContent(ScreenManager.Game, content);
                huds[i].Player = players[i];
                huds[i].DrawBackground = i == 0;
                elapsedGameTime[i] = default(TimeSpan);
            }

            keyDown = new long[playersCount];
            keyUp = new long[playersCount];
            keyLeft = new long[playersCount];
            keyRight = new long[playersCount];

            fire = new bool[playersCount];

            directionX = new int[playersCount];
            directionY = new int[playersCount];

            // With two players the enemy cap drops from 20 to 5.
            if (playersCount > 1) maxenemies /= 4;
        }

        public override void HandleInput(InputHandler inputs)
        {
            if (inputs.IsNew(Keys.Escape) || inputs.IsNew(Keys.Pause))
            {
                ScreenManager.Add(new PauseScreen());
                return;
            }

            // One timestamp is used for the whole call, so keys pressed in the same call tie. The
            // check order then breaks the tie: left, then right, up and down.
            var current = Stopwatch.GetTimestamp();

            for (var i = 0; i < players.Length; i++)
            {
                var c = movement[i];

                // A key keeps its first-press timestamp while held, and the release checks below
                // reset it to 0.
                if (keyLeft[i] == 0 && inputs.IsKeyDown(c[2])) keyLeft[i] = current;
                if (keyUp[i] == 0 && inputs.IsKeyDown(c[0])) keyUp[i] = current;
                if (keyDown[i] == 0 && inputs.IsKeyDown(c[1])) keyDown[i] = current;
                if (keyRight[i] == 0 && inputs.IsKeyDown(c[3])) keyRight[i] = current;

                keyLeft[i] = inputs.IsKeyUp(c[2]) ? 0 : keyLeft[i];
                keyUp[i] = inputs.IsKeyUp(c[0]) ? 0 : keyUp[i];
                keyDown[i] = inputs.IsKeyUp(c[1]) ? 0 : keyDown[i];
                keyRight[i] = inputs.IsKeyUp(c[3]) ? 0 : keyRight[i];

                // The most recent held key wins. Holding Left and then pressing Up gives keyUp >
                // keyLeft, so the left test fails and the up branch steps Y by -1.
                if (keyLeft[i] > 0 && keyLeft[i] >= keyDown[i] && keyLeft[i] >= keyUp[i] && keyLeft[i] >= keyRight[i])
                {
                    directionX[i]--;
                }
                else if (keyRight[i] > 0 && keyRight[i] >= keyDown[i] && keyRight[i] >= keyUp[i] && keyRight[i] >= keyLeft[i])
                {
                    directionX[i]++;
                }
                else if (keyUp[i] > 0 && keyUp[i] >= keyDown[i] && keyUp[i] >= keyLeft[i] && keyUp[i] >= keyLeft[i])
                {
                    directionY[i]--;
                }
                else if (keyDown[i] > 0 && keyDown[i] >= keyUp[i] && keyDown[i] >= keyUp[i] && keyDown[i] >= keyLeft[i])
                {
                    directionY[i]++;
                }

                // Fire is requested only on the frame the fire key is newly pressed, so holding
                // the key does not repeat shots.
                fire[i] = inputs.IsNew(c[4]);
            }
        }

        public override void ScreenChanged()
        {
            base.ScreenChanged();
            _camera.ScreenChanged();
        }

        public override void UnloadContent()
        {
            _world.UnLoad();
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool active)
        {
            // Sounds are paused once when the screen becomes inactive and resumed once when it
            // becomes active again.
            if (!active)
            {
                if (lastFrameIsActive)
                {
                    lastFrameIsActive = false;
                    soundManager.PauseAll();
                }

                return;
            }

            if (!lastFrameIsActive)
            {
                lastFrameIsActive = true;
                soundManager.ResumeAll();
            }

            if (!gamerOver)
            {
                localGameTime += gameTime.ElapsedGameTime;
            }

            // Iterating backwards lets RemoveAt drop followers whose tank is deleted without
            // skipping the next entry.
            for (var i = enemies.Count - 1; i >= 0; i--)
            {
                enemies[i].Update(gameTime);
                if (enemies[i].obj.IsDeleted) enemies.RemoveAt(i);
            }

            for (var i = powerups.Count - 1; i >= 0; i--)
            {
                if (powerups[i].IsDeleted) powerups.RemoveAt(i);
            }

            // Powerup limits: at most 3 alive, none within 10 s of the last one, then a 6% chance
            // on each update. At 60 updates per second, one appears on average about 17 updates
            // after the cooldown ends.
            if (powerups.Count < 3)
            {
                if (nextPowerup < localGameTime)
                {
                    if (Calc.Rnd.Next(100) < 6)
                    {
                        Powerup powerup;
                        // An r of 0–14 gives health (15%), 15–29 destroy-all (15%), 30–65 upgrade
                        // (36%) and 66–99 shield (34%).
                        var r = Calc.Rnd.Next(0, 100);
                        if (r < 15) powerup = new HealtPowerup();
                        else if (r >= 15 && r < 30) powerup = new DestroyAllPowerup();
                        else if (r >= 30 && r <= 65) powerup = new UpgadePowerup();
                        else powerup = new ShieldPowerup();
                        var n = true;
                        var maxy = _world.MapData.MeshHeight - 1;
                        var maxx = _world.MapData.MeshWidth - 1;
                        var nodex = 0;
                        var nodey = 0;
                        // Random mesh nodes are tried until one has any passable or destroyable
                        // quadrant. Rnd.Next excludes its upper bound, so nodes come from
                        // 0..MeshWidth-2 and 0..MeshHeight-2.
                        while (n)
                        {
                            var node = _world.GetMeshNode(Calc.Rnd.Next(0, maxx), Calc.Rnd.Next(0, maxy));
                            if (node.TopLeft.Passable || node.TopLeft.Destroyable || node.TopRight.Passable || node.TopRight.Destroyable || node.BottomLeft.Passable || node.BottomLeft.Destroyable || node.BottomRight.Passable || node.BottomRight.Destroyable)
                            {
                                n = false;
                                // The powerup is placed 16 px up and to the left of the top-left
                                // cell's bottom-right corner.
                                nodex = node.TopLeft.Location.Right - 16;
                                nodey = node.TopLeft.Location.Bottom - 16;
                            }
                        }
                        powerup.SetPosition(nodex, nodey);
                        _world.Spawn(powerup);
                        powerups.Add(powerup);
                        nextPowerup = localGameTime.Add(TimeSpan.FromSeconds(10));
                    }
                }
            }

            respawn -= gameTime.ElapsedGameTime.TotalMilliseconds;
            // When the timer runs out and the cap allows, a red tank appears at a random map
            // object of type Spawn. If the map has no such objects, nothing spawns, but the timer
            // still resets.
            if (respawn <= 0 && enemies.Count < maxenemies)
            {
                List<MapObject> objs;

                if (_world.MapData.ObjectsByType.TryGetValue("Spawn", out objs))
                {
                    var obj = objs[Calc.Rnd.Next(0, objs.Count)];

                    var enemy = new Tank(Contents.Textures.tank_red);
                    _world.Spawn(enemy);
                    enemy.SetPosition(obj.Location.X, obj.Location.Y);

                    // The new enemy chases a random live player, or null if no player is alive.
                    var player = GetRandomPlayer();

                    enemies.Add(new Follower(_world, enemy, player));
                }
                respawn = currentRespawnTime;
            }
            // The interval drops 0.5 ms per update until it reaches 500 ms. Starting from 2000 ms
            // that takes 3000 updates, about 50 s at 60 updates per second.
            if (currentRespawnTime > 500)
            {
                currentRespawnTime -= 0.5;
            }

            for (var i = 0; i < players.Length; i++)
            {
                if (!players[i].IsDeleted)
                {
                    if (!gamerOver)
                    {
                        elapsedGameTime[i] += gameTime.ElapsedGameTime;
                    }

                    // Pending steps are passed by ref and then zeroed, so each move is applied
                    // once.
                    if (directionX[i] != 0 || directionY[i] != 0)
                    {
                        players[i].Move(gameTime, ref directionX[i], ref directionY[i]);
                        directionY[i] = 0;
                        directionX[i] = 0;
                    }

                    if (fire[i])
                    {
                        players[i].Fire(gameTime);
                    }
                }
            }

            _world.Update(gameTime);

            // gameOver stays true only if every player is deleted and none respawns in this frame.
            var gameOver = true;
            // playersAlive drops only for a player whose last life is lost in this frame, so the
            // two-player win check fires on that frame.
            var playersAlive = players.Length;
            for (var i = 0; i < players.Length; i++)
            {
                if (!players[i].IsDeleted)
                {
                    gameOver = false;
                }

                if (!gamerOver && players[i].IsDeleted)
                {
                    if (players[i].Lifes > 0)
                    {
                        // With 3 starting lives, a player respawns after the first two deaths and
                        // is out on the third.
                        players[i].Lifes--;

                        if (players[i].Lifes <= 0)
                        {
                            playersAlive--;
                            // Enemies chasing the eliminated player switch to a random live one.
                            // If no player is left, they keep their current target.
                            foreach (var enemy in enemies)
                            {
                                if (enemy.following == players[i])
                                {
                                    var rPlayer = GetRandomPlayer();
                                    if (rPlayer != null)
                                    {
                                        enemy.following = rPlayer;
                                    }
                                }
                            }
                        }
                        else
                        {
                            gameOver = false;
                            players[i].SetPosition(spawnPoints[i].X, spawnPoints[i].Y);
                            // A respawn restores the five-second shield and resets upgrades to
                            // level 0.
                            players[i].Protected = new TimeSpan(0, 0, 5);
                            players[i].UpgradeLevel = 0;
                            _world.Spawn(players[i]);
                        }
                    }
                }

                huds[i].Update(gameTime, elapsedGameTime[i]);
            }

            if (gameOver)
            {
                ScreenManager.Add(new GameOverScreen(playersCount, 0));
                gamerOver = true;
            }
            else if (players.Length > 1 && playersAlive == 1)
            {
                var winner = 0;
                // The winner is reported one-based, which matches GameOverScreen's player
                // numbering.
                for (var i = 0; i < players.Length; i++)
                {
                    if (!players[i].IsDeleted)
                    {
                        winner = i + 1;
                        break;
                    }
                }
                ScreenManager.Add(new GameOverScreen(playersCount, winner));
                gamerOver = true;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.Game.GraphicsDevice.Clear(Color.FromNonPremultiplied(82, 82, 82, 255));
            _world.Draw(gameTime, spriteBatch);

            for (var i = 0; i < players.Length; i++)
            {
                huds[i].Draw(gameTime);
            }
        }

        private Tank GetRandomPlayer()
        {
            var live = new List<Tank>();
            for (var i = 0; i < players.Length; i++) if (!players[i].IsDeleted) live.Add(players[i]);

            // Returns null when every player is deleted.
            if (live.Count == 0) return null;
            else if (live.Count == 1) return live[0];
            else return live[Calc.Rnd.Next(live.Count)];
        }
    }
}
