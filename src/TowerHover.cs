/*
 * Hover target for a placed tower, reporting Type.Tower and the serialized tower. If marked as a
 * target, a right press while hovered clears the hover and opens the targeting popup. It closes
 * the popup on release, or as cancelled on Escape.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerHover : HoverObject
{
    public override Type type
    {
        get
        {
            return Type.Tower;
        }
    }

    public override Tower tower { get { return _tower; } }

    [SerializeField]
    private bool is_target;

    [SerializeField]
    private Tower _tower;

    private void Update()
    {
        if (is_target && is_mouse_over)
        {
            if (Input.GetMouseButtonDown(1))
            {
                StartCoroutine(TargetingRoutine());
            }
        }
    }

    private IEnumerator TargetingRoutine()
    {
        OnPointerExit();

        Singleton<TargetingPopup>.instance.StartTargetingPopup(tower as ITargetTower);

        bool is_cancel = false;

        while (!Input.GetMouseButtonUp(1))
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                is_cancel = true;
                break;
            }
            // Waits one frame between checks of the release and Escape keys.
            yield return null;
        }

        Singleton<TargetingPopup>.instance.EndTargetingPopup(is_cancel);
    }
}
