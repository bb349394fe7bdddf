/*
 * Forwards pointer enter, exit and click to inspector-set UnityEvents. In the default mode, clicks
 * come from the EventSystem callback. With are_bounds_tracked set, that callback is ignored, and a
 * coroutine polls the mouse buttons every frame while the pointer is inside.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MouseOverEventHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
    
    [SerializeField] private bool are_bounds_tracked=false;
    [SerializeField] private UnityEvent onPointerEnter;
    [SerializeField] private UnityEvent onPointerExit;

    [SerializeField] private UnityEvent onClick;
    [SerializeField] private UnityEvent onRightClick;

    private bool is_mouse_over = false;

    public void OnPointerClick(PointerEventData eventData) {
        if (are_bounds_tracked) return;
        if (!is_mouse_over) return;
        // A click another handler already marked as used is not forwarded.
        if (eventData.used) return;
        if (eventData.button == PointerEventData.InputButton.Left) {
            onClick?.Invoke();
        } else if(eventData.button == PointerEventData.InputButton.Right) {
            onRightClick?.Invoke();
        }
    }
    public void OnPointerEnter(PointerEventData eventData) {
        is_mouse_over = true;
        onPointerEnter?.Invoke();
        if(are_bounds_tracked) {
            // Each entry starts a new poll. It ends on the first frame after exit or disable
            // clears is_mouse_over.
            StartCoroutine(TrackClick());
        }
    }
    public void OnPointerExit(PointerEventData eventData) {
        is_mouse_over = false;
        onPointerExit?.Invoke();
    }

    public void OnDisable() {
        // Sends a final exit if the object is disabled while hovered, so listeners don't stay in
        // their hover state.
        if (!is_mouse_over) return;
        is_mouse_over = false; 
        onPointerExit?.Invoke();
    }

    private IEnumerator TrackClick() {
        while(is_mouse_over) {
            yield return null;
            if(Input.GetMouseButtonDown(0)) {
                onClick?.Invoke();
            }
            if(Input.GetMouseButtonDown(1)) {
                onRightClick?.Invoke();
            }
        }
    }
}
