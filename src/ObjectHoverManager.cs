/*
 * Tracks what the mouse is over and what was last clicked. Each frame it point-tests colliders
 * under the cursor and turns arrivals and departures into HoverObject pointer calls, which add or
 * remove hoverable objects through AddHover and RemoveHover. A new hoverable becomes hovered only
 * if nothing is, and when the hovered one leaves, the first remaining entry takes over. While
 * something is highlighted, hover changes are ignored. A click picks the first highlightable
 * object under the cursor or clears the highlight. A shared circle shows the range of a hovered or
 * highlighted tower and follows its range changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class HoverEvent : UnityEvent<HoverObject> { }

public class ObjectHoverManager : Singleton<ObjectHoverManager>
{

    [SerializeField]
    HoverEvent on_hover_changed;
    [SerializeField]
    HoverEvent on_highlight_changed;
    [SerializeField]
    LayerMask layer_mask;
    [SerializeField]
    CircleRenderer tower_radius_display;
    [SerializeField]
    HoverPopup hover_popup;

    /// Total list of hovers
    List<HoverObject> hovers;
    /// <summary>
    /// Every HoverObject under the cursor last frame, hoverable or not; hovers holds only those
    /// with can_hover, in arrival order.
    /// </summary>
    List<HoverObject> current_hovered_objects = new List<HoverObject>();
    /// <summary>
    /// Point tests fill at most 10 colliders, and any beyond that are not seen that frame.
    /// </summary>
    Collider2D[] new_hovered_objects = new Collider2D[10];
    /// <summary>
    /// Kept apart from highlighted because Unity's == reports a destroyed highlight as null, while
    /// this flag still remembers that one was set.
    /// </summary>
    bool is_highlighted;

    public HoverObject hovered { get; private set; }
    public HoverObject highlighted { get; private set; }

    protected override void OnAwake()
    {
        hovers = new List<HoverObject>();

        SceneManager.activeSceneChanged += (a, b) => OnSceneChanged();
    }

    public void SetHighlight(HoverObject highlight)
    {
        // Clearing when nothing is highlighted, or re-setting the current highlight, changes
        // nothing.
        if(!is_highlighted && highlight == null)
        {
            return;
        }
        else if(highlight != null && highlight == highlighted)
        {
            return;
        }
        else
        {
            // SetHover returns early while a highlight exists, so this clears the hover only when
            // none is set; the old highlight's circle is cleared next.
            SetHover(null);
            if (is_highlighted)
                ClearHover(highlighted);

            highlighted = highlight;
            on_highlight_changed?.Invoke(highlighted);
            is_highlighted = highlighted != null;

            /// dont highlight anything, so the top most hovered object becomes hovered
            if (!highlighted)
            {
                // After clearing, the first object still under the cursor becomes hovered again.
                SetHover(hovers.Count == 0 ? null : hovers[0]);
            }
            /// deal with changing to new highlight
            else
            {
                if(highlight.type == HoverObject.Type.Tower)
                {
                    tower_radius_display.transform.position = highlight.tower.transform.position;
                    tower_radius_display.SetRadius(highlight.tower.range);
                    // Subscribes so the circle follows range changes; ClearHover removes the
                    // listener when this highlight is replaced.
                    highlight.tower.range.on_changed += UpdateTowerRadiusDisplayRange;
                    tower_radius_display.gameObject.SetActive(true);
                }
                highlighted.OnHighlighted();
            }
        }
    }

    public void ClearHighlight()
    {
        SetHighlight(null);
    }

    public void AddHover(HoverObject hover)
    {
        hovers.Add(hover);
        if (hovered == null)
        {
            SetHover(hover);
        }
    }

    public void RemoveHover(HoverObject hover)
    {
        hovers.Remove(hover);
        if (hovered == hover)
        {
            SetHover(hovers.Count == 0 ? null : hovers[0]);
        }
    }

    private void Update()
    {
        CheckHoveredObjects();

        // Clicks on the popup are ignored so they do not clear the highlight it is showing.
        if(Input.GetMouseButtonDown(0) && !hover_popup.is_mouse_over)
        {
            bool highlighted = false;
            // The first highlightable object in detection order wins, and a click with none clears
            // the highlight.
            for(int i = 0; i < current_hovered_objects.Count; i++)
            {
                if (current_hovered_objects[i].can_highlight)
                {
                    SetHighlight(current_hovered_objects[i]);
                    highlighted = true;
                    break;
                }
            }

            /// Clear highlight if not clicking on any components
            if (!highlighted)
            {
                ClearHighlight();
            }
        }

        // if destroyed clear it
        if(is_highlighted && highlighted == null)
        {
            // A destroyed highlight is caught here: highlighted now compares equal to null while
            // is_highlighted is still true.
            ClearHighlight();
        }
        /// clear null hovers (destroyed since last hover added)
        if (!is_highlighted && hovers.Count > 0 && hovers[0] == null)
        {
            // Only the first hover entry is checked, and only without a highlight, so at most one
            // destroyed entry is dropped per frame.
            hovers.RemoveAt(0);
            SetHover(hovers.Count == 0 ? null : hovers[0]);
        }
    }


    void CheckHoveredObjects()
    {
        int num_hovered = 0;
        // Without a main camera nothing counts as hovered, so every current object gets an exit.
        if (Camera.main)
        {
            Vector2 mouse_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            num_hovered = Physics2D.OverlapPointNonAlloc(mouse_pos, new_hovered_objects, layer_mask.value);
        }

        /// check for objects that we were hovering, but no longer are
        for (int i = current_hovered_objects.Count - 1; i >= 0; i--)
        {
            // Walks backwards so RemoveAt does not skip the next entry.
            var exited = true;
            /// in case an object was destroyed
            if(current_hovered_objects[i] == null)
            {
                current_hovered_objects.RemoveAt(i);
            }
            else
            {
                for (int j = 0; j < num_hovered; j++)
                {
                    // Matching is by GameObject, since the array holds colliders and the list
                    // holds HoverObjects.
                    if (new_hovered_objects[j].gameObject == current_hovered_objects[i].gameObject)
                    {
                        exited = false;
                        break;
                    }
                }
                if (exited)
                {
                    var hover = current_hovered_objects[i];
                    current_hovered_objects.RemoveAt(i);
                    hover.OnPointerExit();
                }
            }
        }

        /// check for objects that we are hovering for the first time
        for (int i = num_hovered - 1; i >= 0; i--)
        {
            // Each collider on the layer mask is expected to carry a HoverObject on its own
            // GameObject.
            var hover = new_hovered_objects[i].gameObject.GetComponent<HoverObject>();
            if (!current_hovered_objects.Contains(hover))
            {
                current_hovered_objects.Add(hover);
                hover.OnPointerEnter();
            }
        }
    }

    void ClearHover(HoverObject hover)
    {
        if (hover.type == HoverObject.Type.Tower)
        {
            tower_radius_display.gameObject.SetActive(false);
            hover.tower.range.on_changed -= UpdateTowerRadiusDisplayRange;
        }
    }

    void SetHover(HoverObject new_hover)
    {
        // A highlight freezes the hover: changes are dropped, not queued.
        if (highlighted != null)
            return;

        // A destroyed hover compares equal to null but still has its circle and listener to clear.
        if ((object)hovered != null)
            ClearHover(hovered);

        hovered = new_hover;
        on_hover_changed?.Invoke(hovered);

        if (!hovered)
            return;

        if (new_hover.type == HoverObject.Type.Tower)
        {
            tower_radius_display.transform.position = new_hover.tower.transform.position;
            tower_radius_display.SetRadius(new_hover.tower.range);
            hovered.tower.range.on_changed += UpdateTowerRadiusDisplayRange;
            tower_radius_display.gameObject.SetActive(true);
        }
    }

    void UpdateTowerRadiusDisplayRange(Stat range)
    {
        tower_radius_display.SetRadius(range);
    }

    void OnSceneChanged()
    {
        Clear();
    }
    
    void OnDisable()
    {
        Clear();
    }

    void Clear()
    {
        // The highlight goes first because SetHover does nothing while one is set.
        ClearHighlight();
        SetHover(null);
    }
}
