/*
 * Draws a short line from a tower or a point to one or more targets, then fades its alpha to zero
 * over length seconds and destroys the line's object. The tower variants take the tower's color,
 * and the point variants take the color field set by SetColor. Every variant hands off to the same
 * Timer coroutine, so each effect runs once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LineRendererEffect : MonoBehaviour {
    /// <summary>
    /// Fade time in seconds. At zero or below, Timer's loop never runs and the line is destroyed
    /// right away.
    /// </summary>
    [SerializeField]
    private float length;

    [SerializeField]
    private LineRenderer new_line;

    [SerializeField]
    private Color color;

    public void SetColor(Color color) {
        this.color = color;
    }

    public void StartEffect(Tower tower, Enemy enemy) {
        // A single color key and a single alpha key give the whole line one flat color at 0.7
        // opacity.
        Gradient gradient = new_line.colorGradient;
        gradient.colorKeys = new GradientColorKey[] {
            new GradientColorKey(tower.color, 0)
        };
        gradient.alphaKeys = new GradientAlphaKey[] {
            new GradientAlphaKey(0.7f, 0)
        };

        new_line.colorGradient = gradient;
        new_line.positionCount = 2;
        new_line.SetPosition(0, tower.transform.position);
        new_line.SetPosition(1, enemy.transform.position);

        StartCoroutine(Timer(new_line, gradient));
    }

    /// <summary>
    /// The line chains from the tower through each enemy in list order. With 3 enemies it has 4
    /// points, and with none it has only the tower point.
    /// </summary>
    public void StartEffect(Tower tower, IReadOnlyList<Enemy> enemies) {
        Gradient gradient = new_line.colorGradient;
        gradient.colorKeys = new GradientColorKey[] {
            new GradientColorKey(tower.color, 0)
        };
        gradient.alphaKeys = new GradientAlphaKey[] {
            new GradientAlphaKey(0.7f, 0)
        };

        new_line.colorGradient = gradient;
        new_line.positionCount = enemies.Count + 1;
        new_line.SetPosition(0, tower.transform.position);
        for (int i = 0; i < enemies.Count; i++) {
            new_line.SetPosition(i + 1, enemies[i].transform.position);
        }

        StartCoroutine(Timer(new_line, gradient));
    }

    public void StartEffect(Vector2 start, Vector2 end) {
        Gradient gradient = new_line.colorGradient;
        gradient.colorKeys = new GradientColorKey[] {
            new GradientColorKey(color, 0)
        };
        gradient.alphaKeys = new GradientAlphaKey[] {
            new GradientAlphaKey(0.7f, 0)
        };

        new_line.colorGradient = gradient;
        new_line.positionCount = 2;
        new_line.SetPosition(0, start);
        new_line.SetPosition(1, end);

        StartCoroutine(Timer(new_line, gradient));
    }

    public void StartEffect(Vector2 start, Enemy end) {
        Gradient gradient = new_line.colorGradient;
        gradient.colorKeys = new GradientColorKey[] {
            new GradientColorKey(color, 0)
        };
        gradient.alphaKeys = new GradientAlphaKey[] {
            new GradientAlphaKey(0.7f, 0)
        };

        new_line.colorGradient = gradient;
        new_line.positionCount = 2;
        new_line.SetPosition(0, start);
        new_line.SetPosition(1, end.transform.position);

        StartCoroutine(Timer(new_line, gradient));
    }


    public void SetWidth(float width) {
        this.new_line.startWidth = this.new_line.endWidth = width;
    }

    /// <summary>
    /// Waits one frame before each step, then scales the alpha by the share of time left. With a
    /// length of 0.5, after 0.1 s the alpha is 0.7 × 0.4 / 0.5 = 0.56.
    /// </summary>
    private IEnumerator Timer(LineRenderer line, Gradient gradient) {
        var wait_time = length;
        while (wait_time > 0) {
            yield return null;
            wait_time -= Time.deltaTime;

            gradient.alphaKeys = new GradientAlphaKey[] {
                new GradientAlphaKey(0.7f * wait_time / length, 0)
            };
            line.colorGradient = gradient;
        }

        // Destroys the GameObject that holds the line renderer, which ends the effect.
        Destroy(line.gameObject);
    }
}
