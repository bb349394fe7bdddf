/*
 * An asset form of the bolt effect, created from the TriggerEffects/Bolt menu, that draws a line
 * in the tower's or unit's color and fades it out over length seconds before destroying it. The
 * tower overload draws one segment to an enemy, the list overload a chain through every enemy in
 * order, and the unit overload a segment between two points. A ScriptableObject cannot run
 * coroutines, so the fade is started on the tower or, when none is given, on the GameManager
 * singleton. One asset can serve many towers at once, since each line keeps its own gradient and
 * coroutine.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "TriggerEffects/Bolt")]
public class BoltEffectSO : ScriptableObject
{
    [SerializeField] private LineRenderer line_prefab;
    [SerializeField] private float length;
    [SerializeField] private Color color;

    public void SetColor(Color color)
    {
        this.color = color;
    }

    public void SpawnEffect(Tower tower, Enemy enemy)
    {
        LineRenderer line = Instantiate(line_prefab);
        Gradient gradient = line.colorGradient;
        gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(tower.color, 0) };
        gradient.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(0.7f, 0) };
        line.colorGradient = gradient;

        line.positionCount = 2;
        line.SetPosition(0, tower.transform.position);
        line.SetPosition(1, enemy.transform.position);

        // The fade runs on the tower, so it continues only while that tower stays active.
        tower.StartCoroutine(Timer(line, gradient));
    }

    public void SpawnEffect(Tower tower, IReadOnlyList<Enemy> enemies)
    {
        LineRenderer line = Instantiate(line_prefab);
        Gradient gradient = line.colorGradient;
        gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(tower.color, 0) };
        gradient.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(0.7f, 0) };
        line.colorGradient = gradient;

        // An empty list leaves only the tower's point, so no segment is drawn.
        line.positionCount = enemies.Count + 1;
        line.SetPosition(0, tower.transform.position);
        for (int i = 0; i < enemies.Count; i++)
        {
            line.SetPosition(i + 1, enemies[i].transform.position);
        }

        tower.StartCoroutine(Timer(line, gradient));
    }

    public void SpawnEffect(Unit unit, Vector2 start, Vector2 end)
    {
        LineRenderer line = Instantiate(line_prefab);
        Gradient gradient = line.colorGradient;
        gradient.colorKeys = new GradientColorKey[] { new GradientColorKey(unit.color, 0) };
        gradient.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(0.7f, 0) };
        line.colorGradient = gradient;

        line.positionCount = 2;
        line.SetPosition(0, start);
        line.SetPosition(1, end);

        // With no tower to host the fade, the GameManager singleton runs it and must exist here.
        Singleton<GameManager>.instance.StartCoroutine(Timer(line, gradient));
    }

    private IEnumerator Timer(LineRenderer line, Gradient gradient)
    {
        // A length of 0 or less destroys the line without fading.
        float timer = length;
        while (timer > 0)
        {
            yield return null;
            timer -= Time.deltaTime;
            // With length 1, after 0.4 s the alpha is 0.7 × 0.6 = 0.42.
            gradient.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(0.7f * timer / length, 0) };
            line.colorGradient = gradient;
        }
        Destroy(line.gameObject);
    }
}
