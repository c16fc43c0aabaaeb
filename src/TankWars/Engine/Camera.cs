/*
 * Keeps a 2D camera's position, zoom, rotation and optional world bounds, and turns them into a
 * view matrix for sprite drawing. Every write through the Position property is clamped to Limits,
 * but only while zoom is 1 and rotation is 0; LookAt, Move and the Limits setter all write through
 * it. ScreenChanged derives the dead zones and the rotation origin from the current viewport, so
 * it must run again after the viewport changes; the constructor calls it once. When Limits fits
 * inside the viewport, LookAt ignores its target and centers the bounds instead.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TankWars.Engine
{
    public class Camera
    {
        private GraphicsDevice _graphicsDevice;
        private Vector2 _position;

        private Rectangle? _limits;

        private int deadZoneX;
        private int deadZoneY;

        private Vector2 _origin;
        private float _zoom;
        private float _rotation;

        /// <summary>
        /// True when Limits is wider or taller than the viewport. The Limits setter and
        /// ScreenChanged set it, and LookAt reads it to choose between centering and following.
        /// </summary>
        private bool limitsBigger = false;

        public Camera(GraphicsDevice gd)
        {
            _graphicsDevice = gd;
            Zoom = 1f;
            ScreenChanged();

        }

        public Vector2 Position
        {
            get
            {
                return _position;
            }

            set
            {
                _position = value;
                if (Limits != null && Zoom == 1 && Rotation == 0)
                {
                    var viewport = _graphicsDevice.Viewport;
                    // The clamp keeps the viewport inside Limits; for example, bounds
                    // 0,0,1600,1200 with an 800x600 viewport allow X from 0 to 800 and Y from 0 to
                    // 600.
                    _position.X = MathHelper.Clamp(_position.X, Limits.Value.X, Limits.Value.X + Limits.Value.Width - viewport.Width);
                    _position.Y = MathHelper.Clamp(_position.Y, Limits.Value.Y, Limits.Value.Y + Limits.Value.Height - viewport.Height);
                }
            }
        }

        public Vector2 Origin
        {
            get
            {
                return _origin;
            }

            set
            {
                _origin = value;
            }
        }

        public float Zoom
        {
            get
            {
                return _zoom;
            }

            set
            {
                _zoom = value;
            }
        }

        public float Rotation
        {
            get
            {
                return _rotation;
            }

            set
            {
                _rotation = value;
            }
        }

        public void Center()
        {
            if (Limits == null)
                return;
            var limits = Limits.Value;
            var viewport = _graphicsDevice.Viewport;

            // Integer division runs before the float conversion, so an odd difference drops half a
            // pixel: 801 minus 640 gives 80. The negative position moves the smaller map to the
            // middle of the screen, and writing _position directly skips the Position clamp.
            float width = (viewport.Width - limits.Width) / 2;
            float height = (viewport.Height - limits.Height) / 2;

            _position = new Vector2(-width, -height);
        }

        public Rectangle? Limits
        {
            get
            {
                return _limits;
            }
            set
            {
                _limits = value;
                if (value != null)
                {
                    var viewport = _graphicsDevice.Viewport;
                    limitsBigger = value.Value.Width > viewport.Width ||
                        value.Value.Height > viewport.Height;

                    // Reassigning Position to itself reruns the clamp against the new bounds.
                    Position = Position;
                }
                else
                {
                    limitsBigger = false;
                    _limits = null;
                }


            }
        }

        public Matrix GetViewMatrix()
        {
            // Translating by -Origin, rotating and scaling, then translating back makes rotation
            // and zoom pivot on the viewport center that ScreenChanged stores in Origin.
            return Matrix.CreateTranslation(new Vector3(-Position, 0.0f)) *
                    Matrix.CreateTranslation(new Vector3(-Origin, 0.0f)) *
                    Matrix.CreateRotationZ(Rotation) *
                    Matrix.CreateScale(Zoom) *
                    Matrix.CreateTranslation(new Vector3(Origin, 0.0f));
        }

        public void LookAt(bool useDeadZone, Vector2 position) //center
        {
            if (_limits != null && !limitsBigger)
            {
                Center();
            }
            else
            {
                Viewport viewPort = _graphicsDevice.Viewport;
                if (useDeadZone && Zoom == 1)
                {

                    // The target's screen offset is compared against a band one third of the
                    // viewport from each edge. For a 900-wide viewport with camera X 0, a target
                    // at X 700 exceeds 600, so the camera moves to X 100 and the target sits on
                    // the band edge. Each assignment goes through Position, so the later checks
                    // see the clamped value.
                    if (position.X - _position.X > viewPort.Width - deadZoneX)
                    {

                        Position = new Vector2(_position.X +
                            (position.X - _position.X) - (viewPort.Width - deadZoneX),
                            _position.Y);
                    }
                    if (position.X - _position.X < deadZoneX)
                    {

                        Position = new Vector2(_position.X +
                            (position.X - _position.X) - deadZoneX,
                            _position.Y);
                    }
                    if (position.Y - _position.Y > viewPort.Height - deadZoneY)
                    {

                        Position = new Vector2(_position.X,
                            _position.Y +
                            (position.Y - _position.Y) - (viewPort.Height - deadZoneY));
                    }
                    if (position.Y - _position.Y < deadZoneY)
                    {
                        Position = new Vector2(_position.X,
                            _position.Y + (position.Y - _position.Y) - deadZoneY);
                    }

                }
                else
                    Position = position - new Vector2(viewPort.Width / 2f, viewPort.Height / 2f);
            }
        }

        public void Move(Vector2 displacement, bool respectRotation = false)
        {
            // Rotating by the inverse of Rotation turns a screen-space step into a world-space
            // one, so a rotated view still moves along screen axes.
            if (respectRotation)
            {
                displacement = Vector2.Transform(displacement,
                    Matrix.CreateRotationZ(-Rotation));
            }

            Position += displacement;
        }

        public void ScreenChanged()
        {
            Viewport viewPort = _graphicsDevice.Viewport;

            deadZoneX = viewPort.Width / 3;
            deadZoneY = viewPort.Height / 3;

            Origin = new Vector2(viewPort.Width / 2f, viewPort.Height / 2f);

            if (_limits != null)
            {
                limitsBigger = _limits.Value.Width > viewPort.Width ||
                        _limits.Value.Height > viewPort.Height;

                if (!limitsBigger)
                {
                    Center();
                }
            }

        }
    }
}
