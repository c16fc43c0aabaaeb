/*
 * Holds a loaded tile map: its size in tiles and pixels, three tile layers, a mesh of nodes one
 * fewer than the tiles on each axis, and the map objects grouped by type. FindPath searches that
 * mesh one node along X or Y per step, entering only passable nodes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace TankWars.Engine.Map
{
    public class MapModel
    {
        /// <summary>
        /// The four moves tried from each node: right, left, down, up, with no diagonals.
        /// </summary>
        private static Point[] _steps = new[] { new Point(1, 0), new Point(-1, 0), new Point(0, 1), new Point(0, -1) };

        public int Width;
        public int Height;
        public int TileWidth;
        public int TileHeight;

        public Tile[,] Background;
        public Tile[,] Collision;
        public Tile[,] Foreground;

        public MeshNode[,] Nodes;
        public int MeshWidth;
        public int MeshHeight;

        public Dictionary<string, List<MapObject>> ObjectsByType = new Dictionary<string, List<MapObject>>();

        /// <summary>
        /// A* over the passable mesh nodes, in steps to the four neighbours
        /// </summary>
        public LinkedList<MeshNode> FindPath(MeshNode start, MeshNode end)
        {
            var path = new LinkedList<MeshNode>();
            var cameFrom = new Dictionary<MeshNode, MeshNode>();
            // Fewest steps found so far to each node; a node is queued again only when a shorter
            // route to it turns up.
            var travered = new Dictionary<MeshNode, int> { { start, 0 } };
            var open = new PriorityQueue<Node, int>();
            open.Enqueue(new Node { Position = start, Destination = MeshNode.StepCount(start, end) }, 0);

            while (open.Count > 0)
            {
                var current = open.Dequeue();
                if (current.Position == end)
                {
                    // Walks cameFrom back from the end, adding each node at the front; when start
                    // equals end the path is that one node.
                    for (var node = end; node != start; node = cameFrom[node])
                        path.AddFirst(node);
                    path.AddFirst(start);
                    break;
                }

                foreach (var step in _steps)
                {
                    var next = GetNode(current.Position.Position.X + step.X, current.Position.Position.Y + step.Y);
                    int known;
                    if (next == null || !next.Passable || (travered.TryGetValue(next, out known) && known <= current.Travered + 1))
                        continue;

                    travered[next] = current.Travered + 1;
                    cameFrom[next] = current.Position;
                    var node = new Node { Position = next, Travered = current.Travered + 1, Destination = MeshNode.StepCount(next, end) };
                    // Ordered by steps taken plus the StepCount estimate to the end, so the lowest
                    // total is dequeued first.
                    open.Enqueue(node, node.Travered + node.Destination);
                }
            }

            // Empty when the queue runs dry without reaching the end, as when the end is walled
            // off.
            return path;
        }

        private MeshNode GetNode(int x, int y)
        {
            // Coordinates off the mesh give null, which FindPath treats like a wall.
            if (x < 0 || y < 0 || x >= MeshWidth || y >= MeshHeight)
                return null;
            return Nodes[x, y];
        }
    }
}
