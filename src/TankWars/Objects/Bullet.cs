/*
 * A projectile fired by a Tank. Each Update moves it by its direction times its speed, then checks
 * whether its flight ends. It ends when its speed or direction is zero, when it leaves the world,
 * when it hits a blocking collision tile, or when it overlaps a tank or another bullet. Ending
 * always spawns a SmallFire effect, queues the bullet's own deletion and plays the hit sound.
 * Destroyable tiles that are hit become passable and lose their texture, and a tank hit credits
 * the owner with a kill. The sound instance is created in Initialize and released in Delete.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TankWars.Engine;
using Microsoft.Xna.Framework.Audio;


namespace TankWars.Objects{
    public class Bullet : GameObject{
        private Texture2D _skin;
        private int dirX;
        private int dirY;
        private SoundEffectInstance _boom;
        /// <summary>
        /// The tank credited in Kills when this bullet hits a tank; it must not be null by then.
        /// </summary>
        private Tank owner;

        internal float _speed=2.0f;

        /// <summary>
        /// Source rectangles in the bullets texture: entries 0 and 1 are 5x10 vertical sprites,
        /// chosen for moving down and up; entries 2 and 3 are 10x5 horizontal sprites, for moving
        /// left and right.
        /// </summary>
        private static Rectangle[] skinDirection = new Rectangle[]{
            new Rectangle(0,0,5,10), new Rectangle(10,0,5,10), new Rectangle(20,0,10,5), new Rectangle(30,0,10,5)
        };

        /// <summary>
        /// Also used when both directions are zero.
        /// </summary>
        private Rectangle skinDir = skinDirection[0];

        /// <summary>
        /// Tile checks compare directions with exactly 1 or -1, so other values still move the
        /// bullet but skip the tile test; a nonzero dx takes precedence over dy when choosing the
        /// sprite.
        /// </summary>
        public Bullet(Tank owner,int dx, int dy){
            this.owner=owner;
            dirX=dx;
            dirY=dy;
            if (dirX > 0) skinDir=skinDirection[3];
            else if (dirX < 0) skinDir=skinDirection[2];
            else if (dirY > 0) skinDir = skinDirection[0];
            else if (dirY < 0)  skinDir = skinDirection[1];
            // The hitbox takes the sprite's size, so it is 5x10 when moving vertically and 10x5
            // when moving horizontally.
            _location.Height=skinDir.Height;
            _location.Width=skinDir.Width;
        }

        internal override void Initialize(ContentManager content, World world){
            base.Initialize( content, world);
            _skin=content.Load<Texture2D>(Contents.Textures.bullets);
            // base.Initialize must set _world first, and the world's soundManager must already be
            // assigned.
            _boom=_world.soundManager.CreateInstance(Contents.Audios.boom_wall);
            _boom.Volume=0.3F;
            
        }

        // Move the position
        internal override void Update(GameTime gameTime){
            Rectangle worldBounds=_world.Size;         
            // Speed 2 with dirX 1 moves 2 pixels per frame; the int cast truncates, so speed 2.5
            // from X 10 lands on 12.
            _location.X = (int)(_location.X + dirX * _speed);
            _location.Y = (int)(_location.Y + dirY * _speed); 
            
            // Destroy if speed is 0
            if (_speed == 0.0f){
                SmallFire FS =new SmallFire();
                _world.Spawn(FS);
                FS.SetPositionWithTileOffset(_location.X, _location.Y);
                _world.Delete(this); 
                _boom.Play();
            }

            // not moving
            else if (dirX ==0 && dirY == 0){
                SmallFire FS =new SmallFire();
                _world.Spawn(FS);
                FS.SetPositionWithTileOffset(_location.X, _location.Y); 
                _world.Delete(this);
                _boom.Play();
            }
            
            // Check if the bullet has collided with anything else
            // Check outer world
            else if (_location.X < 0){
                SmallFire FS =new SmallFire();
                _world.Spawn(FS);
                FS.SetPositionWithTileOffset(_location.X, _location.Y);
                _world.Delete(this);
                _boom.Play();
            }
                
            else if (_location.Right >= worldBounds.Right){
                SmallFire FS =new SmallFire();
                _world.Spawn(FS);
                FS.SetPositionWithTileOffset(_location.X, _location.Y);
                _world.Delete(this);
                _boom.Play();
            }
                
            else if (_location.Y < 0){
                SmallFire FS =new SmallFire();
                _world.Spawn(FS);
                FS.SetPositionWithTileOffset(_location.X, _location.Y);
                _world.Delete(this);
                _boom.Play();
            }
            
            else if (_location.Bottom >= worldBounds.Bottom){       
                SmallFire FS =new SmallFire();
                _world.Spawn(FS);
                FS.SetPositionWithTileOffset(_location.X, _location.Y);
                _world.Delete(this);
                _boom.Play();
            }
            
            else{
            //collison with tile
                int posY_upper=_location.Y/(_world.MapData.TileHeight);
                // Tile indexes under the bullet's edges: with 16px tiles, a 10 wide bullet at X 30
                // gives left 1 and right 40/16 = 2. Right and Bottom lie one pixel past the
                // sprite, so an edge on a tile boundary tests the next tile.
                int posY_bottom=_location.Bottom/ _world.MapData.TileHeight;
                int posX_left = _location.X/_world.MapData.TileWidth;
                int posX_right = _location.Right/_world.MapData.TileWidth;
                int fireX, fireY;
                
                // 子弹向右边
                if (dirX == 1){	
                    // Moving right tests the two tiles under the right edge, at the bottom and top
                    // rows.
                    Tile test3=_world.GetTile(posX_right, posY_bottom);
                    Tile test4 = _world.GetTile(posX_right, posY_upper);     
                    // A hit needs at least one of the two tiles to be neither Passable nor
                    // PassOver; PassOver tiles let bullets fly through.
                    if(!((test3.Passable||test3.PassOver) && (test4.Passable||test4.PassOver))){
                        // Clears both bricks when both are destroyable. Their Destroyable flags
                        // are then false, so the chain below takes its final branch and sets the
                        // fire position.
                        if (test3.Destroyable && test4.Destroyable){
                            test3.Passable=true;
                            test3.Destroyable=false;
                            test3.Texture=null;
                            test4.Passable=true;
                            test4.Destroyable=false;
                            test4.Texture=null;
                            fireX=test4.Location.Left;
                            fireY=test4.Location.Bottom;
                        }
                        // Only the destroyable tile of the pair is cleared; a blocking tile that
                        // is not destroyable stops the bullet and stays unchanged.
                        if(test4.Destroyable){
                            test4.Passable=true;
                            test4.Destroyable=false;
                            test4.Texture=null;
                            fireX = test3.Location.Left;
                            fireY = test4.Location.Center.Y;

                        } 
                        else if(test3.Destroyable){
                            test3.Passable=true;
                            test3.Destroyable=false;
                            test3.Texture=null;

                            fireX = test3.Location.Left;
                            fireY = test4.Location.Center.Y;


                        }

                        else{
                           fireX = test3.Location.Left;
                           fireY = test4.Location.Center.Y;

                        }
                        // The effect is spawned at the struck edge, here the left side of the tile
                        // column, and vertically at the centre of the upper tile.
                        SmallFire FS =new SmallFire();
                        _world.Spawn(FS);
                        FS.SetPositionWithTileOffset(fireX, fireY);
                        
                        _world.Delete(this);
                        _boom.Play();    
                        // Returning skips the object checks, so a bullet stopped by a tile cannot
                        // also hit a tank in the same frame.
                        return;
                    }              
                }
                //子弹向左
                else if (dirX == -1){                
                    // Moving left tests the left column; the effect is placed at the struck tiles'
                    // right edge.
                    Tile test3=_world.GetTile(posX_left, posY_upper);
                    Tile test4 = _world.GetTile(posX_left, posY_bottom); 
                    if(!((test3.Passable||test3.PassOver) && (test4.Passable||test4.PassOver))){
                       
                        if (test3.Destroyable && test4.Destroyable){
                            test3.Passable=true;
                            test3.Destroyable=false;
                            test3.Texture=null;
                            test4.Passable=true;
                            test4.Destroyable=false;
                            test4.Texture=null;
                            fireX=test4.Location.Right;
                            fireY=test4.Location.Bottom;
                        }

                        if(test4.Destroyable){
                            test4.Passable=true;
                            test4.Destroyable=false;
                            test4.Texture=null;

                            fireX = test3.Location.Right;
                            fireY = test4.Location.Center.Y;
                        } 
                        else if(test3.Destroyable){
                            test3.Passable=true;
                            test3.Destroyable=false;
                            test3.Texture=null;

                            fireX = test3.Location.Right;
                            fireY = test4.Location.Center.Y;
                        }

                        else{
                           fireX = test3.Location.Right;
                           fireY = test4.Location.Center.Y;

                        }
                        SmallFire FS =new SmallFire();
                        _world.Spawn(FS);
                        FS.SetPositionWithTileOffset(fireX, fireY);
                        
                        _world.Delete(this);
                        _boom.Play();      
                        return;
                    }
                    
                }else if (dirY == 1){
                    // Moving down tests the bottom row; the effect is placed at the top edge of
                    // the struck tiles.
                    Tile test3= _world.GetTile(posX_left, posY_bottom);
                    Tile test4= _world.GetTile(posX_right, posY_bottom); 
                    if(!((test3.Passable||test3.PassOver) && (test4.Passable||test4.PassOver))){
                        if (test3.Destroyable && test4.Destroyable){
                            test3.Passable=true;
                            test3.Destroyable=false;
                            test3.Texture=null;
                            test4.Passable=true;
                            test4.Destroyable=false;
                            test4.Texture=null;
                            fireX=test3.Location.Right;
                            fireY=test3.Location.Top;
                        }
                        if(test4.Destroyable){
                            test4.Passable=true;
                            test4.Destroyable=false;
                            test4.Texture=null;

                            fireX = test4.Location.Center.X;
                            fireY = test3.Location.Top;
                        }
                        else if(test3.Destroyable){
                            test3.Passable=true;
                            test3.Destroyable=false;
                            test3.Texture=null;

                            fireX = test4.Location.Center.X;
                            fireY = test3.Location.Top;
                        }

                        else{
                           fireX = test4.Location.Center.X;
                           fireY = test3.Location.Top;

                        }
                        SmallFire FS =new SmallFire();
                        _world.Spawn(FS);
                        FS.SetPositionWithTileOffset(fireX, fireY);
                        
                        _world.Delete(this);
                        _boom.Play();
                        return;
                    }
                
                }else if (dirY == -1){
                    // Moving up tests the top row; the effect is placed at the bottom edge of the
                    // struck tiles.
                    Tile test3= _world.GetTile(posX_left, posY_upper);
                    Tile test4= _world.GetTile(posX_right, posY_upper); 
                    if(!((test3.Passable||test3.PassOver) && (test4.Passable||test4.PassOver))){
                        if (test3.Destroyable && test4.Destroyable){
                            test3.Passable=true;
                            test3.Destroyable=false;
                            test3.Texture=null;
                            test4.Passable=true;
                            test4.Destroyable=false;
                            test4.Texture=null;     
                            fireX=test3.Location.Right;
                            fireY=test3.Location.Top;
                        }
                        if(test4.Destroyable){
                            test4.Passable=true;
                            test4.Destroyable=false;
                            test4.Texture=null;

                            fireX =test4.Location.Center.X;
                            fireY =test3.Location.Bottom;
                        }
                        else if(test3.Destroyable){
                            test3.Passable=true;
                            test3.Destroyable=false;
                            test3.Texture=null;

                            fireX = test4.Location.Center.X;
                            fireY = test3.Location.Bottom;
                        }

                        else{
                           fireX = test4.Location.Center.X;
                           fireY = test3.Location.Bottom;

                        }
                        SmallFire FS =new SmallFire();
                        _world.Spawn(FS);
                        FS.SetPositionWithTileOffset(fireX, fireY);
                        
                        _world.Delete(this);
                        _boom.Play();
                        return;
                    }
                }


                //check for other objects
                foreach (GameObject _obj in _world._objects){
                    if (_obj==this) continue;
                    else if (_obj is Tank){
                        if (_location.Intersects(_obj.Location)){
                            ((Tank)_obj).UnderAttack();
                            // Deletion is queued twice in this branch; World.Update deletes the
                            // object only once, because it checks IsDeleted.
                            _world.Delete(this);
                            SmallFire FS =new SmallFire();
                            _world.Spawn(FS);
                            FS.SetCenter(_location.X + _location.Width /2, _location.Y + _location.Height/2);
                            _world.Delete(this);
                            _boom.Play();
                            // Counts every tank hit for the owner, which PlayerHUD shows next to
                            // its icon.
                            owner.Kills+=1;
                            break;                            
                        }
                    }
                    else if (_obj is Bullet){
                        if (_location.Intersects(_obj.Location)){
                            ((Bullet)_obj).UnderAttack();
                            _world.Delete(this);
                            SmallFire FS =new SmallFire();
                            _world.Spawn(FS);
                            FS.SetCenter(_location.X + _location.Width /2, _location.Y + _location.Height/2);
                            _world.Delete(this);
                            _boom.Play();
                            break;   
                        }
                    }
                }            
            }      
            
        }

        internal override void Draw(GameTime gameTime, SpriteBatch batch){
            batch.Draw(_skin,_location, skinDir, Color.White);
        }

        /// <summary>
        /// Used when another bullet hits this one; the effect is centred before Spawn, so it is
        /// positioned before Initialize runs.
        /// </summary>
        public void UnderAttack(){
            SmallFire FS =new SmallFire();
            FS.SetCenter(_location.X + _location.Width / 2, _location.Y + _location.Height / 2);
            _world.Spawn(FS);
            _world.Delete(this);
            _boom.Play();
        }

        internal override void Delete(){
            // Returns the sound instance to the sound manager before the base deletion; World
            // calls this once per bullet.
            _world.soundManager.Release(_boom);
            base.Delete();
        }


    }
}
