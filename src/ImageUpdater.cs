/*
 * Builds one UI Image per ImageDrawer tile inside a grid layout and keeps each Image showing its
 * tile's current sprite. Start reads the drawer's width, height and size, so the drawer's OnAwake
 * must have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageUpdater : MonoBehaviour {
    [SerializeField]
    private GridLayoutGroup layout;

    [SerializeField]
    private Image prefab;

    private Image[,] images;

    private void Start() {
        // Cells take the tile's pixel size, and constraintCount takes the tile count along x.
        this.layout.cellSize = Singleton<ImageDrawer>.instance.size;
        this.layout.constraintCount = Singleton<ImageDrawer>.instance.width;

        images = new Image[Singleton<ImageDrawer>.instance.width, Singleton<ImageDrawer>.instance.height];

        for (int i = 0; i < Singleton<ImageDrawer>.instance.width; i++) {
            for (int j = 0; j < Singleton<ImageDrawer>.instance.height; j++) {
                Image image = Instantiate(prefab, this.transform);
                images[i, j] = image;

                // The listener swaps in the sprite after each upload of the tile, and the next
                // line sets the first sprite.
                Singleton<ImageDrawer>.instance.AddListener(i, j, sprite => image.sprite = sprite);
                image.sprite = Singleton<ImageDrawer>.instance.GetSprite(i, j);
            }
        }
    }
}
