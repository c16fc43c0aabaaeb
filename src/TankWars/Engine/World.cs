/*
 * Holds the loaded level and every live game object. Spawn and Delete only add to pending lists,
 * which Update applies after updating the live list, so objects can spawn or delete others while
 * the live list is being enumerated. Draw renders everything in one camera-transformed sprite
 * batch, in this order: background and collision tiles, then objects, then foreground tiles on
 * top. The lookup helpers turn an object's pixel position into mesh or tile indexes by dividing by
 * the tile size.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using TankWars.Engine.Map;


namespace TankWars.Engine{
    public class World{
        private Rectangle _size;
        public Rectangle Size{
            get { return _size; }
        }

        //Camera instance
        internal Camera _camera;
        //Map tile data
        public MapModel MapData;
        /// <summary>
        /// Internal so bullets can scan it for hits during their own Update, which works because
        /// additions and removals wait in the pending lists.
        /// </summary>
        internal List<GameObject> _objects=new List<GameObject>();
        /// <summary>
        /// Objects spawned this frame; they join the live list at the end of Update, so they are
        /// first updated on the next frame.
        /// </summary>
        private List<GameObject> _new=new List<GameObject>();
        /// <summary>
        /// Objects queued for removal; the same object may be queued more than once, and removal
        /// handles that.
        /// </summary>
        private List<GameObject> _removeable=new List<GameObject>();
        //The contentmanager
        private ContentManager _content;
        //The sound engine
        public SoundManager soundManager;
        
        /// <summary>
        /// LoadContent must run before Spawn, because Spawn hands the stored content manager to
        /// each object's Initialize.
        /// </summary>
        public World(Camera camera){
            _camera=camera;
        }
        
        //载入地图
        public void LoadContent(ContentManager content,string levelName){
            // load the tile data
            //Map has a custom reader
            MapData=content.Load<MapModel>(levelName);
            // World size in pixels, from the tile count times the tile size: 40x30 tiles of 16x16
            // give 640x480.
            _size=new Rectangle(0,0,MapData.Width*MapData.TileWidth,MapData.Height*MapData.TileHeight);
            //Set the camera limits who follows the world boundaries
            _camera.Limits=new Rectangle(0,0,_size.Width,_size.Height);    
            _content = content;
        }

        //取下载的
        public void UnLoad(){
            // Deletes every live object that is not already deleted, then empties the live list.
            foreach (GameObject obj in _objects){
                if (!obj.IsDeleted)
                    obj.Delete();
            }
            _objects.Clear();
        }

        public void Delete(GameObject obj){
            // Only queues the object; it stays live and keeps updating until the removal step of
            // the current or next World.Update.
            _removeable.Add(obj);
        }
        
        public void Spawn(GameObject obj)
        {
            //initialize it
            _new.Add(obj);
            // Initializing right away lets the caller position the new object immediately after
            // Spawn, as Bullet does with SmallFire.
            obj.Initialize(_content,this);
        }
        
        public void Update(GameTime gameTime){
            // Objects update in the order they were added.
            foreach (GameObject obj in _objects){
                obj.Update(gameTime);
            }

            if (_removeable.Count>0){
                foreach (GameObject obj in _removeable){
                    // Remove is harmless when the object is absent, and the IsDeleted check below
                    // keeps a doubly queued object from being deleted twice.
                    _objects.Remove(obj);
                    if (!obj.IsDeleted){
                        obj.Delete();
                    }
                }
                _removeable.Clear();
            }
            if (_new.Count>0){
                foreach (GameObject obj in _new){
                    //initialize if not done yet (maybe already done inside spawn
                    if (!obj.IsInitialized)
                        obj.Initialize(_content, this);
                    //add it
                    _objects.Add(obj);
                    // Each object's Spawn hook runs only after it has been added to the live list.
                    obj.Spawn();
                }
                _new.Clear();
            }
        }
        
        //画地图
        public void Draw(GameTime gameTime,SpriteBatch spriteBatch){
            //第一个背景，后一个在前面，第二个载体（对象） 第三个是地图数据
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, _camera.GetViewMatrix());
            
            // Map layers are indexed [x, y], column first; null tiles or tiles without a texture
            // are skipped, so cleared bricks vanish from the screen.
            for (int y=0;y<MapData.Height;y++){
                for (int x =0;x<MapData.Width;x++){
                    Tile tile= MapData.Background[x, y];
                    if (tile != null && tile.Texture!=null){
                        spriteBatch.Draw(tile.Texture, tile.Location, tile.TextureSource, Color.White);
                    }
                    // The collision layer draws right after the background cell, so it sits on top
                    // of it.
                    tile= MapData.Collision[x, y];
                    if (tile != null && tile.Texture!=null){
                        spriteBatch.Draw(tile.Texture,tile.Location,tile.TextureSource, Color.White);
                    }
                    
                }
            }
            //画特效（载体）
            foreach (GameObject obj in _objects){
                // Deferred sorting draws in call order, so objects sit above the collision tiles
                // and below the foreground drawn next.
                obj.Draw(gameTime, spriteBatch);
            }

            for (int y=0;y<MapData.Height;y++){
                for (int x =0;x<MapData.Width;x++){
                    Tile tile= MapData.Foreground[x, y];
                    if (tile != null && tile.Texture!=null){
                        spriteBatch.Draw(tile.Texture, tile.Location, tile.TextureSource, Color.White);
                    }                  
                }
            }
            spriteBatch.End();
        }
        
        //2个用于相对点的代码转换
        public Vector2 WorldToScreen(Vector2 worldPosition){
            // Applies the same camera view matrix used by Draw; ScreenToWorld inverts that matrix
            // to map back.
            return Vector2.Transform(worldPosition, _camera.GetViewMatrix());
        }

        public Vector2 ScreenToWorld(Vector2 screenPosition){
            // 取反
            return Vector2.Transform(screenPosition, Matrix.Invert(_camera.GetViewMatrix()));
        }

        // 两个GameObj寻路
        public LinkedList<MeshNode> FindPath(GameObject obj1, GameObject obj2){
            Rectangle loc1 = obj1.Location;
            // Uses the object's top-left corner with no bounds check: at (40,70) with 16x16 tiles
            // it picks Nodes[2,4].
            MeshNode m1 = MapData.Nodes[loc1.X / MapData.TileWidth, loc1.Y / MapData.TileHeight];
            Rectangle loc2 = obj2.Location;
            MeshNode m2 = MapData.Nodes[loc2.X / MapData.TileWidth, loc2.Y / MapData.TileHeight];
            return MapData.FindPath(m1, m2);
        }

        //obj和点的寻路
        public LinkedList<MeshNode> FindPath(GameObject obj1, MeshNode end){
            Rectangle loc1 = obj1.Location;
            MeshNode m1 = MapData.Nodes[loc1.X / MapData.TileWidth, loc1.Y / MapData.TileHeight];
            return MapData.FindPath(m1, end);
        }

        //得到Obj在哪个Mesh上面
        public MeshNode GetMeshNode(GameObject obj1){
            Rectangle loc1 = obj1.Location;
            return MapData.Nodes[loc1.X / MapData.TileWidth, loc1.Y / MapData.TileHeight];
        }
        //得到指定x和y方向上的Mesh
        public MeshNode GetMeshNode(int x, int y){
            // Returns null for coordinates outside the mesh, whereas the object-based overload and
            // GetTile index the arrays directly.
            if(x<0|| x>=MapData.MeshWidth || y<0 || y>=MapData.MeshHeight) return null;
            return MapData.Nodes[x, y];
        }
        
        //得到指定x和y方向上的Tile
        public Tile GetTile(int x, int y){
            // Reads only the collision layer, which is what bullets test and clear.
            return MapData.Collision[x, y];
        }
    }
}
