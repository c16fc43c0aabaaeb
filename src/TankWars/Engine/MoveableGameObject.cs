/*
 * Moves a rectangle-bounded object across a tile map one step per call, keeping it inside the
 * world and out of impassable tiles. Move projects the step, swaps width and height when the
 * object turns between axes, and clamps the result to the world. Once the direction has been held
 * for over 100 ms, it may redirect the object sideways around a tile corner, rewriting the
 * caller's dirX and dirY. It then tests three tiles on the leading edge and either commits the
 * step or stops against the blocking tile.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace TankWars.Engine
{
    public class MoveableGameObject : GameObject
    {
        float _speed = 2;
        public virtual float CurrentSpeed { get { return _speed; } set { _speed = value; } }

        /// <summary>
        /// The total game time of the previous call, and the milliseconds of uninterrupted
        /// movement; a gap of more than 150 ms between calls resets the latter.
        /// </summary>
        double _lastMove = 0; 
        double _pushTime = 0;

        /// <summary>
        /// The direction of the last call that got past the early returns. A stopped object keeps
        /// its old value, so resuming on the same axis does not swap its size.
        /// </summary>
        protected int current_dx = 0, current_dy = 0;

        public virtual bool Move(GameTime gameTime, ref int dirX, ref int dirY)
        {
            bool correctedDir = false;
            bool pushed = false;

            int mdx = 0;

            float currentSpeed = CurrentSpeed;

            if (dirX == 0 && dirY == 0)
                return false;
            if (currentSpeed == 0)
                return false;

            Rectangle newLoc = Location;
            Rectangle wSize = _world.Size;
            Point currPoint;
            // minDim is the larger side, used below as the object's extent from Location in the
            // corner tests.
            int minDim = System.Math.Max(_location.Height, _location.Width);

            // The cast truncates toward zero, so a fractional speed moves unevenly: with speed 2.5
            // from X 10, moving right gives 12 (2 pixels) and moving left gives 7 (3 pixels).
            newLoc.X = (int)(newLoc.X + dirX * currentSpeed);
            newLoc.Y = (int)(newLoc.Y + dirY * currentSpeed);


            // A turn rotates the object a quarter turn, so its box swaps sides; a 29x24 box
            // becomes 24x29.
            if ((current_dx != 0 && dirX == 0) || //moved from horizontal to vertical direction
                (current_dy != 0 && dirY == 0))   //moved from vertical to horizontal direction
            {
                newLoc.Width = _location.Height;
                newLoc.Height = _location.Width;
            }

            //Horizontal
            if (newLoc.X < 0)
                newLoc.X = 0;
            // Right is exclusive, so the box stops one pixel short of the world edge: in an
            // 800-wide world, a 29-wide box stops at X 770.
            if (!(newLoc.Right < wSize.Right))
                newLoc.X = wSize.Right - 1 - newLoc.Width;

            //Vertical
            if (newLoc.Y < 0)
                newLoc.Y = 0;
            if (!(newLoc.Bottom < wSize.Bottom))
                newLoc.Y = wSize.Bottom - 1 - newLoc.Height;

            currPoint = newLoc.Center;

            int t = newLoc.Y / _world.MapData.TileHeight;
            int b = newLoc.Bottom / _world.MapData.TileHeight;
            int l = newLoc.X / _world.MapData.TileWidth;
            int r = newLoc.Right / _world.MapData.TileWidth;

            int cX = currPoint.X / _world.MapData.TileWidth;
            int cY = currPoint.Y / _world.MapData.TileHeight;

            // The add comes before the gap check, so the first call after a pause ends at zero. At
            // 16.7 ms per frame, the total first passes 100 on the seventh consecutive call.
            _pushTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            if (gameTime.TotalGameTime.TotalMilliseconds - _lastMove > 150)
            {
                _pushTime = 0; 
            }

            pushed = _pushTime > 100;
            _lastMove = gameTime.TotalGameTime.TotalMilliseconds;
            if (pushed)
            {
                Tile corner, cornerWall;

                #region Snap

                // Snapping happens when exactly one of the two leading-corner tiles is blocked and
                // the object is within a pixel of that row or column. The direction then turns
                // sideways toward the open side. The new speed is the overlap with the blocking
                // tile, passed through Calc.Clamp with 1 and the current speed as bounds.
                if (dirY == 1)
                {
                    corner = _world.GetTile(l, b);
                    cornerWall = _world.GetTile(r, b);

                    if (corner.Location.Y - (Location.Y + minDim) <= 1)
                        if (corner.Passable && !cornerWall.Passable)
                        {
                            dirX = -1;
                            dirY = 0;
                            correctedDir = true;
                            // Example: X 100, larger side 29 and a blocking tile at X 128 give an
                            // overlap of 1 before clamping.
                            currentSpeed = Calc.Clamp(Location.X + minDim - cornerWall.Location.X, 1, currentSpeed);
                        }
                        else if (!corner.Passable && cornerWall.Passable)
                        {
                            dirX = 1;
                            dirY = 0;
                            correctedDir = true;
                            currentSpeed = Calc.Clamp(corner.Location.Right - Location.X, 1, currentSpeed);
                        }
                }
                else if (dirY == -1)
                {
                    corner = _world.GetTile(l, t);
                    cornerWall = _world.GetTile(r, t);

                    if (Location.Y - corner.Location.Bottom <= 1)
                        if (corner.Passable && !cornerWall.Passable)
                        {
                            dirX = -1;
                            dirY = 0;
                            correctedDir = true;
                            currentSpeed = Calc.Clamp(Location.X + minDim - cornerWall.Location.X, 1, currentSpeed);
                        }
                        else if (!corner.Passable && cornerWall.Passable)
                        {
                            dirX = 1;
                            dirY = 0;
                            correctedDir = true;
                            currentSpeed = Calc.Clamp(corner.Location.Right - Location.X, 1, currentSpeed);
                        }
                }
                else if (dirX == -1)
                {
                    corner = _world.GetTile(l, t);
                    cornerWall = _world.GetTile(l, b);

                    if (Location.X - corner.Location.Right <= 1)
                        if (corner.Passable && !cornerWall.Passable)
                        {
                            dirX = 0;
                            dirY = -1;
                            correctedDir = true;
                            currentSpeed = Calc.Clamp(Location.Y + minDim - cornerWall.Location.Y, 1, currentSpeed);
                        }
                        else if (!corner.Passable && cornerWall.Passable)
                        {
                            dirX = 0;
                            dirY = 1;
                            correctedDir = true;
                            currentSpeed = Calc.Clamp(corner.Location.Bottom - Location.Y, 1, currentSpeed);
                        }
                }
                else if (dirX == 1)
                {
                    corner = _world.GetTile(r, t);
                    cornerWall = _world.GetTile(r, b);

                    if (corner.Location.X - (Location.X + minDim) <= 1)
                        if (corner.Passable && !cornerWall.Passable)
                        {
                            dirX = 0;
                            dirY = -1;
                            correctedDir = true;
                            currentSpeed = Calc.Clamp(Location.Y + minDim - cornerWall.Location.Y, 1, currentSpeed);
                        }
                        else if (!corner.Passable && cornerWall.Passable)
                        {
                            dirX = 0;
                            dirY = 1;
                            correctedDir = true;
                            currentSpeed = Calc.Clamp(corner.Location.Bottom - Location.Y, 1, currentSpeed);
                        }
                }
                #endregion
            }

            // After a snap, the step is rebuilt from the unmoved Location in the new direction,
            // because newLoc still holds the blocked step. The swap, clamps and tile indexes are
            // then repeated.
            if (correctedDir)
            {
                newLoc = Location;
                newLoc.X = (int)(newLoc.X + dirX * currentSpeed);
                newLoc.Y = (int)(newLoc.Y + dirY * currentSpeed);

                if ((current_dx != 0 && dirX == 0) || //moved from horizontal to vertical direction
                    (current_dy != 0 && dirY == 0))   //moved from vertical to horizontal direction
                {
                    newLoc.Width = _location.Height;
                    newLoc.Height = _location.Width;
                }

                //Horizontal
                if (newLoc.X < 0)
                    newLoc.X = 0;
                if (!(newLoc.Right < wSize.Right))
                    newLoc.X = wSize.Right - 1 - newLoc.Width;

                //Vertical
                if (newLoc.Y < 0)
                    newLoc.Y = 0;
                if (!(newLoc.Bottom < wSize.Bottom))
                    newLoc.Y = wSize.Bottom - 1 - newLoc.Height;

                currPoint = newLoc.Center;

                t = newLoc.Y / _world.MapData.TileHeight;
                b = newLoc.Bottom / _world.MapData.TileHeight;
                l = newLoc.X / _world.MapData.TileWidth;
                r = newLoc.Right / _world.MapData.TileWidth;

                cX = currPoint.X / _world.MapData.TileWidth;
                cY = currPoint.Y / _world.MapData.TileHeight;
            }


            Tile t1, t2, t3;

            // The check covers both corners and the center of the leading edge. The chain tests
            // dirX first, so the vertical branches run only when dirX is neither 1 nor -1.
            if (dirX == 1)
            {
                t1 = _world.GetTile(r, b);
                t2 = _world.GetTile(r, t);
                t3 = _world.GetTile(r, cY);
                if (t1.Passable && t2.Passable && t3.Passable)
                {
                    mdx = newLoc.X - Location.X;
                    _location = newLoc;

                }
                else
                {
                    // When blocked, the object parks one pixel left of the blocking column: if
                    // that tile's X is 160, a 29-wide box ends at X 130 with Right 159.
                    newLoc.X = t1.Location.X - newLoc.Width - 1;
                    mdx = newLoc.X - Location.X;
                    _location = newLoc;
                }
            }
            else if (dirX == -1)
            {
                t1 = _world.GetTile(l, t);
                t2 = _world.GetTile(l, b);
                t3 = _world.GetTile(l, cY);
                if (t1.Passable && t2.Passable && t3.Passable)
                {
                    mdx = Location.X - newLoc.X;
                    _location = newLoc;

                }
                else
                {
                    // Moving left stops flush with the blocking tile's right edge, with no
                    // one-pixel gap as on the right and bottom sides.
                    newLoc.X = t1.Location.Right;
                    mdx = Location.X - newLoc.X;
                    _location = newLoc;
                }
            }
            else if (dirY == 1)
            {
                t1 = _world.GetTile(l, b);
                t2 = _world.GetTile(r, b);
                t3 = _world.GetTile(cX, b);
                if (t1.Passable && t2.Passable && t3.Passable)
                {
                    mdx = newLoc.Y - Location.Y;
                    _location = newLoc;

                }
                else
                {
                    newLoc.Y = t1.Location.Top - newLoc.Height - 1;
                    mdx = newLoc.Y - Location.Y;
                    _location = newLoc;
                }
            }
            else if (dirY == -1)
            {
                t1 = _world.GetTile(l, t);
                t2 = _world.GetTile(r, t);
                t3 = _world.GetTile(cX, t);
                if (t1.Passable && t2.Passable && t3.Passable)
                {
                    mdx = Location.Y - newLoc.Y;
                    _location = newLoc;

                }
                else
                {
                    newLoc.Y = t1.Location.Bottom;
                    mdx = Location.Y - newLoc.Y;
                    _location = newLoc;
                }
            }

            current_dx = dirX;
            current_dy = dirY;

            // mdx is the signed distance along the axis of travel. It can be zero, or point
            // backward when the object is placed back against a wall; any nonzero value counts as
            // a move.
            return mdx > 0 || mdx < 0;
        }
    }
}
