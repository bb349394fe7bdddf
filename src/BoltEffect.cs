/*
 * Draws short-lived fading lines for attacks. Every SpawnEffect instantiates the line prefab,
 * gives it a single-key gradient in one color at alpha 0.7, sets its points and starts Timer on
 * this component. Timer lowers the alpha linearly to zero over length seconds and then destroys
 * the line. The tower overloads take the tower's color; the point and enemy overloads use the
 * color field, which SetColor replaces. The list overload draws a chain from the tower through
 * each enemy in list order. Because the coroutine runs on this component, the fade only continues
 * while this object stays active.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BoltEffect : AttackEffect
{
    [SerializeField] private LineRenderer line_prefab;
    [SerializeField] private float length;
    [SerializeField] private Color color;

    public void SetColor(Color color)
    {
        this.color = color;
    }

    public override void SpawnEffect(Tower tower, Enemy enemy)
    {
        LineRenderer line = Instantiate(line_prefab);
        Gradient gradient = line.colorGradient;
        // One color key at time 0 makes the whole line a single color.
        gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(tower.color, 0) };
        gradient.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(0.7f, 0) };
        line.colorGradient = gradient;

        line.positionCount = 2;
        line.SetPosition(0, tower.transform.position);
        line.SetPosition(1, enemy.transform.position);

        StartCoroutine(Timer(line, gradient));
    }

    public void SpawnEffect(Tower tower, IReadOnlyList<Enemy> enemies)
    {
        LineRenderer line = Instantiate(line_prefab);
        Gradient gradient = line.colorGradient;
        gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(tower.color, 0) };
        gradient.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(0.7f, 0) };
        line.colorGradient = gradient;

        // One point for the tower plus one per enemy; an empty list leaves a single point and
        // nothing visible.
        line.positionCount = enemies.Count + 1;
        line.SetPosition(0, tower.transform.position);
        for (int i = 0; i < enemies.Count; i++)
        {
            line.SetPosition(i + 1, enemies[i].transform.position);
        }

        StartCoroutine(Timer(line, gradient));
    }

    public void SpawnEffect(Vector2 start, Vector2 end)
    {
        LineRenderer line = Instantiate(line_prefab);
        Gradient gradient = line.colorGradient;
        gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(color, 0) };
        gradient.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(0.7f, 0) };
        line.colorGradient = gradient;

        line.positionCount = 2;
        line.SetPosition(0, start);
        line.SetPosition(1, end);

        StartCoroutine(Timer(line, gradient));
    }

    public void SpawnEffect(Vector2 start, Enemy end)
    {
        LineRenderer line = Instantiate(line_prefab);
        Gradient gradient = line.colorGradient;
        gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(color, 0) };
        gradient.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(0.7f, 0) };
        line.colorGradient = gradient;

        line.positionCount = 2;
        line.SetPosition(0, start);
        // Uses the enemy's position at spawn; the line does not follow the enemy afterwards.
        line.SetPosition(1, end.transform.position);

        StartCoroutine(Timer(line, gradient));
    }

    private IEnumerator Timer(LineRenderer line, Gradient gradient)
    {
        // A length of 0 or less skips the loop and destroys the line straight away.
        float timer = length;
        while (timer > 0)
        {
            // Waits a frame before the first fade step, so the line shows at full 0.7 alpha for
            // one frame.
            yield return null;
            timer -= Time.deltaTime;
            // Alpha is 0.7 times the remaining fraction: with length 0.5, after 0.25 s it is 0.35.
            gradient.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(0.7f * timer / length, 0) };
            line.colorGradient = gradient;
        }
        Destroy(line.gameObject);
    }
}
