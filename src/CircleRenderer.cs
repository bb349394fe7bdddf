using System.Collections.Generic;
using UnityEngine;

public class CircleRenderer : MonoBehaviour
{
    [SerializeField]
    private LineRenderer lines;

    [SerializeField][Range(4, 360)]
    private int edge_count;

    [SerializeField]
    private float radius;

    public void SetRadius(float radius)
    {
        this.radius = radius;
        SetCircle();
    }

    public void SetEnabled(bool is_enabled = true)
    {
        lines.enabled = is_enabled;
    }

    /// <summary>
    /// Builds edge_count points around the origin in the XY plane, starting at the top and rotating
    /// by 360/edge_count degrees each time. Example: 4 edges gives 90 degree steps.
    /// </summary>
    private void SetCircle()
    {
        // get angle between each point
        float angle = 360f / edge_count;

        // get first endpoint of the circle
        Vector3 point = Vector2.up * radius;

        // get a quaternion with angle rotation around the z axis
        Quaternion rotation = Quaternion.Euler(0f, 0f, angle);

        List<Vector3> endpoints = new List<Vector3>();

        // define the circle mesh
        for(int i = 0; i < edge_count; i++)
        {
            endpoints.Add(point);
            point = rotation * point;
        }

        // complete the circle
        endpoints.Add(endpoints[0]);

        // Uses one extra position that repeats the first point so the line closes the loop.
        lines.positionCount = edge_count + 1;
        lines.SetPositions(endpoints.ToArray());
    }

    private void OnValidate()
    {
        // Runs in the editor so changes to the inspector fields redraw the circle at once.
        SetCircle();
    }
}
