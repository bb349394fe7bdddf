using UnityEngine;

/// <summary>
/// Base for anything the hover manager can hover or highlight; subclasses set the type and override
/// the getter that matches it.
/// </summary>
public abstract class HoverObject : MonoBehaviour
{
    public enum Type { Enemy, Building, Tower, Alignment, Ability, Unit, None };

    [SerializeField]
    private bool _can_hover;
    [SerializeField]
    private bool _can_highlight;

    public abstract Type type { get; }
    /// <summary>
    /// Each getter returns null unless the subclass for that type overrides it.
    /// </summary>
    public virtual Tower tower { get => null; }
    public virtual Unit unit { get => null; }
    public virtual IEnemyInfo enemy { get => null; }
    public virtual Alignment alignment { get => null; }
    public virtual IAbility ability { get => null; }

    public bool can_highlight { get => _can_highlight; }

    public bool can_hover { get => _can_hover; }

    public bool is_mouse_over { get; private set; }

    public void OnPointerEnter()
    {
        // The flag is set even when hovering is turned off, so is_mouse_over follows the pointer
        // regardless.
        is_mouse_over = true;
        if (_can_hover)
            Singleton<ObjectHoverManager>.instance?.AddHover(this);
    }
    public void OnPointerExit()
    {
        if (_can_hover)
            Singleton<ObjectHoverManager>.instance?.RemoveHover(this);
        // Cleared after the manager is told, matching the enter order in reverse.
        is_mouse_over = false;
    }

    /// Called when the object is clicked on.
    /// Will set the object as highlighted in the hover manager.
    public void OnClick()
    {
        if (_can_highlight)
        {
            Singleton<ObjectHoverManager>.instance?.SetHighlight(this);
        }
    }

    /// Called when the object is highlighted in the hover manager.
    /// Note: Clicking on an object in the world automatically sets it as the highlighted object in the manager
    /// and calls these callbacks automatically.
    public virtual void OnHighlighted()
    {
    }
}
