/*
 * Turns the map XML stored in the content file into a MapModel. It reads the map and tile sizes
 * and the first tileset, builds a Tile grid per layer, then builds the overlapping mesh from the
 * Collision layer and groups the map objects by type; tileset properties set each tile's Passable,
 * PassOver and Destroyable flags.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace TankWars.Engine.Map
{
    /// <summary>
    /// Builds the MapModel from the Tiled (.tmx) text that the content pipeline's TmxImporter wrote
    /// </summary>
    public class MapModelReader : ContentTypeReader<MapModel>
    {
        protected override MapModel Read(ContentReader input, MapModel existingInstance)
        {
            var map = XDocument.Parse(input.ReadString()).Root;
            var model = new MapModel();
            model.Width = (int)map.Attribute("width");
            model.Height = (int)map.Attribute("height");
            model.TileWidth = (int)map.Attribute("tilewidth");
            model.TileHeight = (int)map.Attribute("tileheight");

            var tileset = map.Element("tileset");
            // Layer data holds global ids; subtracting firstgid gives the index into this
            // tileset's image, and 0 means no tile.
            var firstGid = (int)tileset.Attribute("firstgid");
            var columns = (int)tileset.Attribute("columns");
            var texture = input.ContentManager.Load<Texture2D>(
                Path.GetFileNameWithoutExtension((string)tileset.Element("image").Attribute("source")));
            // Maps each global id that has properties to its name-to-bool table; a repeated id or
            // name makes ToDictionary throw.
            var properties = tileset.Elements("tile").ToDictionary(
                tile => (int)tile.Attribute("id") + firstGid,
                tile => tile.Descendants("property").ToDictionary(p => (string)p.Attribute("name"), p => (bool)p.Attribute("value")));

            foreach (var layer in map.Elements("layer"))
            {
                // The layer's comma-separated ids in row order, so cell (x, y) is entry y * Width
                // + x; on a 44-wide map, (3, 2) is entry 91.
                var gids = layer.Element("data").Value.Split(',').Select(s => int.Parse(s.Trim())).ToArray();
                var name = (string)layer.Attribute("name");
                var tiles = new Tile[model.Width, model.Height];
                for (var y = 0; y < model.Height; y++)
                {
                    for (var x = 0; x < model.Width; x++)
                    {
                        var gid = gids[y * model.Width + x];
                        // Empty cells stay null in every layer but Collision, so Collision has a
                        // tile in every cell, and an empty one there is a passable tile with no
                        // texture.
                        if (gid == 0 && name != "Collision")
                            continue;

                        var tile = new Tile();
                        tile.Location = new Rectangle(x * model.TileWidth, y * model.TileHeight, model.TileWidth, model.TileHeight);
                        tile.TilePosition = new Point(x, y);
                        tile.Passable = gid == 0;
                        if (gid != 0)
                        {
                            var id = gid - firstGid;
                            Dictionary<string, bool> props;
                            tile.Texture = texture;
                            // Source rectangle in the tileset image: with 8 columns and 16-pixel
                            // tiles, id 9 is column 1, row 1, giving (16, 16, 16, 16).
                            tile.TextureSource = new Rectangle(id % columns * model.TileWidth, id / columns * model.TileHeight, model.TileWidth, model.TileHeight);
                            if (properties.TryGetValue(gid, out props))
                            {
                                // A missing name still writes false through out, which for
                                // Passable matches the default of a drawn tile.
                                props.TryGetValue("Passable", out tile.Passable);
                                props.TryGetValue("PassOver", out tile.PassOver);
                                props.TryGetValue("Destroyable", out tile.Destroyable);
                            }
                        }
                        tiles[x, y] = tile;
                    }
                }

                if (name == "Background")
                    model.Background = tiles;
                else if (name == "Collision")
                    model.Collision = tiles;
                else if (name == "Foreground")
                    model.Foreground = tiles;
            }

            // Each node spans a 2x2 block of tiles and neighbours overlap by one tile, so a 44x42
            // map gives 43x41 nodes; this step needs a Collision layer.
            model.MeshWidth = model.Width - 1;
            model.MeshHeight = model.Height - 1;
            model.Nodes = new MeshNode[model.MeshWidth, model.MeshHeight];
            for (var y = 0; y < model.MeshHeight; y++)
            {
                for (var x = 0; x < model.MeshWidth; x++)
                {
                    // Node (x, y) starts at tile (x, y): node (3, 8) covers 32 by 32 pixels from
                    // (48, 128), with tile (4, 9) at its bottom right.
                    model.Nodes[x, y] = new MeshNode
                    {
                        Position = new Point(x, y),
                        Location = new Rectangle(x * model.TileWidth, y * model.TileHeight, 2 * model.TileWidth, 2 * model.TileHeight),
                        TopLeft = model.Collision[x, y],
                        TopRight = model.Collision[x + 1, y],
                        BottomLeft = model.Collision[x, y + 1],
                        BottomRight = model.Collision[x + 1, y + 1]
                    };
                }
            }

            foreach (var element in map.Elements("objectgroup").Elements("object"))
            {
                var mapObject = new MapObject();
                mapObject.Name = (string)element.Attribute("name");
                mapObject.Type = (string)element.Attribute("type");
                // Positions are read as floats and truncated toward zero by the int cast.
                mapObject.Location = new Rectangle((int)(float)element.Attribute("x"), (int)(float)element.Attribute("y"),
                    (int)(float)element.Attribute("width"), (int)(float)element.Attribute("height"));

                List<MapObject> objects;
                if (!model.ObjectsByType.TryGetValue(mapObject.Type, out objects))
                    model.ObjectsByType[mapObject.Type] = objects = new List<MapObject>();
                objects.Add(mapObject);
            }

            return model;
        }
    }
}
