/*
 * Hover target for an ability slot: pointer enter and exit go to the HoverObject handlers only
 * after Set has stored a non-null ability.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class AbilityHover : HoverObject, IPointerEnterHandler, IPointerExitHandler
{
    private IAbility _ability;
    public override Type type => Type.Ability;
    public override IAbility ability => _ability;

    public void Set(IAbility ability)
    {
        _ability =  ability;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (_ability != null) OnPointerEnter();
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (_ability != null) OnPointerExit();
    }
}
