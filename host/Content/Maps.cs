// The demo's maps, 12 x 8 tiles each, by tier (GameManager.MapPool.map_list_by_tier).
// A tile (x, y) covers world x..x+1, y..y+1; its centre is (x + 0.5, y + 0.5). Enemies walk the
// Path tiles from an Entrance (on the map edge, as WaveManager needs) to the Goal; towers go on
// Open tiles (or on Path tiles where they do not cut the only route); Blocked tiles take nothing.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
    public static class Maps
    {
        /// <summary>
        /// Meadow (tier index 0), Crossing (tier index 1). Rows are written top (y = 7) to
        /// bottom (y = 0), columns x = 0..11: E entrance, G goal, P path, # blocked, . open.
        /// </summary>
        public static List<List<Map>> Build()
        {
            // Meadow: one lane. Entrance (0,6); path (1..5,6), (5,5..3), (5..10,2); goal (11,2).
            // Steps to the goal: (10,2) 1 ... (5,2) 6, (5,3) 7 ... (5,6) 10, the entrance 15.
            // Towers beside the lane: (4,4) or (6,4) next to the column x = 5, (4,5) inside the
            // bend, (6,3) at the corner; any '.' takes a tower.
            Map meadow = Parse("Meadow",
                "............",
                "EPPPPP......",
                ".....P......",
                ".....P......",
                ".....P......",
                ".....PPPPPPG",
                "............",
                "............");

            // Crossing: two entrances, (0,1) on the left edge and (6,7) on the top edge, joining
            // at (6,5); goal (11,5). Path: (1..6,1), (6,2..6), (7..10,5). Blocked: (3..4,3..4).
            // Steps to the goal: (6,5) 5, the top entrance 7, (6,1) 9, the left entrance 15.
            // Towers beside the lane: (5,3) or (7,3) next to the column x = 6, (5,2) inside the
            // corner, (7,6) above the junction; any '.' takes a tower.
            Map crossing = Parse("Crossing",
                "......E.....",
                "......P.....",
                "......PPPPPG",
                "...##.P.....",
                "...##.P.....",
                "......P.....",
                "EPPPPPP.....",
                "............");

            return new List<List<Map>> { new List<Map> { meadow }, new List<Map> { crossing } };
        }

        /// <summary>
        /// A Map asset from rows written top to bottom (the first row is y = height - 1).
        /// MapManager.LoadMap runs Map.Init, which builds the dictionaries and the routes.
        /// </summary>
        public static Map Parse(string name, params string[] rows)
        {
            int height = rows.Length, width = rows[0].Length;
            var tiles = new List<Map.Tile>();
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    char c = rows[height - 1 - y][x];
                    tiles.Add(new Map.Tile(Kind(c), new Vector2Int(x, y)));
                }
            }
            return Make.Asset<Map>(name, "_width", width, "_height", height, "tile_list", tiles);
        }

        static Map.Tile.Type Kind(char c)
        {
            switch (c)
            {
                case 'E': return Map.Tile.Type.Entrance;
                case 'G': return Map.Tile.Type.Goal;
                case 'P': return Map.Tile.Type.Path;
                case '#': return Map.Tile.Type.Blocked;
                case '.': return Map.Tile.Type.Open;
                default: throw new System.ArgumentException("Unknown map tile '" + c + "'.");
            }
        }
    }
}
