/*
 * Shows the one popup that matches the current hover object's type and refreshes its contents
 * every frame. When the object was set as a highlight, the popup is placed over the object's
 * screen position; when it was set as a hover, it is placed at the mouse. Tower and Unit share the
 * tower popup, and the other types show nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class HoverPopup : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    TowerHoverPopup hover_tower_popup;
    [SerializeField]
    EnemyPopup enemy_popup;
    [SerializeField]
    AlignmentPopup alignment_popup;
    [SerializeField]
    AbilityPopup ability_popup;

    HoverObject current;
    /// <summary>
    /// True when current came from SetCurrentHighlight, which pins the popup to the object instead
    /// of the mouse.
    /// </summary>
    bool is_static;

    /// <summary>
    /// Set from this popup's own pointer events; ObjectHoverManager reads it to ignore clicks that
    /// land on the popup.
    /// </summary>
    public bool is_mouse_over { get; private set; }

    void Update()
    {
        // Unity's overloaded check also treats a destroyed object as missing, so nothing is
        // refreshed or moved.
        if (!current)
            return;

        // Display runs every frame, so changing stats show up without resetting the popup.
        switch (current.type)
        {
            case HoverObject.Type.Tower:
                Display(current.tower);
                break;
            case HoverObject.Type.Enemy:
                Display(current.enemy);
                break;
            case HoverObject.Type.Alignment:
                Display(current.alignment);
                break;
            case HoverObject.Type.Ability:
                Display(current.ability);
                break;
            case HoverObject.Type.Unit:
                Display(current.unit);
                break;
        }

        if (is_static)
        {
            // The popup sits at the object's world position converted to screen pixels.
            transform.position = Camera.main.WorldToScreenPoint(current.transform.position);
        }
        else
        {
            transform.position = Input.mousePosition;
        }
    }

    /// Display as an overlay following the current object
    public void SetCurrentHighlight(HoverObject highlight)
    {
        is_static = true;
        SetCurrent(highlight);
    }
    /// Display as a popup following the mouse
    public void SetCurrentHover(HoverObject hover)
    {
        is_static = false;
        SetCurrent(hover);
    }

    void SetCurrent(HoverObject hover)
    {
        // Every popup is hidden first, and the matching one is reactivated by Display on the next
        // Update, so a switch never leaves two visible.
        DisableAll();
        current = hover;
        if (current != null)
        {
            switch (current.type)
            {
                case HoverObject.Type.Tower:
                case HoverObject.Type.Unit:
                case HoverObject.Type.Alignment:
                case HoverObject.Type.Enemy:
                case HoverObject.Type.Ability:
                    return;
            }
        }
    }

    void Display(IAbility ability)
    {
        ability_popup.Display(ability);
        ability_popup.gameObject.SetActive(true);
    }
    void Display(Tower tower)
    {
        hover_tower_popup.DisplayTower(tower);
        hover_tower_popup.gameObject.SetActive(true);
    }
    void Display(Unit unit)
    {
        hover_tower_popup.DisplayUnit(unit);
        hover_tower_popup.gameObject.SetActive(true);
    }
    void Display(Alignment alignment)
    {
        alignment_popup.Display(alignment);
        alignment_popup.gameObject.SetActive(true);
    }
    void Display(IEnemyInfo enemy)
    {
        enemy_popup.Display(enemy);
        enemy_popup.gameObject.SetActive(true);
    }

    void DisableAll()
    {
        hover_tower_popup.gameObject.SetActive(false);
        alignment_popup.gameObject.SetActive(false);
        enemy_popup.gameObject.SetActive(false);
        ability_popup.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        DisableAll();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        is_mouse_over = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        is_mouse_over = true;
    }
}
