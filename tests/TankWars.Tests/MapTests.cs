/*
 * Loads default0 through the game's content pipeline and checks what the map reader builds from
 * it, then runs FindPath on that terrain and on a room walled shut by the test.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using TankWars.Engine;
using TankWars.Engine.Map;
using Xunit;

namespace TankWars.Tests
{
    public class MapTests
    {
        [Fact]
        public void Default0LoadsItsLayersTilesAndSpawnObjects()
        {
            var harness = new GameHarness();
            var map = harness.Game.Content.Load<MapModel>(Contents.Datas.default0);
            Assert.Equal(new[] { 44, 42, 16, 16 }, new[] { map.Width, map.Height, map.TileWidth, map.TileHeight });
            Assert.NotNull(map.Background[0, 0].Texture);
            Assert.All(map.Collision.Cast<Tile>(), tile => Assert.NotNull(tile));
            Assert.Contains(null, map.Foreground.Cast<Tile>());
            Assert.Contains(map.Foreground.Cast<Tile>(), tile => tile != null);

            // Known cells of default0: empty floor, brick, water and steel, each checked by its
            // flags.
            var floor = map.Collision[6, 2];
            Assert.True(floor.Passable);
            Assert.Null(floor.Texture);
            var brick = map.Collision[4, 9];
            Assert.True(brick.Destroyable && !brick.Passable);
            // Tile (4, 9) at 16 pixels starts at pixel (64, 144); source (16, 0) is the second
            // tile of the tileset's first row.
            Assert.Equal(new Rectangle(64, 144, 16, 16), brick.Location);
            Assert.Equal(new Rectangle(16, 0, 16, 16), brick.TextureSource);
            var water = map.Collision[14, 3];
            Assert.True(water.PassOver && !water.Passable);
            var steel = map.Collision[13, 19];
            Assert.False(steel.Passable || steel.PassOver || steel.Destroyable);

            Assert.Equal(43, map.MeshWidth);
            Assert.Equal(41, map.MeshHeight);
            // Node (3, 8) has that brick as its bottom-right tile and is expected impassable.
            var node = map.Nodes[3, 8];
            Assert.Same(map.Collision[4, 9], node.BottomRight);
            Assert.False(node.Passable);

            var spawns = map.ObjectsByType["Spawn"];
            Assert.Equal(3, spawns.Count);
            // Dividing a spawn's pixel position by 16 gives the node it stands on.
            Assert.All(spawns, s => Assert.True(map.Nodes[s.Location.X / 16, s.Location.Y / 16].Passable));
        }

        [Fact]
        public void FindPathGoesTheShortestWayRoundAWallAndNotIntoAClosedRoom()
        {
            var harness = new GameHarness();
            var map = harness.Game.Content.Load<MapModel>(Contents.Datas.default0);

            var path = map.FindPath(map.Nodes[5, 20], map.Nodes[11, 20]);
            // 21 nodes, i.e. 20 single steps, though the ends are only 6 nodes apart, so the path
            // goes round a wall.
            Assert.Equal(21, path.Count);
            Assert.Same(map.Nodes[5, 20], path.First.Value);
            Assert.Same(map.Nodes[11, 20], path.Last.Value);
            Assert.All(path, n => Assert.True(n.Passable));
            Assert.All(path.Zip(path.Skip(1)), step => Assert.Equal(1, MeshNode.StepCount(step.First, step.Second)));

            // Blocks tiles 19 to 22 on rows 35 and 38 and on columns 19 and 22, a ring round node
            // (20, 36), which covers tiles 20-21 on rows 36-37.
            for (var i = 19; i <= 22; i++)
            {
                map.Collision[i, 35].Passable = false;
                map.Collision[i, 38].Passable = false;
                map.Collision[19, i + 16].Passable = false;
                map.Collision[22, i + 16].Passable = false;
            }
            Assert.Empty(map.FindPath(map.Nodes[5, 20], map.Nodes[20, 36]));
        }
    }
}
