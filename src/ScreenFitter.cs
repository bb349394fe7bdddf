/*
 * Each frame after other updates, places the listed active child panels beside this object. They
 * open to the right, or flip to the left once this object passes two thirds of the canvas pixel
 * width. They then slide down if their top would cross the canvas top minus padding.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFitter : MonoBehaviour
{
    [SerializeField]
    private RectTransform[] children;

    [SerializeField]
    private float padding;

    [SerializeField]
    private Vector2 offset;

    private Vector2 left_offset;

    private float max_x;

    private Canvas canvas;

    private void Awake()
    {
        canvas = GetComponentInParent<Canvas>();
        // The threshold is read once; an 1800-pixel-wide canvas gives 1200.6.
        max_x = canvas.pixelRect.width * 0.667f;
        left_offset = new Vector2(-offset.x, offset.y);
    }

    void LateUpdate()
    {
        foreach (var child in children)
        {
            if (!child.gameObject.activeSelf)
                continue;
            if (transform.position.x > max_x)
            {
                child.pivot = new Vector2(1f, 0f);
                child.anchoredPosition = left_offset;
            }
            else
            {
                child.pivot = new Vector2(0f, 0f);
                child.anchoredPosition = offset;
            }

            // With the bottom pivot, the child's top is its y plus rect.yMax. For y 900, height
            // 200, canvas 1080 and padding 20, the top 1100 overshoots 1060 by 40, so the child
            // moves down 40.
            float height_diff = child.transform.position.y + child.rect.yMax - (canvas.pixelRect.height - padding);
            if (height_diff > 0f)
            {
                child.anchoredPosition -= new Vector2(0f, height_diff);
            }
        }
    }
}
