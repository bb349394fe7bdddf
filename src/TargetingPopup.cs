/*
 * Radial picker for a tower's targeting priority. StartTargetingPopup places the popup over the
 * tower on screen, lights the sector of its current priority and starts a coroutine. Each frame
 * the coroutine points a line at the mouse and lights the sector under it. EndTargetingPopup hides
 * the popup and, unless canceled, sets the priority of the sector the mouse points at. GetImage
 * and GetPriority map between sectors and priorities and must stay inverse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class TargetingPopup : Singleton<TargetingPopup>
{
    [SerializeField]
    private RectTransform child_transform;

    [SerializeField]
    private RectTransform line;

    [SerializeField]
    private Image[] images;

    /// <summary>
    /// Only one follow coroutine runs at a time; it is stopped before another starts.
    /// </summary>
    private Coroutine current_routine;

    /// <summary>
    /// Tower being edited; setting it to null ends the FollowMouse loop on its next frame.
    /// </summary>
    private ITargetTower current;

    /// <summary>
    /// The lit sector image, kept so it can be turned off when another sector lights.
    /// </summary>
    private Image last_image;

    [SerializeField]
    private ColorEvent onTowerSet;

    public void StartTargetingPopup(ITargetTower tower)
    {
        if (current_routine != null)
        {
            StopCoroutine(current_routine);
            current_routine = null;
        }

        // A null tower only stops the running coroutine and leaves the rest of the popup state
        // unchanged.
        if (tower == null) return;

        // The popup lives in screen space, so the tower's world position is converted.
        child_transform.position = Camera.main.WorldToScreenPoint(tower.transform.position);
        current = tower;
        line.gameObject.SetActive(true);
        child_transform.gameObject.SetActive(true);
        last_image = images[GetImage(tower.targeting_priority)];
        last_image.enabled = true;
        current_routine = StartCoroutine(FollowMouse());

        onTowerSet?.Invoke(tower.color);
    }

    private IEnumerator FollowMouse()
    {
        while (current != null)
        {
            Vector2 dir = Input.mousePosition - child_transform.position;
            // Example: mouse straight right gives +90 and straight left -90. Negating it for the z
            // rotation turns the line, which points up at rest, toward the mouse.
            float angle = Vector2.SignedAngle(dir, Vector2.up);
            line.eulerAngles = new Vector3(0, 0, -angle);
            // Line length equals the mouse distance in screen pixels.
            line.sizeDelta = new Vector2(line.sizeDelta.x, dir.magnitude);


            last_image.enabled = false;
            images[GetImage(angle)].enabled = true;
            last_image = images[GetImage(angle)];

            yield return null;
        }
    }

    public void EndTargetingPopup(bool is_canceled = false)
    {
        child_transform.gameObject.SetActive(false);
        if (is_canceled)
        {
            // Canceling leaves the tower's priority unchanged.
            last_image.enabled = false;
            current = null;
            return;
        }
        Vector2 dir = Input.mousePosition - child_transform.position;
        float angle = Vector2.SignedAngle(dir, Vector2.up);
        // The sector comes from the final mouse position, not from the last frame the coroutine
        // drew.
        current.SetTargetingPriority(GetPriority(GetImage(angle)));
        last_image.enabled = false;
        current = null;
    }

    private int GetImage(float angle)
    {
        // Adding 390, that is 360 plus half a 60-degree sector, keeps the value positive and
        // centres sector 0 on straight up. Sectors then run clockwise. Example: angle 0 gives 6.5
        // % 6 = 0.5, sector 0; angle 60 gives 1.5, sector 1; angle -90 gives 5.
        angle += 390;
        angle /= 60;
        angle %= 6;
        return (int)angle;
    }

    private int GetImage(TargetCollector.Priority prio)
    {
        // Must mirror GetPriority so the sector lit at start is the one that sets the same
        // priority.
        switch (prio)
        {
            case TargetCollector.Priority.HighestHealth:
                return 0;

            case TargetCollector.Priority.Closest:
                return 1;

            case TargetCollector.Priority.Tier:
                return 2;

            case TargetCollector.Priority.LowestHealth:
                return 3;

            case TargetCollector.Priority.Furthest:
                return 4;

            case TargetCollector.Priority.Armored:
                return 5;
        }
        // Any priority not listed falls back to sector 0.
        return 0;
    }

    private TargetCollector.Priority GetPriority(int prio)
    {
        switch (prio)
        {
            case 0:
                return TargetCollector.Priority.HighestHealth;

            case 1:
                return TargetCollector.Priority.Closest;

            case 2:
                return TargetCollector.Priority.Tier;

            case 3:
                return TargetCollector.Priority.LowestHealth;

            case 4:
                return TargetCollector.Priority.Furthest;

            case 5:
                return TargetCollector.Priority.Armored;
        }
        // Any index outside 0 to 5 falls back to HighestHealth.
        return TargetCollector.Priority.HighestHealth;
    }

}
