/*
 * Builds the board visuals for a Map: one GameObject per tile, placed at the tile's centre.
 * Blocked tiles become sprite masks. Open tiles get a plain tinted sprite. Path, entrance and goal
 * tiles are tinted, and dark edge and corner sprites are added wherever they meet a non-path tile
 * or the edge of the map.
 */
using UnityEngine;

public class MapManager : MonoBehaviour {
    private Map _map;
    [SerializeField] private Sprite base_sprite;
    [SerializeField] private Sprite top;
    [SerializeField] private Sprite right;
    [SerializeField] private Sprite bottom;
    [SerializeField] private Sprite left;
    [SerializeField] private Sprite top_right;
    [SerializeField] private Sprite bottom_right;
    [SerializeField] private Sprite bottom_left;
    [SerializeField] private Sprite top_left;
    [SerializeField] private Sprite blocked_sprite;
    [SerializeField] private Material material;
    [SerializeField] private Color path_color;
    [SerializeField] private Color entrance_color;
    [SerializeField] private Color goal_color;
    [SerializeField] private Color open_color;

    public Map map {
        get { return _map; }
    }

    private void Awake() {
        // Uses the Unity object check, so nothing is built unless a map is already assigned.
        if (map) {
            LoadMap(map);
        }
    }

    public void LoadMap(Map map) {
        _map = map;
        // Init must run before GetTile, since the tile dictionary is built there.
        map.Init();
        
        for(int i = 0; i < map.width; i++) {
            for(int j = 0; j < map.height; j++) {
                Map.Tile tile = map.GetTile(i, j);
                GameObject tile_object = new GameObject("Tile");
                tile_object.transform.parent = transform;
                // tile.position is the tile's lower-left corner; adding half a unit centres the
                // sprite in its cell.
                tile_object.transform.position = tile.position+Vector2.one/2;

                if (tile.type == Map.Tile.Type.Blocked) {  
                    SpriteMask mask = tile_object.AddComponent<SpriteMask>();
                    mask.sprite = base_sprite;
                } else {
                    SpriteRenderer sprite_renderer = tile_object.AddComponent<SpriteRenderer>();
                    sprite_renderer.sprite = base_sprite;
                    sprite_renderer.sortingLayerName = "Board";
                    if (tile.type == Map.Tile.Type.Entrance) {
                        sprite_renderer.color = entrance_color;
                    } else if (tile.type == Map.Tile.Type.Goal) {
                        sprite_renderer.color = goal_color;
                    } else if (tile.type == Map.Tile.Type.Open) {
                        sprite_renderer.color = open_color;
                        // Open tiles skip the border step entirely.
                        continue;
                    } else {
                        sprite_renderer.color = path_color;
                    }

                    // Create border - search cardinal neighbors for open space, then connect that border to top open spaces.
                    int mask = 0;
                    if (CheckBorder(i, j-1)) { 
                        CreateBorder(tile_object, bottom);
                        mask += 1;
                    } 
                    if (CheckBorder(i, j+1)) { 
                        CreateBorder(tile_object, top); 
                        mask += 2;
                    } 
                    if (CheckBorder(i-1, j)) { 
                        CreateBorder(tile_object, left); 
                        mask += 4;
                    } 
                    if (CheckBorder(i+1, j)) { 
                        CreateBorder(tile_object, right); 
                        mask += 8;
                    } 

                    // A corner piece is drawn only if the diagonal is not path and neither of its
                    // two edges was drawn. For example, bottom_left needs bits 1 and 4 clear,
                    // which gives an inside corner where path runs both below and to the left.
                    if (CheckBorder(i-1, j-1) && (mask & 0b0101) == 0) { CreateBorder(tile_object, bottom_left); } 
                    if (CheckBorder(i+1, j+1) && (mask & 0b1010) == 0) { CreateBorder(tile_object, top_right); } 
                    if (CheckBorder(i-1, j+1) && (mask & 0b0110) == 0) { CreateBorder(tile_object, top_left); } 
                    if (CheckBorder(i+1, j-1) && (mask & 0b1001) == 0) { CreateBorder(tile_object, bottom_right); } 
                }
            }
        }
    }

    private bool CheckBorder(int i, int j) {
        // True for cells off the map or not walkable terrain, so the board's outer rim always gets
        // an edge.
        return !(map.IsOnMap(i, j) && map.GetTile(i, j).is_path);
    }

    private void CreateBorder(GameObject parent, Sprite border) {
        GameObject border_object = new GameObject(border.name);
        // Passing false keeps the child at the parent's local origin, so it sits on the tile's
        // centre.
        border_object.transform.SetParent(parent.transform, false);
        SpriteRenderer sprite_renderer = border_object.AddComponent<SpriteRenderer>();
        sprite_renderer.sprite = border;
        // Order 1 on the same "Board" layer draws the border above the base tile, which uses the
        // default order 0.
        sprite_renderer.sortingOrder = 1;
        sprite_renderer.sortingLayerName = "Board";
        sprite_renderer.color = new Color(0.1f, 0.1f, 0.1f, 1);
    }
}
