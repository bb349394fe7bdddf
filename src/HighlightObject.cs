/*
 * Moves a highlight marker to the centre of the grid cell under a point, or to the exact point.
 * The range circle shows only when a radius is given.
 */
using UnityEngine;

public class HighlightObject : MonoBehaviour
{
    [SerializeField] CircleRenderer circle;
    public void HighlightIntPosition(Vector2 position,float radius)
    {
        // Flooring and then adding half snaps to the cell centre: (2.7, -0.3) becomes (2.5, -0.5).
        transform.position = new Vector2(Mathf.Floor(position.x), Mathf.Floor(position.y)) + Vector2.one / 2;
        circle.SetEnabled(true);
        circle.SetRadius(radius);
    }
    public void HighlightPosition(Vector2 position, float radius)
    {
        transform.position = position;
        circle.SetEnabled(true);
        circle.SetRadius(radius);
    }
    public void HighlightIntPosition(Vector2 position)
    {
        transform.position = new Vector2(Mathf.Floor(position.x), Mathf.Floor(position.y)) + Vector2.one / 2;
        circle.SetEnabled(false);
    }
}
