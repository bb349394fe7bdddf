/*
 * Splits the screen into a blocks-by-blocks grid of white textures, each wrapped in a sprite, so
 * pixels can be painted anywhere on screen. SetPixels maps screen coordinates to a tile and a
 * local pixel. Each tile it touches adds itself once to a shared set, and LateUpdate uploads every
 * tile in that set and fires its sprite event, so many writes in one frame cost one upload per
 * tile. Darken skips the set and uploads at once. OnAwake must run before anything reads width,
 * height, size or the tiles.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageDrawer : Singleton<ImageDrawer> {
    /// <summary>
    /// One tile of the grid, owning its texture and sprite and sharing the pending set with
    /// ImageDrawer and every other tile.
    /// </summary>
    private class SpriteTexture {
        private Texture2D texture;
        /// <summary>
        /// Set on the first write after an Apply so the tile adds itself to updated only once, and
        /// cleared again by Apply.
        /// </summary>
        private bool is_changed;
        private HashSet<SpriteTexture> updated;

        public event System.Action<Sprite> onSpriteUpdated;
        public Sprite sprite { get; private set; }

        float darken = 0.3f;

        public SpriteTexture(int width, int height, HashSet<SpriteTexture> updated) {
            this.texture = new Texture2D(width, height);
            for (int i = 0; i < width; i++) {
                for (int j = 0; j < height; j++) {
                    this.texture.SetPixel(i, j, Color.white);
                }
            }
            this.texture.Apply();
            // The rect covers the whole texture, and the pivot of one half on each axis centers
            // the sprite.
            this.sprite = Sprite.Create(texture, new Rect(0, 0, this.texture.width, this.texture.height), Vector2.one / 2);
            this.updated = updated;
        }

        public void SetPixel(int x, int y, Color color) {
            texture.SetPixel(x, y, color);
            if (!is_changed) {
                is_changed = true;
                updated.Add(this);
            }
        }

        /// <summary>
        /// Converts each pixel through HSV so hue and saturation are kept. Each call darkens again:
        /// a brightness of 0.5 becomes 0.2 and then 0.
        /// </summary>
        public void Darken() {
            for (int j = 0; j < texture.width; j++) {
                for (int k = 0; k < texture.height; k++) {
                    Color current = texture.GetPixel(j, k);
                    Color.RGBToHSV(current, out float h, out float s, out float v);
                    // Lowers brightness by darken, not below black, and applies at once rather
                    // than queuing.
                    texture.SetPixel(j, k, Color.HSVToRGB(h, s, Mathf.Max(0, v - darken)));
                }
            }

            this.texture.Apply();
        }

        /// <summary>
        /// Uploads the pending SetPixel writes and passes the sprite to listeners.
        /// ImageDrawer.LateUpdate calls it once per frame for each changed tile.
        /// </summary>
        public void Apply() {
            this.texture.Apply();
            is_changed = false;
            onSpriteUpdated?.Invoke(sprite);
        }
    }

    /// <summary>
    /// Both counts are tiles, not pixels, and each equals blocks.
    /// </summary>
    public int width => sprites.GetLength(0);
    public int height => sprites.GetLength(1);

    HashSet<SpriteTexture> updated;

    /// <summary>
    /// Pixels per tile. A 1920 by 1080 screen with 7 blocks gives 274 by 154, and integer division
    /// leaves the last 2 columns and 2 rows unpainted.
    /// </summary>
    public Vector2Int size { get; private set; }

    [SerializeField]
    private int blocks;

    SpriteTexture[,] sprites { get; set; }

    public Sprite GetSprite(int i, int j) {
        return sprites[i, j].sprite;
    }

    public void AddListener(int x, int y, System.Action<Sprite> action) {
        sprites[x, y].onSpriteUpdated += action;
    }

    /// <summary>
    /// The rectangle is clamped to the painted area, so parts off screen are dropped, and a zero or
    /// negative width or height does nothing. With tiles of 240 by 135, pixel (500, 300) goes to
    /// tile (2, 2) at local (20, 30).
    /// </summary>
    public void SetPixels(int x, int y, int width, int height, Color color) {
        int xmin = Mathf.Max(x, 0);
        int xmax = Mathf.Min(x + width, this.width * this.size.x);
        int ymin = Mathf.Max(y, 0);
        int ymax = Mathf.Min(y + height, this.height * this.size.y);
        for (int i = xmin; i < xmax; i++) {
            for (int j = ymin; j < ymax; j++) {
                sprites[i / size.x, j / size.y].SetPixel(i % size.x, j % size.y, color);
            }
        }
    }

    public void Darken() {
        foreach (var sprite in sprites) {
            sprite.Darken();
        }
    }

    protected override void OnAwake() {
        base.OnAwake();
        // The tile size must be set before the textures are built, since each texture takes its
        // size from it.
        size = new Vector2Int(Screen.width / blocks, Screen.height / blocks);

        updated = new HashSet<SpriteTexture>();
        sprites = new SpriteTexture[blocks, blocks];
        for (int i = 0; i < blocks; i++) {
            for (int j = 0; j < blocks; j++) {
                sprites[i, j] = new SpriteTexture(size.x, size.y, updated);
            }
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update, so all writes made in the frame are already queued. The
    /// set is cleared only after the loop, because it must not change while it is being enumerated.
    /// </summary>
    private void LateUpdate() {
        if (updated.Count > 0) {
            foreach (var texture in updated) {
                texture.Apply();
            }
            updated.Clear();
        }
    }
}
