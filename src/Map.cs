/*
 * Holds a tile grid as a serialized list and answers routing questions about it. Init rebuilds the
 * lookup tables from the serialized list, and it must run before any lookup, because the
 * dictionaries are not serialized and stay null until then. GenerateNextTileMap spreads outward
 * from every Goal tile, one step per round. It records each tile's step count and the neighbours
 * one step nearer, and GetNextTile, AdvancePosition, GetClosestPath and the validity checks all
 * read those two tables. TryBuildTile can rebuild the tables against a trial building and keeps
 * them only if every entrance can still reach a goal.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Map")]
public class Map : ScriptableObject, IMapInfo {
    /// <summary>
    /// Grid size in tiles; Reset uses it to fill the list and IsOnMap uses it to bound lookups.
    /// </summary>
    [SerializeField] private int _height = 40;
    [SerializeField] private int _width = 56;

    /// <summary>
    /// Only the plain fields without SerializeField below are rebuilt by Init. Of these, only
    /// tile_list is saved with the asset.
    /// </summary>
    private                                          Dictionary<Vector2Int, Tile>            tiles;
    private                                          Dictionary<Tile.Type, List<Tile>>       tile_type_map;
    /// <summary>
    /// For each tile, the walkable neighbours one step closer to a goal. A goal maps to itself, and
    /// a tile with no route maps to an empty list.
    /// </summary>
    private                                          Dictionary<Tile, List<Tile>>            next_tile_map;
    /// <summary>
    /// Steps from each tile to the nearest goal; int.MaxValue means no route.
    /// </summary>
    private                                          Dictionary<Tile, int>                   tile_distance_map;
    [SerializeField] private                         List<Tile> tile_list;

    public int height { get => _height; }
    public int width { get => _width; }

    //\===== ===== ===== ===== =====/
    //\===== ===== Get ===== =====/
    //\===== ===== ===== ===== =====/
    
    public IReadOnlyList<Tile> GetTilesOfType(Tile.Type type) {
        return tile_type_map[type];
    }
    
    public IReadOnlyList<Tile> GetUnbuiltTilesOfType(Tile.Type type) {
        // Works on a copy so the shared per-type list is left untouched. It removes from the end
        // backwards so the indices still to visit don't shift.
        List<Tile> unbuilt_tiles = new List<Tile>(GetTilesOfType(type));
        for (int i = unbuilt_tiles.Count-1; i >= 0; i--) {
            if (unbuilt_tiles[i].is_built) {
                unbuilt_tiles.RemoveAt(i);
            }
        }
        return unbuilt_tiles;
    }

    public bool IsNextTile(Tile tile, Tile next) {
        if (!next_tile_map.ContainsKey(tile)) return false;
        return next_tile_map[tile].Contains(next);
    }

    public Tile GetNextTile(Tile tile) {
        // An empty list means no route from this tile. Several entries are equally short routes,
        // and one of them is picked at random.
        if (next_tile_map[tile].Count == 0) return null;
        return Utilities.GetRandom<Tile>(next_tile_map[tile]);
    }

    public Tile GetClosestTile(Vector2 position) { return GetClosestTile(new Vector2Int((int)position.x, (int)position.y)); }
    public Tile GetClosestTile(Vector2Int position) {
        if (IsOnMap(position)) {
            return GetTile(position);
        }

        // A position off the grid is clamped to the nearest edge tile, one axis at a time; for
        // example (-3, 70) on a 56x40 map becomes (0, 39).
        if (position.x < 0) position.x = 0;
        if (position.y < 0) position.y = 0;
        if (position.x >= _width) position.x = _width-1;
        if (position.y >= _height) position.y = _height-1;

        return GetTile(position);
    }

    /// <summary>
    /// Searches growing squares (3x3, 5x5, ...) centred on the position and returns the nearest
    /// tile that has a route to a goal, or null once a square covers the map without one.
    /// </summary>
    public Tile GetClosestPath(Vector2 position) {
        int range = 3;
        Vector2Int base_position = new Vector2Int((int)position.x, (int)position.y);
        List<Tile> candidates = new List<Tile>();
        do {
            candidates = new List<Tile>();
            // range/2 gives the half-width: 3 covers offsets -1..1, 5 covers -2..2, and so on.
            for(int i = -range/2; i <= range/2; i++) {
                for(int j = -range/2; j <= range/2; j++) {
                    Vector2Int candidate_position = new Vector2Int(base_position.x+i, base_position.y+j);
                    if (IsOnMap(candidate_position)) {
                        candidates.Add(GetTile(candidate_position));
                    }
                }
            }

            // Candidates are ordered by straight-line distance from the unrounded position to each
            // tile's integer corner, so the nearest tile that has a route is found first.
            candidates.Sort((a, b) => Vector2.Distance(position, a.position).CompareTo(Vector2.Distance(position, b.position)));
            foreach(Tile tile in candidates) {
                // A non-empty next list marks a tile with a route; goal tiles qualify because they
                // list themselves.
                if (next_tile_map[tile].Count > 0) {
                    return tile;
                }
            }
            range += 2;
        } while(candidates.Count < tiles.Count);
        
        return null;
    }

    public Tile GetTile(Vector2 position) { return GetTile(new Vector2Int((int)position.x, (int)position.y)); }
    public Tile GetTile(Vector2Int position) { return tiles[position]; }
    public Tile GetTile(int x, int y) { return GetTile(new Vector2Int(x, y)); }

    public int GetDistance(Tile tile) { return tile_distance_map[tile]; }
    public int GetDistance(int x, int y) { return GetDistance(GetTile(x, y)); }
    public int GetDistance(Vector2Int position) { return GetDistance(GetTile(position)); }

    /// <summary>
    /// Walks whole tiles along the route for the integer part of distance, then moves the leftover
    /// fraction toward the next tile. For example, 2.5 advances two tiles and then goes half a tile
    /// further. Goal tiles end the walk early.
    /// </summary>
    public Vector2 AdvancePosition(Tile start, float distance) {
        if (start.type == Tile.Type.Goal) {
            return start.position;
        }

        int advances = (int)distance;
        for(int i = 0; i < advances; i++) {
            start = GetNextTile(start);
            if (start.type == Tile.Type.Goal) {
                return start.position;
            }
        }

        Tile next = GetNextTile(start);
        // Adjacent tiles are one unit apart, so the normalised direction times the fraction gives
        // the point between them.
        return (Vector2)start.position + ((Vector2)next.position-(Vector2)start.position).normalized * (distance-(int)distance);
    }

    public List<Tile> GetTiles() {
        return tile_list;
    }

    //\===== ===== ===== ===== =====/
    //\===== ===== Boolean ===== =====/
    //\===== ===== ===== ===== =====/

    public bool IsValid() {
        return HasGoal() && HasEntrance() && AreEntrancesValid();
    }

    public bool HasEntrance() {
        foreach(Tile tile in tile_list) {
            if (tile.type == Tile.Type.Entrance) {
                return true;
            }
        }
        return false;
    }

    public bool HasGoal() {
        foreach(Tile tile in tile_list) {
            if (tile.type == Tile.Type.Goal) {
                return true;
            }
        }
        return false;
    }

    public bool AreEntrancesValid() {
        foreach(Tile entrance in tile_list) {
            if (entrance.type != Tile.Type.Entrance) continue;
            // The distance table comes from the last route generation, so this reflects the
            // current buildings.
            if (tile_distance_map[entrance] == int.MaxValue) {
                return false;
            }
        }
        return true;
    }

    public List<Tile> GetCardinalNeighbors(Vector2Int position) {
        List<Tile> neighbors = new List<Tile>();
        // Checks left and right, then down and up; edge tiles get fewer than four neighbours.
        for(int i = -1; i <= 1; i+=2) {
            Vector2Int xcand = new Vector2Int(position.x+i, position.y);
            if (IsOnMap(xcand)) {
                neighbors.Add(tiles[xcand]);
            }
        }
        for(int j = -1; j <= 1; j+=2) {
            Vector2Int ycand = new Vector2Int(position.x, position.y+j);
            if (IsOnMap(ycand)) {
                neighbors.Add(tiles[ycand]);
            }
        }
        return neighbors;
    }

    public List<Tile> GetPathingNeighbors(Vector2Int position) {
        List<Tile> neighbors = new List<Tile>();
        for(int i = -1; i <= 1; i+=2) {
            Vector2Int xcand = new Vector2Int(position.x+i, position.y);
            // Same scan as GetCardinalNeighbors, but it keeps only tiles a walker may enter.
            if (IsOnMap(xcand) && tiles[xcand].can_path) {
                neighbors.Add(tiles[xcand]);
            }
        }
        for(int j = -1; j <= 1; j+=2) {
            Vector2Int ycand = new Vector2Int(position.x, position.y+j);
            if (IsOnMap(ycand) && tiles[ycand].can_path) {
                neighbors.Add(tiles[ycand]);
            }
        }
        return neighbors;
    }

    public bool IsOnMap(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height; }
    public bool IsOnMap(float x, float y) { return x >= 0 && y >= 0 && x < width && y < height; }
    public bool IsOnMap(Vector2Int position) { return position.x >= 0 && position.y >= 0 && position.x < width && position.y < height; }
    public bool IsOnMap(Vector2 position) { return position.x >= 0 && position.y >= 0 && position.x < width && position.y < height; }

    //\===== ===== ===== ===== =====/
    //\===== ===== Set ===== =====/
    //\===== ===== ===== ===== =====/

    public void Reset() {
        tile_list = new List<Tile>();
        // Fills the list column by column with Open tiles, which leaves no entrance or goal, then
        // rebuilds the lookups.
        for(int i = 0; i < width; i++) {
            for(int j = 0; j < height; j++) {
                tile_list.Add(new Tile(Tile.Type.Open, new Vector2Int(i, j)));
            }
        }
        Init();
    }

    public void Init() {
        tiles = new Dictionary<Vector2Int, Tile>();
        next_tile_map = new Dictionary<Tile, List<Tile>>();
        tile_type_map = new Dictionary<Tile.Type, List<Tile>>();
        tile_distance_map = new Dictionary<Tile, int>();

        // Every enum value gets a list, even an empty one, so GetTilesOfType and the entrance loop
        // in TryBuildTile never hit a missing key.
        foreach(Tile.Type type in System.Enum.GetValues(typeof(Tile.Type))) {
            tile_type_map.Add(type, new List<Tile>());
        }

        foreach(Tile tile in tile_list) {
            tiles.Add(tile.position, tile);
            tile_type_map[tile.type].Add(tile);
            // Clears any buildings left on the tiles so the first route generation sees only the
            // terrain.
            tile.RemoveBuilding();
        }
        GenerateNextTileMap();
    }

    public void RecalculatePath() {
        GenerateNextTileMap();
    }

    // Generate spanning tree starting at goal.
    public void GenerateNextTileMap() {
        GenerateNextTileMap(out next_tile_map, out tile_distance_map);
    }

    /// <summary>
    /// Runs a breadth-first flood from all goals together, one layer per pass. closed holds the
    /// current layer and open gathers the next. ignored_tiles are treated as walls without changing
    /// them, so callers can test a building before placing it.
    /// </summary>
    public void GenerateNextTileMap(out Dictionary<Tile, List<Tile>> next_tile_map, out Dictionary<Tile, int> tile_distance_map, List<Tile> ignored_tiles=null) {
        List<Tile> closed = new List<Tile>();
        List<Tile> open = new List<Tile>();

        next_tile_map = new Dictionary<Tile, List<Tile>>();
        tile_distance_map = new Dictionary<Tile, int>();
        foreach(Tile tile in tiles.Values) {
            if (tile.type == Tile.Type.Goal) {
                closed.Add(tile);
                // A goal's own entry is its distance of 0 and itself as next tile, which lets
                // walkers stop on it and marks it as having a route.
                tile_distance_map.Add(tile, 0);
                next_tile_map.Add(tile, new List<Tile>(){tile});
            } else {
                next_tile_map.Add(tile, new List<Tile>());
                tile_distance_map.Add(tile, int.MaxValue);
            }
        }

        while (closed.Count > 0) {

            foreach(Tile tile in closed) {
                int distance = tile_distance_map[tile]+1;

                foreach(Tile neighbor in GetPathingNeighbors(tile.position)) {
                    if (ignored_tiles != null && ignored_tiles.Contains(neighbor)) {
                        continue;
                    }
                    
                    // A strictly shorter route drops the parents found before; an equal one is
                    // added alongside, so ties keep every shortest choice.
                    if (tile_distance_map[neighbor] > distance) {
                        next_tile_map[neighbor].Clear();
                    }
                    if (tile_distance_map[neighbor] >= distance) {
                        tile_distance_map[neighbor] = distance;
                        next_tile_map[neighbor].Add(tile);

                        // Several tiles in one layer can reach the same neighbour, so it is queued
                        // only once.
                        if (!open.Contains(neighbor)) {
                            open.Add(neighbor);
                        }
                    }
                }
            }

            closed.Clear();
            closed.AddRange(open);
            open.Clear();
        }
    }

    // Returns whether or not a tile can be built and builds the tile.
    public bool TryBuildTile(Vector2Int position, bool is_pathing_blocked) {
        if (!IsOnMap(position)) {
            return false;
        }

        Tile tile = tiles[position];
        return TryBuildTile(tile, is_pathing_blocked);
    }

    // Returns whether or not a tile can be built and builds the tile.
    public bool TryBuildTile(Tile tile, bool is_pathing_blocked) {
        if (!tile.can_build) { return false; }
        // Only a building that blocks pathing and sits on a path tile can cut a route, so any
        // other case is placed at once.
        if (!tile.is_path || !is_pathing_blocked) {
            tile.PlaceBuilding(is_pathing_blocked);
            return true;
        }

        // The trial tables go into locals, so the live routing stays as it was if the build is
        // refused.
        GenerateNextTileMap(out Dictionary<Tile, List<Tile>> _next_tile_map, out Dictionary<Tile, int> _tile_distance_map, ignored_tiles: new List<Tile>(){tile});
        // Check if entrance can reach goal.
        foreach(Tile entrance in tile_type_map[Tile.Type.Entrance]) {
            if (_tile_distance_map[entrance] == int.MaxValue) {
                return false;
            }
        }

        tile.PlaceBuilding(is_pathing_blocked);
        // After the check passes, the trial tables become the live ones, with no second route
        // generation.
        next_tile_map = _next_tile_map;
        tile_distance_map = _tile_distance_map;

        return true;
    }

    public void UnbuildTile(Tile tile) {
        if (tile.is_built) {
            tile.RemoveBuilding();
            RecalculatePath();
        }
    }

    //\===== ===== ===== ===== =====/
    //\===== ===== Inner Classes ===== =====/
    //\===== ===== ===== ===== =====/

    [System.Serializable]
    public class Tile {

        [SerializeField] private Type _type;
        [SerializeField] private Vector2Int _position;

        public Type type { get => _type; }
        /// <summary>
        /// Always false, so can_path depends only on the tile type and a blocking building.
        /// </summary>
        public bool is_occupied { get => false; }
        public bool is_path { get => type == Type.Path || type == Type.Entrance || type == Type.Goal; }   
        public bool can_path { get => (type == Type.Path || type == Type.Goal || type == Type.Entrance) && !is_occupied && !is_building_blocking_path; }
        /// <summary>
        /// Open and Path tiles can take a building, but only when unbuilt; Blocked, Entrance and
        /// Goal never can.
        /// </summary>
        public bool can_build { get => type != Type.Blocked && type != Type.Entrance && type != Type.Goal && !is_built; }

        /// <summary>
        /// These flags are not serialized, and Init resets them anyway.
        /// </summary>
        public bool is_built { get; private set; }
        public bool is_building_blocking_path { get; private set; }
        public Vector2Int position { get => _position; }
        
        public Tile(Type type, Vector2Int position) {
            _type = type;
            _position = position;
        }

        public void SetType(Type type) {
            _type = type;
        }

        public void PlaceBuilding(bool is_pathing_blocked) {
            is_built = true;
            is_building_blocking_path = is_pathing_blocked;
        }

        public void RemoveBuilding() {
            is_built = false;
            is_building_blocking_path = false;
        }

        public enum Type {
            Open,
            Blocked,
            Path,
            Entrance,
            Goal,
        }
    }
}
