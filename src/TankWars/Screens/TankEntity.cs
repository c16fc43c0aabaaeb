/*
 * Moves one intro tank toward TargetPosition by up to Speed units per call on one axis, finishing
 * X first when _firstDirection is set and Y first otherwise, and steps its animation frame within
 * the block for its heading.
 */
using Microsoft.Xna.Framework;
using TankWars.Engine;

namespace TankWars.Screens
{
    class TankEntity
    {
        private const float Speed = 4f;

        public Vector2 Position;
        public Vector2 TargetPosition;
        public Vector2 SecundTargetPosition;
        public MovableObjectMapping Texture;
        public bool _firstDirection;

        public bool Update(GameTime gameTime)
        {
            var delta = TargetPosition - Position;
            if (delta == Vector2.Zero)
                return true;

            if (delta.X != 0 && (_firstDirection || delta.Y == 0))
            {
                Position.X += MathHelper.Clamp(delta.X, -Speed, Speed);
                Turn(delta.X > 0 ? 0 : 8);
            }
            else
            {
                Position.Y += MathHelper.Clamp(delta.Y, -Speed, Speed);
                Turn(delta.Y > 0 ? 16 : 24);
            }

            return Position == TargetPosition;
        }

        private void Turn(int firstState)
        {
            // Keeps the frame inside the 8-frame block starting at firstState: from state 5,
            // moving down gives 16 + 6 = 22.
            Texture.CurrentState = firstState + (Texture.CurrentState + 1) % 8;
        }
    }
}
