/*
 * Models a tank that moves one unit step at a time, animates its sprite by direction, fires
 * bullets on a cooldown and blinks while shielded. Initialize must run first, because it loads the
 * skin and the sounds that the other methods use. UpgradeLevel indexes both the reload table and
 * the speed table. An unshielded hit replaces the tank with an explosion and removes it from the
 * world.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TankWars.Engine;

namespace TankWars.Objects
{
    public class Tank : MoveableGameObject
    {
        private string textureName;
        /// <summary>
        /// Direction codes are 0 right, 1 left, 2 down and 3 up. Move sets the value and Fire reads
        /// it to aim.
        /// </summary>
        private int _direction = 0;
        protected MovableObjectMapping _skin;
        private Microsoft.Xna.Framework.Audio.SoundEffectInstance _shoot;
        private Microsoft.Xna.Framework.Audio.SoundEffectInstance _boom;
        public bool Player = false;
        public int Kills;
        public int Lifes;
        /// <summary>
        /// Remaining shield time, where null means unshielded. Update counts it down, and Draw
        /// makes the tank blink while it is set.
        /// </summary>
        public TimeSpan? Protected = null;
        public int UpgradeLevel = 0;

        private Microsoft.Xna.Framework.Audio.SoundEffectInstance idle;
        private Microsoft.Xna.Framework.Audio.SoundEffectInstance move;

        private float _stateOffset = -0.5f;

        /// <summary>
        /// UpgradeLevel must stay within 0–2 because it indexes both this array and MoveSpeed.
        /// Higher levels fire faster and move faster.
        /// </summary>
        public static TimeSpan[] ReloadTimes = new TimeSpan[] { TimeSpan.FromSeconds(0.4), TimeSpan.FromSeconds(0.2), TimeSpan.FromSeconds(0.1) };
        public static float[] MoveSpeed = new float[] { 2f, 3f, 4f };

        private TimeSpan nextFireTime;

        public Tank()
            : this(Contents.Textures.tank_blue)
        {

        }

        public Tank(string texture)
        {
            textureName = texture;
        }

        public TimeSpan RelodTime
        {
            get
            {
                return ReloadTimes[UpgradeLevel];
            }
        }

        public override float CurrentSpeed
        {
            get
            {
                return MoveSpeed[UpgradeLevel];
            }
            set
            {
                base.CurrentSpeed = value;
            }
        }

        private static Color[] Colors = new[] { Color.FromNonPremultiplied(255, 255, 255, 128), Color.White };

        public void UnderAttack()
        {
            // A shielded tank ignores the hit entirely.
            if (Protected != null) return;

            var boom = new SmallFire();
            boom.SetCenter(_location.X + (_location.Width / 2), _location.Y + (_location.Height / 2));
            _world.Spawn(boom);
            _world.Delete(this);
            _boom.Play();
        }

        public void Fire(GameTime gameTime)
        {
            if (!IsInitialized) return;
            if (nextFireTime > gameTime.TotalGameTime) return;
            var cdx = 0;
            var cdy = 0;
            var bx = 0;
            var by = 0;
            // Each branch picks the bullet's unit direction and a spawn point just outside the
            // tank's edge on that side.
            var center = _location.Center;
            if (_direction == 3)
            {
                cdx = 0;
                cdy = -1;
                bx = center.X - 2;
                by = _location.Top - 10;
            }
            else if (_direction == 2)
            {
                cdx = 0;
                cdy = 1;
                bx = center.X - 2;
                by = _location.Bottom;
            }
            else if (_direction == 1)
            {
                cdx = -1;
                cdy = 0;
                bx = _location.Left - 10;
                by = center.Y - 2;
            }
            else
            {
                cdx = 1;
                cdy = 0;
                bx = _location.Right;
                by = center.Y - 2;
            }

            var bullet = new Bullet(this, cdx, cdy);
            // The bullet gets the tank's speed on top of its own, which adds 2, 3 or 4 depending
            // on UpgradeLevel.
            bullet._speed += CurrentSpeed;
            bullet.SetPosition(bx, by);
            _world.Spawn(bullet);

            nextFireTime = gameTime.TotalGameTime.Add(RelodTime);

            //play shoot sound
            _shoot.Play();
        }

        public override bool Move(GameTime gameTime, ref int stepX, ref int stepY)
        {
            if (!IsInitialized) return false;

            if (stepX == 0 && stepY == 0) return false;

            // Steps are clamped to -1..1 and written back through the refs, so a caller that
            // passes 3 ends up with a single unit step.
            if (stepX > 1) stepX = 1;
            if (stepX < -1) stepX = -1;
            if (stepY > 1) stepY = 1;
            if (stepY < -1) stepY = -1;

            var result = base.Move(gameTime, ref stepX, ref stepY);

            var iState = (int)_stateOffset;
            // UpgradeLevel / 2 is integer division. Levels 0 and 1 advance the cursor 0.5 per
            // move, and level 2 advances it 1.5.
            _stateOffset += 0.5f + (UpgradeLevel / 2);

            if (_stateOffset > 15f) _stateOffset = 0f;
            if (_stateOffset < 0f) _stateOffset = 15f;
            // The cursor wraps at 15, but each direction row has 8 frames, so a frame index above
            // 7 falls back to 0.
            if (iState > 7) iState = 0;

            _direction = stepX > 0 ? 0 : stepX < 0 ? 1 : stepY > 0 ? 2 : stepY < 0 ? 3 : _direction;

            // The skin sheet has four rows of 8 frames: right 0–7, left 8–15, down 16–23 and up
            // 24–31. Horizontal movement wins when both steps are set.
            _skin.SetState(stepX > 0 ? iState : stepX < 0 ? 8 + iState : stepY > 0 ? 16 + iState : stepY < 0 ? 24 + iState : _skin.CurrentState);

            return result;
        }

        internal override void Initialize(ContentManager content, World world)
        {
            base.Initialize(content, world);

            _location.Height = 24;
            _location.Width = 29;

            current_dx = 1;
            current_dy = 0;

            _skin = new MovableObjectMapping(content.Load<Texture2D>(textureName), 29, 29, 29, 24);

            // Sounds come from the world's sound manager, so that manager must be set on the world
            // before a tank is initialized.
            _shoot = _world.soundManager.CreateInstance(Contents.Audios.bomb2);
            _boom = _world.soundManager.CreateInstance(Contents.Audios.boom);
            idle = _world.soundManager.CreateInstance(Contents.Audios.alapjarat);
            move = _world.soundManager.CreateInstance(Contents.Audios.mozgas);
            idle.IsLooped = true;
            idle.Volume = 0.4f;
            move.Volume = 0.3f;
            _shoot.Volume = 0.2f;
            _boom.Volume = 0.2f;
        }
        internal override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (Protected.HasValue)
            {
                Protected = Protected - gameTime.ElapsedGameTime;
                if (Protected.Value < TimeSpan.Zero)
                {
                    Protected = null;
                }
            }
        }

        internal override void Delete()
        {
            // The looped sounds are stopped before all four instances are handed back to the sound
            // manager.
            idle.Stop();
            move.Stop();
            _world.soundManager.Release(idle);
            _world.soundManager.Release(move);
            _world.soundManager.Release(_boom);
            _world.soundManager.Release(_shoot);
            base.Delete();
        }

        internal override void Spawn()
        {
            _location.Height = 24;
            _location.Width = 29;
            _direction = 0;
            current_dx = 1;
            current_dy = 0;
            base.Spawn();
            idle.Play();
        }

        internal override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The index flips every half second. With 4.3 s left, 8.6 % 2 = 0.6 gives index 0
            // (translucent); with 4.7 s left, 1.4 gives index 1 (white).
            var color = Protected != null ? Colors[(int)((Protected.Value.TotalSeconds * 2) % Colors.Length)] : Color.White;
            _skin.Draw(spriteBatch, gameTime, _location, color);
        }
    }
}
