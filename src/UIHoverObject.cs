using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards Unity UI pointer events to the HoverObject enter and exit handlers.
/// </summary>
public abstract class UIHoverObject : HoverObject, IPointerEnterHandler, IPointerExitHandler
{
	public void OnPointerEnter(PointerEventData eventData) { OnPointerEnter(); }

	public void OnPointerExit(PointerEventData eventData) { OnPointerExit(); }

    /// <summary>
    /// Sends an exit if the object is hidden or destroyed while hovered, so the hover state is cleared.
    /// </summary>
    private void OnDisable()
    {
        if (is_mouse_over)
        {
            OnPointerExit();
        }
    }
}
