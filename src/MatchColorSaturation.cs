/*
 * Recolours the image with the hue and saturation of the given colour while keeping the image's
 * own brightness (HSV value).
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchColorSaturation : MonoBehaviour {
    [SerializeField] private Image image;    

    public void SetColor(Color c) {
        Color.RGBToHSV(image.color, out float _, out float _, out float v);
        Color.RGBToHSV(c, out float hue, out float saturation,  out float _);
        image.color = Color.HSVToRGB(hue, saturation,  v);
    }
}
